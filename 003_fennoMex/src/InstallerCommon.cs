/*
 * Registers or unregisters the UltraLite.NET assemblies with the machine and with each supported
 * IDE version. It finds the product folder through HKLM, then updates AssemblyFoldersEx, the .NET
 * 2.0 machine.config provider list and the GAC. For each IDE version it adds or removes the
 * package registry entries by calling a static method on the package assembly through reflection.
 * The caller sets the static flags _doInstall, _verbose, _force and _logTime before any of this
 * runs. getInstallPath sets _vsVer and _vsName, and the later steps of each IDE pass read them, so
 * the IDE must be located before its keys are touched.
 */
using System;

using System.Runtime.InteropServices; // COM objects
using System.IO;
using System.Reflection; // Assembly, etc.
using System.EnterpriseServices;  // for Publish
using System.EnterpriseServices.Internal; // for Publish
using System.Xml;
using System.Windows.Forms;

namespace fennoMex
{
    /// <summary>
    /// All members are static, so the fields below act as process-wide settings shared with the
    /// deriving entry-point class.
    /// </summary>
    public class InstallerCommon
    {
        /// <summary>
        /// CheckSAVSPackage matches this as a substring of the registered package assembly string,
        /// and ModifyMachineConfig puts it into the provider type name.
        /// </summary>
        public const String Version = "16.0.0.1324";

        private const string c_guidPkg = "{1F93BF0F-7607-4D92-9B6D-E2FF485D91CA}"; // Designer package guid.
        private const string c_guidOptionsPageUltraLite = "{6C2935C0-1C83-48E6-AD9B-663F954CC7A5}"; // UltraLite options page
        private const string c_sqlAnywhere = "SQL Anywhere"; // Sybase Central folder.
        private const string c_assemblyDll = "iAnywhere.VSPackage.UltraLite.DLL";

        /// <summary>
        /// ModifyMachineConfig and AssemblyFolderRegKeys both try the Wow6432Node variant of a key
        /// first and fall back to the native key only when it is absent.
        /// </summary>
        private const string c_LMAssemblyFoldersEx32Key = "SOFTWARE\\Microsoft\\.NETFramework\\v2.0.50727\\AssemblyFoldersEx\\"; // AssemblyFoldersEx HKLM key
        private const string c_LMAssemblyFoldersExWow6432Key = "SOFTWARE\\Wow6432Node\\Microsoft\\.NETFramework\\v2.0.50727\\AssemblyFoldersEx\\"; // AssemblyFoldersEx HKLM key Wow6432 environments
        /// <summary>
        /// {0} takes _vsVer, so "9.0" gives SOFTWARE\Microsoft\VisualStudio\9.0\; OpenLMVSKey tries
        /// this key before the Wow6432Node one.
        /// </summary>
        private const string c_LMVSKey = "SOFTWARE\\Microsoft\\VisualStudio\\{0}\\"; // VS Version key.
        private const string c_LMVSWOWKey = "SOFTWARE\\Wow6432Node\\Microsoft\\VisualStudio\\{0}\\"; // VS Version key Wow6432 environments.
        /// <summary>
        /// With GetSAVersion returning "16.0", the subkey becomes "iAnywhere UltraLite Assemblies
        /// 16.0".
        /// </summary>
        private const string c_assembliesFolderKey = "iAnywhere UltraLite Assemblies {0}"; // Uses version string
        // NetFramework32/64 are mutually exclusive
        private const string c_LMNetFramework32Key = "SOFTWARE\\Microsoft\\.NETFramework\\"; // .NET Framework HKLM key.
        private const string c_LMNetFrameworkWow6432Key = "SOFTWARE\\Wow6432Node\\Microsoft\\.NETFramework\\"; // .NET Framework Wow6432 HKLM key.

        // Common .NET Framework settings.
        private const string c_versionFramework2 = "v2.0.50727";                    // File path for .Net v2 for reading machine.config.

