/*
 * Wizard page that collects the output folder, the .cab file name and whether to compress, and
 * keeps them in the sheet's shared wizData. On SetActive it fills the boxes from wizData and
 * applies localized texts. OnWizardNext writes the edited values back, so wizData holds the latest
 * choice for whichever page reads it next. destFolderBox_TextChanged turns Next off while the
 * folder box is empty, and the Browse button fills that box from a folder dialog.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace TestWizard
{
    public class _5DestinationPage : Wizard.UI.InternalWizardPage
    {
        private IContainer components;
        private Label labelName;
        private TextBox nameBox;
        private GroupBox DestinationPathGroupBox;
        private Button browseButton;
        private TextBox destFolderBox;
        private FolderBrowserDialog folderBrowserDialog1;
        /// <summary>
        /// InitializeComponent checks this button, so compression is the default choice.
        /// </summary>
        private RadioButton compressButton;
        private RadioButton uncompressButton;
        private GroupBox groupBox1;

        public _5DestinationPage()
            : base()
        {
            //
            // The InitializeComponent() call is required for Windows Forms designer support.
            //
            InitializeComponent();
        }

        private void DestinationPage_SetActive(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TestWizardSheet sheet = (TestWizardSheet)GetWizard();
            destFolderBox.Text = sheet.wizData.destDir;
            // The name box shows the .cab extension and OnWizardNext strips it again, so a
            // targetName of "demo" is shown as "demo.cab" and goes back as "demo".
            nameBox.Text = sheet.wizData.targetName + ".cab";
            SetWizardButtons(Wizard.UI.WizardButtons.Back | Wizard.UI.WizardButtons.Next);
            Banner.Title = sheet.wizData.res.GetString("destinationTitle");
            Banner.Subtitle = sheet.wizData.res.GetString("destinationSubTitle");
            labelName.Text = sheet.wizData.res.GetString("destinationName");
            // Destination
            DestinationPathGroupBox.Text = sheet.wizData.res.GetString("destination_DestinationPathGroupBox");
            browseButton.Text = sheet.wizData.res.GetString("browseButton");
            // Compression
            groupBox1.Text = sheet.wizData.res.GetString("destinationCompress");
            compressButton.Text = sheet.wizData.res.GetString("destinationCompressYes");
            uncompressButton.Text = sheet.wizData.res.GetString("destinationCompressNo");
        }

        private void browseButton_Click(object sender, System.EventArgs e)
        {
            // On cancel the box keeps its text. Setting it raises destFolderBox_TextChanged, which
            // offers Next again.
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                destFolderBox.Text = folderBrowserDialog1.SelectedPath;
        }

        public override void OnWizardNext(Wizard.UI.WizardPageEventArgs e)
        {
            TestWizardSheet sheet = (TestWizardSheet)GetWizard();
      
            // Strip off any trailing backslash.
            string dest = destFolderBox.Text;
            int len = dest.Length;
            // Example: "C:\out\" becomes "C:\out", because later paths are built as destDir + "\\"
            // + name and would otherwise contain a double backslash.
            if (dest[len - 1] == '\\')
                dest = dest.Substring(0, len - 1);
            sheet.wizData.destDir = dest;
            int idx;
            // Case-insensitive, so "demo.CAB" gives targetName "demo"; a name not ending in .cab is
            // kept as typed. targetName later forms the .ini, .inf and .cab names.
            if ((idx = nameBox.Text.LastIndexOf(".cab", System.StringComparison.OrdinalIgnoreCase)) == -1 || idx != nameBox.Text.Length - 4)
                sheet.wizData.targetName = nameBox.Text;
            else
                sheet.wizData.targetName = nameBox.Text.Substring(0, idx);

            // uncompressButton is the only other choice in the same group box, so
            // compressButton.Checked alone tells which of the two is picked.
            sheet.wizData.compress = compressButton.Checked;
  
        }

        private void destFolderBox_TextChanged(object sender, System.EventArgs e)
        {
            if (destFolderBox.Text == "")
            {
                // With an empty folder only Back is offered, and this replaces the buttons set in
                // DestinationPage_SetActive on every edit.
                SetWizardButtons(Wizard.UI.WizardButtons.Back);

                return;
            }

            SetWizardButtons(Wizard.UI.WizardButtons.Back | Wizard.UI.WizardButtons.Next);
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
            this.labelName = new System.Windows.Forms.Label();
            this.nameBox = new System.Windows.Forms.TextBox();
            this.DestinationPathGroupBox = new System.Windows.Forms.GroupBox();
            this.browseButton = new System.Windows.Forms.Button();
            this.destFolderBox = new System.Windows.Forms.TextBox();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.compressButton = new System.Windows.Forms.RadioButton();
            this.uncompressButton = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.DestinationPathGroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Banner
            // 
            this.Banner.Subtitle = "Please enter the name of the file to generate.";
            this.Banner.Title = "Destination Path";
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(26, 78);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(38, 13);
            this.labelName.TabIndex = 1;
            this.labelName.Text = "Name:";
            // 
            // nameBox
            // 
            this.nameBox.Location = new System.Drawing.Point(89, 75);
            this.nameBox.Name = "nameBox";
            this.nameBox.Size = new System.Drawing.Size(315, 20);
            this.nameBox.TabIndex = 2;
            // 
            // DestinationPathGroupBox
            // 
            this.DestinationPathGroupBox.Controls.Add(this.browseButton);
            this.DestinationPathGroupBox.Controls.Add(this.destFolderBox);
            this.DestinationPathGroupBox.Location = new System.Drawing.Point(30, 214);
            this.DestinationPathGroupBox.Name = "DestinationPathGroupBox";
            this.DestinationPathGroupBox.Size = new System.Drawing.Size(373, 54);
            this.DestinationPathGroupBox.TabIndex = 4;
            this.DestinationPathGroupBox.TabStop = false;
            this.DestinationPathGroupBox.Text = "Destination Path";
            // 
            // browseButton
            // 
            this.browseButton.Location = new System.Drawing.Point(279, 22);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(88, 20);
            this.browseButton.TabIndex = 1;
            this.browseButton.Text = "Browse";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // destFolderBox
            // 
            this.destFolderBox.Location = new System.Drawing.Point(13, 23);
            this.destFolderBox.Name = "destFolderBox";
            this.destFolderBox.Size = new System.Drawing.Size(260, 20);
            this.destFolderBox.TabIndex = 0;
            this.destFolderBox.TextChanged += new System.EventHandler(this.destFolderBox_TextChanged);
            // 
            // compressButton
            // 
            this.compressButton.AutoSize = true;
            this.compressButton.Checked = true;
            this.compressButton.Location = new System.Drawing.Point(13, 25);
            this.compressButton.Name = "compressButton";
            this.compressButton.Size = new System.Drawing.Size(245, 17);
            this.compressButton.TabIndex = 6;
            this.compressButton.TabStop = true;
            this.compressButton.Text = "compressed .CAB for Windows Mobile devices";
            this.compressButton.UseVisualStyleBackColor = true;
            // 
            // uncompressButton
            // 
            this.uncompressButton.AutoSize = true;
            this.uncompressButton.Location = new System.Drawing.Point(13, 48);
            this.uncompressButton.Name = "uncompressButton";
            this.uncompressButton.Size = new System.Drawing.Size(267, 17);
            this.uncompressButton.TabIndex = 7;
            this.uncompressButton.Text = "uncompressed .CAB for other Windows CE devices";
            this.uncompressButton.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.uncompressButton);
            this.groupBox1.Controls.Add(this.compressButton);
            this.groupBox1.Location = new System.Drawing.Point(30, 101);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(373, 104);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Compress .CAB file";
            // 
            // _5DestinationPage
            // 
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.DestinationPathGroupBox);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.nameBox);
            this.Name = "_5DestinationPage";
            this.Size = new System.Drawing.Size(432, 293);
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.DestinationPage_SetActive);
            this.Controls.SetChildIndex(this.nameBox, 0);
            this.Controls.SetChildIndex(this.labelName, 0);
            this.Controls.SetChildIndex(this.DestinationPathGroupBox, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.Banner, 0);
            this.DestinationPathGroupBox.ResumeLayout(false);
            this.DestinationPathGroupBox.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
