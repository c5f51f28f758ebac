/*
 * Adds or removes the SQL Anywhere and UltraLite provider entries in the DbProviderFactories
 * section of the .NET machine.config files. Main reads the action, version and build from the
 * command line and hands them to ModAllMC. ModAllMC picks the framework folder and calls ModOneMC
 * once for each of the 32-bit and 64-bit files that exist. ModOneMC loads one file and first
 * removes any entry with the matching invariant, then adds a new one when the action asks for it.
 * It saves the file, and a failure sets exit code 1.
 */
using System;
using System.IO;
using System.Xml;


namespace ModMC
{
    class ModMC
    {
        static void Main(string[] args)
        {
            bool runit = true;
            string action = "";
            string version = "";
            string build = "";
            string option = "";
            bool verbose = false;

            // With fewer than three arguments only the usage text is printed, and runit stays
            // false so no file is touched.
            if (args.Length < 3)
            {
                Console.WriteLine("ModMC - utility to Modify Machine.Config,");
                Console.WriteLine("to add to DbProviderFactories for SQL Anywhere");
                Console.WriteLine("Usage: ");
                Console.WriteLine("");
                Console.WriteLine("ModMC.exe [Action] [Version][Build/Assembly]");
                Console.WriteLine("\t[Action] Required:  SA / UL / RemSA / RemUL");
                Console.WriteLine("\t[Version] Required: 10 / 11 / 12");
                Console.WriteLine("\t[Build] Required. Version w/ build number: eg: 10.0.1.2537");
                Console.WriteLine("\t[Assembly] path to assembly - to get the build number from the assembly");
                Console.WriteLine("\t-v Optional.  Verbose output ");
                runit = false;                   
            }
            else
            {
                // The action is lowercased, so "SA4" and "sa4" both match the lowercase cases in
                // ModAllMC and ModOneMC.
                action = args[0].ToLower();
                version = args[1];
                build = args[2];
                // A third argument such as "C:\x\iAnywhere.Data.SQLAnywhere.dll" that names an
                // existing file is replaced by that file's FileVersion, for example "12.0.1.3152".
                // Any other string is used as the build exactly as typed.
                if ((build.Contains("dll") == true) && (File.Exists(build) == true))
                {
                    System.Diagnostics.FileVersionInfo fvi =
                        System.Diagnostics.FileVersionInfo.GetVersionInfo(build);
                    build = fvi.FileVersion;
                }
                // With only three arguments, args[3] throws IndexOutOfRangeException. The catch
                // swallows it, and because verbose is still false at that point nothing is
                // printed.
                try
                {
                    option = args[3];
                    if (option.ToLower() == "-v")
                    {
                        verbose = true;
                        Console.WriteLine("Action: " + action);
                        Console.WriteLine("version: " + version);
                        Console.WriteLine("Build: " + build);
                        Console.WriteLine("Verbose: true ");
                    }

                }
                catch (Exception ex)
                {
                    if (verbose == true)
                    {
                        Console.WriteLine("Error: " + ex.Message);
                    }
                }
            }
            if (runit == true)
            {
                ModAllMC(action, version, build,verbose);
            }
            // The pause happens only in verbose mode, after all files have been processed.
            if (verbose == true)
            {
                Console.WriteLine("Press <Enter> to continue");
                Console.ReadLine();  // just to see everything before quitting
            }
        }


        /// <summary>
        /// Any action ending in "4" targets the v4.0.30319 config files; every other action,
        /// including an unknown one, targets v2.0.50727.
        /// </summary>
        private static void ModAllMC(string action, string version, string build, bool verbose)
        {
            //ModMC.exe [Action] [version][build/assembly]
            String sysdir = System.Environment.GetEnvironmentVariable("SystemRoot");

            String mc32file;
            String mc64file;

            if ((action == "sa4") ||
                  (action == "remsa4") ||
                  (action == "ul4") ||
                  (action == "remul4"))
            {
                mc32file = sysdir + @"\Microsoft.NET\framework\v4.0.30319\config\machine.config";
                mc64file = sysdir + @"\Microsoft.NET\framework64\v4.0.30319\config\machine.config";
            }
            else
            {
                mc32file = sysdir + @"\Microsoft.NET\framework\v2.0.50727\config\machine.config";
                mc64file = sysdir + @"\Microsoft.NET\framework64\v2.0.50727\config\machine.config";
            }

            // The 32-bit and 64-bit files are handled independently, so a failure in one does not
            // stop the other. Both report through the same ExitCode.
            if (File.Exists(mc32file) == true)
            {
                ModOneMC(mc32file, action, version, build, verbose);
            }
            if (File.Exists(mc64file) == true)
            {
                ModOneMC(mc64file, action, version, build, verbose);
            }
        }