        // Common ADO.NET on .NET Framework settings.
        private const string c_providerName = "SQL Anywhere UltraLite.NET {0} Data Provider";   // Must match product name.
        /// <summary>
        /// The name and description take 16 for {0}, while the type string takes Version for its
        /// assembly version.
        /// </summary>
        private const string c_providerDescription = ".Net Framework Data Provider for SQL Anywhere UltraLite.NET {0}";
        private const string c_providerType = "iAnywhere.Data.UltraLite.ULFactory, iAnywhere.Data.UltraLite, Version={0}, Culture=neutral, PublicKeyToken=ff11483eb5a8c1a5";

        static bool _verbose = false;
        static public bool _force = false;
        /// <summary>
        /// Timing is on from the start, so StartTime opens a log file whenever verbose output is
        /// off.
        /// </summary>
        static bool _logTime = true;
        /// <summary>
        /// True installs; Main clears it for the uninstall option, and each registry, config, GAC
        /// and IDE step branches on it.
        /// </summary>
        static protected bool  _doInstall = true;

        static DateTime startTimer;
        static DateTime timer;
        /// <summary>
        /// StartTime opens this only when verbose is off, which is the same condition under which
        /// VerboseTime writes to it.
        /// </summary>
        static StreamWriter _timeLog = null;

        /// <summary>
        /// getInstallPath sets this to the IDE version being processed; tryInstallPath, OpenLMVSKey
        /// and CheckSAVSPackage read it afterwards.
        /// </summary>
        static protected string _vsVer;
        static protected string _vsName;

        /// <summary>
        /// Subfolder name used when building the paths to the package DLL and to
        /// SetupVSPackage.exe.
        /// </summary>
        static protected string _dirVer = "v2";

        static public bool ForcedSetup()
        {
            return _force;
        }

        static public void VerboseOn()
        {
            _verbose = true;
        }

        static public void Verbose( string s )
        {
            if( _verbose )
            {
                Console.WriteLine( s );
            }
        }

        static public void LogTimeOn()
        {
            _logTime = true;
        }

        /// <summary>
        /// Looks for the temp folder in TEMP, then TMP, then TMPDIR. An unset or empty value falls
        /// back to C:\; otherwise a trailing backslash is added, so "C:\Temp" gives
        /// C:\Temp\installULNet.log.
        /// </summary>
        static public void StartTime()
        {
            if ( _logTime )
            {
                if ( false == _verbose )
                {
                    string tempDir = System.Environment.GetEnvironmentVariable("TEMP");
                    if ( tempDir == null )
                    {
                        tempDir = System.Environment.GetEnvironmentVariable("TMP");
                        if ( tempDir == null )
                        {
                            tempDir = System.Environment.GetEnvironmentVariable("TMPDIR");
                        }
                    }
                    if ( tempDir == null || tempDir.Length == 0 )
                    {
                        tempDir = "C:\\";
                    }
                    else if ( !tempDir.EndsWith( "\\" ) )
                    {
                        tempDir += "\\";
                    }
                    _timeLog = new StreamWriter( tempDir + "installULNet.log" );
                    // AutoFlush puts each timing line on disk as soon as it is written, without
                    // waiting for StopTime to close the writer.
                    _timeLog.AutoFlush = true;
                }
                // Both timers start at the same instant, so the first LogTime measures from the
                // start.
                startTimer = DateTime.Now;
                timer = startTimer;
                VerboseTime( timer.ToString() );
            }
        }

        /// <summary>
        /// Reports the last checkpoint time and the total elapsed since StartTime, then closes the
        /// log file if StartTime opened one.
        /// </summary>
        static public void StopTime()
        {
            if ( _logTime )
            {
                DateTime now = DateTime.Now;
                VerboseTime( timer.ToString() + " (Total=" + (now - startTimer).ToString() + ")" );
                if ( false == _verbose )
                {
                    _timeLog.Close();
                }
            }
        }

        /// <summary>
        /// Reports the time since the previous checkpoint, tagged with id, then moves the
        /// checkpoint forward. For example, checkpoints at 2s and 5s after start report 2s and then
        /// 3s.
        /// </summary>
        static public void LogTime( int id )
        {
            if ( _logTime )
            {
                DateTime now = DateTime.Now;
                VerboseTime( "Time (" + id + "): " + (now - timer).ToString() );
                timer = now;
            }
        }

