using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Windows.Forms;

namespace MyCyUSB
{
    /// <summary>
    /// Lets InstallUtil and setup custom actions find and run this installer.
    /// </summary>
    [RunInstaller(true)]
    public class Installer1 : Installer
    {
        private IContainer components;

        public Installer1()
        {
            InitializeComponent();
        }

        private void Installer1_BeforeInstall(object sender, InstallEventArgs e)
        {
        }

        private void Installer1_AfterInstall(object sender, InstallEventArgs e)
        {
           

            // The checkbox parameters equal "1" when ticked; any other value or a missing one
            // skips that action.
            string usbdriver = Context.Parameters["CHECKBOXA1"];
            string appstartup = Context.Parameters["CHECKBOXA2"];
            string executeapp = Context.Parameters["CHECKBOXA3"];
            if (usbdriver == "1")
            {
                
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\OBRITRA LAB\\DEVICE CENTRE\\Drivers";
                string driver1;
                MyLibrary.MyLib aa = new MyLibrary.MyLib();
                MyLibrary.WinArchitecture windowsarchitecture = aa.GetWindowsArchitecture();
                switch (windowsarchitecture)
                {
                    case MyLibrary.WinArchitecture.Win32:
                        driver1 = folder + "\\installer\\EngMui\\x86\\dpinst.exe";
                        break;
                    case MyLibrary.WinArchitecture.IA64:
                        driver1 = folder + "\\installer\\EngMui\\ia64\\dpinst.exe";
                        break;
                    case MyLibrary.WinArchitecture.Win64:
                        driver1 = folder + "\\installer\\EngMui\\amd64\\dpinst.exe";
                        break;
                    // Any architecture not matched above falls back to the x86 driver installer.
                    default:
                        driver1 = folder + "\\installer\\EngMui\\x86\\dpinst.exe";
                        break;
                }
                string folder1 = folder + "\\ziveusb\\driver";
                // Builds /SW /F /LM /PATH "<folder1>", quoting the path so spaces in the
                // ProgramData folder stay one argument to dpinst.exe.
                string str = string.Format(@"/SW /F /LM /PATH " + '"' + "{0}" + '"' + "", folder1);
               string str1 = str;

               // Starts the driver installer without waiting for it to exit, so the install
               // finishes regardless of the driver result.
               Process.Start(driver1, str1);

            }
            //run app at start up
            if (appstartup == "1")
            {
                string folder12 = @"SOFTWARE\Obritra Lab\Device Centre";
                Microsoft.Win32.RegistryKey rk12 = Microsoft.Win32.Registry.LocalMachine;
                // OpenSubKey returns null when the key is absent, and GetValue on the next line
                // would then throw and fail the install step.
                Microsoft.Win32.RegistryKey value121 = rk12.OpenSubKey(folder12);
                // The executable path is the install directory from the "instdir" parameter with
                // the registry AppName appended directly, so instdir must end with a path
                // separator.
                string registryvalue121 = Context.Parameters["instdir"] + value121.GetValue("AppName");
                value121.Close();
                MyLibrary.MicrosoftFunc ms = new MyLibrary.MicrosoftFunc();
                ms.SetStartup("Device Centre", registryvalue121, true);
            }


            if (executeapp == "1")
            {
                string folder121 = @"SOFTWARE\Obritra Lab\Device Centre";
                Microsoft.Win32.RegistryKey rk121 = Microsoft.Win32.Registry.LocalMachine;
                Microsoft.Win32.RegistryKey value1212 = rk121.OpenSubKey(folder121);
                string registryvalue1212 = Context.Parameters["instdir"] + value1212.GetValue("AppName");
                value1212.Close();

                try
                {
                    // A Win32Exception here only raises a warning box; other exception types are
                    // not caught.
                    Process.Start(registryvalue1212);
                }
                catch (Win32Exception ex) 
                {
                    string message = "Cannot open the \"" + registryvalue1212 + "\"";
                    MessageBox.Show(message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                 

            }

        }

        private void Installer1_AfterUninstall(object sender, InstallEventArgs e)
        {
            string folder12 = @"SOFTWARE\Obritra Lab\Device Centre";
            Microsoft.Win32.RegistryKey rk12 = Microsoft.Win32.Registry.LocalMachine;
            Microsoft.Win32.RegistryKey value121 = rk12.OpenSubKey(folder12);
            // The startup entry is removed using the same path rule as at install, so instdir and
            // AppName must match what was used then.
            string registryvalue121 = Context.Parameters["instdir"] + value121.GetValue("AppName");
            value121.Close();
            MyLibrary.MicrosoftFunc ms  = new MyLibrary.MicrosoftFunc();
            ms.SetStartup("Device Centre", registryvalue121, false);
        }

        protected override void Dispose(bool disposing)
        {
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
