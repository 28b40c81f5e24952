/*
 * Drives an EDUstat instrument through a CyUSB device by wrapping every operation in a command
 * packet: a header holding a command byte and write and read lengths, followed by a payload.
 * ReqWrite and the two ReqRead overloads are the transport. They fill the shared m_edPacket field,
 * marshal it to bytes, send the header plus the used part of its payload on endpoint 1, and then
 * take a reply from endpoint 2. The EEPROM, flash, calibration, normal-data and
 * sequence-header-read methods sit on top of them. Each one fills a small value-type packet whose
 * mode byte picks the sub-operation, serializes it, and hands it to one of those calls as payload.
 * Results are byte codes, 0 for success and 1 for a failed transfer. The constructor seeds
 * CalibInfo with gain 1.0 and offset 0.0 everywhere.
 */
using System;
using System.Runtime.InteropServices;
using CyUSB;

namespace MyCyUSB
{
    /// <summary>
    /// EDUstat Device
    /// </summary>
    public class Edustat
    {
        // Operation request command fields
        public const int EEP_SIZE = 8192;
        /// <summary>
        /// Command bytes placed in pktHead.command by ReqWrite and ReqRead; the methods below send
        /// CMD_CTRL_EEPROM, CMD_CTRL_FLASH, CMD_CTRL_CALIB, CMD_CTRL_TECH and CMD_CTRL_NORMAL for
        /// their respective areas.
        /// </summary>
        public const byte CMD_TEST_LOOPBACK = 0x00;
        public const byte CMD_CTRL_EEPROM = 0x01;
        public const byte CMD_CTRL_FLASH = 0x02;
        public const byte CMD_CTRL_TECH = 0x03;
        public const byte CMD_CTRL_CALIB = 0x04;
        public const byte CMD_CTRL_NORMAL = 0x05;
        /// <summary>
        /// Mode bytes for an EEPPacket header; the flash and calibration sets reuse the same
        /// numbers, so a mode value only has meaning together with the command byte it travels
        /// with.
        /// </summary>
        public const byte MODE_WRITE = 0x00;
        public const byte MODE_READ = 0x01;
        public const byte MODE_ERASE = 0x02;
        public const byte MODE_BYTEWRITE = 0x03;
        public const byte MODE_PAGEWRITE = 0x04;
        public const byte MODE_ENABLE = 0x05;
        /// <summary>
        /// Mode bytes for a FlashPacket header, always sent under CMD_CTRL_FLASH.
        /// </summary>
        public const byte FLASH_MODE_WRITE = 0x00;
        public const byte FLASH_MODE_READ = 0x01;
        public const byte FLASH_MODE_ERASE = 0x02;
        public const byte FLASH_MODE_SETGPNVM = 0x03;
        public const byte FLASH_MODE_UNLOCK = 0x04;
        public const byte FLASH_MODE_LOCK = 0x05;
        public const byte FLASH_MODE_CLRGPNVM = 0x06;
        public const byte FLASH_MODE_ENABLE = 0x07;
        /// <summary>
        /// Mode bytes for CalibPacket.mode; Calib_EnableCell picks CELLON or CELLOFF from its flag.
        /// </summary>
        public const byte CALIB_MODE_SET = 0x00;
        public const byte CALIB_MODE_SETVAL = 0x01;
        public const byte CALIB_MODE_CELLON = 0x02;
        public const byte CALIB_MODE_CELLOFF = 0x03;
        public const byte CALIB_MODE_READ = 0x04;
        public const byte CALIB_MODE_APPLY = 0x05;
        public const byte CALIB_MODE_ENABLE = 0x06;
        /// <summary>
        /// Mode bytes for the sequence packet header; of these, only TECH_SEQ_GETHEAD is sent in
        /// this class.
        /// </summary>
        public const byte TECH_MODE_START = 0x00;
        public const byte TECH_MODE_STOP = 0x01;
        public const byte TECH_MODE_PAUSE = 0x02;
        public const byte TECH_GET_DATA = 0x03;
        public const byte TECH_SEQ_SETHEAD = 0x04;
        public const byte TECH_SEQ_SET = 0x05;
        public const byte TECH_SEQ_GETHEAD = 0x06;
        public const byte TECH_SEQ_GET = 0x07;
        /// <summary>
        /// Mode byte that Normal_GetData puts in stNormalPacket.byMode.
        /// </summary>
        public const byte NORMAL_MODE_GETDATA = 0x00;
        public const uint EEP_ADDR_DSCR = 0x0; // Device descriptor block start address (Discriptor ID == 0xA5)
        public const uint EEP_ADDR_CALIB = 0x500; // Calibration value block start address (Calibration ID == 0x6B)
        /// <summary>
        /// Both ID offsets, 8000 and 8001, lie inside the 8192-byte EEP_SIZE and well past the
        /// calibration block start at 0x500 (1280).
        /// </summary>
        public const uint EEP_ADDR_DSCRID = 8000; // Device descriptor block ID offset (0xA5)
        public const uint EEP_ADDR_CALIBID = 8001; // Calibration value block ID offset (0x6B)
        public const byte EEP_DSCRID = 0xA5;
        public const byte EEP_CALIBID = 0x6B;
        /// <summary>
        /// FLASH_BOOT_SIZE 32768 is 0x8000, so the firmware-size field at 0x8000 and the version at
        /// 0x8008 lie just past the bootloader section, and the 24-byte FLASH_FIRMINFO_SIZE span
        /// from 0x8000 to 0x8017 covers both.
        /// </summary>
        public const uint FLASH_BASE_ADDR = 0x0000;  // Flash Memory Base Address
        public const uint FLASH_BOOT_ADDR = 0x0000; // Bootloader section start address
        public const uint FLASH_VERSION_ADDR = 0x8008;      // Bootloader version address
        public const uint FLASH_FIRMSIZE_ADDR = 0x8000;     // Firmware program size address
        public const uint FLASH_BOOT_SIZE = 32768u; // Bootloader section size (Total 32768 bytes)
        public const uint FLASH_FIRMINFO_SIZE = 24;
        /// <summary>
        /// These counts size the CalibInfo arrays in the constructor and match the lengths of the
        /// three label arrays: 2, 7 and 2.
        /// </summary>
        public const byte CTRL_VRNG_COUNT = 2;
        public const byte CTRL_IRNG_COUNT = 7;
        public const byte CTRL_FLT_COUNT = 2;
        public const byte DEV_STATUS_IDLE = 0;
        public const byte DEV_STATUS_CALIB = 1;
        public const int CALIB_POINT = 5;
        public const int INSPECT_POINT = 4;

