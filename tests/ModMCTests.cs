/*
 * Runs ModMC.exe against machine.config files written into four framework folders under a temp
 * root passed as SystemRoot, then reads each file back. Write puts the same content into all four,
 * so after a run any difference between folders shows which framework version and bitness the
 * action touched. Count matches only the exact invariant attribute, so other providers and other
 * attributes don't count. ModMC takes an action, a second argument (16 in every test) and a build,
 * which is either a version string or a DLL path.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class ModMCTests
    {
        /// <summary>
        /// Odbc is an unrelated provider that every action must leave alone, and the "old" type in
        /// OldSA and OldUL shows whether an earlier entry survived.
        /// </summary>
        const string Odbc = "<add name=\"Odbc\" invariant=\"System.Data.Odbc\" type=\"Odbc\" />";
        const string OldSA = "<add invariant=\"iAnywhere.Data.SQLAnywhere\" type=\"old\" />";
        const string OldUL = "<add invariant=\"iAnywhere.Data.UltraLite\" type=\"old\" />";
        /// <summary>
        /// The two framework versions, each in a 32- and a 64-bit folder, so Folders[0] is a v2
        /// file and Folders[2] a v4 file.
        /// </summary>
        static readonly string[] Folders = {
            "framework/v2.0.50727", "framework64/v2.0.50727", "framework/v4.0.30319", "framework64/v4.0.30319" };

        string root = Run.TempDir();

        /// <summary>
        /// A minimal machine.config holding only a DbProviderFactories section, so tests can
        /// compare whole files with the result.
        /// </summary>
        static string Config(string entries)
        {
            return "<?xml version=\"1.0\"?><configuration><system.data><DbProviderFactories>" + entries +
                   "</DbProviderFactories></system.data></configuration>";
        }

        string File(string folder)
        {
            return Path.Combine(root, "Microsoft.NET", folder, "config", "machine.config");
        }

        // Writes the same machine.config into every framework folder.
        void Write(string content)
        {
            foreach (string folder in Folders)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(File(folder)));
                System.IO.File.WriteAllText(File(folder), content);
            }
        }

        /// <summary>
        /// SystemRoot is the only variable set, and it makes ModMC look for the framework folders
        /// under root/Microsoft.NET.
        /// </summary>
        string ModMC(string args, int exitCode = 0)
        {
            string output;
            Assert.Equal(exitCode, Run.Mono("ModMC.exe", args, new Dictionary<string, string> { { "SystemRoot", root } }, out output));
            return output;
        }

        static int Count(string text, string invariant)
        {
            // Regex.Escape keeps the dots literal, and the closing quote stops prefix matches: a
            // pattern for a.b does not match invariant="a.b.v3.5".
            return Regex.Matches(text, "invariant=\"" + Regex.Escape(invariant) + "\"").Count;
        }

        string Read(string folder)
        {
            return System.IO.File.ReadAllText(File(folder));
        }

        [Fact]
        public void FewerThanThreeArgumentsPrintUsageAndTouchNothing()
        {
            Write(Config(Odbc));
            // Two arguments are too few, so usage is printed with exit code 0 and every file stays
            // exactly as written.
            Assert.Contains("Usage", ModMC("SA 16"));
            foreach (string folder in Folders)
                Assert.Equal(Config(Odbc), Read(folder));
        }

        [Fact]
        public void SAReplacesAnEarlierEntryInBothV2Configs()
        {
            Write(Config(Odbc + OldSA));
            // Running SA twice checks that it replaces rather than adds: each v2 file ends with
            // one SA entry of the new build and no "old" type, while each v4 file keeps its old
            // entry untouched.
            ModMC("SA 16 16.0.0.1324");
            ModMC("SA 16 16.0.0.1324");
            foreach (string folder in Folders)
            {
                string text = Read(folder);
                bool v2 = folder.EndsWith("v2.0.50727");
                Assert.Equal(1, Count(text, "System.Data.Odbc"));
                Assert.Equal(1, Count(text, "iAnywhere.Data.SQLAnywhere"));
                Assert.Equal(v2, text.Contains("iAnywhere.Data.SQLAnywhere.v3.5, Version=16.0.0.1324"));
                Assert.Equal(!v2, text.Contains("type=\"old\""));
            }
        }

        [Fact]
        public void SA4TouchesOnlyTheV4ConfigsWithTheV40Suffix()
        {
            Write(Config(Odbc));
            // SA4 writes only into the v4.0.30319 files, using the .v4.0 assembly name, and
            // nothing anywhere gets .v3.5.
            ModMC("SA4 16 16.0.0.1324");
            foreach (string folder in Folders)
            {
                string text = Read(folder);
                Assert.Equal(folder.EndsWith("v4.0.30319"), text.Contains("iAnywhere.Data.SQLAnywhere.v4.0, Version=16.0.0.1324"));
                Assert.DoesNotContain(".v3.5", text);
            }
        }

        [Fact]
        public void ULAndUL4WriteTheULEntry()
        {
            Write(Config(Odbc + OldUL));
            // The action name is not case sensitive, and after UL and ul4 every folder holds
            // exactly one UL entry of the new name and type, so the earlier entry was replaced.
            ModMC("UL 16 16.0.0.1324");
            ModMC("ul4 16 16.0.0.1324");
            foreach (string folder in Folders)
            {
                string text = Read(folder);
                Assert.Equal(1, Count(text, "iAnywhere.Data.UltraLite"));
                Assert.Contains("name=\"SQL Anywhere UltraLite.NET 16 Data Provider\"", text);
                Assert.Contains("iAnywhere.Data.UltraLite.ULFactory, iAnywhere.Data.UltraLite,  Version=16.0.0.1324", text);
            }
        }

        [Fact]
        public void RemovalsClearEveryEntryWithTheirInvariant()
        {
            // Each file starts with two SA and two UL entries. RemSA leaves the v2 file with 0 SA
            // and 2 UL, and RemUL4 leaves the v4 file with 2 SA and 0 UL, with Odbc kept. A build
            // of x is accepted for removals.
            Write(Config(Odbc + OldSA + OldUL + OldSA + OldUL));
            ModMC("RemSA 16 x");
            ModMC("RemUL4 16 x");
            string v2 = Read(Folders[0]), v4 = Read(Folders[2]);
            Assert.Equal(0, Count(v2, "iAnywhere.Data.SQLAnywhere"));
            Assert.Equal(2, Count(v2, "iAnywhere.Data.UltraLite"));
            Assert.Equal(2, Count(v4, "iAnywhere.Data.SQLAnywhere"));
            Assert.Equal(0, Count(v4, "iAnywhere.Data.UltraLite"));
            Assert.Equal(1, Count(v4, "System.Data.Odbc"));
        }

        [Fact]
        public void AnExistingDllGivesItsFileVersionAsTheBuild()
        {
            Write(Config(Odbc));
            // A path to an existing file is read for its file version: here the xUnit assembly,
            // whose FileVersion must appear as the Version of the v3.5 entry.
            string dll = typeof(Assert).Assembly.Location;
            ModMC("SA 16 \"" + dll + "\"");
            string build = FileVersionInfo.GetVersionInfo(dll).FileVersion;
            Assert.Contains("SQLAnywhere.v3.5, Version=" + build + ",", Read(Folders[0]));
        }

        [Fact]
        public void VerbosePrintsSettingsFilesAndSectionThenWaitsForEnter()
        {
            Write(Config(Odbc));
            // -v prints the action in lower case, the build, each file path and the section's
            // current XML, then prompts; Run closes standard input, so the wait ends at end of
            // input.
            string output = ModMC("UL 16 16.0.0.1324 -v");
            Assert.Contains("Action: ul", output);
            Assert.Contains("Build: 16.0.0.1324", output);
            Assert.Contains("File: " + root, output);
            Assert.Contains("<DbProviderFactories><add name=\"Odbc\"", output);
            Assert.Contains("Press <Enter> to continue", output);
        }

        [Fact]
        public void AConfigWithoutTheSectionIsReportedAndLeftAsItWas()
        {
            // With no DbProviderFactories element, ModMC prints an error, exits 1 and leaves the
            // file byte for byte as it was.
            string bare = "<?xml version=\"1.0\"?><configuration><system.data /></configuration>";
            Write(bare);
            Assert.Contains("Error: ", ModMC("RemUL 16 x", 1));
            Assert.Equal(bare, Read(Folders[0]));
        }
    }
}
