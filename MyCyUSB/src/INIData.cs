/*
 * Reads and writes the program's settings in INI files through IniReadWrite: general options, the
 * version numbers an update server offers, and a calibration window's options. Booleans are
 * written as "1" or "0" and read back as true when nonzero, and each read passes a default value
 * for its key. The first two classes take their file name from the caller and read only when their
 * load method runs; WCalibINIData always uses one fixed file under the common application data
 * folder and reads it in its constructor.
 */
using System;
using MyLibrary;

namespace MyCyUSB
{
    /// <summary>
    /// Device Centre's options in DEVICE CENTRE.INI, section [DeviceCentre].
    /// </summary>
    public class DeviceCentreINIData
    {
        private string fileName;
        private string sectionName = "DeviceCentre";

        public bool ShowWarning { get; set; }
        public bool AutoUpdate { get; set; }
        public bool RunWindStartup { get; set; }

        public DeviceCentreINIData(string fileName)
        {
            this.fileName = fileName;
            // Starts true to match its INI default of 1, so an object that was never loaded
            // behaves like one read from a file without the key.
            ShowWarning = true;
        }

        public void LoadINIFille()
        {
            IniReadWrite ini = new IniReadWrite();
            // The defaults here (ShowWarning 1, the others 0) decide the options on a first run.
            ShowWarning = ini.INIReadValue(sectionName, "ShowWarning", 1, fileName) != 0;
            AutoUpdate = ini.INIReadValue(sectionName, "AutoUpdate", 0, fileName) != 0;
            RunWindStartup = ini.INIReadValue(sectionName, "RunWindStartup", 0, fileName) != 0;
        }

        public void SaveINIFile()
        {
            IniReadWrite ini = new IniReadWrite();
            // Written under the same section and keys that LoadINIFille reads, so a save followed
            // by a load gives the same values.
            ini.INIWriteValue(sectionName, "ShowWarning", ShowWarning ? "1" : "0", fileName);
            ini.INIWriteValue(sectionName, "AutoUpdate", AutoUpdate ? "1" : "0", fileName);
            ini.INIWriteValue(sectionName, "RunWindStartup", RunWindStartup ? "1" : "0", fileName);
        }
    }

    /// <summary>
    /// The version that the update server offers, from its UpdateInfo.ini, section [Version].
    /// </summary>
    public class DevicCentreVerINIData
    {
        private string fileName;

        public int Major;
        public int Minor;
        public int Build;
        public int Revision;

        public DevicCentreVerINIData(string fileName)
        {
            this.fileName = fileName;
        }

        public void GetVersionInfo()
        {
            // Each version part passes 0 as its default, so a part missing from the file yields 0.
            IniReadWrite ini = new IniReadWrite();
            Major = ini.INIReadValue("Version", "Major", 0, fileName);
            Minor = ini.INIReadValue("Version", "Minor", 0, fileName);
            Build = ini.INIReadValue("Version", "Build", 0, fileName);
            Revision = ini.INIReadValue("Version", "Revision", 0, fileName);
        }
    }

    /// <summary>
    /// The calibration window's options in DEVICE CENTRE.INI, section [WC]; read when created.
    /// </summary>
    public class WCalibINIData
    {
        /// <summary>
        /// Built once per process from the common application data folder, so every user of the
        /// machine shares the same file.
        /// </summary>
        public static readonly string INIFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\OBRITRA LAB\\DEVICE CENTRE\\INI\\DEVICE CENTRE.INI";
        private string sectionName = "WC";

        public string PreviousFileName { get; set; }
        public bool LoadPreviousFile { get; set; }
        public string WPciServerPath { get; set; }
        public bool DisplayServerStatus { get; set; }

        public WCalibINIData()
        {
            IniReadWrite ini = new IniReadWrite();
            PreviousFileName = ini.INIReadValue(sectionName, "PreviousFileName", "", INIFile);
            LoadPreviousFile = ini.INIReadValue(sectionName, "LoadPreviousFile", 0, INIFile) != 0;
            // The default server path is WPciServer.exe beside the running program, taken from the
            // application domain's base directory.
            WPciServerPath = ini.INIReadValue(sectionName, "WPciServerPath", System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WPciServer.exe"), INIFile);
            DisplayServerStatus = ini.INIReadValue(sectionName, "DisplayServerStatus", 1, INIFile) != 0;
        }

        public void SaveINIFile()
        {
            IniReadWrite ini = new IniReadWrite();
            // Saves all four values, including defaults that were never in the file.
            ini.INIWriteValue(sectionName, "PreviousFileName", PreviousFileName, INIFile);
            ini.INIWriteValue(sectionName, "LoadPreviousFile", LoadPreviousFile ? "1" : "0", INIFile);
            ini.INIWriteValue(sectionName, "WPciServerPath", WPciServerPath, INIFile);
            ini.INIWriteValue(sectionName, "DisplayServerStatus", DisplayServerStatus ? "1" : "0", INIFile);
        }
    }
}
