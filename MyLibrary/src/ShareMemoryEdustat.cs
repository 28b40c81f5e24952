/*
 * Shares one block of memory between two window-owning processes through a named Windows file
 * mapping, and uses posted window messages to notify the other side. The instance built with
 * bCreate true creates the mapping and stores its window handle as the server. The other instance
 * opens the same name and stores its handle as the client, so the creator must be constructed
 * first. Readings and a sequence file name are read and written directly through a pointer into
 * the mapped view.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace MyLibrary
{
    public class ShareMemoryEdustat
    {
        /// <summary>
        /// The ids start at 1024, the Windows WM_USER value, where the range of private window
        /// messages begins.
        /// </summary>
        public const int MSG_ACTIVE_WINDOW = 1024;
        public const int MSG_APPLIED_SEQUENCE = 1025;
        public const int MSG_APPLY_SEQUENCE = 1056;

        /// <summary>
        /// If creating or opening the mapping fails, m_pHandle stays zero and the struct pointer
        /// stays null, and the data and messaging methods then return without doing anything.
        /// </summary>
        public unsafe ShareMemoryEdustat(IntPtr pHandle, bool bCreate, string strName)
        {
            // The size comes from the shared struct, whose field offsets depend on pointer size,
            // so both processes need the same bitness to agree on the layout.
            int MemAllocSize = sizeof(stShareMemoryEdustat);

            if (bCreate == true)
            {
                // The invalid file handle asks for a mapping backed by the page file.
                m_pHandle = CreateFileMapping(new IntPtr(-1), IntPtr.Zero, FileMapProtection.PageReadWrite, 0, MemAllocSize, strName);

                if (m_pHandle != IntPtr.Zero)
                {
                    // An offset of zero and a size of zero map the whole mapping from its start.
                    m_pMapAddr = MapViewOfFile(m_pHandle, FileRights.ReadWrite, 0, 0, 0);
                    pShareMemoryEdustat = (stShareMemoryEdustat*)m_pMapAddr;
                    pShareMemoryEdustat->pServerHandle = pHandle;
                }
            }
            else
            {
                // Opening fails unless a creator has already made a mapping under this name.
                m_pHandle = OpenFileMapping(FileRights.ReadWrite, false, strName);

                if (m_pHandle != IntPtr.Zero)
                {
                    m_pMapAddr = MapViewOfFile(m_pHandle, FileRights.ReadWrite, 0, 0, 0);
                    pShareMemoryEdustat = (stShareMemoryEdustat*)m_pMapAddr;
                    pShareMemoryEdustat->pClientHandle = pHandle;
                }
            }
        }

        /// <summary>
        /// Runs only when the garbage collector finalizes the object, and unmaps the view before
        /// closing the mapping handle.
        /// </summary>
        ~ShareMemoryEdustat()
        {
            UnmapViewOfFile(m_pMapAddr);
            CloseHandle(m_pHandle);
        }

        /// <summary>
        /// Writes the four readings directly into shared memory, where the other process sees them
        /// at once.
        /// </summary>
        public void SetNormalData(double voltage, double current, double aux_voltage, double temperature)
        {
            unsafe
            {
                if (m_pHandle == IntPtr.Zero) return;

                pShareMemoryEdustat->Voltage = voltage;
                pShareMemoryEdustat->Current = current;
                pShareMemoryEdustat->AuxVoltage = aux_voltage;
                pShareMemoryEdustat->Temperature = temperature;
            }
        }

        /// <summary>
        /// Copies only the four readings into the caller's struct and leaves its handles and file
        /// name unchanged.
        /// </summary>
        public void GetNormalData(ref stShareMemoryEdustat sShareMemoryEdustat)
        {
            unsafe
            {
                if (m_pHandle == IntPtr.Zero) return;

                sShareMemoryEdustat.Voltage = pShareMemoryEdustat->Voltage;
                sShareMemoryEdustat.Current = pShareMemoryEdustat->Current;
                sShareMemoryEdustat.AuxVoltage = pShareMemoryEdustat->AuxVoltage;
                sShareMemoryEdustat.Temperature = pShareMemoryEdustat->Temperature;
            }
        }

        /// <summary>
        /// The sequence file that the client asks the server to apply with RUN_MM_RUN_SEQ.
        /// </summary>
        public void SetSeqFileName(string strFileName)
        {
            unsafe
            {
                if (pShareMemoryEdustat == null) return;

                // Leaves room for the terminator. A 300-character name is cut to 259 characters
                // with the null at index 259, and an empty name writes only a null at index 0.
                int n = Math.Min(strFileName.Length, stShareMemoryEdustat.MAX_PATH - 1);
                for (int i = 0; i < n; i++)
                    pShareMemoryEdustat->SeqFileName[i] = strFileName[i];
                pShareMemoryEdustat->SeqFileName[n] = '\0';
            }
        }

        public string GetSeqFileName()
        {
            unsafe
            {
                if (pShareMemoryEdustat == null) return "";

                // Reads characters up to the first null. A newly created page-file mapping is
                // zero-filled, so this returns an empty string until a name is set.
                return new string(pShareMemoryEdustat->SeqFileName);
            }
        }

        /// <summary>
        /// PostMessage queues the message and returns without waiting for it to be handled. Nothing
        /// is sent until a client has opened the mapping and recorded its window, and wParam and
        /// lParam are always zero.
        /// </summary>
        public void SendMessageToClient(int nMessage)
        {
            unsafe
            {
                if (pShareMemoryEdustat == null) return;

                if (pShareMemoryEdustat->pClientHandle != IntPtr.Zero)
                {
                    PostMessage(pShareMemoryEdustat->pClientHandle, nMessage, 0, 0);
                }
            }
        }

        /// <summary>
        /// Targets the window that the creating side recorded in its constructor.
        /// </summary>
        public void SendMessageToServer(int nMessage)
        {
            unsafe
            {
                if (pShareMemoryEdustat == null) return;

                if (pShareMemoryEdustat->pServerHandle != IntPtr.Zero)
                {
                    PostMessage(pShareMemoryEdustat->pServerHandle, nMessage, 0, 0);
                }
            }
        }

        /// <summary>
        /// Zero when creation or opening failed, and SetNormalData and GetNormalData test it before
        /// touching memory.
        /// </summary>
        public IntPtr m_pHandle;
        public IntPtr m_pMapAddr;

        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
        public static extern int LoadLibrary(string libraryName);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern IntPtr CreateFileMapping(
            IntPtr hFile,
            IntPtr lpFileMappingAttributes,
            FileMapProtection flProtect,
            int dwMaximumSizeHigh,
            int dwMaximumSizeLow,
            [MarshalAs(UnmanagedType.LPTStr)] string lpName);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern IntPtr OpenFileMapping(
            FileRights dwDesiredAccess,
            bool bInheritHandle,
            string lpName);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern IntPtr MapViewOfFile(
            IntPtr hFileMappingObject,
            FileRights dwDesiredAccess,
            UInt32 dwFileOffsetHigh,
            UInt32 dwFileOffsetLow,
            UInt32 dwNumberOfBytesToMap
            );

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool CloseHandle(IntPtr hObject);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern bool UnmapViewOfFile(IntPtr pMapBaseAddress);

        [DllImport("user32.dll")] 
        private static extern int PostMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        /// <summary>
        /// Points at the start of the mapped view and stays null if no mapping was obtained.
        /// </summary>
        unsafe stShareMemoryEdustat* pShareMemoryEdustat;
    }

    /// <summary>
    /// The block shared by the server and the client windows.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct stShareMemoryEdustat
    {
        /// <summary>
        /// Counts chars, so the buffer holds 520 bytes of UTF-16 text, including the terminator.
        /// </summary>
        public const int MAX_PATH = 260;

        /// <summary>
        /// The creating side fills this field and the opening side fills pClientHandle, each with
        /// its own window handle.
        /// </summary>
        public IntPtr pServerHandle;
        public IntPtr pClientHandle;
        public double Voltage;
        public double Current;
        public double AuxVoltage;
        public double Temperature;
        public fixed char SeqFileName[MAX_PATH];
    }

    /// <summary>
    /// Window messages between Device Centre and the ED Manager.
    /// </summary>
    public enum ShareMemoryMessage
    {
        /// <summary>
        /// The request uses 1056, and the completion reply uses the applied-sequence value 1025.
        /// </summary>
        RUN_SI = ShareMemoryEdustat.MSG_ACTIVE_WINDOW,
        RUN_MM_RUN_SEQ = ShareMemoryEdustat.MSG_APPLY_SEQUENCE,
        RUN_MM_RUN_SEQ_COMPLETED = ShareMemoryEdustat.MSG_APPLIED_SEQUENCE
    }

    [Flags]
    public enum FileMapProtection : uint
    {
        PageReadWrite = 0x04
    }

    [Flags]
    public enum FileRights : uint
    {
        StandardRightsRequired = 0xF0000,
        SectionQuery = 0x0001,
        SectionMapWrite = 0x0002,
        SectionMapRead = 0x0004,
        SectionMapExcute = 0x0008,
        SectionExtendSize = 0x0010,
        /// <summary>
        /// Combines to 0xF001F, while ReadWrite below is 0x6: read plus write access to a view.
        /// </summary>
        SectionAllAccess = StandardRightsRequired | SectionQuery | SectionMapWrite | SectionMapRead | SectionMapExcute | SectionExtendSize,
        FileMapAccess = SectionAllAccess,
        ReadWrite = SectionMapWrite | SectionMapRead
    }
}
