// Shared by the cabwiz and application manager stand-ins: reads an .ini or .inf file.
using System;
using System.Collections.Generic;
using System.IO;

static class Ini
{
    // Section name, in any case, to its rows, each split at the first '=' into key and value.
    public static Dictionary<string, List<string[]>> Read(string path)
    {
        var sections = new Dictionary<string, List<string[]>>(StringComparer.OrdinalIgnoreCase);
        List<string[]> rows = null;
        foreach (string raw in File.ReadAllLines(path))
        {
            string line = raw.Trim();
            int eq = line.IndexOf('=');
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                string name = line.Substring(1, line.Length - 2);
                if (!sections.TryGetValue(name, out rows))
                    sections[name] = rows = new List<string[]>();
            }
            else if (rows != null && line.Length > 0)
                rows.Add(eq < 0 ? new[] { line, "" } : new[] { line.Substring(0, eq), line.Substring(eq + 1) });
        }
        return sections;
    }

    public static string Value(Dictionary<string, List<string[]>> sections, string section, string key)
    {
        foreach (string[] row in sections[section])
            if (String.Equals(row[0], key, StringComparison.OrdinalIgnoreCase))
                return row[1];
        return null;
    }

    public static string Unix(string path)
    {
        return path.Replace('\\', '/');
    }
}
