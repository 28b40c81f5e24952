// Stand-in for the setup program that the update server serves (Setup.exe with
// Device_Centre.msi): says that it was started, with the installer package beside it, and
// records that in STUB_LOG where that names a file. It installs nothing.
using System;
using System.IO;

namespace Setup
{
    static class Program
    {
        static void Main(string[] args)
        {
            string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            string line = "Setup.exe started in " + folder + ", package " + (File.Exists(Path.Combine(folder, "Device_Centre.msi")) ? "found" : "missing");
            Console.WriteLine(line);
            string log = Environment.GetEnvironmentVariable("STUB_LOG");
            if (!string.IsNullOrEmpty(log))
                File.AppendAllText(log, line + Environment.NewLine);
        }
    }
}
