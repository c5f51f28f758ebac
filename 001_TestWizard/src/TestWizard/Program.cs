/*
 * Starts the application by running a TestWizardSheet as its main form, with visual styles on.
 */
using System;
using System.Windows.Forms;

namespace TestWizard
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new TestWizardSheet());
        }
    }
}
