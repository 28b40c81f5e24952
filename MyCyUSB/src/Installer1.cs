/*
 * Runs as an installer class that, after setup finishes, acts on three checkbox flags passed in
 * the install context: it launches the driver installer for the detected Windows architecture,
 * registers the application to run at startup, and launches the application. Each flag is handled
 * on its own, in that order. After uninstall it rebuilds the same application path and removes the
 * startup entry. The application path always comes from the install directory parameter joined to
 * an AppName value read from the local machine registry.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Windows.Forms;

namespace MyCyUSB
{
    /// <summary>
    /// RunInstaller(true) lets the install tooling create this class and raise its install events.
    /// </summary>
    [RunInstaller(true)]
    public class Installer1 : Installer
    {
        private IContainer components;

        public Installer1()
        {
            // Wires up all three event handlers; without this call none of the install or
            // uninstall actions run.
            InitializeComponent();
        }

        private void Installer1_BeforeInstall(object sender, InstallEventArgs e)
        {
        }

        private void Installer1_AfterInstall(object sender, InstallEventArgs e)
        {
           

            // Each flag takes effect only when it equals the string "1"; a missing parameter or
            // any other value skips that step.
            string usbdriver = Context.Parameters["CHECKBOXA1"];
            string appstartup = Context.Parameters["CHECKBOXA2"];
            string executeapp = Context.Parameters["CHECKBOXA3"];
            if (usbdriver == "1")
            {
                
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\OBRITRA LAB\\DEVICE CENTRE\\Drivers";
                string dpinstPath;
                MyLibrary.MyLib myLib = new MyLibrary.MyLib();
                MyLibrary.WinArchitecture windowsarchitecture = myLib.GetWindowsArchitecture();
                // Picks the architecture subfolder for the driver installer; any value not listed
                // falls back to the x86 path.
                switch (windowsarchitecture)
                {
                    case MyLibrary.WinArchitecture.Win32:
                        dpinstPath = folder + "\\installer\\EngMui\\x86\\dpinst.exe";
                        break;
                    case MyLibrary.WinArchitecture.IA64:
                        dpinstPath = folder + "\\installer\\EngMui\\ia64\\dpinst.exe";
                        break;
                    case MyLibrary.WinArchitecture.Win64:
                        dpinstPath = folder + "\\installer\\EngMui\\amd64\\dpinst.exe";
                        break;
                    default:
                        dpinstPath = folder + "\\installer\\EngMui\\x86\\dpinst.exe";
                        break;
                }
                string driverFolder = folder + "\\ziveusb\\driver";
                // Builds /SW /F /LM /PATH "<driverFolder>", quoting the path so spaces in the
                // ProgramData folder stay one argument to dpinst.exe.
                string arguments = string.Format(@"/SW /F /LM /PATH " + '"' + "{0}" + '"' + "", driverFolder);
               // Process.Start does not wait, so the driver install may still be running while the
               // startup and launch steps proceed.
               Process.Start(dpinstPath, arguments);

            }
            //run app at start up
            if (appstartup == "1")
            {
                string keyPath = @"SOFTWARE\Obritra Lab\Device Centre";
                Microsoft.Win32.RegistryKey localMachine = Microsoft.Win32.Registry.LocalMachine;
                Microsoft.Win32.RegistryKey key = localMachine.OpenSubKey(keyPath);
                // The install directory and AppName are joined with no separator, so instdir must
                // already end with a backslash for the path to be valid.
                string appPath = Context.Parameters["instdir"] + key.GetValue("AppName");
                key.Close();
                MyLibrary.MicrosoftFunc ms = new MyLibrary.MicrosoftFunc();
                // Passing true adds the startup entry named "Device Centre"; uninstall passes
                // false with the same name to remove it.
                ms.SetStartup("Device Centre", appPath, true);
            }


            if (executeapp == "1")
            {
                string keyPath = @"SOFTWARE\Obritra Lab\Device Centre";
                Microsoft.Win32.RegistryKey localMachine = Microsoft.Win32.Registry.LocalMachine;
                Microsoft.Win32.RegistryKey key = localMachine.OpenSubKey(keyPath);
                string appPath = Context.Parameters["instdir"] + key.GetValue("AppName");
                key.Close();

                try
                {
                    // If the launch fails with a Win32Exception, a warning box is shown and the
                    // install still completes.
                    Process.Start(appPath);
                }
                catch (Win32Exception ex) 
                {
                    string message = "Cannot open the \"" + appPath + "\"";
                    MessageBox.Show(message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                 

            }

        }

        private void Installer1_AfterUninstall(object sender, InstallEventArgs e)
        {
            string keyPath = @"SOFTWARE\Obritra Lab\Device Centre";
            Microsoft.Win32.RegistryKey localMachine = Microsoft.Win32.Registry.LocalMachine;
            Microsoft.Win32.RegistryKey key = localMachine.OpenSubKey(keyPath);
            // Builds the same path as at install time so the startup entry being removed matches
            // the one that was added.
            string appPath = Context.Parameters["instdir"] + key.GetValue("AppName");
            key.Close();
            MyLibrary.MicrosoftFunc ms  = new MyLibrary.MicrosoftFunc();
            ms.SetStartup("Device Centre", appPath, false);
        }

        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not during
            // finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.BeforeInstall += new InstallEventHandler(this.Installer1_BeforeInstall);
            this.AfterUninstall += new InstallEventHandler(this.Installer1_AfterUninstall);
            this.AfterInstall += new InstallEventHandler(this.Installer1_AfterInstall);
        }
    }
}
