using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace TestWizard
{
    /// <summary>
    /// What the pages gather and makeCabFile writes out. lang and sqlanyDir come from the same
    /// key that the .INF names as RegPath_ASA.
    /// </summary>
    public class WizardData
    {
        public System.Resources.ResourceManager res = strings.ResourceManager;
        public string destDir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        public string targetName = "sqlany16";
        public bool compress = true;
        public string lang;
        public string sqlanyDir;
        public string sampDir;
        public TreeNodeCollection visibleFeatures;

        public WizardData()
        {
            string key = @"HKEY_LOCAL_MACHINE\SOFTWARE\Sybase\SQL Anywhere\16.0";
            lang = Registry.GetValue(key, "Language", null) as string;
            sqlanyDir = Registry.GetValue(key, "Location", null) as string;
            sampDir = sqlanyDir + "\\Samples";
        }
    }

    /// <summary>
    /// A value type, so that AddFiles can push a copy on its stack and pop it back to restore the
    /// enclosing feature.
    /// </summary>
    public struct feature
    {
        public string id;
        public string name;
        public bool hidden;
        public bool cedeploy;
        public bool ischecked;
    }
}
