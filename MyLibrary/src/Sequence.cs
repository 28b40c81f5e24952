using System;
using System.ComponentModel;

namespace MyLibrary
{
    /// <summary>
    /// Next step of a cut-off condition; entries of DeviceDefine.nextList after NEXT_ABORT name a
    /// task by its number.
    /// </summary>
    public enum NEXT_TYPE
    {
        NEXT_NEXT,
        NEXT_PREV,
        NEXT_SELF,
        NEXT_ABORT
    }

    /// <summary>
    /// Words of the cut-off and sampling descriptors, in the order their indexes are sent.
    /// </summary>
    public static class DeviceDefine
    {
        public static string[] condItemList = { "Time", "Voltage", "Current", "AuxVoltage", "Temperature" };
        public static string[] opList = { ">", ">=", "<", "<=", "=" };
        public static string[] sampItemList = { "Time", "dVoltage", "dCurrent" };
        public static string[] nextList = BuildNextList();

        private static string[] BuildNextList()
        {
            string[] list = new string[4 + 100];
            list[(int)NEXT_TYPE.NEXT_NEXT] = "Next";
            list[(int)NEXT_TYPE.NEXT_PREV] = "Previous";
            list[(int)NEXT_TYPE.NEXT_SELF] = "Self";
            list[(int)NEXT_TYPE.NEXT_ABORT] = "Abort";
            for (int i = 0; i < 100; i++)
                list[4 + i] = "Task" + (i + 1).ToString();
            return list;
        }
    }

    /// <summary>
    /// One item of a sequence file.
    /// </summary>
    [Serializable]
    public class Sequence
    {
        public enum Class_Type
        {
            Task,
            Technique
        }

        public static string[] staticVoltRangeList = { "10V", "1V" };
        public static string[] staticCurrRangeList = { "2A", "200mA", "20mA", "2mA", "200uA", "20uA", "2uA" };

        private Class_Type sClass;
        public Class_Type SClass
        {
            get { return sClass; }
            set { sClass = value; }
        }

        private int typeIndex;
        public int TypeIndex
        {
            get { return typeIndex; }
            set { typeIndex = value; }
        }
    }

    /// <summary>
    /// Constant task (TypeIndex 0): holds a voltage or current with cut-off and sampling
    /// conditions written as descriptors such as "If Time >= 10 s Then Next" and "Every Time >= 0.1".
    /// </summary>
    [Serializable]
    public class Task_Constant : Sequence
    {
        public int ItemIndex { get; set; }
        public int Type { get; set; }
        public int Mode { get; set; }
        public bool Auto { get; set; }
        public string[] voltRangeList { get { return staticVoltRangeList; } }
        [TypeConverter(typeof(RangeVoltageConverter))]
        public string Voltage { get; set; }
        public string[] currRangeList { get { return staticCurrRangeList; } }
        [TypeConverter(typeof(RangeCurrentConverter))]
        public string Current { get; set; }
        public string[] initRefList { get; set; } = { "Zero", "Last" };
        public string Reference { get; set; }
        public double Value { get; set; }
        public string CutOffItem1 { get; set; } = "";
        public string CutOffItem2 { get; set; } = "";
        public string CutOffItem3 { get; set; } = "";
        public string CutOffItem4 { get; set; } = "";
        public string CutOffItem5 { get; set; } = "";
        public string SamplingItem1 { get; set; } = "";
        public string SamplingItem2 { get; set; } = "";

        public Task_Constant()
        {
            SClass = Class_Type.Task;
            TypeIndex = 0;
        }
    }
}
