/*
 * Drives the TestWizard UI inside this process. Open creates and shows a sheet and pumps messages,
 * Click presses a button by its caption and pumps again, and Find and Shows search the whole
 * control tree by name or by visible text. The static Install initializer sets up one install for
 * the class and points this process's MONO_REGISTRY_PATH and PATH at it, so the wizard's registry
 * reads and its cabwiz run reach that install. Tests go page by page, then read wizData or the
 * files the last page writes into a temp destination.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TestWizard;
using Xunit;

namespace Tests
{
    // The wizard in this process, under Xvfb, on one stand-in install whose registry and cabwiz
    // this process uses from the first test on.
    public class WizardTests
    {
        /// <summary>
        /// A static initializer, so SetUp runs once, before the first test uses the class.
        /// </summary>
        static readonly string Install = SetUp();

        static string SetUp()
        {
            string folder = Run.TempDir();
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Run.Setup(folder)["MONO_REGISTRY_PATH"]);
            // Puts folder/bin first on PATH, with the Unix ':' separator, so tools the wizard
            // starts by name, such as cabwiz, come from that install.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(folder, "bin") + ":" + Environment.GetEnvironmentVariable("PATH"));
            return folder;
        }

        static T Find<T>(Control root, string name) where T : Control
        {
            // Searches all descendants by Name and takes the first match; with none, indexing [0]
            // throws.
            return (T)root.Controls.Find(name, true)[0];
        }

        static Button Button(Form sheet, string text)
        {
            // Matches by caption, which tells the sheet's Back, Next, Finish and Cancel buttons
            // apart; First throws when none matches.
            return AllControls(sheet).OfType<Button>().First(b => b.Text == text);
        }

        static IEnumerable<Control> AllControls(Control root)
        {
            // Depth first, yielding each control before its children.
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control d in AllControls(c))
                    yield return d;
            }
        }

        static bool Shows(Control root, string text)
        {
            // Control.Visible is true only when the control and all its parents are shown, so text
            // on a hidden page does not count.
            return AllControls(root).Any(c => c.Visible && c.Text == text);
        }

        static void Click(Form sheet, string text)
        {
            Button(sheet, text).PerformClick();
            // DoEvents lets the sheet handle the messages the click queued before the test looks
            // again.
            Application.DoEvents();
        }

        static TestWizardSheet Open()
        {
            var sheet = new TestWizardSheet();
            // Show raises Load, where WizardSheet adds the pages and shows page 0, and DoEvents
            // lets that finish.
            sheet.Show();
            Application.DoEvents();
            return sheet;
        }

        [Fact]
        public void OpensOnTheFeaturesPageAndCancelCloses()
        {
            TestWizardSheet sheet = Open();
            Assert.True(sheet.Pages[0].Visible);
            Assert.True(Shows(sheet, "Features"));
            Assert.False(Button(sheet, "< Back").Enabled);
            Assert.True(Button(sheet, "Next >").Enabled);
            Assert.False(Button(sheet, "Finish").Enabled);
            Click(sheet, "Cancel");
            Assert.True(sheet.IsDisposed);
        }

        [Fact]
        public void FillTreeViewNestsVisibleDeployableFeaturesAndCollectsHiddenOnes()
        {
            foreach (string lang in new[] { "EN", "DE" })
            {
                var tree = new TreeView();
                var hidden = new ArrayList();
                var wizData = new WizardData();
                wizData.lang = lang;
                MasterXML.FillTreeView(tree, hidden, wizData);

                Assert.Equal(new[] { "ULRuntime", "ULSamples", "ULMessagesDE" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Name));
                TreeNode runtime = tree.Nodes["ULRuntime"];
                Assert.Equal("UltraLite runtime for the device", runtime.Text);
                Assert.Equal("ULNet", runtime.Nodes.Cast<TreeNode>().Single().Name);
                Assert.Equal("Sample database", tree.Nodes["ULSamples"].Text);
                Assert.True(runtime.Checked && runtime.Nodes[0].Checked && tree.Nodes["ULSamples"].Checked);
                Assert.Equal(lang == "DE", tree.Nodes["ULMessagesDE"].Checked);
                Assert.Equal(new object[] { "ULSupport" }, hidden.ToArray());
            }
        }

        [Fact]
        public void DestinationAndReadyPagesCarryTheChoicesIntoWizData()
        {
            TestWizardSheet sheet = Open();
            // The features page gives wizData its TreeView's node collection itself, not a copy.
            Assert.Same(Find<TreeView>(sheet, "treeView1").Nodes, sheet.wizData.visibleFeatures);
            Click(sheet, "Next >");
            var folder = Find<TextBox>(sheet, "destFolderBox");
            var name = Find<TextBox>(sheet, "nameBox");
            Assert.True(Shows(sheet, "Destination Path"));
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), folder.Text);
            Assert.Equal("sqlany16.cab", name.Text);

            // An empty folder turns Next off, and any text turns it on again.
            folder.Text = "";
            Assert.False(Button(sheet, "Next >").Enabled);
            // The text ends in two backslashes, and destDir at 770 keeps one.
            folder.Text = "/tmp/out\\\\";
            Assert.True(Button(sheet, "Next >").Enabled);
            // The extension is dropped whatever its case, so demo.CAB becomes targetName demo.
            name.Text = "demo.CAB";
            Find<RadioButton>(sheet, "uncompressButton").Checked = true;
            Click(sheet, "Next >");
            Assert.Equal("/tmp/out\\", sheet.wizData.destDir);
            Assert.Equal("demo", sheet.wizData.targetName);
            Assert.False(sheet.wizData.compress);

            // Pages[2] is the ready page; calling its OnWizardNext directly shows label2 without
            // moving on.
            Wizard.UI.InternalWizardPage ready = sheet.Pages[2];
            var running = Find<Label>(ready, "label2");
            Assert.True(Shows(ready, "Click Next to create the CAB file."));
            Assert.False(running.Visible);
            ready.OnWizardNext(new Wizard.UI.WizardPageEventArgs());
            Assert.True(running.Visible);
            Assert.Equal("Creating the CAB file, please wait...", running.Text);

            // Back and Next again make the destination page read the boxes anew, so a name with no
            // extension is stored as it is.
            Click(sheet, "< Back");
            name.Text = "plain";
            Click(sheet, "Next >");
            Assert.Equal("plain", sheet.wizData.targetName);
            Click(sheet, "Cancel");
        }

        // Through every page to the last, with ULSamples unchecked; the last page builds.
        static TestWizardSheet Build(string dest, bool compress)
        {
            TestWizardSheet sheet = Open();
            Find<TreeView>(sheet, "treeView1").Nodes["ULSamples"].Checked = false;
            Click(sheet, "Next >");
            Find<TextBox>(sheet, "destFolderBox").Text = dest;
            Find<TextBox>(sheet, "nameBox").Text = "demo.cab";
            Find<RadioButton>(sheet, compress ? "compressButton" : "uncompressButton").Checked = true;
            // This Next moves to the ready page, and the one after it moves to the finish page,
            // which builds.
            Click(sheet, "Next >");
            Click(sheet, "Next >");
            return sheet;
        }

        static string[] Section(string file, string name)
        {
            // Lines after the [name] header up to the next line starting with '['; an absent or an
            // empty section gives an empty array.
            return File.ReadAllLines(file).SkipWhile(l => l != "[" + name + "]").Skip(1).TakeWhile(l => !l.StartsWith("[")).ToArray();
        }

        static string[] CabFiles(string cab)
        {
            string output;
            Assert.Equal(0, Run.Process("gcab", "-t \"" + cab + "\"", new Dictionary<string, string>(), out output));
            // gcab -t lists the stored names one per line, and ordinal sorting puts upper case
            // first, so "SQL..." comes before "cesetup16.dll".
            return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void FinishPageBuildsTheDsnInfCabAndIni()
        {
            string arm = Path.Combine(Install, "SQLAny16", "UltraLite", "CE", "Arm.50");
            // ulrt16.dll is deleted from the Arm.50 folder before the build, and no section below
            // lists it.
            File.Delete(Path.Combine(arm, "ulrt16.dll"));
            string dest = Run.TempDir();
            TestWizardSheet sheet = Build(dest, true);
            string inf = Path.Combine(dest, "demo.inf"), cab = Path.Combine(dest, "demo.cab"), ini = Path.Combine(dest, "demo.ini");

            Assert.Contains("start=\\Program Files\\SQLAny16\\dbsrv16.exe", Section(Path.Combine(dest, "SQL Anywhere 16 demo.dsn"), "ODBC"));
            Assert.Equal(new[] { "Signature=$Windows NT$", "Provider=Sybase", "CESignature=$Windows CE$" }, Section(inf, "Version"));
            Assert.Contains("DesktopInstallDir=" + Path.Combine(Install, "SQLAny16"), Section(inf, "Strings"));
            // cabwiz splits each of these values on its first three commas and takes the rest as
            // the folder, with %DesktopInstallDir% filled in from Strings.
            Assert.Equal(new[] {
                "1=,\"DSN Files\",," + dest,
                "2=,\"\",,%DesktopInstallDir%\\UltraLite\\CE\\Arm.50",
                "3=,\"\",,%DesktopInstallDir%\\UltraLite\\UltraLite.NET\\ce" }, Section(inf, "SourceDisksNames"));
            // Each value is a disk number from SourceDisksNames; cabwiz joins that disk's folder
            // with the file name and exits 1 if the file is missing.
            Assert.Equal(new[] {
                "SQL Anywhere 16 demo.dsn=1", "cesetup16.dll=2", "ulrt16.exe=2",
                "iAnywhere.Data.UltraLite.dll=3", "ulsupport16.dll=2" }, Section(inf, "SourceDisksFiles"));
            Assert.Equal(new[] { "ulrt16.exe,,,0x40000002=" }, Section(inf, "Files.ARM.50"));
            Assert.Equal(new[] { "iAnywhere.Data.UltraLite.dll,,,0x40000002=" }, Section(inf, "Files.Assembly"));
            Assert.Equal(new[] { "ulsupport16.dll,,,0x40000002=" }, Section(inf, "Files.Windows"));
            Assert.Equal(new[] { "UltraLite Runtime,0,ulrt16.exe,%CE11%\\SQLAny16,=" }, Section(inf, "Shortcuts"));
            Assert.Empty(Section(inf, "Files.MyDocuments"));
            Assert.Empty(Section(inf, "Files.Common"));

            // The cab holds the inf itself plus every SourceDisksFiles entry that cabwiz passes to
            // gcab.
            Assert.Equal(new[] { "SQL Anywhere 16 demo.dsn", "cesetup16.dll", "demo.inf", "iAnywhere.Data.UltraLite.dll",
                                 "ulrt16.exe", "ulsupport16.dll" }, CabFiles(cab));
            Assert.Equal(1, File.ReadAllBytes(cab)[42]);  // the first folder's compression: MSZIP

            // The ini names the component, the destination as InstallDir and demo.cab as the file
            // to install.
            Assert.Equal(new[] { "Version=1.0", "Component=sqlany16" }, Section(ini, "CEAppManager"));
            Assert.Equal(new[] { "Description=SQL Anywhere 16, Windows Mobile, Deployment", "InstallDir=" + dest, "CabFiles=demo.cab" }, Section(ini, "sqlany16"));
            // The finish page shows the command: bin/CEAPPMGR.exe from the install, then the ini
            // path quoted and joined to dest with a backslash.
            Assert.True(Shows(sheet, Path.Combine(Install, "bin", "CEAPPMGR.exe") + " \"" + dest + "\\demo.ini\""));
            Assert.True(Button(sheet, "Finish").Enabled);
            Assert.False(Button(sheet, "Next >").Enabled);
            Click(sheet, "Finish");
            Assert.True(sheet.IsDisposed);

            // Rebuilding into the same folder without compression overwrites demo.cab, and byte 42
            // becomes 0, no compression.
            Build(dest, false).Close();
            Assert.Equal(0, File.ReadAllBytes(cab)[42]);
        }
    }
}