        /// <summary>
        /// Range and filter selectors stored as bytes; their values start at 0 and run
        /// consecutively, so they stay within the label arrays and the CalibInfo range arrays,
        /// which have one entry per value.
        /// </summary>
        public enum eVRange : byte
        {
            VRNG_10V = 0,
            VRNG_1V
        }
        public enum eIRange : byte
        {
            IRNG_2A = 0,
            IRNG_200uA,
            IRNG_20uA,
            IRNG_2uA,
            IRNG_200nA,
            IRNG_20nA,
            IRNG_2nA
        }
        public enum eFilter : byte
        {
            FLT_5HZ = 0,
            FLT_1MHZ
        }
        /// <summary>
        /// These properties return the label arrays themselves rather than copies, so a caller that
        /// writes into one changes the labels every later caller sees.
        /// </summary>
        public string[] VRangeString
        {
            get { return m_strVRng; }
        }

        public string[] IRangeString
        {
            get { return m_strIRng; }
        }
        public string[] FilterString
        {
            get { return m_strFlt; }
        }
        public CyUSBDevice USBDevice
        {
            get { return m_cyDevice; }
        }
        // Constant values
        String[] m_strVRng = { "10V", "1V" };
        String[] m_strIRng = { "2A", "200mA", "20mA", "2mA", "200uA", "20uA", "2uA" };
        String[] m_strFlt = { "5Hz", "1MHz" };

        // USB Packet
        EDPacket m_edPacket;
        /// <summary>
        /// The USB device whose EndPoints[1] carries outgoing request packets and whose
        /// EndPoints[2] carries the status or data reply.
        /// </summary>
        CyUSBDevice m_cyDevice;
        // Calibration value
        public EDCalibInfo CalibInfo;

        /// <summary>
        /// Binds the device and gives the shared packet an 8192-byte payload array, which caps
        /// every wlength and rlength that ReqWrite and ReqRead can copy. It then starts every
        /// CalibInfo entry at gain 1.0 and offset 0.0.
        /// </summary>
        public Edustat(CyUSBDevice cyDevice)
        {
            m_cyDevice = cyDevice;
            m_edPacket.pktData = new byte[EEP_SIZE];
            // Initialize Unit Calib Info
            CalibInfo.CtrlV = new UnitCalibInfo[CTRL_VRNG_COUNT];
            // Control entries are one per range: 2 for voltage and 7 for current.
            for (int i = 0; i < CTRL_VRNG_COUNT; ++i)
            {
                CalibInfo.CtrlV[i].dGain = 1.0;
                CalibInfo.CtrlV[i].dOffset = 0.0;
            }
            CalibInfo.CtrlI = new UnitCalibInfo[CTRL_IRNG_COUNT];
            for (int i = 0; i < CTRL_IRNG_COUNT; ++i)
            {
                CalibInfo.CtrlI[i].dGain = 1.0;
                CalibInfo.CtrlI[i].dOffset = 0.0;
            }
            // Measurement V
            CalibInfo.MeasV = new UnitCalibInfoArr[CTRL_VRNG_COUNT];
            // Measurement entries are two-dimensional, range by filter, so MeasV ends up 2 x 2 and
            // MeasI 7 x 2; each inner array is allocated in this first loop so the next loop can
            // write into it.
            for (int i = 0; i < CTRL_VRNG_COUNT; ++i)
            {
                CalibInfo.MeasV[i].sUnitCalibInfoArr = new UnitCalibInfo[CTRL_FLT_COUNT];
            }
            for (int i = 0; i < CTRL_VRNG_COUNT; ++i)
            {
                for (int j = 0; j < CTRL_FLT_COUNT; ++j)
                {
                    CalibInfo.MeasV[i].sUnitCalibInfoArr[j].dGain = 1.0;
                    CalibInfo.MeasV[i].sUnitCalibInfoArr[j].dOffset = 0.0;
                }
            }
            // Measurement I
            CalibInfo.MeasI = new UnitCalibInfoArr[CTRL_IRNG_COUNT];
            for (int i = 0; i < CTRL_IRNG_COUNT; ++i)
            {
                CalibInfo.MeasI[i].sUnitCalibInfoArr = new UnitCalibInfo[CTRL_FLT_COUNT];
            }
            for (int i = 0; i < CTRL_IRNG_COUNT; ++i)
            {
                for (int j = 0; j < CTRL_FLT_COUNT; ++j)
                {
                    CalibInfo.MeasI[i].sUnitCalibInfoArr[j].dGain = 1.0;
                    CalibInfo.MeasI[i].sUnitCalibInfoArr[j].dOffset = 0.0;
                }
            }
            // The three single-channel entries need no array, only their own gain and offset.
            CalibInfo.ExtOut.dGain = 1.0;
            CalibInfo.ExtOut.dOffset = 0.0;
            CalibInfo.AuxIn.dGain = 1.0;
            CalibInfo.AuxIn.dOffset = 0.0;
            CalibInfo.TempIn.dGain = 1.0;
            CalibInfo.TempIn.dOffset = 0.0;
        }

        /// <summary>
        /// Host -> device write request
        /// </summary>
        /// <param name="command">Command byte</param>
        /// <param name="wlength">Write length</param>
        /// <param name="wdata">Write data pointer</param>
        /// <returns>0 : success else fail</returns>
        public byte ReqWrite(byte command, UInt16 wlength, byte[] wdata)
        {
            // Copies wlength bytes of wdata into the shared packet's payload, marshals the whole
            // packet, and sends only the header plus those wlength bytes on endpoint 1. wdata must
            // hold at least wlength bytes, and wlength may not exceed the 8192-byte payload, or
            // the copy loop throws.
            byte retCode = 0;
            byte[] pwBuf;
            int length, size;
            IntPtr pInBuf;

            // Fill the packet header field
            m_edPacket.pktHead.command = command;
            m_edPacket.pktHead.wlength = wlength;
            // rlength is cleared because the header persists in m_edPacket between calls, and this
            // request expects no data back.
            m_edPacket.pktHead.rlength = 0;
            // Fill the data field
            for (int i = 0; i < m_edPacket.pktHead.wlength; ++i)
            {
                m_edPacket.pktData[i] = wdata[i];
            }
            // Transmit packet via Endpoint 1
            length = Marshal.SizeOf(m_edPacket);
            // For example, with a header of H bytes and wlength 10, length is the full marshalled
            // packet but size is H + 10, and only those first size bytes are copied out, so the
            // unused payload tail is never sent.
            size = Marshal.SizeOf(m_edPacket.pktHead) + m_edPacket.pktHead.wlength;

            // The unmanaged block is sized to the full packet because StructureToPtr writes the
            // whole structure, even though only a prefix of it is kept.
            pInBuf = Marshal.AllocHGlobal(length);
            Marshal.StructureToPtr(m_edPacket, pInBuf, false);
            pwBuf = new byte[size];
            Marshal.Copy(pInBuf, pwBuf, 0, size);
            Marshal.FreeHGlobal(pInBuf);

            // A false XferData result becomes code 1 and returns here, so no status read follows a
            // failed send.
            retCode = m_cyDevice.EndPoints[1].XferData(ref pwBuf, ref size) ? (byte)(0x00) : (byte)(0x01);
            if (retCode != 0x00)
            {
                return retCode;
            }
            // The endpoint 2 reply is read into a header-sized buffer and then discarded; only
            // whether that transfer succeeded reaches the caller.
            length = Marshal.SizeOf(m_edPacket.pktHead);
            byte[] _status = new byte[length];
            retCode = m_cyDevice.EndPoints[2].XferData(ref _status, ref length) ? (byte)(0x00) : (byte)(0x01);
            return retCode;
        }

