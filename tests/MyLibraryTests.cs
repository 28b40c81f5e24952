/*
 * Tests library helpers with fixed numbers: a straight-line calibration fit and its R² check,
 * millisecond time text, how constant tasks become fixed-size byte records, string helpers, and a
 * driver built with no device. Each test calls the code directly, with no form.
 */
using System;
using System.Runtime.InteropServices;
using MyLibrary;
using Xunit;

namespace Tests
{
    public class MyLibTests
    {
        [Fact]
        public void CalibCalcFitsLineAndRSquareJudgesIt()
        {
            MyLib mylib = new MyLib();
            double[] real = { 1, 2, 3, 4 };
            double[] ideal = { 3, 5, 7, 9 };
            // Fits ideal = gain × real + offset; 3, 5, 7, 9 against 1, 2, 3, 4 gives gain 2 and
            // offset 1.
            mylib.CalibCalc(ideal, real, 4, out double offset, out double gain);
            Assert.Equal(2, gain, 9);
            Assert.Equal(1, offset, 9);

            double[] fit = { 3, 5, 7, 9 };
            Assert.True(mylib.CalibRSquareCalc(real, ideal, fit, 4, out double r2));
            // An exact fit leaves no residual, so R² is 1.
            Assert.Equal(1, r2);

            double[] mea = { 3, 5.5, 6.5, 9 };
            Assert.True(mylib.CalibRSquareCalc(real, mea, fit, 4, out r2));
            // Residuals 0, 0.5, −0.5, 0 give 0.5; the mean of mea is 6, so the total sum of
            // squares is 9 + 0.25 + 0.25 + 9 = 18.5.
            Assert.Equal(1 - 0.5 / 18.5, r2, 9);

            double[] flat = { 4, 4, 4, 4 };
            // Constant values have zero total variance, so the call returns false and sets R² to
            // 0.
            Assert.False(mylib.CalibRSquareCalc(real, flat, fit, 4, out r2));
            Assert.Equal(0, r2);
        }

        [Fact]
        public void MilisecToTimeStringFormatsHoursPastADay()
        {
            MyLib mylib = new MyLib();
            // 90061999 ms is 25 h, 1 min, 1.999 s; hours go past 24 and the milliseconds are
            // dropped.
            Assert.Equal("25:01:01", mylib.MilisecToTimeString(90061999u));
            // The u and UL suffixes call two overloads; 59999 ms shows 59 s.
            Assert.Equal("00:00:59", mylib.MilisecToTimeString(59999UL));
        }
    }

    public class StructSequenceTests
    {
        [Fact]
        public void ConstantTasksBecomeMarshalledTaskRecords()
        {
            FileSequence file = new FileSequence("seq.sqc");
            Task_Constant first = new Task_Constant
            {
                ItemIndex = 0, Type = 1, Mode = 2, Auto = true,
                Voltage = "1V", Current = "20mA", Reference = "Last", Value = 0.25,
                CutOffItem1 = "If Time >= 10 s Then Next",
                CutOffItem2 = "If Voltage < 0.5 V Then Task3",
                CutOffItem3 = "If Current > 1 A Then Abort",
                SamplingItem1 = "Every Time >= 0.1",
            };
            // Defaults for Type, Mode and Auto, so its header shows how "10V", "2A" and "Zero"
            // encode.
            Task_Constant second = new Task_Constant { ItemIndex = 1, Voltage = "10V", Current = "2A", Reference = "Zero" };
            file.Items.Add(first);
            file.Items.Add(second);

            stSequenceData data = new StructSequence(file).sSequenceData;

            Assert.Equal(2, data.sSeqHeader.taskCount);
            // The task array has a fixed 100 slots; unused ones keep a null taskData.
            Assert.Equal(100, data.sTasks.Length);
            Assert.Null(data.sTasks[2].taskData);
            byte[] t = data.sTasks[0].taskData;
            // Each record is 1024 bytes, while the marshalled struct is 92.
            Assert.Equal(1024, t.Length);
            Assert.Equal(92, Marshal.SizeOf(typeof(stTaskConstant)));
            // header: index, class (Task), type (Constant); then type, mode, auto, ranges, reference
            Assert.Equal(new byte[] { 0, 0, 0, 1, 2, 1, 1, 2, 1 }, Sub(t, 0, 9));
            Assert.Equal(0.25, BitConverter.ToDouble(t, 9));
            // cut-off 1: Time >= 10, next task 1
            Assert.Equal(new byte[] { 0, 1 }, Sub(t, 17, 2));
            // Each cut-off is two condition bytes, an 8-byte double and a target byte, 11 bytes in
            // all: 17, 28, 39.
            Assert.Equal(10.0, BitConverter.ToDouble(t, 19));
            // "Next" from task index 0 is stored as 1.
            Assert.Equal(1, t[27]);
            // cut-off 2: Voltage < 0.5, jump to the third task (index 2)
            Assert.Equal(new byte[] { 1, 2 }, Sub(t, 28, 2));
            Assert.Equal(0.5, BitConverter.ToDouble(t, 30));
            Assert.Equal(2, t[38]);
            // cut-off 3: abort is stored as 255
            Assert.Equal(255, t[49]);
            // sampling 1: Time >= 0.1
            Assert.Equal(new byte[] { 0, 1 }, Sub(t, 72, 2));
            Assert.Equal(0.1, BitConverter.ToDouble(t, 74));

            byte[] u = data.sTasks[1].taskData;
            // Index 1 and all-zero fields: "10V", "2A" and "Zero" encode as 0.
            Assert.Equal(new byte[] { 1, 0, 0, 0, 0, 0, 0, 0, 0 }, Sub(u, 0, 9));
        }

        private static byte[] Sub(byte[] a, int offset, int count)
        {
            byte[] r = new byte[count];
            Array.Copy(a, offset, r, 0, count);
            return r;
        }
    }

    public class MyStringTests
    {
        [Fact]
        public void RemovesSpacesAndFindsStrings()
        {
            MyString ms = new MyString();
            // Spaces are removed but the tab stays.
            Assert.Equal("abc\t", ms.RemoveSpace(" a b  c\t"));
            string[] list = { "ED2", "Zsharp", "FOX" };
            // Matching is exact by default; true as the third argument ignores case and false
            // keeps it exact.
            Assert.Equal(2, ms.FindFirstString(list, "FOX"));
            Assert.Equal(-1, ms.FindFirstString(list, "fox"));
            Assert.Equal(1, ms.FindFirstString(list, "ZSHARP", true));
            Assert.Equal(-1, ms.FindFirstString(list, "zsharp", false));
        }
    }

    public class EdustatDriverNoDeviceTests
    {
        [Fact]
        public void EveryRequestFailsWithoutADevice()
        {
            // With a null device, each request below must return 1.
            EdustatDriver driver = new EdustatDriver(null);
            byte[] data = new byte[16];
            EdustatDriver.stNormalData normal = new EdustatDriver.stNormalData();
            stTaskByteArray task = new stTaskByteArray { taskData = new byte[1024] };

            Assert.Equal(1u, driver.RequestWrite(EdustatDriver.CMD_TEST_LOOPBACK, 0));
            Assert.Equal(1u, driver.EEPROM_Enable(true));
            Assert.Equal(1u, driver.EEPROM_Read(0, ref data));
            Assert.Equal(1u, driver.EEPROM_PageWrite(0, data));
            Assert.Equal(1u, driver.TECH_SetSeqData(0, task));
            Assert.Equal(1u, driver.NORMAL_GetData(ref normal));
        }
    }
}
