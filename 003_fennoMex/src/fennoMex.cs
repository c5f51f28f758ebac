/*
 * Command-line entry point that parses single-letter options from arguments beginning with - or /.
 * It then runs the inherited steps in order: AssemblyFoldersEx, machine.config, GAC and the
 * per-IDE integration. It returns 0 or 1 as the process exit code.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace fennoMex
{
    /// <summary>
    /// Derives from InstallerCommon to reach its protected static flags and steps.
    /// </summary>
    public class fennoMex : InstallerCommon
    {
        public const int S_OK = 0;
        public const int S_ERROR = 1;

        static private string _name = "UltraLite.NET " + 16 + " Installer";

        [STAThread]
        static int Main( string [] args )
        {
            // Several letters can share one argument, such as "-vu", and are handled left to
            // right. Help returns at once, and an unknown letter returns S_ERROR; that message
            // prints only if -v appeared earlier.
            for ( int n = 0; n < args.Length; ++n )
            {
                string arg = args[n];
                if ( arg == null || arg.Length == 0 )
                {
                    continue;
                }
                // A lone "-" or any argument without a leading - or / is rejected.
                if ( arg.Length > 1 && ( arg[0] == '-' || arg[0] == '/' ) )
                {
                    for ( int i = 1; i < arg.Length; ++i )
                    {
                        switch ( arg[i] ) {
                            case 'u': // same as 'U'
                            case 'U':
                                _doInstall = false;
                                _name = "UltraLite.NET " + 16 + " Uninstaller";
                                break;
                            case 'x': // same as 'X'
                            case 'X':
                                LogTimeOn();
                                break;
                            case 'v': // same as 'V'
                            case 'V':
                                VerboseOn();
                                break;
                            case 'h': // same as 'H'
                            case 'H':
                            case '?':
                                Console.WriteLine();
                                Console.WriteLine("Usage:");
                                Console.WriteLine("    installULNet [-vuh?]");
                                Console.WriteLine("where");
                                Console.WriteLine("    -v requests verbose output");
                                Console.WriteLine("    -u requests uninstall");
                                Console.WriteLine("    -h or -? outputs this usage message");
                                Console.WriteLine("    -f force setupVSPackage");
                                Console.WriteLine();
                                Console.WriteLine("Installs or uninstalls Visual Studio integration for UltraLite.NET");
                                Console.WriteLine();
                                return S_OK;
                            case 'f':
                                _force = true;
                                break;
                            default:
                                Verbose( "Unrecognized option: " + arg[i] );
                                return S_ERROR;
                        }
                    }
                }
                else
                {
                    Verbose( "Invalid Argument: \"" + arg + "\"" );
                    return S_ERROR;
                }
            }

            Verbose( "" );
            Verbose( _name );
            // The underline is cut to the title length: "UltraLite.NET 16 Installer" has 26
            // characters, so 26 '=' signs follow.
            Verbose( "===========================================================".Substring(0, _name.Length) );

            StartTime();

            int ret = S_OK;

            // These three steps catch their own errors, so only Go is wrapped. An exception from
            // Go sets S_ERROR and shows a message box.
            AssemblyFolderRegKeys( _doInstall );

            ModifyMachineConfig( _doInstall );

            ModifyGAC( _doInstall );

            try
            {
                // Have to RETURN VALUE instead of exceptions.
                Go();

                LogTime( 555 );
            }
            catch( Exception e )
            { // Catch fail in environment
                ret = S_ERROR;
                MessageBox.Show( "Exception: " + e.Message, _name );
            }

            StopTime();

            Verbose( "" );
            Verbose( _name + " - Done" );
            Verbose( "" );
			
            // Check for Vista before sleeping
            OperatingSystem os = Environment.OSVersion;
            // When the OS major version is 6, the process pauses for five seconds before returning
            // its exit code.
            if (os.Version.Major == 6)
            {
                System.Threading.Thread.Sleep(5000);
            }
            
            return ret;
        }
    }
}
