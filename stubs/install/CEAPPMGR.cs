// Stand-in for the desktop's device application manager (CEAPPMGR.EXE): reads the .ini that it
// is given and prints the .cab that it would install on the device.
using System;
using System.IO;

class CEAPPMGR
{
    static int Main(string[] args)
    {
        var sections = Ini.Read(Ini.Unix(args[0]));
        string component = Ini.Value(sections, "CEAppManager", "Component");
        string cab = Ini.Unix(Ini.Value(sections, component, "InstallDir")) + "/" + Ini.Value(sections, component, "CabFiles");
        if (!File.Exists(cab))
        {
            Console.Error.WriteLine("CEAPPMGR: cannot find " + cab);
            return 1;
        }
        Console.WriteLine("CEAPPMGR: installing " + cab);
        return 0;
    }
}