        /// <summary>
        /// Host -> device read request
        /// </summary>
        /// <param name="command">Command byte</param>
        /// <param name="rlength">Read length</param>
        /// <param name="rdata">Read data pointer</param>
        public byte ReqRead(byte command, UInt16 rlength, byte[] rdata)
        {
            // Sends a header-only request asking for rlength bytes, then reads the header plus
            // rlength bytes from endpoint 2, unmarshals them over the shared packet, and copies
            // the payload into rdata. If either transfer fails it returns 1 before rdata is
            // touched.
            byte retCode = 0;
            byte[] pwBuf, prBuf;
            int length, size;
            IntPtr pInBuf;

            // Fill the packet header field
            m_edPacket.pktHead.command = command;
            // Clearing wlength matters because m_edPacket keeps the previous request's header; a
            // leftover write length would otherwise make size include stale payload bytes.
            m_edPacket.pktHead.wlength = 0;
            m_edPacket.pktHead.rlength = rlength;
            // Transmit packet via Endpoint 1
            length = Marshal.SizeOf(m_edPacket);
            // With wlength 0, this is just the header size.
            size = Marshal.SizeOf(m_edPacket.pktHead) + m_edPacket.pktHead.wlength;

            pInBuf = Marshal.AllocHGlobal(length);
            Marshal.StructureToPtr(m_edPacket, pInBuf, false);
            pwBuf = new byte[size];
            Marshal.Copy(pInBuf, pwBuf, 0, size);
            Marshal.FreeHGlobal(pInBuf);
            retCode = m_cyDevice.EndPoints[1].XferData(ref pwBuf, ref size) ? (byte)(0x00) : (byte)(0x01);
            if (retCode != 0x00)
            {
                return retCode;
            }
            // Get read data fro Endpoint 2
            size = Marshal.SizeOf(m_edPacket.pktHead) + m_edPacket.pktHead.rlength;
            // The reply buffer holds the outer header followed by rlength payload bytes.
            prBuf = new byte[size];
            retCode = m_cyDevice.EndPoints[2].XferData(ref prBuf, ref size) ? (byte)(0x00) : (byte)(0x01);
            if (retCode != 0x00)
            {
                return retCode;
            }
            // Set the packet
            pInBuf = Marshal.AllocHGlobal(length);
            // The reply is copied into a block sized for a whole EDPacket so that PtrToStructure
            // can read a complete structure from it.
            Marshal.Copy(prBuf, 0, pInBuf, size);
            // m_edPacket is now the device's packet, so from here on pktHead.rlength is the length
            // the device reported, not the one requested.
            m_edPacket = (EDPacket)Marshal.PtrToStructure(pInBuf, typeof(EDPacket));
            Marshal.FreeHGlobal(pInBuf);
            // Copy data
            for (int i = 0; i < m_edPacket.pktHead.rlength; ++i)
            {
                // The copy count comes from that reported rlength, so rdata must be at least that
                // long.
                rdata[i] = m_edPacket.pktData[i];
            }
            return retCode;
        }

        /// <summary>
        /// Host -> device read request
        /// </summary>
        /// <param name="command">Command byte</param>
        /// <param name="wlength">Write length</param>
        /// <param name="wdata">Write data pointer</param>
        /// <param name="rlength">Read length</param>
        /// <param name="rdata">Read data pointer</param>
        public byte ReqRead(byte command, UInt16 wlength, byte[] wdata, UInt16 rlength, byte[] rdata)
        {
            // Performs the same exchange as the header-only ReqRead, but first places wlength
            // bytes of wdata in the payload so that a sub-packet describing the read travels with
            // the request. The EEPROM, flash, calibration, normal and sequence reads below all go
            // through this overload.
            byte retCode = 0;
            byte[] pwBuf, prBuf;
            int length, size;
            IntPtr pInBuf;

            // Fill the packet header field
            m_edPacket.pktHead.command = command;
            m_edPacket.pktHead.wlength = wlength;
            m_edPacket.pktHead.rlength = rlength;
            // Fill the data field if write length
            for (int i = 0; i < m_edPacket.pktHead.wlength; ++i)
            {
                m_edPacket.pktData[i] = wdata[i];
            }
            // Transmit packet via Endpoint 1
            length = Marshal.SizeOf(m_edPacket);
            // Only the header plus wlength bytes go out; rlength travels in the header and also
            // sizes the reply buffer below.
            size = Marshal.SizeOf(m_edPacket.pktHead) + m_edPacket.pktHead.wlength;

            pInBuf = Marshal.AllocHGlobal(length);
            Marshal.StructureToPtr(m_edPacket, pInBuf, false);
            pwBuf = new byte[size];
            Marshal.Copy(pInBuf, pwBuf, 0, size);
            Marshal.FreeHGlobal(pInBuf);
            retCode = m_cyDevice.EndPoints[1].XferData(ref pwBuf, ref size) ? (byte)(0x00) : (byte)(0x01);
            if (retCode != 0x00)
            {
                return retCode;
            }
            // Get read data fro Endpoint 2
            size = Marshal.SizeOf(m_edPacket.pktHead) + m_edPacket.pktHead.rlength;
            // For example, EEPROM_Read asking for 64 bytes passes rlength equal to its own header
            // size plus 64, so this buffer takes the outer header, then the EEPROM header, then
            // the 64 data bytes.
            prBuf = new byte[size];
            retCode = m_cyDevice.EndPoints[2].XferData(ref prBuf, ref size) ? (byte)(0x00) : (byte)(0x01);
            if (retCode != 0x00)
            {
                return retCode;
            }
            // Set the packet
            pInBuf = Marshal.AllocHGlobal(length);
            Marshal.Copy(prBuf, 0, pInBuf, size);
            // Overwrites the shared packet with the unmarshalled reply, so the next request starts
            // from the device's header values until it sets its own.
            m_edPacket = (EDPacket)Marshal.PtrToStructure(pInBuf, typeof(EDPacket));
            Marshal.FreeHGlobal(pInBuf);
            // Copy data
            for (int i = 0; i < m_edPacket.pktHead.rlength; ++i)
            {
                rdata[i] = m_edPacket.pktData[i];
            }

            return retCode;
        }