        /// <summary>
        /// Console output takes priority when verbose is on; otherwise the line goes to the file
        /// opened by StartTime.
        /// </summary>
        static void VerboseTime( string s )
        {
            if( _verbose )
            {
                Console.WriteLine( s );
            }
            else if ( _logTime )
            {
                _timeLog.WriteLine( s );
            }
        }

        // Retrieves the path to your Adaptive Server Anywhere. If it isn't installed, throws an exception.
        protected static string getASAPath()
        {
            try
            {
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine;
                // The key path ends in the version from GetSAVersion, so a change there moves the
                // lookup to a different install.
                rk = rk.OpenSubKey("SOFTWARE\\Sybase\\SQL Anywhere\\" + ( GetSAVersion() ));
                if( rk == null )
                {
                    Verbose( "ERROR: Could not locate Adaptive Server Anywhere using registry!" );
                    // A missing key gives null. A key without a Location value throws from
                    // ToString, and the catch below logs that and rethrows it.
                    return null;
                }
                string data = rk.GetValue( "Location" ).ToString();

                return data;
            }
            catch( Exception e )
            {
                Verbose( "ERROR: Could not locate Adaptive Server Anywhere using registry!" );
                throw e;
            }
            
        }

        protected static string GetSAVersion()
        {
            // Returns "16.0"; the registry lookup and the AssemblyFoldersEx subkey name both
            // depend on this exact string.
            return "" + 16 + "." + 0;
        }

        /// <summary>
        /// Opens the _vsVer subkey under rk and returns its InstallDir as a string. Any exception,
        /// including one from a null rk, ends in the catch and yields null, so callers treat errors
        /// the same as "not installed".
        /// </summary>
        protected static string tryInstallPath( Microsoft.Win32.RegistryKey rk )
        {
            Microsoft.Win32.RegistryKey vsKey = null;
            try
            {
                vsKey = rk.OpenSubKey( _vsVer );
                if( vsKey != null )
                {
                    object obj = vsKey.GetValue( "InstallDir" );
                    if ( obj != null )
                    {
                        return obj.ToString();
                    }
                }
            }
            catch ( Exception )
            { // If registry keys are missing, the call will throw but we only need to search.
            }
            return null;
        }

        // Opens key for the specified VS version. _vsVer must be set.
        static private Microsoft.Win32.RegistryKey OpenLMVSKey()
        {
            // Opened read-only; returns null when neither the native nor the Wow6432Node key
            // exists for this version.
            Microsoft.Win32.RegistryKey vsKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( String.Format( c_LMVSKey, _vsVer), false);
            if( vsKey == null )
            {
                vsKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( String.Format(c_LMVSWOWKey, _vsVer), false);
            }
            return vsKey;
        }

        /// <summary>
        /// Loads the package DLL from the product folder by path only to read its full assembly
        /// name, which InvokePackageMethod then loads by name.
        /// </summary>
        static string GetPackageFullName()
        {
            Assembly packageAssembly;

            packageAssembly = Assembly.LoadFrom( ( getASAPath() + "\\ultralite\\UltraLite.NET\\Assembly\\" + _dirVer + "\\" + c_assemblyDll ) );

            return packageAssembly.FullName;
        }

        static private void RunSetupVSPackage()
        {
            // Does nothing on uninstall or when the executable is absent; otherwise it runs the
            // tool hidden with /i /ulonly and blocks until it exits.
            if ( _doInstall ) // not uninstalling
            {
                // now run SetupVSPackage.exe to use correct moniker.dll corresponding to the VS version
                string exepath = getASAPath() + "\\Assembly\\" + _dirVer + "\\SetupVSPackage.exe";
                if ( File.Exists( exepath ) )
                {
                    // haven't used "using" on creation as still must be referenced after creation
                    System.Diagnostics.Process p = new System.Diagnostics.Process();

                    p.StartInfo.FileName = exepath;
                    p.StartInfo.CreateNoWindow = true;
                    p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                    p.StartInfo.Arguments = "/i /ulonly";

                    p.Start();
                    p.WaitForExit();
                }
            }
        }

