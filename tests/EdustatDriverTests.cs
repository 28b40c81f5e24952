/*
 * Checks MyLibrary's EdustatDriver protocol against one simulated ED2: EEPROM write, read and
 * erase, normal readings, the sequence header and task slots, loopback echo, and failure codes
 * once the device is gone. Each test creates TestDevices with the ED2 and finds it by vendor
 * 0x2393 and product 0x40. A return value of 0u means success.
 */
using System;
using System.Linq;
using CyUSB;
using MyLibrary;
using Xunit;

namespace Tests
{
    /// <summary>
    /// MyLibrary's ED2 protocol on a simulated ED2, found as Device Centre finds it.
    /// </summary>
    public class EdustatDriverTests
    {
        private static CyUSBDevice FindED2(USBDeviceList list)
        {
            // First throws if no ED2 is listed; the as-cast yields null if the match is not a
            // CyUSBDevice.
            return list.Cast<USBDevice>().First(d => d.VendorID == 0x2393 && d.ProductID == 0x40) as CyUSBDevice;
        }

        [Fact]
        public void EepromWritesReadsAndErases()
        {
            using (TestDevices devices = new TestDevices(TestDevices.ED2))
            {
                EdustatDriver driver = new EdustatDriver(FindED2(new USBDeviceList(CyConst.DEVICES_CYUSB)));
                // A recognisable page of the bytes 1 through 32.
                byte[] page = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();

                Assert.Equal(0u, driver.EEPROM_Enable(true));
                Assert.Equal(0u, driver.EEPROM_PageWrite(64, page));
                Assert.Equal(0u, driver.EEPROM_ByteWrite(8000, 0xA5));
                byte[] read = new byte[40];
                // Reading 40 bytes from 60 covers addresses 60 to 99: 4 bytes before the page at
                // 64, the 32-byte page and 4 bytes after. Unwritten bytes read as 0xFF.
                Assert.Equal(0u, driver.EEPROM_Read(60, ref read));
                Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }.Concat(page).Concat(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }), read);
                // The byte write is checked in the simulator's backing file rather than through a
                // read.
                Assert.Equal(0xA5, devices.Memory("ED2A0001", "eeprom.bin")[8000]);

                // Erasing at 70, inside the written page, leaves all 32 bytes from 64 at 0xFF.
                Assert.Equal(0u, driver.EEPROM_Erase(70));
                read = new byte[32];
                driver.EEPROM_Read(64, ref read);
                Assert.All(read, b => Assert.Equal(0xFF, b));
            }
        }

        [Fact]
        public void NormalDataBringsTheFourReadings()
        {
            using (TestDevices devices = new TestDevices(TestDevices.ED2))
            {
                // With ed2.in.gain=2, voltage 1.5 reads as 3.0 and current 0.002 reads as -0.004.
                // Aux and temperature pass through unchanged.
                devices.Bench("voltage=1.5", "current=0.002", "aux=0.25", "temperature=24.5", "ed2.in.gain=2");
                EdustatDriver driver = new EdustatDriver(FindED2(new USBDeviceList(CyConst.DEVICES_CYUSB)));
                EdustatDriver.stNormalData data = new EdustatDriver.stNormalData();

                Assert.Equal(0u, driver.NORMAL_GetData(ref data));
                Assert.Equal(new[] { 3.0, -0.004, 0.25, 24.5 }, new[] { data.dVoltage, data.dCurrent, data.dAuxVoltage, data.dTemperature });
            }
        }

        [Fact]
        public void SequenceDataIsSetAndGotBack()
        {
            using (TestDevices devices = new TestDevices(TestDevices.ED2))
            {
                EdustatDriver driver = new EdustatDriver(FindED2(new USBDeviceList(CyConst.DEVICES_CYUSB)));
                // A 1024-byte task holding i*7 truncated to a byte, so the slot's contents are
                // easy to recognise.
                stTaskByteArray task = new stTaskByteArray { taskData = Enumerable.Range(0, 1024).Select(i => (byte)(i * 7)).ToArray() };
                Assert.Equal(0u, driver.TECH_SetSeqHead(new stSequenceHeader { taskCount = 3 }));
                Assert.Equal(0u, driver.TECH_SetSeqData(2, task));

                stSequenceHeader header = new stSequenceHeader();
                stTaskByteArray read = new stTaskByteArray { taskData = new byte[1024] };
                stTaskByteArray other = new stTaskByteArray { taskData = new byte[1024] };
                Assert.Equal(0u, driver.TECH_GetSeqHead(ref header));
                Assert.Equal(0u, driver.TECH_GetSeqData(2, ref read));
                Assert.Equal(0u, driver.TECH_GetSeqData(1, ref other));
                Assert.Equal(3, header.taskCount);
                Assert.Equal(task.taskData, read.taskData);
                // Slot 1 was never written and reads back as all zeros.
                Assert.All(other.taskData, b => Assert.Equal(0, b));
            }
        }

        [Fact]
        public void LoopbackEchoesAndAGoneDeviceFails()
        {
            using (TestDevices devices = new TestDevices(TestDevices.ED2))
            {
                USBDeviceList list = new USBDeviceList(CyConst.DEVICES_CYUSB);
                EdustatInterface edInterface = new EdustatDriver(FindED2(list));
                byte[] sent = new byte[5000];
                // A fixed seed of 1 gives the same 5000 bytes on every run.
                new Random(1).NextBytes(sent);
                byte[] back = new byte[sent.Length];

                Assert.Equal(0u, edInterface.RequestRead(EdustatDriver.CMD_TEST_LOOPBACK, 0, sent, ref back, back.Length));
                Assert.Equal(sent, back);

                // List() with no devices empties the simulated bus; after Refresh the list is
                // empty and both calls return 1.
                devices.List();
                list.Refresh();
                Assert.Equal(0, list.Count);
                Assert.Equal(1u, edInterface.RequestRead(EdustatDriver.CMD_TEST_LOOPBACK, 0, sent, ref back, back.Length));
                Assert.Equal(1u, edInterface.RequestWrite(EdustatDriver.CMD_CTRL_TECH, EdustatDriver.SCMD_TECH_START));
            }
        }
    }
}
