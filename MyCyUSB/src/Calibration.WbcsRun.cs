using System.Linq;

namespace MyCyUSB
{
    partial class Calibration
    {
        void timerCalib_Tick(object sender, System.EventArgs e)
        {
            System.TimeSpan elapsedAll = System.DateTime.Now - this.m_InitTime;
            toolStripLabelElapsedTime.Text = elapsedAll.Hours.ToString("D2") + ":" + elapsedAll.Minutes.ToString("D2") + ":" + elapsedAll.Seconds.ToString("D2");
            // The elapsed time is shown before the wait check, so the clock keeps updating while
            // the run is held. TimeSpan.Hours drops whole days, so the display wraps after 24
            // hours.
            if (this.m_bWait == true) return;

            NationalInstruments.UI.FormatString AFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.RealPrecision, "S5'A'");
            NationalInstruments.UI.FormatString VFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.RealPrecision, "S5'V'");
            
            // nControlCh is a local, so it is 0 at the start of every tick. Each state that drives
            // the output recomputes it from the item type instead of relying on the value set in
            // Init.
            ushort nControlCh = 0;

            switch (this.m_eCalibStatus)
            {
                case CalibStatus.Init:
                    // FindNextCheckedItem fills m_ItemData through ref. A false result ends the
                    // run.
                    if (this.FindNextCheckedItem(ref this.m_ItemData) == true)
                    {
                        // Each item restarts at control point 0.
                        this.m_nControlIdx = 0;

                        // Current and Voltage items both select their channel before setting the
                        // mode. AuxVoltage uses Voltage mode.
                        switch (this.m_ItemData.ItemType)
                        {
                            case eItemType.Current:
                                this.calibCtrl.SelectChannel(chidx[this.m_ItemData.ChannelNo]);
                                this.calibCtrl.SelectMode(chidx[this.m_ItemData.ChannelNo], WCalibDevMode.Current);
                                break;
                            case eItemType.Voltage:
                                this.calibCtrl.SelectChannel(chidx[this.m_ItemData.ChannelNo]);
                                this.calibCtrl.SelectMode(chidx[this.m_ItemData.ChannelNo], WCalibDevMode.Voltage);
                                break;
                            case eItemType.AuxVoltage:
                                this.calibCtrl.SelectChannel(chidx[this.m_ItemData.ChannelNo]);
                                this.calibCtrl.SelectMode(chidx[this.m_ItemData.ChannelNo], WCalibDevMode.Voltage);
                                break;
                        }
                        // Current items use ItemIndex as the control channel. Voltage and
                        // AuxVoltage items use ItemIndex + 5.
                        switch (this.m_ItemData.ItemType)
                        {
                            case eItemType.Current:
                                nControlCh = (ushort)this.m_ItemData.ItemIndex;
                                break;
                            case eItemType.Voltage:
                                nControlCh = (ushort)(this.m_ItemData.ItemIndex + 5);
                                break;
                            case eItemType.AuxVoltage:
                                nControlCh = (ushort)(this.m_ItemData.ItemIndex + 5);
                                break;
                            default:
                                nControlCh = 0;
                                break;
                        }
                        // The server connection is made again for each item before the calibration
                        // path is connected.
                        this.wServerIf.ConnectServer(this.Handle);
                        this.wServerIf.ConnectCalib(this.m_ItemData.ChannelNo, nControlCh, nControlCh);

                        // The DVM is configured with 1 for current items and 0 for both voltage
                        // item types.
                        switch (this.m_ItemData.ItemType)
                        {
                            case eItemType.Current:
                                this.Dvm.SetConfig(1);
                                break;
                            case eItemType.Voltage:
                                this.Dvm.SetConfig(0);
                                break;
                            case eItemType.AuxVoltage:
                                this.Dvm.SetConfig(0);
                                break;
                        }
                        CalibGraph.ClearData();

                        switch (this.m_ItemData.ItemType)
                        {
                            case eItemType.Current:
                                CalibGraph.XAxes[0].MajorDivisions.LabelFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.RealPrecision, "S'A'");
                                CalibGraph.YAxes[0].MajorDivisions.LabelFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.RealPrecision, "S'A'");
                                // Each bound is widened by a tenth of its own value. Worked
                                // example: -5..10 becomes -5.5..11. A bound of 0 is not widened.
                                CalibGraph.XAxes[0].Range = new NationalInstruments.UI.Range(this.m_ItemData.OutputMinValue + (this.m_ItemData.OutputMinValue / 10.0), this.m_ItemData.OutputMaxValue + (this.m_ItemData.OutputMaxValue / 10.0));
                                break;
                            case eItemType.Voltage:
                                CalibGraph.XAxes[0].MajorDivisions.LabelFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.RealPrecision, "S'V'");
                                CalibGraph.YAxes[0].MajorDivisions.LabelFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.RealPrecision, "S'V'");
                                CalibGraph.XAxes[0].Range = new NationalInstruments.UI.Range(this.m_ItemData.OutputMinValue + (this.m_ItemData.OutputMinValue / 10.0), this.m_ItemData.OutputMaxValue + (this.m_ItemData.OutputMaxValue / 10.0));
                                break;
                            case eItemType.AuxVoltage:
                                CalibGraph.XAxes[0].MajorDivisions.LabelFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.RealPrecision, "S'V'");
                                CalibGraph.YAxes[0].MajorDivisions.LabelFormat = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.RealPrecision, "S'V'");
                                // AuxVoltage scales the X axis from the input range rather than
                                // the output range.
                                CalibGraph.XAxes[0].Range = new NationalInstruments.UI.Range(this.m_ItemData.InputMinValue + (this.m_ItemData.InputMinValue / 10.0), this.m_ItemData.InputMaxValue + (this.m_ItemData.InputMaxValue / 10.0));
                                break;
                        }
                        // X stays fixed at the computed range while Y autoscales to the readings.
                        CalibGraph.XAxes[0].Mode = NationalInstruments.UI.AxisMode.Fixed;
                        CalibGraph.YAxes[0].Mode = NationalInstruments.UI.AxisMode.AutoScaleLoose;

                        // During point collection the plots show markers only. CalibCalc switches
                        // them to solid lines for the fitted results.
                        CalibGraph.Plots[0].LineStyle = NationalInstruments.UI.LineStyle.None;
                        CalibGraph.Plots[1].LineStyle = NationalInstruments.UI.LineStyle.None;

                        CalibGraph.Plots[0].FillMode = NationalInstruments.UI.PlotFillMode.None;
                        CalibGraph.Plots[1].FillMode = NationalInstruments.UI.PlotFillMode.None;


                        this.listBoxRes.Items.Clear();

                        // Tree icons are updated only when the channel changes. The previous
                        // channel node becomes image 4 unless it is already image 3, which is
                        // kept. A value of -1 for m_nOldChannelIdx means no channel has been
                        // marked yet.
                        if (this.m_nOldChannelIdx != this.m_ItemData.ChannelNo)
                        {
                            this.treeViewCalibList.Nodes["Node0"].Nodes[this.m_ItemData.ChannelNo].ImageIndex = 5;

                            if (this.m_nOldChannelIdx != -1 && this.treeViewCalibList.Nodes["Node0"].Nodes[this.m_nOldChannelIdx].ImageIndex != 3)
                            {
                                this.treeViewCalibList.Nodes["Node0"].Nodes[this.m_nOldChannelIdx].ImageIndex = 4;
                            }
                            this.m_nOldChannelIdx = this.m_ItemData.ChannelNo;
                        }
                        this.treeViewCalibList.Nodes["Node0"].Nodes[this.m_ItemData.ChannelNo].Nodes[(int)this.m_ItemData.Tag].ImageIndex = 5;
                        this.m_eCalibStatus = CalibStatus.CalibControl;
                    }
                    else
                    {
                        // When no checked item remains, the last channel node gets the same icon
                        // update as a channel change before the run moves to End.
                        if (this.m_nOldChannelIdx != -1 && this.treeViewCalibList.Nodes["Node0"].Nodes[this.m_nOldChannelIdx].ImageIndex != 3)
                        {
                            this.treeViewCalibList.Nodes["Node0"].Nodes[this.m_nOldChannelIdx].ImageIndex = 4;
                        }
                        this.m_eCalibStatus = CalibStatus.End;
                    }
                    break;
                case CalibStatus.CalibControl:
                    // Each new output point restarts the skip count at 5 and clears both read
                    // flags. AuxVoltage presets m_bDVMRead to true so that the read state skips
                    // the DVM.
                    this.m_nADCReadSkipCnt = 5;
                    this.m_bADCRead = false;
                    if (this.m_ItemData.ItemType == eItemType.AuxVoltage) this.m_bDVMRead = true;
                    else this.m_bDVMRead = false;
                    m_bCalibMode = true;

                    switch (this.m_ItemData.ItemType)
                    {
                        case eItemType.Current:
                            nControlCh = (ushort)this.m_ItemData.ItemIndex;
                            break;
                        case eItemType.Voltage:
                            nControlCh = (ushort)(this.m_ItemData.ItemIndex + 5);
                            break;
                        case eItemType.AuxVoltage:
                            nControlCh = (ushort)(this.m_ItemData.ItemIndex + 5);
                            break;
                        default:
                            nControlCh = 0;
                            break;
                    }
                    // The calibration output sends the stored DAC code for this point directly. No
                    // conversion from the real value is done here.
                    this.wServerIf.OutputDcs(nControlCh, nControlCh, this.m_ItemData.CalibInfo.DigitControlValues[this.m_nControlIdx], true);

                    this.listBoxRes.Items.Clear();
                    this.listBoxRes.Items.Add("[Ch" + this.m_ItemData.ChannelNo.ToString() + "-" + this.treeViewCalibList.Nodes["Node0"].Nodes[this.m_ItemData.ChannelNo].Nodes[(int)this.m_ItemData.Tag].Text + " - Calibrate");
                    this.listBoxRes.Items.Add("-----------");
                    switch (this.m_ItemData.ItemType)
                    {
                        case eItemType.Current:
                            this.listBoxRes.Items.Add("Control : " + AFormat.FormatDouble(this.m_ItemData.CalibInfo.RealControlValues[this.m_nControlIdx]));
                            break;
                        case eItemType.Voltage:
                            this.listBoxRes.Items.Add("Control : " + VFormat.FormatDouble(this.m_ItemData.CalibInfo.RealControlValues[this.m_nControlIdx]));
                            break;
                        case eItemType.AuxVoltage:
                            this.listBoxRes.Items.Add("Control : " + VFormat.FormatDouble(this.m_ItemData.CalibInfo.RealControlValues[this.m_nControlIdx]));
                            break;
                    }
                    this.m_eCalibStatus = CalibStatus.CalibRead;
                    break;
                case CalibStatus.CalibRead:
                    // This state takes several ticks. The first tick takes the DVM reading, unless
                    // the item is AuxVoltage, where m_bDVMRead was preset to true so no DVM
                    // reading is taken. Later ticks do nothing until m_bADCRead is true. This
                    // method only ever sets m_bADCRead to false.
                    if (this.m_bDVMRead == false)
                    {
                        switch (this.m_ItemData.ItemType)
                        {
                            case eItemType.Current:
                                this.m_ItemData.CalibInfo.RealDVMValues[this.m_nControlIdx] = System.Convert.ToDouble(this.Dvm.ReadCurrDC());
                                this.listBoxRes.Items.Add("DVM : " + AFormat.FormatDouble(this.m_ItemData.CalibInfo.RealDVMValues[this.m_nControlIdx]));
                                break;
                            case eItemType.Voltage:
                                // Voltage readings are stored with their sign inverted.
                                // InspectControl negates the requested voltage the same way, so
                                // both paths share one sign convention.
                                this.m_ItemData.CalibInfo.RealDVMValues[this.m_nControlIdx] = System.Convert.ToDouble(this.Dvm.ReadVoltDC()) * -1;
                                this.listBoxRes.Items.Add("DVM : " + VFormat.FormatDouble(this.m_ItemData.CalibInfo.RealDVMValues[this.m_nControlIdx]));
                                break;
                        }
                        this.m_bDVMRead = true;
                    }
                    else if (this.m_bADCRead == true)
                    {
                        switch (this.m_ItemData.ItemType)
                        {
                            case eItemType.Current:
                                this.listBoxRes.Items.Add("Read : " + AFormat.FormatDouble(this.m_ItemData.CalibInfo.RealReadValues[this.m_nControlIdx]));
                                // Plot 0 is control against DVM and plot 1 is DVM against read.
                                // AuxVoltage plots only control against read on plot 1.
                                CalibGraph.Plots[0].PlotXYAppend(this.m_ItemData.CalibInfo.RealControlValues[this.m_nControlIdx], this.m_ItemData.CalibInfo.RealDVMValues[this.m_nControlIdx]);
                                CalibGraph.Plots[1].PlotXYAppend(this.m_ItemData.CalibInfo.RealDVMValues[this.m_nControlIdx], this.m_ItemData.CalibInfo.RealReadValues[this.m_nControlIdx]);
                                break;
                            case eItemType.Voltage:
                                this.listBoxRes.Items.Add("Read : " + VFormat.FormatDouble(this.m_ItemData.CalibInfo.RealReadValues[this.m_nControlIdx]));
                                CalibGraph.Plots[0].PlotXYAppend(this.m_ItemData.CalibInfo.RealControlValues[this.m_nControlIdx], this.m_ItemData.CalibInfo.RealDVMValues[this.m_nControlIdx]);
                                CalibGraph.Plots[1].PlotXYAppend(this.m_ItemData.CalibInfo.RealDVMValues[this.m_nControlIdx], this.m_ItemData.CalibInfo.RealReadValues[this.m_nControlIdx]);
                                break;
                            case eItemType.AuxVoltage:
                                this.listBoxRes.Items.Add("Read : " + VFormat.FormatDouble(this.m_ItemData.CalibInfo.RealReadValues[this.m_nControlIdx]));
                                CalibGraph.Plots[1].PlotXYAppend(this.m_ItemData.CalibInfo.RealControlValues[this.m_nControlIdx], this.m_ItemData.CalibInfo.RealReadValues[this.m_nControlIdx]);
                                break;
                        }
                        this.m_nControlIdx++;
                        // The equality test needs CalibPoint to be at least 1. With 0, the index
                        // would pass it and keep growing into the arrays.
                        if (this.m_nControlIdx == this.m_WCalibData.CalibPoint)
                        {
                            this.m_nControlIdx = 0;
                            this.m_eCalibStatus = CalibStatus.CalibCalc;
                        }
                        else this.m_eCalibStatus = CalibStatus.CalibControl;

                        if (this.soundToolStripMenuItem.Checked == true)
                        {
                            new MyLibrary.MyLib().MessageBeep(1000, 300);
                        }
                    }
                    break;
                case CalibStatus.CalibCalc:
                    switch (this.m_ItemData.ItemType)
                    {
                        case eItemType.Current:
                            // Current and Voltage items get two fits. The output fit is control
                            // against DVM, giving the out offset and gain. The input fit is DVM
                            // against the read value, giving the in offset and gain.
                            new MyLibrary.MyLib().CalibCalc(this.m_ItemData.CalibInfo.RealControlValues, this.m_ItemData.CalibInfo.RealDVMValues, this.m_WCalibData.CalibPoint, out this.m_dOutOffset, out this.m_dOutGain);
                            new MyLibrary.MyLib().CalibCalc(this.m_ItemData.CalibInfo.RealDVMValues, this.m_ItemData.CalibInfo.RealReadValues, this.m_WCalibData.CalibPoint, out this.m_dInOffset, out this.m_dInGain);
                            break;
                        case eItemType.Voltage:
                            new MyLibrary.MyLib().CalibCalc(this.m_ItemData.CalibInfo.RealControlValues, this.m_ItemData.CalibInfo.RealDVMValues, this.m_WCalibData.CalibPoint, out this.m_dOutOffset, out this.m_dOutGain);
                            new MyLibrary.MyLib().CalibCalc(this.m_ItemData.CalibInfo.RealDVMValues, this.m_ItemData.CalibInfo.RealReadValues, this.m_WCalibData.CalibPoint, out this.m_dInOffset, out this.m_dInGain);
                            break;
                        case eItemType.AuxVoltage:
                            // AuxVoltage has no DVM step. Only the input fit is made, with control
                            // against the read value, and the output gain and offset fields keep
                            // whatever they held before.
                            new MyLibrary.MyLib().CalibCalc(this.m_ItemData.CalibInfo.RealControlValues, this.m_ItemData.CalibInfo.RealReadValues, this.m_WCalibData.CalibPoint, out this.m_dInOffset, out this.m_dInGain);
                            break;
                    }

                    this.listBoxRes.Items.Clear();
                    this.listBoxRes.Items.Add("[Ch" + this.m_ItemData.ChannelNo.ToString() + "-" + this.treeViewCalibList.Nodes["Node0"].Nodes[this.m_ItemData.ChannelNo].Nodes[(int)this.m_ItemData.Tag].Text + " - Calculate");
                    this.listBoxRes.Items.Add("-----------");
                    switch (this.m_ItemData.ItemType)
                    {
                        case eItemType.Current:
                            this.listBoxRes.Items.Add("Out Offset : " + this.m_dOutOffset.ToString("F6"));
                            this.listBoxRes.Items.Add("Out Gain   : " + this.m_dOutGain.ToString("F6"));
                            this.listBoxRes.Items.Add("In  Offset : " + this.m_dInOffset.ToString("F6"));
                            this.listBoxRes.Items.Add("In  Gain   : " + this.m_dInGain.ToString("F6"));
                            break;
                        case eItemType.Voltage:
                            this.listBoxRes.Items.Add("Out Offset : " + this.m_dOutOffset.ToString("F6"));
                            this.listBoxRes.Items.Add("Out Gain   : " + this.m_dOutGain.ToString("F6"));
                            this.listBoxRes.Items.Add("In  Offset : " + this.m_dInOffset.ToString("F6"));
                            this.listBoxRes.Items.Add("In  Gain   : " + this.m_dInGain.ToString("F6"));
                            break;
                        case eItemType.AuxVoltage:
                            this.listBoxRes.Items.Add("In  Offset : " + this.m_dInOffset.ToString("F6"));
                            this.listBoxRes.Items.Add("In  Gain   : " + this.m_dInGain.ToString("F6"));
                            break;
                    }

                    CalibGraph.ClearData();
                    CalibGraph.Plots[0].LineStyle = NationalInstruments.UI.LineStyle.Solid;
                    CalibGraph.Plots[1].LineStyle = NationalInstruments.UI.LineStyle.Solid;

                    // The fitted-line buffers hold 10 entries, so CalibPoint must not exceed 10.
                    double[] dtmp = new double[10];
                    double[] dfit = new double[10];
                    switch (this.m_ItemData.ItemType)
                    {
                        case eItemType.Current:
                            for (int i = 0; i < this.m_WCalibData.CalibPoint; i++)
                            {
                                // The fitted values are rebuilt from the new gain and offset and
                                // drawn over the same X values that were used for the fit.
                                dtmp[i] = this.m_ItemData.CalibInfo.RealControlValues[i] * this.m_dOutGain - this.m_dOutOffset;
                                dfit[i] = this.m_ItemData.CalibInfo.RealDVMValues[i] * this.m_dInGain - this.m_dInOffset;
                            }
                            CalibGraph.Plots[0].PlotXY(this.m_ItemData.CalibInfo.RealControlValues, dtmp, 0, this.m_WCalibData.CalibPoint);
                            CalibGraph.Plots[1].PlotXY(this.m_ItemData.CalibInfo.RealDVMValues, dfit, 0, this.m_WCalibData.CalibPoint);
                            break;
                        case eItemType.Voltage:
                            for (int i = 0; i < this.m_WCalibData.CalibPoint; i++)
                            {
                                dtmp[i] = this.m_ItemData.CalibInfo.RealControlValues[i] * this.m_dOutGain - this.m_dOutOffset;
                                dfit[i] = this.m_ItemData.CalibInfo.RealDVMValues[i] * this.m_dInGain - this.m_dInOffset;
                            }
                            CalibGraph.Plots[0].PlotXY(this.m_ItemData.CalibInfo.RealControlValues, dtmp, 0, this.m_WCalibData.CalibPoint);
                            CalibGraph.Plots[1].PlotXY(this.m_ItemData.CalibInfo.RealDVMValues, dfit, 0, this.m_WCalibData.CalibPoint);
                            break;
                        case eItemType.AuxVoltage:
                            for (int i = 0; i < this.m_WCalibData.CalibPoint; i++)
                            {
                                dfit[i] = this.m_ItemData.CalibInfo.RealControlValues[i] * this.m_dInGain - this.m_dInOffset;
                            }
                            CalibGraph.Plots[1].PlotXY(this.m_ItemData.CalibInfo.RealControlValues, dfit, 0, this.m_WCalibData.CalibPoint);
                            break;
                    }
                    double dResult;
                    switch (this.m_ItemData.ItemType)
                    {
                        case eItemType.Current:
                            // R squared compares the measured pairs with the fitted values just
                            // computed, so this must run after the dtmp and dfit loops.
                            new MyLibrary.MyLib().CalibRSquareCalc(this.m_ItemData.CalibInfo.RealControlValues, this.m_ItemData.CalibInfo.RealDVMValues, dtmp, this.m_WCalibData.CalibPoint, out dResult);
                            this.m_ItemData.ResultInfo.OutRSquare = dResult;
                            new MyLibrary.MyLib().CalibRSquareCalc(this.m_ItemData.CalibInfo.RealDVMValues, this.m_ItemData.CalibInfo.RealReadValues, dfit, this.m_WCalibData.CalibPoint, out dResult);
                            this.m_ItemData.ResultInfo.InRSquare = dResult;
                            // An item passes only when R squared lies strictly between 0.99 and
                            // 1.01. A value of exactly 0.99 fails.
                            if (this.m_ItemData.ResultInfo.OutRSquare > 0.99 && this.m_ItemData.ResultInfo.OutRSquare < 1.01) this.m_ItemData.ResultInfo.OutPass = true; 
                            else this.m_ItemData.ResultInfo.OutPass = false;
                            if (this.m_ItemData.ResultInfo.InRSquare > 0.99 && this.m_ItemData.ResultInfo.InRSquare < 1.01) this.m_ItemData.ResultInfo.InPass = true; 
                            else this.m_ItemData.ResultInfo.InPass = false;

                            this.m_ItemData.ResultInfo.InGain = this.m_dInGain;
                            this.m_ItemData.ResultInfo.InOffset = this.m_dInOffset;
                            this.m_ItemData.ResultInfo.OutGain = this.m_dOutGain;
                            this.m_ItemData.ResultInfo.OutOffset = this.m_dOutOffset;
                            break;
                        case eItemType.Voltage:
                            new MyLibrary.MyLib().CalibRSquareCalc(this.m_ItemData.CalibInfo.RealControlValues, this.m_ItemData.CalibInfo.RealDVMValues, dtmp, this.m_WCalibData.CalibPoint, out dResult);
                            this.m_ItemData.ResultInfo.OutRSquare = dResult;
                            new MyLibrary.MyLib().CalibRSquareCalc(this.m_ItemData.CalibInfo.RealDVMValues, this.m_ItemData.CalibInfo.RealReadValues, dfit, this.m_WCalibData.CalibPoint, out dResult);
                            this.m_ItemData.ResultInfo.InRSquare = dResult;
                            if (this.m_ItemData.ResultInfo.OutRSquare > 0.99 && this.m_ItemData.ResultInfo.OutRSquare < 1.01) this.m_ItemData.ResultInfo.OutPass = true; 
                            else this.m_ItemData.ResultInfo.OutPass = false;
                            if (this.m_ItemData.ResultInfo.InRSquare > 0.99 && this.m_ItemData.ResultInfo.InRSquare < 1.01) this.m_ItemData.ResultInfo.InPass = true; 
                            else this.m_ItemData.ResultInfo.InPass = false;

                            this.m_ItemData.ResultInfo.InGain = this.m_dInGain;
                            this.m_ItemData.ResultInfo.InOffset = this.m_dInOffset;
                            this.m_ItemData.ResultInfo.OutGain = this.m_dOutGain;
                            this.m_ItemData.ResultInfo.OutOffset = this.m_dOutOffset;
                            break;
                        case eItemType.AuxVoltage:
                            new MyLibrary.MyLib().CalibRSquareCalc(this.m_ItemData.CalibInfo.RealControlValues, this.m_ItemData.CalibInfo.RealReadValues, dfit, this.m_WCalibData.CalibPoint, out dResult);
                            this.m_ItemData.ResultInfo.InRSquare = dResult;
                            if (this.m_ItemData.ResultInfo.InRSquare > 0.99 && this.m_ItemData.ResultInfo.InRSquare < 1.01) this.m_ItemData.ResultInfo.InPass = true; 
                            else this.m_ItemData.ResultInfo.InPass = false;

                            this.m_ItemData.ResultInfo.InGain = this.m_dInGain;
                            this.m_ItemData.ResultInfo.InOffset = this.m_dInOffset;
                            break;
                    }

                    // A new result marks a saved file as changed and adds an asterisk to the
                    // title. An unopened or already-changed file is left as it is.
                    if (this.m_FileOpenStatus == FileOpenStatus.OpenedNSaved)
                    {
                        this.m_FileOpenStatus = FileOpenStatus.OpenedNNotSaved;
                        Text = "Calibration - *" + System.IO.Path.GetFileName(this.m_strCalibFileName);
                    }

                    // The result is added to the list before the pass/fail beep and before the R
                    // squared lines are shown.
                    this.AddResultList(this.m_ItemData);

                    // A high beep means at least one fit failed. AuxVoltage checks only the input
                    // fit.
                    switch (this.m_ItemData.ItemType)
                    {
                        case eItemType.Current:
                            if (this.m_ItemData.ResultInfo.InPass == true && this.m_ItemData.ResultInfo.OutPass == true)
                            {
                                if (soundToolStripMenuItem.Checked == true)
                                {
                                    new MyLibrary.MyLib().MessageBeep(1000, 300);
                                }
                            }
                            else
                            {
                                if (soundToolStripMenuItem.Checked == true)
                                {
                                    new MyLibrary.MyLib().MessageBeep(2000, 300);
                                }
                            }
                            break;
                        case eItemType.Voltage:
                            if (this.m_ItemData.ResultInfo.InPass == true && this.m_ItemData.ResultInfo.OutPass == true)
                            {
                                if (soundToolStripMenuItem.Checked == true)
                                {
                                    new MyLibrary.MyLib().MessageBeep(1000, 300);
                                }
                            }
                            else
                            {
                                if (soundToolStripMenuItem.Checked == true)
                                {
                                    new MyLibrary.MyLib().MessageBeep(2000, 300);
                                }
                            }
                            break;
                        case eItemType.AuxVoltage:
                            if (this.m_ItemData.ResultInfo.InPass == true)
                            {
                                if (soundToolStripMenuItem.Checked == true)
                                {
                                    new MyLibrary.MyLib().MessageBeep(1000, 300);
                                }
                            }
                            else
                            {
                                if (soundToolStripMenuItem.Checked == true)
                                {
                                    new MyLibrary.MyLib().MessageBeep(2000, 300);
                                }
                            }
                            break;
                    }

                    this.listBoxRes.Items.Add("");
                    switch (this.m_ItemData.ItemType)
                    {
                        case eItemType.Current:
                            this.listBoxRes.Items.Add("Out R Square : " + this.m_ItemData.ResultInfo.OutRSquare.ToString("F3"));
                            this.listBoxRes.Items.Add("In R Square : " + this.m_ItemData.ResultInfo.InRSquare.ToString("F3"));
                            break;
                        case eItemType.Voltage:
                            this.listBoxRes.Items.Add("Out R Square : " + this.m_ItemData.ResultInfo.OutRSquare.ToString("F3"));
                            this.listBoxRes.Items.Add("In R Square : " + this.m_ItemData.ResultInfo.InRSquare.ToString("F3"));
                            break;
                        case eItemType.AuxVoltage:
                            this.listBoxRes.Items.Add("In R Square : " + this.m_ItemData.ResultInfo.InRSquare.ToString("F3"));
                            break;
                    }
                    this.m_eCalibStatus = CalibStatus.Wait;
                    break;
                // Wait lasts one tick, so the fitted lines and R squared results stay on screen
                // for one timer interval. It then clears the graph so the inspection points start
                // on an empty plot.
                case CalibStatus.Wait:
                    {
                        this.CalibGraph.ClearData();
                        this.m_nControlIdx = 0;
                        this.m_eCalibStatus = CalibStatus.InspectControl;
                    }
                    break;
                case CalibStatus.InspectControl:
                    this.m_nADCReadSkipCnt = 5;
                    this.m_bADCRead = false;
                    if (this.m_ItemData.ItemType == eItemType.AuxVoltage) this.m_bDVMRead = true;
                    else this.m_bDVMRead = false;
                    // Inspection uses the same read handshake as calibration, with calibration
                    // mode switched off.
                    m_bCalibMode = false;

                    switch (this.m_ItemData.ItemType)
                    {
                        case eItemType.Current:
                            double maxValue = (double)this.m_ItemData.OutputMaxValue + (double)this.m_ItemData.Offset;
                            double revbuf = maxValue * 2;
                            double offset = maxValue;
                            // The requested inspection value is corrected with the output gain and
                            // offset from CalibCalc. The result is then mapped linearly onto
                            // 0..65536 across the span of -maxValue to +maxValue.
                            double value = m_ItemData.InspectInfo.ControlValues[this.m_nControlIdx] * m_ItemData.ResultInfo.OutGain + m_ItemData.ResultInfo.OutOffset;
                            // Worked example: OutputMaxValue 10 and Offset 0 give maxValue 10 and
                            // a span of 20. A corrected value of 5 gives (5 + 10) * 65536 / 20 =
                            // 49152. A value of -10 gives 0. A value of +10 gives 65536, which the
                            // clamp below brings down to 65535.
                            double dRes = (value + offset) * 65536 / revbuf;
                            ushort nRes;
                            // The clamp keeps the code inside the 16-bit range. Without it, the
                            // cast to ushort would receive a negative value or one above 65535 at
                            // the ends of the span.
                            if (dRes <= 0) nRes = 0;
                            else if (dRes >= 65535) nRes = 65535;
                            else nRes = (ushort)dRes;
                            // Current inspection drives ItemIndex directly. Voltage inspection
                            // drives ItemIndex + 5, matching the channels connected in Init.
                            this.wServerIf.OutputDcs((ushort)this.m_ItemData.ItemIndex, (ushort)this.m_ItemData.ItemIndex, nRes, true);
                            break;
                        case eItemType.Voltage:
                            maxValue = (double)this.m_ItemData.OutputMaxValue + (double)this.m_ItemData.Offset;
                            revbuf = maxValue * 2;
                            offset = -(this.m_ItemData.OutputMinValue - this.m_ItemData.Offset);
                            value = m_ItemData.InspectInfo.ControlValues[this.m_nControlIdx] * m_ItemData.ResultInfo.OutGain + m_ItemData.ResultInfo.OutOffset;
                            // The corrected value is negated before conversion, matching the
                            // negated DVM voltage readings. Worked example: OutputMaxValue 10,
                            // OutputMinValue -10 and Offset 0 give a span of 20 and an offset of
                            // 10. A value of 5 gives (-5 + 10) * 65536 / 20 = 16384.
                            dRes = (value * -1 + offset) * 65536 / revbuf;
                            if (dRes <= 0) nRes = 0;
                            else if (dRes >= 65535) nRes = 65535;
                            else nRes = (ushort)dRes;

                            this.wServerIf.OutputDcs((ushort)(this.m_ItemData.ItemIndex + 5), (ushort)(this.m_ItemData.ItemIndex + 5), nRes, true);
                            break;
                        case eItemType.AuxVoltage:
                            // AuxVoltage inspection reuses the calibration DAC codes, indexed by
                            // the inspection index. InspectPoint must therefore not exceed the
                            // number of calibration codes.
                            this.wServerIf.OutputDcs((ushort)(this.m_ItemData.ItemIndex + 5), (ushort)(this.m_ItemData.ItemIndex + 5), this.m_ItemData.CalibInfo.DigitControlValues[this.m_nControlIdx], true);
                            break;
                    }
                    this.listBoxRes.Items.Clear();
                    this.listBoxRes.Items.Add("[Ch" + this.m_ItemData.ChannelNo.ToString() + "-" + this.treeViewCalibList.Nodes["Node0"].Nodes[this.m_ItemData.ChannelNo].Nodes[(int)this.m_ItemData.Tag].Text + " - Inspect");
                    this.listBoxRes.Items.Add("-----------");
                    switch (this.m_ItemData.ItemType)
                    {
                        case eItemType.Current:
                            this.listBoxRes.Items.Add("Control : " + AFormat.FormatDouble(this.m_ItemData.InspectInfo.ControlValues[this.m_nControlIdx]));
                            break;
                        case eItemType.Voltage:
                            this.listBoxRes.Items.Add("Control : " + VFormat.FormatDouble(this.m_ItemData.InspectInfo.ControlValues[this.m_nControlIdx]));
                            break;
                        case eItemType.AuxVoltage:
                            this.listBoxRes.Items.Add("Control : " + VFormat.FormatDouble(this.m_ItemData.InspectInfo.ControlValues[this.m_nControlIdx]));
                            break;
                    }
                    this.m_eCalibStatus = CalibStatus.InspectRead;
                    break;
                case CalibStatus.InspectRead:
                    if (this.m_bDVMRead == false)
                    {
                        switch (this.m_ItemData.ItemType)
                        {
                            case eItemType.Current:
                                this.m_ItemData.InspectInfo.DVMValues[this.m_nControlIdx] = System.Convert.ToDouble(this.Dvm.ReadCurrDC());
                                this.listBoxRes.Items.Add("DVM : " + AFormat.FormatDouble(this.m_ItemData.InspectInfo.DVMValues[this.m_nControlIdx]));
                                break;
                            case eItemType.Voltage:
                                this.m_ItemData.InspectInfo.DVMValues[this.m_nControlIdx] = System.Convert.ToDouble(this.Dvm.ReadVoltDC()) * -1;
                                this.listBoxRes.Items.Add("DVM : " + VFormat.FormatDouble(this.m_ItemData.InspectInfo.DVMValues[this.m_nControlIdx]));
                                break;
                            case eItemType.AuxVoltage:
                                // AuxVoltage takes a DVM reading during inspection, although its
                                // calibration pass does not.
                                this.m_ItemData.InspectInfo.DVMValues[this.m_nControlIdx] = System.Convert.ToDouble(this.Dvm.ReadVoltDC()) * -1;
                                this.listBoxRes.Items.Add("DVM : " + VFormat.FormatDouble(this.m_ItemData.InspectInfo.DVMValues[this.m_nControlIdx]));
                                break;
                        }
                        this.m_bDVMRead = true;
                    }
                    else if (this.m_bADCRead == true)
                    {
                        switch (this.m_ItemData.ItemType)
                        {
                            case eItemType.Current:
                                this.listBoxRes.Items.Add("Read : " + AFormat.FormatDouble(this.m_ItemData.InspectInfo.ReadValues[this.m_nControlIdx]));
                                break;
                            case eItemType.Voltage:
                                this.listBoxRes.Items.Add("Read : " + VFormat.FormatDouble(this.m_ItemData.InspectInfo.ReadValues[this.m_nControlIdx]));
                                break;
                            case eItemType.AuxVoltage:
                                this.listBoxRes.Items.Add("Read : " + VFormat.FormatDouble(this.m_ItemData.InspectInfo.ReadValues[this.m_nControlIdx]));
                                break;
                        }
                        switch (this.m_ItemData.ItemType)
                        {
                            case eItemType.Current:
                                // Inspection plots use the requested control value on X for both
                                // plots, unlike the calibration plots.
                                CalibGraph.Plots[0].PlotXYAppend(this.m_ItemData.InspectInfo.ControlValues[this.m_nControlIdx], this.m_ItemData.InspectInfo.DVMValues[this.m_nControlIdx]);
                                CalibGraph.Plots[1].PlotXYAppend(this.m_ItemData.InspectInfo.ControlValues[this.m_nControlIdx], this.m_ItemData.InspectInfo.ReadValues[this.m_nControlIdx]);
                                break;
                            case eItemType.Voltage:
                                CalibGraph.Plots[0].PlotXYAppend(this.m_ItemData.InspectInfo.ControlValues[this.m_nControlIdx], this.m_ItemData.InspectInfo.DVMValues[this.m_nControlIdx]);
                                CalibGraph.Plots[1].PlotXYAppend(this.m_ItemData.InspectInfo.ControlValues[this.m_nControlIdx], this.m_ItemData.InspectInfo.ReadValues[this.m_nControlIdx]);
                                break;
                            case eItemType.AuxVoltage:
                                CalibGraph.Plots[1].PlotXYAppend(this.m_ItemData.InspectInfo.ControlValues[this.m_nControlIdx], this.m_ItemData.InspectInfo.ReadValues[this.m_nControlIdx]);
                                break;
                        }
                        // Each inspection point records its own pass flag, which is used by the
                        // all-points check after the last point.
                        this.m_bInspectOk[this.m_nControlIdx] = this.AddReportList(this.m_ItemData, this.m_nControlIdx);

                        this.m_nControlIdx++;
                        // After the last inspection point, the output is disabled before the next
                        // item is selected. The state returns to Init, which either starts the
                        // next checked item or ends the run.
                        if (this.m_nControlIdx == this.m_WCalibData.InspectPoint)
                        {
                            this.wServerIf.DisableDcs();
                            switch (this.m_ItemData.ItemType)
                            {
                                case eItemType.Current:
                                    // Contains scans the whole m_bInspectOk array. Every entry
                                    // must be true for a pass, including any left from an earlier
                                    // item beyond the current InspectPoint count.
                                    if (this.m_ItemData.ResultInfo.InPass == true && this.m_ItemData.ResultInfo.OutPass == true && this.m_bInspectOk.Contains(false) == false)
                                    {
                                        if (this.soundToolStripMenuItem.Checked == true)
                                        {
                                            new MyLibrary.MyLib().MessageBeep(1000, 300);
                                        }
                                        this.treeViewCalibList.Nodes["Node0"].Nodes[this.m_ItemData.ChannelNo].Nodes[(int)this.m_ItemData.Tag].ImageIndex = 4;
                                    }
                                    else
                                    {
                                        if (this.soundToolStripMenuItem.Checked == true)
                                        {
                                            new MyLibrary.MyLib().MessageBeep(2000, 300);
                                        }
                                        
                                        // A failed item marks both its own node and its channel
                                        // node with image 3. The channel node then keeps image 3
                                        // when the run moves to another channel.
                                        this.treeViewCalibList.Nodes["Node0"].Nodes[this.m_ItemData.ChannelNo].ImageIndex = 3;
                                        this.treeViewCalibList.Nodes["Node0"].Nodes[this.m_ItemData.ChannelNo].Nodes[(int)this.m_ItemData.Tag].ImageIndex = 3;
                                    }
                                    break;
                                case eItemType.Voltage:
                                    if (this.m_ItemData.ResultInfo.InPass == true && this.m_ItemData.ResultInfo.OutPass == true && this.m_bInspectOk.Contains(false) == false)
                                    {
                                        if (this.soundToolStripMenuItem.Checked == true)
                                        {
                                            new MyLibrary.MyLib().MessageBeep(1000, 300);
                                        }
                                        this.treeViewCalibList.Nodes["Node0"].Nodes[this.m_ItemData.ChannelNo].Nodes[(int)this.m_ItemData.Tag].ImageIndex = 4;
                                    }
                                    else
                                    {
                                        if (this.soundToolStripMenuItem.Checked == true)
                                        {
                                            new MyLibrary.MyLib().MessageBeep(2000, 300);
                                        }
                                        
                                        this.treeViewCalibList.Nodes["Node0"].Nodes[this.m_ItemData.ChannelNo].ImageIndex = 3;
                                        this.treeViewCalibList.Nodes["Node0"].Nodes[this.m_ItemData.ChannelNo].Nodes[(int)this.m_ItemData.Tag].ImageIndex = 3;
                                    }
                                    break;
                                case eItemType.AuxVoltage:
                                    if (this.m_ItemData.ResultInfo.InPass == true && this.m_bInspectOk.Contains(false) == false)
                                    {
                                        if (this.soundToolStripMenuItem.Checked == true)
                                        {
                                            new MyLibrary.MyLib().MessageBeep(1000, 300);
                                        }
                                        // A passing item marks only its own node. The channel node
                                        // is left for the channel-change logic in Init.
                                        this.treeViewCalibList.Nodes["Node0"].Nodes[this.m_ItemData.ChannelNo].Nodes[(int)this.m_ItemData.Tag].ImageIndex = 4;
                                    }
                                    else
                                    {
                                        if (this.soundToolStripMenuItem.Checked == true)
                                        {
                                            new MyLibrary.MyLib().MessageBeep(2000, 300);
                                        }
                                        
                                        this.treeViewCalibList.Nodes["Node0"].Nodes[this.m_ItemData.ChannelNo].ImageIndex = 3;
                                        this.treeViewCalibList.Nodes["Node0"].Nodes[this.m_ItemData.ChannelNo].Nodes[(int)this.m_ItemData.Tag].ImageIndex = 3;
                                    }
                                    break;
                            }
                            this.m_nControlIdx = 0;
                            this.m_eCalibStatus = CalibStatus.Init;
                        }
                        else this.m_eCalibStatus = CalibStatus.InspectControl;

                        // This beep also sounds after the last point, straight after the pass/fail
                        // beep above.
                        if (this.soundToolStripMenuItem.Checked == true)
                        {
                            new MyLibrary.MyLib().MessageBeep(1000, 300);
                        }
                    }
                    break;
                // End releases the hardware and restores the toolbar. Disabling the timer stops
                // the state machine until the run is started again.
                case CalibStatus.End:
                    this.calibCtrl.Init();
                    this.toolStripButtonStart.Enabled = true;
                    this.toolStripButtonPause.Enabled = false;
                    this.toolStripButtonStop.Enabled = false;
                    this.timerCalib.Enabled = false;
                    this.wServerIf.DisConnectCalib();
                    this.calibCtrl.Init();
                    break;
            }

            // The pause and stop checks run after the state work, so the step chosen for this tick
            // always completes first. Pause only disables the timer, and the state is kept for
            // resuming.
            if (this.m_bPause == true)
            {
                this.toolStripButtonStart.Enabled = true;
                this.toolStripButtonStop.Enabled = true;
                this.timerCalib.Enabled = false;
            }
            // Stop returns to Idle, switches off the output and disconnects. The flag is cleared
            // so this shutdown runs once. Pause is checked first, so both can apply on the same
            // tick.
            if (this.m_bStop == true)
            {
                this.m_eCalibStatus = CalibStatus.Idle;
                this.toolStripButtonStart.Enabled = true;
                this.toolStripButtonPause.Enabled = false;
                this.wServerIf.DisableDcs();
                this.wServerIf.DisConnectCalib();
                this.calibCtrl.Init();
                this.timerCalib.Enabled = false;
                this.m_bStop = false;
            }
        }
    }
}
