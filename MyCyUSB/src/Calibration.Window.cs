/*
 * Builds the calibration window and starts its runs. Every constructor ends in the three-argument
 * one, which builds the controls first, then stores the mode, devices, server interface,
 * controller, multimeter and file paths. InitializeComponent wires the menus, toolbar buttons,
 * tree and four timers to their handlers. Start sets the run state for the mode and enables the
 * timers whose ticks carry the run on.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CyUSB;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;

namespace MyCyUSB
{
    public partial class Calibration : System.Windows.Forms.Form
    {
        #region Fields set by the constructors
        /// <summary>
        /// The WC box's channel for each calibration channel.
        /// </summary>
        int[] chidx;
        /// <summary>
        /// The output code that the check measures each bit from: the middle of the 16-bit range.
        /// </summary>
        ushort m_usCheckBase;
        int m_nADCReadSkipCnt;
        string m_strCFGFile;
        /// <summary>
        /// The six headers pair by position with the six widths below.
        /// </summary>
        string[] m_strEDColumnHeaderText = { "Item", "Range", "Gain", "Offset", "Inspect", "Pass" };
        int[] m_nEDColumnWidth = { 110, 140, 100, 100, 70, 60 };
        #endregion

        #region Constructor
        /// <summary>
        /// The calibration window without a device: calibration files only.
        /// </summary>
        public Calibration()
            : this(CalibMode.NONE, null, new Edustat(null))
        {
        }

        /// <summary>
        /// WBCS mode: the WC box, the calibration server and the multimeter.
        /// </summary>
        public Calibration(CalibMode mode, CyUSBDevice wcBox)
            : this(mode, wcBox, new Edustat(null))
        {
        }

        /// <summary>
        /// ED mode: the WC box, the ED2 and the multimeter.
        /// </summary>
        public Calibration(CalibMode mode, CyUSBDevice wcBox, Edustat edustat)
        {
            InitializeComponent();
            m_CalibMode = mode;
            // The WBCS items' manual form; ED items open theirs on a node's double click.
            if (m_CalibMode != CalibMode.ED)
            {
                // NodeMouseDoubleClick stays wired in every mode by InitializeComponent; this adds
                // the control-wide handler only outside ED mode.
                this.treeViewCalibList.MouseDoubleClick += treeViewCalibList_MouseDoubleClick;
            }
            m_WCUsbDevice = wcBox;
            m_Edustat = edustat;
            m_EDUsbDevice = edustat.USBDevice;
            wServerIf = new WCalibServerIf();
            calibCtrl = new WCalibCtrl();
            Dvm = new ag34410();
            m_strInIFile = WCalibINIData.INIFile;
            m_strFileDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\OBRITRA LAB\\DEVICE CENTRE\\Calibration";
            m_strCFGFile = m_strFileDir + "\\WPciServer.cfg";
            chidx = new int[256];
            // Starts as the identity: calibration channel i uses WC box channel i, for i from 0 to
            // 255.
            for (int i = 0; i < chidx.Length; i++)
                chidx[i] = i;
            m_usCheckBase = 0x8000;
            m_nADCReadSkipCnt = 0;
        }
        #endregion

        #region Start
        /// <summary>
        /// Starts the run that the mode calls for from its first item, or goes on after a pause.
        /// </summary>
        private void toolStripButtonStart_Click(object sender, EventArgs e)
        {
            // A pause keeps the state, so Start after Pause skips this reset and goes on from the
            // current item.
            if (!m_bPause)
            {
                m_InitTime = DateTime.Now;
                if (m_CalibMode == CalibMode.ED)
                {
                    UpdateCalibrationListED();
                    m_CalibStatusED = CalibStatusED.Init;
                }
                else
                {
                    m_nCalibCurrCh = m_nCalibCurrItem = m_nCheckCurrItem = 0;
                    m_nOldChannelIdx = -1;
                    // An unchecked mode's state machine starts Idle, and its timer below stays
                    // off.
                    m_eCalibStatus = calibrationToolStripMenuItem.Checked ? CalibStatus.Init : CalibStatus.Idle;
                    m_eCheckStatus = checkToolStripMenuItem.Checked ? CheckStatus.Init : CheckStatus.Idle;
                }
            }
            m_bPause = false;
            m_bStop = false;
            toolStripButtonStart.Enabled = false;
            toolStripButtonPause.Enabled = true;
            toolStripButtonStop.Enabled = true;
            // ED mode runs on timerCalibED alone; the other modes may run the calibration and
            // check timers together.
            timerCalibED.Enabled = m_CalibMode == CalibMode.ED;
            timerCalib.Enabled = m_CalibMode != CalibMode.ED && calibrationToolStripMenuItem.Checked;
            timerCheck.Enabled = m_CalibMode != CalibMode.ED && checkToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Blinks the item being calibrated between its two images.
        /// </summary>
        private void ToggleImageCurrentCalibTreeNode()
        {
            // Any image other than 8 turns to 8, so the blink settles into 8 and 9.
            int image = m_CurrentCalibNode.ImageIndex == 8 ? 9 : 8;
            m_CurrentCalibNode.ImageIndex = image;
            m_CurrentCalibNode.SelectedImageIndex = image;
        }
        #endregion

        #region Component
        /// <summary>
        /// A null click leaves the item without a handler, as for items that only open a submenu.
        /// </summary>
        private ToolStripMenuItem MenuItem(string name, string text, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            item.Name = name;
            if (click != null)
                item.Click += click;
            return item;
        }

        private static DataGridViewTextBoxColumn Column(string name, string header, int width)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
            column.Name = name;
            column.HeaderText = header;
            column.Width = width;
            return column;
        }

        /// <summary>
        /// Read-only, with no new-row line and no row headers, filling its parent.
        /// </summary>
        private static DataGridView Grid(string name, params DataGridViewColumn[] columns)
        {
            DataGridView grid = new DataGridView();
            grid.Name = name;
            grid.Dock = DockStyle.Fill;
            grid.AllowUserToAddRows = false;
            grid.ReadOnly = true;
            grid.RowHeadersVisible = false;
            grid.Columns.AddRange(columns);
            return grid;
        }

        /// <summary>
        /// Docked controls lay out in reverse order of adding: the status strip takes the bottom,
        /// toolStrip1 the top, toolStrip2 goes under it and the tab control fills the rest.
        /// Calibration starts checked and Check unchecked, so a first Start arms only timerCalib.
        /// The Start, Pause, Stop, Save, Save As and Report items begin disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.imageList = new ImageList(this.components);
            this.timerCalib = new Timer(this.components);
            this.timerStatus = new Timer(this.components);
            this.timerCheck = new Timer(this.components);
            this.timerCalibED = new Timer(this.components);
            this.saveFileDialog = new SaveFileDialog();
            this.openFileDialog = new OpenFileDialog();

            // File menu
            this.FileNewToolStripMenuItem = MenuItem("FileNewToolStripMenuItem", "New", FileNewToolStripMenuItem_Click);
            this.FileOpenToolStripMenuItem = MenuItem("FileOpenToolStripMenuItem", "Open", FileOpenToolStripMenuItem_Click);
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.saveToolStripMenuItem = MenuItem("saveToolStripMenuItem", "Save", saveToolStripMenuItem_Click);
            this.saveAsToolStripMenuItem = MenuItem("saveAsToolStripMenuItem", "Save As", saveAsToolStripMenuItem_Click);
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.importToolStripMenuItem = MenuItem("importToolStripMenuItem", "Import", importToolStripMenuItem_Click);
            this.FileExportToolStripMenuItem = MenuItem("FileExportToolStripMenuItem", "Export", null);
            this.FileExportCfgFileToolStripMenuItem = MenuItem("FileExportCfgFileToolStripMenuItem", "CFG File", FileExportCfgFileToolStripMenuItem_Click);
            this.FileExportToolStripMenuItem.DropDownItems.Add(this.FileExportCfgFileToolStripMenuItem);
            this.toolStripSeparator7 = new ToolStripSeparator();
            this.reportToolStripMenuItem = MenuItem("reportToolStripMenuItem", "Report", reportToolStripMenuItem_Click);
            this.toolStripSeparator8 = new ToolStripSeparator { Visible = false };
            this.loadFromDeviceToolStripMenuItem = MenuItem("loadFromDeviceToolStripMenuItem", "Load from Device", loadFromDeviceToolStripMenuItem_Click);
            this.loadFromDeviceToolStripMenuItem.Visible = false;
            this.saveToDeviceToolStripMenuItem = MenuItem("saveToDeviceToolStripMenuItem", "Save to Device", null);
            this.saveToDeviceToolStripMenuItem.Visible = false;
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.exitToolStripMenuItem = MenuItem("exitToolStripMenuItem", "Exit", exitToolStripMenuItem_Click);
            this.saveToolStripMenuItem.Enabled = this.saveAsToolStripMenuItem.Enabled = this.reportToolStripMenuItem.Enabled = false;
            this.toolStripButtonFile = new ToolStripDropDownButton("File");
            this.toolStripButtonFile.Name = "toolStripButtonFile";
            this.toolStripButtonFile.DropDownItems.AddRange(new ToolStripItem[] {
                this.FileNewToolStripMenuItem, this.FileOpenToolStripMenuItem, this.toolStripSeparator1,
                this.saveToolStripMenuItem, this.saveAsToolStripMenuItem, this.toolStripSeparator2,
                this.importToolStripMenuItem, this.FileExportToolStripMenuItem, this.toolStripSeparator7,
                this.reportToolStripMenuItem, this.toolStripSeparator8, this.loadFromDeviceToolStripMenuItem,
                this.saveToDeviceToolStripMenuItem, this.toolStripSeparator3, this.exitToolStripMenuItem });

            // Setting menu
            this.elapsedTimeToolStripMenuItem = MenuItem("elapsedTimeToolStripMenuItem", "Elapsed Time", null);
            this.elapsedTimeToolStripMenuItem.CheckOnClick = true;
            this.elapsedTimeToolStripMenuItem.Checked = true;
            this.soundToolStripMenuItem = MenuItem("soundToolStripMenuItem", "Sound", null);
            this.soundToolStripMenuItem.CheckOnClick = true;
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.configToolStripMenuItem = MenuItem("configToolStripMenuItem", "Options", configToolStripMenuItem_Click);
            this.toolStripSeparator6 = new ToolStripSeparator();
            this.agilent34410AToolStripMenuItem = MenuItem("agilent34410AToolStripMenuItem", "Agilent 34410A", agilent34410AToolStripMenuItem_Click);
            this.digitalMultimeterToolStripMenuItem = MenuItem("digitalMultimeterToolStripMenuItem", "Digital Multimeter", null);
            this.digitalMultimeterToolStripMenuItem.DropDownItems.Add(this.agilent34410AToolStripMenuItem);
            this.wPciServerToolStripMenuItem = MenuItem("wPciServerToolStripMenuItem", "WPciServer", wPciServerToolStripMenuItem_Click);
            this.xUsbServerToolStripMenuItem = MenuItem("xUsbServerToolStripMenuItem", "XUsbServer", null);
            this.zSharpToolStripMenuItem = MenuItem("zSharpToolStripMenuItem", "Z#", null);
            this.eD2ToolStripMenuItem = MenuItem("eD2ToolStripMenuItem", "ED2", null);
            this.deviceToolStripMenuItem = MenuItem("deviceToolStripMenuItem", "Device", null);
            this.deviceToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.wPciServerToolStripMenuItem, this.xUsbServerToolStripMenuItem, this.zSharpToolStripMenuItem, this.eD2ToolStripMenuItem });
            this.connectToolStripMenuItem = MenuItem("connectToolStripMenuItem", "Connect", null);
            this.connectToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.digitalMultimeterToolStripMenuItem, this.deviceToolStripMenuItem });
            this.calibrationToolStripMenuItem = MenuItem("calibrationToolStripMenuItem", "Calibration", calibrationToolStripMenuItem_Click);
            this.calibrationToolStripMenuItem.Checked = true;
            this.checkToolStripMenuItem = MenuItem("checkToolStripMenuItem", "Check", checkToolStripMenuItem_Click);
            this.modeToolStripMenuItem1 = MenuItem("modeToolStripMenuItem1", "Mode", null);
            this.modeToolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] { this.calibrationToolStripMenuItem, this.checkToolStripMenuItem });
            this.toolStripDropDownButton1 = new ToolStripDropDownButton("Setting");
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.DropDownItems.AddRange(new ToolStripItem[] {
                this.elapsedTimeToolStripMenuItem, this.soundToolStripMenuItem, this.toolStripSeparator5,
                this.configToolStripMenuItem, this.toolStripSeparator6, this.connectToolStripMenuItem, this.modeToolStripMenuItem1 });

            this.toolStrip1 = new ToolStrip();
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripButtonFile, this.toolStripDropDownButton1 });

            // Run toolbar
            this.toolStripButtonStart = new ToolStripButton("Start", null, toolStripButtonStart_Click, "toolStripButtonStart");
            this.toolStripButtonPause = new ToolStripButton("Pause", null, toolStripButtonPause_Click, "toolStripButtonPause");
            this.toolStripButtonStop = new ToolStripButton("Stop", null, toolStripButtonStop_Click, "toolStripButtonStop");
            this.toolStripButtonStart.Enabled = this.toolStripButtonPause.Enabled = this.toolStripButtonStop.Enabled = false;
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.toolStripLabel2 = new ToolStripLabel("Elapsed Time");
            this.toolStripLabelElapsedTime = new ToolStripLabel("00:00:00");
            this.toolStripLabel1 = new ToolStripLabel("Graph");
            this.toolStripButtonZoom = new ToolStripButton("Zoom", null, toolStripButtonZoom_Click, "toolStripButtonZoom");
            this.toolStripButtonZoom.CheckOnClick = true;
            this.toolStripButtonRedraw = new ToolStripButton("Redraw", null, toolStripButtonRedraw_Click, "toolStripButtonRedraw");
            this.toolStrip2 = new ToolStrip();
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Items.AddRange(new ToolStripItem[] {
                this.toolStripButtonStart, this.toolStripButtonPause, this.toolStripButtonStop, this.toolStripSeparator4,
                this.toolStripLabel2, this.toolStripLabelElapsedTime, this.toolStripLabel1, this.toolStripButtonZoom, this.toolStripButtonRedraw });

            // Status
            this.toolStripStatusLabel = new ToolStripStatusLabel();
            this.toolStripProgressBar = new ToolStripProgressBar { Visible = false };
            this.statusStrip1 = new StatusStrip();
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripStatusLabel, this.toolStripProgressBar });

            // Calibration page: the item tree, the graph and the results
            this.treeViewCalibList = new TreeView();
            this.treeViewCalibList.Name = "treeViewCalibList";
            this.treeViewCalibList.Dock = DockStyle.Fill;
            this.treeViewCalibList.CheckBoxes = true;
            this.treeViewCalibList.ImageList = this.imageList;
            this.treeViewCalibList.Nodes.Add("Node0", "Calibration List");
            this.treeViewCalibList.AfterCheck += treeViewCalibList_AfterCheck;
            this.treeViewCalibList.NodeMouseDoubleClick += treeViewCalibList_NodeMouseDoubleClick;
            this.ControlAxis = new XAxis();
            this.MeasureAxis = new YAxis();
            this.CalibPlot = new ScatterPlot();
            this.InspectPlot = new ScatterPlot();
            this.RealPlot = new ScatterPlot();
            this.CalibGraph = new ScatterGraph();
            this.CalibGraph.Name = "CalibGraph";
            this.CalibGraph.Dock = DockStyle.Fill;
            this.CalibGraph.XAxes.Add(this.ControlAxis);
            this.CalibGraph.YAxes.Add(this.MeasureAxis);
            this.CalibGraph.AddPlot(this.CalibPlot);
            this.CalibGraph.AddPlot(this.InspectPlot);
            this.CalibGraph.AddPlot(this.RealPlot);
            this.listBoxRes = new ListBox();
            this.listBoxRes.Name = "listBoxRes";
            this.listBoxRes.Dock = DockStyle.Fill;
            this.splitContainer2 = new SplitContainer();
            this.splitContainer2.Dock = DockStyle.Fill;
            this.splitContainer2.Orientation = Orientation.Horizontal;
            this.splitContainer2.Panel1.Controls.Add(this.CalibGraph);
            this.splitContainer2.Panel2.Controls.Add(this.listBoxRes);
            this.splitContainer1 = new SplitContainer();
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Panel1.Controls.Add(this.treeViewCalibList);
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.tabPage1 = new TabPage("Calibration");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Controls.Add(this.splitContainer1);

            // Result, report and check pages
            this.ChNo = Column("ChNo", "Ch", 40);
            this.Range = Column("Range", "Range", 120);
            this.InOffset = Column("InOffset", "In Offset", 90);
            this.InGain = Column("InGain", "In Gain", 90);
            this.InRSquare = Column("InRSquare", "In R²", 80);
            this.InPass = Column("InPass", "In Pass", 60);
            this.OutOffset = Column("OutOffset", "Out Offset", 90);
            this.OutGain = Column("OutGain", "Out Gain", 90);
            this.OutRSquare = Column("OutRSquare", "Out R²", 80);
            this.OutPass = Column("OutPass", "Out Pass", 60);
            this.dataGridViewResult = Grid("dataGridViewResult", ChNo, Range, InOffset, InGain, InRSquare, InPass, OutOffset, OutGain, OutRSquare, OutPass);
            this.tabPage2 = new TabPage("Result");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Controls.Add(this.dataGridViewResult);
            this.ReportChNo = Column("ReportChNo", "Ch", 40);
            this.ReportRange = Column("ReportRange", "Range", 120);
            this.ReportControl = Column("ReportControl", "Control", 90);
            this.ReportDVM = Column("ReportDVM", "DVM", 90);
            this.ReportErrorCtrl = Column("ReportErrorCtrl", "Error (Control)", 90);
            this.ReportMea = Column("ReportMea", "Measure", 90);
            this.ReportErrorMea = Column("ReportErrorMea", "Error (Measure)", 90);
            this.ReportTargetAcc = Column("ReportTargetAcc", "Target", 70);
            this.ReportPass = Column("ReportPass", "Pass", 60);
            this.dataGridViewReport = Grid("dataGridViewReport", ReportChNo, ReportRange, ReportControl, ReportDVM, ReportErrorCtrl, ReportMea, ReportErrorMea, ReportTargetAcc, ReportPass);
            this.tabPage3 = new TabPage("Report");
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Controls.Add(this.dataGridViewReport);
            this.CheckChannel = Column("CheckChannel", "Ch", 40);
            this.CheckBit = Column("CheckBit", "Bit", 50);
            this.CheckExpected = Column("CheckExpected", "Expected", 100);
            this.CheckMeasured = Column("CheckMeasured", "Measured", 100);
            this.CheckError = Column("CheckError", "Error", 90);
            this.CheckPass = Column("CheckPass", "Pass", 60);
            this.dataGridViewCheck = Grid("dataGridViewCheck", CheckChannel, CheckBit, CheckExpected, CheckMeasured, CheckError, CheckPass);
            this.tabPageCheck = new TabPage("Check");
            this.tabPageCheck.Name = "tabPageCheck";
            this.tabPageCheck.Controls.Add(this.dataGridViewCheck);
            this.tabControl1 = new TabControl();
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.Dock = DockStyle.Fill;
            this.tabControl1.TabPages.AddRange(new TabPage[] { this.tabPage1, this.tabPage2, this.tabPage3, this.tabPageCheck });

            // Timers
            this.timerCalib.Interval = 50;
            this.timerCalib.Tick += timerCalib_Tick;
            this.timerStatus.Interval = 1000;
            this.timerStatus.Tick += timerStatus_Tick;
            this.timerCheck.Interval = 50;
            this.timerCheck.Tick += timerCheck_Tick;
            this.timerCalibED.Interval = 50;
            this.timerCalibED.Tick += timerCalibED_Tick;

            // Form
            this.Text = "Calibration";
            this.ClientSize = new Size(1000, 680);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.toolStrip2);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Load += Calibration_Load;
            this.FormClosing += Calibration_FormClosing;
            this.FormClosed += Calibration_FormClosed;
        }
        #endregion
    }
}
