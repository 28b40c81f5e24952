/*
 * Runs the Uninstall program's Main by reflection and checks how it removes the product through
 * msiexec.exe. One test points PATH at a stub folder and reads what the stub logs, and the other
 * leaves msiexec.exe unreachable and checks that Main prints something instead of throwing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

namespace Tests
{
    public class UninstallTests
    {
        private static void RunUninstall()
        {
            Type program = Assembly.Load("Uninstall").GetType("Uninstall.Program");
            // Main is private and static, so it is found with NonPublic | Static and given an
            // empty argument array.
            program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
        }

        [Fact]
        public void AsksWindowsInstallerToRemoveTheProduct()
        {
            string log = Path.GetTempFileName();
            string path = Environment.GetEnvironmentVariable("PATH");
            try
            {
                Environment.SetEnvironmentVariable("STUB_LOG", log);
                // The stub folder goes first in PATH, so the msiexec.exe found there is expected
                // to write its command line to the file named by STUB_LOG.
                Environment.SetEnvironmentVariable("PATH", Path.Combine(TestPaths.Root, "stubs", "bin") + Path.PathSeparator + path);
                RunUninstall();
                // Polls up to 100 × 100 ms, ten seconds, while the log is still empty, since Main
                // may return before the started process writes it.
                for (int i = 0; i < 100 && new FileInfo(log).Length == 0; i++)
                    Thread.Sleep(100);
                Assert.Equal("msiexec.exe /x {5F6C8375-E360-45E6-8E4E-431ECF0B1817}", File.ReadAllText(log).Trim());
            }
            finally
            {
                // PATH and STUB_LOG are restored even when the assertion fails, so later tests see
                // the usual environment.
                Environment.SetEnvironmentVariable("PATH", path);
                Environment.SetEnvironmentVariable("STUB_LOG", null);
                File.Delete(log);
            }
        }

        [Fact]
        public void PrintsTheErrorWhenWindowsInstallerIsMissing()
        {
            string path = Environment.GetEnvironmentVariable("PATH");
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            try
            {
                // Only the temp folder remains on PATH, so msiexec.exe cannot be found.
                Environment.SetEnvironmentVariable("PATH", Path.GetTempPath());
                Console.SetOut(output);
                RunUninstall();
            }
            finally
            {
                Console.SetOut(console);
                Environment.SetEnvironmentVariable("PATH", path);
            }
            // Only checks that some error text was printed, not its wording.
            Assert.NotEqual("", output.ToString().Trim());
        }
    }
}