        /// <summary>
        /// EEPROM enable
        /// </summary>
        public byte EEPROM_Enable(bool bEnable)
        {
            // Sends an EEPROM header with MODE_ENABLE and the flag as 1 or 0; usize 0 means no
            // data bytes follow, so the payload is the header alone.
            byte retCode = 0;
            EEPPacket eepPkt;
            byte[] status;
            int length;
            eepPkt.pktHead.mode = MODE_ENABLE;
            eepPkt.pktHead.enable = bEnable ? (byte)0x01 : (byte)0x00;
            eepPkt.pktHead.uiaddr = 0x0000;
            eepPkt.pktHead.usize = 0;
            // C# requires every field of the local struct to be assigned before the whole value is
            // passed to SizeOf and StructureToPtr, so buffer is set even though none of it is sent
            // here.
            eepPkt.buffer = new byte[512];
            // Create structure packet
            int size = Marshal.SizeOf(eepPkt);
            // With usize 0, length is the EEPPacket header size, so only the header bytes are
            // copied out of the marshalled packet.
            length = Marshal.SizeOf(eepPkt.pktHead) + (int)eepPkt.pktHead.usize;
            IntPtr prInBuf = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(eepPkt, prInBuf, false);
            byte[] wdata = new byte[length];
            Marshal.Copy(prInBuf, wdata, 0, length);
            Marshal.FreeHGlobal(prInBuf);
            // ReqWrite nests this EEPROM header inside the outer payload, behind the
            // CMD_CTRL_EEPROM header.
            retCode = ReqWrite(CMD_CTRL_EEPROM, (UInt16)length, wdata);

            return retCode;
        }

        /// <summary>
        /// Read EEPROM
        /// </summary>
        public byte EEPROM_Read(UInt32 addr, UInt32 size, byte[] data)
        {
            // Asks for size bytes starting at EEPROM address addr and copies them into data. Only
            // the EEPROM header is sent as payload, and the reply is parsed as an EEPPacket whose
            // buffer holds the bytes read.
            byte retCode = 0;
            EEPPacket eepPkt;
            byte[] rdata;
            IntPtr prOutBuf;
            int rlength;
            int length;

            // Fill the data fields
            eepPkt.pktHead.mode = MODE_READ;
            eepPkt.pktHead.enable = 0x00;
            eepPkt.pktHead.uiaddr = addr;
            eepPkt.pktHead.usize = size;
            eepPkt.buffer = new byte[512];
            // Create structure packet
            int _size = Marshal.SizeOf(eepPkt);
            // Here rlength is the EEPROM header size and is used as the write length for ReqRead;
            // marshalling only pktHead keeps the buffer out of the request.
            rlength = Marshal.SizeOf(eepPkt.pktHead);
            prOutBuf = Marshal.AllocHGlobal(rlength);
            Marshal.StructureToPtr(eepPkt.pktHead, prOutBuf, false);
            byte[] wdata = new byte[rlength];
            Marshal.Copy(prOutBuf, wdata, 0, rlength);
            Marshal.FreeHGlobal(prOutBuf);
            // Execute
            length = Marshal.SizeOf(eepPkt.pktHead) + (int)eepPkt.pktHead.usize;
            // rdata is sized to one whole marshalled EEPPacket so it can be turned back into one
            // below; the read length, header plus size, must not exceed it.
            rdata = new byte[_size];
            retCode = ReqRead(CMD_CTRL_EEPROM, (UInt16)rlength, wdata, (UInt16)length, rdata);
            // Copy from the read byte array to structure packet
            prOutBuf = Marshal.AllocHGlobal(_size);
            Marshal.Copy(rdata, 0, prOutBuf, _size);
            // The reply's own usize decides how many bytes reach data, so data must be at least
            // that long.
            eepPkt = (EEPPacket)Marshal.PtrToStructure(prOutBuf, typeof(EEPPacket));
            Marshal.FreeHGlobal(prOutBuf);
            // Copy data
            for (int i = 0; i < eepPkt.pktHead.usize; ++i)
            {
                data[i] = eepPkt.buffer[i];
            }

            return retCode;
        }

        /// <summary>
        /// Write EEPROM one byte
        /// </summary>
        public byte EEPROM_ByteWrite(UInt32 addr, byte data)
        {
            // Writes one byte: usize 1 places data in buffer[0], and length, header plus 1, makes
            // that byte the only data sent after the EEPROM header.
            byte retCode = 0;
            EEPPacket eepPkt;
            byte[] status;
            int length;
            // Fill the data fields
            eepPkt.pktHead.mode = MODE_BYTEWRITE;
            eepPkt.pktHead.enable = 0x00;
            eepPkt.pktHead.uiaddr = addr;
            eepPkt.pktHead.usize = 1;
            eepPkt.buffer = new byte[512];
            eepPkt.buffer[0] = data;
            // Create structure packet
            int size = Marshal.SizeOf(eepPkt);
            length = Marshal.SizeOf(eepPkt.pktHead) + (int)eepPkt.pktHead.usize;
            IntPtr prInBuf = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(eepPkt, prInBuf, false);
            byte[] wdata = new byte[length];
            Marshal.Copy(prInBuf, wdata, 0, length);
            Marshal.FreeHGlobal(prInBuf);
            // Execute
            retCode = ReqWrite(CMD_CTRL_EEPROM, (UInt16)length, wdata);

            return retCode;
        }

        /// <summary>
        /// Write EEPROM one page (Page size: 64 bytes)
        /// </summary>
        public byte EEPROM_PageWrite(UInt32 addr, UInt32 size, byte[] data)
        {
            // Sends size bytes of data for the EEPROM at addr in one request. size cannot exceed
            // the 512-byte buffer, and data must hold size bytes, or the copy loop throws; the
            // 64-byte page size in the summary is not checked here.
            byte retCode = 0;
            EEPPacket eepPkt;
            byte[] status;
            int length;
            // Fill the data fields
            eepPkt.pktHead.mode = MODE_PAGEWRITE;
            eepPkt.pktHead.enable = 0x00;
            eepPkt.pktHead.uiaddr = addr;
            eepPkt.pktHead.usize = size;
            eepPkt.buffer = new byte[512];
            for (int i = 0; i < eepPkt.pktHead.usize; ++i)
            {
                eepPkt.buffer[i] = data[i];
            }
            // Create structure packet
            int _size = Marshal.SizeOf(eepPkt);
            // For example, size 64 makes length the header size plus 64, and wdata takes just that
            // prefix of the marshalled packet.
            length = Marshal.SizeOf(eepPkt.pktHead) + (int)eepPkt.pktHead.usize;
            IntPtr prInBuf = Marshal.AllocHGlobal(_size);
            Marshal.StructureToPtr(eepPkt, prInBuf, false);
            byte[] wdata = new byte[length];
            Marshal.Copy(prInBuf, wdata, 0, length);
            Marshal.FreeHGlobal(prInBuf);
            // Execute
            retCode = ReqWrite(CMD_CTRL_EEPROM, (UInt16)length, wdata);

            return retCode;
        }

