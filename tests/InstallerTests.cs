/*
 * Runs installULNet.exe as a child process against an install laid out by stubs/setup in a fresh
 * temp folder, then checks what it left on disk. It looks at registry values.xml files under
 * folder/reg, at machine.config under folder/Framework, at the Mono GAC under folder/gac and at
 * installULNet.log. xUnit constructs the class once per test, so every test gets its own folder
 * and registry. Install asserts the exit code and returns standard output, so one call checks
 * both.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Tests
{
    // installULNet on a fresh stand-in install. Each run that gets past the switches waits five
    // seconds before it exits (Windows 6.x), so the runs are few.
    public class InstallerTests
    {
        string folder = Run.TempDir();
        Dictionary<string, string> env;

        public InstallerTests()
        {
            // Publish hands MONO_GAC_PREFIX to gacutil as -root folder/gac/lib, which is why InGac
            // looks below gac/lib.
            env = Run.Setup(folder);
            env["MONO_GAC_PREFIX"] = Path.Combine(folder, "gac");
            // TEMP is set to the folder itself, which is where the tests look for
            // installULNet.log.
            env["TEMP"] = folder;
        }

        string Install(string args, int exitCode = 0)
        {
            string output;
            Assert.Equal(exitCode, Run.Mono("installULNet.exe", args, env, out output));
            return output;
        }

        /// <summary>
        /// Maps a key below HKLM\SOFTWARE\Microsoft to the values.xml file kept for it in
        /// folder/reg, with the path parts in lower case as they appear on disk.
        /// </summary>
        string Key(string path)
        {
            return Path.Combine(folder, "reg", "LocalMachine", "software", "microsoft", path, "values.xml");
        }

        string AssemblyFolderKey
        {
            get { return Key(".netframework/v2.0.50727/assemblyfoldersex/ianywhere ultralite assemblies 16.0"); }
        }

        /// <summary>
        /// CreateVSRegistryKeys in VSPackage writes this key under each IDE version that has an
        /// InstallDir value, here 9.0.
        /// </summary>
        string PackageKey
        {
            get { return Key("visualstudio/9.0/packages/{1f93bf0f-7607-4d92-9b6d-e2ff485d91ca}"); }
        }

        string MachineConfig()
        {
            return File.ReadAllText(Path.Combine(folder, "Framework", "v2.0.50727", "config", "machine.config"));
        }

        /// <summary>
        /// gacutil with -root folder/gac/lib puts each assembly into a folder of its name under
        /// gac/lib/mono/gac.
        /// </summary>
        bool InGac(string name)
        {
            return Directory.Exists(Path.Combine(folder, "gac", "lib", "mono", "gac", name));
        }

        [Fact]
        public void HelpExitsZeroAndBadArgumentsExitOne()
        {
            Assert.Contains("installULNet [-vuh?]", Install("-h"));
            Assert.Contains("Usage:", Install("/?"));
            Install("-vz", 1);
            Install("bare", 1);
            Assert.False(File.Exists(Path.Combine(folder, "installULNet.log")));
        }

        [Fact]
        public void InstallRegistersEverythingAndASecondInstallSkipsSetup()
        {
            Assert.Contains("SetupVSPackage /i /ulonly", Install(""));
            Assert.Contains("SQLAny16\\UltraLite\\UltraLite.NET\\Assembly\\V2<", File.ReadAllText(AssemblyFolderKey));
            Assert.Contains("iAnywhere.Data.UltraLite, Version=16.0.0.1324, Culture=neutral", MachineConfig());
            Assert.True(InGac("iAnywhere.Data.UltraLite"));
            Assert.True(InGac("iAnywhere.VSPackage.UltraLite"));
            Assert.Contains("iAnywhere.VSPackage.UltraLite, Version=16.0.0.1324", File.ReadAllText(PackageKey));
            Assert.Contains("Time (555)", File.ReadAllText(Path.Combine(folder, "installULNet.log")));

            // A second run with -v finds the same version loaded and skips SetupVSPackage, and
            // machine.config keeps a single provider entry.
            string output = Install("-v");
            Assert.Contains("This version already loaded", output);
            Assert.DoesNotContain("SetupVSPackage /i", output);
            // The pattern needs a quote right after the name, so the type attribute, where a comma
            // follows the name, is not counted, and one match means one entry.
            Assert.Equal(1, System.Text.RegularExpressions.Regex.Matches(MachineConfig(), "iAnywhere.Data.UltraLite\"").Count);
        }

        [Fact]
        public void UninstallRemovesKeyEntryAssembliesAndPackageKey()
        {
            // Uninstall runs after a real install, so each absence below shows that -u removed
            // something that was there.
            Install("");
            Install("-u");
            Assert.False(File.Exists(AssemblyFolderKey));
            Assert.DoesNotContain("UltraLite", MachineConfig());
            Assert.False(InGac("iAnywhere.Data.UltraLite"));
            Assert.False(InGac("iAnywhere.VSPackage.UltraLite"));
            Assert.False(File.Exists(PackageKey));
        }

        [Fact]
        public void ForceRunsSetupAgainAndVerbosePrintsStepsAndTimes()
        {
            Install("");
            // Switches combine in one argument, and f makes setup run again even though this
            // version is already installed.
            string output = Install("-vxf");
            Assert.Contains("UltraLite.NET 16 Installer", output);
            Assert.Contains("Forced running of setupVsPackage", output);
            Assert.Contains("SetupVSPackage /i /ulonly", output);
            Assert.Contains("Completed integration with Visual Studio 2008", output);
            // The output reports each IDE version separately; with this install 2008 completes and
            // 2010 aborts.
            Assert.Contains("Aborted integration with Visual Studio 2010", output);
            Assert.Contains("(Total=", output);
        }
    }
}
