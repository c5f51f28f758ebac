using System.ComponentModel;
using System.Windows.Forms;

namespace TestWizard
{
    public class _7FinishPage : Wizard.UI.InternalWizardPage
    {
        private IContainer components;
        private Label label1;

        public _7FinishPage()
            : base()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
        }

        /// <summary>
        /// Builds the deployment when the page is shown: the .dsn and .inf first, then the .cab
        /// from the .inf, and last the .ini, whose result is shown.
        /// </summary>
        private void _7FinishPage_SetActive(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TestWizardSheet sheet = (TestWizardSheet)GetWizard();
            Banner.Title = sheet.wizData.res.GetString("finish_title");
            Banner.Subtitle = sheet.wizData.res.GetString("finish_subtitle");
            makeCabFile.makeCabFile.MakeDSN(sheet.wizData);
            makeCabFile.makeCabFile.MakeINF(sheet.wizData);
            makeCabFile.makeCabFile.MakeCAB(sheet.wizData);
            label1.Text = makeCabFile.makeCabFile.MakeINI(sheet.wizData);
            SetWizardButtons(Wizard.UI.WizardButtons.Finish);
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
            this.SuspendLayout();
            // 
            // Banner
            // 
            this.Banner.Subtitle = "";
            this.Banner.Title = "CAB file created";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(23, 83);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(380, 120);
            this.label1.TabIndex = 1;
            // 
            // _7FinishPage
            // 
            this.Controls.Add(this.label1);
            this.Name = "_7FinishPage";
            this.Size = new System.Drawing.Size(432, 293);
            this.SetActive += new System.ComponentModel.CancelEventHandler(this._7FinishPage_SetActive);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.Banner, 0);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