        private static void ModOneMC(string filename, string action, string version, string build, bool verbose)
        {
            try
            {
                XmlDocument machine_config = new XmlDocument();
                // Setting a null resolver stops Load from fetching external DTDs or entities
                // referenced by the file.
                machine_config.XmlResolver = null;

                machine_config.Load(filename);

                if (verbose == true)
                {
                    Console.WriteLine("File: " + filename);
                }

                // An action that matches no case changes nothing, yet the file is still saved
                // below.
                switch (action)
                {
                    // Removing before adding leaves exactly one entry for the invariant, however
                    // many were there before.
                    case "sa":
                        RemoveFromMachineConfig(machine_config, "iAnywhere.Data.SQLAnywhere");
                        AddSAToMachineConfig(machine_config ,".v3.5", version, build, verbose);
                            break;
                    case "ul":
                    case "ul4":
                          RemoveFromMachineConfig(machine_config, "iAnywhere.Data.UltraLite");
                          AddULToMachineConfig(machine_config, version, build, verbose);
                          break;
                    case "remsa":
                          RemoveFromMachineConfig(machine_config, "iAnywhere.Data.SQLAnywhere");
                          break;
                    case "remul":
                    case "remul4":
                          RemoveFromMachineConfig(machine_config, "iAnywhere.Data.UltraLite");
                          break;
                    case "sa4":
                          RemoveFromMachineConfig(machine_config, "iAnywhere.Data.SQLAnywhere");
                          AddSAToMachineConfig(machine_config, ".v4.0", version, build, verbose);
                          break;
                    case "remsa4":
                        RemoveFromMachineConfig(machine_config, "iAnywhere.Data.SQLAnywhere");
                        break;
                } // switch

                // Saving happens only when loading and editing succeed; any exception jumps to the
                // catch, the file on disk is left unchanged and the process exits with 1.
                machine_config.Save(filename);

                // This runs after Save. If the section is missing, dbpf is null and the exception
                // lands in the catch after the file has already been written.
                if (verbose == true)
                {
                    XmlNode dbpf = SelectDbProviderFactories(machine_config);
                    Console.WriteLine(dbpf.ParentNode.InnerXml);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: " + ex.Message);
                Environment.ExitCode = 1;
            }
        }
        /// <summary>
        /// Walks configuration → system.data → DbProviderFactories from the document root. If any
        /// level is missing, the next SelectSingleNode call on null throws, the message is printed,
        /// and null is returned.
        /// </summary>
        static XmlNode SelectDbProviderFactories(XmlDocument x)
        {
            try
            {
                XmlNode configuration = x.SelectSingleNode("configuration");
                XmlNode systemdata = configuration.SelectSingleNode("system.data");
                XmlNode dbpf = systemdata.SelectSingleNode("DbProviderFactories");
                return dbpf;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// The ext string is appended to the assembly name in the type attribute. For example, ext
        /// ".v4.0" with build "12.0.1.3152" gives "...SAFactory, iAnywhere.Data.SQLAnywhere.v4.0,
        /// Version=12.0.1.3152, Culture=neutral, ...".
        /// </summary>
        static void AddSAToMachineConfig(XmlDocument x,string ext, string version, string build,  bool verbose)
        {
            XmlNode dbpf = SelectDbProviderFactories(x);

            // If the section is missing, nothing is added and no error is raised here.
            if ((dbpf != null) && (dbpf.Name == "DbProviderFactories"))
            {
                XmlElement addme = x.CreateElement("add");

                XmlAttribute newAttribute = x.CreateAttribute("invariant");
                newAttribute.Value = "iAnywhere.Data.SQLAnywhere";
                // Because invariant is prepended first and the rest are appended, the written
                // attribute order is invariant, name, description, type.
                addme.Attributes.Prepend(newAttribute);

                newAttribute = x.CreateAttribute("name");
                newAttribute.Value = "SQL Anywhere " + version + " Data Provider";
                addme.Attributes.Append(newAttribute);

                newAttribute = x.CreateAttribute("description");
                newAttribute.Value = ".Net Framework Data Provider for SQL Anywhere " + version;
                addme.Attributes.Append(newAttribute);

                newAttribute = x.CreateAttribute("type");
                newAttribute.Value = "iAnywhere.Data.SQLAnywhere.SAFactory, iAnywhere.Data.SQLAnywhere" +
                                     ext +
                                     ", Version=" + build +
                                     ", Culture=neutral, PublicKeyToken=f222fc4333e0d400";
                addme.Attributes.Append(newAttribute);


                // The new element goes at the end of the section, after any provider entries
                // already there.
                dbpf.AppendChild(addme);

            }

        }
        /// <summary>
        /// This builds the same four-attribute add element as the SQL Anywhere version. The type
        /// string takes no framework suffix, so the same entry is written for both the v2 and v4
        /// config files.
        /// </summary>
        static void AddULToMachineConfig(XmlDocument x, string version, string build, bool verbose)
        {
            XmlNode dbpf = SelectDbProviderFactories(x);

            if ((dbpf != null) && (dbpf.Name == "DbProviderFactories"))
            {
                XmlElement addme = x.CreateElement("add");

                XmlAttribute newAttribute = x.CreateAttribute("invariant");
                newAttribute.Value = "iAnywhere.Data.UltraLite";
                addme.Attributes.Prepend(newAttribute);

                newAttribute = x.CreateAttribute("name");
                newAttribute.Value = "SQL Anywhere UltraLite.NET " + version + " Data Provider";
                addme.Attributes.Append(newAttribute);

                newAttribute = x.CreateAttribute("description");
                newAttribute.Value = ".Net Framework Data Provider for SQL Anywhere UltraLite.NET " + version;
                addme.Attributes.Append(newAttribute);

                newAttribute = x.CreateAttribute("type");
                newAttribute.Value = "iAnywhere.Data.UltraLite.ULFactory, iAnywhere.Data.UltraLite" +
                                       ",  Version=" + build +
                                       ", Culture=neutral, PublicKeyToken=ff11483eb5a8c1a5";
                addme.Attributes.Append(newAttribute);


                dbpf.AppendChild(addme);

            }

        }

        /// <summary>
        /// If the section is missing, dbpf is null and SelectNodes throws. ModOneMC catches that,
        /// skips the save and sets exit code 1.
        /// </summary>
        static void RemoveFromMachineConfig(XmlDocument x, string invariant_value)
        {
            XmlNode dbpf = SelectDbProviderFactories(x);

            // Only direct add children of the section are examined, so entries nested any deeper
            // are not matched.
            XmlNodeList nl = dbpf.SelectNodes("add");

            foreach (XmlNode n in nl)
            {
                bool removeme = false;
                if (n.NodeType == XmlNodeType.Element)
                {
                    // Each add element's inner XML is written to the console whether or not
                    // verbose is set.
                    Console.WriteLine(n.InnerXml);
                    for (int i = 0; i < n.Attributes.Count; i++)
                    {
                        XmlAttribute f = n.Attributes[i];
                        // The match is case-sensitive and exact on the invariant attribute value.
                        // The element's other attributes play no part in the match.
                        if ((f.Name == "invariant") && (f.Value == invariant_value))
                        {
                            removeme = true;
                            break;
                        }
                    }
                }
                if (removeme == true)
                {
                    // The node is removed through its own parent, which here is always the
                    // DbProviderFactories node that was selected above.
                    n.ParentNode.RemoveChild(n);
                }
            }
        }



    }
}
