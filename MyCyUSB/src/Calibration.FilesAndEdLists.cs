/*
 * Handles the calibration form's file menu, options dialog and manual calibration, and builds its
 * result grid and calibration tree for the ED device. Exporting writes the current m_WCalibData to
 * m_strCFGFile and can restart the server process. Importing builds a new data object that
 * replaces m_WCalibData only when the CalibInfo dialog is confirmed. For ED, the EEPROM block is
 * unpacked into m_Edustat.CalibInfo and shown by UpdateResultListED. UpdateCalibrationListED
 * stores EdustatCalibItemData in the tree's node Tags, and the node double-click handler reads
 * them back, so the tree must be built first.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using MyLibrary;
using MyCyUSB.Properties;

namespace MyCyUSB
{
    public partial class Calibration : Form
    {
        /// <summary>
        /// Exports the open calibration data to m_strCFGFile. The restart offer appears only while
        /// m_bWSConnected is set; when disconnected, the export is the whole action.
        /// </summary>
        private void FileExportCfgFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // With no data object open there is nothing to export, so the user is warned and
            // nothing is written.
            if (m_WCalibData == null)
            {
                MessageBox.Show("Calibration file is not opened", "Error", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                return;
            }

            m_WCalibData.ExportCFGFile(m_strCFGFile);

            // m_bWSConnected == true 일 때만 표시하자

            if (m_bWSConnected)
            {
                if (MessageBox.Show("The file will be applied when the WPciSever is restared. Do you want to restart WPciServer?", 
                    "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // A process handle exists only when this form started the server. In that case
                    // the links are torn down in order (DCS, calibration link, server connection)
                    // before the process is killed, and the connected flag, menu check and status
                    // timer are reset to match. Without a handle the server can only be asked to
                    // exit through wServerIf.
                    if (m_ServerProcess != null)
                    {
                        wServerIf.DisableDcs();
                        wServerIf.DisConnectCalib();
                        wServerIf.DisconnectServer();

                        m_bWSConnected = false;
                        m_ServerProcess.Kill();
                        m_ServerProcess = null;

                        wPciServerToolStripMenuItem.Checked = m_bWSConnected;
                        timerStatus.Enabled = m_bWSConnected && m_INIData.DisplayServerStatus;

                        EnableCalibration();
                    }
                    else
                    {
                        wServerIf.ExitServer();
                    }
                    // Waits for the user to confirm the old server is gone before starting a new
                    // one from WPciServerPath. The box has only an OK button, so the restart
                    // follows whenever it returns OK.
                    if (MessageBox.Show("If completely the WPciServer is closed, click \"OK\"",
                        "Information", MessageBoxButtons.OK, MessageBoxIcon.Information) == DialogResult.OK)
                    {
                        try
                        {
                            // Process.Start raises Win32Exception when the path cannot be started;
                            // the form then stays open. When the start succeeds, the form closes.
                            m_ServerProcess = Process.Start(m_INIData.WPciServerPath);
                        }
                        catch (System.ComponentModel.Win32Exception)
                        {
                            MessageBox.Show("Cannot open the \"" + m_INIData.WPciServerPath + "\"", "Warning", MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                            return;
                        }
                        this.Close();
                    }
                }
            }
        }

        private void Calibration_FormClosed(object sender, FormClosedEventArgs e)
        {

        }

        /// <summary>
        /// Opens ManualCalibForm only when the selected node is a direct child of one of Node0's
        /// direct children, because Nodes.Contains looks only one level down. The node's Tag is
        /// passed on as WCalibItemData; any other Tag type arrives as null.
        /// </summary>
        private void treeViewCalibList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double Click 하면 [수동 조정] 폼 띄우기
            TreeView calibList = sender as TreeView;

            for (int ItemForIdx = 0; ItemForIdx < calibList.Nodes["Node0"].Nodes.Count; ItemForIdx++)
            {
                if (calibList.Nodes["Node0"].Nodes[ItemForIdx].Nodes.Contains(calibList.SelectedNode))
                {
                    WCalibItemData itemData = calibList.SelectedNode.Tag as WCalibItemData;
                    ManualCalibForm mc = new ManualCalibForm();
                    mc.ItemData = itemData;
                    mc.ShowDialog();
                }
            }
        }
        /// <summary>
        /// When FileSaveCheckV2 returns false, the import stops before any dialog opens.
        /// </summary>
        private void importToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (FileSaveCheckV2() == false)
            {
                return;
            }

            openFileDialog.Title = "Import CFG File";
            openFileDialog.FileName = "";
            // The cfg filter is listed first, so the dialog opens showing only .cfg files.
            openFileDialog.Filter = "cfg files (*.cfg)|*.cfg|All files (*.*)|*.*";

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // A new data object is built aside and its Saved handler attached before it is
                // initialised and filled from the chosen file.
                WCalibData calibData = new WCalibData();
                calibData.Saved += new EventHandler(WCalibData_Saved);
                calibData.InitCalibData();
                calibData.ImportCFGFile(openFileDialog.FileName);

                // The imported data is committed only on OK. Cancel drops calibData, and the
                // previous m_WCalibData stays in place.
                CalibInfo dlg = new CalibInfo(calibData);
                dlg.Text = "Import";
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    m_WCalibData = dlg.CalibData; 
                    // The inspect-flag array is resized to the new data's InspectPoint count, so
                    // every point starts unchecked (false).
                    m_bInspectOk = new bool[m_WCalibData.InspectPoint];
                    this.Text = "Calibration - *Untitled.wc";
                    m_FileOpenStatus = FileOpenStatus.OpenedNNotSavedUtitled;
                    reportToolStripMenuItem.Enabled = true;
                    saveToolStripMenuItem.Enabled = true;
                    saveAsToolStripMenuItem.Enabled = true;

                    // Only the list for the checked view (calibration or check) is rebuilt; the
                    // result and report lists are rebuilt either way.
                    if (calibrationToolStripMenuItem.Checked == true)
                    {
                        UpdateCalibrationListV2();
                    }
                    else if (checkToolStripMenuItem.Checked == true)
                    {
                        UpdateCheckListV2();
                    }
                    UpdateResultListV2();
                    UpdateReportListV2();

                    EnableCalibration();
                }
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Configures the device for the double-clicked item, shows ManuCalibForm modally, then
        /// returns the device to its idle settings. Group nodes such as Control, Measure and the
        /// filter nodes carry no EdustatCalibItemData Tag, so they return here without touching the
        /// device.
        /// </summary>
        private void treeViewCalibList_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            EdustatCalibItemData edItemData = e.Node.Tag as EdustatCalibItemData;
            if (edItemData == null) return;

            ManuCalibForm mcForm = new ManuCalibForm(edItemData, m_Edustat);
			
            switch (edItemData.ItemType)
            {
                // CONTROL items run on channel 0. POT uses Voltage mode and GAL uses Current mode.
                // Channel and mode are changed only when they differ from the current ones.
                // Registers are then set from the item's mode, range and filter, the control value
                // is zeroed, and the cell is enabled.
                case EdustatCalibItemData.CalibItemType.CONTROL:
                    // POT 인지 GAL 인지에 대해 검사가 선행됨

                    if (calibCtrl.CurrentChannel != 0)
                    {
                        calibCtrl.SelectChannel(0);
                    }

                    switch (edItemData.ItemMode)
                    {
                        case EdustatCalibItemData.CalibItemMode.POT:
                            // Mode 에 대한 검사&& 값 설정이 같이 이루어짐
                            if (calibCtrl.CurrentCalibMode != WCalibCtrl.CalibMode.Voltage)
                            {
                                calibCtrl.SelectMode(WCalibCtrl.CalibMode.Voltage);
                            }
                            // 장비 레지스터 설정
                            m_Edustat.Calib_InitCtrl((byte)edItemData.ItemMode, edItemData.RangeIndex, edItemData.FilterIndex, true);
                            m_Edustat.Calib_SetCtrlVal(0d);
                            m_Edustat.Calib_EnableCell(true, true);
                            break;

                        case EdustatCalibItemData.CalibItemMode.GAL:
                            // Mode 에 대한 검사 && 값 설정이 같이 이루어짐
                            if (calibCtrl.CurrentCalibMode != WCalibCtrl.CalibMode.Current)
                            {
                                calibCtrl.SelectMode(WCalibCtrl.CalibMode.Current);
                            }
                            // 장비 레지스터 설정
                            m_Edustat.Calib_InitCtrl((byte)edItemData.ItemMode, edItemData.RangeIndex, edItemData.FilterIndex, true);
                            m_Edustat.Calib_SetCtrlVal(0d);
                            m_Edustat.Calib_EnableCell(true, true);
                            break;
                    }
                    break;

                // MEASURE items follow the same channel and mode selection as CONTROL. For POT,
                // the first InitCtrl argument is the constant 2 rather than the item mode.
                case EdustatCalibItemData.CalibItemType.MEASURE:
                    if (calibCtrl.CurrentChannel != 0)
                    {
                        calibCtrl.SelectChannel(0);
                    }
                    switch (edItemData.ItemMode)
                    {
                        case EdustatCalibItemData.CalibItemMode.POT:
                            // Mode 에 대한 검사 && 값 설정이 같이 이루어짐
                            if (calibCtrl.CurrentCalibMode != WCalibCtrl.CalibMode.Voltage)
                            {
                                calibCtrl.SelectMode(WCalibCtrl.CalibMode.Voltage);
                            }
                            // 장비 레지스터 설정
                            m_Edustat.Calib_InitCtrl((byte)2, edItemData.RangeIndex, edItemData.FilterIndex, true);
                            m_Edustat.Calib_SetCtrlVal(0d);
                            m_Edustat.Calib_EnableCell(true, true);
                            break;

                        case EdustatCalibItemData.CalibItemMode.GAL:
                            // Mode 에 대한 검사 && 값 설정이 같이 이루어짐
                            if (calibCtrl.CurrentCalibMode != WCalibCtrl.CalibMode.Current)
                            {
                                calibCtrl.SelectMode(WCalibCtrl.CalibMode.Current);
                            }
                            // 장비 레지스터 설정
                            m_Edustat.Calib_InitCtrl((byte)edItemData.ItemMode, edItemData.RangeIndex, edItemData.FilterIndex, true);
                            m_Edustat.Calib_SetCtrlVal(0d);
                            m_Edustat.Calib_EnableCell(true, true);
                            break;
                    }
                    break;

                // The external output is configured on channel 1 in Voltage mode. Here the value
                // is zeroed before InitCtrl(4, true), and the cell is not enabled.
                case EdustatCalibItemData.CalibItemType.EXTOUT:
                    // EXT. Signal Out 에서는 항상 0 임
                    if (calibCtrl.CurrentChannel != 1)
                    {
                        calibCtrl.SelectChannel(1);
                    }
                    if (calibCtrl.CurrentCalibMode != WCalibCtrl.CalibMode.Voltage)
                    {
                        calibCtrl.SelectMode(WCalibCtrl.CalibMode.Voltage);
                    }

                    m_Edustat.Calib_SetCtrlVal(0d);
                    m_Edustat.Calib_InitCtrl((byte)4, true);
                    break;

            }

            // ShowDialog blocks until the manual form closes. The reset that follows runs for
            // every item that reached this point, including item types that matched no case above.
            mcForm.ShowDialog();
            // 여기에 장비 셀프 캘 초기화 설정
            m_Edustat.Calib_InitCtrl((byte)4, false);
            m_Edustat.Calib_EnableCell(false, true);
            m_Edustat.Calib_SetCtrlVal(0d);
            calibCtrl.Init();
        }

        /// <summary>
        /// The options form edits m_INIData. Only OK assigns the result back and writes the INI
        /// file.
        /// </summary>
        private void configToolStripMenuItem_Click(object sender, EventArgs e)
        {
            WCalibOptionForm ifm = new WCalibOptionForm();
            ifm.INIData = m_INIData;
            if (ifm.ShowDialog() == DialogResult.OK)
            {
                m_INIData = ifm.INIData;
                m_INIData.SaveINIFile();
            }
        }

        /// <summary>
        /// Reads the ED calibration block from the device EEPROM and shows it in the result grid.
        /// The EEPROM is enabled for the reads and disabled again on both the found and not-found
        /// paths.
        /// </summary>
        private void loadFromDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // ED                   
            // 캘리브레이션 값 읽기
            byte[] pAA = new byte[1];
            m_Edustat.EEPROM_Enable(true);                                                      // EEPROM Enable
            m_Edustat.EEPROM_Read(8001u, 1, pAA);                                               // EEPROM CHECK

            // The single byte read at 8001 must equal 107 before the calibration block at 1280 is
            // read; any other value shows the no-calibration message instead.
            if (pAA[0] == 107)
            {
                // Marshal.SizeOf gives the unmanaged size of EDCalibInfo. The byte count read
                // therefore matches the layout that ByteArrayToStructure unpacks.
                int nCalibInfoSize = Marshal.SizeOf(m_Edustat.CalibInfo);
                byte[] pArray = new byte[nCalibInfoSize];
                m_Edustat.EEPROM_Read(1280u, (uint)nCalibInfoSize, pArray);

                m_Edustat.CalibInfo = (EDCalibInfo)(new MyLib().ByteArrayToStructure(pArray,
                    typeof(EDCalibInfo), nCalibInfoSize));
               
                // bLoadFile is false here, so the inspect and OK/NG cells are not reset. The view
                // then switches to the results tab.
                UpdateResultListED(false);
                tabControl1.SelectedTab = tabPage2;
               
            }
            else
            {
                MessageBox.Show(Resources.WCalib_TEXT_NO_CALIBINFO_INDEVICE, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            m_Edustat.EEPROM_Enable(false);
        }

        /// <summary>
        /// Rebuilds the result grid's columns from the ED header and width arrays, matched by
        /// index, so the width array must be at least as long as the header array. In any other
        /// mode the grid is left with no columns.
        /// </summary>
        private void InitResViewColumn()
        {
            dataGridViewResult.Columns.Clear();
            // ED의 경우
            if (m_CalibMode == CalibMode.ED)
            {
                for (int colCount = 0; colCount < m_strEDColumnHeaderText.Length; colCount++)
                {
                    DataGridViewColumn col = new DataGridViewColumn(new DataGridViewTextBoxCell());
                    col.HeaderText = m_strEDColumnHeaderText[colCount];
                    col.Width = m_nEDColumnWidth[colCount];
                    dataGridViewResult.Columns.Add(col);
                }
            }
        }

        /// <summary>
        /// 결과 화면 갱신 - ED용
        /// </summary>
        /// <param name="bLoadFile">파일 불러오기 시 "true"</param>
        private void UpdateResultListED(bool bLoadFile)
        {
            // Rows are appended in a fixed order, and nRow always indexes the row just added.
            // Example, if every count were 2: rows 0–1 are Control V, 2–3 Control I, 4–5 filter 0
            // Measure V, 6–7 filter 0 Measure I, 8–9 filter 1 V, 10–11 filter 1 I, then 12 Ext.
            // Signal Out, 13 Aux. In and 14 Temp. In. Writing cells 0–5 requires the columns that
            // InitResViewColumn creates in ED mode.
            InitResViewColumn();
            dataGridViewResult.Rows.Clear();
            // row index
            int nRow = 0;
            // Control - V
            for (int rgCount = 0; rgCount < Edustat.CTRL_VRNG_COUNT; rgCount++)
            {
                dataGridViewResult.Rows.Add();
                if (rgCount == 0)
                {
                    // The group label is written only on a group's first row; the rows below leave
                    // column 0 empty so the group reads as one block.
                    dataGridViewResult.Rows[nRow].Cells[0].Value = "Control - V";
                }

                dataGridViewResult.Rows[nRow].Cells[1].Value = m_Edustat.VRangeString[rgCount];
                // Gain and offset are stored as strings fixed to six decimals, for example 1.0
                // becomes "1.000000".
                dataGridViewResult.Rows[nRow].Cells[2].Value = m_Edustat.CalibInfo.CtrlV[rgCount].dGain.ToString("F6");
                dataGridViewResult.Rows[nRow].Cells[3].Value = m_Edustat.CalibInfo.CtrlV[rgCount].dOffset.ToString("F6");

                // When loading a file, the inspect count is reset to 0 and OK/NG to false.
                // Otherwise these cells are left as the new rows created them.
                if (bLoadFile)
                {
                    dataGridViewResult.Rows[nRow].Cells[4].Value = 0;                       // Inspect Checked   
                    dataGridViewResult.Rows[nRow].Cells[5].Value = false;                        // OK/NG
                }

                nRow++;
            }

            // Control - I
            for (int rgCount = 0; rgCount < Edustat.CTRL_IRNG_COUNT; rgCount++)
            {
                dataGridViewResult.Rows.Add();
                if (rgCount == 0)
                {
                    dataGridViewResult.Rows[nRow].Cells[0].Value = "Control - I";
                }

                dataGridViewResult.Rows[nRow].Cells[1].Value = m_Edustat.IRangeString[rgCount];
                dataGridViewResult.Rows[nRow].Cells[2].Value = m_Edustat.CalibInfo.CtrlI[rgCount].dGain.ToString("F6");
                dataGridViewResult.Rows[nRow].Cells[3].Value = m_Edustat.CalibInfo.CtrlI[rgCount].dOffset.ToString("F6");

                if (bLoadFile)
                {
                    dataGridViewResult.Rows[nRow].Cells[4].Value = 0;                       // Inspect Checked   
                    dataGridViewResult.Rows[nRow].Cells[5].Value = false;                        // OK/NG
                }

                nRow++;
            }

            // Measure - V
            for (int fltCount = 0; fltCount < Edustat.CTRL_FLT_COUNT; fltCount++)
            {
                for (int rgCount = 0; rgCount < Edustat.CTRL_VRNG_COUNT; rgCount++)
                {
                    dataGridViewResult.Rows.Add();
                    // The Measure label goes only on the first row of filter 0, so the rows of the
                    // second filter continue the same group.
                    if (fltCount == 0 && rgCount == 0)
                    {
                        dataGridViewResult.Rows[nRow].Cells[0].Value = "Measure - V";
                    }

                    dataGridViewResult.Rows[nRow].Cells[1].Value = m_Edustat.FilterString[fltCount] + " - " + m_Edustat.VRangeString[rgCount];
                    // MeasV is indexed by range first, with the filter selecting the entry in that
                    // range's unit array. The label pairs filter text with range text, for example
                    // "filter – range".
                    dataGridViewResult.Rows[nRow].Cells[2].Value = m_Edustat.CalibInfo.MeasV[rgCount].sUnitCalibInfoArr[fltCount].dGain.ToString("F6");
                    dataGridViewResult.Rows[nRow].Cells[3].Value = m_Edustat.CalibInfo.MeasV[rgCount].sUnitCalibInfoArr[fltCount].dOffset.ToString("F6");

                    if (bLoadFile)
                    {
                        dataGridViewResult.Rows[nRow].Cells[4].Value = 0;                       // Inspect Checked   
                        dataGridViewResult.Rows[nRow].Cells[5].Value = false;                        // OK/NG
                    }

                    nRow++;
                }

                // Measure - I
                for (int rgCount = 0; rgCount < Edustat.CTRL_IRNG_COUNT; rgCount++)
                {
                    dataGridViewResult.Rows.Add();
                    if (fltCount == 0 && rgCount == 0)
                    {
                        dataGridViewResult.Rows[nRow].Cells[0].Value = "Measure - I";
                    }

                    dataGridViewResult.Rows[nRow].Cells[1].Value = m_Edustat.FilterString[fltCount] + " - " + m_Edustat.IRangeString[rgCount];
                    dataGridViewResult.Rows[nRow].Cells[2].Value = m_Edustat.CalibInfo.MeasI[rgCount].sUnitCalibInfoArr[fltCount].dGain.ToString("F6");
                    dataGridViewResult.Rows[nRow].Cells[3].Value = m_Edustat.CalibInfo.MeasI[rgCount].sUnitCalibInfoArr[fltCount].dOffset.ToString("F6");

                    if (bLoadFile)
                    {
                        dataGridViewResult.Rows[nRow].Cells[4].Value = 0;                       // Inspect Checked   
                        dataGridViewResult.Rows[nRow].Cells[5].Value = false;                        // OK/NG
                    }

                    nRow++;
                }
            }


            // Ext. Signal Out
            dataGridViewResult.Rows.Add();
            dataGridViewResult.Rows[nRow].Cells[0].Value = "Ext. Signal Out";
            // The three single-channel rows use fixed range labels rather than the device's range
            // strings.
            dataGridViewResult.Rows[nRow].Cells[1].Value = "10V";
            dataGridViewResult.Rows[nRow].Cells[2].Value = m_Edustat.CalibInfo.ExtOut.dGain.ToString("F6");
            dataGridViewResult.Rows[nRow].Cells[3].Value = m_Edustat.CalibInfo.ExtOut.dOffset.ToString("F6");

            if (bLoadFile)
            {
                dataGridViewResult.Rows[nRow].Cells[4].Value = 0;                           // Inspect Checked   
                dataGridViewResult.Rows[nRow].Cells[5].Value = false;                            // OK/NG
            }

            nRow++;

            // Aux. In
            dataGridViewResult.Rows.Add();
            dataGridViewResult.Rows[nRow].Cells[0].Value = "Aux. In";
            dataGridViewResult.Rows[nRow].Cells[1].Value = "10V";
            dataGridViewResult.Rows[nRow].Cells[2].Value = m_Edustat.CalibInfo.AuxIn.dGain.ToString("F6");
            dataGridViewResult.Rows[nRow].Cells[3].Value = m_Edustat.CalibInfo.AuxIn.dOffset.ToString("F6");

            if (bLoadFile)
            {
                dataGridViewResult.Rows[nRow].Cells[4].Value = 0;                           // Inspect Checked   
                dataGridViewResult.Rows[nRow].Cells[5].Value = false;                            // OK/NG
            }

            nRow++;

            // Temp. In
            dataGridViewResult.Rows.Add();
            dataGridViewResult.Rows[nRow].Cells[0].Value = "Temp. In";
            dataGridViewResult.Rows[nRow].Cells[1].Value = "200 C";
            dataGridViewResult.Rows[nRow].Cells[2].Value = m_Edustat.CalibInfo.TempIn.dGain.ToString("F6");
            dataGridViewResult.Rows[nRow].Cells[3].Value = m_Edustat.CalibInfo.TempIn.dOffset.ToString("F6");

            if (bLoadFile)
            {
                dataGridViewResult.Rows[nRow].Cells[4].Value = 0;                           // Inspect Checked   
                dataGridViewResult.Rows[nRow].Cells[5].Value = false;                            // OK/NG
            }
            // The grid is made visible only after every row is filled.
            dataGridViewResult.Visible = true;

        }

        /// <summary>
        /// Rebuilds the calibration tree from a fresh EdustatCalibData, so any edits held in the
        /// previous item objects are no longer reachable from the tree. Every leaf node's Tag is an
        /// item from the new object, which the node double-click handler reads back; group nodes
        /// get no Tag.
        /// </summary>
        private void UpdateCalibrationListED()
        {
            // EDUSTAT CalibItem 구성 만들기
            m_EdustatCalibData = new EdustatCalibData();

            // Edustat Calibration List 작업하기
            treeViewCalibList.CheckBoxes = false;

            // 항목 구성
            treeViewCalibList.Nodes["Node0"].Nodes.Clear();
            // Image index 6 marks group nodes; leaves use 8 when unselected and 9 when selected.
            treeViewCalibList.Nodes["Node0"].ImageIndex = 6;
            treeViewCalibList.Nodes["Node0"].SelectedImageIndex = 6;

            // 1st Node
            treeViewCalibList.Nodes["Node0"].Nodes.Add("NodeControl", "Control", 6, 6);

            treeViewCalibList.Nodes["Node0"].Nodes.Add("NodeExtOut", "Ext. Signal Out", 8, 9);
            treeViewCalibList.Nodes["Node0"].Nodes["NodeExtOut"].Tag = m_EdustatCalibData.ExtOutItemData;

            treeViewCalibList.Nodes["Node0"].Nodes.Add("NodeTempIn", "Temp. In", 8, 9);
            treeViewCalibList.Nodes["Node0"].Nodes["NodeTempIn"].Tag = m_EdustatCalibData.TempInItemData;

            // 1.2. nd Node
            treeViewCalibList.Nodes["Node0"].Nodes.Add("NodeMeasure", "Measure", 6, 6);
            // Exactly two filter nodes are created. The loop below indexes them by nFilterFor, so
            // CTRL_FLT_COUNT must not exceed 2.
            treeViewCalibList.Nodes["Node0"].Nodes["NodeMeasure"].Nodes.Add("FilterItem0", "Filter 5Hz", 6, 6);
            treeViewCalibList.Nodes["Node0"].Nodes["NodeMeasure"].Nodes.Add("FilterItem1", "Filter 1MHz", 6, 6);

            // 1.1. Control stub
            for (int ctrl_V_ItemCount = 0; ctrl_V_ItemCount < Edustat.CTRL_VRNG_COUNT; ctrl_V_ItemCount++)
            {
                // The key "CVItem" plus the range index is built again on the next line to find
                // the node just added and attach its item. The label shows the range number and
                // its device string.
                treeViewCalibList.Nodes["Node0"].Nodes["NodeControl"].Nodes.Add("CVItem" + ctrl_V_ItemCount.ToString(), "V Range" + ctrl_V_ItemCount.ToString() +
                    " - " + m_Edustat.VRangeString[ctrl_V_ItemCount], 8, 9);
                treeViewCalibList.Nodes["Node0"].Nodes["NodeControl"].Nodes["CVItem" + ctrl_V_ItemCount.ToString()].Tag = m_EdustatCalibData.ControlVItemData[ctrl_V_ItemCount];
            }

            for (int ctrl_I_ItemCount = 0; ctrl_I_ItemCount < Edustat.CTRL_IRNG_COUNT; ctrl_I_ItemCount++)
            {
                treeViewCalibList.Nodes["Node0"].Nodes["NodeControl"].Nodes.Add("CIItem" + ctrl_I_ItemCount.ToString(), "I Range" + ctrl_I_ItemCount.ToString() +
                    " - " + m_Edustat.IRangeString[ctrl_I_ItemCount], 8, 9);
                treeViewCalibList.Nodes["Node0"].Nodes["NodeControl"].Nodes["CIItem" + ctrl_I_ItemCount.ToString()].Tag = m_EdustatCalibData.ControlIItemData[ctrl_I_ItemCount];
            }

            // 1.2.1, 1.2.2. nd stub
            for (int nFilterFor = 0; nFilterFor < Edustat.CTRL_FLT_COUNT; nFilterFor++)
            {
                // V
                for (int nVRangeFor = 0; nVRangeFor < Edustat.CTRL_VRNG_COUNT; nVRangeFor++)
                {
                    // The key number is nFilterFor * 2 + nVRangeFor; for example, filter 1 and
                    // range 0 give "MVItem2". The item is taken from MeasureVItemData indexed
                    // [range, filter], the same order as MeasV in the result grid.
                    treeViewCalibList.Nodes["Node0"].Nodes["NodeMeasure"].Nodes[nFilterFor].Nodes.Add("MVItem" + (nFilterFor * 2 + nVRangeFor).ToString(), "V Range" +
                        nVRangeFor.ToString() + " - " + m_Edustat.VRangeString[nVRangeFor], 8, 9);
                    treeViewCalibList.Nodes["Node0"].Nodes["NodeMeasure"].Nodes[nFilterFor].Nodes["MVItem" + (nFilterFor * 2 + nVRangeFor).ToString()].Tag =
                        m_EdustatCalibData.MeasureVItemData[nVRangeFor, nFilterFor];
                }

                // I
                for (int nIRangeFor = 0; nIRangeFor < Edustat.CTRL_IRNG_COUNT; nIRangeFor++)
                {
                    // Current-range keys follow the same numbering with the "MIItem" prefix, and
                    // the items come from MeasureIItemData indexed [range, filter].
                    treeViewCalibList.Nodes["Node0"].Nodes["NodeMeasure"].Nodes[nFilterFor].Nodes.Add("MIItem" + (nFilterFor * 2 + nIRangeFor).ToString(), "I Range" +
                       nIRangeFor.ToString() + " - " + m_Edustat.IRangeString[nIRangeFor], 8, 9);
                    treeViewCalibList.Nodes["Node0"].Nodes["NodeMeasure"].Nodes[nFilterFor].Nodes["MIItem" + (nFilterFor * 2 + nIRangeFor).ToString()].Tag =
                        m_EdustatCalibData.MeasureIItemData[nIRangeFor, nFilterFor];
                }
            }

            // Aux. In is added last, so it sits after Measure among Node0's children.
            treeViewCalibList.Nodes["Node0"].Nodes.Add("NodeAuxIn", "Aux. In", 8, 9);
            treeViewCalibList.Nodes["Node0"].Nodes["NodeAuxIn"].Tag = m_EdustatCalibData.AuxInItemData;

            // Expands every level and scrolls so the root is the first visible node.
            treeViewCalibList.Nodes["Node0"].ExpandAll();
            treeViewCalibList.TopNode = treeViewCalibList.Nodes["Node0"];
        }
    }
}
