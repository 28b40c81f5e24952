/*
 * Tests of the calibration window's file jobs with no device attached. Each test builds a
 * CalibrationWindow from INI text, shows its form, registers answers for the dialogs and message
 * boxes a menu handler will open, and only then runs that handler by name, because the dialog
 * opens inside the handler. The checks read the title bar, the channel tree, grids and the
 * WCalibData object, and files written under CalibrationWindow.Folder. Private fields and handlers
 * are reached through reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MyCyUSB;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The calibration window's file jobs, with no device, as the main menu opens it.
    /// </summary>
    public class CalibrationFileTests
    {
        /// <summary>
        /// Types the channel count into the CalibInfo dialog's count box, runs its Leave handler so
        /// the count is taken, then its OK handler, and closes with OK; the answer is registered
        /// before FileNew runs because the dialog opens from within that handler.
        /// </summary>
        private static void New(CalibrationWindow w, int channels)
        {
            Dialogs.Answer<CalibInfo>(f =>
            {
                ToolStripItem count = f.Controls.Find("toolStrip1", true).Cast<ToolStrip>().Single().Items["toolStripTextBoxChCnt"];
                count.Text = channels.ToString();
                Reflect.Handle(f, "toolStripTextBoxChCnt_Leave");
                Reflect.Handle(f, "buttonOK_Click");
                f.DialogResult = DialogResult.OK;
            });
            w.Handle("FileNewToolStripMenuItem_Click");
        }

        /// <summary>
        /// The file dialog's answer is set first; save-as then writes the open data to that name.
        /// </summary>
        private static void SaveAs(CalibrationWindow w, string file)
        {
            Dialogs.AnswerFile(file);
            w.Handle("saveAsToolStripMenuItem_Click");
        }

        [Fact]
        public void NewBuildsTheTreeAndTheLists()
        {
            using (CalibrationWindow w = new CalibrationWindow(""))
            {
                w.Form.Show();
                New(w, 2);
                // A new file is untitled and unsaved, so the title carries the asterisk before the
                // name.
                Assert.Equal("Calibration - *Untitled.wc", w.Form.Text);
                Assert.Equal(2, w.Root.Nodes.Count);
                // three current ranges and one voltage range a channel
                Assert.Equal(4, w.Root.Nodes[0].Nodes.Count);
                // Two channels with four items each give eight result rows, one per item.
                Assert.Equal(8, w.Get<DataGridView>("dataGridViewResult").Rows.Count);
                Assert.True(w.Get<ToolStripMenuItem>("saveToolStripMenuItem").Enabled);
            }
        }

        [Fact]
        public void CalibInfoMovesCopiesPastesAndFormatsCells()
        {
            // CalibInfo is tested on its own here, on fresh data with three channels, so there are
            // tabs 0 to 2.
            WCalibData data = new WCalibData();
            data.InitCalibData();
            data.ChannelCount = 3;
            using (CalibInfo info = new CalibInfo(data))
            {
                info.Show();
                ToolStrip bar = info.Controls.Find("toolStrip1", true).Cast<ToolStrip>().Single();
                TabControl tabs = info.Controls.Find("tabControl", true).Cast<TabControl>().Single();
                Func<int, DataGridView> grid = ch => (DataGridView)tabs.TabPages[ch].Controls["chinfo"].Controls["dataGridViewCalibInfo"];

                // Three presses of the next button end on tab 2: with three tabs the third press
                // does not move past the last one.
                Reflect.Handle(info, "toolStripButton2_Click");
                Reflect.Handle(info, "toolStripButton2_Click");
                Reflect.Handle(info, "toolStripButton2_Click");
                Assert.Equal(2, tabs.SelectedIndex);
                // The previous button steps back one tab, and the current-channel box follows;
                // setting SelectedIndex directly updates the box too.
                Reflect.Handle(info, "toolStripButton1_Click");
                Assert.Equal("1", bar.Items["toolStripTextBoxCurrCh"].Text);
                tabs.SelectedIndex = 0;
                Assert.Equal("0", bar.Items["toolStripTextBoxCurrCh"].Text);

                // editing shows the raw number, then the formatted one
                Action<DataGridView> endEdit = g => info.GetType().GetMethod("dgv_CellEndEdit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(info, new object[] { g, null });
                DataGridView g0 = grid(0);
                g0.CurrentCell = g0.Rows[0].Cells[2];
                // Beginning an edit swaps the cell's formatted text for the stored number, 0.0001
                // here; ending it formats the typed 0.002 back as 2.0000mA.
                info.GetType().GetMethod("dgv_CellBeginEdit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(info, new object[] { g0, null });
                Assert.Equal(0.0001, g0.CurrentCell.Value);
                g0.CurrentCell.Value = "0.002";
                endEdit(g0);
                Assert.Equal("2.0000mA", g0.CurrentCell.Value);

                // Copy takes the selected channel's grid; paste writes it into the tab that is now
                // selected, channel 1.
                Reflect.Handle(info, "copyToolStripMenuItem_Click");
                tabs.SelectedIndex = 1;
                Reflect.Handle(info, "pasteToolStripMenuItem_ButtonClick");
                Assert.Equal("2.0000mA", grid(1).Rows[0].Cells[2].Value);
                // Paste range with Start and End both 2 copies into channel 2 only.
                Dialogs.Answer<Paste_Range>(f => { f.Start = 2; f.End = 2; f.DialogResult = DialogResult.OK; });
                Reflect.Handle(info, "pasteRangeToolStripMenuItem1_Click");
                Assert.Equal("2.0000mA", grid(2).Rows[0].Cells[2].Value);
                // A pasted channel edited afterwards leaves the source as it was.
                DataGridView g1 = grid(1);
                // Channel 1 is changed to 0.003 after the paste; the final check expects 0.002 for
                // channels 0 and 2, so a paste copies values and does not share them with the
                // source.
                g1.CurrentCell = g1.Rows[0].Cells[2];
                g1.CurrentCell.Value = "0.003";
                endEdit(g1);

                // The voltage-in item adds a fifth row to channel 0's grid and, once OK writes
                // back, sets AuxVoltage.
                Reflect.Handle(info, "voltageInToolStripMenuItem_Click");
                Assert.Equal(5, grid(0).Rows.Count);
                // OK writes the grids into the WCalibData passed in; the check reads each
                // channel's first current item's InputMaxValue.
                Reflect.Handle(info, "buttonOK_Click");
                Assert.Equal(new[] { 0.002, 0.003, 0.002 }, data.ChannelData.Take(3).Select(c => c.m_IItemData[0].InputMaxValue));
                Assert.True(data.AuxVoltage);
            }
        }

        [Fact]
        public void SaveAsThenSaveAndThePreviousFileOpensNextTime()
        {
            // The INI asks for the previous file to be loaded, so saving must also record the file
            // name in the INI, which a fresh WCalibINIData reads back.
            string file = CalibrationWindow.Folder + "/first.wc";
            using (CalibrationWindow w = new CalibrationWindow("[WC]\nLoadPreviousFile=1\n"))
            {
                w.Form.Show();
                New(w, 2);
                SaveAs(w, file);
                Assert.Equal("Calibration - first.wc", w.Form.Text);
                // The file starts with the "Ver 3.0" version string, read back as BinaryReader's
                // length-prefixed string.
                Assert.Equal("Ver 3.0", new BinaryReader(new MemoryStream(File.ReadAllBytes(file))).ReadString());
                Assert.Equal(file, new WCalibINIData().PreviousFileName);

                // The file is deleted and the memo changed, and the status is forced to
                // opened-but-not-saved, so Save must write to the same name without any file
                // dialog; the file reappearing shows it did.
                File.Delete(file);
                w.Get<WCalibData>("m_WCalibData").Memo = "changed";
                typeof(Calibration).GetField("m_FileOpenStatus", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(w.Form, FileOpenStatus.OpenedNNotSaved);
                w.Handle("saveToolStripMenuItem_Click");
                Assert.True(File.Exists(file));
                Assert.Equal("Calibration - first.wc", w.Form.Text);
            }
            using (TestDevices devices = new TestDevices(TestDevices.WC))
            {
                CyUSB.USBDeviceList list = new CyUSB.USBDeviceList(CyUSB.CyConst.DEVICES_CYUSB);
                string opened = null;
                // A second window, built around a Calibration with the simulated WC device, is
                // given the saved name as its previous file; showing the form opens that file on
                // its own.
                using (CalibrationWindow w = new CalibrationWindow("[WC]\nLoadPreviousFile=1\nPreviousFileName=" + file + "\n",
                    () => new Calibration(CalibMode.WBCS, list[0] as CyUSB.CyUSBDevice), false))
                {
                    Dialogs.Answer<CalibInfo>(f => { opened = f.Text + ":" + f.CalibData.Memo; f.DialogResult = DialogResult.OK; });
                    Dialogs.AnswerMessage(DialogResult.No);
                    w.Form.Show();
                    // The CalibInfo dialog opened with the title "Open" and the memo "changed", so
                    // the file holds what Save wrote, not the first save-as.
                    Assert.Equal("Open:changed", opened);
                    Assert.Equal("Calibration - first.wc", w.Form.Text);
                }
            }
        }

        [Fact]
        public void OpenListsTheFolderAndLoadsTheChosenFile()
        {
            using (CalibrationWindow w = new CalibrationWindow(""))
            {
                w.Form.Show();
                New(w, 3);
                w.Get<WCalibData>("m_WCalibData").Memo = "bench A";
                SaveAs(w, CalibrationWindow.Folder + "/a.wc");

                // The file list dialog shows the folder's files; its first row is read out,
                // chosen, and confirmed with its own OK handler.
                string[] row = null;
                Dialogs.Answer<FileListForm>(f =>
                {
                    DataGridView list = f.Controls.OfType<DataGridView>().Single();
                    row = list.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)).ToArray();
                    list.CurrentCell = list.Rows[0].Cells[0];
                    Reflect.Handle(f, "buttonOK_Click");
                    f.DialogResult = DialogResult.OK;
                });
                Dialogs.Answer<CalibInfo>(f => f.DialogResult = DialogResult.OK);
                w.Handle("FileOpenToolStripMenuItem_Click");
                Assert.Equal("a.wc", row[0]);
                // One of the row's cells holds the memo set before saving.
                Assert.Contains("bench A", row);
                // After opening, the title shows the file name with the asterisk, and the tree has
                // the file's three channels.
                Assert.Equal("Calibration - *a.wc", w.Form.Text);
                Assert.Equal(3, w.Root.Nodes.Count);
            }
        }

        [Fact]
        public void OlderFileVersionsAreRead()
        {
            // Files in the older formats are written by hand with BinaryWriter, field by field, so
            // the loader is checked against exact byte layouts.
            string v1 = Path.GetTempFileName(), v2 = Path.GetTempFileName();
            using (BinaryWriter b = new BinaryWriter(File.Create(v1)))
            {
                b.Write("Ver 1.0"); foreach (string s in new[] { "1", "0", "1", "0", "old one" }) b.Write(s);
                foreach (int n in new[] { 1, 1, 0, 0, 1, 1, 250 }) b.Write(n);
                b.Write(false); b.Write(false);
                foreach (double d in new[] { 5.0, -5, 5, -5, 0.1, 1.01, 0.02, 1 }) b.Write(d);
                b.Write(true);
                foreach (double d in new[] { 0.99, -0.01, 1 }) b.Write(d);
                b.Write(true);
                b.Write((ushort)100); b.Write((ushort)0); b.Write(1.0); b.Write(1.1); b.Write(1.2);
                b.Write(0.001); b.Write(2.0); b.Write(2.1); b.Write(2.2);
            }
            using (BinaryWriter b = new BinaryWriter(File.Create(v2)))
            {
                b.Write("Ver 2.0"); foreach (string s in new[] { "2", "0", "0", "0", "second" }) b.Write(s);
                foreach (int n in new[] { 2, 0, 0 }) b.Write(n);
                b.Write(false); b.Write(false);
                foreach (int n in new[] { 100, 1, 1 }) b.Write(n);
            }
            WCalibData data = new WCalibData();
            data.InitCalibData();
            // The checks pin where older fields land: the memo, the first voltage item's input
            // maximum (5.5 to nine decimal places), its input gain and its first read value.
            Assert.True(data.LoadWCalibDataToFile(v1));
            Assert.Equal("old one", data.Memo);
            WCalibItemData item = data.ChannelData[0].m_VItemData[0];
            Assert.Equal(5.5, item.InputMaxValue, 9);
            Assert.Equal(1.01, item.ResultInfo.InGain);
            Assert.Equal(2.1, item.InspectInfo.ReadValues[0]);
            data = new WCalibData();
            data.InitCalibData();
            Assert.True(data.LoadWCalibDataToFile(v2));
            // The version 2 file gives its memo, channel count and scan time.
            Assert.Equal(new object[] { "second", 2, 100 }, new object[] { data.Memo, data.ChannelCount, data.ScanTime });
            File.Delete(v1);
            File.Delete(v2);
        }

        [Fact]
        public void UnsavedChangesAskAndCancelKeepsTheData()
        {
            using (CalibrationWindow w = new CalibrationWindow(""))
            {
                w.Form.Show();
                New(w, 2);
                WCalibData before = w.Get<WCalibData>("m_WCalibData");
                string asked = null;
                // With unsaved data, New asks first with the strFileNotSaved text; Cancel leaves
                // the very same data object in place.
                Dialogs.AnswerMessage(DialogResult.Cancel, m => asked = m);
                w.Handle("FileNewToolStripMenuItem_Click");
                Assert.Equal(new MyCyUSB.Properties.Settings().strFileNotSaved, asked);
                Assert.Same(before, w.Get<WCalibData>("m_WCalibData"));

                // Not saved, then Cancel in the new or imported file's dialog: the open data stays.
                Dialogs.AnswerMessage(DialogResult.No);
                Dialogs.Answer<CalibInfo>(f => f.DialogResult = DialogResult.Cancel);
                w.Handle("FileNewToolStripMenuItem_Click");
                Assert.Same(before, w.Get<WCalibData>("m_WCalibData"));
                // Export writes WPciServer.cfg into the folder so the import below has a file to
                // read; cancelling the imported file's dialog keeps the open data as well.
                w.Handle("FileExportCfgFileToolStripMenuItem_Click");
                Dialogs.AnswerMessage(DialogResult.No);
                Dialogs.AnswerFile(CalibrationWindow.Folder + "/WPciServer.cfg");
                Dialogs.Answer<CalibInfo>(f => f.DialogResult = DialogResult.Cancel);
                w.Handle("importToolStripMenuItem_Click");
                Assert.Same(before, w.Get<WCalibData>("m_WCalibData"));

                // Closing with unsaved data asks again, and Cancel keeps the form open.
                Dialogs.AnswerMessage(DialogResult.Cancel);
                w.Form.Close();
                Assert.True(w.Form.Visible);
            }
        }

        [Fact]
        public void CfgExportAndImportKeepGainsAndOffsets()
        {
            string cfg = CalibrationWindow.Folder + "/WPciServer.cfg";
            using (CalibrationWindow w = new CalibrationWindow(""))
            {
                w.Form.Show();
                New(w, 2);
                WCalibItemData item = w.Get<WCalibData>("m_WCalibData").ChannelData[1].m_IItemData[1];
                item.ResultInfo.InGain = 1.5;
                item.ResultInfo.OutOffset = -0.25;
                w.Handle("FileExportCfgFileToolStripMenuItem_Click");
                // The exported file's length is fixed; the check guards its layout.
                Assert.Equal(123404, new FileInfo(cfg).Length);

                // Marking the data as saved lets the import run with no save question, so only the
                // file dialog and CalibInfo need answers.
                typeof(Calibration).GetField("m_FileOpenStatus", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(w.Form, FileOpenStatus.OpenedNSaved);
                Dialogs.AnswerFile(cfg);
                Dialogs.Answer<CalibInfo>(f => f.DialogResult = DialogResult.OK);
                w.Handle("importToolStripMenuItem_Click");
                WCalibItemData imported = w.Get<WCalibData>("m_WCalibData").ChannelData[1].m_IItemData[1];
                // Import builds new data objects, yet the gain and offset set before export come
                // back unchanged; the imported data is untitled and unsaved.
                Assert.NotSame(item, imported);
                Assert.Equal(1.5, imported.ResultInfo.InGain);
                Assert.Equal(-0.25, imported.ResultInfo.OutOffset);
                Assert.Equal("Calibration - *Untitled.wc", w.Form.Text);
            }
        }

        [Fact]
        public void OptionsAreSavedInTheIni()
        {
            using (CalibrationWindow w = new CalibrationWindow(""))
            {
                w.Form.Show();
                // The options dialog's answer sets three controls; after OK a fresh WCalibINIData
                // must read them back from the INI.
                Dialogs.Answer<WCalibOptionForm>(f =>
                {
                    ((CheckBox)f.Controls["checkBoxLoadPrevious"]).Checked = true;
                    f.Controls["textBoxServerPath"].Text = "/opt/WPciServer";
                    ((CheckBox)f.Controls["checkBoxServerStatus"]).Checked = false;
                    f.DialogResult = DialogResult.OK;
                });
                w.Handle("configToolStripMenuItem_Click");
                WCalibINIData ini = new WCalibINIData();
                Assert.True(ini.LoadPreviousFile);
                Assert.Equal("/opt/WPciServer", ini.WPciServerPath);
                Assert.False(ini.DisplayServerStatus);
            }
        }

        [Fact]
        public void DoubleClickedItemShowsItsCalibrationValues()
        {
            using (CalibrationWindow w = new CalibrationWindow(""))
            {
                w.Form.Show();
                New(w, 2);
                TreeView tree = w.Get<TreeView>("treeViewCalibList");
                // Channel index 1's fourth item is the voltage range; its display name counts
                // channels from 1, hence CH2.
                tree.SelectedNode = w.Root.Nodes[1].Nodes[3];
                WCalibItemData item = (WCalibItemData)tree.SelectedNode.Tag;
                item.ResultInfo.OutGain = 1.25;
                string shown = null;
                Dialogs.Answer<ManualCalibForm>(f => { shown = f.Text + "\n" + string.Join("\n", f.listBoxValues.Items.Cast<object>()); f.DialogResult = DialogResult.OK; });
                // The handler is invoked with null event arguments; it works from the tree's
                // selected node, whose Tag is the item shown in ManualCalibForm.
                typeof(Calibration).GetMethod("treeViewCalibList_MouseDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(w.Form, new object[] { tree, null });
                Assert.Contains("CH2 Voltage", shown);
                Assert.Contains("Out gain 1.25", shown);
            }
        }
    }
}