        /// <summary>
        /// Erase EEPROM (About, 100ms)
        /// </summary>
        public byte EEPROM_Erase(uint iaddr)
        {
            // Sends an EEPROM header with MODE_ERASE and the address iaddr; usize 0 keeps the
            // payload to the header alone.
            byte retCode = 0;
            EEPPacket eepPkt;
            byte[] status;
            int length;
            // Fill the data fields
            eepPkt.pktHead.mode = MODE_ERASE;
            eepPkt.pktHead.enable = 0x00;
            eepPkt.pktHead.uiaddr = iaddr;
            eepPkt.pktHead.usize = 0;
            eepPkt.buffer = new byte[512];
            // Create structure packet
            int size = Marshal.SizeOf(eepPkt);
            length = Marshal.SizeOf(eepPkt.pktHead) + (int)eepPkt.pktHead.usize;
            IntPtr prInBuf = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(eepPkt, prInBuf, false);
            byte[] wdata = new byte[length];
            Marshal.Copy(prInBuf, wdata, 0, length);
            Marshal.FreeHGlobal(prInBuf);
            // Execute
            retCode = ReqWrite(CMD_CTRL_EEPROM, (UInt16)length, wdata);

            return retCode;
        }
        /// <summary>
        /// FLASH enable
        /// </summary>
        public byte FlashRom_Enable(bool bEnable)
        {
            // Sends a flash header with FLASH_MODE_ENABLE and the flag as 1 or 0, serialized by
            // MyLib.StructureToByteArray rather than by Marshal calls. Only pktHead is assigned
            // and used, so the buffer field of the local packet never needs a value.
            byte retCode = 0;
            FlashPacket flashPkt;
            int length;
            // Fill the data fields
            flashPkt.pktHead.mode = FLASH_MODE_ENABLE;
            flashPkt.pktHead.enable = bEnable ? (byte)0x01 : (byte)0x00;
            flashPkt.pktHead.uiaddr = 0x0;
            flashPkt.pktHead.usize = 0;
            // Create structure packet
            length = Marshal.SizeOf(flashPkt.pktHead);
            byte[] prInBuf1 = new byte[length];
            // MyLib fills the preallocated array, which is sized to exactly the header, so the
            // whole header is the payload.
            MyLibrary.MyLib mylib = new MyLibrary.MyLib();
            mylib.StructureToByteArray(flashPkt.pktHead, prInBuf1);
            retCode = ReqWrite(CMD_CTRL_FLASH, (UInt16)length, prInBuf1);

            return retCode;
        }

        /// <summary>
        /// Read FLASH
        /// </summary>
        public byte FlashRom_Read(uint addr, uint size, byte[] data)
        {
            // Reads size bytes of flash at addr by sending the flash header and parsing the reply
            // as a FlashPacket. It follows the same steps as EEPROM_Read but with a 256-byte
            // buffer, and the reply's usize sets how many bytes reach data.
            byte retCode = 0;
            FlashPacket flashPkt;
            byte[] rdata;
            IntPtr prOutBuf;
            int rlength;
            int length;

            // Fill the data fields
            flashPkt.pktHead.mode = FLASH_MODE_READ;
            flashPkt.pktHead.enable = 0x00;
            flashPkt.pktHead.uiaddr = addr;
            flashPkt.pktHead.usize = size;
            flashPkt.buffer = new byte[256];
            // Create structure packet
            int _size = Marshal.SizeOf(flashPkt);
            rlength = Marshal.SizeOf(flashPkt.pktHead);
            prOutBuf = Marshal.AllocHGlobal(rlength);
            Marshal.StructureToPtr(flashPkt.pktHead, prOutBuf, false);
            byte[] wdata = new byte[rlength];
            Marshal.Copy(prOutBuf, wdata, 0, rlength);
            Marshal.FreeHGlobal(prOutBuf);
            // Execute
            length = Marshal.SizeOf(flashPkt.pktHead) + (int)flashPkt.pktHead.usize;
            // The read length, header plus size, must fit in rdata, which is one marshalled
            // FlashPacket long.
            rdata = new byte[_size];
            retCode = ReqRead(CMD_CTRL_FLASH, (UInt16)rlength, wdata, (UInt16)length, rdata);
            // Copy from the read byte array to structure packet
            prOutBuf = Marshal.AllocHGlobal(_size);
            Marshal.Copy(rdata, 0, prOutBuf, _size);
            flashPkt = (FlashPacket)Marshal.PtrToStructure(prOutBuf, typeof(FlashPacket));
            Marshal.FreeHGlobal(prOutBuf);
            // Copy data
            for (int i = 0; i < flashPkt.pktHead.usize; ++i)
            {
                data[i] = flashPkt.buffer[i];
            }

            return retCode;
        }

        /// <summary>
        /// Erase All Bits Of Flash Memory
        /// </summary>
        public byte FlashRom_Erase()
        {
            // Sends a header with FLASH_MODE_ERASE and a zero address and size; the request names
            // no region.
            byte retCode = 0;
            FlashPacket flashPkt;
            int length;
            // Fill the data fields
            flashPkt.pktHead.mode = FLASH_MODE_ERASE;
            flashPkt.pktHead.enable = 0x00;
            flashPkt.pktHead.uiaddr = 0x0;
            flashPkt.pktHead.usize = 0x0;
            // Create structure packet
            length = Marshal.SizeOf(flashPkt.pktHead);
            IntPtr prInBuf1 = Marshal.AllocHGlobal(length);
            Marshal.StructureToPtr(flashPkt.pktHead, prInBuf1, false);
            byte[] wdata = new byte[length];
            Marshal.Copy(prInBuf1, wdata, 0, length);
            Marshal.FreeHGlobal(prInBuf1);
            // Execute
            retCode = ReqWrite(CMD_CTRL_FLASH, (UInt16)length, wdata);

            return retCode;
        }

        /// <summary>
        /// Write Data Into Flash Memory
        /// </summary>
        public byte FlashRom_Write(uint addr, uint size, byte[] data)
        {
            // Copies data into a 256-byte buffer, marshals the whole FlashPacket, and sends the
            // header plus size bytes of it. data longer than 256 bytes makes CopyTo throw, and
            // size is not compared with data.Length.
            byte retCode = 0;
            FlashPacket flashPkt;
            int length;
            // Prepare the flash packet
            flashPkt.pktHead.mode = FLASH_MODE_WRITE;
            flashPkt.pktHead.enable = 0x00;
            flashPkt.pktHead.uiaddr = addr;
            flashPkt.pktHead.usize = size;
            flashPkt.buffer = new byte[256];
            data.CopyTo(flashPkt.buffer, 0);
            // Create structure packet
            int _size = Marshal.SizeOf(flashPkt);
            IntPtr prInBuf = Marshal.AllocHGlobal(_size);
            Marshal.StructureToPtr(flashPkt, prInBuf, false);
            // Unlike the other flash requests, wdata holds the entire marshalled packet; ReqWrite
            // copies only its first length bytes, so size still decides what goes out.
            byte[] wdata = new byte[_size];
            Marshal.Copy(prInBuf, wdata, 0, _size);
            Marshal.FreeHGlobal(prInBuf);
            // Execute
            length = Marshal.SizeOf(flashPkt.pktHead) + (int)size;
            retCode = ReqWrite(CMD_CTRL_FLASH, (UInt16)length, wdata);

            return retCode;
        }
        
