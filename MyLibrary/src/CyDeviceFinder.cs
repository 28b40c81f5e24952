/*
 * Names Windows releases and processor architectures; the architecture enum gives each of its
 * three values several alias names that compare equal.
 */
using CyUSB;

namespace MyLibrary
{
    public enum WinVersion
    {
        Win95,
        Win98,
        WinMe,
        WinNT40,
        Win2000,
        WinXP,
        WinServer2003,
        WinVista,
        Win7,
        Unknown,
    }
    public enum WinArchitecture
    {
        x86,
        amd64,
        ia64,
        Architecture_32Bit = x86,
        Architecture_AMD64 = amd64,
        Architecture_Intel64 = ia64,
        Win32 = x86,
        Win64 = amd64,
        IA64 = ia64,
    }
}
