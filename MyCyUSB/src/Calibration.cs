/*
 * Handles the calibration window's start-up, opening and saving of the calibration file, and the
 * refresh of the calibration tree and the result grid. On load the form takes a path chosen by
 * m_CalibMode: WBCS mode may reopen the last calibration file and then connects to the WPciServer,
 * starting the server if the user agrees, while ED mode reduces the menus to a device-only layout.
 * It then records whether a USB device and a DVM whose identification string contains "34410" are
 * present. m_WCalibData is the shared data set that the tree, the grid and the save handlers all
 * read, and m_FileOpenStatus decides whether Save asks for a name. ADC readings arrive as window
 * message 1045 and are scaled into the current item's read values.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using CyUSB;
using MyLibrary;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;

namespace MyCyUSB
{
  public partial class Calibration : Form
  {
    /// <summary>
    /// Reopens the file named by PreviousFileName and, once the user confirms it in the CalibInfo
    /// dialog, makes it the current data set. m_WCalibData is replaced before the load is tried, so
    /// a failed load or a cancelled dialog leaves the new, freshly initialised object in place,
    /// with the title, file name and status unchanged. Nothing happens when no previous file name
    /// is recorded.
    /// </summary>
    private void LoadInitCalibFileV2()
    {
      if (m_INIData.PreviousFileName != "")
      {
        m_WCalibData = new WCalibData();
        // The Saved handler is attached before loading, so it stays on this object for later
        // saves.
        m_WCalibData.Saved += new EventHandler(WCalibData_Saved);
        m_WCalibData.InitCalibData();

        if (m_WCalibData.LoadWCalibDataToFile(m_INIData.PreviousFileName)) //false면 열기 실패.
        {
          CalibInfo CalibInfo = new CalibInfo(m_WCalibData);
          CalibInfo.Text = "Open";

          // The dialog receives the loaded data, and on OK its CalibData is adopted, so changes
          // made in the dialog become the current data set.
          if (CalibInfo.ShowDialog() == DialogResult.OK)
          {
            m_WCalibData = CalibInfo.CalibData;            
            // One inspection flag per inspect point; the array is re-created, so earlier flags are
            // dropped whenever a file is opened.
            m_bInspectOk = new bool[m_WCalibData.InspectPoint];

            this.Text = "Calibration - " + Path.GetFileName(m_INIData.PreviousFileName);
            m_strCalibFileName = m_INIData.PreviousFileName;
            // With the status set to saved, the Save menu writes nothing until the status changes.
            m_FileOpenStatus = FileOpenStatus.OpenedNSaved;

            reportToolStripMenuItem.Enabled = true; 
            saveToolStripMenuItem.Enabled = true;
            saveAsToolStripMenuItem.Enabled = true;
            

            // Calibration mode gets per-item nodes and check mode only channel nodes; if neither
            // menu item is checked, the tree is left as it was.
            if (calibrationToolStripMenuItem.Checked) UpdateCalibrationListV2();
            else if (checkToolStripMenuItem.Checked) UpdateCheckListV2();
            UpdateResultListV2();
            UpdateReportListV2();
            EnableCalibration();
          }
        }
      }
    }

    /// <summary>
    /// Sets up the form for the current mode, then probes the USB device and the DVM. The mode
    /// block runs first, so in WBCS mode the previous file is already loaded before the server
    /// connection is tried.
    /// </summary>
    private void Calibration_Load(object sender, EventArgs e)
    {
      //---------------------------------------
      // 설정 (다이얼로그, 계측기) 
      //---------------------------------------
      switch (m_CalibMode)
      {
        case CalibMode.WBCS:
          //---------------------------------------
          // Calib. 파일 불러오기 
          //---------------------------------------
          if (m_INIData.LoadPreviousFile)
          {
            LoadInitCalibFileV2();
          }

          // ConnectServer receives this form's handle; a false result leads to the offer to start
          // the server process.
          m_bWSConnected = wServerIf.ConnectServer(this.Handle);
          if (!m_bWSConnected)
          {
            if (MessageBox.Show("Currently, the WPciServer is not running. Do you want start it.", "Information", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
            {
              try
              {
                m_ServerProcess = Process.Start(m_INIData.WPciServerPath);
              }
              catch (Win32Exception)
              {
                MessageBox.Show("Cannot open the \"" + m_INIData.WPciServerPath + "\"", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Returning here also skips the USB and DVM setup further down in this handler.
                return;
              }           
              // Retries until the started server accepts the connection, while it runs, for up to
              // 30 seconds. DoEvents keeps the form pumping messages meanwhile.
              DateTime dtStart = DateTime.Now;
              // The loop also ends early if the started process exits, and m_bWSConnected keeps
              // the result of the last attempt, so it is still false after a timeout.
              do {
                m_bWSConnected = wServerIf.ConnectServer(this.Handle);
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
              } while (!m_bWSConnected && !m_ServerProcess.HasExited && (DateTime.Now - dtStart).TotalSeconds < 30);            
            }
          }

          wPciServerToolStripMenuItem.Checked = m_bWSConnected;
          // Status polling runs only while connected and when the INI setting asks for it.
          timerStatus.Enabled = (m_bWSConnected && m_INIData.DisplayServerStatus);                    
          break;
        case CalibMode.ED:
          // In ED mode the device counts as connected only when the Edustat object holds a USB
          // device.
          m_bEDConnected = (m_Edustat.USBDevice != null);
          if (m_bEDConnected)
          {
            m_Edustat.Calib_Enable(true, 1, 100);
          }

          // ED mode hides the new, import, export, config, connect and mode items and removes the
          // check tab by its key, then shows the load-from-device and save-to-device items in
          // their place.
          FileNewToolStripMenuItem.Visible = false;
          toolStripSeparator2.Visible = false;
          importToolStripMenuItem.Visible = false;
          FileExportToolStripMenuItem.Visible = false;
          toolStripSeparator5.Visible = false;
          configToolStripMenuItem.Visible = false;
          connectToolStripMenuItem.Visible = false;
          toolStripSeparator6.Visible = false;
          modeToolStripMenuItem1.Visible = false;

          tabControl1.TabPages.RemoveByKey("tabPageCheck");

          toolStripSeparator8.Visible = true;
          loadFromDeviceToolStripMenuItem.Visible = true;
          saveToDeviceToolStripMenuItem.Visible = true;

          // The result and report grids are hidden in this mode, so the tree built below is the
          // only list shown.
          dataGridViewResult.Visible = false;
          dataGridViewReport.Visible = false;

          UpdateCalibrationListED();

          break;
        case CalibMode.NONE:
          break;
      }

      //---------------------------------------
      // 연결전 초기화 
      //---------------------------------------
      if (null != m_WCUsbDevice)
      {
        // The device is assigned to calibCtrl before Init is called, and its friendly name becomes
        // the status text.
        calibCtrl.UsbDevice = m_WCUsbDevice;
        calibCtrl.Init();
        m_bWCConnected = true;
        connectToolStripMenuItem.Enabled = true;
        toolStripStatusLabel.Text = m_WCUsbDevice.FriendlyName;
      }
      else
      {
        // Without a USB device, Connect stays disabled and the status bar shows the not-connected
        // text.
        m_bWCConnected = false;
        connectToolStripMenuItem.Enabled = false;
        toolStripStatusLabel.Text = Properties.Resources.WCalib_TEXT_NOT_CONNECTED;
      }

      // The DVM is searched only if it is not already connected. Each address from ScanDevice is
      // opened in turn and the search stops at the first whose identification string contains
      // "34410"; if ScanDevice returns null, the menu check mark is left as it was.
      if (false == m_bDVMConnected)
      {
        string[] strAddressArray = Dvm.ScanDevice();
        if (strAddressArray != null)
        {
          for (int i = 0; i < strAddressArray.Length; i++)
          {
            Dvm.Open(strAddressArray[i]);

            string strIdn = Dvm.GetIDN();
            if (strIdn.Contains("34410"))
            {
              m_bDVMConnected = true;
              break;
            }
          }
          agilent34410AToolStripMenuItem.Checked = m_bDVMConnected;
        }

        // EnableCalibration runs here only when the DVM was not connected on entry; in WBCS mode
        // it may already have run inside LoadInitCalibFileV2.
        EnableCalibration();
      }
    }

    /// <summary>
    /// Stop works in two ways. When paused, it at once resets both calibration and check states to
    /// Idle, restores the button states, disables DCS, disconnects calibration on the server and
    /// re-initialises calibCtrl. When not paused, this branch only raises m_bStop and disables the
    /// Stop button so it cannot be pressed twice.
    /// </summary>
    private void toolStripButtonStop_Click(object sender, EventArgs e)
    {
      if (m_bPause)
      {
        m_bPause = false; 
        m_eCalibStatus = CalibStatus.Idle;
        m_eCheckStatus = CheckStatus.Idle;

        toolStripButtonStart.Enabled = true;
        toolStripButtonPause.Enabled = false;
        toolStripButtonStop.Enabled = false;

        wServerIf.DisableDcs();
        wServerIf.DisConnectCalib();
        calibCtrl.Init();
      }
      else
      {
        m_bStop = true;
        toolStripButtonStop.Enabled = false;
      }
    }

    /// <summary>
    /// base.WndProc runs first, so every message still gets normal processing. A reading from
    /// message 1045 is stored only while m_eCalibStatus is not Idle and m_bADCRead is false; after
    /// one reading m_bADCRead is set, so later messages are ignored until the flag is cleared
    /// again. While m_nADCReadSkipCnt is positive, each such message only decrements it, so that
    /// many readings are dropped first.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
      base.WndProc(ref m);
      WCalibCtrlMsgFrm CalibCtrl = new WCalibCtrlMsgFrm();

      if (m.Msg == 1045)
      { 
        if (m_eCalibStatus != CalibStatus.Idle)
        {
          if (!m_bADCRead)
          {
            if (m_nADCReadSkipCnt > 0)
            {
              m_nADCReadSkipCnt--;
              return;
            }
            
            CalibCtrl.value = 0;
            CalibCtrl.lParam = (int)m.LParam;

            // Toggles bit 15 of the reading: 0x0000 becomes 0x8000 and 0xFFFF becomes 0x7FFF, so a
            // raw zero lands near mid-scale.
            if((CalibCtrl.value & 0x8000) == 0x8000)
            {
              CalibCtrl.value &= 0x7fff;
            }
            else
            {
              CalibCtrl.value |= 0x8000;
            }

            // Maps 0..65535 linearly onto -span..+span, where span is InputMaxValue + Offset.
            // Example: InputMaxValue 10 and Offset 0 give InMaxValue 20 and AddValue 10; a value
            // of 0 gives -10, 65535 gives +10, and 32768 gives about +0.00015.
            double InMaxValue = (m_ItemData.InputMaxValue + m_ItemData.Offset) * 2;
            double AddValue = m_ItemData.InputMaxValue + m_ItemData.Offset;
            
            // In calibration mode the scaled value is stored as it is; otherwise the item's fitted
            // input gain and offset are applied. m_nControlIdx selects the slot in either array.
            if (m_bCalibMode)
            {
              m_ItemData.CalibInfo.RealReadValues[m_nControlIdx] = ((CalibCtrl.value / 65535.0) * InMaxValue) - AddValue;
            }
            else
            {
              // Example: a scaled value of 2.0 with InGain 1.01 and InOffset -0.02 stores 2.0 *
              // 1.01 - 0.02 = 2.0.
              m_ItemData.InspectInfo.ReadValues[m_nControlIdx] = (((CalibCtrl.value / 65535.0) * InMaxValue) - AddValue) * m_ItemData.ResultInfo.InGain + m_ItemData.ResultInfo.InOffset;
            }
            
            m_bADCRead = true;
          }
        }
      }
    }

    /// <summary>
    /// Runs after the data set is saved. It puts the file name in the title, marks the status as
    /// saved, and writes the file name as PreviousFileName into the "WC" section of the INI file at
    /// m_strInIFile.
    /// </summary>
    private void WCalib_Saved(object sender, EventArgs e)
    {
      if (null != this)
      {
        this.Text = "Calibration - " + Path.GetFileName(m_strCalibFileName);
        m_FileOpenStatus = FileOpenStatus.OpenedNSaved;

        IniReadWrite INIMake = new IniReadWrite();
        INIMake.INIWriteValue("WC", "PreviousFileName", m_strCalibFileName, m_strInIFile);
      }
    }

    /// <summary>
    /// Save asks for a name only for an untitled data set. A file that is open but not saved is
    /// written under its current name, and one whose status is already saved is not written at all.
    /// Both writing paths also store the name as PreviousFileName and save the INI settings.
    /// </summary>
    private void saveToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (m_FileOpenStatus == FileOpenStatus.OpenedNNotSavedUtitled)
      {
        //-----------------------------------------------
        // File Save Dialog
        //-----------------------------------------------
        saveFileDialog.DefaultExt = "wc";
        saveFileDialog.Filter = "Calibration files (*.wc)|*.wc";
        // Path.GetFileName returns a bare name unchanged, so the dialog proposes Untitled.wc
        // inside m_strFileDir.
        saveFileDialog.FileName = Path.GetFileName("Untitled.wc");
        saveFileDialog.InitialDirectory = m_strFileDir;

        // Cancelling writes nothing, and the status stays untitled.
        if (DialogResult.OK == saveFileDialog.ShowDialog())
        {
          m_strCalibFileName = saveFileDialog.FileName;
          m_WCalibData.SaveWCalibDataToFile(m_strCalibFileName);
          m_INIData.PreviousFileName = m_strCalibFileName;
          m_INIData.SaveINIFile();          
        }
      }
      else if (m_FileOpenStatus == FileOpenStatus.OpenedNNotSaved)
      {
        // No dialog here; m_strCalibFileName already holds the name of the open file.
        m_WCalibData.SaveWCalibDataToFile(m_strCalibFileName);
        m_INIData.PreviousFileName = m_strCalibFileName;
        m_INIData.SaveINIFile();
      }
    }

    /// <summary>
    /// Always asks for a new name, whatever the current status, starting with an empty name box;
    /// cancelling keeps the current file name.
    /// </summary>
    private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
    {
      //-----------------------------------------------
      // File Save Dialog
      //-----------------------------------------------
      saveFileDialog.DefaultExt = "wc";
      saveFileDialog.Filter = "Calibration files (*.wc)|*.wc";
      saveFileDialog.FileName = "";
      saveFileDialog.InitialDirectory = m_strFileDir;

      if (DialogResult.OK == saveFileDialog.ShowDialog())
      {
        m_strCalibFileName = saveFileDialog.FileName;
        m_WCalibData.SaveWCalibDataToFile(m_strCalibFileName);
        m_INIData.PreviousFileName = m_strCalibFileName;
        m_INIData.SaveINIFile();
      }
    }

    private void xCalibToolStripMenuItem_Click(object sender, EventArgs e)
    {
    }    

    /// <summary>
    /// Rebuilds the calibration tree under Node0. Each channel gets a node tagged with its channel
    /// data, and under it one node per current range, one per voltage range and, when AuxVoltage is
    /// set, one aux-voltage node. nIdx numbers a channel's children across all three groups and is
    /// also written to each item's Tag, so an item carries its position in the tree. Example: 3
    /// current ranges, 1 voltage range and aux on give indexes 0-2, 3 and 4.
    /// </summary>
    private void UpdateCalibrationListV2()
    {
      // Children are cleared first, so Nodes[i] and Nodes[nIdx] point at the nodes just added.
      treeViewCalibList.Nodes["Node0"].Nodes.Clear();

      FormatString formatCurrent = new FormatString(FormatStringMode.Engineering, "S1'A'");
      FormatString formatVoltage = new FormatString(FormatStringMode.Engineering, "S1'V'");
      FormatString formatPercent = new FormatString(FormatStringMode.Numeric, "0%");
      FormatString formatTempe = new FormatString(FormatStringMode.Numeric, "0°C");

      for (int i = 0; i < m_WCalibData.ChannelCount; i++)
      {
        WCalibChannelData ChannelData = m_WCalibData.ChannelData[i];
        treeViewCalibList.Nodes["Node0"].Nodes.Add("Channel" + i.ToString(), "Channel" + i.ToString());
        treeViewCalibList.Nodes["Node0"].Nodes[i].ImageIndex = 1;
        treeViewCalibList.Nodes["Node0"].Nodes[i].SelectedImageIndex = 1;
        treeViewCalibList.Nodes["Node0"].Nodes[i].Tag = ChannelData;

        int nIdx = 0;
        for (int j = 0; j < m_WCalibData.IRangeCount; j++)
        {
          WCalibItemData ItemData = ChannelData.m_IItemData[j];
          ItemData.Tag = nIdx;
          // Current and voltage nodes show OutputMaxValue, while the aux node shows InputMaxValue,
          // each in engineering notation with its unit.
          treeViewCalibList.Nodes["Node0"].Nodes[i].Nodes.Add("I-R" + j.ToString() + "(" + formatCurrent.FormatDouble(ItemData.OutputMaxValue) + ")");
          treeViewCalibList.Nodes["Node0"].Nodes[i].Nodes[nIdx].Tag = ItemData;
          treeViewCalibList.Nodes["Node0"].Nodes[i].Nodes[nIdx].ImageIndex = 2;
          treeViewCalibList.Nodes["Node0"].Nodes[i].Nodes[nIdx++].SelectedImageIndex = 2;
        }

        for (int j = 0; j < m_WCalibData.VRangeCount; j++)
        {
          WCalibItemData ItemData = ChannelData.m_VItemData[j];
          ItemData.Tag = nIdx;
          treeViewCalibList.Nodes["Node0"].Nodes[i].Nodes.Add("Voltage(" + formatVoltage.FormatDouble(ItemData.OutputMaxValue) + ")");
          treeViewCalibList.Nodes["Node0"].Nodes[i].Nodes[nIdx].Tag = ItemData;
          treeViewCalibList.Nodes["Node0"].Nodes[i].Nodes[nIdx].ImageIndex = 2;
          treeViewCalibList.Nodes["Node0"].Nodes[i].Nodes[nIdx++].SelectedImageIndex = 2;
        }

        if (m_WCalibData.AuxVoltage)
        {
          WCalibItemData ItemData = ChannelData.m_AuxVItemData;
          ItemData.Tag = nIdx;
          treeViewCalibList.Nodes["Node0"].Nodes[i].Nodes.Add("Aux. Voltage In(" + formatVoltage.FormatDouble(ItemData.InputMaxValue) + ")");
          treeViewCalibList.Nodes["Node0"].Nodes[i].Nodes[nIdx].Tag = ItemData;
          treeViewCalibList.Nodes["Node0"].Nodes[i].Nodes[nIdx].ImageIndex = 2;
          treeViewCalibList.Nodes["Node0"].Nodes[i].Nodes[nIdx++].SelectedImageIndex = 2;
        }
      }
      treeViewCalibList.Nodes["Node0"].Expand();
    }

    /// <summary>
    /// Check mode lists channels only, with no range nodes; each node is still tagged with its
    /// channel data, as in the calibration tree.
    /// </summary>
    private void UpdateCheckListV2()
    {
      treeViewCalibList.Nodes["Node0"].Nodes.Clear();

      for (int i = 0; i < m_WCalibData.ChannelCount; i++)
      {
        WCalibChannelData ChannelData = m_WCalibData.ChannelData[i];
        treeViewCalibList.Nodes["Node0"].Nodes.Add("Channel" + i.ToString(), "Channel" + i.ToString());
        treeViewCalibList.Nodes["Node0"].Nodes[i].Tag = ChannelData;
        treeViewCalibList.Nodes["Node0"].Nodes[i].ImageIndex = 1;
        treeViewCalibList.Nodes["Node0"].Nodes[i].SelectedImageIndex = 1;
      }
      treeViewCalibList.Nodes["Node0"].Expand();
    }

    /// <summary>
    /// Refills the result grid with one row per item, channel by channel: current ranges, voltage
    /// ranges, then aux voltage and aux temperature rows when those options are set. Columns 0 and
    /// 1 hold the channel and item label, 2-5 the input offset, gain, R² and pass, and 6-9 the same
    /// for output; aux rows fill only columns 0-5. Offsets and gains show six decimals, R² three.
    /// </summary>
    private void UpdateResultListV2()
    {
      // Rows are cleared first, so nRowNo always matches the index of the row just added.
      dataGridViewResult.Rows.Clear();

      int nRowNo = 0;
      for (int i = 0; i < m_WCalibData.ChannelCount; i++)
      {
        WCalibChannelData ChannelData = m_WCalibData.ChannelData[i];        

        for (int j = 0; j < m_WCalibData.IRangeCount; j++)
        {
          WCalibItemData ItemData = ChannelData.m_IItemData[j];

          dataGridViewResult.Rows.Add();
          dataGridViewResult.Rows[nRowNo].Cells[0].Value = i;
          dataGridViewResult.Rows[nRowNo].Cells[1].Value = "I - " +  j.ToString();
          dataGridViewResult.Rows[nRowNo].Cells[2].Value = ItemData.ResultInfo.InOffset.ToString("F6");
          dataGridViewResult.Rows[nRowNo].Cells[3].Value = ItemData.ResultInfo.InGain.ToString("F6");
          dataGridViewResult.Rows[nRowNo].Cells[4].Value = ItemData.ResultInfo.InRSquare.ToString("F3");
          dataGridViewResult.Rows[nRowNo].Cells[5].Value = ItemData.ResultInfo.InPass;
          // A failed check shows white on red; a passed one is set to black on white explicitly.
          dataGridViewResult.Rows[nRowNo].Cells[5].Style.BackColor = ItemData.ResultInfo.InPass ? Color.White : Color.Red;
          dataGridViewResult.Rows[nRowNo].Cells[5].Style.ForeColor = ItemData.ResultInfo.InPass ? Color.Black : Color.White;
          dataGridViewResult.Rows[nRowNo].Cells[6].Value = ItemData.ResultInfo.OutOffset.ToString("F6");
          dataGridViewResult.Rows[nRowNo].Cells[7].Value = ItemData.ResultInfo.OutGain.ToString("F6");
          dataGridViewResult.Rows[nRowNo].Cells[8].Value = ItemData.ResultInfo.OutRSquare.ToString("F3");
          dataGridViewResult.Rows[nRowNo].Cells[9].Value = ItemData.ResultInfo.OutPass;
          dataGridViewResult.Rows[nRowNo].Cells[9].Style.BackColor = ItemData.ResultInfo.OutPass ? Color.White : Color.Red;
          dataGridViewResult.Rows[nRowNo].Cells[9].Style.ForeColor = ItemData.ResultInfo.OutPass ? Color.Black : Color.White;

          nRowNo++;
        }

        for (int j = 0; j < m_WCalibData.VRangeCount; j++)
        {
          WCalibItemData ItemData = ChannelData.m_VItemData[j];

          dataGridViewResult.Rows.Add();
          dataGridViewResult.Rows[nRowNo].Cells[0].Value = i;
          dataGridViewResult.Rows[nRowNo].Cells[1].Value = "V - " + j.ToString();
          dataGridViewResult.Rows[nRowNo].Cells[2].Value = ItemData.ResultInfo.InOffset.ToString("F6");
          dataGridViewResult.Rows[nRowNo].Cells[3].Value = ItemData.ResultInfo.InGain.ToString("F6");
          dataGridViewResult.Rows[nRowNo].Cells[4].Value = ItemData.ResultInfo.InRSquare.ToString("F3");
          dataGridViewResult.Rows[nRowNo].Cells[5].Value = ItemData.ResultInfo.InPass;
          dataGridViewResult.Rows[nRowNo].Cells[5].Style.BackColor = ItemData.ResultInfo.InPass ? Color.White : Color.Red;
          dataGridViewResult.Rows[nRowNo].Cells[5].Style.ForeColor = ItemData.ResultInfo.InPass ? Color.Black : Color.White;
          dataGridViewResult.Rows[nRowNo].Cells[6].Value = ItemData.ResultInfo.OutOffset.ToString("F6");
          dataGridViewResult.Rows[nRowNo].Cells[7].Value = ItemData.ResultInfo.OutGain.ToString("F6");
          dataGridViewResult.Rows[nRowNo].Cells[8].Value = ItemData.ResultInfo.OutRSquare.ToString("F3");
          dataGridViewResult.Rows[nRowNo].Cells[9].Value = ItemData.ResultInfo.OutPass;
          dataGridViewResult.Rows[nRowNo].Cells[9].Style.BackColor = ItemData.ResultInfo.OutPass ? Color.White : Color.Red;
          dataGridViewResult.Rows[nRowNo].Cells[9].Style.ForeColor = ItemData.ResultInfo.OutPass ? Color.Black : Color.White;

          nRowNo++;
        }

        // Aux rows have input results only, so their output cells stay empty.
        if (m_WCalibData.AuxVoltage)
        {
          WCalibItemData ItemData = ChannelData.m_AuxVItemData;

          dataGridViewResult.Rows.Add();
          dataGridViewResult.Rows[nRowNo].Cells[0].Value = i;
          dataGridViewResult.Rows[nRowNo].Cells[1].Value = "Aux. V";
          dataGridViewResult.Rows[nRowNo].Cells[2].Value = ItemData.ResultInfo.InOffset.ToString("F6");
          dataGridViewResult.Rows[nRowNo].Cells[3].Value = ItemData.ResultInfo.InGain.ToString("F6");
          dataGridViewResult.Rows[nRowNo].Cells[4].Value = ItemData.ResultInfo.InRSquare.ToString("F3");
          dataGridViewResult.Rows[nRowNo].Cells[5].Value = ItemData.ResultInfo.InPass;
          dataGridViewResult.Rows[nRowNo].Cells[5].Style.BackColor = ItemData.ResultInfo.InPass ? Color.White : Color.Red;
          dataGridViewResult.Rows[nRowNo].Cells[5].Style.ForeColor = ItemData.ResultInfo.InPass ? Color.Black : Color.White;
          nRowNo++;
        }

        if (m_WCalibData.AuxTemperature)
        {
          WCalibItemData ItemData = ChannelData.m_AuxTItemData;

          dataGridViewResult.Rows.Add();
          dataGridViewResult.Rows[nRowNo].Cells[0].Value = i;
          dataGridViewResult.Rows[nRowNo].Cells[1].Value = "Aux. Temp";
          dataGridViewResult.Rows[nRowNo].Cells[2].Value = ItemData.ResultInfo.InOffset.ToString("F6");
          dataGridViewResult.Rows[nRowNo].Cells[3].Value = ItemData.ResultInfo.InGain.ToString("F6");
          dataGridViewResult.Rows[nRowNo].Cells[4].Value = ItemData.ResultInfo.InRSquare.ToString("F3");
          dataGridViewResult.Rows[nRowNo].Cells[5].Value = ItemData.ResultInfo.InPass;
          dataGridViewResult.Rows[nRowNo].Cells[5].Style.BackColor = ItemData.ResultInfo.InPass ? Color.White : Color.Red;
          dataGridViewResult.Rows[nRowNo].Cells[5].Style.ForeColor = ItemData.ResultInfo.InPass ? Color.Black : Color.White;
          nRowNo++;
        }
      }
    }

    /// <summary>
    /// Appends one result row for a single item and returns true only if every pass flag shown on
    /// that row is true. Only failing cells get a style, and passing cells keep the grid's default.
    /// An item type outside the four handled ones still adds an empty row and returns true.
    /// </summary>
    private bool AddResultList(WCalibItemData ItemData)
    {      
      dataGridViewResult.Rows.Add();
      int RowCnt = dataGridViewResult.Rows.Count - 1;

      bool bPassAll = true;

      if(ItemData.ItemType == eItemType.Current)
      {
        dataGridViewResult.Rows[RowCnt].Cells[0].Value = ItemData.ChannelNo;
        // The label uses ItemIndex, matching the "I - n" labels written by the full refill.
        dataGridViewResult.Rows[RowCnt].Cells[1].Value = "I - " + ItemData.ItemIndex.ToString();
        dataGridViewResult.Rows[RowCnt].Cells[2].Value = ItemData.ResultInfo.InOffset.ToString("F6");
        dataGridViewResult.Rows[RowCnt].Cells[3].Value = ItemData.ResultInfo.InGain.ToString("F6");
        dataGridViewResult.Rows[RowCnt].Cells[4].Value = ItemData.ResultInfo.InRSquare.ToString("F3");
        dataGridViewResult.Rows[RowCnt].Cells[5].Value = ItemData.ResultInfo.InPass;

        if (ItemData.ResultInfo.InPass == false)
        {
          bPassAll = false;
          dataGridViewResult.Rows[RowCnt].Cells[5].Style.BackColor = Color.Red;
          dataGridViewResult.Rows[RowCnt].Cells[5].Style.ForeColor = Color.White;
        }

        dataGridViewResult.Rows[RowCnt].Cells[6].Value = ItemData.ResultInfo.OutOffset.ToString("F6");
        dataGridViewResult.Rows[RowCnt].Cells[7].Value = ItemData.ResultInfo.OutGain.ToString("F6");
        dataGridViewResult.Rows[RowCnt].Cells[8].Value = ItemData.ResultInfo.OutRSquare.ToString("F3");
        dataGridViewResult.Rows[RowCnt].Cells[9].Value = ItemData.ResultInfo.OutPass;

        // Any single failed flag turns the return value false, even if the input side passed.
        if (ItemData.ResultInfo.OutPass == false) 
        {
          bPassAll = false;
          dataGridViewResult.Rows[RowCnt].Cells[9].Style.BackColor = Color.Red;
          dataGridViewResult.Rows[RowCnt].Cells[9].Style.ForeColor = Color.White;
        }
      }
      else if(ItemData.ItemType == eItemType.Voltage)
      {
        dataGridViewResult.Rows[RowCnt].Cells[0].Value = ItemData.ChannelNo;
        dataGridViewResult.Rows[RowCnt].Cells[1].Value = "V - " + ItemData.ItemIndex.ToString();
        dataGridViewResult.Rows[RowCnt].Cells[2].Value = ItemData.ResultInfo.InOffset.ToString("F6");
        dataGridViewResult.Rows[RowCnt].Cells[3].Value = ItemData.ResultInfo.InGain.ToString("F6");
        dataGridViewResult.Rows[RowCnt].Cells[4].Value = ItemData.ResultInfo.InRSquare.ToString("F3");
        dataGridViewResult.Rows[RowCnt].Cells[5].Value = ItemData.ResultInfo.InPass;

        if (ItemData.ResultInfo.InPass == false)
        {
          bPassAll = false;
          dataGridViewResult.Rows[RowCnt].Cells[5].Style.BackColor = Color.Red;
          dataGridViewResult.Rows[RowCnt].Cells[5].Style.ForeColor = Color.White;
        }

        dataGridViewResult.Rows[RowCnt].Cells[6].Value = ItemData.ResultInfo.OutOffset.ToString("F6");
        dataGridViewResult.Rows[RowCnt].Cells[7].Value = ItemData.ResultInfo.OutGain.ToString("F6");
        dataGridViewResult.Rows[RowCnt].Cells[8].Value = ItemData.ResultInfo.OutRSquare.ToString("F3");
        dataGridViewResult.Rows[RowCnt].Cells[9].Value = ItemData.ResultInfo.OutPass;

        if (ItemData.ResultInfo.OutPass == false)
        {
          bPassAll = false;
          dataGridViewResult.Rows[RowCnt].Cells[9].Style.BackColor = Color.Red;
          dataGridViewResult.Rows[RowCnt].Cells[9].Style.ForeColor = Color.White;
        }
      }
      else if(ItemData.ItemType == eItemType.AuxVoltage)
      {
        dataGridViewResult.Rows[RowCnt].Cells[0].Value = ItemData.ChannelNo;
        // The aux labels here, "Aux. Voltage" and "Temperature", differ from the "Aux. V" and
        // "Aux. Temp" labels that UpdateResultListV2 writes.
        dataGridViewResult.Rows[RowCnt].Cells[1].Value = "Aux. Voltage";
        dataGridViewResult.Rows[RowCnt].Cells[2].Value = ItemData.ResultInfo.InOffset.ToString("F6");
        dataGridViewResult.Rows[RowCnt].Cells[3].Value = ItemData.ResultInfo.InGain.ToString("F6");
        dataGridViewResult.Rows[RowCnt].Cells[4].Value = ItemData.ResultInfo.InRSquare.ToString("F3");
        dataGridViewResult.Rows[RowCnt].Cells[5].Value = ItemData.ResultInfo.InPass;

        if (ItemData.ResultInfo.InPass == false)
        {
          bPassAll = false;
          dataGridViewResult.Rows[RowCnt].Cells[5].Style.BackColor = Color.Red;
          dataGridViewResult.Rows[RowCnt].Cells[5].Style.ForeColor = Color.White;
        }
      }
      else if (ItemData.ItemType == eItemType.AuxTemp)
      {
        dataGridViewResult.Rows[RowCnt].Cells[0].Value = ItemData.ChannelNo;
        dataGridViewResult.Rows[RowCnt].Cells[1].Value = "Temperature";
        dataGridViewResult.Rows[RowCnt].Cells[2].Value = ItemData.ResultInfo.InOffset.ToString("F6");
        dataGridViewResult.Rows[RowCnt].Cells[3].Value = ItemData.ResultInfo.InGain.ToString("F6");
        dataGridViewResult.Rows[RowCnt].Cells[4].Value = ItemData.ResultInfo.InRSquare.ToString("F3");
        dataGridViewResult.Rows[RowCnt].Cells[5].Value = ItemData.ResultInfo.InPass;

        if (ItemData.ResultInfo.InPass == false)
        {
          bPassAll = false;
          dataGridViewResult.Rows[RowCnt].Cells[5].Style.BackColor = Color.Red;
          dataGridViewResult.Rows[RowCnt].Cells[5].Style.ForeColor = Color.White;
        }
      }
      
      // True also when the item type matched none of the branches, because bPassAll starts as
      // true.
      return bPassAll;
    }
  }
}
