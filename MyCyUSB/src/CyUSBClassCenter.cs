/*
 * Declares structures whose memory layout is fixed for marshaling to and from native code: a
 * per-channel calibration and test record, a header followed by 256 such records, a packet made of
 * a header and a 512-byte payload, and a channel-status union. Fields are placed in declaration
 * order and every fixed array is stored inline. Field order, types and array sizes must therefore
 * match the native layout exactly.
 */
using System;
using System.Runtime.InteropServices;

namespace MyCyUSB
{
    /// <summary>
    /// Each array marked ByValArray is stored inline. It must hold exactly its SizeConst elements
    /// when marshaled to native memory, or marshaling throws ArgumentException.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct WCalibServerSM
    {
        public Int16 MaxCurrentRange;


        /// <summary>
        /// Each of these holds ten stWCalibIVFrameP4 structs embedded one after another, not
        /// pointers to them.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10, ArraySubType = UnmanagedType.Struct)]
        public stWCalibIVFrameP4[] pBaseVoltageIV;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10, ArraySubType = UnmanagedType.Struct)]
        public stWCalibIVFrameP4[] pBaseCurrentIV;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10, ArraySubType = UnmanagedType.Struct)]
        public stWCalibIVFrameP4[] pBaseExtraIV;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public float[] pMaxVoltage;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public float[] pMinVoltage;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public float[] pMaxCurrent;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public float[] pMinCurrent;

        /// <summary>
        /// Because of its explicit layout, the status can be read either as one 32-bit word or as
        /// separate mode and error bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.Struct)]
        public stWCalibChStatus channelStatus;

        public uint changeStatus;

        public float Energy;

        public uint monitorStatus;

        public TestStatus testStatus;  //stPause stRun stEnd stNorun
        public Int32 iGrp;        //스케줄 그룹 번호
        public Int32 nGrp;        //전체 스케줄 그룹
        public Int32 NextStep;    //다음 스텝
        /// <summary>
        /// By default a Boolean field marshals as a 4-byte Win32 BOOL, not as one byte.
        /// </summary>
        public Boolean bFirstGrp;

        /// <summary>
        /// Each of these is a raw 20-byte buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.I1)]
        public byte[] Tester;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20, ArraySubType = UnmanagedType.I1)]
        public byte[] Sampleno;
        public Int32 StartStepno;
        public Int32 Starttm;

        //Sim
        public Boolean CheckBoxOn;
        public Boolean CheckMsgOn;

        public Int32 Schfiletype;
        /// <summary>
        /// With the default ANSI character set, each char marshals as one byte, so this buffer
        /// takes 260 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 260)]
        public char[] Schdirectory;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)]
        public char[] Schfilename;
        public Int32 SchCombono;                   /* Cycle Schedule 콤보박스 순서  */

        public Int16 V2chno;
        public Int32 V3sik;
        public Int16 InRange;
        public Int16 Tempchno;
        public float Steptime;


        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 260)]
        public char[] Resdirectory;                /* Result file directory */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 80)]
        public char[] Resfilename;                 /* Result file name  */
        public Int32 Resfilesize;
        public ResultData stepResult;
        public EffData cycleResult;


        //------SCH-BACKUP------//
        public Int32 StepCnt;

        public UInt16 MyChannelNumber;
        public Int16 MyChannelCode;

        public Int32 HandleScheduleShm;              /* Schedule shared memory handle */
        public Int32 pScheduleShm;                    /* Schedule shared memory pointer */
        public Int32 pSchStepShm;                    /* Schedule shared memory pointer */

        public Int16 prevValOn;

        //Simulation Stop Case
        public Int32 JumpStep;
        public Int32 IsStop;    /* Stop Code */
        public Int32 StopCycle;     /* Current Cycle Number */
        public Int32 StopStep;     /* Current Step Number */
        public float StopTime;     /* Current Step Time */

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public char[] Memo;         /* Memo */
        public float Weight;
        public float CRate;  
    }


    [StructLayout(LayoutKind.Sequential)]
    public struct WCalibServerSMHead
    {
        public WCalibServerHeader smHeader;

        /// <summary>
        /// All 256 records sit inline after the header, so marshaling this struct copies every
        /// channel record at once.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public WCalibServerSM[] sm;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct ZSharpPacket
    {
        public ZSharpPacketHeader PktHeader;
	    /// <summary>
	    /// The payload is always 512 bytes, stored inline after the header.
	    /// </summary>
	    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public byte[] PktData;
    };

    /// <summary>
    /// A union: the two small fields share storage with the 32-bit channelStatus word.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct stWCalibChStatus
    {
        /// <summary>
        /// Starts at byte 0 and shares that storage with the lowest-addressed byte of
        /// channelStatus.
        /// </summary>
        [FieldOffset(0)]
        public ChannelMode chmode;

        /// <summary>
        /// Second byte of channelStatus; on little-endian hosts this is bits 8 to 15 of the word.
        /// </summary>
        [FieldOffset(1)]
        public byte cherror;

        /// <summary>
        /// Overlaps chmode and cherror, so writing this word changes them and writing either of
        /// them changes this word.
        /// </summary>
        [FieldOffset(0)]
        public uint channelStatus;
    }
}
