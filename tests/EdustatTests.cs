/*
 * Checks the ED2's jobs in Device Centre: the configuration descriptor written to EEPROM, firmware
 * upgrade with backup and the downgrade prompt, the inspection form's EEPROM and loopback tests,
 * the loopback window and the ED Manager shared-memory link. Most tests open DeviceCentre with the
 * ED2 descriptor, select its node and queue dialog answers. They then call a menu handler and read
 * the simulator's memory files: eeprom.bin, flash.bin, sequence.bin and state.ini. The inspection
 * tests instead wrap the first listed device in an Edustat and drive EdustatInspectionForm
 * directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using CyUSB;
using MyCyUSB;
using MyLibrary;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The ED2's jobs in Device Centre, on a simulated ED2.
    /// </summary>
    public class EdustatTests
    {
        /// <summary>
        /// The device descriptor fields in the semicolon-separated form TestDevices takes, with the
        /// serial as the third field.
        /// </summary>
        private const string ED2 = "0x2393;0x40;ED2B14060007;ED2 Ver. 1.0.0.0;OBRITRA ED2;1";
        private const string Serial = "ED2B14060007";
        /// <summary>
        /// Backup folder derived from the INI path after its backslashes are turned into slashes.
        /// </summary>
        private static readonly string BackupDir = WCalibINIData.INIFile.Replace('\\', '/').Replace("/INI/DEVICE CENTRE.INI", "/Firmwares/ED/Backup");

        /// <summary>
        /// Builds a repeatable firmware image: 0x8018 + length random bytes seeded by major. The
        /// length goes at 0x8000 and four int32 version parts at 0x8008 to 0x8017, major first and
        /// the rest 0. For example, Firmware(2, 1000) is 33792 bytes with version 2.0.0.0.
        /// </summary>
        private static byte[] Firmware(int major, int length)
        {
            byte[] bin = new byte[0x8018 + length];
            new Random(major).NextBytes(bin);
            BitConverter.GetBytes(length).CopyTo(bin, 0x8000);
            for (int i = 0; i < 4; i++)
                BitConverter.GetBytes(i == 0 ? major : 0).CopyTo(bin, 0x8008 + i * 4);
            return bin;
        }

        [Fact]
        public void ConfigurationWritesTheDescriptorAndItsMarker()
        {
            using (DeviceCentre dc = new DeviceCentre(false, ED2))
            {
                dc.Show();
                dc.Select("tvDevsPot");
                Dialogs.Answer<CFGForm>(f =>
                {
                    // The form's fields come from serial ED2B14060007: revision 1, year 2014,
                    // month 6, number 7. Changing the number to 8 should give serial ED2B14060008.
                    Assert.Equal(new[] { 1, 2014, 6, 7 }, new[] { f.Revision, f.ProducedYear, f.ProducedMonth, f.ProductNo });
                    f.ProductNo = 8;
                    f.DialogResult = DialogResult.OK;
                });
                dc.Handle("configurationToolStripMenuItem_Click");

                byte[] eeprom = dc.Devices.Memory(Serial, "eeprom.bin");
                int size = Marshal.SizeOf(typeof(MyEDUsbDscr));
                // The standard USB device descriptor: length 0x12 at byte 0, idProduct at offset
                // 10 and the device release at offset 12.
                Assert.Equal(0x12, eeprom[0]);
                Assert.Equal(0x40, BitConverter.ToUInt16(eeprom, 10));
                Assert.Equal(1, BitConverter.ToUInt16(eeprom, 12));
                // Skips the string descriptor's length and type bytes. The 12 UTF-16 characters
                // take 24 bytes.
                int serial = (int)Marshal.OffsetOf(typeof(MyEDUsbDscr), "stringDescriptorSerial") + 2;
                Assert.Equal("ED2B14060008", Encoding.Unicode.GetString(eeprom, serial, 24));
                // The byte after the descriptor stays 0xFF, and the marker 0xA5 is written at
                // 8000.
                Assert.Equal(0xFF, eeprom[size]);
                Assert.Equal(0xA5, eeprom[8000]);
            }
        }

        [Fact]
        public void NewerFirmwareIsBackedUpThenWritten()
        {
            Directory.CreateDirectory(BackupDir);
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, Firmware(2, 1000));
            using (DeviceCentre dc = new DeviceCentre(false, ED2))
            {
                dc.Show();
                dc.Select("tvDevsPot");
                byte[] before = dc.Devices.Memory(Serial, "flash.bin");
                // One second earlier, to allow for coarse file timestamps; the backup is the
                // single matching file written since then.
                DateTime start = DateTime.Now.AddSeconds(-1);
                string message = null;
                Dialogs.AnswerFile(file);
                Dialogs.AnswerMessage(DialogResult.OK, m => message = m);
                dc.Handle("updateED2FileToolStripMenuItem_Click");

                Assert.StartsWith("Firmware is upgraded successfully.", message);
                // Flash holds the whole image over its full length of 0x8018 + 1000 bytes.
                Assert.Equal(File.ReadAllBytes(file), dc.Devices.Memory(Serial, "flash.bin").Take(0x8018 + 1000));
                string backup = Directory.GetFiles(BackupDir, "ED(Ver. 1.0.0.0-*).backup").Single(f => File.GetLastWriteTime(f) >= start);
                // The backup is the first 0x8018 bytes of the old flash.
                Assert.Equal(before.Take(0x8018), File.ReadAllBytes(backup));
                Assert.Contains("flash.gpnvm=1", File.ReadAllText(dc.Devices.MemoryPath(Serial, "state.ini")));
            }
            File.Delete(file);
        }

        [Fact]
        public void DecliningTheDowngradeLeavesTheDevice()
        {
            string file = Path.GetTempFileName();
            // 0.9.0.0 is older than the device's 1.0.0.0, though its second part is larger.
            byte[] older = Firmware(0, 100);
            // Sets the second version part at 0x800C to 9. Parts are compared from the major one
            // first, so 0 < 1 decides before 9 > 0 is looked at.
            BitConverter.GetBytes(9).CopyTo(older, 0x800C);
            File.WriteAllBytes(file, older);
            using (DeviceCentre dc = new DeviceCentre(false, ED2))
            {
                dc.Show();
                dc.Select("tvDevsPot");
                byte[] before = dc.Devices.Memory(Serial, "flash.bin");
                string question = null;
                Dialogs.AnswerFile(file);
                // Answering No leaves the flash exactly as it was.
                Dialogs.AnswerMessage(DialogResult.No, m => question = m);
                dc.Handle("updateED2FileToolStripMenuItem_Click");
                Assert.Contains("Do you want to downgrade the firmware?", question);
                Assert.Equal(before, dc.Devices.Memory(Serial, "flash.bin"));
            }
            File.Delete(file);
        }

        /// <summary>
        /// Enumerates the simulated bus and wraps its first device. Callers create TestDevices with
        /// the ED2 alone, so list[0] is the ED2.
        /// </summary>
        private static Edustat AttachedED2(TestDevices devices, out USBDeviceList list)
        {
            list = new USBDeviceList(CyConst.DEVICES_CYUSB);
            return new Edustat(list[0] as CyUSBDevice);
        }

        [Fact]
        public void InspectionPassesTheEepromAndLoopbackTestsAndReachesTheSequence()
        {
            using (TestDevices devices = new TestDevices(ED2))
            {
                USBDeviceList list;
                Edustat ed = AttachedED2(devices, out list);
                // A known page at address 0, so the test can check that the EEPROM test puts the
                // memory back.
                new EdustatDriver(ed.USBDevice).EEPROM_PageWrite(0, Enumerable.Range(1, 32).Select(i => (byte)i).ToArray());
                byte[] before = devices.Memory(Serial, "eeprom.bin");
                using (EdustatInspectionForm form = new EdustatInspectionForm(ed))
                {
                    form.Show();
                    TreeView tree = (TreeView)form.Controls.Find("treeViewInspection", true)[0];
                    tree.Nodes["InspectionList"].Nodes["EEPRomTest"].Checked = true;
                    tree.Nodes["InspectionList"].Nodes["USBLBTest"].Checked = true;
                    ToolStripItem start = ((ToolStrip)form.Controls.Find("toolStripInspection", true)[0]).Items["toolStripButtonStart"];
                    start.PerformClick();

                    Assert.Equal("EEPROM Test - Pass", tree.Nodes["InspectionList"].Nodes["EEPRomTest"].Text);
                    // The EEPROM test restores the original contents.
                    Assert.Equal(before, devices.Memory(Serial, "eeprom.bin"));
                    // Start stays off while the loopback test runs.
                    Assert.False(start.Enabled);
                    // Every one of the 500 echoes matched; the wait limit is 120.
                    Assert.True(TestPaths.WaitFor(() => tree.Nodes["InspectionList"].Nodes["USBLBTest"].Text == "USB Loopback Test - True : 500, False : 0", 120));
                    Assert.True(TestPaths.WaitFor(() => start.Enabled));

                    ToolStrip bar = (ToolStrip)form.Controls.Find("toolStripInspection", true)[0];
                    // These two buttons start a sequence: the device reports tech.running=1, and
                    // slot data 0 to 1023 (wrapping at 256) appears at offset 256.
                    bar.Items["toolStripButton1"].PerformClick();
                    bar.Items["toolStripButton2"].PerformClick();
                    Assert.Contains("tech.running=1", File.ReadAllText(devices.MemoryPath(Serial, "state.ini")));
                    Assert.Equal(Enumerable.Range(0, 1024).Select(i => (byte)i), devices.Memory(Serial, "sequence.bin").Skip(256).Take(1024));
                }
            }
        }

        [Fact]
        public void EepromTestThatFailsVerifyRestoresTheMemory()
        {
            using (TestDevices devices = new TestDevices(ED2))
            {
                USBDeviceList list;
                Edustat ed = AttachedED2(devices, out list);
                new EdustatDriver(ed.USBDevice).EEPROM_PageWrite(0, Enumerable.Range(1, 32).Select(i => (byte)i).ToArray());
                byte[] before = devices.Memory(Serial, "eeprom.bin");
                using (EdustatInspectionForm form = new EdustatInspectionForm(ed))
                using (Timer stuck = new Timer { Interval = 10 })
                {
                    form.Show();
                    TreeView tree = (TreeView)form.Controls.Find("treeViewInspection", true)[0];
                    tree.Nodes["InspectionList"].Nodes["EEPRomTest"].Checked = true;
                    // Once the blank check begins, the memory's last byte stays at 0 after erasing.
                    stuck.Tick += delegate
                    {
                        if (tree.Nodes["InspectionList"].Nodes["EEPRomTest"].Text != "EEPROM Test - Verify..")
                            return;
                        stuck.Stop();
                        using (FileStream fs = new FileStream(devices.MemoryPath(Serial, "eeprom.bin"), FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
                        {
                            fs.Seek(8191, SeekOrigin.Begin);
                            fs.WriteByte(0);
                        }
                    };
                    stuck.Start();
                    ((ToolStrip)form.Controls.Find("toolStripInspection", true)[0]).Items["toolStripButtonStart"].PerformClick();
                    // The failed blank check is reported on the node, yet the memory is still
                    // restored to its earlier contents.
                    Assert.Equal("EEPROM Test - Verify..Failed", tree.Nodes["InspectionList"].Nodes["EEPRomTest"].Text);
                    Assert.Equal(before, devices.Memory(Serial, "eeprom.bin"));
                }
            }
        }

        [Fact]
        public void LoopbackTestCountsEqualEchoes()
        {
            using (DeviceCentre dc = new DeviceCentre(false, ED2))
            {
                dc.Show();
                dc.Select("tvDevsPot");
                dc.Handle("loopbackTestToolStripMenuItem_Click");
                FormLoopbackTest form = Application.OpenForms.OfType<FormLoopbackTest>().Single();
                ((NumericUpDown)form.Controls["numericCount"]).Value = 20;
                form.buttonStart_Click(null, EventArgs.Empty);
                Assert.Equal("Equal : 20 / 20", form.labelResult.Text);
                form.Close();
            }
        }

        [Fact]
        public void EDManagerGetsReadingsAndItsSequenceIsApplied()
        {
            string file = Path.GetTempFileName();
            using (DeviceCentre dc = new DeviceCentre(false, ED2))
            using (MessageForm manager = new MessageForm())
            {
                dc.Devices.Bench("voltage=0.75", "current=0.001", "aux=0.5", "temperature=24");
                dc.Show();
                dc.Select("tvDevsPot");
                // SI.exe lies beside MyCyUSB.exe, not beside the test host: its start fails here.
                Assert.ThrowsAny<Exception>(() => dc.Handle("runEDManagerToolStripMenuItem_Click"));
                // MessageForm supplies the window handle that receives the server's replies.
                ShareMemoryEdustat client = new ShareMemoryEdustat(manager.Handle, false, "SI");
                stShareMemoryEdustat readings = new stShareMemoryEdustat();
                // Although the start threw, the shared memory is already serving readings; current
                // appears with its sign inverted, as -0.001.
                Assert.True(TestPaths.WaitFor(() => { client.GetNormalData(ref readings); return readings.Voltage == 0.75; }));
                Assert.Equal(new[] { -0.001, 0.5, 24 }, new[] { readings.Current, readings.AuxVoltage, readings.Temperature });

                FileSequence sequence = new FileSequence(file);
                // Two constant tasks are serialised to the file. Only the file's path is passed
                // through shared memory before the run message is sent.
                sequence.Items.Add(new Task_Constant { ItemIndex = 0, Voltage = "1V", Current = "2mA", Reference = "Zero", Value = 0.5 });
                sequence.Items.Add(new Task_Constant { ItemIndex = 1, Voltage = "10V", Current = "2A", Reference = "Last", Value = -1 });
                using (FileStream fs = new FileStream(file, FileMode.Create))
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(fs, sequence);
                client.SetSeqFileName(file);
                client.SendMessageToServer((int)ShareMemoryMessage.RUN_MM_RUN_SEQ);

                Assert.True(TestPaths.WaitFor(() => manager.Messages.Contains((int)ShareMemoryMessage.RUN_MM_RUN_SEQ_COMPLETED)));
                // The expected task bytes come from StructSequence. Slot 0 sits at offset 256 of
                // sequence.bin and slot 1 at 256 + 1024.
                stSequenceData expected = new StructSequence(sequence).sSequenceData;
                byte[] slots = dc.Devices.Memory(Serial, "sequence.bin");
                Assert.Equal(expected.sTasks[0].taskData, slots.Skip(256).Take(1024));
                Assert.Equal(expected.sTasks[1].taskData, slots.Skip(256 + 1024).Take(1024));
            }
            File.Delete(file);
        }
    }
}
