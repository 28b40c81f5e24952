/*
 * Runs an automated calibration of the device behind m_Edustat against a DVM, one state step per
 * timer tick. For each item found by FindNextItemED, Init sets up the calibrator, device, graph
 * and log. Control and DVMRead1 then alternate over five fit points, and Result fits gain, offset
 * and R². InspectInit, followed by Inspect and DVMRead2 alternating, checks four points, and
 * Report lists their errors before returning to Init. When no item remains, End stops the timer
 * and resets the controls. Progress between ticks is carried only in fields: m_CalibStatusED,
 * m_EustatCalibItem, m_CurrentCalibNode and m_FormatStringUnit.
 */
using System;
using System.Windows.Forms;

namespace MyCyUSB
{
    public partial class Calibration : Form
    {
        /// <summary>
        /// Timer handler that advances the calibration state machine by at most one state per tick.
        /// A value is commanded in one state (Control, Inspect) and read back in the next
        /// (DVMRead1, DVMRead2), so the timer interval is the only time between setting an output
        /// and reading the DVM. Each case assigns the next state itself, and a case that leaves
        /// m_CalibStatusED unchanged simply runs again on the next tick.
        /// </summary>
        private void timerCalibED_Tick(object sender, EventArgs e)
        {
            // m_InitTime must be set before the timer is enabled, because the elapsed time is
            // measured from it on every tick, whatever the state.
            TimeSpan ts = DateTime.Now - m_InitTime;
            // Only the Hours, Minutes and Seconds components are shown, so whole days drop out.
            // After 1 day, 2 h, 3 min and 4 s the label reads 02:03:04. D2 pads each part to two
            // digits.
            toolStripLabelElapsedTime.Text = ts.Hours.ToString("D2") + ":" + ts.Minutes.ToString("D2") + ":" + ts.Seconds.ToString("D2");

            // A state value with no case below passes through this switch unchanged, so the
            // handler does nothing for it on every tick.
            switch (m_CalibStatusED)
            {
                case (CalibStatusED.Init):
                    // FindNextItemED updates both the item and its tree node through ref. A false
                    // result moves the run to End, which is handled on the next tick.
                    if (!FindNextItemED(ref m_EustatCalibItem, ref m_CurrentCalibNode))
                    {

                        m_CalibStatusED = CalibStatusED.End;
                    }
                    else
                    {
                        // TEMPIN items get no setup here. The break leaves the state at Init, so
                        // the next tick calls FindNextItemED again with the same ref fields.
                        if (m_EustatCalibItem.ItemType == EdustatCalibItemData.CalibItemType.TEMPIN)
                        {
                            break;
                        }

                        // The tree view is updated before any hardware setup. The node is marked,
                        // every group is collapsed, and the node's parent is expanded and scrolled
                        // to the top. The current node must have a parent, or the Parent accesses
                        // below throw a NullReferenceException.
                        ToggleImageCurrentCalibTreeNode();
                        treeViewCalibList.CollapseAll();
                        m_CurrentCalibNode.Parent.Expand();
                        treeViewCalibList.TopNode = m_CurrentCalibNode.Parent;

                        // Every branch selects the calibrator channel and mode, initialises the
                        // device with Calib_InitCtrl, drives the output to 0 and moves to Control.
                        // Only the CONTROL and MEASURE branches also reset the graph axes, the
                        // unit format and the result log for the new item.
                        switch (m_EustatCalibItem.ItemType)
                        {
                            case (EdustatCalibItemData.CalibItemType.CONTROL):
                                #region case (CalibItemData.CalibItemType.CONTROL)
                                // CONTROL items use calibrator channel 0. SelectChannel is called
                                // only when the current channel differs, so consecutive items on
                                // channel 0 do not switch it again.
                                if (calibCtrl.CurrentChannel != 0)
                                {
                                    calibCtrl.SelectChannel(0);
                                }

                                switch (m_EustatCalibItem.ItemMode)
                                {
                                    case (EdustatCalibItemData.CalibItemMode.POT):
                                        #region case (CalibItemData.CalibItemMode.POT)
                                        // Voltage mode on the calibrator goes with the POT item
                                        // mode and current mode with GAL. As with the channel,
                                        // SelectMode is only called on a change.
                                        if (calibCtrl.CurrentCalibMode != WCalibCtrl.CalibMode.Voltage)
                                        {
                                            calibCtrl.SelectMode(WCalibCtrl.CalibMode.Voltage);
                                        }
                                        // The item-mode enum value is sent as the device mode
                                        // byte, along with the item's range and filter selection.
                                        m_Edustat.Calib_InitCtrl((byte)EdustatCalibItemData.CalibItemMode.POT,
                                                                m_EustatCalibItem.RangeIndex,
                                                                m_EustatCalibItem.FilterIndex,
                                                                true);
                                        // The output is set to 0 before the cell is enabled. The
                                        // first real fit value is commanded by the Control state
                                        // on the next tick, not here.
                                        m_Edustat.Calib_SetCtrlVal(0);
                                        m_Edustat.Calib_EnableCell(true, true);

                                        m_CalibStatusED = CalibStatusED.Control;


                                        // m_FormatStringUnit formats every Set, DVM and Read value
                                        // that later states write to listBoxRes, so it is chosen
                                        // per item. Here it uses engineering notation with a volt
                                        // suffix.
                                        m_FormatStringUnit = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S4'V'");

                                        // Clearing the graph removes points left from the previous
                                        // item before the new fit points are appended to Plots[0].
                                        CalibGraph.ClearData();
                                        CalibGraph.XAxes[0].MajorDivisions.LabelFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'V'");
                                        CalibGraph.YAxes[0].MajorDivisions.LabelFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'V'");

                                        // Both axes span the selected voltage range plus a tenth
                                        // of it on each side. With VRangeVal[vrange] = 10 the
                                        // range is -11 to 11, so full-scale points fall inside the
                                        // plot area.
                                        CalibGraph.XAxes[0].Range = new NationalInstruments.UI.Range(-m_EustatCalibItem.VRangeVal[m_EustatCalibItem.RangeIndex.vrange] - m_EustatCalibItem.VRangeVal[m_EustatCalibItem.RangeIndex.vrange] / 10,
                                                                                               m_EustatCalibItem.VRangeVal[m_EustatCalibItem.RangeIndex.vrange] + m_EustatCalibItem.VRangeVal[m_EustatCalibItem.RangeIndex.vrange] / 10);
                                        CalibGraph.YAxes[0].Range = new NationalInstruments.UI.Range(-m_EustatCalibItem.VRangeVal[m_EustatCalibItem.RangeIndex.vrange] - m_EustatCalibItem.VRangeVal[m_EustatCalibItem.RangeIndex.vrange] / 10,
                                                                                                   m_EustatCalibItem.VRangeVal[m_EustatCalibItem.RangeIndex.vrange] + m_EustatCalibItem.VRangeVal[m_EustatCalibItem.RangeIndex.vrange] / 10);

                                        // Insert Calib Start
                                        listBoxRes.Items.Clear();
                                        // The log is cleared and headed with the mode and node
                                        // text. DVMRead1 then appends one line per point, and
                                        // Result appends the fit figures after a second dashed
                                        // line.
                                        listBoxRes.Items.Add("[CONTROL-VOLTAGE-" + m_CurrentCalibNode.Text + "] - Calibrating");
                                        listBoxRes.Items.Add("----------------------------------------------------");
                                        // Insert Calib Start
                                        #endregion
                                        break;
                                    case (EdustatCalibItemData.CalibItemMode.GAL):
                                        #region case (CalibItemData.CalibItemMode.GAL)
                                        // This is the same setup as the POT branch, but in current
                                        // mode, with ampere units and the current range list
                                        // IRangeVal indexed by RangeIndex.irange.
                                        if (calibCtrl.CurrentCalibMode != WCalibCtrl.CalibMode.Current)
                                        {
                                            calibCtrl.SelectMode(WCalibCtrl.CalibMode.Current);
                                        }
                                        // The GAL enum value is passed as the mode byte, the
                                        // counterpart of the POT call above.
                                        m_Edustat.Calib_InitCtrl((byte)EdustatCalibItemData.CalibItemMode.GAL,
                                                                        m_EustatCalibItem.RangeIndex,
                                                                        m_EustatCalibItem.FilterIndex,
                                                                        true);
                                        m_Edustat.Calib_SetCtrlVal(0);
                                        m_Edustat.Calib_EnableCell(true, true);

                                        m_CalibStatusED = CalibStatusED.Control;

                                        m_FormatStringUnit = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S4'A'");

                                        CalibGraph.ClearData();
                                        CalibGraph.XAxes[0].MajorDivisions.LabelFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'A'");
                                        CalibGraph.YAxes[0].MajorDivisions.LabelFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'A'");
                                        // For example, IRangeVal[irange] = 0.001 gives both axes a
                                        // span of -0.0011 to 0.0011 A.
                                        CalibGraph.XAxes[0].Range = new NationalInstruments.UI.Range(-m_EustatCalibItem.IRangeVal[m_EustatCalibItem.RangeIndex.irange] - m_EustatCalibItem.IRangeVal[m_EustatCalibItem.RangeIndex.irange] / 10,
                                                                                               m_EustatCalibItem.IRangeVal[m_EustatCalibItem.RangeIndex.irange] + m_EustatCalibItem.IRangeVal[m_EustatCalibItem.RangeIndex.irange] / 10);
                                        CalibGraph.YAxes[0].Range = new NationalInstruments.UI.Range(-m_EustatCalibItem.IRangeVal[m_EustatCalibItem.RangeIndex.irange] - m_EustatCalibItem.IRangeVal[m_EustatCalibItem.RangeIndex.irange] / 10,
                                                                                                   m_EustatCalibItem.IRangeVal[m_EustatCalibItem.RangeIndex.irange] + m_EustatCalibItem.IRangeVal[m_EustatCalibItem.RangeIndex.irange] / 10);

                                        // Insert Calib Start
                                        listBoxRes.Items.Clear();
                                        listBoxRes.Items.Add("[CONTROL-CURRENT-" + m_CurrentCalibNode.Text + "] - Calibrating");
                                        listBoxRes.Items.Add("----------------------------------------------------");
                                        // Insert Calib Start
                                        #endregion
                                        break;
                                }
                                #endregion
                                break;
                            case (EdustatCalibItemData.CalibItemType.MEASURE):
                                #region case (CalibItemData.CalibItemType.MEASURE)
                                // MEASURE items use the same channel 0 and the same mode switching
                                // as CONTROL. They differ in later states, where the commanded
                                // value is corrected first and the device's own reading is stored
                                // as well.
                                if (calibCtrl.CurrentChannel != 0)
                                {
                                    calibCtrl.SelectChannel(0);
                                }

                                switch (m_EustatCalibItem.ItemMode)
                                {
                                    case (EdustatCalibItemData.CalibItemMode.POT):
                                        #region case (CalibItemData.CalibItemMode.POT)
                                        if (calibCtrl.CurrentCalibMode != WCalibCtrl.CalibMode.Voltage)
                                        {
                                            calibCtrl.SelectMode(WCalibCtrl.CalibMode.Voltage);
                                        }
                                        m_Edustat.Calib_InitCtrl((byte)2, m_EustatCalibItem.RangeIndex, m_EustatCalibItem.FilterIndex, true);
                                        m_Edustat.Calib_SetCtrlVal(0);
                                        m_Edustat.Calib_EnableCell(true, true);

                                        m_CalibStatusED = CalibStatusED.Control;


                                        // The unit format matches the CONTROL-voltage setup, so
                                        // MEASURE log lines read in volts too.
                                        m_FormatStringUnit = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S4'V'");

                                        CalibGraph.ClearData();
                                        CalibGraph.XAxes[0].MajorDivisions.LabelFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'V'");
                                        CalibGraph.YAxes[0].MajorDivisions.LabelFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'V'");
                                        CalibGraph.XAxes[0].Range = new NationalInstruments.UI.Range(-m_EustatCalibItem.VRangeVal[m_EustatCalibItem.RangeIndex.vrange] - m_EustatCalibItem.VRangeVal[m_EustatCalibItem.RangeIndex.vrange] / 10,
                                                                                               m_EustatCalibItem.VRangeVal[m_EustatCalibItem.RangeIndex.vrange] + m_EustatCalibItem.VRangeVal[m_EustatCalibItem.RangeIndex.vrange] / 10);
                                        CalibGraph.YAxes[0].Range = new NationalInstruments.UI.Range(-m_EustatCalibItem.VRangeVal[m_EustatCalibItem.RangeIndex.vrange] - m_EustatCalibItem.VRangeVal[m_EustatCalibItem.RangeIndex.vrange] / 10,
                                                                                                   m_EustatCalibItem.VRangeVal[m_EustatCalibItem.RangeIndex.vrange] + m_EustatCalibItem.VRangeVal[m_EustatCalibItem.RangeIndex.vrange] / 10);

                                        // Insert Calib Start
                                        listBoxRes.Items.Clear();
                                        listBoxRes.Items.Add("[MEASURE-VOLTAGE-" + m_CurrentCalibNode.Text + "] - Calibrating");
                                        listBoxRes.Items.Add("----------------------------------------------------");
                                        // Insert Calib Start
                                        #endregion
                                        break;
                                    case (EdustatCalibItemData.CalibItemMode.GAL):
                                        #region case (CalibItemData.CalibItemMode.GAL)
                                        if (calibCtrl.CurrentCalibMode != WCalibCtrl.CalibMode.Current)
                                        {
                                            calibCtrl.SelectMode(WCalibCtrl.CalibMode.Current);
                                        }
                                        // As the manual calibration does, the current is measured in the
                                        // galvanostat mode.
                                        m_Edustat.Calib_InitCtrl((byte)EdustatCalibItemData.CalibItemMode.GAL, m_EustatCalibItem.RangeIndex, m_EustatCalibItem.FilterIndex, true);
                                        m_Edustat.Calib_SetCtrlVal(0);
                                        m_Edustat.Calib_EnableCell(true, true);

                                        m_CalibStatusED = CalibStatusED.Control;

                                        // Current units are used here, matching the current mode
                                        // selected on the calibrator above.
                                        m_FormatStringUnit = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S4'A'");

                                        CalibGraph.ClearData();
                                        CalibGraph.XAxes[0].MajorDivisions.LabelFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'A'");
                                        CalibGraph.YAxes[0].MajorDivisions.LabelFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S'A'");
                                        CalibGraph.XAxes[0].Range = new NationalInstruments.UI.Range(-m_EustatCalibItem.IRangeVal[m_EustatCalibItem.RangeIndex.irange] - m_EustatCalibItem.IRangeVal[m_EustatCalibItem.RangeIndex.irange] / 10,
                                                                                               m_EustatCalibItem.IRangeVal[m_EustatCalibItem.RangeIndex.irange] + m_EustatCalibItem.IRangeVal[m_EustatCalibItem.RangeIndex.irange] / 10);
                                        CalibGraph.YAxes[0].Range = new NationalInstruments.UI.Range(-m_EustatCalibItem.IRangeVal[m_EustatCalibItem.RangeIndex.irange] - m_EustatCalibItem.IRangeVal[m_EustatCalibItem.RangeIndex.irange] / 10,
                                                                                                   m_EustatCalibItem.IRangeVal[m_EustatCalibItem.RangeIndex.irange] + m_EustatCalibItem.IRangeVal[m_EustatCalibItem.RangeIndex.irange] / 10);

                                        // The header marks this as a MEASURE-CURRENT run, the same
                                        // prefix InspectInit builds later for this item.
                                        listBoxRes.Items.Clear();
                                        listBoxRes.Items.Add("[MEASURE-CURRENT-" + m_CurrentCalibNode.Text + "] - Calibrating");
                                        listBoxRes.Items.Add("----------------------------------------------------");
                                        break;
                                    #endregion
                                }
                                #endregion
                                break;
                            case (EdustatCalibItemData.CalibItemType.EXTOUT):
                                #region case (CalibItemData.CalibItemType.EXTOUT)
                                // EXTOUT items use calibrator channel 1, always in voltage mode.
                                if (calibCtrl.CurrentChannel != 1)
                                {
                                    calibCtrl.SelectChannel(1);
                                }
                                if (calibCtrl.CurrentCalibMode != WCalibCtrl.CalibMode.Voltage)
                                {
                                    calibCtrl.SelectMode(WCalibCtrl.CalibMode.Voltage);
                                }
                                // This overload of Calib_InitCtrl takes no range or filter, and
                                // the cell is not enabled for this item type.
                                m_Edustat.Calib_InitCtrl((byte)4, true);
                                m_Edustat.Calib_SetCtrlVal(0);

                                // Unlike the CONTROL and MEASURE branches, this branch leaves the
                                // graph, its axes, listBoxRes and m_FormatStringUnit as they are.
                                // Later log lines for the item use whatever unit format is already
                                // held in m_FormatStringUnit.
                                m_CalibStatusED = CalibStatusED.Control;
                                #endregion
                                break;
                            // For AUXIN, the calibrator is reset when any channel is selected, and
                            // the external output drives the aux input.
                            case (EdustatCalibItemData.CalibItemType.AUXIN):
                                #region case (CalibItemData.CalibItemType.AUXIN)
                                if (calibCtrl.CurrentChannel != -1)
                                {
                                    calibCtrl.Init();
                                }
                                // This is the same Calib_InitCtrl call as EXTOUT. In Control the
                                // AUXIN set values are corrected with ExtOutItemData's gain and
                                // offset, so that fit is used as it stands when AUXIN runs.
                                m_Edustat.Calib_InitCtrl((byte)4, true);
                                m_Edustat.Calib_SetCtrlVal(0);

                                m_CalibStatusED = CalibStatusED.Control;

                                // The unit format is set and the graph cleared, but the axis
                                // ranges and the log are not reset here.
                                m_FormatStringUnit = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S4'V'");
                                CalibGraph.ClearData();
                                break;
                                #endregion
                        }
                    }
                    break;
                // Control commands the value for the current fit point, CalibPointIndex, then
                // hands over to DVMRead1 so the reading happens on the next tick.
                case (CalibStatusED.Control):
                    #region CalibStatusED.Control
                    ToggleImageCurrentCalibTreeNode();

                    // Gain 1 and offset 0 are identity defaults, and only the MEASURE and AUXIN
                    // branches replace them.
                    double dGain = 1;
                    double dOffset = 0;

                    switch (m_EustatCalibItem.ItemType)
                    {
                        case (EdustatCalibItemData.CalibItemType.CONTROL):
                        case (EdustatCalibItemData.CalibItemType.EXTOUT):
                            #region case (EdustatCalibItemData.CalibItemType.CONTROL)
                            // CONTROL and EXTOUT send SetValue unchanged, so the DVM measures what
                            // the uncorrected output produces for that value.
                            m_Edustat.Calib_SetCtrlVal(m_EustatCalibItem.ResultData.SetValue[m_EustatCalibItem.CalibPointIndex]);
                            #endregion
                            break;
                        case (EdustatCalibItemData.CalibItemType.MEASURE):
                            #region case (EdustatCalibItemData.CalibItemType.MEASURE)
                            switch (m_EustatCalibItem.ItemMode)
                            {
                                case (EdustatCalibItemData.CalibItemMode.POT):
                                    #region case (EdustatCalibItemData.CalibItemMode.POT)
                                    // MEASURE-POT corrects the commanded voltage with the
                                    // CONTROL-voltage fit for the same vrange, read from
                                    // m_EdustatCalibData. For example, SetValue 1.0 with gain
                                    // 1.002 and offset -0.001 commands 1.001.
                                    dGain = m_EdustatCalibData.ControlVItemData[m_EustatCalibItem.RangeIndex.vrange].ResultData.ResultData.dGain;
                                    dOffset = m_EdustatCalibData.ControlVItemData[m_EustatCalibItem.RangeIndex.vrange].ResultData.ResultData.dOffset;
                                    m_Edustat.Calib_SetCtrlVal(m_EustatCalibItem.ResultData.SetValue[m_EustatCalibItem.CalibPointIndex] * dGain + dOffset);
                                    #endregion
                                    break;
                                case (EdustatCalibItemData.CalibItemMode.GAL):
                                    #region case (EdustatCalibItemData.CalibItemMode.GAL)
                                    // MEASURE-GAL applies the same correction, using the
                                    // CONTROL-current fit for the same irange.
                                    dGain = m_EdustatCalibData.ControlIItemData[m_EustatCalibItem.RangeIndex.irange].ResultData.ResultData.dGain;
                                    dOffset = m_EdustatCalibData.ControlIItemData[m_EustatCalibItem.RangeIndex.irange].ResultData.ResultData.dOffset;
                                    m_Edustat.Calib_SetCtrlVal(m_EustatCalibItem.ResultData.SetValue[m_EustatCalibItem.CalibPointIndex] * dGain + dOffset);
                                    #endregion
                                    break;
                            }
                            #endregion
                            break;
                        case (EdustatCalibItemData.CalibItemType.AUXIN):
                            #region case (EdustatCalibItemData.CalibItemType.AUXIN)
                            // AUXIN corrects with the EXTOUT fit, which is a single item rather
                            // than an array indexed by range.
                            dGain = m_EdustatCalibData.ExtOutItemData.ResultData.ResultData.dGain;
                            dOffset = m_EdustatCalibData.ExtOutItemData.ResultData.ResultData.dOffset;
                            m_Edustat.Calib_SetCtrlVal(m_EustatCalibItem.ResultData.SetValue[m_EustatCalibItem.CalibPointIndex] * dGain + dOffset);
                            #endregion
                            break;

                    }

                    // Every item type that reaches Control moves on to DVMRead1.
                    m_CalibStatusED = CalibStatusED.DVMRead1;
                    #endregion
                    break;
                // DVMRead1 records the point just commanded. It takes a DVM reading for every
                // type, plus the device's own reading for MEASURE and AUXIN, then plots and logs
                // the point and advances CalibPointIndex.
                case (CalibStatusED.DVMRead1):
                    #region CalibStatusED.DVMRead1
                    ToggleImageCurrentCalibTreeNode();

                    stCalibData stResultData;
                    // All fields of the struct are zeroed. This matters for paths that never call
                    // Calib_ReadData.
                    stResultData.dVoltage = stResultData.dCurrent = stResultData.dAuxVoltage = stResultData.dTemperature = 0.0;

                    switch (m_EustatCalibItem.ItemType)
                    {
                        case (EdustatCalibItemData.CalibItemType.CONTROL):
                            #region case (EdustatCalibItemData.CalibItemType.CONTROL)
                            switch (m_EustatCalibItem.ItemMode)
                            {
                                case (EdustatCalibItemData.CalibItemMode.POT):
                                    // The DVM reading is converted to double and its sign inverted
                                    // before it is stored. Every DVM read in this method applies
                                    // the same negation.
                                    m_EustatCalibItem.ResultData.DVMValue[m_EustatCalibItem.CalibPointIndex] = Convert.ToDouble(Dvm.ReadVoltDC()) * -1;
                                    break;
                                case (EdustatCalibItemData.CalibItemMode.GAL):
                                    m_EustatCalibItem.ResultData.DVMValue[m_EustatCalibItem.CalibPointIndex] = Convert.ToDouble(Dvm.ReadCurrDC()) * -1;
                                    break;
                            }
                            
                            // For output items the graph plots Set on X against DVM on Y.
                            CalibGraph.Plots[0].PlotXYAppend(m_EustatCalibItem.ResultData.SetValue[m_EustatCalibItem.CalibPointIndex], m_EustatCalibItem.ResultData.DVMValue[m_EustatCalibItem.CalibPointIndex]);

                            // The point line uses the unit format chosen in Init for this item.
                            listBoxRes.Items.Add("[Point " + m_EustatCalibItem.CalibPointIndex + "] Set : " + m_FormatStringUnit.FormatDouble(m_EustatCalibItem.ResultData.SetValue[m_EustatCalibItem.CalibPointIndex]) + "  DVM : " + m_FormatStringUnit.FormatDouble(m_EustatCalibItem.ResultData.DVMValue[m_EustatCalibItem.CalibPointIndex]));
                            #endregion
                            break;
                        case (EdustatCalibItemData.CalibItemType.MEASURE):
                            #region case (EdustatCalibItemData.CalibItemType.MEASURE)
                            // For MEASURE the device reading is taken before the DVM is read.
                            // stResultData then supplies dVoltage for POT or dCurrent for GAL.
                            m_Edustat.Calib_ReadData(out stResultData);
                            switch (m_EustatCalibItem.ItemMode)
                            {
                                case (EdustatCalibItemData.CalibItemMode.POT):
                                    m_EustatCalibItem.ResultData.DVMValue[m_EustatCalibItem.CalibPointIndex] = Convert.ToDouble(Dvm.ReadVoltDC()) * -1;
                                    m_EustatCalibItem.ResultData.ReadValue[m_EustatCalibItem.CalibPointIndex] = stResultData.dVoltage;
                                    break;
                                case (EdustatCalibItemData.CalibItemMode.GAL):
                                    m_EustatCalibItem.ResultData.DVMValue[m_EustatCalibItem.CalibPointIndex] = Convert.ToDouble(Dvm.ReadCurrDC()) * -1;
                                    m_EustatCalibItem.ResultData.ReadValue[m_EustatCalibItem.CalibPointIndex] = stResultData.dCurrent;
                                    break;
                            }

                            // For input items the DVM value goes on X and the device's reading on
                            // Y, the reverse of the roles in the CONTROL plot.
                            CalibGraph.Plots[0].PlotXYAppend(m_EustatCalibItem.ResultData.DVMValue[m_EustatCalibItem.CalibPointIndex], m_EustatCalibItem.ResultData.ReadValue[m_EustatCalibItem.CalibPointIndex]);

                            listBoxRes.Items.Add("[Point " + m_EustatCalibItem.CalibPointIndex + "] DVM : " + m_FormatStringUnit.FormatDouble(m_EustatCalibItem.ResultData.DVMValue[m_EustatCalibItem.CalibPointIndex]) + "  Read : " + m_FormatStringUnit.FormatDouble(m_EustatCalibItem.ResultData.ReadValue[m_EustatCalibItem.CalibPointIndex]));
                            #endregion
                            break;
                        case (EdustatCalibItemData.CalibItemType.EXTOUT):
                            #region case (EdustatCalibItemData.CalibItemType.EXTOUT)
                            // EXTOUT is read as a DVM voltage only, and no device reading is
                            // taken.
                            m_EustatCalibItem.ResultData.DVMValue[m_EustatCalibItem.CalibPointIndex] = Convert.ToDouble(Dvm.ReadVoltDC()) * -1;
                            CalibGraph.Plots[0].PlotXYAppend(m_EustatCalibItem.ResultData.SetValue[m_EustatCalibItem.CalibPointIndex], m_EustatCalibItem.ResultData.DVMValue[m_EustatCalibItem.CalibPointIndex]);

                            listBoxRes.Items.Add("[Point " + m_EustatCalibItem.CalibPointIndex + "] Set : " + m_FormatStringUnit.FormatDouble(m_EustatCalibItem.ResultData.SetValue[m_EustatCalibItem.CalibPointIndex]) + "  DVM : " + m_FormatStringUnit.FormatDouble(m_EustatCalibItem.ResultData.DVMValue[m_EustatCalibItem.CalibPointIndex]));
                            #endregion
                            break;
                        case (EdustatCalibItemData.CalibItemType.AUXIN):
                            #region case (EdustatCalibItemData.CalibItemType.AUXIN)
                            // AUXIN stores both the DVM voltage and the device's auxiliary
                            // voltage, dAuxVoltage, for the same point.
                            m_Edustat.Calib_ReadData(out stResultData);
                            m_EustatCalibItem.ResultData.DVMValue[m_EustatCalibItem.CalibPointIndex] = Convert.ToDouble(Dvm.ReadVoltDC()) * -1;
                            m_EustatCalibItem.ResultData.ReadValue[m_EustatCalibItem.CalibPointIndex] = stResultData.dAuxVoltage;

                            CalibGraph.Plots[0].PlotXYAppend(m_EustatCalibItem.ResultData.DVMValue[m_EustatCalibItem.CalibPointIndex], m_EustatCalibItem.ResultData.ReadValue[m_EustatCalibItem.CalibPointIndex]);

                            listBoxRes.Items.Add("[Point " + m_EustatCalibItem.CalibPointIndex + "] DVM : " + m_FormatStringUnit.FormatDouble(m_EustatCalibItem.ResultData.DVMValue[m_EustatCalibItem.CalibPointIndex]) + "  Read : " + m_FormatStringUnit.FormatDouble(m_EustatCalibItem.ResultData.ReadValue[m_EustatCalibItem.CalibPointIndex]));
                            #endregion
                            break;
                    }

                    // CalibPointIndex is a byte, hence the cast after the addition. This method
                    // only ever increments it, so it must be 0 when an item first enters Control
                    // for points 0 to 4 to be used.
                    m_EustatCalibItem.CalibPointIndex = (byte)(m_EustatCalibItem.CalibPointIndex + 1);
                    // After the fifth point, when index 4 becomes 5, the fit is computed;
                    // otherwise Control commands the next point. SetValue, DVMValue and ReadValue
                    // must each hold at least five entries.
                    if (m_EustatCalibItem.CalibPointIndex == 5)
                    {
                        m_CalibStatusED = CalibStatusED.Result;
                    }
                    else
                    {
                        m_CalibStatusED = CalibStatusED.Control;
                    }

                    #endregion
                    break;
                // Result fits the five stored points and draws the fitted line on Plots[1] over
                // the measured points on Plots[0].
                case (CalibStatusED.Result):
                    #region CalibStatusED.Result
                    ToggleImageCurrentCalibTreeNode();

                    switch (m_EustatCalibItem.ItemType)
                    {
                        case (EdustatCalibItemData.CalibItemType.CONTROL):
                        case (EdustatCalibItemData.CalibItemType.EXTOUT):
                            // Output items use ControlCalcCalib, and the fit line is drawn against
                            // SetValue to match the Set-versus-DVM points.
                            m_EustatCalibItem.ResultData.ControlCalcCalib();
                            CalibGraph.Plots[1].PlotXY(m_EustatCalibItem.ResultData.SetValue, m_EustatCalibItem.ResultData.FitValue);
                            break;
                        case (EdustatCalibItemData.CalibItemType.MEASURE):
                        case (EdustatCalibItemData.CalibItemType.AUXIN):
                            // Input items use MeasureCalcCalib, and the fit line is drawn against
                            // DVMValue to match the DVM-versus-Read points.
                            m_EustatCalibItem.ResultData.MeasureCalcCalib();
                            CalibGraph.Plots[1].PlotXY(m_EustatCalibItem.ResultData.DVMValue, m_EustatCalibItem.ResultData.FitValue);
                            break;

                    }



                    listBoxRes.Items.Add("----------------------------------------------------");
                    // Gain, offset and R² are printed with six decimals. The gain and offset
                    // stored in ResultData are the ones Inspect applies next.
                    listBoxRes.Items.Add("Gain     : " + m_EustatCalibItem.ResultData.ResultData.dGain.ToString("F6"));
                    listBoxRes.Items.Add("Offset   : " + m_EustatCalibItem.ResultData.ResultData.dOffset.ToString("F6"));
                    listBoxRes.Items.Add("R Square : " + m_EustatCalibItem.ResultData.RSquare.ToString("F6"));
                    m_CalibStatusED = CalibStatusED.InspectInit;
                    #endregion
                    break;
                // InspectInit starts the check pass. It builds the log label for the item, clears
                // the graph and the log, and moves to Inspect.
                case (CalibStatusED.InspectInit):
                    #region CalibStatusED.InspectInit

                    ToggleImageCurrentCalibTreeNode();

                    // strModeType stays empty for any type and mode pair not matched below.
                    string strModeType = "";

                    switch (m_EustatCalibItem.ItemType)
                    {
                        case (EdustatCalibItemData.CalibItemType.CONTROL):
                            #region case (EdustatCalibItemData.CalibItemType.CONTROL)
                            switch (m_EustatCalibItem.ItemMode)
                            {
                                case (EdustatCalibItemData.CalibItemMode.POT):
                                    strModeType = "CONTROL-VOLTAGE-";
                                    break;
                                case (EdustatCalibItemData.CalibItemMode.GAL):
                                    strModeType = "CONTROL-CURRENT-";
                                    break;
                            }
                            #endregion
                            break;
                        case (EdustatCalibItemData.CalibItemType.MEASURE):
                            #region case (EdustatCalibItemData.CalibItemType.MEASURE)
                            switch (m_EustatCalibItem.ItemMode)
                            {
                                case (EdustatCalibItemData.CalibItemMode.POT):
                                    strModeType = "MEASURE-VOLTAGE-";
                                    break;
                                case (EdustatCalibItemData.CalibItemMode.GAL):
                                    strModeType = "MEASURE-CURRENT-";
                                    break;
                            }
                            #endregion
                            break;
                        case (EdustatCalibItemData.CalibItemType.EXTOUT):
                            strModeType = "Ext.Out-VOLTAGE-";
                            break;
                        case (EdustatCalibItemData.CalibItemType.AUXIN):
                            strModeType = "Aux. In-VOLTAGE-";
                            break;
                    }
                    // Clearing the graph here drops both the fit points and the fit line drawn in
                    // Result.
                    CalibGraph.ClearData();

                    listBoxRes.Items.Clear();
                    listBoxRes.Items.Add("[" + strModeType + m_CurrentCalibNode.Text + "] - Inspecting");
                    listBoxRes.Items.Add("----------------------------------------------------");

                    m_CalibStatusED = CalibStatusED.Inspect;
                    #endregion
                    break;
                // Inspect commands one check point from ReportData and goes to DVMRead2, which
                // reads it on the next tick.
                case (CalibStatusED.Inspect):
                    #region CalibStatusED.Inspect

                    ToggleImageCurrentCalibTreeNode();

                    // InspectPointIndex must also be 0 when an item starts its check pass, because
                    // it is only incremented in DVMRead2.
                    double dSetValue = m_EustatCalibItem.ReportData.SetValue[m_EustatCalibItem.InspectPointIndex];

                    // The set value is corrected with this item's own fresh gain and offset, and
                    // this is done for every item type, including CONTROL and EXTOUT. For example,
                    // a check value of 0.5 with gain 0.998 and offset 0.002 commands 0.501.
                    m_Edustat.Calib_SetCtrlVal(dSetValue * m_EustatCalibItem.ResultData.ResultData.dGain + m_EustatCalibItem.ResultData.ResultData.dOffset);

                    m_CalibStatusED = CalibStatusED.DVMRead2;
                    #endregion
                    break;
                // DVMRead2 mirrors DVMRead1 but stores into ReportData at InspectPointIndex, whose
                // values the error calculation in Report uses.
                case (CalibStatusED.DVMRead2):
                    #region CalibStatusED.DVMRead2

                    ToggleImageCurrentCalibTreeNode();

                    stCalibData CalibVal;
                    // The device reading is taken for every type, though only MEASURE and AUXIN
                    // store a field from it.
                    m_Edustat.Calib_ReadData(out CalibVal);

                    switch (m_EustatCalibItem.ItemType)
                    {
                        case (EdustatCalibItemData.CalibItemType.CONTROL):
                            #region case (EdustatCalibItemData.CalibItemType.CONTROL)
                            switch (m_EustatCalibItem.ItemMode)
                            {
                                case (EdustatCalibItemData.CalibItemMode.POT):
                                    // Check-pass DVM readings use the same sign inversion as the
                                    // fit pass, so the errors compare like with like.
                                    m_EustatCalibItem.ReportData.DVMValue[m_EustatCalibItem.InspectPointIndex] = Convert.ToDouble(Dvm.ReadVoltDC()) * -1;
                                    break;
                                case (EdustatCalibItemData.CalibItemMode.GAL):
                                    m_EustatCalibItem.ReportData.DVMValue[m_EustatCalibItem.InspectPointIndex] = Convert.ToDouble(Dvm.ReadCurrDC()) * -1;
                                    break;
                            }
                            
                            CalibGraph.Plots[0].PlotXYAppend(m_EustatCalibItem.ReportData.SetValue[m_EustatCalibItem.InspectPointIndex], m_EustatCalibItem.ReportData.DVMValue[m_EustatCalibItem.InspectPointIndex]);

                            listBoxRes.Items.Add("[Point " + m_EustatCalibItem.InspectPointIndex + "] Set : " + m_FormatStringUnit.FormatDouble(m_EustatCalibItem.ReportData.SetValue[m_EustatCalibItem.InspectPointIndex]) + "  DVM : " + m_FormatStringUnit.FormatDouble(m_EustatCalibItem.ReportData.DVMValue[m_EustatCalibItem.InspectPointIndex]));
                            #endregion
                            break;
                        case (EdustatCalibItemData.CalibItemType.MEASURE):
                            #region case (EdustatCalibItemData.CalibItemType.MEASURE)
                            switch (m_EustatCalibItem.ItemMode)
                            {
                                case (EdustatCalibItemData.CalibItemMode.POT):
                                    m_EustatCalibItem.ReportData.DVMValue[m_EustatCalibItem.InspectPointIndex] = Convert.ToDouble(Dvm.ReadVoltDC()) * -1;
                                    m_EustatCalibItem.ReportData.ReadValue[m_EustatCalibItem.InspectPointIndex] = CalibVal.dVoltage;
                                    break;
                                case (EdustatCalibItemData.CalibItemMode.GAL):
                                    m_EustatCalibItem.ReportData.DVMValue[m_EustatCalibItem.InspectPointIndex] = Convert.ToDouble(Dvm.ReadCurrDC()) * -1;
                                    m_EustatCalibItem.ReportData.ReadValue[m_EustatCalibItem.InspectPointIndex] = CalibVal.dCurrent;
                                    break;
                            }
                            
                            // As in DVMRead1, input items plot the DVM value against the device
                            // reading.
                            CalibGraph.Plots[0].PlotXYAppend(m_EustatCalibItem.ReportData.DVMValue[m_EustatCalibItem.InspectPointIndex], m_EustatCalibItem.ReportData.ReadValue[m_EustatCalibItem.InspectPointIndex]);

                            listBoxRes.Items.Add("[Point " + m_EustatCalibItem.InspectPointIndex + "] DVM : " + m_FormatStringUnit.FormatDouble(m_EustatCalibItem.ReportData.DVMValue[m_EustatCalibItem.InspectPointIndex]) + "  Read : " + m_FormatStringUnit.FormatDouble(m_EustatCalibItem.ReportData.ReadValue[m_EustatCalibItem.InspectPointIndex]));
                            #endregion
                            break;
                        case (EdustatCalibItemData.CalibItemType.EXTOUT):
                            #region case (EdustatCalibItemData.CalibItemType.EXTOUT)
                            m_EustatCalibItem.ReportData.DVMValue[m_EustatCalibItem.InspectPointIndex] = Convert.ToDouble(Dvm.ReadVoltDC()) * -1;
                            CalibGraph.Plots[0].PlotXYAppend(m_EustatCalibItem.ReportData.SetValue[m_EustatCalibItem.InspectPointIndex], m_EustatCalibItem.ReportData.DVMValue[m_EustatCalibItem.InspectPointIndex]);

                            listBoxRes.Items.Add("[Point " + m_EustatCalibItem.InspectPointIndex + "] Set : " + m_FormatStringUnit.FormatDouble(m_EustatCalibItem.ReportData.SetValue[m_EustatCalibItem.InspectPointIndex]) + "  DVM : " + m_FormatStringUnit.FormatDouble(m_EustatCalibItem.ReportData.DVMValue[m_EustatCalibItem.InspectPointIndex]));
                            #endregion
                            break;
                        case (EdustatCalibItemData.CalibItemType.AUXIN):
                            #region case (EdustatCalibItemData.CalibItemType.AUXIN)
                            m_EustatCalibItem.ReportData.DVMValue[m_EustatCalibItem.InspectPointIndex] = Convert.ToDouble(Dvm.ReadVoltDC()) * -1;
                            m_EustatCalibItem.ReportData.ReadValue[m_EustatCalibItem.InspectPointIndex] = CalibVal.dAuxVoltage;
                            
                            CalibGraph.Plots[0].PlotXYAppend(m_EustatCalibItem.ReportData.DVMValue[m_EustatCalibItem.InspectPointIndex], m_EustatCalibItem.ReportData.ReadValue[m_EustatCalibItem.InspectPointIndex]);

                            listBoxRes.Items.Add("[Point " + m_EustatCalibItem.InspectPointIndex + "] DVM : " + m_FormatStringUnit.FormatDouble(m_EustatCalibItem.ReportData.DVMValue[m_EustatCalibItem.InspectPointIndex]) + "  Read : " + m_FormatStringUnit.FormatDouble(m_EustatCalibItem.ReportData.ReadValue[m_EustatCalibItem.InspectPointIndex]));
                            #endregion
                            break;
                    }


                    // After the fourth check point, when index 3 becomes 4, the device is set
                    // back. ReportData's SetValue, DVMValue and ReadValue need at least four
                    // entries.
                    m_EustatCalibItem.InspectPointIndex = (byte)(m_EustatCalibItem.InspectPointIndex + 1);
                    if (m_EustatCalibItem.InspectPointIndex == 4)
                    {
                        // The device is re-initialised, the cell disabled and the output set to 0
                        // once per item. The next item's Init sets the device up again.
                        m_Edustat.Calib_InitCtrl((byte)4, false);
                        m_Edustat.Calib_EnableCell(false, true);
                        m_Edustat.Calib_SetCtrlVal(0);
                        m_CalibStatusED = CalibStatusED.Report;
                    }
                    else
                    {
                        m_CalibStatusED = CalibStatusED.Inspect;

                    }
                    #endregion
                    break;
                // Report computes the error of each check point, lists the errors, and hands back
                // to Init for the next item.
                case (CalibStatusED.Report):
                    #region CalibStatusED.Report
                    ToggleImageCurrentCalibTreeNode();

                    switch (m_EustatCalibItem.ItemType)
                    {
                        case (EdustatCalibItemData.CalibItemType.CONTROL):
                        case (EdustatCalibItemData.CalibItemType.EXTOUT):
                            // Output items use CalcControlError and input items use
                            // CalcMeasureError, the same split as the fit in Result.
                            m_EustatCalibItem.ReportData.CalcControlError();
                            break;
                        case (EdustatCalibItemData.CalibItemType.MEASURE):
                        case (EdustatCalibItemData.CalibItemType.AUXIN):
                            m_EustatCalibItem.ReportData.CalcMeasureError();
                            break;
                    }
                    
                    listBoxRes.Items.Add("--------------------------------------");
                    listBoxRes.Items.Add("Error :");
                    // One line is printed for each entry in Error, however many it holds.
                    for (int i = 0; i < m_EustatCalibItem.ReportData.Error.Length; i++)
                    {
                        // Each error is formatted with a numeric pattern ending in a percent sign,
                        // and a new FormatString is built for every line.
                        listBoxRes.Items.Add("[Point " + i + "]" + (new NationalInstruments.UI.FormatString(
                                                                            NationalInstruments.UI.FormatStringMode.Numeric, "0.###0%")).FormatDouble(m_EustatCalibItem.ReportData.Error[i]));

                    }
                    // The state that takes effect is the last one assigned, Init, so the next tick
                    // looks for the next item.
                    m_CalibStatusED = CalibStatusED.Control;
                    m_CalibStatusED = CalibStatusED.Init;

                    #endregion
                    break;

                // End is reached once FindNextItemED reports no further item.
                case (CalibStatusED.End):
                    #region CalibStatusED.End
                    // The calibrator is reset, Start is re-enabled, and Pause and Stop are
                    // disabled.
                    calibCtrl.Init();
                    toolStripButtonStart.Enabled = true;
                    toolStripButtonPause.Enabled = false;
                    toolStripButtonStop.Enabled = false;
                    // Turning the timer off means no further ticks arrive, so m_CalibStatusED
                    // stays End until something else changes it.
                    timerCalibED.Enabled = false;
                    #endregion
                    break;
            }
        }
    }


}
