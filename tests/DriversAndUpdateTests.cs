using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using Microsoft.Win32;
using MyCyUSB;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drivers, the online update and the setup's custom action, on this machine's stand-ins.
    /// </summary>
    public class DriversAndUpdateTests
    {
        /// <summary>
        /// The Drivers folder sits beside the INI folder: the INI file's trailing "/INI/DEVICE
        /// CENTRE.INI" is swapped for "/Drivers".
        /// </summary>
        private static readonly string Drivers = DeviceCentre.INIFile.Replace("/INI/DEVICE CENTRE.INI", "/Drivers");
        // The Drivers folder as the program writes it, in Windows' form.
        private static readonly string WindowsDrivers = DeviceCentre.INIFile.Replace("/INI/DEVICE CENTRE.INI", "\\Drivers").Replace("/usr/share/", "/usr/share\\").Replace('/', '\\').Replace("\\usr\\share\\", "/usr/share\\");
        /// <summary>
        /// Derived the same way; the update check downloads Setup.exe and the msi package into this
        /// folder.
        /// </summary>
        private static readonly string Update = DeviceCentre.INIFile.Replace("/INI/DEVICE CENTRE.INI", "/Update");

        /// <summary>
        /// Places the stub installer and DIFx library where the program looks for them and clears
        /// their old output. Returns the dpinst log path so a caller can wait for the stub's fresh
        /// lines. Copies overwrite, so repeated runs reuse the folders.
        /// </summary>
        private static string InstallStandIns()
        {
            Directory.CreateDirectory(Drivers + "/installer/EngMui/x86");
            Directory.CreateDirectory(Drivers + "/installer/x86");
            File.Copy(Path.Combine(TestPaths.Root, "stubs", "bin", "dpinst.exe"), Drivers + "/installer/EngMui/x86/dpinst.exe", true);
            File.Copy(Path.Combine(TestPaths.Root, "stubs", "difxapi", "obj", "DIFxAPI.dll"), Drivers + "/installer/x86/DIFxAPI.dll", true);
            // The stub DIFxAPI keeps its driver store in this file, so deleting it starts each
            // test with nothing installed. The PCI I/O test's first "not the drivers to uninstall"
            // answer depends on this.
            File.Delete(Drivers + "/installer/x86/driverstore.txt");
            string log = Drivers + "/installer/EngMui/x86/dpinst.log";
            // Removed so waits on the log's existence or line count only see calls made by this
            // test.
            File.Delete(log);
            return log;
        }

        [Fact]
        public void UsbDriversAreInstalledAndRemovedThroughDpinst()
        {
            string log = InstallStandIns();
            using (DeviceCentre dc = new DeviceCentre(false))
            {
                dc.Show();
                // The answer is queued before the click, so the modal box the click raises is
                // closed with OK instead of blocking the test.
                Dialogs.AnswerMessage(DialogResult.OK);
                dc.Click("installToolStripMenuItem");
                // The program ends to let the driver installer work.
                Assert.True(dc.Form.IsDisposed);
            }
            // A second window is needed because the install click disposed the first one when the
            // program ended.
            using (DeviceCentre dc = new DeviceCentre(false))
            {
                dc.Show();
                Dialogs.AnswerMessage(DialogResult.OK);
                dc.Click("uninstallToolStripMenuItem");
                Assert.True(dc.Form.IsDisposed);
                // Both the install and the uninstall call must be logged, two lines in all, before
                // the contents are compared.
                Assert.True(TestPaths.WaitFor(() => File.Exists(log) && File.ReadAllLines(log).Length == 2));
                // Install passes the driver folder with /LM /PATH, and uninstall passes the inf
                // file with /U. Both paths are in the Windows backslash form the program builds.
                Assert.Equal(new[] { "dpinst.exe /LM /PATH " + WindowsDrivers + "\\ziveusb\\driver", "dpinst.exe /U " + WindowsDrivers + "\\ziveusb\\driver\\ziveusb.inf" }, File.ReadAllLines(log));
            }
        }

        [Fact]
        public void DriverFoldersOpenInExplorer()
        {
            // Log file for the stub explorer, handed over through STUB_LOG.
            string log = Path.GetTempFileName();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("STUB_LOG", log);
            // The stub bin folder goes first on the colon-separated PATH, so the program's
            // explorer launch starts the stub, which logs its command line.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(TestPaths.Root, "stubs", "bin") + ":" + path);
            using (DeviceCentre dc = new DeviceCentre(false))
            {
                dc.Show();
                dc.Click("openFolderToolStripMenuItem");
                dc.Click("openFolderInInfToolStripMenuItem");
                // Each of the two clicks adds one line. Only one of them is checked to target the
                // Drivers folder.
                Assert.True(TestPaths.WaitFor(() => File.ReadAllLines(log).Length == 2));
                Assert.Contains("explorer " + WindowsDrivers, File.ReadAllLines(log));
            }
            // Restored so later tests start the real tools and the stubs stop logging here.
            Environment.SetEnvironmentVariable("PATH", path);
            Environment.SetEnvironmentVariable("STUB_LOG", null);
        }

        [Fact]
        public void PciIoDriverIsLookedUpInTheDriverStore()
        {
            InstallStandIns();
            using (DeviceCentre dc = new DeviceCentre(false))
            {
                dc.Show();
                string said = null;
                Dialogs.AnswerMessage(DialogResult.OK, m => said = m);
                dc.Click("pciiouninstallToolStripMenuItem");
                // With the driver store emptied by InstallStandIns, uninstalling reports that
                // nothing is installed.
                Assert.Equal("It is not the drivers to uninstall", said);

                // The inf path the stub store is expected to record: the product folder part is
                // switched to backslashes, then Drivers\xenopci\io\wpci_io.inf is added.
                string inf = DeviceCentre.INIFile.Replace("/INI/DEVICE CENTRE.INI", "").Replace("/OBRITRA LAB/DEVICE CENTRE", "\\OBRITRA LAB\\DEVICE CENTRE") + "\\Drivers\\xenopci\\io\\wpci_io.inf";
                // Two answers are queued, each tied to part of its message text: confirm the
                // install, then acknowledge the success box.
                Dialogs.AnswerMessage("Do you want to install the drivers?", DialogResult.Yes);
                Dialogs.AnswerMessage("Successfully installed!", DialogResult.OK);
                dc.Click("pciioinstallToolStripMenuItem");
                // One install adds exactly one newline-ended line holding the inf path.
                Assert.Equal(inf + "\n", File.ReadAllText(Drivers + "/installer/x86/driverstore.txt"));
                Dialogs.AnswerMessage(DialogResult.OK, m => said = m);
                // The second install finds the inf already in the store and only reports it.
                dc.Click("pciioinstallToolStripMenuItem");
                Assert.Equal("Already installed!", said);

                Dialogs.AnswerMessage("Do you want to uninstall the driver", DialogResult.Yes);
                Dialogs.AnswerMessage("Successfully uninstalled!", DialogResult.OK);
                dc.Click("pciiouninstallToolStripMenuItem");
                // Uninstalling removes the line, leaving the store file empty.
                Assert.Equal("", File.ReadAllText(Drivers + "/installer/x86/driverstore.txt"));
            }
        }

        /// <summary>
        /// The update server, a real FTP server on this machine serving the given version.
        /// </summary>
        private sealed class UpdateServer : IDisposable
        {
            private readonly Process m_Server;
            /// <summary>
            /// A unique temp folder per server, so repeated runs never share or collide on served
            /// files.
            /// </summary>
            public readonly string Root = Path.Combine(Path.GetTempPath(), "ftp-" + Guid.NewGuid().ToString("N"));

            public UpdateServer(int major, int minor)
            {
                // Maps the update host name to the loopback address in /etc/hosts. It is appended
                // only when missing, so repeated servers add no duplicates; the test needs write
                // access to /etc/hosts.
                if (!File.ReadAllText("/etc/hosts").Contains("update.devicecentre.example"))
                    File.AppendAllText("/etc/hosts", "127.0.0.1 update.devicecentre.example\n");
                string folder = Root + "/Software/Device Centre";
                Directory.CreateDirectory(folder);
                File.WriteAllText(folder + "/UpdateInfo.ini", "[Version]\nMajor=" + major + "\nMinor=" + minor + "\nBuild=0\nRevision=0\n");
                File.Copy(Path.Combine(TestPaths.Root, "bin", "Setup.exe"), folder + "/Setup.exe");
                File.Copy(Path.Combine(TestPaths.Root, "stubs", "update", "Software", "Device Centre", "Device_Centre.msi"), folder + "/Device_Centre.msi");
                // UseShellExecute is false, so python3 is started directly with the script and the
                // root folder as its arguments.
                m_Server = Process.Start(new ProcessStartInfo("/usr/bin/python3", Path.Combine(TestPaths.Root, "stubs", "update", "ftpserver.py") + " " + Root) { UseShellExecute = false });
                // Polls until port 21 accepts a TCP connection, so the program's first request
                // does not race the server's start.
                TestPaths.WaitFor(() => { try { new TcpClient("127.0.0.1", 21).Close(); return true; } catch (SocketException) { return false; } });
            }

            public void Dispose()
            {
                // The server is killed and awaited before Root is deleted, so no running process
                // still uses the folder.
                m_Server.Kill();
                m_Server.WaitForExit();
                Directory.Delete(Root, true);
            }
        }

        [Fact]
        public void AnOlderServerVersionMeansTheLatestIsInstalled()
        {
            Directory.CreateDirectory(Update);
            // Any earlier download is removed, so the last assertion shows that nothing was
            // fetched this time.
            File.Delete(Update + "/Setup.exe");
            using (UpdateServer server = new UpdateServer(0, 9))
            using (DeviceCentre dc = new DeviceCentre(false))
            {
                dc.Show();
                string said = null;
                Dialogs.AnswerMessage(DialogResult.OK, m => said = m);
                dc.Click("productUpToolStripMenuItem");
                // The message arrives after the click returns, so the test waits for it.
                Assert.True(TestPaths.WaitFor(() => said != null));
                Assert.Equal("Current Device Centre 1.0.0.0 is latest version", said);
                // The toolbar is enabled again once the check has finished.
                Assert.True(dc.Get<ToolStrip>("toolStripMain").Enabled);
                Assert.False(File.Exists(Update + "/Setup.exe"));
            }
        }

        [Fact]
        public void AnUnreachableServerIsReportedAtStartAndTheWindowStaysUsable()
        {
            Directory.CreateDirectory(Update);
            using (DeviceCentre dc = new DeviceCentre(false))
            {
                // AutoUpdate=1 makes the next start check for updates. No server is running in
                // this test, so that check cannot connect.
                File.WriteAllText(DeviceCentre.INIFile, "[DeviceCentre]\nShowWarning=0\nAutoUpdate=1\n");
                dc.Form.Dispose();
            }
            using (TestDevices devices = new TestDevices())
            {
                // The main form is built directly over TestDevices, so its start-up auto-update
                // check runs.
                MyCyUSB.MyCyUSB form = new MyCyUSB.MyCyUSB();
                form.Show();
                ToolStripItem status = Reflect.Get<ToolStripItem>(form, "tsslabelStatus");
                // The status text and the toolbar's enabled state are polled together, because
                // both change only when the start-up check ends.
                Assert.True(TestPaths.WaitFor(() => status.Text == "Cannot connect to the update server." && Reflect.Get<ToolStrip>(form, "toolStripMain").Enabled));
                Assert.True(Reflect.Get<TreeView>(form, "treeViewDevList").Enabled);

                // Help -> Product Update with the server down: the window is usable again.
                Dialogs.AnswerMessage(DialogResult.OK);
                // Calls the click handler directly. The asserts right after it show that a failed
                // manual check has already reset the status and re-enabled the window when the
                // handler returns.
                Reflect.Handle(form, "productUpToolStripMenuItem_Click");
                Assert.Equal("Cannot connect to the update server.", status.Text);
                Assert.True(Reflect.Get<ToolStrip>(form, "toolStripMain").Enabled && Reflect.Get<TreeView>(form, "treeViewDevList").Enabled);
                form.Dispose();
            }
        }

        [Fact]
        public void ANewerVersionIsDownloadedAndItsSetupStarted()
        {
            Directory.CreateDirectory(Update);
            // The Update folder is emptied so the msi comparison below only sees this download.
            foreach (string f in Directory.GetFiles(Update))
                File.Delete(f);
            // saved as Setup.exe, started as setup.exe: one file on Windows' file system
            File.Delete(Update + "/setup.exe");
            // The relative link target makes setup.exe resolve to Setup.exe inside the Update
            // folder.
            Process.Start(new ProcessStartInfo("ln", "-s Setup.exe \"" + Update + "/setup.exe\"") { UseShellExecute = false }).WaitForExit();
            string log = Path.GetTempFileName();
            // The served Setup.exe writes its progress to this log.
            Environment.SetEnvironmentVariable("STUB_LOG", log);
            using (UpdateServer server = new UpdateServer(9, 0))
            using (DeviceCentre dc = new DeviceCentre(false))
            {
                dc.Show();
                // Accept the offered download, then acknowledge that the program will close.
                Dialogs.AnswerMessage("Device Centre 9.0.0.0 is now available.", DialogResult.Yes);
                Dialogs.AnswerMessage("will be closed to install new version", DialogResult.OK);
                dc.Click("productUpToolStripMenuItem");
                // Waits longer, a limit of 30, to cover the download and the setup start.
                Assert.True(TestPaths.WaitFor(() => File.ReadAllText(log).Contains("Setup.exe started"), 30));
                // "package found" shows that the started setup located the msi beside it.
                Assert.Contains("package found", File.ReadAllText(log));
                // The downloaded package must match the served one byte for byte.
                Assert.Equal(File.ReadAllBytes(server.Root + "/Software/Device Centre/Device_Centre.msi"), File.ReadAllBytes(Update + "/Device_Centre.msi"));
            }
            Environment.SetEnvironmentVariable("STUB_LOG", null);
            // The update ends the program's message loop: let it go before the next test.
            Application.DoEvents();
        }

        [Fact]
        public void SetupActionInstallsDriversAndStartupEntryAndUninstallRemovesIt()
        {
            string log = InstallStandIns();
            // The installer reads AppName from this key to build the start-up entry.
            Registry.LocalMachine.CreateSubKey("SOFTWARE\\Obritra Lab\\Device Centre").SetValue("AppName", "MyCyUSB.exe");
            // Folder for the Run key in the file-backed registry used on this machine, created
            // before the installer writes to it.
            Directory.CreateDirectory("/etc/mono/registry/LocalMachine/software/microsoft/windows/currentversion/run");
            Installer1 installer = new Installer1();
            // The installer's parameters, as its host hands them on (Mono's InstallContext leaves
            // a command line unparsed).
            installer.Context = new InstallContext();
            // Two of the three options are on. The asserts below observe a dpinst call and a Run
            // entry.
            installer.Context.Parameters["CHECKBOXA1"] = "1";
            installer.Context.Parameters["CHECKBOXA2"] = "1";
            installer.Context.Parameters["CHECKBOXA3"] = "0";
            // The trailing slash matters: the Run value is instdir plus AppName, which gives
            // "/opt/Device Centre/MyCyUSB.exe".
            installer.Context.Parameters["instdir"] = "/opt/Device Centre/";
            Hashtable state = new Hashtable();
            // As the installer's host does once the product's files are in place.
            typeof(Installer).GetMethod("OnAfterInstall", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(installer, new object[] { state });
            Assert.True(TestPaths.WaitFor(() => File.Exists(log)));
            // The setup action starts dpinst silently with /SW /F, unlike the menu's /LM-only
            // call.
            Assert.StartsWith("dpinst.exe /SW /F /LM /PATH ", File.ReadAllText(log));
            RegistryKey run = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
            Assert.Equal("/opt/Device Centre/MyCyUSB.exe", run.GetValue("Device Centre"));

            // Uninstall with the same state removes the start-up value.
            typeof(Installer).GetMethod("OnAfterUninstall", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(installer, new object[] { state });
            Assert.Null(Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run").GetValue("Device Centre"));
        }
    }
}
