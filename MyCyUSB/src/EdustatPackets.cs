/*
 * Byte-packed structures that mirror the USB packets exchanged with the instrument: a request
 * header with a command and write and read lengths, a general packet with EEP_SIZE data bytes,
 * memory headers with fixed buffers for EEPROM and flash transfers, calibration and measurement
 * packets, and a technical packet. Sequential layout with Pack = 1 keeps fields in declared order
 * with no padding, so Marshal.SizeOf and the byte copies match the packet layout byte for byte.
 * ByValArray arrays are marshalled inline as SizeConst bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace MyCyUSB
{
    #region Edustat USB packets
    /// <summary>
    /// Every ED2 request: a 5-byte header and up to 8192 data bytes; only the header and wlength
    /// data bytes are sent, and the answer brings the header and rlength data bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct EDPacketHeader
    {
        /// <summary>
        /// With Pack = 1 this header is 1 + 2 + 2 = 5 bytes: command at offset 0, wlength at 1,
        /// rlength at 3.
        /// </summary>
        public byte command;
        public UInt16 wlength;
        public UInt16 rlength;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct EDPacket
    {
        /// <summary>
        /// pktData starts right after the header at byte offset 5, so the marshalled packet is 5 +
        /// EEP_SIZE bytes.
        /// </summary>
        public EDPacketHeader pktHead;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = Edustat.EEP_SIZE)]
        public byte[] pktData;
    }

    /// <summary>
    /// Header of the EEPROM and flash requests: the mode, then the address and size they apply to.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MemPacketHeader
    {
        /// <summary>
        /// 1 + 1 + 4 + 4 = 10 bytes; an EEPPacket is therefore 522 bytes and a FlashPacket 266.
        /// </summary>
        public byte mode;
        public byte enable;
        public uint uiaddr;
        public uint usize;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct EEPPacket
    {
        public MemPacketHeader pktHead;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public byte[] buffer;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FlashPacket
    {
        public MemPacketHeader pktHead;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] buffer;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RangeIdx
    {
        /// <summary>
        /// Separate current and voltage range indices; the calibration items set both to the same
        /// value, and FullScale reads irange for GAL mode and vrange otherwise.
        /// </summary>
        public byte irange;
        public byte vrange;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FilterIdx
    {
        public byte ifilter;
        public byte vfilter;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct stCalibSet
    {
        /// <summary>
        /// Six bytes: two single bytes, then the two 2-byte index structs.
        /// </summary>
        public byte type;
        public byte external;
        public RangeIdx sRange;
        public FilterIdx sFilter;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct stCalibData
    {
        public double dVoltage;
        public double dCurrent;
        public double dAuxVoltage;
        public double dTemperature;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CalibPacket
    {
        public byte mode;
        public byte status;
        /// <summary>
        /// Unaligned by design of Pack = 1: offsets are mode 0, status 1, dCtrlVal 2, extout 10,
        /// uiAcqTime 11, uiAcqAvg 15, sCalibSet 19, sCalibData 25, for 57 bytes in all.
        /// </summary>
        public double dCtrlVal;
        public byte extout;
        public uint uiAcqTime;
        public uint uiAcqAvg;
        public stCalibSet sCalibSet;
        public stCalibData sCalibData;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct stNormalData
    {
        public double dVoltage;
        public double dCurrent;
        public double dAuxVoltage;
        public double dTemperature;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct stNormalPacket
    {
        /// <summary>
        /// One mode byte followed by four doubles, 33 bytes.
        /// </summary>
        public byte byMode;
        public stNormalData sNormalData;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct stTechPacketHeader
    {
        /// <summary>
        /// 1 + 4 + 4 = 9 bytes, so with its buffer the technical packet is 265 bytes.
        /// </summary>
        public byte mode;
        public uint addr;
        public uint size;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct stTechPacket
    {
        public stTechPacketHeader pktHead;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] buffer;
    }
    #endregion
}
