// Stand-in for the UltraLite.NET provider assembly (iAnywhere.Data.UltraLite.dll), the first
// assembly that installULNet puts into the GAC. It holds only the version that installULNet writes.
[assembly: System.Reflection.AssemblyVersion("16.0.0.1324")]
