// Stand-in for the IDE's SetupVSPackage.exe: prints the arguments that it was given.
class SetupVSPackage
{
    static void Main(string[] args)
    {
        System.Console.WriteLine("SetupVSPackage " + string.Join(" ", args));
    }
}
