/*
 * Builds the calibration report and check grids and drives the calibration item tree for the
 * Calibration form. UpdateReportListV2 rebuilds the whole report from m_WCalibData, while
 * AddReportList and AddCheckList each append a single row and return whether it passed. A row
 * passes when its range-normalised errors are within the item's TargetSpec (report) or within 10%
 * of the reference (check); failing rows are coloured red. The tree handlers keep check marks
 * consistent, poll server channel status on a timer, and walk checked items through cursor fields
 * (m_nCalibCurrCh/m_nCalibCurrItem, m_nCheckCurrItem) or Calibrated flags. Connection flags set by
 * the menu handlers feed EnableCalibration, which decides which toolbar buttons are usable.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CyUSB;


using NationalInstruments.VisaNS;


using Excel = Microsoft.Office.Interop.Excel;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;

namespace MyCyUSB
{
    public partial class Calibration : Form
    {
        #region REPORT
        private void UpdateReportListV2()
        {
            // These formatters are built once and reused for every row; the per-range maximum in
            // column 1 uses its own zero-decimal formatter.
            FormatString formatStringCurrent = new FormatString(FormatStringMode.Engineering, "S3'A'");
            FormatString formatStringVoltage = new FormatString(FormatStringMode.Engineering, "S3'V'");
            // Errors and TargetSpec are fractions, so the percent format scales them by 100 (0.001
            // shows as 0.1%).
            FormatString formatStringPercent = new FormatString(FormatStringMode.Numeric, "0.###0%");
            FormatString formatStringTemp = new FormatString(FormatStringMode.Numeric, "0°C");

            // Clearing first lets nRow, counted up from 0, match the index of each row as it is
            // added.
            dataGridViewReport.Rows.Clear();

            int nRow = 0;
            double dOutputDiff;
            double dRelErr;
            double dErr2;
            string sResult;
            for (int i = 0; i < m_WCalibData.ChannelCount; i++)
            {
                // I Channel
                WCalibChannelData ChData = m_WCalibData.ChannelData[i];
                for (int j = 0; j < m_WCalibData.IRangeCount; j++)
                {
                    WCalibItemData IData = ChData.m_IItemData[j];
                    // Errors are divided by the full output span, not by the point's own value.
                    // Example: range -1 A to 1 A gives a span of 2, so control 0.5 and DVM 0.498
                    // give dRelErr 0.002 / 2 = 0.001.
                    dOutputDiff = IData.OutputMaxValue - IData.OutputMinValue;
                    for (int k = 0; k < m_WCalibData.InspectPoint; k++)
                    {
                        // Difference between the ControlValues and DVMValues entries, as a
                        // fraction of the span. If the span is zero the division yields infinity
                        // or NaN, and both of those compare false below, so the row fails.
                        dRelErr = (IData.InspectInfo.ControlValues[k] - IData.InspectInfo.DVMValues[k]) / dOutputDiff;
                        // Difference between the DVMValues and ReadValues entries, normalised the
                        // same way.
                        dErr2 = (IData.InspectInfo.DVMValues[k] - IData.InspectInfo.ReadValues[k]) / dOutputDiff;
                        // Both errors must lie within the spec in absolute value for a Pass. A
                        // negative error of -0.0005 against a spec of 0.001 still passes.
                        sResult = (Math.Abs(dRelErr) <= IData.InspectInfo.TargetSpec && Math.Abs(dErr2) <= IData.InspectInfo.TargetSpec) ? "Pass" : "Fail";
                        dataGridViewReport.Rows.Add(1);
                        // Only the first point row carries the channel number and item label, so
                        // each item's rows read as one group in the grid.
                        if (k == 0)
                        {
                            dataGridViewReport.Rows[nRow].Cells[0].Value = i;
                            dataGridViewReport.Rows[nRow].Cells[1].Value = "I - " + j.ToString();
                        }
                        // The second point row shows the range maximum under the label. With
                        // InspectPoint of 1 this row never exists and the maximum is not shown.
                        if (k == 1)
                        {
                            dataGridViewReport.Rows[nRow].Cells[1].Value = new FormatString(FormatStringMode.Engineering, "S0'A'").FormatDouble(IData.OutputMaxValue);
                        }
                        dataGridViewReport.Rows[nRow].Cells[2].Value = formatStringCurrent.FormatDouble(IData.InspectInfo.ControlValues[k]);
                        dataGridViewReport.Rows[nRow].Cells[3].Value = formatStringCurrent.FormatDouble(IData.InspectInfo.DVMValues[k]);
                        dataGridViewReport.Rows[nRow].Cells[4].Value = formatStringPercent.FormatDouble(dRelErr);
                        dataGridViewReport.Rows[nRow].Cells[5].Value = formatStringCurrent.FormatDouble(IData.InspectInfo.ReadValues[k]);
                        dataGridViewReport.Rows[nRow].Cells[6].Value = formatStringPercent.FormatDouble(dErr2);
                        dataGridViewReport.Rows[nRow].Cells[7].Value = formatStringPercent.FormatDouble(IData.InspectInfo.TargetSpec);
                        dataGridViewReport.Rows[nRow].Cells[8].Value = sResult;
                        // Only failing rows get a style; new rows keep the grid's default colours,
                        // which the Rows.Clear above resets.
                        if (sResult == "Fail")
                        {
                            dataGridViewReport.Rows[nRow].DefaultCellStyle.BackColor = Color.Red;
                            dataGridViewReport.Rows[nRow].DefaultCellStyle.ForeColor = Color.White;
                        }
                        nRow++;
                    }
                }
                for (int j = 0; j < m_WCalibData.VRangeCount; j++)
                {
                    // V Channel
                    WCalibItemData VData = ChData.m_VItemData[j];
                    // Voltage ranges use the same output-span normalisation and the same two-error
                    // test as the current ranges.
                    dOutputDiff = VData.OutputMaxValue - VData.OutputMinValue;
                    for (int k = 0; k < m_WCalibData.InspectPoint; k++)
                    {
                        dRelErr = (VData.InspectInfo.ControlValues[k] - VData.InspectInfo.DVMValues[k]) / dOutputDiff;
                        dErr2 = (VData.InspectInfo.DVMValues[k] - VData.InspectInfo.ReadValues[k]) / dOutputDiff;
                        sResult = (Math.Abs(dRelErr) <= VData.InspectInfo.TargetSpec && Math.Abs(dErr2) <= VData.InspectInfo.TargetSpec) ? "Pass" : "Fail";
                        dataGridViewReport.Rows.Add(1);
                        if (k == 0)
                        {
                            dataGridViewReport.Rows[nRow].Cells[0].Value = i;
                            dataGridViewReport.Rows[nRow].Cells[1].Value = "V - " + j.ToString();
                        }
                        if (k == 1)
                        {
                            dataGridViewReport.Rows[nRow].Cells[1].Value = new FormatString(FormatStringMode.Engineering, "S0'V'").FormatDouble(VData.OutputMaxValue);
                        }
                        dataGridViewReport.Rows[nRow].Cells[2].Value = formatStringVoltage.FormatDouble(VData.InspectInfo.ControlValues[k]);
                        dataGridViewReport.Rows[nRow].Cells[3].Value = formatStringVoltage.FormatDouble(VData.InspectInfo.DVMValues[k]);
                        dataGridViewReport.Rows[nRow].Cells[4].Value = formatStringPercent.FormatDouble(dRelErr);
                        dataGridViewReport.Rows[nRow].Cells[5].Value = formatStringVoltage.FormatDouble(VData.InspectInfo.ReadValues[k]);
                        dataGridViewReport.Rows[nRow].Cells[6].Value = formatStringPercent.FormatDouble(dErr2);
                        dataGridViewReport.Rows[nRow].Cells[7].Value = formatStringPercent.FormatDouble(VData.InspectInfo.TargetSpec);
                        dataGridViewReport.Rows[nRow].Cells[8].Value = sResult;
                        if (sResult == "Fail")
                        {
                            dataGridViewReport.Rows[nRow].DefaultCellStyle.BackColor = Color.Red;
                            dataGridViewReport.Rows[nRow].DefaultCellStyle.ForeColor = Color.White;
                        }
                        nRow++;
                    }
                }

                // Aux voltage is normalised by the input span and has only one error (control vs
                // read), so columns 3 and 4 stay empty for these rows.
                if (m_WCalibData.AuxVoltage)
                {
                    // Aux V Channel
                    WCalibItemData AuxVData = ChData.m_AuxVItemData;
                    dOutputDiff = AuxVData.InputMaxValue - AuxVData.InputMinValue;
                    for (int k = 0; k < m_WCalibData.InspectPoint; k++)
                    {
                        dErr2 = (AuxVData.InspectInfo.ControlValues[k] - AuxVData.InspectInfo.ReadValues[k]) / dOutputDiff;
                        sResult = (Math.Abs(dErr2) <= AuxVData.InspectInfo.TargetSpec) ? "Pass" : "Fail";
                        dataGridViewReport.Rows.Add(1);
                        if (k == 0)
                        {
                            dataGridViewReport.Rows[nRow].Cells[0].Value = i;
                            dataGridViewReport.Rows[nRow].Cells[1].Value = "Aux. V";
                        }
                        if (k == 1)
                        {
                            dataGridViewReport.Rows[nRow].Cells[1].Value = new FormatString(FormatStringMode.Engineering, "S0'V'").FormatDouble(AuxVData.InputMaxValue);
                        }
                        dataGridViewReport.Rows[nRow].Cells[2].Value = formatStringVoltage.FormatDouble(AuxVData.InspectInfo.ControlValues[k]);
                        dataGridViewReport.Rows[nRow].Cells[5].Value = formatStringVoltage.FormatDouble(AuxVData.InspectInfo.ReadValues[k]);
                        dataGridViewReport.Rows[nRow].Cells[6].Value = formatStringPercent.FormatDouble(dErr2);
                        dataGridViewReport.Rows[nRow].Cells[7].Value = formatStringPercent.FormatDouble(AuxVData.InspectInfo.TargetSpec);
                        dataGridViewReport.Rows[nRow].Cells[8].Value = sResult;
                        if (sResult == "Fail")
                        {
                            dataGridViewReport.Rows[nRow].DefaultCellStyle.BackColor = Color.Red;
                            dataGridViewReport.Rows[nRow].DefaultCellStyle.ForeColor = Color.White;
                        }
                        nRow++;
                    }
                }
                // Aux temperature follows the Aux V pattern. Its label here is "Aux. T" and its
                // points use whole degrees, while AddReportList writes "Aux. Temp" and two
                // decimals.
                if (m_WCalibData.AuxTemperature)
                {
                    // Aux T Channel
                    WCalibItemData AuxTData = ChData.m_AuxTItemData;
                    dOutputDiff = AuxTData.InputMaxValue - AuxTData.InputMinValue;
                    for (int k = 0; k < m_WCalibData.InspectPoint; k++)
                    {
                        dErr2 = (AuxTData.InspectInfo.ControlValues[k] - AuxTData.InspectInfo.ReadValues[k]) / dOutputDiff;
                        sResult = (Math.Abs(dErr2) <= AuxTData.InspectInfo.TargetSpec) ? "Pass" : "Fail";
                        dataGridViewReport.Rows.Add(1);
                        if (k == 0)
                        {
                            dataGridViewReport.Rows[nRow].Cells[0].Value = i;
                            dataGridViewReport.Rows[nRow].Cells[1].Value = "Aux. T";
                        }
                        if (k == 1)
                        {
                            dataGridViewReport.Rows[nRow].Cells[1].Value = new FormatString(FormatStringMode.Numeric, "0.00°C").FormatDouble(AuxTData.InputMaxValue);
                        }
                        dataGridViewReport.Rows[nRow].Cells[2].Value = formatStringTemp.FormatDouble(AuxTData.InspectInfo.ControlValues[k]);
                        dataGridViewReport.Rows[nRow].Cells[5].Value = formatStringTemp.FormatDouble(AuxTData.InspectInfo.ReadValues[k]);
                        dataGridViewReport.Rows[nRow].Cells[6].Value = formatStringPercent.FormatDouble(dErr2);
                        dataGridViewReport.Rows[nRow].Cells[7].Value = formatStringPercent.FormatDouble(AuxTData.InspectInfo.TargetSpec);
                        dataGridViewReport.Rows[nRow].Cells[8].Value = sResult;
                        if (sResult == "Fail")
                        {
                            dataGridViewReport.Rows[nRow].DefaultCellStyle.BackColor = Color.Red;
                            dataGridViewReport.Rows[nRow].DefaultCellStyle.ForeColor = Color.White;
                        }
                        nRow++;
                    }
                }
            }
        }

        /// <summary>
        /// Appends one report row for point nPointIdx of a single item and returns true when that
        /// point passes. It uses the same error formulas and column layout as UpdateReportListV2,
        /// choosing formulas and formats by ItemData.ItemType instead of by loop position.
        /// </summary>
        private bool AddReportList(WCalibItemData ItemData, int nPointIdx)
        {
            FormatString formatStringCurrent = new FormatString(FormatStringMode.Engineering, "S3'A'");
            FormatString formatStringVoltage = new FormatString(FormatStringMode.Engineering, "S3'V'");
            FormatString formatStringPercent = new FormatString(FormatStringMode.Numeric, "0.###0%");
            FormatString formatStringTemp = new FormatString(FormatStringMode.Numeric, "0.00°C");

            int nRow = 0;
            double dOutputDiff;
            // Starts at 0 because only Current and Voltage items compute it; for aux types it
            // stays 0 and column 4 is not written.
            double dRelErr = 0;
            double dErr2;
            string sResult;
            bool bRet = false;

            // Current and Voltage items are normalised by the output span, every other type by the
            // input span, as in UpdateReportListV2.
            if (ItemData.ItemType == eItemType.Current || ItemData.ItemType == eItemType.Voltage)
            {
                dOutputDiff = ItemData.OutputMaxValue - ItemData.OutputMinValue;
            }
            else
            {
                dOutputDiff = ItemData.InputMaxValue - ItemData.InputMinValue;
            }

            dataGridViewReport.Rows.Add(1);
            // The row to fill is located from the grid's row count right after the add, not from a
            // running counter.
            nRow = dataGridViewReport.Rows.Count - 1;
            if (ItemData.ItemType == eItemType.Current || ItemData.ItemType == eItemType.Voltage)
            {
                dRelErr = (ItemData.InspectInfo.ControlValues[nPointIdx] - ItemData.InspectInfo.DVMValues[nPointIdx]) / dOutputDiff;
                dErr2 = (ItemData.InspectInfo.DVMValues[nPointIdx] - ItemData.InspectInfo.ReadValues[nPointIdx]) / dOutputDiff;
                // A pass needs both errors within TargetSpec in absolute value. A zero span makes
                // an error infinite or NaN, which fails.
                bRet = (Math.Abs(dRelErr) <= ItemData.InspectInfo.TargetSpec && Math.Abs(dErr2) <= ItemData.InspectInfo.TargetSpec);
            }
            else
            {
                dErr2 = (ItemData.InspectInfo.ControlValues[nPointIdx] - ItemData.InspectInfo.ReadValues[nPointIdx]) / dOutputDiff;
                bRet = (Math.Abs(dErr2) <= ItemData.InspectInfo.TargetSpec);
            }

            sResult = bRet ? "Pass" : "Fail";

            // The label is written only on point 0. A Voltage item is labelled just "V", with no
            // range index, unlike Current items and the full rebuild. An ItemType outside the four
            // handled gets an empty label and no value columns.
            if (nPointIdx == 0)
            {
                dataGridViewReport.Rows[nRow].Cells[0].Value = ItemData.ChannelNo;
                string sItem = "";
                if (ItemData.ItemType == eItemType.Current)
                {
                    sItem = "I - " + ItemData.ItemIndex.ToString();
                }
                else if (ItemData.ItemType == eItemType.Voltage)
                {
                    sItem = "V";
                }
                else if (ItemData.ItemType == eItemType.AuxVoltage)
                {
                    sItem = "Aux. V";
                }
                else if (ItemData.ItemType == eItemType.AuxTemp)
                {
                    sItem = "Aux. Temp";
                }
                dataGridViewReport.Rows[nRow].Cells[1].Value = sItem;
            }
            // On point 1 the label cell is replaced by the range maximum: output maximum for I/V,
            // input maximum for the aux types.
            if (nPointIdx == 1)
            {

                if (ItemData.ItemType == eItemType.Current)
                {
                    dataGridViewReport.Rows[nRow].Cells[1].Value = new FormatString(FormatStringMode.Engineering, "S0'A'").FormatDouble(ItemData.OutputMaxValue);
                }
                else if (ItemData.ItemType == eItemType.Voltage)
                {
                    dataGridViewReport.Rows[nRow].Cells[1].Value = new FormatString(FormatStringMode.Engineering, "S0'V'").FormatDouble(ItemData.OutputMaxValue);
                }
                else if (ItemData.ItemType == eItemType.AuxVoltage)
                {
                    dataGridViewReport.Rows[nRow].Cells[1].Value = new FormatString(FormatStringMode.Engineering, "S0'V'").FormatDouble(ItemData.InputMaxValue);
                }
                else if (ItemData.ItemType == eItemType.AuxTemp)
                {
                    dataGridViewReport.Rows[nRow].Cells[1].Value = new FormatString(FormatStringMode.Numeric, "0.00°C").FormatDouble(ItemData.InputMaxValue);
                }
            }

            if (ItemData.ItemType == eItemType.Current)
            {
                dataGridViewReport.Rows[nRow].Cells[2].Value = formatStringCurrent.FormatDouble(ItemData.InspectInfo.ControlValues[nPointIdx]);
                dataGridViewReport.Rows[nRow].Cells[3].Value = formatStringCurrent.FormatDouble(ItemData.InspectInfo.DVMValues[nPointIdx]);
                dataGridViewReport.Rows[nRow].Cells[4].Value = formatStringPercent.FormatDouble(dRelErr);
                dataGridViewReport.Rows[nRow].Cells[5].Value = formatStringCurrent.FormatDouble(ItemData.InspectInfo.ReadValues[nPointIdx]);
                dataGridViewReport.Rows[nRow].Cells[6].Value = formatStringPercent.FormatDouble(dErr2);
                dataGridViewReport.Rows[nRow].Cells[7].Value = formatStringPercent.FormatDouble(ItemData.InspectInfo.TargetSpec);
                dataGridViewReport.Rows[nRow].Cells[8].Value = sResult;
            }
            else if (ItemData.ItemType == eItemType.Voltage)
            {
                dataGridViewReport.Rows[nRow].Cells[2].Value = formatStringVoltage.FormatDouble(ItemData.InspectInfo.ControlValues[nPointIdx]);
                dataGridViewReport.Rows[nRow].Cells[3].Value = formatStringVoltage.FormatDouble(ItemData.InspectInfo.DVMValues[nPointIdx]);
                dataGridViewReport.Rows[nRow].Cells[4].Value = formatStringPercent.FormatDouble(dRelErr);
                dataGridViewReport.Rows[nRow].Cells[5].Value = formatStringVoltage.FormatDouble(ItemData.InspectInfo.ReadValues[nPointIdx]);
                dataGridViewReport.Rows[nRow].Cells[6].Value = formatStringPercent.FormatDouble(dErr2);
                dataGridViewReport.Rows[nRow].Cells[7].Value = formatStringPercent.FormatDouble(ItemData.InspectInfo.TargetSpec);
                dataGridViewReport.Rows[nRow].Cells[8].Value = sResult;
            }
            else if (ItemData.ItemType == eItemType.AuxVoltage)
            {
                dataGridViewReport.Rows[nRow].Cells[2].Value = formatStringVoltage.FormatDouble(ItemData.InspectInfo.ControlValues[nPointIdx]);
                dataGridViewReport.Rows[nRow].Cells[5].Value = formatStringVoltage.FormatDouble(ItemData.InspectInfo.ReadValues[nPointIdx]);
                dataGridViewReport.Rows[nRow].Cells[6].Value = formatStringPercent.FormatDouble(dErr2);
                dataGridViewReport.Rows[nRow].Cells[7].Value = formatStringPercent.FormatDouble(ItemData.InspectInfo.TargetSpec);
                dataGridViewReport.Rows[nRow].Cells[8].Value = sResult;
            }
            else if (ItemData.ItemType == eItemType.AuxTemp)
            {
                dataGridViewReport.Rows[nRow].Cells[2].Value = formatStringTemp.FormatDouble(ItemData.InspectInfo.ControlValues[nPointIdx]);
                dataGridViewReport.Rows[nRow].Cells[5].Value = formatStringTemp.FormatDouble(ItemData.InspectInfo.ReadValues[nPointIdx]);
                dataGridViewReport.Rows[nRow].Cells[6].Value = formatStringPercent.FormatDouble(dErr2);
                dataGridViewReport.Rows[nRow].Cells[7].Value = formatStringPercent.FormatDouble(ItemData.InspectInfo.TargetSpec);
                dataGridViewReport.Rows[nRow].Cells[8].Value = sResult;
            }

            // Failing rows are painted red on white; passing rows are left with the default style.
            if (sResult == "Fail")
            {
                dataGridViewReport.Rows[nRow].DefaultCellStyle.BackColor = Color.Red;
                dataGridViewReport.Rows[nRow].DefaultCellStyle.ForeColor = Color.White;
            }

            return bRet;
        }

        /// <summary>
        /// Appends one row to the check grid for channel nChNo and index nBitIdx, comparing
        /// m_dCheckRefData with m_dCheckData at the same position. Returns true on Pass.
        /// </summary>
        private bool AddCheckList(int nChNo, int nBitIdx)
        {
            bool bRet = false;
            int nRow = 0;

            dataGridViewCheck.Rows.Add(1);
            nRow = dataGridViewCheck.Rows.Count - 1;

            // The absolute difference relative to the reference value's size. For example, ref 2.0
            // and data 1.9 gives 0.1 / 2.0 = 0.05, which is a pass against the 0.1 limit. A
            // reference of zero makes the division non-finite.
            double dErr = Math.Abs(m_dCheckRefData[nChNo, nBitIdx] - m_dCheckData[nChNo, nBitIdx]) / Math.Abs(m_dCheckRefData[nChNo, nBitIdx]);
            string sResult = (dErr <= 0.1) ? "Pass" : "Fail";


            dataGridViewCheck.Rows[nRow].Cells[0].Value = nChNo;
            dataGridViewCheck.Rows[nRow].Cells[1].Value = nBitIdx;
            dataGridViewCheck.Rows[nRow].Cells[2].Value = m_dCheckRefData[nChNo, nBitIdx].ToString("F6");
            dataGridViewCheck.Rows[nRow].Cells[3].Value = m_dCheckData[nChNo, nBitIdx].ToString("F6");
            dataGridViewCheck.Rows[nRow].Cells[4].Value = new FormatString(FormatStringMode.Numeric, "0.000#%").FormatDouble(dErr);
            dataGridViewCheck.Rows[nRow].Cells[5].Value = sResult;

            // Only the result cell is coloured, and both branches set its colours explicitly
            // rather than relying on the default style.
            if (sResult == "Fail")
            {
                dataGridViewCheck.Rows[nRow].Cells[5].Style.BackColor = Color.Red;
                dataGridViewCheck.Rows[nRow].Cells[5].Style.ForeColor = Color.White;
            }
            else
            {
                dataGridViewCheck.Rows[nRow].Cells[5].Style.BackColor = Color.White;
                dataGridViewCheck.Rows[nRow].Cells[5].Style.ForeColor = Color.Black;
            }
            bRet = sResult == "Pass" ? true : false;
            return bRet;
        }
        #endregion

        #region TreeView
        /// <summary>
        /// Keeps the tree's check marks consistent. A node named "NodeTempIn" is forced back to
        /// unchecked whenever it is checked. Checking or unchecking any other node copies its state
        /// to its direct children except NodeTempIn. Setting a child's Checked raises AfterCheck
        /// again for that child, so the change spreads down the whole subtree, one level per nested
        /// event.
        /// </summary>
        private void treeViewCalibList_AfterCheck(object sender, TreeViewEventArgs e)
        {
            TreeNode node = e.Node;
            if (node == null) return;

            if (node.Name == "NodeTempIn")
            {
                // AuxTemperature Disable
                if (node.Checked)
                {
                    // This assignment raises AfterCheck again for the same node, which now sees it
                    // unchecked and does nothing, so there is no loop.
                    node.Checked = false;
                }
            }
            else
            {
                for (int i = 0; i < node.Nodes.Count; i++)
                {
                    if (node.Nodes[i].Name != "NodeTempIn")
                    {
                        node.Nodes[i].Checked = node.Checked;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Connects the DVM by scanning instrument addresses and opening each one in turn until its
        /// identification string contains "34410". Does nothing if already connected.
        /// </summary>
        private void agilent34410AToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string[] result;
            if (m_bDVMConnected) return;

            result = Dvm.ScanDevice();
            // When nothing is found m_bDVMConnected stays false; EnableCalibration still runs
            // either way.
            if (result != null)
            {
                for (int i = 0; i < result.Length; i++)
                {
                    // Each scanned address is opened and tried until one answers as a 34410.
                    Dvm.Open(result[i]);
                    string sIDN = Dvm.GetIDN();
                    if (sIDN.Contains("34410"))
                    {
                        m_bDVMConnected = true;
                        break;
                    }
                }
                // The menu check mirrors the result of the search.
                agilent34410AToolStripMenuItem.Checked = m_bDVMConnected;
            }
            EnableCalibration();
        }

        /// <summary>
        /// Sets the Start/Pause/Stop buttons from the connection flags and the calibration mode.
        /// WBCS needs the WC, WS and DVM connections plus an opened file before Start is enabled.
        /// In that enabled case Pause and Stop are left as they are. ED needs only the WC and ED
        /// connections and always disables Pause and Stop. Any other mode changes no button.
        /// </summary>
        private void EnableCalibration()
        {
            switch (m_CalibMode)
            {
                case CalibMode.WBCS:
                    if (m_bWCConnected && m_bWSConnected && m_bDVMConnected)
                    {
                        if (m_FileOpenStatus != FileOpenStatus.NotOpened)
                        {
                            toolStripButtonStart.Enabled = true;
                        }
                        else
                        {
                            toolStripButtonStart.Enabled = false;
                            toolStripButtonPause.Enabled = false;
                            toolStripButtonStop.Enabled = false;
                        }
                    }
                    else
                    {
                        toolStripButtonStart.Enabled = false;
                        toolStripButtonPause.Enabled = false;
                        toolStripButtonStop.Enabled = false;
                    }
                    break;
                case CalibMode.ED:
                    if (m_bWCConnected && m_bEDConnected)
                    {
                        toolStripButtonStart.Enabled = true;
                        toolStripButtonPause.Enabled = false;
                        toolStripButtonStop.Enabled = false;
                    }
                    else
                    {
                        toolStripButtonStart.Enabled = false;
                        toolStripButtonPause.Enabled = false;
                        toolStripButtonStop.Enabled = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Stores the server connection result, refreshes the menu check and buttons, and then
        /// starts or stops the status timer from the INI setting, whatever the connection result.
        /// </summary>
        private void wPciServerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_bWSConnected = wServerIf.ConnectServer(Handle);
            wPciServerToolStripMenuItem.Checked = m_bWSConnected;
            EnableCalibration();

            timerStatus.Enabled = m_INIData.DisplayServerStatus;
        }

        /// <summary>
        /// Set while timerStatus_Tick is polling, so a tick that arrives during the loop returns at
        /// once.
        /// </summary>
        private bool m_bStatusPolling;

        /// <summary>
        /// Polls the server for each channel node under "Node0", using the node's position as the
        /// channel index, and updates a node only when its status differs from the one stored in
        /// its WCalibChannelData Tag. Each channel node's Tag must hold a WCalibChannelData for the
        /// status compare to work. Nothing is polled until the server is connected and a file is
        /// open.
        /// </summary>
        private void timerStatus_Tick(object sender, EventArgs e)
        {
            // A tick that DoEvents lets in while the channels are polled waits for the next one.
            if (m_bStatusPolling) return;
            if (m_bWSConnected && m_FileOpenStatus != FileOpenStatus.NotOpened)
            {
                m_bStatusPolling = true;
                for (int i = 0; i < treeViewCalibList.Nodes["Node0"].Nodes.Count; i++)
                {
                    TestStatus status;
                    status = wServerIf.GetChannelStatus(i);
                    WCalibChannelData ChannelData = treeViewCalibList.Nodes["Node0"].Nodes[i].Tag as WCalibChannelData;
                    if (ChannelData.ChannelStatus != status)
                    {
                        ChannelData.ChannelStatus = status;
                        switch (status)
                        {
                            // Channels in Test, Reserve or Error are greyed out and fully
                            // unchecked, so they cannot be selected for calibration while in these
                            // states.
                            case TestStatus.Test:
                            case TestStatus.Reserve:
                            case TestStatus.Error:
                                treeViewCalibList.Nodes["Node0"].Nodes[i].ForeColor = Color.Gray;
                                if (treeViewCalibList.Nodes["Node0"].Nodes[i].Checked)
                                {
                                    // Unchecking the channel triggers the AfterCheck cascade; the
                                    // loop below also unchecks each child directly, whatever the
                                    // cascade did.
                                    treeViewCalibList.Nodes["Node0"].Nodes[i].Checked = false;
                                }
                                for (int j = 0; j < treeViewCalibList.Nodes["Node0"].Nodes[i].Nodes.Count; j++)
                                {
                                    if (treeViewCalibList.Nodes["Node0"].Nodes[i].Nodes[j].Checked)
                                    {
                                        treeViewCalibList.Nodes["Node0"].Nodes[i].Nodes[j].Checked = false;
                                    }
                                }

                                break;
                            default:
                                // Color.Empty lets the node take the tree's own text colour again.
                                treeViewCalibList.Nodes["Node0"].Nodes[i].ForeColor = Color.Empty;
                                break;
                        }
                        treeViewCalibList.Nodes["Node0"].Nodes[i].Text = "Channel" + i.ToString() + " - " + status.ToString();
                    }
                    // Keeps the UI responsive while each channel is polled. It can also let other
                    // events run in the middle of the loop.
                    Application.DoEvents();
                }
                m_bStatusPolling = false;
            }
        }

        /// <summary>
        /// Counts checked item nodes, the children of each channel under "Node0". Channel nodes'
        /// own check marks are not counted.
        /// </summary>
        private int GetCheckedItemCount()
        {
            int nRetItem = 0;
            for (int i = 0; i < treeViewCalibList.Nodes["Node0"].Nodes.Count; i++)
            {
                for (int j = 0; j < treeViewCalibList.Nodes["Node0"].Nodes[i].Nodes.Count; j++)
                {
                    if (treeViewCalibList.Nodes["Node0"].Nodes[i].Nodes[j].Checked)
                    {
                        nRetItem++;
                    }
                }
            }
            return nRetItem;
        }

        /// <summary>
        /// Returns the next checked item in channel-then-item order and advances the cursor fields
        /// m_nCalibCurrCh/m_nCalibCurrItem past it, so repeated calls walk every checked item once.
        /// This method never resets the cursor to the start. Returns false once the cursor passes
        /// the last channel.
        /// </summary>
        private bool FindNextCheckedItem(ref WCalibItemData ItemData)
        {
            if (m_nCalibCurrCh >= treeViewCalibList.Nodes["Node0"].Nodes.Count)
            {
                return false;
            }

            for (int i = m_nCalibCurrCh; i < treeViewCalibList.Nodes["Node0"].Nodes.Count; i++)
            {
                for (int j = m_nCalibCurrItem; j < treeViewCalibList.Nodes["Node0"].Nodes[i].Nodes.Count; j++)
                {
                    // The node examined is chosen by the cursor fields, not by i and j; the cursor
                    // moves one item per step and rolls to item 0 of the next channel at the end
                    // of each channel's children. Example: 3 items per channel, cursor (0,2) and
                    // item checked gives item (0,2) and leaves the cursor at (1,0).
                    if (treeViewCalibList.Nodes["Node0"].Nodes[m_nCalibCurrCh].Nodes[m_nCalibCurrItem].Checked)
                    {
                        ItemData = treeViewCalibList.Nodes["Node0"].Nodes[m_nCalibCurrCh].Nodes[m_nCalibCurrItem].Tag as WCalibItemData;
                        m_nCalibCurrItem++;
                        if (m_nCalibCurrItem >= treeViewCalibList.Nodes["Node0"].Nodes[m_nCalibCurrCh].Nodes.Count)
                        {
                            m_nCalibCurrCh++;
                            m_nCalibCurrItem = 0;
                        }
                        return true;
                    }
                    else
                    {
                        m_nCalibCurrItem++;
                        if (m_nCalibCurrItem >= treeViewCalibList.Nodes["Node0"].Nodes[m_nCalibCurrCh].Nodes.Count)
                        {
                            m_nCalibCurrCh++;
                            m_nCalibCurrItem = 0;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the next checked channel node under "Node0" and advances m_nCheckCurrItem past
        /// it. It keeps its own cursor, separate from the item search above.
        /// </summary>
        private bool FindNextCheckedItem(ref WCalibChannelData ChannelData)
        {
            if (m_nCheckCurrItem >= treeViewCalibList.Nodes["Node0"].Nodes.Count)
            {
                return false;
            }

            for (int i = m_nCheckCurrItem; i < treeViewCalibList.Nodes["Node0"].Nodes.Count; i++)
            {
                // i starts at the cursor and both go up by one each pass, so Nodes[i] and
                // Nodes[m_nCheckCurrItem] refer to the same channel here. Example: cursor 1,
                // channel 1 unchecked and channel 2 checked gives channel 2 and leaves the cursor
                // at 3.
                if (treeViewCalibList.Nodes["Node0"].Nodes[m_nCheckCurrItem].Checked)
                {
                    ChannelData = treeViewCalibList.Nodes["Node0"].Nodes[i].Tag as WCalibChannelData;
                    m_nCheckCurrItem++;
                    return true;
                }
                else
                {
                    m_nCheckCurrItem++;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the first tree node, in depth-first order over the top four levels, whose Tag
        /// holds an item that is not yet Calibrated. It marks that item Calibrated and returns it
        /// with its node. Each call therefore hands out a new item, and the method returns false
        /// once every tagged node is calibrated; the flags are not cleared here. Any non-null Tag
        /// in these levels must be an EdustatCalibItemData, or the cast throws.
        /// </summary>
        private bool FindNextItemED(ref EdustatCalibItemData item, ref TreeNode node)
        {
            for (int i = 0; i < treeViewCalibList.Nodes.Count; i++)
            {
                if (treeViewCalibList.Nodes[i].Tag != null)
                {
                    item = (EdustatCalibItemData)treeViewCalibList.Nodes[i].Tag;
                    if (!item.Calibrated)
                    {
                        item.Calibrated = true;
                        // The item is stored back into Tag after the flag is set, so the change
                        // stays on the node whether EdustatCalibItemData is a class or a struct.
                        treeViewCalibList.Nodes[i].Tag = item;
                        node = treeViewCalibList.Nodes[i];
                        return true;
                    }
                }
                
                for (int j = 0; j < treeViewCalibList.Nodes[i].Nodes.Count; j++)
                {
                    if (treeViewCalibList.Nodes[i].Nodes[j].Tag != null)
                    {
                        item = (EdustatCalibItemData)treeViewCalibList.Nodes[i].Nodes[j].Tag;
                        if (!item.Calibrated)
                        {
                            item.Calibrated = true;
                            treeViewCalibList.Nodes[i].Nodes[j].Tag = item;
                            node = treeViewCalibList.Nodes[i].Nodes[j];
                            return true;
                        }
                    }

                    for (int k = 0; k < treeViewCalibList.Nodes[i].Nodes[j].Nodes.Count; k++)
                    {
                        if (treeViewCalibList.Nodes[i].Nodes[j].Nodes[k].Tag != null)
                        {
                            item = (EdustatCalibItemData)treeViewCalibList.Nodes[i].Nodes[j].Nodes[k].Tag;
                            if (!item.Calibrated)
                            {
                                item.Calibrated = true;
                                treeViewCalibList.Nodes[i].Nodes[j].Nodes[k].Tag = item;
                                node = treeViewCalibList.Nodes[i].Nodes[j].Nodes[k];
                                return true;
                            }
                        }

                        for (int l = 0; l < treeViewCalibList.Nodes[i].Nodes[j].Nodes[k].Nodes.Count; l++)
                        {
                            if (treeViewCalibList.Nodes[i].Nodes[j].Nodes[k].Nodes[l].Tag != null)
                            {
                                item = (EdustatCalibItemData)treeViewCalibList.Nodes[i].Nodes[j].Nodes[k].Nodes[l].Tag;
                                if (!item.Calibrated)
                                {
                                    item.Calibrated = true;
                                    treeViewCalibList.Nodes[i].Nodes[j].Nodes[k].Nodes[l].Tag = item;
                                    node = treeViewCalibList.Nodes[i].Nodes[j].Nodes[k].Nodes[l];
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        #region Graph Operation
        /// <summary>
        /// With the zoom button checked, graph clicks zoom around the pointer; unchecking it turns
        /// off graph interaction.
        /// </summary>
        private void toolStripButtonZoom_Click(object sender, EventArgs e)
        {
            if (toolStripButtonZoom.Checked)
            {
                CalibGraph.InteractionModeDefault = GraphDefaultInteractionMode.ZoomAroundPoint;
            }
            else
            {
                CalibGraph.InteractionModeDefault = GraphDefaultInteractionMode.None;
            }
        }

        private void toolStripButtonRedraw_Click(object sender, EventArgs e)
        {
            // Restores the graph's axes to their state before any zoom or pan.
            CalibGraph.ResetZoomPan();
        }

    

        #endregion

        private void Calibration_FormClosing(object sender, FormClosingEventArgs e)
        {
            // If FileSaveCheckV2 returns false the close is cancelled and the device is left as
            // is.
            if (!FileSaveCheckV2())
            {
                e.Cancel = true;
                return;
            }

            // The connection flag is recomputed from the device handle, so the calibration disable
            // call is sent only when a USB device is present.
            m_bEDConnected = (m_Edustat.USBDevice == null) ? false : true;
            if (m_bEDConnected)
            {
                m_Edustat.Calib_Enable(false, 0, 0);
            }
        }

        private void toolStripButtonPause_Click(object sender, EventArgs e)
        {
            // Only raises the pause flag and greys out the button; this handler does not re-enable
            // it.
            m_bPause = true;
            toolStripButtonPause.Enabled = false;
        }


        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            // Selects the first entry of chidx in voltage mode, then connects the server and
            // calibration with fixed arguments. Unlike the menu handler, it does not store the
            // connection result in m_bWSConnected or refresh the buttons.
            calibCtrl.SelectChannel(chidx[0]);
            calibCtrl.SelectMode(chidx[0], WCalibDevMode.Voltage);

            wServerIf.ConnectServer(Handle);
            wServerIf.ConnectCalib(0, 5, 5);
        }

        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            // The two DCS output buttons make the same call and differ only in the third argument,
            // 0 here and 1 below.
            wServerIf.OutputDcs(5, 5, 0, true);

        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            wServerIf.OutputDcs(5, 5, 1, true);
        }

        private void calibrationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The Calibration and Check menu items act as a pair: choosing one unchecks the other.
            // The list is rebuilt only when a file is open.
            calibrationToolStripMenuItem.Checked = true;
            checkToolStripMenuItem.Checked = false;
            if (m_FileOpenStatus != FileOpenStatus.NotOpened)
            {
                UpdateCalibrationListV2();
            }
        }

        private void checkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Switches the tree to the check list; with no file open, only the menu checks change.
            calibrationToolStripMenuItem.Checked = false;
            checkToolStripMenuItem.Checked = true;
            if (m_FileOpenStatus != FileOpenStatus.NotOpened)
            {
                UpdateCheckListV2();
            }            
        }
    }
}
