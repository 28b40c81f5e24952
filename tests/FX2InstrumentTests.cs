/*
 * Drives the main form's FX2 instrument menus against simulated devices and checks what each
 * action leaves in the device memories. Each test builds a DeviceCentre with one device string,
 * selects that device's tree group and queues canned dialog answers. It then invokes a menu
 * handler by name and, when the result comes later, polls until the status text changes. Finally
 * it reads the named memory image back by serial number. The helpers split the device strings, map
 * a device to its tree group, write temporary input files and read UTF-16 text and struct field
 * offsets.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using MyCyUSB;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Firmware, serial number and configuration of the FX2 instruments through Device Centre's
    /// menus, read back from the simulated devices' memories.
    /// </summary>
    public class FX2InstrumentTests
    {
        /// <summary>
        /// Each device string has semicolon-separated fields; field 1 (read as hex) and field 2
        /// (the serial) are the only ones this file parses. Group compares whole strings, so these
        /// constants must stay distinct.
        /// </summary>
        private const string ZSharp = "0x2393;0x20;ZS1B14060012;Z# Ver. 1.1;OBRITRA Z#;1";
        private const string FOX0 = "0x2393;0x100;FOXA14060003;FOX Ver. 1.0;OBRITRA FOX;0";
        private const string FOX1 = "0x2393;0x100;FOXB14060003;FOX Ver. 1.0;OBRITRA FOX;1";
        private const string FOX2 = "0x2393;0x100;FOXC14060003;FOX Ver. 1.0;OBRITRA FOX;2";
        private const string SP2 = "0x2393;0x10;SP2A14060001;SP2 Ver. 1.0;OBRITRA SP2;1";

        private static string Serial(string device)
        {
            // Field 2 is the serial, e.g. Serial(ZSharp) gives "ZS1B14060012", which also names
            // the device's memory images.
            return device.Split(';')[2];
        }

        private static string Group(string device)
        {
            // Only exact ZSharp and SP2 get their own groups; every other string, i.e. FOX0, FOX1
            // and FOX2 here, falls through to tvDevsFCM.
            return device == ZSharp ? "tvDevsIM" : device == SP2 ? "tvDevsPot" : "tvDevsFCM";
        }

        private static string TempFile(byte[] data)
        {
            // GetTempFileName creates an empty file, which WriteAllBytes then overwrites; callers
            // delete it when done.
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, data);
            return file;
        }

        private static byte[] Random(int length, int seed)
        {
            byte[] data = new byte[length];
            // A fixed seed gives the same bytes on every run, so failures can be reproduced.
            new Random(seed).NextBytes(data);
            return data;
        }

        private static string Utf16(byte[] memory, int offset, int chars)
        {
            // UTF-16 uses two bytes per character, so 12 characters read 24 bytes.
            return Encoding.Unicode.GetString(memory, offset, chars * 2);
        }

        private static int Offset(Type type, string field)
        {
            // Marshalled layout offset, not the managed one, because the tests compare raw bytes
            // produced by marshalling.
            return (int)Marshal.OffsetOf(type, field);
        }

        [Fact]
        public void UsbFirmwareGetsTheSerialAndGoesToTheBootEeprom()
        {
            UsbDescriptor descriptor = new UsbDescriptor();
            descriptor.Init();
            // Marshals the descriptor struct to its raw byte layout through unmanaged memory,
            // freed straight after the copy.
            byte[] block = new byte[Marshal.SizeOf(typeof(UsbDscr))];
            IntPtr ptr = Marshal.AllocHGlobal(block.Length);
            Marshal.StructureToPtr(descriptor.usbdscr, ptr, false);
            Marshal.Copy(ptr, block, 0, block.Length);
            Marshal.FreeHGlobal(ptr);
            // Places the block at 0x8C with 16 spare zero bytes after it; the same 0x8C is where
            // the serial and the 16-bit value at +12 are read back.
            byte[] image = new byte[0x8C + block.Length + 16];
            block.CopyTo(image, 0x8C);
            string file = TempFile(image);

            using (DeviceCentre dc = new DeviceCentre(false, ZSharp))
            {
                dc.Show();
                dc.Select("tvDevsIM");
                // Answers are queued before the handler runs, since the handler is what raises the
                // file dialog and the message box.
                Dialogs.AnswerFile(file);
                Dialogs.AnswerMessage(DialogResult.OK);
                dc.Handle("uSBToolStripMenuItem_Click");
                // The status is polled rather than read once after the call.
                Assert.True(TestPaths.WaitFor(() => dc.Status == "Programming succeeded."));

                byte[] boot = dc.Devices.Memory(Serial(ZSharp), "boot-eeprom.bin");
                // Only the first image.Length bytes are compared, so the boot memory may be larger
                // than the file.
                Assert.Equal(File.ReadAllBytes(file), boot.Take(image.Length));
                // The +2 skips the two bytes in front of the characters. The serial expected is
                // the device's own, so the written image carries the serial of the device it went
                // to.
                int serial = 0x8C + Offset(typeof(UsbDscr), "SerialstringDescriptor") + 2;
                Assert.Equal("ZS1B14060012", Utf16(boot, serial, 12));
                // revision B of a Z# has bcdDevice 0
                Assert.Equal(0, BitConverter.ToUInt16(boot, 0x8C + 12));
            }
            File.Delete(file);
        }

        [Theory]
        [InlineData(ZSharp)]
        [InlineData(FOX0)]
        [InlineData(FOX1)]
        [InlineData(FOX2)]
        public void FpgaFirmwareGoesToTheFpgaEeprom(string device)
        {
            // 1000 random bytes stand in for the firmware file.
            byte[] rbf = Random(1000, 1);
            string file = TempFile(rbf);
            using (DeviceCentre dc = new DeviceCentre(false, device))
            {
                dc.Show();
                dc.Select(Group(device));
                Dialogs.AnswerFile(file);
                dc.Handle("fPGAToolStripMenuItem_Click");
                Assert.True(TestPaths.WaitFor(() => dc.Status == "Update succeeded"));
                Assert.Equal(rbf, dc.Devices.Memory(Serial(device), "fpga-eeprom.bin").Take(1000));
                // The byte just past the file must still read 0xFF, so nothing beyond the file's
                // length was written.
                Assert.Equal(0xFF, dc.Devices.Memory(Serial(device), "fpga-eeprom.bin")[1000]);
            }
            File.Delete(file);
        }

        [Fact]
        public void DspIsErasedAndProgrammedWordByWord()
        {
            // 450 bytes, each expected to become one 16-bit flash word.
            byte[] bin = Random(450, 2);
            string file = TempFile(bin);
            using (DeviceCentre dc = new DeviceCentre(false, FOX2))
            {
                dc.Show();
                dc.Select("tvDevsFCM");
                Dialogs.AnswerFile(file);
                dc.Handle("eraseProgrammToolStripMenuItem_Click");
                Assert.True(TestPaths.WaitFor(() => dc.Status == "Programming succeeded"));
                byte[] flash = dc.Devices.Memory(Serial(FOX2), "dsp-flash.bin");
                // Reads 0x40000 little-endian words, so the flash image must hold at least 0x80000
                // bytes.
                ushort[] words = Enumerable.Range(0, 0x40000).Select(i => BitConverter.ToUInt16(flash, i * 2)).ToArray();
                Assert.Equal(bin.Select(b => (ushort)b), words.Take(450));
                // Every word after the 450 programmed ones must be 0xFFFF, the erased value.
                Assert.All(words.Skip(450), w => Assert.Equal(0xFFFF, w));

                dc.Click("showMemoryToolStripMenuItem");
                // Clicking the memory item is followed by a check of state.ini for flash.config=0.
                Assert.Contains("flash.config=0", File.ReadAllText(dc.Devices.MemoryPath(Serial(FOX2), "state.ini")));
            }
            File.Delete(file);
        }

        [Theory]
        [InlineData(ZSharp, 140)]
        [InlineData(FOX2, 140)]
        [InlineData(SP2, 156)]
        public void SerialNumberIsWrittenOnOkOnly(string device, int offset)
        {
            // The offset argument is where the descriptor block starts in boot memory, 140 for
            // ZSharp and FOX2 and 156 for SP2. 140 equals the 0x8C used in the firmware test.
            using (DeviceCentre dc = new DeviceCentre(false, device))
            {
                dc.Show();
                dc.Select(Group(device));
                string shown = null;
                // The cancel pass records what the form was opened with, which must be the
                // device's current serial.
                Dialogs.Answer<SerialSetForm>(f => { shown = f.SerialNo; f.DialogResult = DialogResult.Cancel; });
                dc.Handle("serialNumberToolStripMenuItem_Click");
                Assert.Equal(Serial(device), shown);
                // After Cancel the boot memory file must not exist at all, i.e. nothing was
                // written.
                Assert.False(File.Exists(dc.Devices.MemoryPath(Serial(device), "boot-eeprom.bin")));

                Dialogs.Answer<SerialSetForm>(f => { f.SerialNo = "NEW123456789"; f.DialogResult = DialogResult.OK; });
                dc.Handle("serialNumberToolStripMenuItem_Click");
                // SP2 has its own descriptor layout, so field offsets come from UsbDscrSP2 for it.
                Type dscr = device == SP2 ? typeof(UsbDscrSP2) : typeof(UsbDscr);
                byte[] boot = dc.Devices.Memory(Serial(device), "boot-eeprom.bin");
                Assert.Equal("NEW123456789", Utf16(boot, offset + Offset(dscr, "SerialstringDescriptor") + 2, 12));
                // The 16-bit value ten bytes into the block must keep equalling device field 1,
                // e.g. 0x20 for ZSharp, so writing the serial leaves it unchanged.
                Assert.Equal(Convert.ToUInt16(device.Split(';')[1], 16), BitConverter.ToUInt16(boot, offset + 10));
                // High-speed bulk endpoints take packets of 512 bytes at most.
                for (int i = 0; i < 6; i++)
                    Assert.True(BitConverter.ToUInt16(boot, offset + Offset(dscr, "HSendpointDescriptor") + i * 7 + 4) <= 512);

                // Detached and attached again, the instrument enumerates with the serial written.
                dc.Devices.List();
                // List with no devices must empty the group before the device is listed again.
                Assert.True(TestPaths.WaitFor(() => dc.Group(Group(device)).Nodes.Count == 0));
                dc.Devices.List(device);
                Assert.True(TestPaths.WaitFor(() => dc.Group(Group(device)).Nodes.Count == 1));
                // The node text puts the serial first, so the new serial is read back from the
                // device.
                Assert.StartsWith("NEW123456789 - ", dc.Group(Group(device)).Nodes[0].Text);
            }
        }

        [Theory]
        [InlineData(FOX2, 140)]
        [InlineData(SP2, 156)]
        public void ConfigurationWritesSerialAndProduct(string device, int offset)
        {
            // The same offsets as the serial test, 140 for FOX2 and 156 for SP2.
            using (DeviceCentre dc = new DeviceCentre(false, device))
            {
                dc.Show();
                dc.Select(Group(device));
                string message = null;
                Dialogs.Answer<CFGForm>(f =>
                {
                    // The form's year must come from the device's serial, e.g. the 14 in
                    // "FOXC14060003".
                    Assert.Equal(14, f.ProducedYear % 100);
                    f.ProductNo = 42;
                    f.ProductVer = "2.1";
                    f.DialogResult = DialogResult.OK;
                });
                // The callback captures the message box text so it can be checked after the
                // handler returns.
                Dialogs.AnswerMessage(DialogResult.OK, m => message = m);
                dc.Handle("configurationToolStripMenuItem_Click");
                Assert.Equal("Turn off the device and restart it.", message);

                Type dscr = device == SP2 ? typeof(UsbDscrSP2) : typeof(UsbDscr);
                byte[] boot = dc.Devices.Memory(Serial(device), "boot-eeprom.bin");
                string prefix = device == SP2 ? "SP2A" : "FOXC";
                // Product number 42 replaces the serial's last digits: "FOXC14060003" becomes
                // "FOXC14060042".
                Assert.Equal(prefix + "14060042", Utf16(boot, offset + Offset(dscr, "SerialstringDescriptor") + 2, 12));
                // The value at +10 must stay the device's own field 1, 0x10 for SP2 and 0x100 for
                // FOX2.
                Assert.Equal(device == SP2 ? 0x10 : 0x100, BitConverter.ToUInt16(boot, offset + 10));
                if (device == SP2)
                    Assert.Equal("SP2   Ver.2.1", Utf16(boot, offset + Offset(dscr, "ProductstringDescriptor") + 2, 13));
            }
        }

        [Fact]
        public void ResetTurnsTheFpgaConfigurationOff()
        {
            using (DeviceCentre dc = new DeviceCentre(false, ZSharp))
            {
                dc.Show();
                dc.Select("tvDevsIM");
                // No dialog is queued, so the reset handler needs no answers; its effect is read
                // from the state file.
                dc.Handle("resetDeviceToolStripMenuItem_Click");
                Assert.Contains("fpga.config=0", File.ReadAllText(dc.Devices.MemoryPath(Serial(ZSharp), "state.ini")));
            }
        }

        [Fact]
        public void Z100NavigatorStartsFromWhereItIsInstalled()
        {
            // Writes the registry data that points the menu at a stub directory; LastVersion
            // selects which version subkey holds InstallDir.
            RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Obritra Lab\\Z100 Navigator");
            key.SetValue("LastVersion", "1.0");
            key.CreateSubKey("1.0").SetValue("InstallDir", Path.Combine(TestPaths.Root, "stubs", "bin") + "/");
            string log = Path.GetTempFileName();
            // STUB_LOG gives the log file path through the environment; the variable is cleared
            // after the form is disposed.
            Environment.SetEnvironmentVariable("STUB_LOG", log);
            using (DeviceCentre dc = new DeviceCentre(false, ZSharp))
            {
                dc.Show();
                dc.Select("tvDevsIM");
                dc.Handle("runZ100NavigatorToolStripMenuItem_Click");
                // A double-click on the device node is the second start path, sent as a
                // left-button double-click.
                dc.Handle("treeViewDevList_NodeMouseDoubleClick", new TreeNodeMouseClickEventArgs(dc.Group("tvDevsIM").Nodes[0], MouseButtons.Left, 2, 0, 0));
                // Exactly two lines are expected, one per start, each holding the executable name.
                Assert.True(TestPaths.WaitFor(() => File.ReadAllLines(log).Length == 2));
                Assert.All(File.ReadAllLines(log), l => Assert.Equal("Z100 Navigator.exe", l.Trim()));

                // Without the navigator installed, the menu starts nothing.
                Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\Obritra Lab\\Z100 Navigator");
                // With the registry key gone, the handler must start nothing, so the line count
                // stays at two.
                dc.Handle("runZ100NavigatorToolStripMenuItem_Click");
                Assert.Equal(2, File.ReadAllLines(log).Length);
            }
            Environment.SetEnvironmentVariable("STUB_LOG", null);
            File.Delete(log);
        }
    }
}
