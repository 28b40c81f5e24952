/*
 * Holds one task's settings in a byte-packed sequential layout with no padding: a header, six
 * one-byte settings, an initial double, then inline arrays of five cut-off conditions and two
 * sampling conditions. Marshalling therefore produces one fixed-size binary block.
 */
using System;
using System.Runtime.InteropServices;

namespace MyLibrary
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct stTaskConstant
    {
        public stTaskHeader sTaskHeader;
        public byte type;
        public byte mode;
        public byte autoRange;
        public byte vRangeIdx;
        public byte iRangeIdx;
        public byte initRefIdx;
        public double initValue;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 5)]
        public stCutOffCondition[] sCutOffCond;
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 2)]
        public stSamplingCondition[] sSampCond;
    }
}
