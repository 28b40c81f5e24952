/*
 * Declares the Calibration form's fields: the designer-built WinForms controls, and the state kept
 * between calibration and check steps. The controls include two tool strips with File, device,
 * multimeter and mode menus, and a status strip with a progress bar. A tree view and a
 * NationalInstruments.UI scatter graph sit beside four tabs of DataGridViews, and four timers run
 * alongside them. The state fields hold the instrument, server and USB device handles, connection
 * flags, progress counters, check arrays and fitted offsets and gains. Dispose releases the
 * designer container before handing off to the base Form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CyUSB;
using NationalInstruments.UI;
using MyLibrary;
using System.Runtime.InteropServices;    //for Communication with dll
using System.Threading;     //for Thread (for timer)
using Microsoft.Office.Interop.Excel;   //for Excel

namespace MyCyUSB
{
    public partial class Calibration : System.Windows.Forms.Form
    {
        /// <summary>
        /// Designer container for non-control components; Dispose disposes it only when disposing
        /// is true and it is non-null, while child controls are released by base.Dispose through
        /// the form's Controls collection.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripDropDownButton toolStripButtonFile;
        private System.Windows.Forms.ToolStripMenuItem FileNewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem FileOpenToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem reportToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
        private System.Windows.Forms.ToolStripMenuItem elapsedTimeToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripButton toolStripButtonStart;
        private System.Windows.Forms.ToolStripMenuItem soundToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripButtonPause;
        private System.Windows.Forms.ToolStripButton toolStripButtonStop;
        private System.Windows.Forms.ToolStripLabel toolStripLabelElapsedTime;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem configToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem connectToolStripMenuItem;
        /// <summary>
        /// One of four separate System.Windows.Forms timers (timerCalib, timerStatus, timerCheck,
        /// timerCalibED); each raises Tick on the UI thread, so handlers can touch the controls
        /// directly.
        /// </summary>
        private System.Windows.Forms.Timer timerCalib;
        private System.Windows.Forms.ToolStripMenuItem digitalMultimeterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem agilent34410AToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deviceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem wPciServerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem xUsbServerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem zSharpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem eD2ToolStripMenuItem;
        private SaveFileDialog saveFileDialog;
        private OpenFileDialog openFileDialog;
        private System.Windows.Forms.Timer timerStatus;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripButton toolStripButtonZoom;
        private System.Windows.Forms.ToolStripButton toolStripButtonRedraw;
        private System.Windows.Forms.ToolStripMenuItem modeToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem calibrationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem checkToolStripMenuItem;
        private System.Windows.Forms.Timer timerCheck;
        private System.Windows.Forms.ToolStripMenuItem FileExportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem FileExportCfgFileToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.TreeView treeViewCalibList;
        private System.Windows.Forms.ListBox listBoxRes;
        /// <summary>
        /// The graph carries three scatter plots (CalibPlot, InspectPlot, RealPlot) and declares
        /// one X axis (ControlAxis) and one Y axis (MeasureAxis).
        /// </summary>
        private NationalInstruments.UI.WindowsForms.ScatterGraph CalibGraph;
        private NationalInstruments.UI.ScatterPlot CalibPlot;
        private NationalInstruments.UI.XAxis ControlAxis;
        private NationalInstruments.UI.YAxis MeasureAxis;
        private NationalInstruments.UI.ScatterPlot InspectPlot;
        private NationalInstruments.UI.ScatterPlot RealPlot;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.DataGridView dataGridViewResult;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.DataGridView dataGridViewReport;
        private System.Windows.Forms.TabPage tabPageCheck;
        private System.Windows.Forms.DataGridView dataGridViewCheck;
        /// <summary>
        /// Nine report columns from ReportChNo to ReportPass give each report row a control value,
        /// a DVM value and a measured value, each with its own error, plus a target accuracy and a
        /// pass column.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn ReportChNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn ReportRange;
        private System.Windows.Forms.DataGridViewTextBoxColumn ReportControl;
        private System.Windows.Forms.DataGridViewTextBoxColumn ReportDVM;
        private System.Windows.Forms.DataGridViewTextBoxColumn ReportErrorCtrl;
        private System.Windows.Forms.DataGridViewTextBoxColumn ReportMea;
        private System.Windows.Forms.DataGridViewTextBoxColumn ReportErrorMea;
        private System.Windows.Forms.DataGridViewTextBoxColumn ReportTargetAcc;
        private System.Windows.Forms.DataGridViewTextBoxColumn ReportPass;
        /// <summary>
        /// Six columns for the check tab: channel, bit, expected, measured, error and pass.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn CheckChannel;
        private System.Windows.Forms.DataGridViewTextBoxColumn CheckBit;
        private System.Windows.Forms.DataGridViewTextBoxColumn CheckExpected;
        private System.Windows.Forms.DataGridViewTextBoxColumn CheckMeasured;
        private System.Windows.Forms.DataGridViewTextBoxColumn CheckError;
        private System.Windows.Forms.DataGridViewTextBoxColumn CheckPass;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem loadFromDeviceToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToDeviceToolStripMenuItem;
        /// <summary>
        /// Result grid columns pair an input set (InOffset, InGain, InRSquare, InPass) with a
        /// matching output set for each ChNo and Range row.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn ChNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn Range;
        private System.Windows.Forms.DataGridViewTextBoxColumn InOffset;
        private System.Windows.Forms.DataGridViewTextBoxColumn InGain;
        private System.Windows.Forms.DataGridViewTextBoxColumn InRSquare;
        private System.Windows.Forms.DataGridViewTextBoxColumn InPass;
        private System.Windows.Forms.DataGridViewTextBoxColumn OutOffset;
        private System.Windows.Forms.DataGridViewTextBoxColumn OutGain;
        private System.Windows.Forms.DataGridViewTextBoxColumn OutRSquare;
        private System.Windows.Forms.DataGridViewTextBoxColumn OutPass;
        private System.Windows.Forms.Timer timerCalibED;
        /// <summary>
        /// ED is the mode in effect until it is changed.
        /// </summary>
        CalibMode m_CalibMode = CalibMode.ED;
        /// <summary>
        /// Handles to the multimeter, server interface and devices; the two CyUSBDevice fields and
        /// m_Edustat start null, so anything reading them must wait until they are assigned.
        /// </summary>
        ag34410 Dvm;
        WCalibServerIf wServerIf;
        CyUSBDevice m_WCUsbDevice = null;
        CyUSBDevice m_EDUsbDevice = null;
        Edustat m_Edustat = null;
        WCalibCtrl calibCtrl;
        WCalibData m_WCalibData = new WCalibData();
        System.Diagnostics.Process m_ServerProcess = null;  //For Wincal Server process

        /// <summary>
        /// Five flags, all false at construction, track whether a calibration file is open and
        /// which of the four connections (WC, DVM, WS, ED) are up.
        /// </summary>
        bool m_bCalibFileOpened = false;
        bool m_bWCConnected = false;
        bool m_bDVMConnected = false;
        bool m_bWSConnected = false;
        bool m_bEDConnected = false;

        string m_strCalibFileName = "";
        CalibStatus m_eCalibStatus = CalibStatus.Idle;
        /// <summary>
        /// Current channel and item positions start at zero, the first index, so a run begins at
        /// the first entry unless reset elsewhere.
        /// </summary>
        int m_nCalibCurrCh = 0;
        int m_nCalibCurrItem = 0;
        CheckStatus m_eCheckStatus = CheckStatus.Idle;
        int m_nCheckCurrItem = 0;
        int m_nCheckIndex = 0;
        bool m_bCheckBase = true;
        bool m_bCheckPass = false;
        /// <summary>
        /// Both arrays are 4 by 2 (eight doubles each), zero-filled on creation; valid indexes are
        /// 0..3 and 0..1.
        /// </summary>
        double[,] m_dCheckRefData = new double[4, 2];
        double[,] m_dCheckData = new double[4, 2];
        /// <summary>
        /// No initializer, so both read as 0.0 until assigned.
        /// </summary>
        double m_dCheckBaseVal;
        double m_dCheckVal;
        /// <summary>
        /// These have no initializer and hold their type's default until assigned.
        /// </summary>
        WCalibItemData m_ItemData;
        WCalibChannelData m_ChannelData;
        int m_nControlIdx = 0;
        bool m_bADCRead = false;
        bool m_bDVMRead = false;
        bool m_bCalibMode = false;
        /// <summary>
        /// Unsigned 64-bit counter starting at 0; it cannot go negative, and subtracting a larger
        /// value from it wraps rather than throwing unless checked arithmetic is on.
        /// </summary>
        ulong m_ulTime = 0;
	    /// <summary>
	    /// Output and input offset and gain all start at 0, so a gain read before any fit is 0.
	    /// </summary>
	    double m_dOutOffset = 0;
        double m_dOutGain = 0;
        double m_dInOffset = 0;
        double m_dInGain = 0;
        /// <summary>
        /// Sixteen flags, all false on creation; indexes run 0..15, and any index outside that
        /// range throws IndexOutOfRangeException.
        /// </summary>
        bool[] m_bInspectOk = new bool[16];
        /// <summary>
        /// -1 lies outside every valid index, so it compares unequal to the first real channel
        /// index seen.
        /// </summary>
        int m_nOldChannelIdx = -1;

        //for Calibration Pause
        bool m_bPause = false;
        /// <summary>
        /// Both start false, alongside m_bPause.
        /// </summary>
        bool m_bStop = false;
        bool m_bWait = false;

        /// <summary>
        /// Empty string until a directory is stored.
        /// </summary>
        string m_strFileDir = "";

        //INI
        string m_strInIFile;
        /// <summary>
        /// m_FileOpenStatus has no initializer, so it reads as NotOpened, the zero member, until
        /// assigned.
        /// </summary>
        FileOpenStatus m_FileOpenStatus;

        /// <summary>
        /// No initializer, so it holds DateTime.MinValue until assigned.
        /// </summary>
        DateTime m_InitTime;

        WCalibINIData m_INIData = new WCalibINIData();

        /// <summary>
        /// Separate from m_eCalibStatus, so the ED sequence keeps its own Idle state.
        /// </summary>
        CalibStatusED m_CalibStatusED = CalibStatusED.Idle;

        EdustatCalibItemData m_EustatCalibItem = new EdustatCalibItemData();

        /// <summary>
        /// Null until a tree node is stored; code reading it must allow for null.
        /// </summary>
        TreeNode m_CurrentCalibNode = null;

        /// <summary>
        /// No initializer; it holds its type's default until assigned.
        /// </summary>
        FormatString m_FormatStringUnit;

        EdustatCalibData m_EdustatCalibData = new EdustatCalibData();

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // When disposing is false the call comes from the finalizer, so managed components are
            // not touched then.
            if ((disposing) && (components != null))
            {
                components.Dispose();
            }
            // Runs on every path, even when components is null, so the Form's own resources and
            // child controls are still released.
            base.Dispose(disposing);
        }

    }
}
