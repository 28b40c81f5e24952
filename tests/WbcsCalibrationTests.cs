/*
 * Drives the calibration window in WBCS mode against a simulated WC box, a simulated meter and the
 * WPciServer program from the checkout's bin folder. The Bench helper builds the device list, the
 * INI file and the window, answers the message box raised while the window opens, and on disposal
 * marks the server gone, kills it and removes the devices. Tests press toolbar buttons or call
 * menu handlers by reflection, read private fields to check the outcome, and take Start becoming
 * enabled again as the end of a run. Bench values written to bench.ini set the simulated gains and
 * channel states that the run then has to fit or show.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CyUSB;
using MyCyUSB;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The calibration window in WBCS mode, opened on a simulated WC box, with the calibration
    /// server stand-in and the simulated meter.
    /// </summary>
    public class WbcsCalibrationTests
    {
        /// <summary>
        /// Device-list entry for the simulated meter; Bench lists it right after the WC box.
        /// </summary>
        private const string Meter = "VISA;USB0::0x0957::0x0607::MY47000001::INSTR;Agilent Technologies,34410A,MY47000001,2.35";
        // An instrument found before the meter.
        private const string Supply = "VISA;GPIB0::5::INSTR;LAB,DC SUPPLY,0001,1.0";

        private sealed class Bench : IDisposable
        {
            private const string SharedMemory = "/dev/shm/win32-Wbcs Shared Memory";
            /// <summary>
            /// Field initializers run in textual order, so this list file and CYUSB_DEVICES exist
            /// before m_List below enumerates the devices.
            /// </summary>
            public readonly TestDevices Devices = new TestDevices(TestDevices.WC, Meter);
            public readonly CalibrationWindow Window;
            /// <summary>
            /// The WC box is the first entry in the list, so m_List[0] is the box handed to the
            /// window.
            /// </summary>
            private readonly USBDeviceList m_List = new USBDeviceList(CyConst.DEVICES_CYUSB);

            public Bench(string ini = "")
            {
                string server = Path.Combine(TestPaths.Root, "bin", "WPciServer.exe");
                // LoadPreviousFile=0 keeps the window from reopening an earlier file; extra ini
                // lines are appended, so they fall under [WC] unless they start their own section.
                Window = new CalibrationWindow("[WC]\nWPciServerPath=" + server + "\nLoadPreviousFile=0\n" + ini,
                    () => new Calibration(CalibMode.WBCS, m_List[0] as CyUSBDevice));
                // Queued before Show, because the message box shown while the window opens runs
                // its own modal loop and only a timer can close it.
                Dialogs.AnswerMessage(DialogResult.Yes);
                Window.Form.Show();
            }

            public T Get<T>(string name)
            {
                return Window.Get<T>(name);
            }

            /// <summary>
            /// A new calibration file of two channels, exported for the server, all items checked.
            /// </summary>
            public void NewFile()
            {
                // Answers the file-information dialog: two channels, Leave fired so the count is
                // taken, then OK.
                Dialogs.Answer<CalibInfo>(f =>
                {
                    f.Controls.Find("toolStrip1", true).Cast<ToolStrip>().Single().Items["toolStripTextBoxChCnt"].Text = "2";
                    Reflect.Handle(f, "toolStripTextBoxChCnt_Leave");
                    Reflect.Handle(f, "buttonOK_Click");
                    f.DialogResult = DialogResult.OK;
                });
                Window.Handle("FileNewToolStripMenuItem_Click");
                // Queued before the export so the message box that the export raises is closed
                // with No.
                Dialogs.AnswerMessage(DialogResult.No);
                Window.Handle("FileExportCfgFileToolStripMenuItem_Click");
                // Root and each channel are checked so every item takes part in the run.
                Window.Root.Checked = true;
                foreach (TreeNode channel in Window.Root.Nodes)
                    channel.Checked = true;
            }

            public bool Run()
            {
                Get<ToolStripButton>("toolStripButtonStart").PerformClick();
                // Waits up to 120 seconds; false means Start never came back, so the run did not
                // finish.
                return TestPaths.WaitFor(() => Get<ToolStripButton>("toolStripButtonStart").Enabled, 120);
            }

            public void Dispose()
            {
                // This process keeps the server's memory open: mark the server gone in it, as a
                // server that ends does, so that the next window does not take it for live.
                if (File.Exists(SharedMemory))
                {
                    // FileShare.ReadWrite is needed because this process still holds the memory
                    // open.
                    using (FileStream shm = new FileStream(SharedMemory, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
                    {
                        shm.Seek(4, SeekOrigin.Begin);
                        shm.Write(new byte[4], 0, 4);
                    }
                }
                // The server process is read from the window before the window is disposed, then
                // killed if still running, waiting up to 5 s, so the next test starts without it.
                Process server = Get<Process>("m_ServerProcess");
                Window.Dispose();
                if (server != null && !server.HasExited)
                {
                    server.Kill();
                    server.WaitForExit(5000);
                }
                // Last, so the device folder and CYUSB_DEVICES go only after window and server are
                // gone.
                Devices.Dispose();
            }
        }

        [Fact]
        public void OpeningStartsTheServerAndFindsBoxAndMeter()
        {
            using (Bench bench = new Bench())
            {
                Assert.True(bench.Get<bool>("m_bWSConnected"));
                Assert.True(bench.Get<bool>("m_bDVMConnected"));
                // The status label shows the fifth field of the WC device-list entry.
                Assert.Equal("OBRITRA WC", bench.Get<ToolStripStatusLabel>("toolStripStatusLabel").Text);
                // Start stays disabled until a calibration file exists.
                Assert.False(bench.Get<ToolStripButton>("toolStripButtonStart").Enabled);
                bench.NewFile();
                Assert.True(bench.Get<ToolStripButton>("toolStripButtonStart").Enabled);
            }
        }

        [Fact]
        public void CalibrationFitsTheBenchErrorsOfTwoChannels()
        {
            using (Bench bench = new Bench())
            {
                // Written before the run: output gain 1.01, input gain 0.99.
                bench.Devices.Bench("server.out.gain=1.01", "server.in.gain=0.99");
                bench.NewFile();
                Assert.True(bench.Run());

                WCalibData data = bench.Get<WCalibData>("m_WCalibData");
                WCalibItemData v = data.ChannelData[1].m_VItemData[0];
                // The fit corrects each error by its inverse: 1/1.01 ≈ 0.990 to three decimals and
                // 1/0.99 ≈ 1.010 to two.
                Assert.Equal(1 / 1.01, v.ResultInfo.OutGain, 3);
                Assert.Equal(1 / 0.99, v.ResultInfo.InGain, 2);
                Assert.True(v.ResultInfo.OutPass && v.ResultInfo.InPass);
                Assert.Equal(16, bench.Get<DataGridView>("dataGridViewResult").Rows.Count);
                Assert.StartsWith("Calibration - *", bench.Window.Form.Text);
                NationalInstruments.UI.WindowsForms.ScatterGraph graph = bench.Get<NationalInstruments.UI.WindowsForms.ScatterGraph>("CalibGraph");
                Assert.NotEmpty(graph.Plots[0].GetPoints());
                bench.Get<ToolStripButton>("toolStripButtonZoom").PerformClick();
                // The zoom button switches the graph to zoom around a point.
                Assert.Equal(NationalInstruments.UI.WindowsForms.GraphDefaultInteractionMode.ZoomAroundPoint, graph.InteractionModeDefault);

                // the report: a sheet a channel from the template, each range's inspection; a block
                // that fails leaves the blocks copied from it their own colours
                data.ChannelData[0].m_IItemData[0].InspectInfo.TargetSpec = 0;
                string report = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls");
                // The report template is copied into the Report folder that CalibrationWindow
                // created.
                File.Copy(Path.Combine(TestPaths.Root, "MyCyUSB", "Report", "Report-Basic.xlsx"), CalibrationWindow.Folder + "/Report/Report-Basic.xlsx", true);
                Dialogs.AnswerFile(report);
                bench.Window.Handle("reportToolStripMenuItem_Click");
                using (ClosedXML.Excel.XLWorkbook book = new ClosedXML.Excel.XLWorkbook(new MemoryStream(File.ReadAllBytes(report))))
                {
                    ClosedXML.Excel.IXLWorksheet sheet = book.Worksheet("Channel2");
                    // Blocks are 11 rows apart: 2 + 3 × 11 = row 35 holds the fourth block's
                    // header in column 2, and 5 + 3 × 11 = row 38 its verdict in column 7.
                    Assert.Equal("Voltage", sheet.Cell(2 + 3 * 11, 2).GetString());
                    Assert.Equal("Pass", sheet.Cell(5 + 3 * 11, 7).GetString());
                    Assert.Equal(3, book.Worksheets.Count);
                    ClosedXML.Excel.IXLWorksheet first = book.Worksheet("Channel1");
                    Assert.Equal("Fail", first.Cell(5, 7).GetString());
                    Assert.Equal("Pass", first.Cell(5 + 11, 7).GetString());
                    // The failing first block and the passing second block must not share a fill
                    // colour.
                    Assert.NotEqual(first.Cell(5, 7).Style.Fill.BackgroundColor, first.Cell(5 + 11, 7).Style.Fill.BackgroundColor);
                }
                File.Delete(report);

                // a file saved after the run keeps its results
                Dialogs.AnswerFile(CalibrationWindow.Folder + "/run.wc");
                bench.Window.Handle("saveAsToolStripMenuItem_Click");
                WCalibData saved = new WCalibData();
                // A fresh WCalibData loads the saved file, so the gain compared comes only from
                // disk.
                saved.LoadWCalibDataToFile(CalibrationWindow.Folder + "/run.wc");
                Assert.Equal(v.ResultInfo.OutGain, saved.ChannelData[1].m_VItemData[0].ResultInfo.OutGain);
            }
        }

        [Fact]
        public void ASaturatedFitFails()
        {
            using (Bench bench = new Bench())
            {
                // An input gain of 3 must make the input fit fail while the output fit still
                // passes.
                bench.Devices.Bench("server.in.gain=3");
                bench.NewFile();
                Assert.True(bench.Run());
                WCalibItemData v = bench.Get<WCalibData>("m_WCalibData").ChannelData[0].m_VItemData[0];
                Assert.True(v.ResultInfo.OutPass);
                Assert.False(v.ResultInfo.InPass);
            }
        }

        [Fact]
        public void TheInputFitIsJudgedOnTheMeterReadings()
        {
            using (Bench bench = new Bench())
            {
                // Only the output is off, by 0.85, and the input fit must still pass.
                bench.Devices.Bench("server.out.gain=0.85");
                bench.NewFile();
                Assert.True(bench.Run());
                Assert.True(bench.Get<WCalibData>("m_WCalibData").ChannelData[0].m_VItemData[0].ResultInfo.InPass);
            }
        }

        [Fact]
        public void AServerThatNeverAnswersLeavesTheWindowOpenAndTheMenuFindsTheMeterLater()
        {
            using (TestDevices devices = new TestDevices(TestDevices.WC, Supply))
            {
                USBDeviceList list = new USBDeviceList(CyConst.DEVICES_CYUSB);
                // /bin/true ends at once without answering, so the window never connects to a
                // server.
                using (CalibrationWindow window = new CalibrationWindow("[WC]\nWPciServerPath=/bin/true\nLoadPreviousFile=0\n",
                    () => new Calibration(CalibMode.WBCS, list[0] as CyUSBDevice)))
                {
                    Dialogs.AnswerMessage(DialogResult.Yes);
                    window.Form.Show();
                    Assert.False(window.Get<bool>("m_bWSConnected"));
                    // The supply is listed but the meter is not, so no meter is found at opening.
                    Assert.False(window.Get<bool>("m_bDVMConnected"));

                    devices.List(TestDevices.WC, Supply, Meter);
                    // The menu handler searches again and now finds the meter added to the list.
                    window.Handle("agilent34410AToolStripMenuItem_Click");
                    Assert.True(window.Get<bool>("m_bDVMConnected"));
                }
            }
        }

        [Fact]
        public void CheckListsEachBitsError()
        {
            using (Bench bench = new Bench())
            {
                bench.NewFile();
                // Switching to check mode rebuilds the tree, so the channels are checked again
                // below.
                bench.Window.Handle("checkToolStripMenuItem_Click");
                foreach (TreeNode channel in bench.Window.Root.Nodes)
                    channel.Checked = true;
                Assert.True(bench.Run());
                DataGridView check = bench.Get<DataGridView>("dataGridViewCheck");
                // Two channels must give 32 check rows.
                Assert.Equal(32, check.Rows.Count);

                // Back in calibration mode, the channels list their items again.
                bench.Window.Handle("calibrationToolStripMenuItem_Click");
                // Calibration mode lists four items under the first channel again.
                Assert.Equal(4, bench.Window.Root.Nodes[0].Nodes.Count);
            }
        }

        [Fact]
        public void PauseStopsAfterTheStepAndStopReleasesBoxAndServer()
        {
            using (Bench bench = new Bench())
            {
                bench.NewFile();
                bench.Get<ToolStripButton>("toolStripButtonStart").PerformClick();
                // Waits until the run has moved past its first step before pausing.
                Assert.True(TestPaths.WaitFor(() => bench.Get<int>("m_nControlIdx") > 0));
                bench.Get<ToolStripButton>("toolStripButtonPause").PerformClick();
                // Pause lets the current step end, so the test waits for the calibration timer to
                // stop; Start becomes enabled to resume.
                Assert.True(TestPaths.WaitFor(() => !bench.Get<Timer>("timerCalib").Enabled));
                Assert.True(bench.Get<ToolStripButton>("toolStripButtonStart").Enabled);
                bench.Get<ToolStripButton>("toolStripButtonStop").PerformClick();
                Assert.Equal(CalibStatus.Idle, bench.Get<CalibStatus>("m_eCalibStatus"));
                // Stop must leave the box with no channel selected, written as -1 in bench.ini.
                Assert.Contains("wc.channel=-1", File.ReadAllText(bench.Devices.Folder + "/bench.ini"));
            }
        }

        [Fact]
        public void ChannelsTheServerUsesAreGreyedAndUnchecked()
        {
            using (Bench bench = new Bench())
            {
                bench.NewFile();
                // Written while the window is open; the window has to pick up the new status
                // without a restart.
                bench.Devices.Bench("server.status.1=" + (int)TestStatus.Test);
                // Nodes[1] is Channel1, so channel numbers start at 0.
                Assert.True(TestPaths.WaitFor(() => bench.Window.Root.Nodes[1].Text == "Channel1 - Test"));
                Assert.False(bench.Window.Root.Nodes[1].Checked);
                Assert.Equal(System.Drawing.Color.Gray, bench.Window.Root.Nodes[1].ForeColor);
                // The channel the server does not use stays checked.
                Assert.True(bench.Window.Root.Nodes[0].Checked);
            }
        }

        [Fact]
        public void ExportWithTheServerRunningRestartsIt()
        {
            using (Bench bench = new Bench())
            {
                bench.NewFile();
                Process before = bench.Get<Process>("m_ServerProcess");
                // The three answers are queued in the order the export raises them: restart Yes,
                // notice OK, save No.
                Dialogs.AnswerMessage("Do you want to restart WPciServer?", DialogResult.Yes);
                Dialogs.AnswerMessage("is closed, click", DialogResult.OK);
                Dialogs.AnswerMessage("Do you want to save it?", DialogResult.No);
                bench.Window.Handle("FileExportCfgFileToolStripMenuItem_Click");
                // The old server must exit within 5 s and a different, running process take its
                // place.
                Assert.True(before.WaitForExit(5000));
                Process after = bench.Get<Process>("m_ServerProcess");
                Assert.NotSame(before, after);
                Assert.False(after.HasExited);
                // The export ends with the window hidden.
                Assert.False(bench.Window.Form.Visible);
            }
        }
    }
}
