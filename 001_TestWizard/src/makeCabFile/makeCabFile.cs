/*
 * Builds a Windows CE deployment from the wizard's choices in wizData. MakeINF writes the .inf for
 * cabwiz, and AddFiles appends to it the files of checked cedeploy features read from master.xml.
 * MakeDSN writes the data source file, MakeCAB runs cabwiz.exe on the .inf, and MakeINI writes the
 * .ini and hands it to CEAppManager. All outputs live in destDir and share targetName as their
 * base name, so both must be set before any call. Files are tied to features through tree nodes
 * named by feature id, which FindRecursive searches for a checked match.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using Microsoft.Win32;
using TestWizard;
using makeCabFile;

namespace makeCabFile
{
    class makeCabFile
    {
        /// <summary>
        /// Returns the command line it started, or the localized not-found message, so the caller
        /// can report what happened.
        /// </summary>
        public static string MakeINI(TestWizard.WizardData wizData)
        {
            // Remove if .ini exists
            FileInfo fi = new FileInfo(wizData.destDir + "\\" + wizData.targetName + ".ini");
            // FileInfo.Delete does nothing when the file is absent, so the .ini is always written
            // from scratch.
            fi.Delete();
            ini.IniFile MyIni = new ini.IniFile(wizData.destDir + "\\" + wizData.targetName + ".ini");
            MyIni.IniWriteValue("CEAppManager", "Version", "1.0");
            MyIni.IniWriteValue("CEAppManager", "Component", "sqlany16");
            MyIni.IniWriteValue("sqlany16", "Description", "SQL Anywhere 16, Windows Mobile, Deployment");
            MyIni.IniWriteValue("sqlany16", "InstallDir", wizData.destDir);
            MyIni.IniWriteValue("sqlany16", "CabFiles", wizData.targetName + ".cab");
            string paths64 = @"HKEY_LOCAL_MACHINE\Software\Microsoft\Windows\CurrentVersion\App Paths\CEAPPMGR.EXE";
            string paths32 = @"HKEY_LOCAL_MACHINE\Software\Wow6432Node\Microsoft\Windows\CurrentVersion\App Paths\CEAPPMGR.EXE";
            // The App Paths key's default value, asked for by the null name, holds the program
            // path. GetValue returns null when the key or value is missing, which leads to the
            // Wow6432Node lookup.
            object value = Registry.GetValue(paths64, null, null);
            if (value == null)
            {
                value = Registry.GetValue(paths32, null, null);
            }
            if (value != null)
            {
                // The path is quoted because destDir or targetName may contain spaces. It names
                // the same .ini written above.
                String arg = "\"" + wizData.destDir + @"\" + wizData.targetName + @".ini" + "\"";
                ProcessStartInfo procStartInfo = new ProcessStartInfo();
                procStartInfo.WorkingDirectory = wizData.destDir;
                procStartInfo.Arguments = arg;
                procStartInfo.FileName = value.ToString();
                // The process is started without waiting, so MakeINI returns while CEAppManager
                // runs.
                Process.Start(procStartInfo);
                return procStartInfo.FileName + " " + procStartInfo.Arguments;
            }
            // Reached only when neither registry view has a CEAPPMGR.EXE entry. The message is
            // both shown and returned.
            string retstr = wizData.res.GetString("makecab_ceappmgr_not_found");
            MessageBox.Show(retstr);
            return retstr;
        }

        public static void MakeINF(TestWizard.WizardData wizData)
        {
            // Remove if .INF exists
            string filepath = wizData.destDir + "\\" + wizData.targetName + ".inf";
            FileInfo fi = new FileInfo(filepath);
            // Deleting first means the .inf holds only the keys written below and by AddFiles.
            if (fi.Exists)
            {
                fi.Delete();
            }
            ini.IniFile MyInf = new ini.IniFile(filepath);
            MyInf.IniWriteValue("Version", "Signature", "$Windows NT$");
            MyInf.IniWriteValue("Version", "Provider", "Sybase");
            MyInf.IniWriteValue("Version", "CESignature", "$Windows CE$");
            MyInf.IniWriteValue("CEStrings", "AppName", "SQL Anywhere 16");
            MyInf.IniWriteValue("CEStrings", "InstallDir", "%CE1%\\SQLAny16");
            MyInf.IniWriteValue("CEDevice", "VersionMin", "5.0");
            MyInf.IniWriteValue("CEDevice", "VersionMax", "6.9");
            MyInf.IniWriteValue("CEDevice", "BuildMax", "0xE0000000");
            MyInf.IniWriteValue("DefaultInstall", "CopyFiles", "Files.Common, Files.ARM.50, Files.Assembly, Files.MyDocuments, Files.DSN, Files.Windows");
            MyInf.IniWriteValue("DefaultInstall", "CEShortcuts", "Shortcuts");
            MyInf.IniWriteValue("DefaultInstall", "CESetupDLL", "cesetup16.dll");
            MyInf.IniWriteValue("DefaultInstall", "AddReg", "RegSettings.All");
            // Source disk 1 is destDir, where MakeDSN writes the .dsn. AddFiles keeps index 1 for
            // destDir too and numbers further folders from 2.
            MyInf.IniWriteValue("SourceDisksNames", "1", ",\"DSN Files\",," + wizData.destDir);
            MyInf.IniWriteValue("SourceDisksFiles", "SQL Anywhere 16 demo.dsn", "1");
            // Source disk 2 is the first folder that AddFiles registers.
            MyInf.IniWriteValue("SourceDisksFiles", "cesetup16.dll", "2");
            MyInf.IniWriteValue("DestinationDirs", "Files.Common", "0, %InstallDir%");
            MyInf.IniWriteValue("DestinationDirs", "Files.ARM.50", "0, %InstallDir%");
            MyInf.IniWriteValue("DestinationDirs", "Files.Assembly", "0, %InstallDir%");
            MyInf.IniWriteValue("DestinationDirs", "Shortcuts", "0, %CE11%\\SQLAny16");
            MyInf.IniWriteValue("DestinationDirs", "Files.MyDocuments", "0, %CE5%");
            MyInf.IniWriteValue("DestinationDirs", "Files.DSN", "0, \\.");
            MyInf.IniWriteValue("DestinationDirs", "Files.Windows", "0, %CE2%");
            MyInf.IniWriteValue("Files.DSN", "SQL Anywhere 16 Demo.dsn,,,0x40000002", "");
            MyInf.IniWriteValue("RegSettings.All", "HKCU,%RegPath_ASA%,Location,0x00000000,%InstallDir% ;", "; Location = %InstallDir%");
            MyInf.IniWriteValue("RegSettings.All", "HKCU,%RegPath_ASA%,Language,0x00000000,%Language% ;", "; Language = %Language%");
            MyInf.IniWriteValue("RegSettings.All", "HKCU,%RegPath_SQLRemote%,Directory,0x00000000,%SynchFileDir% ;", "; Directory = %SynchFileDir%");
            // AddFiles writes %DesktopInstallDir% in place of [SQLANYDIR], so this key points the
            // .inf at the desktop install folder.
            MyInf.IniWriteValue("Strings", "DesktopInstallDir", wizData.sqlanyDir);
            MyInf.IniWriteValue("Strings", "Language", wizData.lang);
            MyInf.IniWriteValue("Strings", "RegPath_ASA", "Software\\Sybase\\SQL Anywhere\\16.0");
            MyInf.IniWriteValue("Strings", "RegPath_SQLRemote", "Software\\Sybase\\SQL Remote\\FILE");
            MyInf.IniWriteValue("Strings", "SynchFileDir", "\\My Documents\\Synchronized Files");
            // Runs last so the file entries are added to the .inf written above, with checked
            // states read from the tree in visibleFeatures.
            AddFiles(wizData.visibleFeatures, wizData);
        }

        /// <summary>
        /// Starts cabwiz.exe, found on PATH, on the .inf that MakeINF wrote and waits for it to end,
        /// since the .ini that MakeINI writes next names the .cab.
        /// </summary>
        public static void MakeCAB(TestWizard.WizardData wizData)
        {
            ProcessStartInfo procStartInfo = new ProcessStartInfo();
            procStartInfo.WorkingDirectory = wizData.destDir;
            // Example: destDir "C:\out" and targetName "demo" give "C:\out\demo.inf" /dest
            // "C:\out", with " /compress" appended when wizData.compress is set.
            procStartInfo.Arguments = "\"" + wizData.destDir + "\\" + wizData.targetName + ".inf\" /dest \"" + wizData.destDir + "\"";
            if (wizData.compress)
            {
                procStartInfo.Arguments += " /compress";
            }
            procStartInfo.FileName = "cabwiz.exe";
            procStartInfo.UseShellExecute = false;
            // WaitForExit blocks the calling thread until cabwiz ends.
            Process.Start(procStartInfo).WaitForExit();
        }

        public static void MakeDSN(TestWizard.WizardData wizData)
        {
            // Remove if .DSN exists
            string filepath = wizData.destDir + "\\SQL Anywhere 16 demo.dsn";
            FileInfo fi = new FileInfo(filepath);
            if (fi.Exists)
            {
                fi.Delete();
            }

            // Because the file was deleted first, it holds only the ODBC keys below.
            ini.IniFile MyDsn = new ini.IniFile(filepath);
            MyDsn.IniWriteValue("ODBC", "uid", "dba");
            MyDsn.IniWriteValue("ODBC", "pwd", "sql");
            MyDsn.IniWriteValue("ODBC", "enginename", "demo");
            MyDsn.IniWriteValue("ODBC", "databasename", "demo");
            MyDsn.IniWriteValue("ODBC", "databasefile", "\\My Documents\\demo.db");
            MyDsn.IniWriteValue("ODBC", "start", "\\Program Files\\SQLAny16\\dbsrv16.exe");
        }

        /// <summary>
        /// Depth-first search of one subtree for a node whose Name equals the feature id and which
        /// is checked. A matching but unchecked node does not end the search, so a checked node
        /// with the same id further down still counts.
        /// </summary>
        private static Boolean FindRecursive(string feature, System.Windows.Forms.TreeNode treeNode)
        {
            if (treeNode.Name == feature && treeNode.Checked)
            {
                return true;
            }

            foreach (System.Windows.Forms.TreeNode tn in treeNode.Nodes)
            {
                if (FindRecursive(feature, tn))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Searches the subtree of every top-level node, so a checked child counts even when its
        /// parent node is unchecked.
        /// </summary>
        private static Boolean FeatureIsChecked(string feature, System.Windows.Forms.TreeNodeCollection nodes)
        {
            foreach (System.Windows.Forms.TreeNode tn in nodes)
            {
                if (FindRecursive(feature, tn))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// treenodes must come from the tree FillTreeView built, because features are matched by
        /// node Name.
        /// </summary>
        public static void AddFiles(System.Windows.Forms.TreeNodeCollection treenodes, TestWizard.WizardData wizData)
        {
            // Append the .INF to include the targetted files
            ini.IniFile MyInf = new ini.IniFile(wizData.destDir + "\\" + wizData.targetName + ".inf");
            ArrayList SrcDiskNames = new ArrayList();
            // Index 0 is a placeholder and index 1 is destDir, so list positions line up with
            // SourceDisksNames numbers, which start at 1 in MakeINF.
            SrcDiskNames.Add("empty");
            SrcDiskNames.Add(wizData.destDir);

            // Parse the master XML: if a feature is checked, write it to the .INF as a CEDeploy target
            XmlTextReader reader = TestWizard.MasterXML.GetXmlTextReader();

            // Starting state before the first feature: hidden, not cedeploy, and checked.
            feature CurrentFeature = new feature();
            CurrentFeature.id = "root";
            CurrentFeature.name = "root";
            CurrentFeature.hidden = true;
            CurrentFeature.cedeploy = false;
            CurrentFeature.ischecked = true;
            
            Stack<feature> featurestack = new Stack<feature>();

            using (reader)
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element: // The node is an element.
                        featurestack.Push(CurrentFeature);
                        if (reader.Name == "feature" || reader.Name == "subfeature")
                        {
                            CurrentFeature.id = reader.GetAttribute("id");
                            CurrentFeature.name = reader.GetAttribute("name");
                            // Only "true" counts, so a missing attribute means visible and not
                            // cedeploy respectively.
                            if (reader.GetAttribute("hidden") == "true")
                            {
                                CurrentFeature.hidden = true;
                            }
                            else
                            {
                                CurrentFeature.hidden = false;
                            }

                            if (reader.GetAttribute("cedeploy") == "true")
                            {
                                CurrentFeature.cedeploy = true;
                            }
                            else
                            {
                                CurrentFeature.cedeploy = false;
                            }
                            // A hidden feature has no tree node, so its ischecked keeps whatever
                            // value CurrentFeature already held.
                            if (CurrentFeature.hidden == false)
                            {
                                CurrentFeature.ischecked = FeatureIsChecked(CurrentFeature.id, treenodes);
                            }
                        }
                        else if (reader.Name == "exe" || reader.Name == "lib" || reader.Name == "fil" || reader.Name == "asm")
                        {
                            // File elements are written only while the current feature is both
                            // checked and cedeploy.
                            if (CurrentFeature.ischecked && CurrentFeature.cedeploy)
                            {
                                string path = reader.GetAttribute("path");
                                string name = reader.GetAttribute("name");
                                string shortcut = reader.GetAttribute("shortcut");
                                string dest = reader.GetAttribute("dest");
                                if (dest == null)
                                {
                                    //not all files require a destination dir ... files go into common by default
                                    dest = "Files.Common";
                                }
                            
                                String origPath;
                                String fullPath;
                                // The existence check uses the real folder, but the .inf gets
                                // %DesktopInstallDir%, which MakeINF defines as sqlanyDir.
                                // Example: "[SQLANYDIR]\ce" with sqlanyDir "C:\sa" checks
                                // "C:\sa\ce\name" and writes "%DesktopInstallDir%\ce".
                                if (path.Contains("[SQLANYDIR]"))
                                {
                                    fullPath = path.Replace("[SQLANYDIR]", wizData.sqlanyDir) + "\\" + name;
                                    origPath = path.Replace("[SQLANYDIR]", "%DesktopInstallDir%");
                                    // break leaves the switch, so a file missing on disk is
                                    // skipped and nothing about it is written.
                                    if (!File.Exists(fullPath)) { break; }
                                }
                                else if (path.Contains("[SAMPLESDIR]"))
                                {
                                    // [SAMPLESDIR] is replaced by sampDir in both the check and
                                    // the .inf.
                                    fullPath = path.Replace("[SAMPLESDIR]", wizData.sampDir) + "\\" + name;
                                    origPath = path.Replace("[SAMPLESDIR]", wizData.sampDir);
                                    if (!File.Exists(fullPath)) {  break; }
                                }
                                else
                                {
                                    fullPath = path + "\\" + name;
                                    origPath = path;
                                    if (!File.Exists(fullPath)) { break; }
                                }

                                int idx;
                                // Folders are keyed by the raw path attribute, before any token is
                                // replaced, so each distinct path gets one SourceDisksNames entry.
                                // The first new path gets index 2.
                                if (SrcDiskNames.Contains(path) == false)
                                {
                                    SrcDiskNames.Add(path);

                                    idx = SrcDiskNames.IndexOf(path);
                                    MyInf.IniWriteValue("SourceDisksNames", idx.ToString(), ",\"\",," + origPath);
                                }

                                idx = SrcDiskNames.IndexOf(path);
                                // The file is tied to its folder's disk index, then listed in its
                                // dest section, with Files.Common used when no dest is given.
                                MyInf.IniWriteValue("SourceDisksFiles", name, idx.ToString());
                                MyInf.IniWriteValue(dest, name + ",,,0x40000002", "");
                                if (shortcut != null)
                                {
                                    // A shortcut attribute adds an entry to the Shortcuts section,
                                    // whose target folder MakeINF sets under DestinationDirs.
                                    MyInf.IniWriteValue("Shortcuts", shortcut + ",0," + name + ",%CE11%\\SQLAny16,", "");
                                }
                            }
                        }
                        break;
                    case XmlNodeType.Text: //Display the text in each element.
                        // Element text goes only to the console and does not change the .inf.
                        Console.WriteLine(reader.Value);
                        break;
                    case XmlNodeType.EndElement: //Restore the enclosing feature.
                        CurrentFeature = featurestack.Pop();
                        break;
                    case XmlNodeType.Attribute:
                        break;
                }
            }
        }
    }
}