        // only install UL monikers in registry + copy resource dll, not relevant files for other moniker-types like SQL Anywhere/RemoteServer
        // if existing install is ULonly, still force because this is a new installation
        // but if is not, then don't blindly forceit
        static private void CheckSAVSPackage()
        {
            Verbose("Checking for UL-only install");
    
            // haven't found SA VS runtime existing, so just UL by itself
            bool bRunSetupVSPackage = true;

            // With no IDE key for this version there is nothing to compare, so SetupVSPackage is
            // skipped as well.
            Microsoft.Win32.RegistryKey vsKey = OpenLMVSKey();
            if (vsKey == null) 
            {
                Console.WriteLine("No Visual Studio found");
                return;
            }
            
            // The Packages subkey is assumed to exist. If it is missing, packages is null and this
            // throws, and applyTo absorbs the error as an integration failure.
            Microsoft.Win32.RegistryKey packages = vsKey.OpenSubKey("Packages");
            // Looks up the registration for c_guidPkg; a missing Packages key makes packages null,
            // and the throw here reaches applyTo.
            Microsoft.Win32.RegistryKey guid = packages.OpenSubKey(c_guidPkg);
            if ( guid != null )
            {
                Verbose("Have install for " + _vsVer + " " + c_guidPkg);
                object value = guid.GetValue( "Assembly" );
                if ( value != null )
                {
                    string assembly = (string) value;
                    Verbose( "Assembly =" + assembly + " check for " + Version );
                    // The tool is skipped only when the registered Assembly string already
                    // contains Version and the force option is off. For example, a string that
                    // includes 16.0.0.1324 without -f sets bRunSetupVSPackage to false.
                    if ( assembly.IndexOf(Version) != -1 )
                    {
                        if( ForcedSetup() )
                        {
                            Verbose( "Forced running of setupVsPackage");
                        }
                        else
                        {
                            Verbose( "This version already loaded, no need to run setupvspackage");
                            bRunSetupVSPackage = false;
                        }
                    }
                }
            }

            // only continue SetupVSPackage if UL-only
            if ( bRunSetupVSPackage )
            {
                Verbose("Running SetupVSPackage.exe");
                RunSetupVSPackage();
                Verbose("Completed SetupVSPackage.exe");
            }
            else
            {
                Verbose("Not UL-only install, so unnecessary to run SetupVSPackage.exe");
            }
        }

        // uses the bootstrap assembly to perform instalation of the UI for ultralite in VS
        static private void InvokePackageMethod( string methodName )
        {
            // Loads the assembly whose name GetPackageFullName read. If the Resource type is
            // missing, resType is null and the call below throws.
            Assembly packageAssembly = Assembly.Load( GetPackageFullName() );
            // Get the 'Resource' class (unsealed)
            Type resType = packageAssembly.GetType("iAnywhere.VSPackage.UltraLite.Resource");

            // Call the method with the specified name using reflection
            resType.InvokeMember( methodName, System.Reflection.BindingFlags.NonPublic
                                            | System.Reflection.BindingFlags.Static
                                            | System.Reflection.BindingFlags.InvokeMethod, null, null, null );

        }

        /// <summary>
        /// Runs the SetupVSPackage check first, then the package's CreateVSRegistryKeys. Errors are
        /// shown in a message box instead of propagating, so applyTo still logs completion.
        /// </summary>
        static protected void CreateRegistryKeys()
        {
            CheckSAVSPackage();
            
            Verbose("Adding UL Explorer to registry");
            try
            {
                InvokePackageMethod("CreateVSRegistryKeys");
            }
            catch( Exception e )
            {
                MessageBox.Show( e.ToString() );
            }
            Verbose("Added UL Explorer to registry");
        }

        /// <summary>
        /// Unlike creation, exceptions here propagate to applyTo, which logs the integration as
        /// failed.
        /// </summary>
        static protected void DeleteRegistryKeys()
        {            
            Verbose("Deleting UL Explorer from registry");
            InvokePackageMethod( "DeleteVSRegistryKeys" );
            Verbose("Deleted UL Explorer from registry");
        }

        /// <summary>
        /// Each IDE version is processed on its own; applyTo catches its own errors, so a failure
        /// for one version does not stop the next.
        /// </summary>
        internal static void Go()
        {
            applyTo( "8.0", "Visual Studio 2005" );
            applyTo( "9.0", "Visual Studio 2008" );
            applyTo( "10.0", "Visual Studio 2010" );
        }

