/*
 * Byte-packed records for a sequence sent to the device: a one-byte task count and fixed 1024-byte
 * task blocks, plus a three-byte task header and records for cut-off and sampling conditions.
 */
using System;
using System.Runtime.InteropServices;

namespace MyLibrary
{
    /// <summary>
    /// Task header at the start of every marshalled task record.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct stTaskHeader
    {
        public byte index;
        public byte taskClass;
        public byte taskType;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct stCutOffCondition
    {
        public byte itemIndex;
        public byte opIndex;
        /// <summary>
        /// With Pack = 1 the double starts at offset 2 with no padding, so a cut-off condition is
        /// 11 bytes and a sampling condition 10.
        /// </summary>
        public double value;
        public byte nextIndex;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct stSamplingCondition
    {
        public byte itemIndex;
        public byte opIndex;
        public double value;
    }

    /// <summary>
    /// One task as sent to the device: 1024 bytes.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct stTaskByteArray
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public byte[] taskData;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct stSequenceHeader
    {
        /// <summary>
        /// One byte, so a sequence counts at most 255 tasks.
        /// </summary>
        public byte taskCount;
    }

    /// <summary>
    /// No StructLayout here: the packed layout belongs to its parts, not to this struct.
    /// </summary>
    [Serializable]
    public struct stSequenceData
    {
        public stSequenceHeader sSeqHeader;
        public stTaskByteArray[] sTasks;
    }
}
