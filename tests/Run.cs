/*
 * Locates the repository, makes unique temp folders and starts child processes with captured
 * output for all test classes. Parallel test runs are off for the whole assembly: WizardTests sets
 * environment variables in this process, and every child started here inherits them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Runs the built programs and the stubs' setup command as processes, as their users run them.
    static class Run
    {
        /// <summary>
        /// Found once, when Run is first used.
        /// </summary>
        public static string Repo = FindRepo();

        /// <summary>
        /// Walks up from the test binaries' folder until one holds stubs/setup; with no such folder
        /// above, the walk ends in an exception.
        /// </summary>
        static string FindRepo()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "setup")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        public static string TempDir()
        {
            // An N-format GUID (32 hex digits, no dashes) keeps each folder name unique across
            // tests and runs.
            string dir = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Exit code and standard output, with standard input closed and MONO_IOMAP=all.
        public static int Process(string file, string args, Dictionary<string, string> env, out string output)
        {
            var psi = new ProcessStartInfo(file, args);
            psi.UseShellExecute = false;
            psi.RedirectStandardInput = true;
            psi.RedirectStandardOutput = true;
            // MONO_IOMAP=all asks Mono to map Windows-style paths, with backslashes and any letter
            // case, onto the file system.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            // Entries in env override the inherited environment, MONO_IOMAP included.
            foreach (var pair in env)
                psi.EnvironmentVariables[pair.Key] = pair.Value;
            using (Process p = System.Diagnostics.Process.Start(psi))
            {
                // Closing standard input at once makes a program that waits for Enter, such as
                // ModMC -v, read end of input instead of blocking.
                p.StandardInput.Close();
                // Output is read to the end before WaitForExit, so a full pipe cannot stall the
                // child; standard error is not captured.
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        public static int Mono(string exe, string args, Dictionary<string, string> env, out string output)
        {
            // Runs exe from the test output folder under mono, with its path quoted so spaces
            // survive.
            return Process("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + "\" " + args, env, out output);
        }

        // Lays out a stand-in install in folder, with its registry in folder/reg.
        public static Dictionary<string, string> Setup(string folder)
        {
            // MONO_REGISTRY_PATH points Mono's registry at folder/reg, both for the setup script
            // and for every later run that reuses this env.
            var env = new Dictionary<string, string> { { "MONO_REGISTRY_PATH", Path.Combine(folder, "reg") } };
            string output;
            if (Process("bash", "\"" + Path.Combine(Repo, "stubs", "setup") + "\" \"" + folder + "\"", env, out output) != 0)
                throw new Exception("stubs/setup failed: " + output);
            return env;
        }
    }
}