        static void applyTo( string vsVer, string vsName )
        {
            try
            {
                Verbose("Installing integration with " + vsName );

                // do this up top so proper files will be registered in registry!!!
                string vsInstallDir = getInstallPath( vsVer, vsName );
                // A null path means this IDE version is not installed, so no keys are created or
                // deleted for it.
                if(vsInstallDir != null)
                {
                    if (_doInstall) {
                        CreateRegistryKeys();
                    }
                    else {
                        DeleteRegistryKeys();
                    }

                    LogTime(316);
                    Verbose("Completed integration with " + vsName );
                }
                else
                {
                    Verbose("Aborted integration with " + vsName );
                }
            }
            catch( Exception )
            {
                string msg = "Integration with " + vsName + " failed";
                Verbose( msg );
            }
        }

        /// <summary>
        /// Tries the native VisualStudio root and then the Wow6432Node root, returning the first
        /// InstallDir found. Unexpected errors are logged and rethrown, and applyTo absorbs them.
        /// </summary>
        static string getInstallPath( string vsVer, string vsName )
        {
            _vsVer = vsVer;
            _vsName = vsName;

            try {
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine;

                rk = rk.OpenSubKey( "SOFTWARE\\Microsoft\\VisualStudio" ); // First try 64/32
                string instDir = tryInstallPath( rk );
                if ( instDir != null )
                {
                    Verbose( "--- Located Visual Studio " + _vsName );
                    return instDir;
                }
                rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( "SOFTWARE\\Wow6432Node\\Microsoft\\VisualStudio" ); // Try 32 on 64
                instDir = tryInstallPath( rk );
                if ( instDir != null )
                {
                    Verbose( "--- Located Visual Studio (32) " + _vsName );
                    return instDir;
                }

                Verbose( "--- Could not locate Visual Studio " + _vsName );
                return null; // null returns
            } catch( Exception e ) { // Catch fail in environment
                Verbose( "ERROR: Could not locate Visual Studio " + _vsName + " install path using registry!" );
                throw e;
            }
        }

        public static void AssemblyFolderRegKeys( bool installing )
        {
            try {
                // Opened writable because the branches below create or delete subkeys.
                Microsoft.Win32.RegistryKey afeKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( c_LMAssemblyFoldersExWow6432Key, true );
                if ( afeKey == null )
                    afeKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( c_LMAssemblyFoldersEx32Key, true );

                if ( afeKey != null ) {
                    string ver = String.Format( c_assembliesFolderKey, GetSAVersion() );
                    if( installing )
                    {
                        Microsoft.Win32.RegistryKey asaKey = afeKey.CreateSubKey( ver );
                        // The default value holds the V2 assembly folder under the product path,
                        // so tools that read AssemblyFoldersEx can find the assemblies there.
                        asaKey.SetValue( "", getASAPath() + "\\UltraLite\\UltraLite.NET\\Assembly\\V2" );
                    }
                    else
                    {
                        // Existence is checked first because DeleteSubKeyTree throws when the
                        // subkey is missing.
                        if ( afeKey.OpenSubKey( ver, false ) != null )
                            afeKey.DeleteSubKeyTree( ver );
                    }
                }
            }
            catch( Exception e )
            {
                Verbose( "ERROR: Modifying AssemblyFoldersEx registry - " + e.Message );
            }
        }

