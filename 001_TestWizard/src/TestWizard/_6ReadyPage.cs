/*
 * Last wizard page before the CAB build. SetActive shows localized texts and hides a "running"
 * label, and the WizardNext handler shows that label and repaints at once.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TestWizard
{
    public class _6ReadyPage : Wizard.UI.InternalWizardPage
    {
        private System.Windows.Forms.Label label1;
        private IContainer components;
        private Label label2;

        public _6ReadyPage()
            : base()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
        }

        private void _6ReadyPage_SetActive(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TestWizardSheet sheet = (TestWizardSheet)GetWizard();
            Banner.Title = sheet.wizData.res.GetString("ready_title");
            label1.Text = sheet.wizData.res.GetString("ready_label");
            label2.Text = sheet.wizData.res.GetString("ready_running");
            // The label is hidden on each activation, so the running text appears only after Next
            // is pressed.
            label2.Hide();
        }

        private void _6ReadyPage_Next(object sender, Wizard.UI.WizardPageEventArgs e)
        {
            label2.Show();
            // Refresh repaints synchronously instead of waiting for the message loop, so the label
            // is visible even if the UI thread stays busy after this handler returns.
            this.Refresh();
        }

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Banner
            // 
            this.Banner.Subtitle = "";
            this.Banner.Title = "Ready to create the CAB file";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(23, 83);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(161, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Click Next to create the CAB file.";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(23, 111);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0, 13);
            this.label2.TabIndex = 2;
            // 
            // _6ReadyPage
            // 
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Name = "_6ReadyPage";
            this.Size = new System.Drawing.Size(432, 319);
            this.WizardNext += new Wizard.UI.WizardPageEventHandler(this._6ReadyPage_Next);
            this.SetActive += new System.ComponentModel.CancelEventHandler(this._6ReadyPage_SetActive);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.Banner, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
