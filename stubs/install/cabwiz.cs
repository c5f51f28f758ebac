// Stand-in for the device SDK's cabwiz.exe: packs the files that an .inf lists, and the .inf
// itself, into <inf name>.cab in the /dest folder with gcab, zip-compressed under /compress.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

class cabwiz
{
    static int Main(string[] args)
    {
        string inf = Ini.Unix(args[0]);
        string dest = Path.GetDirectoryName(inf);
        bool compress = false;
        for (int i = 1; i < args.Length; i++)
        {
            if (args[i] == "/dest")
                dest = Ini.Unix(args[++i]);
            else if (args[i] == "/compress")
                compress = true;
        }
        var sections = Ini.Read(inf);
        string desktop = Ini.Value(sections, "Strings", "DesktopInstallDir");
        var disks = new Dictionary<string, string>();
        foreach (string[] row in sections["SourceDisksNames"])
            disks[row[0]] = Ini.Unix(row[1].Split(new[] { ',' }, 4)[3].Replace("%DesktopInstallDir%", desktop));
        // The .inf itself goes into the cab and listed files keep their names; cabwiz.exe instead
        // writes a setup file of its own and renames each file.
        string files = "\"" + inf + "\"";
        foreach (string[] row in sections["SourceDisksFiles"])
        {
            string file = disks[row[1]] + "/" + row[0];
            if (!File.Exists(file))
            {
                Console.Error.WriteLine("cabwiz: missing file " + file);
                return 1;
            }
            files += " \"" + file + "\"";
        }
        string cab = Path.Combine(dest, Path.GetFileNameWithoutExtension(inf) + ".cab");
        var psi = new ProcessStartInfo("gcab", "-c -n " + (compress ? "-z " : "") + "\"" + cab + "\" " + files);
        psi.UseShellExecute = false;
        Process p = Process.Start(psi);
        p.WaitForExit();
        Console.WriteLine("cabwiz: " + cab + (compress ? " (compressed)" : ""));
        return p.ExitCode;
    }
}
