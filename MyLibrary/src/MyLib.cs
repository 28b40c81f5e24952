/*
 * Collects helpers for struct marshalling, time formatting, Windows version and architecture
 * detection, beeping, linear calibration with an R-squared check, and driver-package calls into a
 * DLL loaded at runtime. The driver wrappers share the module handle and four delegate fields.
 * LoadDIFxAPIDLL must run first to bind them, the path-query, install, preinstall and uninstall
 * methods then call through them, and FreeDIFxAPIDLL releases the module. The other methods keep
 * no state.
 */
using System;
using System.Runtime.InteropServices;

namespace MyLibrary
{
    public class MyLib
    {
        /// <summary>
        /// Holds the module handle returned by LoadLibrary, and is reset to 0 by FreeDIFxAPIDLL.
        /// </summary>
        private int hModule;

        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
        public static extern int LoadLibrary(string libraryName);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CharSet = CharSet.Ansi)]
        public static extern IntPtr GetProcAddress(int hModule, string procedureName);

        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary")]
        public static extern bool FreeLibrary(int hModule);

        /// <summary>
        /// These delegates are bound by LoadDIFxAPIDLL and stay null until then, so calling a
        /// driver method first throws NullReferenceException.
        /// </summary>
        private DriverPackageGetPathW func_DriverPackageGetPath;
        private DriverPackageInstallW func_DriverPackageInstall;
        private DriverPackageUninstallW func_DriverPackageUninstall;
        private DriverPackagePreinstallW func_DriverPackagePreinstall;

        [DllImport("kernel32.dll", EntryPoint = "Beep")]
        public static extern bool Beep(int nFreq, int nMiliTime);
        
        /// <summary>
        /// Copies the marshalled image of a struct into bydata through an unmanaged scratch buffer.
        /// bydata must hold at least Marshal.SizeOf(structure) bytes, or Marshal.Copy throws.
        /// </summary>
        public void StructureToByteArray(object structure, byte[] bydata)
        {
            int size = Marshal.SizeOf(structure);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(structure, buffer, false);
            Marshal.Copy(buffer, bydata, 0, size);
            Marshal.FreeHGlobal(buffer);
        }
        /// <summary>
        /// Does the reverse of StructureToByteArray: it copies size bytes from the start of bydata
        /// to unmanaged memory and reads them back as type. size should equal the marshalled size
        /// of type.
        /// </summary>
        public object ByteArrayToStructure(byte[] bydata, Type type, int size)
        {
            object structure;
            IntPtr buffer = Marshal.AllocHGlobal(size);
            Marshal.Copy(bydata, 0, buffer, size);
            structure = Marshal.PtrToStructure(buffer, type);
            Marshal.FreeHGlobal(buffer);
            return structure;
        }
        /// <summary>
        /// Formats the time as hours:minutes:seconds, dropping leftover milliseconds, and hours do
        /// not wrap at 24. Example: 3723500 ms gives 3723 s, which is 1 h, 2 min and 3 s, so the
        /// result is "01:02:03".
        /// </summary>
        public string MilisecToTimeString(uint uiMilisec)
        {
            uint uiSecTotal = (uint)uiMilisec / 1000;
            string strTemp = "";
            uint uiHours = uiSecTotal / 3600;
            uint uiMinutes = (uiSecTotal - uiHours*3600)/60;
            uint uiSeconds = uiSecTotal - uiHours * 3600 - uiMinutes * 60;

            strTemp = uiHours.ToString("0#") + ":" + uiMinutes.ToString("0#") + ":" + uiSeconds.ToString("0#");

            return strTemp;
        }

        public string MilisecToTimeString(ulong ulMilisec)
        {
            // Seconds are narrowed to uint after the division, so the result is meaningful only
            // below 2^32 seconds.
            uint uiSecTotal = (uint)(ulMilisec / 1000);
            string strTemp = "";
            uint uiHours = uiSecTotal / 3600;
            uint uiMinutes = (uiSecTotal - uiHours * 3600) / 60;
            uint uiSeconds = uiSecTotal - uiHours * 3600 - uiMinutes * 60;

            strTemp = uiHours.ToString("0#") + ":" + uiMinutes.ToString("0#") + ":" + uiSeconds.ToString("0#");

            return strTemp;
        }

        /// <summary>
        /// Maps the platform and major/minor version to the enum. On the 9x line it recognises 4.0,
        /// 4.10 and 4.90, and on NT it recognises 4.x, 5.0–5.2 and 6.0–6.1. Every other combination
        /// stays Unknown.
        /// </summary>
        public WinVersion GetWindowsVersion()
        {
            WinVersion winVersion;
            winVersion = WinVersion.Unknown;
            OperatingSystem os = Environment.OSVersion;
            switch (os.Platform)
            {
                case PlatformID.Win32Windows:
                    if (os.Version.Major == 4)
                    {
                        switch (os.Version.Minor)
                        {
                            case 0:
                                winVersion = WinVersion.Win95;
                                break;
                            case 10:
                                winVersion = WinVersion.Win98;
                                break;
                            case 90:
                                winVersion = WinVersion.WinMe;
                                break;
                        }
                    }
                    break;
                case PlatformID.Win32NT:
                    if (os.Version.Major == 4)
                    {
                        winVersion = WinVersion.WinNT40;
                    }
                    else if (os.Version.Major == 5)
                    {
                        switch (os.Version.Minor)
                        {
                            case 0:
                                winVersion = WinVersion.Win2000;
                                break;
                            case 1:
                                winVersion = WinVersion.WinXP;
                                break;
                            case 2:
                                winVersion = WinVersion.WinServer2003;
                                break;
                        }
                    }
                    else if (os.Version.Major == 6)
                    {
                        switch (os.Version.Minor)
                        {
                            case 0:
                                winVersion = WinVersion.WinVista;
                                break;
                            case 1:
                                winVersion = WinVersion.Win7;
                                break;
                        }
                    }
                    break;
            }
            return winVersion;
        }

        /// <summary>
        /// PROCESSOR_ARCHITEW6432 is checked too, because a 32-bit process on 64-bit Windows sees
        /// x86 in PROCESSOR_ARCHITECTURE. Anything that is neither AMD64 nor IA64 is reported as
        /// x86.
        /// </summary>
        public WinArchitecture GetWindowsArchitecture()
        {
            if ((Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE") == "AMD64")
                || (Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432") == "AMD64"))
                return WinArchitecture.amd64;
            else if ((Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE") == "IA64")
                || (Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432") == "IA64"))
                return WinArchitecture.ia64;
            else
                return WinArchitecture.x86;
        }

        

        /// <summary>
        /// These signatures must match the native exports looked up by name, since the marshaller
        /// cannot verify them.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int DriverPackageGetPathW([MarshalAs(UnmanagedType.LPTStr)] string DriverPackageInfPath,
            [MarshalAs(UnmanagedType.LPTStr)] string pDestInfPath, out int pNumOfChars);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int DriverPackageInstallW([MarshalAs(UnmanagedType.LPTStr)] string DriverPackageInfPath,
            int Flags, int pInstallerInfo, out bool pNeedReboot);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int DriverPackagePreinstallW([MarshalAs(UnmanagedType.LPTStr)] string DriverPackageInfPath,
            int Flags);

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int DriverPackageUninstallW([MarshalAs(UnmanagedType.LPTStr)] string DriverPackageInfPath,
            int Flags, int pInstallerInfo, out bool pNeedReboot);


        /// <summary>
        /// Loads the DLL at dllPath and binds the four exports by name. If the load or any lookup
        /// fails, the zero pointer makes GetDelegateForFunctionPointer throw.
        /// </summary>
        public void LoadDIFxAPIDLL(string dllPath)
        {
            hModule = LoadLibrary(dllPath);

            IntPtr pProcess = IntPtr.Zero;
            pProcess = GetProcAddress(hModule, "DriverPackageGetPathW");
            func_DriverPackageGetPath = (DriverPackageGetPathW)Marshal.GetDelegateForFunctionPointer(pProcess, typeof(DriverPackageGetPathW));

            pProcess = GetProcAddress(hModule, "DriverPackageInstallW");
            func_DriverPackageInstall = (DriverPackageInstallW)Marshal.GetDelegateForFunctionPointer(pProcess, typeof(DriverPackageInstallW));

            pProcess = GetProcAddress(hModule, "DriverPackagePreinstallW");
            func_DriverPackagePreinstall = (DriverPackagePreinstallW)Marshal.GetDelegateForFunctionPointer(pProcess, typeof(DriverPackagePreinstallW));

            pProcess = GetProcAddress(hModule, "DriverPackageUninstallW");
            func_DriverPackageUninstall = (DriverPackageUninstallW)Marshal.GetDelegateForFunctionPointer(pProcess, typeof(DriverPackageUninstallW));
        }

        /// <summary>
        /// The delegate fields are not cleared here, so they must not be called again until
        /// LoadDIFxAPIDLL has run.
        /// </summary>
        public void FreeDIFxAPIDLL()
        {
            FreeLibrary(hModule);
            hModule = 0;
        }

        /// <summary>
        /// Returns the native status cast to uint. The string of 511 spaces is passed as the
        /// destination argument, and the path the call reports is not returned.
        /// </summary>
        public uint IsInstalledDriver(string infPath)
        {
            int pNumOfChars = 512;
            string pDestInfPath = string.Empty;
            pDestInfPath = pDestInfPath.PadLeft(pNumOfChars - 1);

            uint Ret = (uint)func_DriverPackageGetPath(infPath, pDestInfPath, out pNumOfChars);

            return Ret;
        }

        /// <summary>
        /// The reboot flag from the native call lands in needReboot but is not returned. Only the
        /// status code reaches the caller.
        /// </summary>
        public uint InstallDriver(string infPath, int nFlags)
        {
            bool needReboot = false;
            uint statue;

            statue = (uint)func_DriverPackageInstall(infPath, nFlags, 0, out needReboot);

            return statue;
        }

        public uint PreinstallDriver(string infPath, int nFlags)
        {
            return (uint)func_DriverPackagePreinstall(infPath, nFlags);
        }
        public uint UnInstallDriver(string infPath)
        {
            int Flags;
            bool NeedReboot;

            Flags = 0x00000020; // DRIVER_PACKAGE_DELETE_FILES

            // The native status is discarded, and the method returns 0 whatever the call reports.
            func_DriverPackageUninstall(infPath, Flags, 0, out NeedReboot);

            return 0;
        }


        public bool MessageBeep(int nFreq, int nMiliSec)
        {
            return Beep(nFreq, nMiliSec);
        }

        /// <summary>
        /// Computes a least-squares fit of ideal = offset + gain * real over the first nPoint
        /// pairs, where B is n*Σx² − (Σx)². Example: real {1,2} and ideal {3,5} give Σx=3, Σd=8,
        /// Σx²=5, Σxd=13 and B=1, so offset=(40−39)/1=1 and gain=(26−24)/1=2. When all real values
        /// are equal, B is 0 and the outputs become infinite or NaN.
        /// </summary>
        public void CalibCalc(double[] dIdealVal, double[] dRealVal, int nPoint, out double dOffset, out double dGain)
        {
            int i;
            double x, d;
            double sum_x = 0, sum_d = 0, sum_xx = 0, sum_xd = 0;

            for (i = 0; i < nPoint; i++)
            {
                x = dRealVal[i];
                d = dIdealVal[i];
                sum_x += x;
                sum_d += d;
                sum_xx += x * x;
                sum_xd += x * d;
            }
            
            // After the loop, i equals nPoint and serves as the sample count n.
            double B = i*sum_xx - sum_x*sum_x;
            dOffset = (sum_xx * sum_d - sum_x * sum_xd) / B;
            dGain = (i * sum_xd - sum_x * sum_d) / B;
        }

        /// <summary>
        /// Computes R² = 1 − SSres/SStot of the fitted values dFit against the measurements dMea;
        /// dReal is not read. When every measurement is equal, SStot is 0 and the method returns
        /// false with R² set to 0.
        /// </summary>
        public bool CalibRSquareCalc(double[] dReal, double[] dMea, double[] dFit, int nNos, out double dRSquare)
        {
            double dMeanOfMea, dSSTot, dSSRes;
            dMeanOfMea = dSSTot = dSSRes = 0;

            // 실제 측정 데이터들의 평균값 계산
            for (int i = 0; i < nNos; i++)
                dMeanOfMea += dMea[i];
            // With nNos 0 the mean becomes NaN, but no terms are summed, so SStot stays 0 and the
            // method returns false.
            dMeanOfMea /= nNos;

            // 측정 데이터들에 대한 결정계수 계산
            for (int i = 0; i < nNos; i++)
                dSSTot += Math.Pow(dMea[i] - dMeanOfMea, 2);

            if (dSSTot == 0) // 결정 계수 계산 결과가 0인 경우
            {
                dRSquare = 0;
                return false;
            }

            for (int i = 0; i < nNos; i++)
                dSSRes += Math.Pow(dMea[i] - dFit[i], 2);

            if (dSSRes == 0) // 계산 결과가 1인 경우
            {
                dRSquare = 1;
                return true;
            }

            // Example: dMea {1,2,3} and dFit {1,2,4} give mean 2, SStot 2 and SSres 1, so R² =
            // 0.5.
            dRSquare = 1 - dSSRes / dSSTot;

            return true;
        }
    }
}
