/*
 * Checks the calibration window in ED mode against a simulated ED2, WC box and meter. EdBench
 * creates the three devices, finds the ED2 by product ID 0x40 and the WC box by 0x140, and opens
 * the window through a factory that builds the ED-mode Calibration. Its State property re-reads
 * the ED2's simulated state.ini, so tests can see which flags the window has set on the device.
 * The tests cover the window's layout, an automatic run over injected gain and offset errors,
 * loading calibration stored in EEPROM, and the manual-cell dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CyUSB;
using MyCyUSB;
using MyLibrary;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The calibration window in ED mode, as Device Centre opens it for an ED2 with a WC box.
    /// </summary>
    public class EdCalibrationTests
    {
        /// <summary>
        /// The meter's resource and identity line, passed to TestDevices as its third device.
        /// </summary>
        private const string Meter = "VISA;USB0::0x0957::0x0607::MY47000001::INSTR;Agilent Technologies,34410A,MY47000001,2.35";

        private sealed class EdBench : IDisposable
        {
            /// <summary>
            /// Field initializers run before the constructor body, so the device list enumerated
            /// there already contains these devices.
            /// </summary>
            public readonly TestDevices Devices = new TestDevices(TestDevices.ED2, TestDevices.WC, Meter);
            public readonly CalibrationWindow Window;
            public readonly Edustat Edustat;

            public EdBench()
            {
                USBDeviceList list = new USBDeviceList(CyConst.DEVICES_CYUSB);
                // First throws if no device with this product ID is present; the WC box is found
                // the same way by 0x140.
                Edustat = new Edustat(list.Cast<USBDevice>().First(d => d.ProductID == 0x40) as CyUSBDevice);
                CyUSBDevice wc = list.Cast<USBDevice>().First(d => d.ProductID == 0x140) as CyUSBDevice;
                // The window receives a factory and builds the ED-mode Calibration itself.
                Window = new CalibrationWindow("", () => new Calibration(CalibMode.ED, wc, Edustat));
                Window.Form.Show();
            }

            public string State
            {
                // Read again on each access, so every call reflects the device's latest state.
                get { return File.ReadAllText(Devices.MemoryPath("ED2A0001", "state.ini")); }
            }

            public void Dispose()
            {
                // The window is disposed first, while the simulated devices still exist.
                Window.Dispose();
                Devices.Dispose();
            }
        }

        [Fact]
        public void OpensInEdLayoutWithCalibrationModeOn()
        {
            using (EdBench bench = new EdBench())
            {
                // Opening the window switches calibration mode on in the device.
                Assert.Contains("calib.enable=1", bench.State);
                Assert.False(bench.Window.Get<ToolStripMenuItem>("FileNewToolStripMenuItem").Available);
                Assert.True(bench.Window.Get<ToolStripMenuItem>("loadFromDeviceToolStripMenuItem").Available);
                // The check tab is missing in ED mode.
                Assert.Null(bench.Window.Get<TabControl>("tabControl1").TabPages["tabPageCheck"]);
                Assert.Equal(new[] { "NodeControl", "NodeExtOut", "NodeTempIn", "NodeMeasure", "NodeAuxIn" }, bench.Window.Root.Nodes.Cast<TreeNode>().Select(n => n.Name));
                // The control node holds 9 items.
                Assert.Equal(9, bench.Window.Root.Nodes["NodeControl"].Nodes.Count);

                bench.Window.Form.Close();
                // Closing the window switches calibration mode off again.
                Assert.Contains("calib.enable=0", bench.State);
            }
        }

        [Fact]
        public void WithoutAWCBoxTheMenuOpensNothing()
        {
            using (DeviceCentre dc = new DeviceCentre(false, TestDevices.ED2))
            {
                dc.Show();
                // The ED2 alone is selected. With no WC box attached, the handler opens no
                // Calibration form.
                dc.Select("tvDevsPot");
                dc.Handle("calibrationToolStripMenuItem_Click");
                Assert.Empty(Application.OpenForms.OfType<Calibration>());
            }
        }

        [Fact]
        public void CalibrationFitsTheED2sErrors()
        {
            using (EdBench bench = new EdBench())
            {
                // Injected errors: output gain 1.002 with offset 0.003, input gain 0.998 and aux
                // gain 0.995.
                bench.Devices.Bench("ed2.out.gain=1.002", "ed2.out.offset=0.003", "ed2.in.gain=0.998", "ed2.aux.gain=0.995");
                bench.Window.Get<ToolStripButton>("toolStripButtonStart").PerformClick();
                // Start becomes enabled again when the run ends; the wait limit is 120.
                Assert.True(TestPaths.WaitFor(() => bench.Window.Get<ToolStripButton>("toolStripButtonStart").Enabled, 120));

                EdustatCalibData data = bench.Window.Get<EdustatCalibData>("m_EdustatCalibData");
                UnitCalibInfo v0 = data.ControlVItemData[0].ResultData.ResultData;
                // The fitted correction inverts the error: gain 1/1.002 ≈ 0.998004, offset
                // -0.003/1.002 ≈ -0.002994.
                Assert.Equal(1 / 1.002, v0.dGain, 6);
                Assert.Equal(-0.003 / 1.002, v0.dOffset, 6);
                UnitCalibInfo i3 = data.ControlIItemData[3].ResultData.ResultData;
                Assert.Equal(1 / 1.002, i3.dGain, 6);
                UnitCalibInfo m = data.MeasureVItemData[1, 0].ResultData.ResultData;
                Assert.Equal(1 / 0.998, m.dGain, 6);
                Assert.Equal(1 / 0.998, data.MeasureIItemData[3, 0].ResultData.ResultData.dGain, 6);
                Assert.Equal(1 / 0.995, data.AuxInItemData.ResultData.ResultData.dGain, 6);
                // After correction, the residual error at each reported point is below 1e-6.
                Assert.All(data.ControlVItemData[0].ReportData.Error, e => Assert.True(Math.Abs(e) < 1e-6));
                Assert.NotEmpty(bench.Window.Get<NationalInstruments.UI.WindowsForms.ScatterGraph>("CalibGraph").Plots[0].GetPoints());
            }
        }

        [Fact]
        public void LoadFromDeviceListsTheStoredCalibration()
        {
            using (EdBench bench = new EdBench())
            {
                string message = null;
                Dialogs.AnswerMessage(DialogResult.OK, m => message = m);
                bench.Window.Handle("loadFromDeviceToolStripMenuItem_Click");
                // A blank EEPROM gives this message instead of a listing.
                Assert.Equal("There is no calibration information in the device.", message);

                EDCalibInfo info = bench.Edustat.CalibInfo;
                info.CtrlV[1].dGain = 1.25;
                info.MeasI[6].sUnitCalibInfoArr[1].dOffset = -0.5;
                // The calibration struct is serialised with two changed values: CtrlV[1] gain 1.25
                // and one MeasI offset of -0.5.
                byte[] bytes = new byte[Marshal.SizeOf(info)];
                new MyLib().StructureToByteArray(info, bytes);
                EdustatDriver driver = new EdustatDriver(bench.Edustat.USBDevice);
                // Written in 32-byte pages from 0x500; Take returns a shorter final chunk when the
                // length is not a multiple of 32.
                for (int i = 0; i < bytes.Length; i += 32)
                    driver.EEPROM_PageWrite(0x500 + i, bytes.Skip(i).Take(32).ToArray());
                // After this byte at 8001 is also written, the load lists data instead of the
                // no-calibration message.
                driver.EEPROM_ByteWrite(8001, 0x6B);

                bench.Window.Handle("loadFromDeviceToolStripMenuItem_Click");
                DataGridView result = bench.Window.Get<DataGridView>("dataGridViewResult");
                // The result grid shows 30 rows, with values printed to six decimals, so
                // CtrlV[1]'s gain appears as "1.250000".
                Assert.Equal(30, result.Rows.Count);
                Assert.Equal("1.250000", result.Rows[1].Cells[2].Value);
                Assert.Contains("-0.500000", result.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[3].Value)));
            }
        }

        [Fact]
        public void ManualCalibrationSetsAndReadsTheED2ThenRestoresIt()
        {
            using (EdBench bench = new EdBench())
            {
                TreeNode item = bench.Window.Root.Nodes["NodeControl"].Nodes["CVItem1"];
                string read = null;
                // Runs when the ManuCalibForm opens. While it is open, the device reports
                // calib.cell=1; the form sets 0.5, reads it back, then closes with OK.
                Dialogs.Answer<ManuCalibForm>(f =>
                {
                    Assert.Contains("calib.cell=1", bench.State);
                    f.Controls["textBoxValue"].Text = "0.5";
                    f.buttonSet_Click(null, EventArgs.Empty);
                    f.buttonRead_Click(null, EventArgs.Empty);
                    read = f.labelRead.Text;
                    f.DialogResult = DialogResult.OK;
                });
                // A double-click, with a click count of 2, on the first control-voltage item opens
                // the manual dialog.
                bench.Window.Handle("treeViewCalibList_NodeMouseDoubleClick", new TreeNodeMouseClickEventArgs(item, MouseButtons.Left, 2, 0, 0));
                Assert.StartsWith("V 0.500000", read);
                // After the dialog closes, the cell is off, the set value is back to 0 and the WC
                // channel is released to -1.
                Assert.Contains("calib.cell=0", bench.State);
                Assert.Contains("calib.value=0", bench.State);
                Assert.Contains("wc.channel=-1", File.ReadAllText(bench.Devices.Folder + "/bench.ini"));
            }
        }
    }
}
