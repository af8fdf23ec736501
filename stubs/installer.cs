// Stand-in for MapManager's installer, which the update check downloads and starts. It installs
// nothing: it records in the temp folder that it ran, so a run of the update can be seen.
using System;
using System.IO;

static class Installer
{
    static void Main()
    {
        File.AppendAllText(Path.Combine(Path.GetTempPath(), "MapManagerSetup.log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " installer stand-in ran\n");
        Console.WriteLine("MapManager installer stand-in: nothing to install.");
    }
}
