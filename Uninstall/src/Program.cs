/*
 * Starts msiexec to uninstall one product by its code and returns without waiting for removal to
 * finish.
 */
using System;

namespace Uninstall
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            try
            {
                var process = new System.Diagnostics.Process();
                process.EnableRaisingEvents = false;
                process.StartInfo.FileName = "msiexec.exe";
                process.StartInfo.Arguments = "/x {5F6C8375-E360-45E6-8E4E-431ECF0B1817}";
                process.Start();
            }
            catch(Exception ex)
            {
                // A failed launch is only printed, so the process still exits with code zero.
                Console.WriteLine (ex.Message);
            }
        }
    }
}
