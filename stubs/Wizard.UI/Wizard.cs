// Stand-in for the Wizard.UI wizard framework that the TestWizard pages are built on: a sheet that
// shows its pages in order with Back, Next, Finish and Cancel buttons, and the page base class.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Wizard.UI
{
    [Flags]
    public enum WizardButtons
    {
        Back = 1,
        Next = 2,
        Finish = 4
    }

    public class WizardPageEventArgs : EventArgs
    {
    }

    public delegate void WizardPageEventHandler(object sender, WizardPageEventArgs e);

    /// <summary>
    /// The title and subtitle strip at the top of each page.
    /// </summary>
    public class Banner : Panel
    {
        private Label title = new Label();
        private Label subtitle = new Label();

        public Banner()
        {
            Dock = DockStyle.Top;
            Height = 64;
            BackColor = Color.White;
            title.Font = new Font(Font, FontStyle.Bold);
            title.SetBounds(12, 10, 400, 20);
            subtitle.SetBounds(24, 32, 400, 28);
            Controls.Add(title);
            Controls.Add(subtitle);
        }

        public string Title
        {
            get { return title.Text; }
            set { title.Text = value; }
        }

        public string Subtitle
        {
            get { return subtitle.Text; }
            set { subtitle.Text = value; }
        }
    }

    public class InternalWizardPage : UserControl
    {
        protected Banner Banner = new Banner();

        public event CancelEventHandler SetActive;
        public event WizardPageEventHandler WizardNext;

        public InternalWizardPage()
        {
            Controls.Add(Banner);
        }

        public WizardSheet GetWizard()
        {
            return (WizardSheet)ParentForm;
        }

        public void SetWizardButtons(WizardButtons buttons)
        {
            GetWizard().SetWizardButtons(buttons);
        }

        public virtual void OnWizardNext(WizardPageEventArgs e)
        {
            if (WizardNext != null)
                WizardNext(this, e);
        }

        internal void OnSetActive(CancelEventArgs e)
        {
            if (SetActive != null)
                SetActive(this, e);
        }
    }

    /// <summary>
    /// Holds the pages in the order they were added and shows the first one when it loads.
    /// </summary>
    public class WizardSheet : Form
    {
        private List<InternalWizardPage> pages = new List<InternalWizardPage>();
        private int current = -1;
        private Panel pagePanel = new Panel();
        private FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
        private Button backButton = new Button();
        private Button nextButton = new Button();
        private Button finishButton = new Button();
        private Button cancelButton = new Button();

        public WizardSheet()
        {
            ClientSize = new Size(432, 360);
            pagePanel.Dock = DockStyle.Fill;
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Height = 36;
            buttonPanel.FlowDirection = FlowDirection.RightToLeft;
            cancelButton.Text = "Cancel";
            finishButton.Text = "Finish";
            nextButton.Text = "Next >";
            backButton.Text = "< Back";
            buttonPanel.Controls.AddRange(new Control[] { cancelButton, finishButton, nextButton, backButton });
            Controls.Add(pagePanel);
            Controls.Add(buttonPanel);
            backButton.Click += delegate { ShowPage(current - 1); };
            nextButton.Click += delegate
            {
                pages[current].OnWizardNext(new WizardPageEventArgs());
                ShowPage(current + 1);
            };
            finishButton.Click += delegate { Close(); };
            cancelButton.Click += delegate { Close(); };
        }

        public IList<InternalWizardPage> Pages
        {
            get { return pages; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            foreach (InternalWizardPage page in pages)
            {
                page.Dock = DockStyle.Fill;
                page.Visible = false;
                pagePanel.Controls.Add(page);
            }
            ShowPage(0);
        }

        private void ShowPage(int index)
        {
            if (index < 0 || index >= pages.Count)
                return;
            if (current >= 0)
                pages[current].Visible = false;
            current = index;
            pages[current].Visible = true;
            pages[current].OnSetActive(new CancelEventArgs());
        }

        public void SetWizardButtons(WizardButtons buttons)
        {
            backButton.Enabled = (buttons & WizardButtons.Back) != 0;
            nextButton.Enabled = (buttons & WizardButtons.Next) != 0;
            finishButton.Enabled = (buttons & WizardButtons.Finish) != 0;
        }
    }
}
