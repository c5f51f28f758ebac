using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace TestWizard
{
    public class _4FeaturesPage : Wizard.UI.InternalWizardPage
    {
        private IContainer components;
        private TreeView treeView1;
        private ArrayList hidden = new ArrayList();
        private bool filled = false;

        public _4FeaturesPage()
            : base()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
        }

        /// <summary>
        /// Fills the tree from master.xml the first time the page is shown, so coming back with
        /// Back keeps the user's choices; makeCabFile reads the checked nodes from wizData.
        /// </summary>
        private void _4FeaturesPage_SetActive(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TestWizardSheet sheet = (TestWizardSheet)GetWizard();
            if (!filled)
            {
                MasterXML.FillTreeView(treeView1, hidden, sheet.wizData);
                sheet.wizData.visibleFeatures = treeView1.Nodes;
                filled = true;
            }
            SetWizardButtons(Wizard.UI.WizardButtons.Next);
            Banner.Title = sheet.wizData.res.GetString("features_title");
            Banner.Subtitle = sheet.wizData.res.GetString("features_subtitle");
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
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // Banner
            // 
            this.Banner.Subtitle = "Select the features to deploy to the device.";
            this.Banner.Title = "Features";
            // 
            // treeView1
            // 
            this.treeView1.CheckBoxes = true;
            this.treeView1.Location = new System.Drawing.Point(30, 75);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(373, 210);
            this.treeView1.TabIndex = 1;
            // 
            // _4FeaturesPage
            // 
            this.Controls.Add(this.treeView1);
            this.Name = "_4FeaturesPage";
            this.Size = new System.Drawing.Size(432, 293);
            this.SetActive += new System.ComponentModel.CancelEventHandler(this._4FeaturesPage_SetActive);
            this.Controls.SetChildIndex(this.treeView1, 0);
            this.Controls.SetChildIndex(this.Banner, 0);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