        /// <summary>
        /// Set GPNVM1 Bit of SAM3U
        /// </summary>
        public byte FlashRom_SetGPNVM()
        {
            // Header-only request with FLASH_MODE_SETGPNVM; the address and size are zero.
            byte retCode = 0;
            FlashPacket flashPkt;
            int length;
            // Fill the data fields
            flashPkt.pktHead.mode = FLASH_MODE_SETGPNVM;
            flashPkt.pktHead.enable = 0x00;
            flashPkt.pktHead.uiaddr = 0x0;
            flashPkt.pktHead.usize = 0x0;
            // Create structure packet
            length = Marshal.SizeOf(flashPkt.pktHead);
            IntPtr prInBuf1 = Marshal.AllocHGlobal(length);
            Marshal.StructureToPtr(flashPkt.pktHead, prInBuf1, false);
            byte[] wdata = new byte[length];
            Marshal.Copy(prInBuf1, wdata, 0, length);
            Marshal.FreeHGlobal(prInBuf1);
            // Execute
            retCode = ReqWrite(CMD_CTRL_FLASH, (UInt16)length, wdata);

            return retCode;
        }
        
        /// <summary>
        /// Clear GPNVM1 bit of SAM3U
        /// </summary>
        public byte FlashRom_ClearGPNVM()
        {
            // Header-only request with FLASH_MODE_CLRGPNVM; the address and size are zero.
            byte retCode = 0;
            FlashPacket flashPkt;
            int length;
            // Fill the data fields
            flashPkt.pktHead.mode = FLASH_MODE_CLRGPNVM;
            flashPkt.pktHead.enable = 0x00;
            flashPkt.pktHead.uiaddr = 0x0;
            flashPkt.pktHead.usize = 0x0;
            // Create structure packet
            length = Marshal.SizeOf(flashPkt.pktHead);
            IntPtr prInBuf1 = Marshal.AllocHGlobal(length);
            Marshal.StructureToPtr(flashPkt.pktHead, prInBuf1, false);
            byte[] wdata = new byte[length];
            Marshal.Copy(prInBuf1, wdata, 0, length);
            Marshal.FreeHGlobal(prInBuf1);
            // Execute
            retCode = ReqWrite(CMD_CTRL_FLASH, (UInt16)length, wdata);

            return retCode;
        }
        /// <summary>
        /// Unlock Flash Memory region
        /// </summary>
        public byte FlashRom_UnLock(uint addr, uint size)
        {
            // Header-only request with FLASH_MODE_UNLOCK that carries the region start addr and
            // length size; no data bytes follow.
            byte retCode = 0;
            FlashPacket flashPkt;
            int length;
            // Prepare the flash packet
            flashPkt.pktHead.mode = FLASH_MODE_UNLOCK;
            flashPkt.pktHead.enable = 0x00;
            flashPkt.pktHead.uiaddr = addr;
            flashPkt.pktHead.usize = size;
            // Create structure packet
            length = Marshal.SizeOf(flashPkt.pktHead);
            IntPtr prInBuf1 = Marshal.AllocHGlobal(length);
            Marshal.StructureToPtr(flashPkt.pktHead, prInBuf1, false);
            byte[] wdata = new byte[length];
            Marshal.Copy(prInBuf1, wdata, 0, length);
            Marshal.FreeHGlobal(prInBuf1);
            // Execute
            retCode = ReqWrite(CMD_CTRL_FLASH, (UInt16)length, wdata);

            return retCode;
        }
        
        /// <summary>
        /// Lock Flash Memory region
        /// </summary>
        public byte FlashRom_Lock(uint addr, uint size)
        {
            // Header-only request with FLASH_MODE_LOCK that carries the region start addr and
            // length size; no data bytes follow.
            byte retCode = 0;
            FlashPacket flashPkt;
            int length;
            // Prepare the flash packet
            flashPkt.pktHead.mode = FLASH_MODE_LOCK;
            flashPkt.pktHead.enable = 0x00;
            flashPkt.pktHead.uiaddr = addr;
            flashPkt.pktHead.usize = size;
            // Create structure packet
            length = Marshal.SizeOf(flashPkt.pktHead);
            IntPtr prInBuf1 = Marshal.AllocHGlobal(length);
            Marshal.StructureToPtr(flashPkt.pktHead, prInBuf1, false);
            byte[] wdata = new byte[length];
            Marshal.Copy(prInBuf1, wdata, 0, length);
            Marshal.FreeHGlobal(prInBuf1);
            // Execute
            retCode = ReqWrite(CMD_CTRL_FLASH, (UInt16)length, wdata);

            return retCode;
        }
        /// <summary>
        /// Calibration enable
        /// </summary>
        public byte Calib_Enable(bool bEnable, uint uiAcqTime, uint uiAcqAvg)
        {
            // Sends a full CalibPacket with CALIB_MODE_ENABLE, the flag in status as 1 or 0, and
            // the acquisition time and averaging values; every other field is zeroed.
            byte retCode = 0;
            CalibPacket calibPkt;
            int length;
            // Prepare the calibration packet
            calibPkt.mode = CALIB_MODE_ENABLE;
            // Every field is assigned because the whole local struct value is passed to SizeOf and
            // StructureToByteArray, and C# requires it to be fully assigned first; the other
            // calibration methods follow the same pattern.
            calibPkt.status = bEnable ? (byte)0x01 : (byte)0x00;
            calibPkt.dCtrlVal = 0.0;
            calibPkt.extout = (byte)0;
            calibPkt.uiAcqTime = uiAcqTime;
            calibPkt.uiAcqAvg = uiAcqAvg;
            calibPkt.sCalibSet.type = (byte)0x00;
            calibPkt.sCalibSet.external = (byte)0x00;
            calibPkt.sCalibSet.sRange.irange = (byte)0x00;
            calibPkt.sCalibSet.sRange.vrange = (byte)0x00;
            calibPkt.sCalibSet.sFilter.ifilter = (byte)0x00;
            calibPkt.sCalibSet.sFilter.vfilter = (byte)0x00;
            calibPkt.sCalibData.dVoltage = 0.0;
            calibPkt.sCalibData.dCurrent = 0.0;
            calibPkt.sCalibData.dAuxVoltage = 0.0;
            calibPkt.sCalibData.dTemperature = 0.0;
            // Create structure packet
            length = Marshal.SizeOf(calibPkt);
            // Unlike the EEPROM and flash writes, the whole calibration packet is the payload, so
            // length is its full marshalled size.
            byte[] prInBuf1 = new byte[length];
            MyLibrary.MyLib mylib = new MyLibrary.MyLib();
            mylib.StructureToByteArray(calibPkt, prInBuf1);
            retCode = ReqWrite(CMD_CTRL_CALIB, (UInt16)length, prInBuf1);

            return retCode;
        }

