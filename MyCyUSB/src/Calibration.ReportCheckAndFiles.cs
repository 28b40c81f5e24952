/*
 * Builds an Excel report from the loaded calibration data, runs a timer-driven bit check of each
 * selected channel, and opens or creates calibration files after offering to save unsaved work.
 * The report handler saves a template workbook under the chosen path, adds one sheet per channel,
 * and fills a ten-row block for each current range, each voltage range and each enabled auxiliary
 * item. The timer handler is a state machine that moves one step per tick through Init,
 * CheckControl and CheckRead. It keeps its progress in m_eCheckStatus, m_nCheckIndex and
 * m_bCheckBase. Open and New both call FileSaveCheckV2 first and hook the new data object's Saved
 * event to WCalibData_Saved, which updates the title, m_FileOpenStatus and the INI entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Media;
using System.Windows.Forms;

using MyLibrary;
using MyCyUSB.Properties;

using Microsoft.Office.Interop.Excel;

namespace MyCyUSB
{
    public partial class Calibration : System.Windows.Forms.Form
    {
        #region (1.1)First Time Calibration Function
        //////////////////////////////////////////////////////////////////////////
        private void reportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //////////////////////////////////////////////////////////////////////////
            Microsoft.Office.Interop.Excel._Application objExcel;
            Microsoft.Office.Interop.Excel.Workbook objWorkbook;
            Microsoft.Office.Interop.Excel.Worksheet objWorksheet;
            Microsoft.Office.Interop.Excel.Range objCopyRange;

            // Top-left and bottom-right corners of the eight report blocks on a channel sheet.
            // Each block is ten rows followed by a blank row, so block n starts at row 1 + 11*n,
            // matching the index * 11 offsets below. Only eight blocks fit, so IRangeCount plus
            // VRangeCount plus the two auxiliary flags must total at most eight per channel; a
            // ninth block would index past this array.
            String[,] strCopyCell=new string[8,2]{ 	{"A1",	"G10"},
								    {"A12",	"G21"},
								    {"A23",	"G32"},
								    {"A34",	"G43"},
								    {"A45",	"G54"},
								    {"A56",	"G65"},
								    {"A67",	"G76"},
								    {"A78",	"G87"}};
            
            string strFileName;
            string strOpenFileName;

            //////////////////////////////////////////////////////////////////////////
            saveFileDialog.Title = "Save Report File";
            // The dialog opens in the Report folder under the all-users application data
            // directory, the same folder the template is read from.
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\OBRITRA LAB\\DEVICE CENTRE\\Calibration\\Report\\";
            saveFileDialog.AddExtension = true;
            saveFileDialog.DefaultExt = "xls";

            // Only the filter and extension are set here, not FileName. The dialog is shared with
            // FileSaveCheckV2, so it may open with a name left over from an earlier use, such as
            // "Untitled.wc".
            saveFileDialog.Filter = "Report files (*.xls)|*.xls";

            //////////////////////////////////////////////////////////////////////////
            //<!-- Save File
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The template workbook is opened from disk. The dialog's chosen path is used only
                // as the SaveAs target, so the template file itself is never written.
                strFileName = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\OBRITRA LAB\\DEVICE CENTRE\\Calibration\\Report\\Report-Basic.xlsx";
                strOpenFileName = saveFileDialog.FileName;

                // Set Excel Environment
                objExcel = new Microsoft.Office.Interop.Excel.ApplicationClass();
                objWorkbook = objExcel.Workbooks.Open(strFileName,
                    0, false, 5, "",
                    "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t",
                    true, true, 0, true,
                    1, 0);

                Object fileFormat = Microsoft.Office.Interop.Excel.XlFileFormat.xlWorkbookNormal;
                // The copy is saved under the user's path before any cell is written. From here
                // on, every write goes to that workbook and not to the template. Nothing later in
                // this method saves again, so the filled cells exist only in the open Excel window
                // until the user saves them there.
                objWorkbook.SaveAs(strOpenFileName,
                    fileFormat,
                    null, null, false,
                    false, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                    false, false, null,
                    null, true);

                // Add Sheet
                objWorkbook.Worksheets.Add(Type.Missing, objWorkbook.Worksheets["Channel1"], m_WCalibData.ChannelCount - objWorkbook.Worksheets.Count + 1, Type.Missing);
                // The Add call above places sheets after "Channel1", bringing the total to
                // ChannelCount + 1. For example, a template with 2 sheets and ChannelCount 4 gets
                // 4 - 2 + 1 = 3 new sheets, 5 in all. This loop then names sheets 2 to 5
                // "Channel1" to "Channel4", leaving sheet 1 unchanged.
                for (int i = 1; i < objWorkbook.Worksheets.Count; i++)
                {
                    (objWorkbook.Worksheets[i + 1] as Worksheet).Name = "Channel" + i.ToString();
                }

                // Copy Graph Sheet
                objCopyRange = (objWorkbook.Worksheets["Channel1"] as Worksheet).get_Range("A1", "G10");

                // Sheet 2 is "Channel1", so channel i is written to sheet i + 2. The copy source
                // is A1:G10 of that same sheet. Channel 1's first block is therefore copied onto
                // itself, and every later copy carries whatever has already been written into that
                // block.
                int nSheetNo = 2;

                //<!-- Progress Bar
                toolStripProgressBar.Maximum = m_WCalibData.ChannelCount;
                // One progress step is taken per channel, so the bar goes from 0 to ChannelCount.
                toolStripProgressBar.Minimum = 0;
                toolStripProgressBar.Value = 0;
                toolStripProgressBar.Step = 1;
                toolStripProgressBar.Visible = true;
                //-->

                // The window takes no input while the report is made from its data.
                this.Enabled = false;
                // Channel i of m_WCalibData fills sheet nSheetNo. Within a channel, blocks go in a
                // fixed order: all current ranges, then all voltage ranges, then auxiliary
                // voltage, then temperature.
                for (int i = 0; i < m_WCalibData.ChannelCount; i++)
                {
                    // index counts the blocks already placed on this sheet. It selects both the
                    // strCopyCell corners and the 11-row offset.
                    int index = 0;
                    WCalibChannelData chData = m_WCalibData.ChannelData[i];
                    objWorksheet = objWorkbook.Worksheets[nSheetNo];
                    Worksheet currentSheet = objWorksheet;

                    Microsoft.Office.Interop.Excel.Range anyrange = currentSheet.Cells;

                    // Column Width
                    currentSheet.get_Range("A1", "G1").ColumnWidth = 15;
                    // Columns A to G are widened and rows 1 to 114 are given a fixed height, which
                    // covers the rows of all eight blocks (the last ends at row 87).
                    currentSheet.get_Range("A1", "A114").RowHeight = 20;

                    // Each current range gets one block. The header shows the range limits and the
                    // target spec, and each inspection point gets one row of values and a verdict.
                    for (int j = 0; j < m_WCalibData.IRangeCount; j++)
                    {
                        WCalibItemData ItemData = chData.m_IItemData[j];
                        // The span is the full output range. For example, OutputMaxValue 1 and
                        // OutputMinValue -1 give 2, and every error below is a fraction of that.
                        double dSpan = ItemData.OutputMaxValue - ItemData.OutputMinValue;

                        // Pasting the template block first brings in its labels and formats. The
                        // cell writes that follow then overwrite the values at the same offsets.
                        objCopyRange.Copy(currentSheet.Cells.get_Range(strCopyCell[index, 0], strCopyCell[index, 1]));

                        // Header
                        anyrange[1 + index * 11, 2] = i + 1;
                        // Rows 1 to 3 of the block hold the channel number (one-based), the
                        // quantity type and the range row with its limits. Columns 3 and 7 of row
                        // 3 are left as the copy brought them.
                        anyrange[2 + index * 11, 2] = "Current";
                        anyrange[3 + index * 11, 1] = "Range - " + j.ToString();
                        // Values are written as formatted text in engineering notation with an
                        // ampere unit suffix, so these cells hold strings rather than numbers.
                        anyrange[3 + index * 11, 2] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'A'").FormatDouble(ItemData.OutputMaxValue);
                        anyrange[3 + index * 11, 4] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'A'").FormatDouble(ItemData.InputMaxValue);
                        anyrange[3 + index * 11, 5] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'A'").FormatDouble(ItemData.InputMinValue);
                        // The target spec is a fraction, and the percent pattern scales it by 100
                        // when displayed.
                        anyrange[3 + index * 11, 6] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Numeric, "0.###0%").FormatDouble(ItemData.InspectInfo.TargetSpec);

                        for (int k = 0; k < m_WCalibData.InspectPoint; k++)
                        {
                            // dInspect is how far the DVM reading is from the commanded control
                            // value, as a fraction of the span.
                            double dInspect = (ItemData.InspectInfo.ControlValues[k] - ItemData.InspectInfo.DVMValues[k]) / dSpan;
                            // dResult is how far the device's own reading is from the DVM reading,
                            // as a fraction of the same span.
                            double dResult = (ItemData.InspectInfo.DVMValues[k] - ItemData.InspectInfo.ReadValues[k]) / dSpan;
                            string strInspect;

                            // A point fails if either error exceeds the target spec in magnitude.
                            // For example, control 1.000, DVM 0.999, read 0.998 and span 2 give
                            // 0.0005 for both errors, which passes a spec of 0.001 but fails a
                            // spec of 0.0004.
                            if (Math.Abs(dInspect) > ItemData.InspectInfo.TargetSpec)
                                strInspect = "Fail";
                            else if (Math.Abs(dResult) > ItemData.InspectInfo.TargetSpec)
                                strInspect = "Fail";
                            else
                                strInspect = "Pass";

                            // Point k goes on block row 5 + k. Rows 5 to 10 lie inside the ten-row
                            // block, so up to six inspection points stay within it.
                            anyrange[5 + k + index * 11, 2] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'A'").FormatDouble(ItemData.InspectInfo.ControlValues[k]);
                            anyrange[5 + k + index * 11, 3] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'A'").FormatDouble(ItemData.InspectInfo.DVMValues[k]);
                            // The two error ratios are written as raw doubles, unlike the
                            // text-formatted readings, so the template's cell format decides how
                            // they are displayed.
                            anyrange[5 + k + index * 11, 4] = dInspect;
                            anyrange[5 + k + index * 11, 5] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'A'").FormatDouble(ItemData.InspectInfo.ReadValues[k]);
                            anyrange[5 + k + index * 11, 6] = dResult;
                            anyrange[5 + k + index * 11, 7] = strInspect;

                            if (strInspect == "Fail")
                            {
                                // The verdict cell is coloured one way for Fail and another way
                                // for Pass, set explicitly in both cases.
                                anyrange.get_Range(anyrange[5 + k + index * 11, 7], anyrange[5 + k + index * 11, 7]).Interior.Color = 0x000000FF;
                                anyrange.get_Range(anyrange[5 + k + index * 11, 7], anyrange[5 + k + index * 11, 7]).Font.Color = 0x00FFFFFF;
                            }
                            else
                            {
                                // A passing cell gets its own colours: its block may be a copy of one
                                // already filled.
                                anyrange.get_Range(anyrange[5 + k + index * 11, 7], anyrange[5 + k + index * 11, 7]).Interior.Color = 0x00FFFFFF;
                                anyrange.get_Range(anyrange[5 + k + index * 11, 7], anyrange[5 + k + index * 11, 7]).Font.Color = 0x00000000;
                            }
                        }

                        index++;
                    }

                    // Voltage ranges follow the current blocks in the same layout and use the same
                    // pass/fail rule. The only differences are the "Voltage" label and a volt
                    // suffix.
                    for (int j = 0; j < m_WCalibData.VRangeCount; j++)
                    {
                        WCalibItemData ItemData = chData.m_VItemData[j];
                        // Current and voltage blocks divide by the output span, while the
                        // auxiliary blocks below divide by the input span.
                        double dSpan = ItemData.OutputMaxValue - ItemData.OutputMinValue;

                        objCopyRange.Copy(currentSheet.Cells.get_Range(strCopyCell[index, 0], strCopyCell[index, 1]));

                        // Header
                        anyrange[1 + index * 11, 2] = i + 1;
                        anyrange[2 + index * 11, 2] = "Voltage";
                        anyrange[3 + index * 11, 1] = "Range - " + j.ToString();
                        anyrange[3 + index * 11, 2] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'V'").FormatDouble(ItemData.OutputMaxValue);
                        anyrange[3 + index * 11, 4] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'V'").FormatDouble(ItemData.InputMaxValue);
                        anyrange[3 + index * 11, 5] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'V'").FormatDouble(ItemData.InputMinValue);
                        anyrange[3 + index * 11, 6] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Numeric, "0.###0%").FormatDouble(ItemData.InspectInfo.TargetSpec);

                        for (int k = 0; k < m_WCalibData.InspectPoint; k++)
                        {
                            double dInspect = (ItemData.InspectInfo.ControlValues[k] - ItemData.InspectInfo.DVMValues[k]) / dSpan;
                            double dResult = (ItemData.InspectInfo.DVMValues[k] - ItemData.InspectInfo.ReadValues[k]) / dSpan;
                            string strInspect;

                            if (Math.Abs(dInspect) > ItemData.InspectInfo.TargetSpec)
                                strInspect = "Fail";
                            else if (Math.Abs(dResult) > ItemData.InspectInfo.TargetSpec)
                                strInspect = "Fail";
                            else
                                strInspect = "Pass";

                            anyrange[5 + k + index * 11, 2] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'V'").FormatDouble(ItemData.InspectInfo.ControlValues[k]);
                            anyrange[5 + k + index * 11, 3] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'V'").FormatDouble(ItemData.InspectInfo.DVMValues[k]);
                            anyrange[5 + k + index * 11, 4] = dInspect;
                            anyrange[5 + k + index * 11, 5] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'V'").FormatDouble(ItemData.InspectInfo.ReadValues[k]);
                            anyrange[5 + k + index * 11, 6] = dResult;
                            anyrange[5 + k + index * 11, 7] = strInspect;

                            if (strInspect == "Fail")
                            {
                                anyrange.get_Range(anyrange[5 + k + index * 11, 7], anyrange[5 + k + index * 11, 7]).Interior.Color = 0x000000FF;
                                anyrange.get_Range(anyrange[5 + k + index * 11, 7], anyrange[5 + k + index * 11, 7]).Font.Color = 0x00FFFFFF;
                            }
                            else
                            {
                                anyrange.get_Range(anyrange[5 + k + index * 11, 7], anyrange[5 + k + index * 11, 7]).Interior.Color = 0x00FFFFFF;
                                anyrange.get_Range(anyrange[5 + k + index * 11, 7], anyrange[5 + k + index * 11, 7]).Font.Color = 0x00000000;
                            }
                        }

                        index++;
                    }

                    // The auxiliary voltage block is added only when the data enables it. It uses
                    // the channel's single m_AuxVItemData instead of a per-range array.
                    if (m_WCalibData.AuxVoltage == true)
                    {
                        WCalibItemData ItemData = chData.m_AuxVItemData;
                        // Here the span comes from the input limits. For example, InputMaxValue 10
                        // and InputMinValue 0 give 10.
                        double dSpan = ItemData.InputMaxValue - ItemData.InputMinValue;

                        objCopyRange.Copy(currentSheet.Cells.get_Range(strCopyCell[index, 0], strCopyCell[index, 1]));

                        // Header
                        anyrange[1 + index * 11, 2] = i + 1;
                        anyrange[2 + index * 11, 2] = "Aux. Voltage";
                        anyrange[3 + index * 11, 1] = "Range";
                        anyrange[3 + index * 11, 2] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'V'").FormatDouble(ItemData.InputMaxValue);
                        // Columns 2 and 4 of the range row both show InputMaxValue.
                        anyrange[3 + index * 11, 4] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'V'").FormatDouble(ItemData.InputMaxValue);
                        anyrange[3 + index * 11, 5] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'V'").FormatDouble(ItemData.InputMinValue);
                        anyrange[3 + index * 11, 6] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Numeric, "0.###0%").FormatDouble(ItemData.InspectInfo.TargetSpec);

                        for (int k = 0; k < m_WCalibData.InspectPoint; k++)
                        {
                            // dInspect is fixed at zero, so only dResult, the DVM-versus-read
                            // error, can fail an auxiliary voltage point.
                            double dInspect = 0;
                            double dResult = (ItemData.InspectInfo.DVMValues[k] - ItemData.InspectInfo.ReadValues[k]) / dSpan;
                            string strInspect;

                            if (Math.Abs(dInspect) > ItemData.InspectInfo.TargetSpec)
                                strInspect = "Fail";
                            else if (Math.Abs(dResult) > ItemData.InspectInfo.TargetSpec)
                                strInspect = "Fail";
                            else
                                strInspect = "Pass";

                            // The control and inspect columns are written as empty strings, which
                            // clears anything the block copy carried into them.
                            anyrange[5 + k + index * 11, 2] = "";
                            anyrange[5 + k + index * 11, 3] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'V'").FormatDouble(ItemData.InspectInfo.DVMValues[k]);
                            anyrange[5 + k + index * 11, 4] = "";
                            anyrange[5 + k + index * 11, 5] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'V'").FormatDouble(ItemData.InspectInfo.ReadValues[k]);
                            anyrange[5 + k + index * 11, 6] = dResult;
                            anyrange[5 + k + index * 11, 7] = strInspect;

                            if (strInspect == "Fail")
                            {
                                anyrange.get_Range(anyrange[5 + k + index * 11, 7], anyrange[5 + k + index * 11, 7]).Interior.Color = 0x000000FF;
                                anyrange.get_Range(anyrange[5 + k + index * 11, 7], anyrange[5 + k + index * 11, 7]).Font.Color = 0x00FFFFFF;
                            }
                            else
                            {
                                anyrange.get_Range(anyrange[5 + k + index * 11, 7], anyrange[5 + k + index * 11, 7]).Interior.Color = 0x00FFFFFF;
                                anyrange.get_Range(anyrange[5 + k + index * 11, 7], anyrange[5 + k + index * 11, 7]).Font.Color = 0x00000000;
                            }
                        }

                        index++;
                    }

                    // The temperature block is added only when enabled. It uses m_AuxTItemData and
                    // the input span, like the auxiliary voltage block.
                    if (m_WCalibData.AuxTemperature == true)
                    {
                        WCalibItemData ItemData = chData.m_AuxTItemData;
                        double dSpan = ItemData.InputMaxValue - ItemData.InputMinValue;

                        objCopyRange.Copy(currentSheet.Cells.get_Range(strCopyCell[index, 0], strCopyCell[index, 1]));

                        // Header
                        anyrange[1 + index * 11, 2] = i + 1;
                        anyrange[2 + index * 11, 2] = "Temperature";
                        anyrange[3 + index * 11, 1] = "Range";
                        // Temperatures use a fixed two-decimal pattern with a degree-Celsius
                        // suffix rather than engineering prefixes.
                        anyrange[3 + index * 11, 2] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Numeric, "0.00°C").FormatDouble(ItemData.InputMaxValue);
                        anyrange[3 + index * 11, 4] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Numeric, "0.00°C").FormatDouble(ItemData.InputMaxValue);
                        anyrange[3 + index * 11, 5] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Numeric, "0.00°C").FormatDouble(ItemData.InputMinValue);
                        anyrange[3 + index * 11, 6] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Numeric, "0.###0%").FormatDouble(ItemData.InspectInfo.TargetSpec);

                        for (int k = 0; k < m_WCalibData.InspectPoint; k++)
                        {
                            double dInspect = 0;
                            // The temperature error compares the control value directly with the
                            // read value, with no DVM reading involved, so the DVM and inspect
                            // columns are blanked below.
                            double dResult = (ItemData.InspectInfo.ControlValues[k] - ItemData.InspectInfo.ReadValues[k]) / dSpan;
                            string strInspect;

                            if (Math.Abs(dInspect) > ItemData.InspectInfo.TargetSpec)
                                strInspect = "Fail";
                            else if (Math.Abs(dResult) > ItemData.InspectInfo.TargetSpec)
                                strInspect = "Fail";
                            else
                                strInspect = "Pass";

                            anyrange[5 + k + index * 11, 2] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "0.00°C").FormatDouble(ItemData.InspectInfo.ControlValues[k]);
                            anyrange[5 + k + index * 11, 3] = "";
                            anyrange[5 + k + index * 11, 4] = "";
                            anyrange[5 + k + index * 11, 5] = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "0.00°C").FormatDouble(ItemData.InspectInfo.ReadValues[k]);
                            anyrange[5 + k + index * 11, 6] = dResult;
                            anyrange[5 + k + index * 11, 7] = strInspect;

                            if (strInspect == "Fail")
                            {
                                anyrange.get_Range(anyrange[5 + k + index * 11, 7], anyrange[5 + k + index * 11, 7]).Interior.Color = 0x000000FF;
                                anyrange.get_Range(anyrange[5 + k + index * 11, 7], anyrange[5 + k + index * 11, 7]).Font.Color = 0x00FFFFFF;
                            }
                            else
                            {
                                anyrange.get_Range(anyrange[5 + k + index * 11, 7], anyrange[5 + k + index * 11, 7]).Interior.Color = 0x00FFFFFF;
                                anyrange.get_Range(anyrange[5 + k + index * 11, 7], anyrange[5 + k + index * 11, 7]).Font.Color = 0x00000000;
                            }
                        }

                        index++;
                    }

                    //<!-- Progress Bar
                    toolStripProgressBar.PerformStep();
                    // This lets the form repaint the progress bar between channels, because the
                    // Excel calls block the UI thread.
                    System.Windows.Forms.Application.DoEvents();
                    //-->

                    nSheetNo++;
                }
                // The form is re-enabled only after every channel sheet is filled.
                this.Enabled = true;

                //<!-- Progress Bar
                toolStripProgressBar.Value = toolStripProgressBar.Maximum;
                // The bar is hidden, and Excel is then made visible so the user can see the filled
                // workbook.
                toolStripProgressBar.Visible = false;
                //-->

                objExcel.Visible = true;
            }
            //-->
        }
        #endregion

        #region (2.1)Gain/Offset Calibraton
        //////////////////////////////////////////////////////////////////////////

        private void timerCheck_Tick(object sender, EventArgs e)
        {
            // Elapsed time since m_InitTime is shown as HH:MM:SS. Only the Hours component is
            // used, so whole days are dropped; 25 hours shows as 01.
            TimeSpan ts = DateTime.Now - m_InitTime;
            toolStripLabelElapsedTime.Text = ts.Hours.ToString("D2") + ":" + ts.Minutes.ToString("D2") + ":" + ts.Seconds.ToString("D2");

            // Each tick runs one state and sets the next one. For each of 16 bit indices, the
            // cycle is: CheckControl outputs the base code, CheckRead reads the baseline,
            // CheckControl outputs the bit pattern, and CheckRead reads and scores the result.
            switch (m_eCheckStatus)
            {
                // Init selects the next checked channel into m_ChannelData. When none is left, the
                // next tick runs End.
                case CheckStatus.Init:
                    // >> STEP 1
                    if (FindNextCheckedItem(ref m_ChannelData) == true)
                    {
                        // The bit index restarts at 0, the next read is a baseline, and the
                        // channel counts as passing until a bit fails.
                        m_nCheckIndex = 0;
                        m_bCheckBase = false;
                        m_bCheckPass = true;

                        // The arrays are reallocated whenever Init selects a channel, so only the
                        // current channel's row holds measurements. They are indexed by ChannelNo,
                        // which must therefore be below ChannelCount.
                        m_dCheckData = new double[m_WCalibData.ChannelCount, 16];
                        m_dCheckRefData = new double[m_WCalibData.ChannelCount, 16];
                        for (int i = 0; i < m_WCalibData.ChannelCount; i++)
                        {
                            for (int j = 0; j < 16; j++)
                            {
                                // The expected step for bit j is (OutputMaxValue + Offset) * 2 /
                                // 65536 * 2^j, taken from the current item's first voltage range
                                // for every row. For example, a sum of 10 gives 20 / 65536 ≈
                                // 0.000305 for bit 0 and 10 for bit 15.
                                m_dCheckRefData[i, j] = (m_ChannelData.m_VItemData[0].OutputMaxValue + m_ChannelData.m_VItemData[0].Offset) * 2 / 65536 * (1 << j);
                            }
                        }

                        // ni is the channel number, used for the hardware, the tree and the array
                        // rows. ns is the item index, and ns + 5 is what is passed to the server
                        // calls.
                        int ni = m_ChannelData.m_VItemData[0].ChannelNo;
                        int ns = m_ChannelData.m_VItemData[0].ItemIndex;

                        // chidx maps the channel number to the index calibCtrl expects. The
                        // channel is put into voltage mode before the server connects.
                        calibCtrl.SelectChannel(chidx[ni]);
                        calibCtrl.SelectMode(chidx[ni], WCalibDevMode.Voltage);

                        // Connect Server
                        wServerIf.ConnectServer(this.Handle);
                        // The same ns + 5 value is given as both arguments here and in every
                        // OutputDcs call below.
                        wServerIf.ConnectCalib(ni, (ushort)(ns + 5), (ushort)(ns + 5));

                        // Config DVM
                        Dvm.SetConfig(0);

                        // Reset Graph
                        CalibGraph.ClearData();
                        ((NationalInstruments.UI.ScaleLabeledDivisions)CalibGraph.XAxes[0].MajorDivisions).LabelFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Numeric, "x5");
                        ((NationalInstruments.UI.ScaleLabeledDivisions)CalibGraph.YAxes[0].MajorDivisions).LabelFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'V'");
                        // Both axes are reset and both plots drawn as points only. Plot 0 receives
                        // expected values and plot 1 measured values.
                        CalibGraph.XAxes[0].Mode = NationalInstruments.UI.AxisMode.Reset;
                        CalibGraph.YAxes[0].Mode = NationalInstruments.UI.AxisMode.Reset;
                        CalibGraph.Plots[0].LineStyle = NationalInstruments.UI.LineStyle.None;
                        CalibGraph.Plots[1].LineStyle = NationalInstruments.UI.LineStyle.None;
                        (CalibGraph.Plots[0] as NationalInstruments.UI.CartesianPlot).FillMode = NationalInstruments.UI.PlotFillMode.None;
                        (CalibGraph.Plots[1] as NationalInstruments.UI.CartesianPlot).FillMode = NationalInstruments.UI.PlotFillMode.None;

                        // Init Check Result List
                        listBoxRes.Items.Clear();

                        // The channel's node in the list gets image 5 while it is being checked.
                        // The final image is set when all 16 bits are done.
                        treeViewCalibList.Nodes["Node0"].Nodes[ni].ImageIndex = 5;

                        m_eCheckStatus = CheckStatus.CheckControl;
                    }
                    else
                    {
                        // End runs on the following tick, since this tick only records the new
                        // state.
                        m_eCheckStatus = CheckStatus.End;
                    }
                    break;
                // CheckControl sets the output level; the matching DVM read happens on the next
                // tick, in CheckRead.
                case CheckStatus.CheckControl:
                    {
                        int ni = m_ChannelData.m_VItemData[0].ChannelNo;
                        int ns = m_ChannelData.m_VItemData[0].ItemIndex;


                        // Before each bit's pattern, the base code m_usCheckBase is output so that
                        // CheckRead can take a fresh baseline.
                        if (m_bCheckBase == false)
                        {
                            wServerIf.OutputDcs((ushort)(ns + 5), (ushort)(ns + 5), m_usCheckBase, true);
                        }
                        else
                        {
                            // For indices 0 to 14, the output is the single bit ORed with 0x8000.
                            // Index 15 outputs 0x0000 instead.
                            if (m_nCheckIndex == 15)
                            {
                                wServerIf.OutputDcs((ushort)(ns + 5), (ushort)(ns + 5), 0x0000, true);
                            }
                            else
                            {
                                wServerIf.OutputDcs((ushort)(ns + 5), (ushort)(ns + 5), (ushort)((1 << m_nCheckIndex) | (0x8000)), true);
                            }
                        }

                        // Add Page
                        listBoxRes.Items.Clear();
                        // The list is cleared on every control step, so it shows only the current
                        // bit's expected and measured lines.
                        listBoxRes.Items.Add("[Ch" + ni.ToString() + " - Check");
                        listBoxRes.Items.Add("-----------");

                        m_eCheckStatus = CheckStatus.CheckRead;
                        break;
                    }
                // CheckRead either stores the baseline and returns to CheckControl, or measures
                // the bit and advances the index.
                case CheckStatus.CheckRead:
                    {
                        int ni = m_ChannelData.m_VItemData[0].ChannelNo;

                        if (m_bCheckBase == false)
                        {
                            // The baseline reading from the base code is kept in m_dCheckBaseVal,
                            // and m_bCheckBase switches the next CheckControl to output the bit
                            // pattern.
                            m_dCheckBaseVal = Convert.ToDouble(Dvm.ReadVoltDC());

                            m_eCheckStatus = CheckStatus.CheckControl;
                            m_bCheckBase = true;
                        }
                        else
                        {
                            m_dCheckVal = Convert.ToDouble(Dvm.ReadVoltDC());
 
                            // The measured step is the absolute difference from this bit's own
                            // baseline, so its sign does not matter.
                            m_dCheckData[ni, m_nCheckIndex] = Math.Abs(m_dCheckVal - m_dCheckBaseVal);

                            // Points are plotted at x = 2^index, so the x positions are 1, 2, 4
                            // and so on up to 32768.
                            CalibGraph.Plots[0].PlotXYAppend((1 << m_nCheckIndex), m_dCheckRefData[ni, m_nCheckIndex]);
                            CalibGraph.Plots[1].PlotXYAppend((1 << m_nCheckIndex), m_dCheckData[ni, m_nCheckIndex]);

                            listBoxRes.Items.Add("Expected : " + new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S2'V'").FormatDouble(m_dCheckRefData[ni, m_nCheckIndex]));
                            listBoxRes.Items.Add("Measured : " + new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S2'V'").FormatDouble(m_dCheckData[ni, m_nCheckIndex]));

                            // AddCheckList decides the verdict for this bit. On true, one
                            // MessageBeep with 300 is made if sound is enabled.
                            if (AddCheckList(ni,m_nCheckIndex))
                            {
                                if (soundToolStripMenuItem.Checked == true)
                                {
                                    MyLib mLib = new MyLib();
                                    mLib.MessageBeep(1000, 300);
                                }
                            }
                            else
                            {
                                // A single failing bit marks the whole channel as failed. The flag
                                // is only reset at the next Init.
                                m_bCheckPass = false;

                                if (soundToolStripMenuItem.Checked == true)
                                {
                                    MyLib mLib = new MyLib();
                                    mLib.MessageBeep(1000, 10);
                                    mLib.MessageBeep(1000, 10);
                                }
                            }
                            // Clearing m_bCheckBase makes the next bit start with a new baseline
                            // read.
                            m_bCheckBase = false;
                            m_nCheckIndex++;
                            // After index 15 the output is disabled and Init picks the next
                            // channel. The node image then becomes 4 if every bit passed and 3
                            // otherwise.
                            if (m_nCheckIndex == 16)
                            {
                                wServerIf.DisableDcs();

                                m_eCheckStatus = CheckStatus.Init;
                                treeViewCalibList.Nodes["Node0"].Nodes[ni].ImageIndex = m_bCheckPass ? 4 : 3;
                            }
                            else
                            {
                                m_eCheckStatus = CheckStatus.CheckControl;
                            }
                        }

                        break;
                    }
                case CheckStatus.End:
                    // End resets the controller, restores the toolbar to its idle state, stops the
                    // timer and drops the calibration connection.
                    calibCtrl.Init();

                    toolStripButtonStart.Enabled = true;
                    toolStripButtonPause.Enabled = false;
                    toolStripButtonStop.Enabled = false;
                    timerCheck.Enabled = false;

                    wServerIf.DisConnectCalib();
                    break;
            }

            // The pause check runs after the step, so the current state is kept and the machine
            // continues from it if the timer runs again.
            if (m_bPause == true)
            {
                toolStripButtonStart.Enabled = true;
                toolStripButtonStop.Enabled = true;
                timerCheck.Enabled = false;
            }

            // Stop moves the machine to Idle and disables the output before disconnecting, then
            // clears m_bStop so the next run starts clean.
            if (m_bStop == true)
            {
                m_eCheckStatus = CheckStatus.Idle;

                toolStripButtonStart.Enabled = true;
                toolStripButtonPause.Enabled = false;

                // Disable Dcs
                wServerIf.DisableDcs();
                wServerIf.DisConnectCalib();

                calibCtrl.Init();

                timerCheck.Enabled = false;
                m_bStop = false;
            }
        }
        #endregion

        private void FileOpenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A false return means the user cancelled the save prompt, and nothing is opened.
            if (FileSaveCheckV2() == false)
                return;

            FileListForm fileListForm = new FileListForm(m_strFileDir);
            if (fileListForm.ShowDialog() == DialogResult.OK)
            {
                // The file is loaded aside: the open data stays until the dialog's OK.
                WCalibData calibData = new WCalibData();
                // The handler is hooked before loading, so any later save of this object updates
                // the title and status.
                calibData.Saved += new EventHandler(WCalibData_Saved);
                calibData.InitCalibData();

                // The file is read into a separate object; the current m_WCalibData is replaced
                // only if the info dialog returns OK.
                calibData.LoadWCalibDataToFile(fileListForm.FileName);

                CalibInfo calibInfo = new CalibInfo(calibData);
                calibInfo.Text = "Open";
                if (calibInfo.ShowDialog() == DialogResult.OK)
                {
                    m_WCalibData = calibInfo.CalibData;
                    // The inspect flags are sized to the new data's InspectPoint count.
                    m_bInspectOk = new bool[m_WCalibData.InspectPoint];
                    // The leading * in the title marks the data as not yet saved. WCalibData_Saved
                    // rewrites the title without it.
                    this.Text = "Calibration - *" + Path.GetFileName(fileListForm.FileName);
                    m_strCalibFileName = fileListForm.FileName;

                    // After this, FileSaveCheckV2 will offer to save to m_strCalibFileName without
                    // asking for a path.
                    m_FileOpenStatus = FileOpenStatus.OpenedNNotSaved;
                    reportToolStripMenuItem.Enabled = true;
                    saveToolStripMenuItem.Enabled = true;
                    saveAsToolStripMenuItem.Enabled = true;

                    // Only the list for the mode checked in the menu is rebuilt. The result and
                    // report lists are rebuilt in either case.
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
        /// <summary>
        /// Returns false only when the user picks Cancel. Yes saves and records the file in the INI
        /// data, No discards, and any other status skips the prompt. In all of those cases it
        /// returns true.
        /// </summary>
        private bool FileSaveCheckV2()
        {
            if (m_FileOpenStatus == FileOpenStatus.OpenedNNotSaved)
            {
                Settings setting = new Settings();
                DialogResult result = MessageBox.Show(setting.strFileNotSaved, "Information", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk);
                // A titled file is saved straight to its known path.
                if (result == DialogResult.Yes)
                {
                    m_WCalibData.SaveWCalibDataToFile(m_strCalibFileName);

                    m_INIData.PreviousFileName = m_strCalibFileName;
                    m_INIData.SaveINIFile();
                }
                else if (result == DialogResult.Cancel)
                    return false;
            }
            else if (m_FileOpenStatus == FileOpenStatus.OpenedNNotSavedUtitled)
            {
                // An untitled file needs a path first. If the save dialog is cancelled after Yes,
                // nothing is saved, but the method still returns true.
                Settings setting = new Settings();
                DialogResult result = MessageBox.Show(setting.strFileNotSaved, "Information", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk);
                if (result == DialogResult.Yes)
                {
                    saveFileDialog.DefaultExt = "wc";
                    saveFileDialog.Filter = "Calibration files (*.wc)|*.wc";
                    // The save dialog is set up for .wc files here because it is shared with the
                    // report command, which sets an .xls filter.
                    saveFileDialog.FileName = Path.GetFileName("Untitled.wc");
                    saveFileDialog.InitialDirectory = m_strFileDir;
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        // The name is assigned before saving, so WCalibData_Saved, which reads
                        // m_strCalibFileName, sees the new path.
                        m_strCalibFileName = saveFileDialog.FileName;
                        m_WCalibData.SaveWCalibDataToFile(m_strCalibFileName);

                        m_INIData.PreviousFileName = m_strCalibFileName;
                        m_INIData.SaveINIFile();
                    }
                }
                else if (result == DialogResult.Cancel)
                    return false;
            }
            // Reached for Yes, No, or any status other than the two unsaved states.
            return true;
        }
        /// <summary>
        /// Creates empty calibration data after the save prompt. It mirrors the open handler but
        /// starts untitled, so the first save will ask for a path.
        /// </summary>
        private void FileNewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (FileSaveCheckV2() == false)
                return;

            WCalibData calibData = new WCalibData();
            calibData.Saved += new EventHandler(WCalibData_Saved);
            calibData.InitCalibData();

            CalibInfo calibInfo = new CalibInfo(calibData);
            calibInfo.Text = "New";
            if (calibInfo.ShowDialog() == DialogResult.OK)
            {
                m_WCalibData = calibInfo.CalibData;
                m_bInspectOk = new bool[m_WCalibData.InspectPoint];
                this.Text = "Calibration - *Untitled.wc";

                // The untitled status makes FileSaveCheckV2 show the save dialog instead of saving
                // to m_strCalibFileName.
                m_FileOpenStatus = FileOpenStatus.OpenedNNotSavedUtitled;
                reportToolStripMenuItem.Enabled = true;
                saveToolStripMenuItem.Enabled = true;
                saveAsToolStripMenuItem.Enabled = true;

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
        /// <summary>
        /// Runs when a hooked WCalibData raises Saved. It uses the current m_strCalibFileName, so
        /// that field must already hold the saved path.
        /// </summary>
        private void WCalibData_Saved(object sender, EventArgs e)
        {
            if (this != null)
            {
                // The title loses the * prefix and the status becomes saved, so the next
                // FileSaveCheckV2 skips its prompt.
                this.Text = "Calibration - " + Path.GetFileName(m_strCalibFileName);
                m_FileOpenStatus = FileOpenStatus.OpenedNSaved;

                IniReadWrite inirw = new IniReadWrite();
                // The saved path is written as InitFileName under the WC section of the INI file
                // named by m_strInIFile.
                inirw.INIWriteValue("WC", "InitFileName", m_strCalibFileName, m_strInIFile);
            }
        }
    }
}
