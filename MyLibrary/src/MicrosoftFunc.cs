/*
 * Wraps two Windows tasks. One opens the shell properties dialog for a file through
 * ShellExecuteEx. The other adds or removes a named entry under the machine-wide Run registry key
 * so a program starts at logon. The two methods share no state, and SHELLEXECUTEINFO exists only
 * to be marshalled by reference to shell32.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;


namespace MyLibrary
{
    public class MicrosoftFunc
    {
        private const int SW_SHOW = 5;
        private const uint SEE_MASK_INVOKEIDLIST = 12;

        /// <summary>
        /// Field order and types must match the native layout, because cbSize is filled from
        /// Marshal.SizeOf of this struct and shell32 reads the fields by position.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHELLEXECUTEINFO
        {
            public int cbSize;
            public uint fMask;
            public IntPtr hwnd;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpVerb;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpFile;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpParameters;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpDirectory;
            public int nShow;
            public IntPtr hInstApp;
            public IntPtr lpIDList;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpClass;
            public IntPtr hkeyClass;
            public uint dwHotKey;
            public IntPtr hIcon;
            public IntPtr hProcess;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern bool ShellExecuteEx(ref SHELLEXECUTEINFO lpExecInfo);

        public void ShowFileProperties(string Filename)
        {
            SHELLEXECUTEINFO info = new SHELLEXECUTEINFO();
            info.cbSize = Marshal.SizeOf(info);
            info.lpVerb = "properties";
            info.lpFile = Filename;
            info.nShow = SW_SHOW;
            // The invoke-ID-list mask is what lets the properties verb open the dialog. The
            // Boolean result of ShellExecuteEx is not checked.
            info.fMask = SEE_MASK_INVOKEIDLIST;
            ShellExecuteEx(ref info);
        }
        public void SetStartup(string strAppName, string strExcutablePath, bool bEnable)
        {
            string Rpath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
            // The key is opened read-only first, so the existence check needs no write access. It
            // is reopened writable only when a value is set or deleted.
            RegistryKey regWinStartMenuKey = Registry.LocalMachine.OpenSubKey(Rpath);

            // 시작프로텝에 등록
            if (bEnable == true)
            {
                // An existing entry is left as it is, even if it points to a different executable
                // path.
                if (regWinStartMenuKey.GetValue(strAppName) == null)
                {                   
                    regWinStartMenuKey.Close();
                    regWinStartMenuKey = Registry.LocalMachine.OpenSubKey(Rpath, true);
                    regWinStartMenuKey.SetValue(strAppName, strExcutablePath);
                    regWinStartMenuKey.Close();
                }
                else
                {
                    regWinStartMenuKey.Close();
                }
            }
            else // 당연히 시작프로그램 리스트에서 삭제
            {               
                regWinStartMenuKey.Close();
                regWinStartMenuKey = Registry.LocalMachine.OpenSubKey(Rpath, true);
                // Passing false makes deleting a value that does not exist a no-op instead of an
                // exception.
                regWinStartMenuKey.DeleteValue(strAppName, false);
                regWinStartMenuKey.Close();
            }
        }
    }
}