        /// <summary>
        /// Calibration initialize control
        /// </summary>
        public byte Calib_InitCtrl(byte type, RangeIdx ridx, FilterIdx fidx, bool external)
        {
            // Sends CALIB_MODE_SET with the calibration type, the current and voltage range and
            // filter indices taken from ridx and fidx, and the external flag as 1 or 0; the extout
            // byte stays 0.
            byte retCode = 0;
            CalibPacket calibPkt;
            int length;
            // Prepare the calibration packet
            calibPkt.mode = CALIB_MODE_SET;
            calibPkt.status = (byte)0x00;
            calibPkt.dCtrlVal = 0.0;
            calibPkt.extout = (byte)0;
            calibPkt.uiAcqTime = 0;
            calibPkt.uiAcqAvg = 0;
            calibPkt.sCalibSet.type = type;
            calibPkt.sCalibSet.external = external ? (byte)0x01 : (byte)0x00;
            calibPkt.sCalibSet.sRange.irange = ridx.irange;
            calibPkt.sCalibSet.sRange.vrange = ridx.vrange;
            calibPkt.sCalibSet.sFilter.ifilter = fidx.ifilter;
            calibPkt.sCalibSet.sFilter.vfilter = fidx.vfilter;
            calibPkt.sCalibData.dVoltage = 0.0;
            calibPkt.sCalibData.dCurrent = 0.0;
            calibPkt.sCalibData.dAuxVoltage = 0.0;
            calibPkt.sCalibData.dTemperature = 0.0;
            // Create structure packet
            length = Marshal.SizeOf(calibPkt);
            byte[] prInBuf1 = new byte[length];
            MyLibrary.MyLib mylib = new MyLibrary.MyLib();
            mylib.StructureToByteArray(calibPkt, prInBuf1);
            retCode = ReqWrite(CMD_CTRL_CALIB, (UInt16)length, prInBuf1);

            return retCode;
        }
        /// <summary>
        /// Calibration initialize control
        /// </summary>
        public byte Calib_InitCtrl(byte type, bool bExtOut)
        {
            // This second CALIB_MODE_SET form carries only type and the extout flag as 1 or 0,
            // with the ranges, filters and external byte all 0.
            byte retCode = 0;
            CalibPacket calibPkt;
            int length;
            // Prepare the calibration packet
            calibPkt.mode = CALIB_MODE_SET;
            calibPkt.status = (byte)0x00;
            calibPkt.dCtrlVal = 0.0;
            calibPkt.extout = bExtOut ? (byte)0x1 : (byte)0x0;
            calibPkt.uiAcqTime = 0;
            calibPkt.uiAcqAvg = 0;
            calibPkt.sCalibSet.type = type;
            calibPkt.sCalibSet.external = (byte)0x00;
            calibPkt.sCalibSet.sRange.irange = (byte)0x00;
            calibPkt.sCalibSet.sRange.vrange = (byte)0x00;
            calibPkt.sCalibSet.sFilter.ifilter = (byte)0x00;
            calibPkt.sCalibSet.sFilter.vfilter = (byte)0x00;
            calibPkt.sCalibData.dVoltage = 0.0;
            calibPkt.sCalibData.dCurrent = 0.0;
            calibPkt.sCalibData.dAuxVoltage = 0.0;
            calibPkt.sCalibData.dTemperature = 0.0;
            // Create structure packet
            length = Marshal.SizeOf(calibPkt);
            byte[] prInBuf1 = new byte[length];
            MyLibrary.MyLib mylib = new MyLibrary.MyLib();
            mylib.StructureToByteArray(calibPkt, prInBuf1);
            retCode = ReqWrite(CMD_CTRL_CALIB, (UInt16)length, prInBuf1);

            return retCode;
        }
        /// <summary>
        /// Set calibration input control value
        /// </summary>
        public byte Calib_SetCtrlVal(double value)
        {
            // Sends CALIB_MODE_SETVAL with value in dCtrlVal; all other fields are zero.
            byte retCode = 0;
            CalibPacket calibPkt;
            int length;
            // Prepare the calibration packet
            calibPkt.mode = CALIB_MODE_SETVAL;
            calibPkt.status = (byte)0x00;
            calibPkt.dCtrlVal = value;
            calibPkt.extout = (byte)0;
            calibPkt.uiAcqTime = 0;
            calibPkt.uiAcqAvg = 0;
            calibPkt.sCalibSet.type = (byte)0x00;
            calibPkt.sCalibSet.external = (byte)0x00;
            calibPkt.sCalibSet.sRange.irange = (byte)0x00;
            calibPkt.sCalibSet.sRange.vrange = (byte)0x00;
            calibPkt.sCalibSet.sFilter.ifilter = (byte)0x00;
            calibPkt.sCalibSet.sFilter.vfilter = (byte)0x00;
            calibPkt.sCalibData.dVoltage = 0.0;
            calibPkt.sCalibData.dCurrent = 0.0;
            calibPkt.sCalibData.dAuxVoltage = 0.0;
            calibPkt.sCalibData.dTemperature = 0.0;
            // Create structure packet
            length = Marshal.SizeOf(calibPkt);
            byte[] prInBuf1 = new byte[length];
            MyLibrary.MyLib mylib = new MyLibrary.MyLib();
            mylib.StructureToByteArray(calibPkt, prInBuf1);
            retCode = ReqWrite(CMD_CTRL_CALIB, (UInt16)length, prInBuf1);

            return retCode;
        }
        
        /// <summary>
        /// Enable fixture
        /// </summary>
        public byte Calib_EnableCell(bool enable, bool external)
        {
            // A single method covers both cell modes: enable true sends CALIB_MODE_CELLON (2),
            // false sends CALIB_MODE_CELLOFF (3), and external goes as 1 or 0 in
            // sCalibSet.external.
            byte retCode = 0;
            CalibPacket calibPkt;
            int length;
            // Prepare the calibration packet
            calibPkt.mode = enable ? CALIB_MODE_CELLON : CALIB_MODE_CELLOFF;
            calibPkt.status = (byte)0x00;
            calibPkt.dCtrlVal = 0.0;
            calibPkt.extout = (byte)0;
            calibPkt.uiAcqTime = 0;
            calibPkt.uiAcqAvg = 0;
            calibPkt.sCalibSet.type = (byte)0x00;
            calibPkt.sCalibSet.external = external ? (byte)0x01 : (byte)0x00;
            calibPkt.sCalibSet.sRange.irange = (byte)0x00;
            calibPkt.sCalibSet.sRange.vrange = (byte)0x00;
            calibPkt.sCalibSet.sFilter.ifilter = (byte)0x00;
            calibPkt.sCalibSet.sFilter.vfilter = (byte)0x00;
            calibPkt.sCalibData.dVoltage = 0.0;
            calibPkt.sCalibData.dCurrent = 0.0;
            calibPkt.sCalibData.dAuxVoltage = 0.0;
            calibPkt.sCalibData.dTemperature = 0.0;
            // Create structure packet
            length = Marshal.SizeOf(calibPkt);
            byte[] prInBuf1 = new byte[length];
            MyLibrary.MyLib mylib = new MyLibrary.MyLib();
            mylib.StructureToByteArray(calibPkt, prInBuf1);
            retCode = ReqWrite(CMD_CTRL_CALIB, (UInt16)length, prInBuf1);

            return retCode;
        }
        
