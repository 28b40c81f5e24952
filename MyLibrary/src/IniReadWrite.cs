/*
 * Reads and writes key/value entries in INI-format files by passing each call to the Windows
 * profile-string functions in kernel32. The methods share no state. The caller passes the section,
 * key and file path on every call, and nothing is cached between calls.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace MyLibrary
{
    public class IniReadWrite
    {

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern int GetPrivateProfileString(string strSection, string strKey, string strDefault, StringBuilder retVal, int nSize, string strFilePath);

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern int GetPrivateProfileInt(string strSection, string strKey, int nDefault, string strFilePath);

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern long WritePrivateProfileString(string strSection, string strKey, string strVal, string strFilePath);
        /// <summary>
        /// The native return value is not passed back, so the caller gets nothing to tell success
        /// from failure.
        /// </summary>
        public void INIWriteValue(string strSection, string strKey, string strVal, string strFileName)
        {
            WritePrivateProfileString(strSection, strKey, strVal, strFileName);
        }
        public string INIReadValue(string strSection, string strKey, string strFileName)
        {
            // The native call truncates values longer than the 2000-character buffer. The same
            // size is passed as nSize, so the two numbers must stay equal.
            StringBuilder sTemp = new StringBuilder(2000);
            GetPrivateProfileString(strSection, strKey, "", sTemp, 2000, strFileName);

            return sTemp.ToString();
        }
        public string INIReadValue(string strSection, string strKey, string strDefault, string strFileName)
        {
            StringBuilder sTemp = new StringBuilder(2000);
            GetPrivateProfileString(strSection, strKey, strDefault, sTemp, 2000, strFileName);

            return sTemp.ToString();
        }
        /// <summary>
        /// The integer overload lets the native call parse the stored text as a number, and it
        /// returns nDefault when the key is absent.
        /// </summary>
        public int INIReadValue(string strSection, string strKey, int nDefault, string strFilePath)
        {
            return GetPrivateProfileInt(strSection, strKey, nDefault, strFilePath);
        }

    }
}