        // Modifies machine.config for .NET Framework.
        public static void ModifyMachineConfig( bool installing )
        {
            try
            {
                Microsoft.Win32.RegistryKey ndpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( c_LMNetFrameworkWow6432Key, true );
                if( ndpKey == null ) //If we could not open the Wow6432Node registry key we know 64 bit is not being used.
                {                    //Now, try opening the 32 bit registry key.
                    ndpKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( c_LMNetFramework32Key, true );                     
                }

                if( ndpKey != null )
                {
                    // InstallRoot is a folder such as C:\Windows\Microsoft.NET\Framework\, which
                    // gives ...\Framework\v2.0.50727\config\machine.config.
                    string ndpPath = ndpKey.GetValue( "InstallRoot" ) as string;

                    string configFile = ndpPath + c_versionFramework2 + "\\config\\machine.config";
                    
                    if( File.Exists( configFile ) )
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        // With no resolver, loading does not fetch external DTDs or entities.
                        xmlDoc.XmlResolver = null;
                        xmlDoc.Load( configFile );

                        // Select single node to be added to (regardless if it may exist or not).
                        XmlNode providerNode = xmlDoc.SelectSingleNode("configuration/system.data/DbProviderFactories");

                        // Remove iAnywhere.Data.UltraLite if it already exist.
                        XmlNode ultraLiteProviderNode = providerNode.SelectSingleNode("descendant::add[@invariant='iAnywhere.Data.UltraLite']");
                        // Removing any existing entry first means a repeated install replaces the
                        // entry instead of duplicating it; on uninstall, this removal is the whole
                        // change. A missing DbProviderFactories node makes providerNode null, and
                        // the resulting exception is logged by the catch below.
                        if( ultraLiteProviderNode != null ) providerNode.RemoveChild( ultraLiteProviderNode );

                        // Add "iAnywhere.Data.UltraLite" element and attributes - needed for anyone using UltraLite.NET for ADO.NET.
                        if ( installing )
                        {
                            XmlElement ultraLiteNode = xmlDoc.CreateElement("add");
                            AddAttribute(xmlDoc, ultraLiteNode, "name", String.Format( c_providerName, 16 ));
                            AddAttribute(xmlDoc, ultraLiteNode, "invariant", "iAnywhere.Data.UltraLite");
                            AddAttribute(xmlDoc, ultraLiteNode, "description", String.Format( c_providerDescription, 16 ));
                            AddAttribute(xmlDoc, ultraLiteNode, "type", String.Format( c_providerType, Version ) );

                            providerNode.AppendChild(ultraLiteNode);
                        }

                        // The file is saved even when nothing was removed or added.
                        xmlDoc.Save( configFile );
                    }
                }
            }
            catch( Exception e )
            {
                Verbose( "ERROR: Modifying machine.config - " + e.Message );
            }
        }

        static private void AddAttribute( XmlDocument xmlDoc, XmlElement xmlElement, String name, String val)
        {
            XmlAttribute xmlAttribute = xmlDoc.CreateAttribute(name);
            xmlAttribute.Value = val;
            xmlElement.Attributes.Append(xmlAttribute);
        }

        // Modifies GAC.
        public static void ModifyGAC( bool installing )
        {
            // Covers three main DLLs plus two resource DLLs in each of five culture folders, 13
            // files in all; ModifyAssembly skips any file that does not exist.
            string asaV2Path = getASAPath() + "\\UltraLite\\UltraLite.NET\\Assembly\\V2\\";
            ModifyAssembly( installing, asaV2Path + "iAnywhere.Data.UltraLite.dll" );
            ModifyAssembly( installing, asaV2Path + "policy." + 16 + ".0.iAnywhere.Data.UltraLite.dll" );
            ModifyAssembly( installing, asaV2Path + "iAnywhere.VSPackage.UltraLite.dll" );
            string[] rs = { "EN", "DE", "FR", "JA", "ZH" };
            for ( int i = 0; i < rs.Length; ++i )
            {
                ModifyAssembly( installing, asaV2Path + rs[i] + "\\iAnywhere.Data.UltraLite.resources.dll" );
                ModifyAssembly( installing, asaV2Path + rs[i] + "\\iAnywhere.VSPackage.UltraLite.resources.dll" );
            }
        }

        /// <summary>
        /// Each file's errors are logged and swallowed, so one failing assembly does not stop the
        /// rest of the GAC loop.
        /// </summary>
        static private void ModifyAssembly( bool installing, String assemblyPath )
        {
            if( File.Exists( assemblyPath ) )
            {
                try
                {
                    Publish publish = new Publish();
                    if( installing )
                    {
                        publish.GacInstall( assemblyPath );
                    }
                    else
                    {
                        publish.GacRemove( assemblyPath );
                    }
                }
                catch( Exception e )
                {
                    Verbose( "ERROR: Modifying GAC - " + e.Message );
                }
            }
        }
    }
}