        /// <summary>
        /// Calibration Get data values
        /// </summary>
        public byte Calib_ReadData(out stCalibData sCalibData)
        {
            // Sends a zeroed CalibPacket with CALIB_MODE_READ and asks for a reply of the same
            // size, then parses that reply as a CalibPacket and returns only its sCalibData.
            byte retCode = 0;
            CalibPacket calibPkt;
            int length;
            // Prepare the calibration packet
            calibPkt.mode = CALIB_MODE_READ;
            calibPkt.status = (byte)0x00;
            calibPkt.dCtrlVal = 0.0;
            calibPkt.extout = (byte)0;
            calibPkt.uiAcqTime = 0;
            calibPkt.uiAcqAvg = 0;
            calibPkt.sCalibSet.type = (byte)0x00;
            calibPkt.sCalibSet.external = (byte)0x00;
            calibPkt.sCalibSet.sRange.irange = (byte)0x00;
            calibPkt.sCalibSet.sRange.vrange = (byte)0x00;
            calibPkt.sCalibSet.sFilter.ifilter = (byte)0x00;
            calibPkt.sCalibSet.sFilter.vfilter = (byte)0x00;
            calibPkt.sCalibData.dVoltage = 0.0;
            calibPkt.sCalibData.dCurrent = 0.0;
            calibPkt.sCalibData.dAuxVoltage = 0.0;
            calibPkt.sCalibData.dTemperature = 0.0;
            // Create structure packet
            length = Marshal.SizeOf(calibPkt);
            byte[] prInBuf1 = new byte[length];
            byte[] prOutBuf1 = new byte[length];
            MyLibrary.MyLib mylib = new MyLibrary.MyLib();
            mylib.StructureToByteArray(calibPkt, prInBuf1);
            // The write and read lengths are both the marshalled CalibPacket size, so the reply is
            // read as one whole packet.
            retCode = ReqRead(CMD_CTRL_CALIB, (UInt16)length, prInBuf1, (UInt16)length, prOutBuf1);
            // Copy from the read byte array to structure packet
            calibPkt = (CalibPacket)mylib.ByteArrayToStructure(prOutBuf1, typeof(CalibPacket), length);
            // The out parameter is assigned on every path, so the parse runs even when retCode is
            // 1; in that case prOutBuf1 is still the zero-filled array it was created as.
            sCalibData = calibPkt.sCalibData;

            return retCode;
        }
        
        /// <summary>
        /// Get normal data values
        /// </summary>
        public byte Normal_GetData(out stNormalData normaldata)
        {
            // Performs the same round trip as Calib_ReadData but with a stNormalPacket under
            // CMD_CTRL_NORMAL: the request carries NORMAL_MODE_GETDATA and zeroed readings, and
            // the reply's sNormalData is returned whatever retCode is.
            byte retCode = 0;
            stNormalPacket sNormalPacket;
            int length;
            // Prepare the normal packet
            sNormalPacket.byMode = NORMAL_MODE_GETDATA;
            sNormalPacket.sNormalData.dVoltage = 0.0;
            sNormalPacket.sNormalData.dCurrent = 0.0;
            sNormalPacket.sNormalData.dAuxVoltage = 0.0;
            sNormalPacket.sNormalData.dTemperature = 0.0;
            // Create structure packet
            length = Marshal.SizeOf(sNormalPacket);
            byte[] prInBuf1 = new byte[length];
            byte[] prOutBuf1 = new byte[length];
            MyLibrary.MyLib mylib = new MyLibrary.MyLib();
            mylib.StructureToByteArray(sNormalPacket, prInBuf1);
            retCode = ReqRead(CMD_CTRL_NORMAL, (UInt16)length, prInBuf1, (UInt16)length, prOutBuf1);
            // Copy from the read byte array to structure packet
            sNormalPacket = (stNormalPacket)mylib.ByteArrayToStructure(prOutBuf1, typeof(stNormalPacket), length);
            normaldata = sNormalPacket.sNormalData;

            return retCode;
        }
        /// <summary>
        /// Set sequence header
        /// </summary>
        public byte Tech_SetSeqHead(MyLibrary.stSequenceHeader sSequenceHeader)
        {
            byte retCode = 0;
            return retCode;
        }

        /// <summary>
        /// Get sequence header
        /// </summary>
        public byte Tech_GetSeqHead(ref MyLibrary.stSequenceHeader sSequenceHeader)
        {
            // Requests the stored sequence header. It sends a tech header whose size field is the
            // marshalled size of stSequenceHeader and asks for the tech header plus that many
            // bytes. On success it parses the reply first as a stTechPacket and then parses that
            // packet's buffer as the sequence header.
            byte retCode = 0;
            stTechPacket sTechPacket;
            int length, rlength;
            int total_length;
            
            // Fill the data fields
            sTechPacket.pktHead.mode = TECH_SEQ_GETHEAD;
            sTechPacket.pktHead.addr = 0x0;
            // Marshal.SizeOf on the ref argument gives the byte count of one sequence header; the
            // argument's contents are not sent.
            sTechPacket.pktHead.size = (uint)Marshal.SizeOf(sSequenceHeader);
            sTechPacket.buffer = new byte[256];
            // Create structure packet
            length = Marshal.SizeOf(sTechPacket);
            rlength = Marshal.SizeOf(sTechPacket.pktHead);
            total_length = Marshal.SizeOf(sTechPacket.pktHead) + (int)sTechPacket.pktHead.size;
            byte[] wdata = new byte[rlength];
            byte[] rdata = new byte[length];
            MyLibrary.MyLib mylib = new MyLibrary.MyLib();
            mylib.StructureToByteArray(sTechPacket.pktHead, wdata);
            // Execute
            retCode = ReqRead(CMD_CTRL_TECH, (UInt16)rlength, wdata, (UInt16)total_length, rdata);
            // On failure the ref argument is returned unchanged, unlike the calibration and normal
            // reads, which assign their out values regardless.
            if (retCode != 0x00)
            {
                return retCode;
            }
            // Copy from the read byte array to structure packet
            sTechPacket = (stTechPacket)mylib.ByteArrayToStructure(rdata, typeof(stTechPacket), length);
            // This is the second step of the parse: the sequence header is taken from the start of
            // the tech packet's buffer, which was just filled from the reply.
            sSequenceHeader = (MyLibrary.stSequenceHeader)mylib.ByteArrayToStructure(sTechPacket.buffer, typeof(MyLibrary.stSequenceHeader), Marshal.SizeOf(sSequenceHeader));

            return retCode;
        }
    }
}
