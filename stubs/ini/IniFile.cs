// Stand-in for ini.IniFile, a wrapper of the Windows profile API (WritePrivateProfileString) that
// this machine lacks. It keeps that API's rules: the file and the section are made when absent, a
// key that is there, matched in any case, gets its new value in place, a new key goes at the end
// of its section, and a null value removes the key.
using System;
using System.Collections.Generic;
using System.IO;

namespace ini
{
    public class IniFile
    {
        public string path;

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
            int start = lines.FindIndex(l => l.Trim().Equals("[" + Section + "]", StringComparison.OrdinalIgnoreCase));
            if (start < 0)
            {
                if (Value == null)
                    return;
                lines.Add("[" + Section + "]");
                start = lines.Count - 1;
            }
            int end = start + 1;
            while (end < lines.Count && !lines[end].TrimStart().StartsWith("["))
                end++;
            for (int i = start + 1; i < end; i++)
            {
                int eq = lines[i].IndexOf('=');
                string key = (eq < 0 ? lines[i] : lines[i].Substring(0, eq)).Trim();
                if (key.Equals(Key, StringComparison.OrdinalIgnoreCase))
                {
                    if (Value == null)
                        lines.RemoveAt(i);
                    else
                        lines[i] = Key + "=" + Value;
                    File.WriteAllLines(path, lines);
                    return;
                }
            }
            if (Value != null)
            {
                while (end > start + 1 && lines[end - 1].Trim() == "")
                    end--;
                lines.Insert(end, Key + "=" + Value);
                File.WriteAllLines(path, lines);
            }
        }
    }
}
