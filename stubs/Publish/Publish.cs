// Stand-in for System.EnterpriseServices.Internal.Publish, whose GacInstall and GacRemove Mono
// leaves unimplemented. It hands on to Mono's gacutil, under MONO_GAC_PREFIX when that is set.
using System;
using System.Diagnostics;
using System.Reflection;

namespace System.EnterpriseServices.Internal
{
    public class Publish
    {
        public void GacInstall(string AssemblyPath)
        {
            Gacutil("-i \"" + AssemblyPath + "\"");
        }

        public void GacRemove(string AssemblyPath)
        {
            Gacutil("-u " + AssemblyName.GetAssemblyName(AssemblyPath).Name);
        }

        static void Gacutil(string args)
        {
            string prefix = Environment.GetEnvironmentVariable("MONO_GAC_PREFIX");
            if (!String.IsNullOrEmpty(prefix))
                args += " -root \"" + prefix + "/lib\"";
            ProcessStartInfo psi = new ProcessStartInfo("gacutil", args);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            Process p = Process.Start(psi);
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            // A nonzero gacutil exit throws here; the .NET Framework Publish reports a failed GAC
            // install to the event log.
            if (p.ExitCode != 0)
                throw new Exception("gacutil " + args + " failed: " + output);
        }
    }
}
