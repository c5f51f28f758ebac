// Stand-in for the IDE package assembly (iAnywhere.VSPackage.UltraLite.dll) whose Resource class
// installULNet calls to register and unregister the package with each installed IDE version.
using Microsoft.Win32;

[assembly: System.Reflection.AssemblyVersion("16.0.0.1324")]

namespace iAnywhere.VSPackage.UltraLite
{
    public class Resource
    {
        const string PackageKey = "Packages\\{1F93BF0F-7607-4D92-9B6D-E2FF485D91CA}";

        static void CreateVSRegistryKeys()
        {
            RegistryKey vs = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\VisualStudio", true);
            foreach (string ver in vs.GetSubKeyNames())
            {
                RegistryKey verKey = vs.OpenSubKey(ver, true);
                if (verKey.GetValue("InstallDir") != null)
                    verKey.CreateSubKey(PackageKey).SetValue("Assembly", typeof(Resource).Assembly.FullName);
                verKey.Close();
            }
            vs.Close();
        }

        static void DeleteVSRegistryKeys()
        {
            RegistryKey vs = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\VisualStudio", true);
            foreach (string ver in vs.GetSubKeyNames())
            {
                RegistryKey verKey = vs.OpenSubKey(ver, true);
                verKey.DeleteSubKeyTree(PackageKey, false);
                verKey.Close();
            }
            vs.Close();
        }
    }
}
