/*
 * Runs the main window of a USB device manager. It lists attached devices in a tree grouped by
 * vendor and product ID, shows menu items according to the selected device and the login role, and
 * drives firmware, EEPROM, driver and self-update work for that device. Selecting a tree node
 * stores its device in myDevice, and the menu handlers then read it, so a device node must be
 * selected before device actions run. Long jobs run either as chains of WinForms timers that keep
 * their progress in fields (fs, addr, sector counters) or as BackgroundWorkers whose completion
 * handlers re-enable the controls. Measurement data goes to a companion program through shared
 * memory, and a sequence announced by window message is uploaded to the device on a worker.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using CyUSB;
using MyLibrary;


namespace MyCyUSB
{
    public partial class MyCyUSB : Form
    {
        /// <summary>
        /// Start addresses of the 11 flash sectors that the DSP erase pass visits in order.
        /// timerDspErase_Tick indexes this array with flash_seccnt and stops when the counter
        /// equals Length, and eraseProgrammToolStripMenuItem_Click uses Length as the progress
        /// maximum. Adding or removing an entry therefore changes both the erase sequence and the
        /// scale of the bar.
        /// </summary>
        private uint[] flash_secaddr = new uint[11] 
        { 0x00000, 0x02000, 0x03000, 0x04000, 
          0x08000, 0x10000, 0x18000, 0x20000,
          0x28000, 0x30000, 0x38000};

        #region

        #region Variables
        /// <summary>
        /// Live list of devices opened through the CyUSB library. Its attach and remove events
        /// rebuild the tree. UpdateDeviceListTree and the ED2 calibration path both enumerate it.
        /// </summary>
        private USBDeviceList usbDevices;
        /// <summary>
        /// Device of the currently selected tree node, or null when the root or a group node is
        /// selected. It is set in treeViewDevList_AfterSelect, and many menu handlers and timer
        /// ticks read it without a null check. Those actions therefore rely on a device node being
        /// selected.
        /// </summary>
        private CyUSBDevice myDevice;
        private CyUSBDevice m_EdustatDevice;
        /// <summary>
        /// Rebuilt from m_Edustat.USBDevice each time the ED2 EEPROM is written and on every
        /// timerED tick.
        /// </summary>
        private EdustatDriver edDriver;

        /// <summary>
        /// The fields fx, zs and ps hold a Fox, ZSharp and Potentiostat helper. Each handler
        /// creates a new one and sets UsbDevice before use, and the timer ticks and the FPGA worker
        /// then call the instance stored here.
        /// </summary>
        private Fox fx;
        private ZSharp zs;
        private Potentiostat ps;
        /// <summary>
        /// Set while the tree is rebuilt, whenever an ED2 product ID is found; the last ED2 listed
        /// wins. ED2 calibration, inspection, configuration, firmware update, timerED and the
        /// sequence upload all read it, so an ED2 must have been listed first.
        /// </summary>
        private Edustat m_Edustat;

        /// <summary>
        /// Firmware file shared between the handler or tick that opens it and the timer ticks or
        /// FPGA worker that read it in chunks. The step that reads the last chunk closes it.
        /// </summary>
        FileStream fs;
        /// <summary>
        /// Next write address for the FPGA and DSP programming loops. It is reset to 0 before each
        /// run and advanced by the byte count of each chunk written.
        /// </summary>
        uint addr;
        /// <summary>
        /// Index into flash_secaddr of the sector currently being erased.
        /// </summary>
        int flash_seccnt;
        /// <summary>
        /// False means the next erase tick must issue the erase for the current sector. True means
        /// the tick is waiting for that sector to report erased.
        /// </summary>
        bool flash_secerase;
        /// <summary>
        /// False makes the next DSP program tick open the file and reset the counters instead of
        /// writing.
        /// </summary>
        bool flash_initprog;
        /// <summary>
        /// dllPath and infPath are fields. If GetWindowsArchitecture returns a value no switch case
        /// matches, an install handler uses whatever paths the previous handler left here.
        /// </summary>
        private string dllPath;
        private string infPath;
        private string strdpinst;
        /// <summary>
        /// Last seen checked states of the root, impedance-meter and fuel-cell nodes.
        /// treeViewDevList_AfterCheck compares against them to find which node changed and to stop
        /// the cascade it starts from repeating.
        /// </summary>
        private bool tvRootCheck;
        private bool tvZSharpCheck;
        private bool tvFoxCheck;
        /// <summary>
        /// Size of the DSP file and the bytes sent so far, used for the percentage shown in the
        /// status text.
        /// </summary>
        private long fileLength;
        private long trLength;

        /// <summary>
        /// Current role. It starts as Guest and only the login handler changes it;
        /// UpdateControlStatus reads it to pick menu visibility.
        /// </summary>
        private LogInAuthority m_eLoginAuthority = LogInAuthority.Guest;

        /// <summary>
        /// The INI file and the firmware, driver and update folders all sit under the machine-wide
        /// common application data folder, so every Windows user of the machine shares them.
        /// </summary>
        private String m_strInIFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\OBRITRA LAB\\DEVICE CENTRE\\INI\\DEVICE CENTRE.INI";
        private String m_strFirmwareDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)+ "\\OBRITRA LAB\\DEVICE CENTRE\\Firmwares";
        private String m_strDriverDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\OBRITRA LAB\\DEVICE CENTRE\\Drivers";
        private String m_strUpdateDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\OBRITRA LAB\\DEVICE CENTRE\\Update";
        /// <summary>
        /// System INF folder, built from the windir environment variable and opened in Explorer by
        /// its menu item.
        /// </summary>
        private String m_strInfDir = Environment.GetEnvironmentVariable("windir") + "\\inf";

        private DeviceCentreINIData m_INIData;

        /// <summary>
        /// Names handed to the configuration form. CFGForm.ProductIndex indexes this array when the
        /// potentiostat product string is rebuilt, so reordering the entries changes the names
        /// written to devices.
        /// </summary>
        public String[] ProductNames = new String[] { "SP2", "Z#", "ZCon", "ED2", "SP5", "MP2", "MP5", "SP1", "MP1", "FOX", "BP2", "PP1","WC"};
        /// <summary>
        /// User name and password go into every NetworkCredential of the self-update, both for the
        /// FTP SIZE queries and for the downloads.
        /// </summary>
        private string m_strUserName = "anonymous";
        private string m_strPassword = "";

        /// <summary>
        /// Size reported by the last FTP SIZE request. It is the denominator of the download
        /// percentage, so each download step queries the size before starting.
        /// </summary>
        private long m_lFileSize = 0;
        /// <summary>
        /// Update download phase: 0 for the version file, 1 for Setup.exe, 2 for the MSI.
        /// request_DownloadFileCompleted branches on it and advances it.
        /// </summary>
        private int m_nStatus = 0;
        /// <summary>
        /// Step of the startup update check run by timerInit: 0 shows the status, 1 starts the
        /// check, 2 waits for the download, 3 restores the controls after a failure, and 4 means
        /// finished.
        /// </summary>
        private int m_nInitStatus = 0;
        /// <summary>
        /// Kept for the whole session. The About item shows it, and the USB firmware completion
        /// message takes its caption from its AssemblyTitle.
        /// </summary>
        private AboutBoxDeviceCentre m_AboutBox = new AboutBoxDeviceCentre();

        /// <summary>
        /// True only for a check started from the Help menu. The "latest version" message therefore
        /// appears for a manual check and stays silent for the automatic one.
        /// </summary>
        private Boolean m_bMessage = false;

        /// <summary>
        /// Null until SI.exe is first launched from here, then created once and reused. While it is
        /// null, runEDManager sends no message to an SI process that is already running.
        /// </summary>
        private MyLibrary.ShareMemoryEdustat m_ShareMemoryEdustat = null;
        /// <summary>
        /// Return value of LoadEEPROM. It is written on the worker thread and read by the
        /// completion handler on the UI thread.
        /// </summary>
        private bool result;
        #endregion

        #region Constructor

        /// <summary>
        /// Builds the controls and loads the INI before anything reads m_INIData. It then opens the
        /// CyUSB device list, subscribes to plug events, sets the group icons and fills the tree.
        /// InitDeviceListTree must follow InitializeComponent because it looks up the group nodes
        /// created there.
        /// </summary>
        public MyCyUSB()
        {
            InitializeComponent();
            m_INIData = new DeviceCentreINIData(m_strInIFile);
            m_INIData.LoadINIFille();
            // DEVICES_CYUSB limits the list to devices bound to the CyUSB driver, so devices on
            // other drivers never appear in the tree.
            usbDevices = new USBDeviceList((byte)CyConst.DEVICES_CYUSB);
            usbDevices.DeviceAttached +=
               new EventHandler(usbDevices_DeviceAtteched);
            usbDevices.DeviceRemoved +=
               new EventHandler(usbDevices_DeviceRemoved);
            InitDeviceListTree();
            UpdateDeviceListTree();
        }
        #endregion

        #region PnP
        public void PnP_Event_Handler(IntPtr pnpEvent, IntPtr hRemoveDevice)
        {
        }
        #endregion

        #region ControlEvents
        /// <summary>
        /// Gives each of the six group nodes an image list index, for both the normal and the
        /// selected state. Setting SelectedImageIndex as well keeps the icon the same when the
        /// group is selected.
        /// </summary>
        private void InitDeviceListTree()
        {
            treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsIM"].ImageIndex = 14;
            treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsIM"].SelectedImageIndex = 14;

            treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsPot"].ImageIndex = 15;
            treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsPot"].SelectedImageIndex = 15;

            treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsFCM"].ImageIndex = 16;
            treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsFCM"].SelectedImageIndex = 16;

            treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsOthers"].ImageIndex = 17;
            treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsOthers"].SelectedImageIndex = 17;

            treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsUndefine"].ImageIndex = 18;
            treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsUndefine"].SelectedImageIndex = 18;

            treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsOld"].ImageIndex = 19;
            treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsOld"].SelectedImageIndex = 19;

        }
        /// <summary>
        /// Rebuilds the six group lists from scratch on every plug event: it clears them, walks
        /// usbDevices, and files each device by vendor ID and then product ID. Nodes.Add appends,
        /// so each per-group counter equals the index of the node just added and is used to set
        /// that node's icon, Tag and context menu. Devices whose IDs match no case are not shown.
        /// </summary>
        private void UpdateDeviceListTree()
        {
            treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsIM"].Nodes.Clear();
            treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsPot"].Nodes.Clear();
            treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsFCM"].Nodes.Clear();
            treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsOthers"].Nodes.Clear();
            treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsUndefine"].Nodes.Clear();
            treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsOld"].Nodes.Clear();

            // One counter per group. sp2cnt serves both the potentiostat family and ED2, because
            // both go into tvDevsPot and the counter must stay equal to that group's node count.
            int definecnt = 0;
            int wbtscnt = 0;
            int sp2cnt = 0;
            int zsharpcnt = 0;
            int foxcnt = 0;
            int oldcnt = 0;
            int wccnt = 0;

            foreach (USBDevice dev in usbDevices)
            {
                switch (dev.VendorID)
                {
                    // Under this vendor only product 0x8613 is listed. It goes into the undefined
                    // group with image 3 and no context menu.
                    case Constants.VenderID_CYUSB:
                        switch (dev.ProductID)
                        {
                            case 0x8613:
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsUndefine"].Nodes.Add(dev.FriendlyName);
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsUndefine"].Nodes[definecnt].ImageIndex = 3;
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsUndefine"].Nodes[definecnt].SelectedImageIndex = 3;
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsUndefine"].Nodes[definecnt].Tag = dev.Tree.Tag;
                                definecnt++;
                                break;
                        }
                        break;

                    // Vendor 0x2393 holds the known products. Each branch picks the group, the
                    // label order and the context menu, and the context menu decides which
                    // right-click actions the node offers.
                    case 0x2393:
                        switch (dev.ProductID)
                        {
                            case Constants.ProductID_ZSharp:
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsIM"].Nodes.Add(dev.SerialNumber + " - " + dev.Product);
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsIM"].Nodes[zsharpcnt].ImageIndex = 3;
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsIM"].Nodes[zsharpcnt].SelectedImageIndex = 3;
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsIM"].Nodes[zsharpcnt].Tag = dev.Tree.Tag;
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsIM"].Nodes[zsharpcnt].ContextMenuStrip = contextMenuStripZSharp;
                                zsharpcnt++;
                                break;
                            case Constants.ProductID_SP2:
                            case Constants.ProductID_SP5:
                            case Constants.ProductID_MP2:
                            case Constants.ProductID_MP5:
                            case Constants.ProductID_BP2:
                            case Constants.ProductID_PP1:
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsPot"].Nodes.Add(dev.SerialNumber + " - " + dev.Product);
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsPot"].Nodes[sp2cnt].ImageIndex = 3;
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsPot"].Nodes[sp2cnt].SelectedImageIndex = 3;
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsPot"].Nodes[sp2cnt].Tag = dev.Tree.Tag;
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsPot"].Nodes[sp2cnt].ContextMenuStrip = contextMenuStripCyUsb;
                                sp2cnt++;
                                break;
                            case Constants.ProductID_ED2:
                                // ED2 labels put the product name before the serial number, the
                                // reverse of the other products.
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsPot"].Nodes.Add(dev.Product + " - " + dev.SerialNumber);
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsPot"].Nodes[sp2cnt].ImageIndex = 3;
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsPot"].Nodes[sp2cnt].SelectedImageIndex = 3;
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsPot"].Nodes[sp2cnt].Tag = dev.Tree.Tag;
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsPot"].Nodes[sp2cnt].ContextMenuStrip = contextMenuStripED2;
                                sp2cnt++;
                                // A new Edustat wrapper is made for every ED2 found, so with
                                // several ED2 units attached m_Edustat ends on the last one
                                // listed.
                                m_Edustat = new Edustat(dev as CyUSBDevice);
                                break;
                            case Constants.ProductID_FOX:
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsFCM"].Nodes.Add(dev.SerialNumber + " - " + dev.Product);
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsFCM"].Nodes[foxcnt].ImageIndex = 3;
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsFCM"].Nodes[foxcnt].SelectedImageIndex = 3;
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsFCM"].Nodes[foxcnt].Tag = dev.Tree.Tag;
                                foxcnt++;
                                break;
                            // WC units go into Others with image 6 and the calibration context
                            // menu.
                            case Constants.ProductID_WC:
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsOthers"].Nodes.Add(dev.FriendlyName);
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsOthers"].Nodes[wccnt].ImageIndex = 6;
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsOthers"].Nodes[wccnt].SelectedImageIndex = 6;
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsOthers"].Nodes[wccnt].Tag = dev.Tree.Tag;
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsOthers"].Nodes[wccnt].ContextMenuStrip = contextMenuStripWC;
                                wccnt++;
                                break;
                        }
                        break;

                    case Constants.VenderID_OLD:
                        switch (dev.ProductID)
                        {
                            case Constants.ProductID_OLD:
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsOld"].Nodes.Add(dev.FriendlyName);
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsOld"].Nodes[oldcnt].ImageIndex = 3;
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsOld"].Nodes[oldcnt].SelectedImageIndex = 3;
                                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsOld"].Nodes[oldcnt].Tag = dev.Tree.Tag;
                                oldcnt++;
                                break;
                        }
                        break;

                }
            }
            // Expands the root so every group shows. myDevice is cleared because the old node
            // objects are gone. Selecting the root and then calling UpdateControlStatus directly
            // resets the menus even if no AfterSelect event follows.
            treeViewDevList.Nodes["tvRoot"].ExpandAll();
            myDevice = null;
            treeViewDevList.SelectedNode = treeViewDevList.Nodes["tvRoot"];
            UpdateControlStatus();
            
        }

        /// <summary>
        /// Sets the visibility of nine Upload-menu entries from a table keyed by the selected
        /// product and the role. In every branch Admin and Power get identical settings. Guest
        /// differs by hiding the separator and Calibration, plus Serial number for FOX and Z#,
        /// Configuration for ED2, and USB for WC. DSP shows only for FOX, FPGA for FOX and Z#, and
        /// the two ED2 update items only for ED2. A role outside the three cases leaves the
        /// previous visibility unchanged.
        /// </summary>
        private void UpdateControlStatus()
        {
            // The device label and the progress bar are hidden on each call. The label text set
            // below is kept for whenever the label is shown.
            tssLabelDevice.Visible = false;
            toolStripProgressBarStatus.Visible = false;
            if (myDevice == null)
            {
                tssLabelDevice.Text = "No selected";
                switch (m_eLoginAuthority)
                {
                    case LogInAuthority.Guest:
                        toolStripSeparator4.Visible = false;
                        calibrationToolStripMenuItem1.Visible = false;
                        serialNumberToolStripMenuItem.Visible = false;
                        configurationToolStripMenuItem.Visible = false;
                        uSBToolStripMenuItem.Visible = false;
                        fPGAToolStripMenuItem.Visible = false;
                        dSPToolStripMenuItem.Visible = false;
                        updateED2FileToolStripMenuItem.Visible = false;
                        updateED2OnlineToolStripMenuItem.Visible = false;
                        break;


                    case LogInAuthority.Admin:
                        toolStripSeparator4.Visible = true;
                        calibrationToolStripMenuItem1.Visible = true;
                        serialNumberToolStripMenuItem.Visible = false;
                        configurationToolStripMenuItem.Visible = false;
                        uSBToolStripMenuItem.Visible = false;
                        fPGAToolStripMenuItem.Visible = false;
                        dSPToolStripMenuItem.Visible = false;
                        updateED2FileToolStripMenuItem.Visible = false;
                        updateED2OnlineToolStripMenuItem.Visible = false;
                        break;


                    case LogInAuthority.Power:
                        toolStripSeparator4.Visible = true;
                        calibrationToolStripMenuItem1.Visible = true;
                        serialNumberToolStripMenuItem.Visible = false;
                        configurationToolStripMenuItem.Visible = false;
                        uSBToolStripMenuItem.Visible = false;
                        fPGAToolStripMenuItem.Visible = false;
                        dSPToolStripMenuItem.Visible = false;
                        updateED2FileToolStripMenuItem.Visible = false;
                        updateED2OnlineToolStripMenuItem.Visible = false;
                        break;

                }
            }
            else
            {
                // Label text is the friendly name followed by the serial number in parentheses.
                tssLabelDevice.Text = myDevice.FriendlyName + "(" + myDevice.SerialNumber + ")";
                switch (myDevice.ProductID)
                {
                    case Constants.ProductID_FOX: // Fox
                        switch (m_eLoginAuthority)
                        {
                            case LogInAuthority.Guest:
                                toolStripSeparator4.Visible = false;
                                calibrationToolStripMenuItem1.Visible = false;
                                serialNumberToolStripMenuItem.Visible = false;
                                configurationToolStripMenuItem.Visible = false;
                                uSBToolStripMenuItem.Visible = true;
                                fPGAToolStripMenuItem.Visible = true;
                                dSPToolStripMenuItem.Visible = true;
                                updateED2FileToolStripMenuItem.Visible = false;
                                updateED2OnlineToolStripMenuItem.Visible = false;
                                break;


                            case LogInAuthority.Admin:
                                toolStripSeparator4.Visible = true;
                                calibrationToolStripMenuItem1.Visible = true;
                                serialNumberToolStripMenuItem.Visible = true;
                                configurationToolStripMenuItem.Visible = false;
                                uSBToolStripMenuItem.Visible = true;
                                fPGAToolStripMenuItem.Visible = true;
                                dSPToolStripMenuItem.Visible = true;
                                updateED2FileToolStripMenuItem.Visible = false;
                                updateED2OnlineToolStripMenuItem.Visible = false;
                                break;


                            case LogInAuthority.Power:
                                toolStripSeparator4.Visible = true;
                                calibrationToolStripMenuItem1.Visible = true;
                                serialNumberToolStripMenuItem.Visible = true;
                                configurationToolStripMenuItem.Visible = false;
                                uSBToolStripMenuItem.Visible = true;
                                fPGAToolStripMenuItem.Visible = true;
                                dSPToolStripMenuItem.Visible = true;
                                updateED2FileToolStripMenuItem.Visible = false;
                                updateED2OnlineToolStripMenuItem.Visible = false;
                                break;

                        }
                        break;
                    case Constants.ProductID_ZSharp: // ZSharp
                        switch (m_eLoginAuthority)
                        {
                            case LogInAuthority.Guest:
                                toolStripSeparator4.Visible = false;
                                calibrationToolStripMenuItem1.Visible = false;
                                serialNumberToolStripMenuItem.Visible = false;
                                configurationToolStripMenuItem.Visible = false;
                                uSBToolStripMenuItem.Visible = true;
                                fPGAToolStripMenuItem.Visible = true;
                                dSPToolStripMenuItem.Visible = false;
                                updateED2FileToolStripMenuItem.Visible = false;
                                updateED2OnlineToolStripMenuItem.Visible = false;
                                break;


                            case LogInAuthority.Admin:
                                toolStripSeparator4.Visible = true;
                                calibrationToolStripMenuItem1.Visible = true;
                                serialNumberToolStripMenuItem.Visible = true;
                                configurationToolStripMenuItem.Visible = false;
                                uSBToolStripMenuItem.Visible = true;
                                fPGAToolStripMenuItem.Visible = true;
                                dSPToolStripMenuItem.Visible = false;
                                updateED2FileToolStripMenuItem.Visible = false;
                                updateED2OnlineToolStripMenuItem.Visible = false;
                                break;


                            case LogInAuthority.Power:
                                toolStripSeparator4.Visible = true;
                                calibrationToolStripMenuItem1.Visible = true;
                                serialNumberToolStripMenuItem.Visible = true;
                                configurationToolStripMenuItem.Visible = false;
                                uSBToolStripMenuItem.Visible = true;
                                fPGAToolStripMenuItem.Visible = true;
                                dSPToolStripMenuItem.Visible = false;
                                updateED2FileToolStripMenuItem.Visible = false;
                                updateED2OnlineToolStripMenuItem.Visible = false;
                                break;

                        }
                        break;
                    case Constants.ProductID_SP2:
                    case Constants.ProductID_SP5:
                    case Constants.ProductID_MP2:
                    case Constants.ProductID_MP5:
                    case Constants.ProductID_BP2:
                    case Constants.ProductID_PP1://sp2
                        switch (m_eLoginAuthority)
                        {
                            case LogInAuthority.Guest:
                                toolStripSeparator4.Visible = false;
                                calibrationToolStripMenuItem1.Visible = false;
                                serialNumberToolStripMenuItem.Visible = false;
                                configurationToolStripMenuItem.Visible = false;
                                uSBToolStripMenuItem.Visible = true;
                                fPGAToolStripMenuItem.Visible = false;
                                dSPToolStripMenuItem.Visible = false;
                                updateED2FileToolStripMenuItem.Visible = false;
                                updateED2OnlineToolStripMenuItem.Visible = false;
                                break;


                            case LogInAuthority.Admin:
                                toolStripSeparator4.Visible = true;
                                calibrationToolStripMenuItem1.Visible = true;
                                serialNumberToolStripMenuItem.Visible = false;
                                configurationToolStripMenuItem.Visible = false;
                                uSBToolStripMenuItem.Visible = true;
                                fPGAToolStripMenuItem.Visible = false;
                                dSPToolStripMenuItem.Visible = false;
                                updateED2FileToolStripMenuItem.Visible = false;
                                updateED2OnlineToolStripMenuItem.Visible = false;
                                break;


                            case LogInAuthority.Power:
                                toolStripSeparator4.Visible = true;
                                calibrationToolStripMenuItem1.Visible = true;
                                serialNumberToolStripMenuItem.Visible = false;
                                configurationToolStripMenuItem.Visible = false;
                                uSBToolStripMenuItem.Visible = true;
                                fPGAToolStripMenuItem.Visible = false;
                                dSPToolStripMenuItem.Visible = false;
                                updateED2FileToolStripMenuItem.Visible = false;
                                updateED2OnlineToolStripMenuItem.Visible = false;
                                break;

                        }
                        break;
                    case Constants.ProductID_ED2: //ED2
                        switch (m_eLoginAuthority)
                        {
                            case LogInAuthority.Guest:
                                toolStripSeparator4.Visible = false;
                                calibrationToolStripMenuItem1.Visible = false;
                                serialNumberToolStripMenuItem.Visible = false;
                                configurationToolStripMenuItem.Visible = false;
                                uSBToolStripMenuItem.Visible = false;
                                fPGAToolStripMenuItem.Visible = false;
                                dSPToolStripMenuItem.Visible = false;
                                updateED2FileToolStripMenuItem.Visible = true;
                                updateED2OnlineToolStripMenuItem.Visible = true;
                                break;


                            case LogInAuthority.Admin:
                                toolStripSeparator4.Visible = true;
                                calibrationToolStripMenuItem1.Visible = true;
                                serialNumberToolStripMenuItem.Visible = false;
                                configurationToolStripMenuItem.Visible = true;
                                uSBToolStripMenuItem.Visible = false;
                                fPGAToolStripMenuItem.Visible = false;
                                dSPToolStripMenuItem.Visible = false;
                                updateED2FileToolStripMenuItem.Visible = true;
                                updateED2OnlineToolStripMenuItem.Visible = true;
                                break;


                            case LogInAuthority.Power:
                                toolStripSeparator4.Visible = true;
                                calibrationToolStripMenuItem1.Visible = true;
                                serialNumberToolStripMenuItem.Visible = false;
                                configurationToolStripMenuItem.Visible = true;
                                uSBToolStripMenuItem.Visible = false;
                                fPGAToolStripMenuItem.Visible = false;
                                dSPToolStripMenuItem.Visible = false;
                                updateED2FileToolStripMenuItem.Visible = true;
                                updateED2OnlineToolStripMenuItem.Visible = true;
                                break;

                        }
                        break;

                    case Constants.ProductID_WC: //WC
                        switch (m_eLoginAuthority)
                        {
                            case LogInAuthority.Guest:
                                toolStripSeparator4.Visible = false;
                                calibrationToolStripMenuItem1.Visible = false;
                                serialNumberToolStripMenuItem.Visible = false;
                                configurationToolStripMenuItem.Visible = false;
                                uSBToolStripMenuItem.Visible = false;
                                fPGAToolStripMenuItem.Visible = false;
                                dSPToolStripMenuItem.Visible = false;
                                updateED2FileToolStripMenuItem.Visible = false;
                                updateED2OnlineToolStripMenuItem.Visible = false;
                                break;


                            case LogInAuthority.Admin:
                                toolStripSeparator4.Visible = true;
                                calibrationToolStripMenuItem1.Visible = true;
                                serialNumberToolStripMenuItem.Visible = false;
                                configurationToolStripMenuItem.Visible = false;
                                uSBToolStripMenuItem.Visible = true;
                                fPGAToolStripMenuItem.Visible = false;
                                dSPToolStripMenuItem.Visible = false;
                                updateED2FileToolStripMenuItem.Visible = false;
                                updateED2OnlineToolStripMenuItem.Visible = false;
                                break;


                            case LogInAuthority.Power:
                                toolStripSeparator4.Visible = true;
                                calibrationToolStripMenuItem1.Visible = true;
                                serialNumberToolStripMenuItem.Visible = false;
                                configurationToolStripMenuItem.Visible = false;
                                uSBToolStripMenuItem.Visible = true;
                                fPGAToolStripMenuItem.Visible = false;
                                dSPToolStripMenuItem.Visible = false;
                                updateED2FileToolStripMenuItem.Visible = false;
                                updateED2OnlineToolStripMenuItem.Visible = false;
                                break;

                        }
                        break;

                    // Any product ID not matched above gets the USB firmware item for every role,
                    // plus the role-dependent separator and Calibration.
                    default:
                        switch (m_eLoginAuthority)
                        {
                            case LogInAuthority.Guest:
                                toolStripSeparator4.Visible = false;
                                calibrationToolStripMenuItem1.Visible = false;
                                serialNumberToolStripMenuItem.Visible = false;
                                configurationToolStripMenuItem.Visible = false;
                                uSBToolStripMenuItem.Visible = true;
                                fPGAToolStripMenuItem.Visible = false;
                                dSPToolStripMenuItem.Visible = false;
                                updateED2FileToolStripMenuItem.Visible = false;
                                updateED2OnlineToolStripMenuItem.Visible = false;
                                break;


                            case LogInAuthority.Admin:
                                toolStripSeparator4.Visible = true;
                                calibrationToolStripMenuItem1.Visible = true;
                                serialNumberToolStripMenuItem.Visible = false;
                                configurationToolStripMenuItem.Visible = false;
                                uSBToolStripMenuItem.Visible = true;
                                fPGAToolStripMenuItem.Visible = false;
                                dSPToolStripMenuItem.Visible = false;
                                updateED2FileToolStripMenuItem.Visible = false;
                                updateED2OnlineToolStripMenuItem.Visible = false;
                                break;


                            case LogInAuthority.Power:
                                toolStripSeparator4.Visible = true;
                                calibrationToolStripMenuItem1.Visible = true;
                                serialNumberToolStripMenuItem.Visible = false;
                                configurationToolStripMenuItem.Visible = false;
                                uSBToolStripMenuItem.Visible = true;
                                fPGAToolStripMenuItem.Visible = false;
                                dSPToolStripMenuItem.Visible = false;
                                updateED2FileToolStripMenuItem.Visible = false;
                                updateED2OnlineToolStripMenuItem.Visible = false;
                                break;

                        }
                        break;
                }
            }

        }

        /// <summary>
        /// Locks the tree and the Upload button while a firmware job runs, so the selection and
        /// myDevice cannot change under the timers or workers. The finishing step of each job calls
        /// it with true.
        /// </summary>
        private void EnableControl(bool bEnable)
        {
            treeViewDevList.Enabled = bEnable;
            tsBtnUpload.Enabled = bEnable;
        }
        /// <summary>
        /// Events without a device are ignored. The balloon appears only while the tray icon is
        /// visible, which is while the window is hidden to the tray.
        /// </summary>
        public void usbDevices_DeviceAtteched(object sender, EventArgs e)
        {
            USBEventArgs usbEvent = e as USBEventArgs;
            if (usbEvent.Device == null)
                return;
            if (trayicon.Visible == true)
            {
                trayicon.ShowBalloonTip(1000, "Device State", usbEvent.Product + " Connected", ToolTipIcon.Info);
            }

            UpdateDeviceListTree();
        }

        /// <summary>
        /// Handles removal like attach, but without the device null check. The tree rebuild also
        /// clears myDevice, so a removed device is never left selected.
        /// </summary>
        public void usbDevices_DeviceRemoved(object sender, EventArgs e)
        {
            USBEventArgs usbEvent = e as USBEventArgs;
            if (trayicon.Visible == true)
            {
                trayicon.ShowBalloonTip(1000, "Device State", usbEvent.Product + " Disconnected", ToolTipIcon.Info);
            }
            UpdateDeviceListTree();
        }
        #endregion

        #region Event handlers

        #region Firmware Upgrade

        #region Firmware UPgrade

        #region USB
        /// <summary>
        /// Picks a start folder by product and lets the user choose an .iic file. For Z# and FOX it
        /// then rewrites the USB descriptor inside that file on disk with the device's serial
        /// number, before the worker loads the file into the device EEPROM. Potentiostat files are
        /// loaded unchanged. myDevice must be set: the menu item is hidden when nothing is
        /// selected, and right-clicking a node selects it first.
        /// </summary>
        private void uSBToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openFileDialog.Title = "Open Obritra Usb Firmware File";
            openFileDialog.FileName = "";
            openFileDialog.Filter = "iic files (*.iic)|*.iic|All files (*.*)|*.*";
            switch (myDevice.ProductID)
            {
                case Constants.ProductID_ZSharp:
                    openFileDialog.InitialDirectory = m_strFirmwareDir + "\\Z#\\Rev. 1.1";
                    break;
                case Constants.ProductID_FOX:
                    openFileDialog.InitialDirectory = m_strFirmwareDir + "\\FOX";
                    break;
                case Constants.ProductID_SP2:
                case Constants.ProductID_SP5:
                case Constants.ProductID_MP2:
                case Constants.ProductID_MP5:
                case Constants.ProductID_BP2:
                case Constants.ProductID_PP1:
                    openFileDialog.InitialDirectory = m_strFirmwareDir + "\\POT";
                    break;
            }

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                EnableControl(false);
                switch (myDevice.ProductID)
                {
                    case Constants.ProductID_ZSharp:
                        // Opened for writing because the chosen file itself is patched; the change
                        // stays in the file after the upload.
                        fs = File.Open(openFileDialog.FileName, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                        byte[] bsearch;

                        int nOffset = 0;
                        // Scans every byte offset for 12 01 00 02, the start of a USB 2.0 device
                        // descriptor (length 18, type 1, bcdUSB 0x0200 in little-endian order).
                        // The loop does not stop at a match, so nOffset ends at the last
                        // occurrence, and it stays 0 if there is none.
                        for (int i = 0; i < fs.Length - 4; i++)
                        {
                            fs.Seek(i, SeekOrigin.Begin);
                            bsearch = new byte[4];
                            fs.Read(bsearch, 0, 4);
                            if (bsearch[0] == 0x12 && bsearch[1] == 0x01 && bsearch[2] == 0x00 && bsearch[3] == 0x02)
                                nOffset = i;
                        }

                        fs.Seek(nOffset, SeekOrigin.Begin);
                        UsbDescriptor usbdscr = new UsbDescriptor();
                        usbdscr.Init();
                        // nSize is the marshalled size of UsbDscr. That many bytes are read from
                        // the match and later written back.
                        int nSize = Marshal.SizeOf(usbdscr.usbdscr);
                        byte[] buf = new byte[nSize];
                        fs.Read(buf, 0, nSize);
                        // The bytes pass through unmanaged memory so that Marshal can map them
                        // onto the UsbDscr layout and back. The same block is reused for the
                        // write-back and freed afterwards.
                        IntPtr ptr = Marshal.AllocHGlobal(nSize);
                        Marshal.Copy(buf, 0, ptr, nSize);
                        usbdscr.usbdscr = (UsbDscr)Marshal.PtrToStructure(ptr, typeof(UsbDscr));
                        // The fourth serial character selects bcdDevice: 'A' or 'B' gives 0x00,
                        // anything else 0x01. A serial whose fourth character is 'C' is therefore
                        // stored with 0x01, and a serial shorter than four characters throws here.
                        switch (myDevice.SerialNumber[3])
                        {
                            case 'A':
                            case 'B':
                                usbdscr.usbdscr.deviceDescriptor.bcdDevice = 0x00;
                                break;
                            default:
                                usbdscr.usbdscr.deviceDescriptor.bcdDevice = 0x01;
                                break;
                        }

                        // Serial characters overwrite the descriptor string from index 0.
                        // Positions beyond the serial's length keep the characters the file
                        // already had.
                        char[] ch = myDevice.SerialNumber.ToCharArray();
                        for (int i = 0; i < ch.Length; i++)
                        {
                            usbdscr.usbdscr.SerialstringDescriptor.cString[i] = ch[i];
                        }

                        // true lets Marshal release any substructures held by the contents already
                        // at ptr before writing over them.
                        Marshal.StructureToPtr(usbdscr.usbdscr, ptr, true);
                        Marshal.Copy(ptr, buf, 0, nSize);
                        Marshal.FreeHGlobal(ptr);
                        // The patched block is written at the fixed offset 0x8c (140), whatever
                        // offset the search found. This is the same offset the serial and
                        // configuration handlers pass to WriteUsbEeprom.
                        fs.Seek(0x8c, SeekOrigin.Begin);
                        fs.Write(buf, 0, nSize);

                        fs.Close();

                        break;
                    case Constants.ProductID_FOX:
                        fs = File.Open(openFileDialog.FileName, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);

                        nOffset = 0;
                        for (int i = 0; i < fs.Length - 4; i++)
                        {
                            fs.Seek(i, SeekOrigin.Begin);
                            bsearch = new byte[4];
                            fs.Read(bsearch, 0, 4);
                            if (bsearch[0] == 0x12 && bsearch[1] == 0x01 && bsearch[2] == 0x00 && bsearch[3] == 0x02)
                                nOffset = i;
                        }

                        fs.Seek(nOffset, SeekOrigin.Begin);
                        usbdscr = new UsbDescriptor();
                        usbdscr.Init();
                        nSize = Marshal.SizeOf(usbdscr.usbdscr);
                        buf = new byte[nSize];
                        fs.Read(buf, 0, nSize);
                        ptr = Marshal.AllocHGlobal(nSize);
                        Marshal.Copy(buf, 0, ptr, nSize);
                        usbdscr.usbdscr = (UsbDscr)Marshal.PtrToStructure(ptr, typeof(UsbDscr));

                        ch = myDevice.SerialNumber.ToCharArray();
                        for (int i = 0; i < ch.Length; i++)
                        {
                            usbdscr.usbdscr.SerialstringDescriptor.cString[i] = ch[i];
                        }

                        Marshal.StructureToPtr(usbdscr.usbdscr, ptr, true);
                        Marshal.Copy(ptr, buf, 0, nSize);
                        Marshal.FreeHGlobal(ptr);
                        fs.Seek(0x8c, SeekOrigin.Begin);
                        fs.Write(buf, 0, nSize);

                        fs.Close();
                        break;
                    case Constants.ProductID_SP2:
                    case Constants.ProductID_SP5:
                    case Constants.ProductID_MP2:
                    case Constants.ProductID_MP5:
                    case Constants.ProductID_BP2:
                    case Constants.ProductID_PP1: //sp2
                        // Potentiostat files are passed on without changes.
                        break;

                }
                // The bar has a maximum of 1 because LoadEEPROM reports no progress; the
                // completion handler sets it to 1.
                tsslabelStatus.Text = "Programming...";
                toolStripProgressBarStatus.Value = 0;
                toolStripProgressBarStatus.Minimum = 0;
                toolStripProgressBarStatus.Maximum = 1;
                tsslabelStatus.Visible = true;
                toolStripProgressBarStatus.Visible = true;
                // The file name is the worker argument. The descriptor patching above has already
                // closed its own stream.
                backgroundWorkerUpdateUsbFirm.RunWorkerAsync(openFileDialog.FileName);
                
            }
        }

        #endregion

        #region FPGA
        /// <summary>
        /// Starts an FPGA image update for the selected device. Z# runs entirely on
        /// backgroundWorkerUpdateFPGAFirm. FOX with bcdDevice 0 configures directly and returns at
        /// once, while FOX with bcdDevice 1 or 2 starts an EEPROM erase and hands over to
        /// timerFpgaErase, which later starts timerFpgaProgram. The FOX start folder follows
        /// bcdDevice: 0, 1 and 2 map to Rev1.0, Rev2.0 and Rev3.0.
        /// </summary>
        private void fPGAToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openFileDialog.Title = "Open FPGA Firmware File";
            openFileDialog.FileName = "";
            openFileDialog.Filter = "rbf files (*.rbf)|*.rbf|All files (*.*)|*.*";
            switch (myDevice.ProductID)
            {
                case Constants.ProductID_ZSharp:
                    openFileDialog.InitialDirectory = m_strFirmwareDir + "\\Z#";
                    break;
                case Constants.ProductID_FOX:
                    switch (myDevice.BcdDevice)
                    {
                        case 0x00:
                            openFileDialog.InitialDirectory = m_strFirmwareDir + "\\FOX\\Rev1.0";
                            break;
                        case 0x01:
                            openFileDialog.InitialDirectory = m_strFirmwareDir + "\\FOX\\Rev2.0";
                            break;
                        case 0x02:
                            openFileDialog.InitialDirectory = m_strFirmwareDir + "\\FOX\\Rev3.0";
                            break;
                        default:
                            openFileDialog.InitialDirectory = m_strFirmwareDir + "\\FOX";
                            break;
                    }
                    break;
                case Constants.ProductID_SP2:
                    openFileDialog.InitialDirectory = m_strFirmwareDir + "\\SP2";
                    break;
            }


            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                EnableControl(false);
                tsslabelStatus.Text = "Update...";
                toolStripProgressBarStatus.Value = 0;
                toolStripProgressBarStatus.Minimum = 0;
                // A 0–100 scale with step 1. The erase timer adds one step per 500 ms poll, and
                // the Z# worker reports percentages on the same scale.
                toolStripProgressBarStatus.Maximum = 100;
                toolStripProgressBarStatus.Step = 1;
                tsslabelStatus.Visible = true;
                toolStripProgressBarStatus.Visible = true;

                switch (myDevice.ProductID)
                {
                    case Constants.ProductID_ZSharp:
                        zs = new ZSharp();
                        zs.UsbDevice = myDevice;
                        // The stream stays open in fs for the worker, and the worker's completion
                        // handler closes it.
                        fs =(FileStream)File.Open(openFileDialog.FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                        fs.Seek(0, SeekOrigin.Begin);
                        backgroundWorkerUpdateFPGAFirm.RunWorkerAsync();
                        break;
                    case Constants.ProductID_FOX:
                        switch (myDevice.BcdDevice)
                        {
                            case 0x00:
                                fx = new Fox();
                                fx.UsbDevice = myDevice;
                                // bcdDevice 0 boards take the whole file in one call, so there is
                                // no erase stage and no timer.
                                fx.ConfigureFPGA(openFileDialog.FileName);
                                toolStripProgressBarStatus.Value = toolStripProgressBarStatus.Maximum;
                                tsslabelStatus.Text = "Update succeeded";
                                EnableControl(true);
                                return;
                            case 0x01:
                            case 0x02:
                                fx = new Fox();
                                fx.UsbDevice = myDevice;
                                // Configuration access is enabled before the erase. It stays
                                // enabled until timerFpgaProgram_Tick has written the last chunk
                                // and turns it off.
                                fx.EnableFpgaConfig(true);
                                fx.EraseFpgaEeprom();
                                break;
                        }
                        // Erase completion is then polled every 500 ms by timerFpgaErase_Tick.
                        timerFpgaErase.Enabled = true;
                        break;
                    case Constants.ProductID_SP2: //sp2
                        ps = new Potentiostat();
                        ps.UsbDevice = myDevice;
                        timerFpgaErase.Enabled = true;
                        break;

                }
            }
        }

        /// <summary>
        /// Polls the erase status once per tick. Until the erase reports done, the bar moves one
        /// step on the 0–100 scale, so a 5 s erase (10 ticks at 500 ms) shows 10. On completion the
        /// tick stops its timer, opens the file, rescales the bar to the file length in bytes,
        /// resets addr and starts timerFpgaProgram.
        /// </summary>
        private void timerFpgaErase_Tick(object sender, EventArgs e)
        {
            bool bErased = false;
            switch (myDevice.ProductID)
            {
                case Constants.ProductID_ZSharp:
                    bErased = zs.IsErasedFpgaEeprom();
                    break;
                case Constants.ProductID_FOX:
                    bErased = fx.IsErasedFpgaEeprom();
                    break;
                case Constants.ProductID_SP2:
                    break;
            }
            if (bErased == true)
            {
                toolStripProgressBarStatus.Value = 100;
                tsslabelStatus.Text = "Update..";
                timerFpgaErase.Enabled = false;
                // The file is opened here, not in the click handler, so it is held only while
                // programming runs.
                fs = File.Open(openFileDialog.FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                fs.Seek(0, SeekOrigin.Begin);
                tsslabelStatus.Text = "Update...";
                toolStripProgressBarStatus.Value = 0;
                toolStripProgressBarStatus.Minimum = 0;
                toolStripProgressBarStatus.Maximum = (int)fs.Length;
                toolStripProgressBarStatus.Step = 1;
                addr = 0;
                timerFpgaProgram.Enabled = true;
            }
            else
            {
                toolStripProgressBarStatus.PerformStep();
            }
        }

        /// <summary>
        /// Writes one chunk of up to 256 bytes at addr on each 10 ms tick and advances the bar by
        /// the bytes written. A 1000-byte file goes out as 256, 256, 256 and 232 bytes at addresses
        /// 0, 256, 512 and 768. The next tick reads 0 bytes, stops the timer, turns configuration
        /// off, closes the file and unlocks the controls.
        /// </summary>
        private void timerFpgaProgram_Tick(object sender, EventArgs e)
        {
            byte[] buf = new byte[256];
            int nCnt = fs.Read(buf, 0, 256);
            if (nCnt > 0)
            {
                toolStripProgressBarStatus.Step = nCnt;
                switch (myDevice.ProductID)
                {
                    case Constants.ProductID_ZSharp:
                        zs.WriteFpgaEeprom(addr, buf, (UInt16)nCnt);
                        break;
                    case Constants.ProductID_FOX:
                        fx.WriteFpgaEeprom(addr, buf, (UInt16)nCnt);
                        break;
                    case Constants.ProductID_SP2:
                        break;
                }
                addr += (UInt32)nCnt;
                toolStripProgressBarStatus.PerformStep();
            }
            else
            {
                timerFpgaProgram.Enabled = false;
                tsslabelStatus.Text = "Update succeeded";
                switch (myDevice.ProductID)
                {
                    case Constants.ProductID_ZSharp:
                        zs.EnableFpgaConfig(false);
                        break;
                    case Constants.ProductID_FOX:
                        fx.EnableFpgaConfig(false);
                        break;
                    case Constants.ProductID_SP2:

                        break;
                }
                fs.Close();
                EnableControl(true);
            }
        }
        #endregion

        #region DSP
        /// <summary>
        /// Enables flash access, reads 100 words starting at 0x1ff0 into a local buffer, then
        /// disables flash access again.
        /// </summary>
        private void showMemoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            fx = new Fox();
            fx.UsbDevice = myDevice;
            fx.EnableFlashConfig(true);
            UInt16[] buf = new UInt16[100];
            fx.ReadFlash(0x1ff0, buf, 100);
            fx.EnableFlashConfig(false);

        }

        private void sectorEraseToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Starts the DSP flash update. Once a .bin file is chosen, it resets the sector counter
        /// and the phase flag, prepares the device helper and starts timerDspErase, which erases
        /// each sector in flash_secaddr before timerDspProgram writes the file. The bar counts
        /// sectors, one step each, up to 11.
        /// </summary>
        private void eraseProgrammToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openFileDialog.Title = "Open DSP Firmware File";
            openFileDialog.FileName = "";
            openFileDialog.Filter = "bin files (*.bin)|*.bin|All files (*.*)|*.*";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                EnableControl(false);
                toolStripProgressBarStatus.Value = 0;
                toolStripProgressBarStatus.Minimum = 0;
                toolStripProgressBarStatus.Maximum = flash_secaddr.Length;
                toolStripProgressBarStatus.Step = 1;
                tsslabelStatus.Text = "Erasing...";
                tsslabelStatus.Visible = true;
                toolStripProgressBarStatus.Visible = true;
                flash_seccnt = 0;
                flash_secerase = false;
                switch (myDevice.ProductID)
                {
                    case Constants.ProductID_ZSharp:
                        break;
                    case Constants.ProductID_FOX:
                        fx = new Fox();
                        fx.UsbDevice = myDevice;
                        fx.EnableFlashConfig(true);
                        break;
                    case Constants.ProductID_SP2:
                        ps = new Potentiostat();
                        ps.UsbDevice = myDevice;
                        break;
                }
                timerDspErase.Enabled = true;
            }
        }

        /// <summary>
        /// A two-phase state machine per sector. A tick with flash_secerase false issues the erase
        /// for flash_secaddr[flash_seccnt] and sets the flag; later ticks poll until that sector
        /// reports erased, then move to the next sector and clear the flag. With the default 100 ms
        /// interval and 11 sectors, the fastest run takes 22 ticks.
        /// </summary>
        private void timerDspErase_Tick(object sender, EventArgs e)
        {
            if (flash_secerase == false)
            {
                switch (myDevice.ProductID)
                {

                    case Constants.ProductID_ZSharp:
                        break;
                    case Constants.ProductID_FOX:
                        fx.SectorEraseFlash(flash_secaddr[flash_seccnt]);
                        break;
                }
                flash_secerase = true;
            }
            else
            {
                bool bErased = false;
                switch (myDevice.ProductID)
                {
                    case Constants.ProductID_ZSharp:
                        break;
                    case Constants.ProductID_FOX:
                        bErased = fx.IsErasedFlash(flash_secaddr[flash_seccnt]);
                        break;
                }
                if (bErased == true)
                {
                    flash_seccnt++;
                    // After the last sector the timer hands over to timerDspProgram with
                    // flash_initprog false, so the program timer's first tick opens the file.
                    if (flash_seccnt == flash_secaddr.Length)
                    {
                        timerDspErase.Enabled = false;
                        tsslabelStatus.Text = "Erasing succeeded";
                        toolStripProgressBarStatus.Value = toolStripProgressBarStatus.Maximum;
                        flash_initprog = false;
                        timerDspProgram.Enabled = true;
                    }
                    else
                    {
                        flash_secerase = false;
                        toolStripProgressBarStatus.PerformStep();
                    }
                }
            }
        }
        /// <summary>
        /// The first tick opens the file, sizes the bar in bytes and resets addr and the byte
        /// counters. Each later tick sends up to 200 bytes, each byte widened into its own 16-bit
        /// word, and addr advances by the byte count. A 1000-byte file shows 20%, 40% and so on up
        /// to 100% over five ticks at 50 ms. The sixth tick reads nothing, disables flash access,
        /// closes the file and unlocks the controls.
        /// </summary>
        private void timerDspProgram_Tick(object sender, EventArgs e)
        {
            byte[] buf;
            UInt16[] buf16;
            int rtn;
            if (flash_initprog == false)
            {
                fs = File.Open(openFileDialog.FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                fileLength = fs.Length;
                trLength = 0;
                fs.Seek(0, SeekOrigin.Begin);
                toolStripProgressBarStatus.Value = 0;
                toolStripProgressBarStatus.Minimum = 0;
                toolStripProgressBarStatus.Maximum = (int)fs.Length;
                // trLength is 0 here, so the first status reads 0%.
                int nPercent = (int)((trLength * 100) / fileLength);
                tsslabelStatus.Text = "Programming...(" + nPercent.ToString() + "%)";
                addr = 0;
                flash_initprog = true;
            }
            else
            {
                buf = new byte[200];
                buf16 = new UInt16[200];
                rtn = fs.Read(buf, 0, 200);
                if (rtn > 0)
                {
                    // Each byte becomes one 16-bit word with a zero high byte; for example 0xAB
                    // becomes 0x00AB.
                    for (int i = 0; i < rtn; i++)
                    {
                        buf16[i] = 0x00;
                        buf16[i] = buf[i];
                    }
					switch (myDevice.ProductID)
					{
						case Constants.ProductID_ZSharp:
							break;
						case Constants.ProductID_FOX:
							fx.WriteFlash(addr, buf16, (UInt16)rtn);
							break;
					}
					addr += (UInt32)rtn;
                    toolStripProgressBarStatus.Value += rtn;
                    trLength += rtn;
                    // The multiplication is done in long before the division, so large files do
                    // not overflow: 600 of 1000 bytes gives 60.
                    int nPercent = (int)((trLength * 100) / fileLength);
                    tsslabelStatus.Text = "Programming...(" + nPercent.ToString() + "%)";
                }
                else
                {
                    toolStripProgressBarStatus.Value = (int)fs.Length;
                    tsslabelStatus.Text = "Programming succeeded";
                    switch (myDevice.ProductID)
                    {
                        case Constants.ProductID_ZSharp:
                            break;
                        case Constants.ProductID_FOX:
                            fx.EnableFlashConfig(false);
                            break;
                    }
                    timerDspProgram.Enabled = false;
                    fs.Close();
                    EnableControl(true);
                }
            }
        }

        #endregion

        #endregion

        #endregion


        /// <summary>
        /// Stores the selected node's Tag as the current device. Root and group nodes carry no
        /// CyUSBDevice Tag, so selecting them yields null and the menus switch to the no-device
        /// layout.
        /// </summary>
        private void treeViewDevList_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode node = treeViewDevList.SelectedNode;
            myDevice = node.Tag as CyUSBDevice;
            UpdateControlStatus();
        }
        #region File
        /// <summary>
        /// When the INI asks for it, the warning dialog comes first: OK saves the dialog's choice
        /// back to the INI, and any other result exits. With auto-update on, the toolbar and tree
        /// stay disabled until the timerInit steps or the download chain re-enable them.
        /// </summary>
        private void MyCyUSB_Load(object sender, EventArgs e)
        {
            if (m_INIData.ShowWarning)
            {
                Warning warning = new Warning();
                if (warning.ShowDialog() == DialogResult.OK)
                {
                    m_INIData.ShowWarning = warning.ShowWarning;
                    m_INIData.SaveINIFile();
                }
                else
                {
                    Application.Exit();
                    return;
                }
            }
            if (m_INIData.AutoUpdate)
            {
                this.toolStripMain.Enabled = false;
                this.treeViewDevList.Enabled = false;
                m_nInitStatus = 0;
                m_bMessage = false;
                timerInit.Enabled = true;
            }
        }
        #endregion
        /// <summary>
        /// Installs the USB INF through DIFxAPI. It picks the DIFxAPI.dll build for the Windows
        /// architecture, loads it, asks whether the INF is installed, offers installation, then
        /// unloads the DLL. A nonzero IsInstalledDriver result is treated as not installed and zero
        /// as installed.
        /// </summary>
        private void installToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MyLib mylib = new MyLib();
            WinArchitecture arch = mylib.GetWindowsArchitecture();
            switch (arch)
            {
                case WinArchitecture.Architecture_32Bit:
                    dllPath = m_strDriverDir + "\\installer\\x86\\DIFxAPI.dll";
                    infPath = m_strDriverDir + "\\ziveusb\\driver\\ziveusb.inf";
                    break;
                case WinArchitecture.Architecture_Intel64:
                    dllPath = m_strDriverDir + "\\installer\\ia64\\DIFxAPI.dll";
                    infPath = m_strDriverDir + "\\ziveusb\\driver\\ziveusb.inf";
                    break;
                case WinArchitecture.Architecture_AMD64:
                    dllPath = m_strDriverDir + "\\installer\\amd64\\DIFxAPI.dll";
                    infPath = m_strDriverDir + "\\ziveusb\\driver\\ziveusb.inf";
                    break;
            }

            mylib.LoadDIFxAPIDLL(dllPath);
            uint dwRtn = (uint)mylib.IsInstalledDriver(infPath);
            if (dwRtn != 0)
            {
                // The && calls InstallDriver only after the user answers Yes, and the success box
                // appears only when InstallDriver returns 0.
                if (MessageBox.Show("Do you want to install the drivers? It will take several minutes.", "Information", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes
                    && mylib.InstallDriver(infPath, 0) == 0)
                {
                    MessageBox.Show("Successfully installed!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            else
            {
                MessageBox.Show("Already installed!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            mylib.FreeDIFxAPIDLL();
        }

        /// <summary>
        /// Mirror of the install handler. A zero from IsInstalledDriver means installed, and only
        /// then is the user asked to confirm removal.
        /// </summary>
        private void uninstallToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MyLib mylib = new MyLib();
            WinArchitecture arch = mylib.GetWindowsArchitecture();
            switch (arch)
            {
                case WinArchitecture.Architecture_32Bit:
                    dllPath = m_strDriverDir + "\\installer\\x86\\DIFxAPI.dll";
                    infPath = m_strDriverDir + "\\ziveusb\\driver\\ziveusb.inf";
                    break;
                case WinArchitecture.Architecture_Intel64:
                    dllPath = m_strDriverDir + "\\installer\\ia64\\DIFxAPI.dll";
                    infPath = m_strDriverDir + "\\ziveusb\\driver\\ziveusb.inf";
                    break;
                case WinArchitecture.Architecture_AMD64:
                    dllPath = m_strDriverDir + "\\installer\\amd64\\DIFxAPI.dll";
                    infPath = m_strDriverDir + "\\ziveusb\\driver\\ziveusb.inf";
                    break;
            }

            mylib.LoadDIFxAPIDLL(dllPath);
            uint dwRtn = (uint)mylib.IsInstalledDriver(infPath);
            if (dwRtn != 0)
            {
                MessageBox.Show("It is not the drivers to uninstall", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                if (MessageBox.Show("Without drivers, device is not recognized in Device Centre. Do you want to uninstall the driver", "Warning!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    mylib.UnInstallDriver(infPath);
                    MessageBox.Show("Successfully uninstalled!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            mylib.FreeDIFxAPIDLL();
        }

        /// <summary>
        /// Cascades check boxes downward: from the root to the impedance-meter and fuel-cell
        /// groups, and from each of those groups to its devices. Setting Checked raises AfterCheck
        /// again, so each level compares with its cached state and updates the cache before setting
        /// its children, which handles each change once. No other group takes part in the cascade.
        /// </summary>
        private void treeViewDevList_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (treeViewDevList.Nodes["tvRoot"].Checked != tvRootCheck)
            {
                tvRootCheck = treeViewDevList.Nodes["tvRoot"].Checked;
                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsIM"].Checked = tvRootCheck;
                treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsFCM"].Checked = tvRootCheck;
            }
            if (treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsIM"].Checked != tvZSharpCheck)
            {
                tvZSharpCheck = treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsIM"].Checked;
                foreach (TreeNode subNode in treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsIM"].Nodes)
                {
                    subNode.Checked = tvZSharpCheck;
                }
            }
            if (treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsFCM"].Checked != tvFoxCheck)
            {
                tvFoxCheck = treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsFCM"].Checked;
                foreach (TreeNode subNode in treeViewDevList.Nodes["tvRoot"].Nodes["tvDevsFCM"].Nodes)
                {
                    subNode.Checked = tvFoxCheck;
                }
            }
        }

        /// <summary>
        /// Opens the calibration dialog in a mode chosen by the selected device. A WC unit is
        /// calibrated directly. For an ED2 the dialog also needs a WC device, the last one found in
        /// usbDevices, and the handler returns without a message if none is attached. With no
        /// device selected the dialog opens with no arguments; other products do nothing.
        /// </summary>
        private void calibrationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (myDevice != null)
            {
                switch (myDevice.ProductID)
                {
                    case Constants.ProductID_WC://wbtriodecalibration mode
                        Calibration calibration = new Calibration(CalibMode.WBCS, myDevice);
                        calibration.ShowDialog();
                        break;
                    case Constants.ProductID_ED2://edureference mode
                        CyUSBDevice device = null;
                        foreach (USBDevice dev in usbDevices)
                        {
                            if (dev.ProductID == Constants.ProductID_WC)
                            {
                                device = dev as CyUSBDevice;
                            }
                        }
                        if (device == null) return;
                        calibration = new Calibration(CalibMode.ED, device,m_Edustat);
                        calibration.ShowDialog();
                        break;
                }
            }
            else
            {
                Calibration calibration = new Calibration();
                calibration.ShowDialog();
            }
        }
		#endregion

        #region ToolStrip
        /// <summary>
        /// Application.Exit closes with a reason other than UserClosing, so MyCyUSB_FormClosing
        /// lets the window close instead of hiding it to the tray.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }
		#endregion

		#region License Mode
		/// <summary>
		/// SetAdminMode and SetPowerUserMode show or hide the same two items. UpdateControlStatus
		/// also sets these items, so its next call overrides whatever these methods set.
		/// </summary>
		private void SetAdminMode(bool bEnable)
		{
			toolStripSeparator4.Visible = bEnable;
			calibrationToolStripMenuItem1.Visible = bEnable;
		}

		private void SetPowerUserMode(bool bEnable)
		{
			toolStripSeparator4.Visible = bEnable;
			calibrationToolStripMenuItem1.Visible = bEnable;
		}
		#endregion

		#region login
		/// <summary>
		/// Toggles between logging in and logging out. As Guest it asks for a password and grants
		/// Admin or Power if the entry matches one of two fixed strings; any other entry leaves
		/// Guest with no message. Logging in appends the role to the caption, and logging out
		/// resets the caption to a fixed title, dropping any suffix. In every case the menus are
		/// then recomputed for the new role.
		/// </summary>
		private void administratorToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (m_eLoginAuthority == LogInAuthority.Guest)
			{
				LogInForm loginForm = new LogInForm();
				if (loginForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					if (loginForm.Password == "<ADMIN_PASSWORD>")
					{
						administratorToolStripMenuItem.Text = "Log out";
						this.Text += " (Administrator)";
						m_eLoginAuthority = LogInAuthority.Admin;
					}
					else if (loginForm.Password == "<POWER_USER_PASSWORD>")
					{
						administratorToolStripMenuItem.Text = "Log out";
						this.Text += " (Powered User)";
						m_eLoginAuthority = LogInAuthority.Power;
					}
				}
			}
			else
			{
				administratorToolStripMenuItem.Text = "Log in..";
				this.Text = "Device Centre";
				m_eLoginAuthority = LogInAuthority.Guest;
			}
			UpdateControlStatus();
		}
		#endregion

        #region Serial Number Set
        /// <summary>
        /// Writes a new serial number into the descriptor in the device's USB EEPROM. The helper's
        /// descriptor is patched in memory, marshalled to bytes and written at offset 140 for FOX
        /// and Z#, or 156 for SP2. Only these three product IDs are handled; other potentiostats
        /// pass through the switch without a write.
        /// </summary>
        private void serialNumberToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SerialSetForm serialSetFom = new SerialSetForm();
            serialSetFom.SerialNo = myDevice.SerialNumber;
            if (serialSetFom.ShowDialog() == DialogResult.OK)
            {
                switch(myDevice.ProductID)
                {
                    case Constants.ProductID_FOX: //fox;
                        fx = new Fox();
                        fx.UsbDevice = myDevice;
                        char[] ch = serialSetFom.SerialNo.ToCharArray();
                        for (int i = 0; i < ch.Length; i++)
                        {
                            fx.foxUsbDscr.usbdscr.SerialstringDescriptor.cString[i] = ch[i];
                        }
                        int nSize = Marshal.SizeOf(fx.foxUsbDscr.usbdscr);
                        IntPtr ptr = Marshal.AllocHGlobal(nSize);
                        // false because the freshly allocated block holds no earlier structure
                        // whose substructures would need freeing.
                        Marshal.StructureToPtr(fx.foxUsbDscr.usbdscr, ptr, false);
                        byte[] buf = new byte[nSize];
                        Marshal.Copy(ptr, buf, 0, (int)nSize);
						Marshal.FreeHGlobal(ptr);
						fx.WriteUsbEeprom(140, buf, (UInt16)nSize);
						break;
                    case Constants.ProductID_ZSharp: //Zs
                        zs = new ZSharp();
                        zs.UsbDevice = myDevice;
                        // Same rule as the file patch: a fourth character of 'A' or 'B' gives
                        // bcdDevice 0x00, any other character 0x01.
                        switch(serialSetFom.SerialNo[3])
                        {
                            case 'A':
                            case 'B':
                                zs.zsUsbDscr.usbdscr.deviceDescriptor.bcdDevice = 0x00;
                                break;
                            default:
                                zs.zsUsbDscr.usbdscr.deviceDescriptor.bcdDevice = 0x01;
                                break;
                        }
                        ch = serialSetFom.SerialNo.ToCharArray();
                        for (int i = 0; i < ch.Length; i++)
                        {
                            zs.zsUsbDscr.usbdscr.SerialstringDescriptor.cString[i] = ch[i];
                        }
                        nSize = Marshal.SizeOf(zs.zsUsbDscr.usbdscr);
                        ptr = Marshal.AllocHGlobal(nSize);
                        Marshal.StructureToPtr(zs.zsUsbDscr.usbdscr, ptr, false);
                        buf = new byte[nSize];
                        Marshal.Copy(ptr, buf, 0, (int)nSize);
                        Marshal.FreeHGlobal(ptr);
                        zs.WriteUsbEeprom(140, buf, (UInt16)nSize);
                        break;
                    case Constants.ProductID_SP2: // sp2
                        ps = new Potentiostat();
                        ps.UsbDevice = myDevice;
                        // Both branches give 0x01, so for SP2 the fourth character does not change
                        // bcdDevice.
                        switch(serialSetFom.SerialNo[3])
                        {
                            case 'A':
                                ps.UsbDscr.usbdscr_sp2.deviceDescriptor.bcdDevice = 0x01;
                                break;
                            default:
                                ps.UsbDscr.usbdscr_sp2.deviceDescriptor.bcdDevice = 0x01;
                                break;
                        }
                        ch = serialSetFom.SerialNo.ToCharArray();
                        for (int i = 0; i < ch.Length; i++)
                        {
                            ps.UsbDscr.usbdscr_sp2.SerialstringDescriptor.cString[i] = ch[i];
                        }
                        nSize = Marshal.SizeOf(ps.UsbDscr.usbdscr_sp2);
                        ptr = Marshal.AllocHGlobal(nSize);
                        Marshal.StructureToPtr(ps.UsbDscr.usbdscr_sp2, ptr, false);
                        buf = new byte[nSize];
                        Marshal.Copy(ptr, buf, 0, (int)nSize);
                        Marshal.FreeHGlobal(ptr);
                        ps.WriteUsbEeprom(156, buf, (UInt16)nSize);
                        break;
                }
            }
        }
		#endregion

        #region Driver
        /// <summary>
        /// The folder is quoted so Explorer receives the whole path, which contains spaces.
        /// </summary>
        private void openFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("explorer.exe", "\"" + m_strDriverDir + "\"");
        }

        /// <summary>
        /// Same DIFxAPI install flow as the USB installer, applied to the PCI I/O INF.
        /// </summary>
        private void pciioinstallToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MyLib mylib = new MyLib();
            WinArchitecture arch = mylib.GetWindowsArchitecture();
            switch (arch)
            {
                case WinArchitecture.Architecture_32Bit:
                    dllPath = m_strDriverDir + "\\installer\\x86\\DIFxAPI.dll";
                    infPath = m_strDriverDir + "\\xenopci\\io\\wpci_io.inf";
                    break;
                case WinArchitecture.Architecture_Intel64:
                    dllPath = m_strDriverDir + "\\installer\\ia64\\DIFxAPI.dll";
                    infPath = m_strDriverDir + "\\xenopci\\io\\wpci_io.inf";
                    break;
                case WinArchitecture.Architecture_AMD64:
                    dllPath = m_strDriverDir + "\\installer\\amd64\\DIFxAPI.dll";
                    infPath = m_strDriverDir + "\\xenopci\\io\\wpci_io.inf";
                    break;
            }

            mylib.LoadDIFxAPIDLL(dllPath);
            uint dwRtn = (uint)mylib.IsInstalledDriver(infPath);
            if (dwRtn != 0)
            {
                if (MessageBox.Show("Do you want to install the drivers? It will take several minutes.", "Information", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes
                    && mylib.InstallDriver(infPath, 0) == 0)
                {
                    MessageBox.Show("Successfully installed!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            else
            {
                MessageBox.Show("Already installed!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            mylib.FreeDIFxAPIDLL();
        }

        /// <summary>
        /// Same uninstall flow as for the USB driver, applied to the PCI I/O INF.
        /// </summary>
        private void pciiouninstallToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MyLib mylib = new MyLib();
            WinArchitecture arch = mylib.GetWindowsArchitecture();
            switch (arch)
            {
                case WinArchitecture.Architecture_32Bit:
                    dllPath = m_strDriverDir + "\\installer\\x86\\DIFxAPI.dll";
                    infPath = m_strDriverDir + "\\xenopci\\io\\wpci_io.inf";
                    break;
                case WinArchitecture.Architecture_Intel64:
                    dllPath = m_strDriverDir + "\\installer\\ia64\\DIFxAPI.dll";
                    infPath = m_strDriverDir + "\\xenopci\\io\\wpci_io.inf";
                    break;
                case WinArchitecture.Architecture_AMD64:
                    dllPath = m_strDriverDir + "\\installer\\amd64\\DIFxAPI.dll";
                    infPath = m_strDriverDir + "\\xenopci\\io\\wpci_io.inf";
                    break;
            }

            mylib.LoadDIFxAPIDLL(dllPath);
            uint dwRtn = (uint)mylib.IsInstalledDriver(infPath);
            if (dwRtn != 0)
            {
                MessageBox.Show("It is not the drivers to uninstall", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                if (MessageBox.Show("Without drivers, device is not recognized in Device Centre. Do you want to uninstall the driver", "Warning!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    mylib.UnInstallDriver(infPath);
                    MessageBox.Show("Successfully uninstalled!", "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            mylib.FreeDIFxAPIDLL();
        }


        /// <summary>
        /// Installs the USB driver with the dpinst.exe for this architecture, passing the driver
        /// folder after /LM /PATH. It asks first, because the application exits right after
        /// starting dpinst. Process.Start does not wait, so dpinst keeps running after this process
        /// ends.
        /// </summary>
        private void installToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            if (MessageBox.Show("The Device Centre will be closed to complete the process.", "Information", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.Cancel)
            {
                return;
            }
            MyLib mylib = new MyLib();
            WinArchitecture arch = mylib.GetWindowsArchitecture();

            switch (arch)
            {
                case WinArchitecture.Architecture_32Bit:
                    strdpinst = m_strDriverDir + "\\installer\\EngMui\\x86\\dpinst.exe";
                    break;
                case WinArchitecture.Architecture_Intel64:
                    strdpinst = m_strDriverDir + "\\installer\\EngMui\\ia64\\dpinst.exe";
                    break;
                case WinArchitecture.Architecture_AMD64:
                    strdpinst = m_strDriverDir + "\\installer\\EngMui\\amd64\\dpinst.exe";
                    break;
            }
            infPath = m_strDriverDir + "\\ziveusb\\driver";
            String strArgs = "/LM /PATH \"" + infPath + "\"";
            String args = strArgs;
            System.Diagnostics.Process.Start(strdpinst, args);
            Application.Exit();
        }

        /// <summary>
        /// Runs dpinst.exe with /U and the INF path, then exits, after the same confirmation as the
        /// installer.
        /// </summary>
        private void uninstallToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            if (MessageBox.Show("The Device Centre will be closed to complete the process.", "Information", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.Cancel)
            {
                return;
            }

            MyLib mylib = new MyLib();
            WinArchitecture arch = mylib.GetWindowsArchitecture();
            switch (arch)
            {
                case WinArchitecture.Architecture_32Bit:
                    strdpinst = m_strDriverDir + "\\installer\\EngMui\\x86\\dpinst.exe";
                    break;
                case WinArchitecture.Architecture_Intel64:
                    strdpinst = m_strDriverDir + "\\installer\\EngMui\\ia64\\dpinst.exe";
                    break;
                case WinArchitecture.Architecture_AMD64:
                    strdpinst = m_strDriverDir + "\\installer\\EngMui\\amd64\\dpinst.exe";
                    break;
            }
            infPath = m_strDriverDir + "\\ziveusb\\driver\\ziveusb.inf";
            String strArgs = "/U \"" + infPath + "\"";
            String args = strArgs;
            System.Diagnostics.Process.Start(strdpinst, args);
            Application.Exit();
        }

        /// <summary>
        /// Opens m_strInfDir in Explorer.
        /// </summary>
        private void openFolderInInfToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("explorer", m_strInfDir);
        }
        #endregion

        #region Configuration

        /// <summary>
        /// Fills CFGForm from the selected device and, on OK, writes the edited identity back to
        /// the device. A 12-character serial is decoded: character 3 as a revision letter ('A'
        /// gives 0, 'C' gives 2) or else bcdDevice, characters 4–5 as the year offset from 2000,
        /// 6–7 as the month and 8–11 as the product number, each falling back when a
        /// FormatException occurs. FOX, Z# and potentiostats are written through their helper
        /// descriptor and WriteUsbEeprom; ED2 builds a fresh descriptor and writes it page by page
        /// through EdustatDriver.
        /// </summary>
        private void configurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CFGForm configurationForm = new CFGForm();
            configurationForm.Product = ProductNames;
            if (myDevice != null)
            {
                configurationForm.ProductID = myDevice.ProductID;
                // Decoding runs only for 12-character serials; any other length leaves the form's
                // defaults.
                if (myDevice.SerialNumber.Length == 12)
                {
                    if (myDevice.SerialNumber[3] >= 'A' && myDevice.SerialNumber[3] <= 'Z')
                    {
                        configurationForm.Revision = myDevice.SerialNumber[3] - 'A';
                    }
                    else
                    {
                        // A character in position 3 that is not an uppercase letter makes the
                        // revision come from bcdDevice instead.
                        configurationForm.Revision = myDevice.BcdDevice;
                    }
                    try
                    {
                        // The two digits after the revision letter give a year from 2000 to 2099;
                        // non-digits fall back to the current year.
                        configurationForm.ProducedYear = Convert.ToInt32(myDevice.SerialNumber.Substring(4, 2)) + 2000;
                    }
                    catch (System.FormatException)
                    {
                        configurationForm.ProducedYear = DateTime.Now.Year;
                    }
                    try
                    {
                        configurationForm.ProducedMonth = Convert.ToInt32(myDevice.SerialNumber.Substring(6, 2));
                    }
                    catch (System.FormatException)
                    {

                        configurationForm.ProducedMonth = DateTime.Now.Month;
                    }
                    try
                    {
                        configurationForm.ProductNo = Convert.ToInt32(myDevice.SerialNumber.Substring(8, 4));
                    }
                    catch (System.FormatException)
                    {
                        configurationForm.ProductNo = 0;
                    }
                    // For a 16-character product string, the seven characters from index 9 become
                    // the version shown in the form.
                    if (myDevice.Product.Length == 16)
                    {
                        configurationForm.ProductVer = myDevice.Product.Substring(9, 7);
                    }
                }
            }
            if (configurationForm.ShowDialog() == DialogResult.OK)
            {
                switch (myDevice.ProductID)
                {
                    case Constants.ProductID_FOX: //fox;
                        fx = new Fox();
                        fx.UsbDevice = myDevice;
                        char[] ch = configurationForm.SerialNo.ToCharArray();
                        for (int i = 0; i < ch.Length; i++)
                        {
                            fx.foxUsbDscr.usbdscr.SerialstringDescriptor.cString[i] = ch[i];
                        }
                        // The product ID chosen in the form is written too, so after a restart the
                        // device can report a different product ID.
                        fx.foxUsbDscr.usbdscr.deviceDescriptor.idProduct = configurationForm.ProductID;
                        int nSize = Marshal.SizeOf(fx.foxUsbDscr.usbdscr);
                        IntPtr ptr = Marshal.AllocHGlobal(nSize);
                        Marshal.StructureToPtr(fx.foxUsbDscr.usbdscr, ptr, false);
                        byte[] buf = new byte[nSize];
                        Marshal.Copy(ptr, buf, 0, nSize);
                        Marshal.FreeHGlobal(ptr);
                        fx.WriteUsbEeprom(140, buf, (UInt16)nSize);
                        MessageBox.Show("Turn off the device and restart it.", "OBRITRA DEVICE CENTRE", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        break;
                    case Constants.ProductID_ZSharp: // ZSharp
                        zs = new ZSharp();
                        zs.UsbDevice = myDevice;
                        switch (configurationForm.SerialNo[3])
                        {
                            case 'A':
                            case 'B':
                                zs.zsUsbDscr.usbdscr.deviceDescriptor.bcdDevice = 0x00;
                                break;
                            default:
                                zs.zsUsbDscr.usbdscr.deviceDescriptor.bcdDevice = 0x01;
                                break;
                        }
                        ch = configurationForm.SerialNo.ToCharArray();
                        for (int i = 0; i < ch.Length; i++)
                        {
                            zs.zsUsbDscr.usbdscr.SerialstringDescriptor.cString[i] = ch[i];
                        }
                        zs.zsUsbDscr.usbdscr.deviceDescriptor.idProduct = configurationForm.ProductID;
                        nSize = Marshal.SizeOf(zs.zsUsbDscr.usbdscr);
                        ptr = Marshal.AllocHGlobal(nSize);
                        Marshal.StructureToPtr(zs.zsUsbDscr.usbdscr, ptr, false);
                        buf = new byte[nSize];
                        Marshal.Copy(ptr, buf, 0, (int)nSize);
                        Marshal.FreeHGlobal(ptr);
                        zs.WriteUsbEeprom(140, buf, (UInt16)nSize);
                        MessageBox.Show("Turn off the device and restart it.", "OBRITRA DEVICE CENTRE", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        break;
                    case Constants.ProductID_SP2:
                    case Constants.ProductID_SP5:
                    case Constants.ProductID_MP2:
                    case Constants.ProductID_MP5:
                    case Constants.ProductID_BP2:
                    case Constants.ProductID_PP1: // sp2
                        ps = new Potentiostat();
                        ps.UsbDevice = myDevice;
                        switch (configurationForm.SerialNo[3])
                        {
                            case 'A':
                                ps.UsbDscr.usbdscr_sp2.deviceDescriptor.bcdDevice = 0x01;
                                break;
                            default:
                                ps.UsbDscr.usbdscr_sp2.deviceDescriptor.bcdDevice = 0x01;
                                break;
                        }
                        ch = configurationForm.SerialNo.ToCharArray();
                        for (int i = 0; i < ch.Length; i++)
                        {
                            ps.UsbDscr.usbdscr_sp2.SerialstringDescriptor.cString[i] = ch[i];
                        }
                        ps.UsbDscr.usbdscr_sp2.deviceDescriptor.idProduct = configurationForm.ProductID;
                        // Potentiostats also get a rebuilt product string: the name at the form's
                        // index in ProductNames, three spaces, "Ver." and the version text, copied
                        // over the descriptor string from index 0.
                        String strText = ProductNames[configurationForm.ProductIndex] + "   Ver." + configurationForm.ProductVer;
                        for (int i = 0; i < strText.Length; i++)
                        {
                            ps.UsbDscr.usbdscr_sp2.ProductstringDescriptor.cString[i] = strText[i];
                        }
                        nSize = Marshal.SizeOf(ps.UsbDscr.usbdscr_sp2);
                        ptr = Marshal.AllocHGlobal(nSize);
                        Marshal.StructureToPtr(ps.UsbDscr.usbdscr_sp2, ptr, false);
                        buf = new byte[nSize];
                        Marshal.Copy(ptr, buf, 0, (int)nSize);
                        Marshal.FreeHGlobal(ptr);
                        ps.WriteUsbEeprom(156, buf, (UInt16)nSize);
                        MessageBox.Show("Turn off the device and restart it.", "OBRITRA DEVICE CENTRE", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        break;
                    case Constants.ProductID_ED2: // ED2
                        // ED2 starts from a freshly initialised descriptor rather than one read
                        // from the device. Only bcdDevice, one product-string character and the
                        // serial come from the form.
                        MyUsbDescriptor usbdescr = new MyUsbDescriptor();
                        usbdescr.Init();
                        MyEDUsbDscr usbdscr = usbdescr.EDUsbDescriptor;
                        usbdscr.deviceDescriptor.bcdDevice = (UInt16)configurationForm.Revision;
                        // Character 11 of the product string becomes the revision digit; 0x30 is
                        // '0', so revision 2 gives '2'.
                        usbdscr.stringDescriptorProduct.cString[11] = Convert.ToChar(0x30 + usbdscr.deviceDescriptor.bcdDevice);
                        for (int i = 0; i < configurationForm.SerialNo.Length; i++)
                        {
                            usbdscr.stringDescriptorSerial.cString[i] = configurationForm.SerialNo[i];
                        }

                        nSize = Marshal.SizeOf(usbdscr);
                        ptr = Marshal.AllocHGlobal(nSize);

                        Marshal.StructureToPtr(usbdscr, ptr, false);
                        buf = new byte[nSize];
                        Marshal.Copy(ptr, buf, 0, (int)nSize);
                        Marshal.FreeHGlobal(ptr);

                        int nCnt = 0;
                        uint addr = 0x0000;
                        uint tb = 0;
                        toolStripProgressBarStatus.Visible = true;
                        toolStripProgressBarStatus.Minimum = 0;
                        toolStripProgressBarStatus.Maximum = nSize;
                        toolStripProgressBarStatus.Value = 0;
                        // m_Edustat must exist, which is the case once an ED2 has been listed in
                        // the tree.
                        edDriver = new EdustatDriver(m_Edustat.USBDevice);
                        edDriver.EEPROM_Enable(true);
                        // Writes 32-byte pages, pausing 50 ms after each and pumping messages so
                        // the bar repaints. For 100 bytes the pages are 32, 32, 32 and 4 bytes at
                        // addresses 0, 32, 64 and 96. nCnt counts passes that end with nSize at 0,
                        // starting with the one that wrote the last page. Later passes have length
                        // 0 and write nothing, and when nCnt exceeds 10 the loop writes 0xa5 at
                        // address 8000 and sets nSize to -1 to leave.
                        while (nSize >= 0)
                        {
                            int nLen = nSize > 32 ? 32 : nSize;
                            toolStripProgressBarStatus.Step = nLen;
                            toolStripProgressBarStatus.PerformStep();
                            byte[] bWrite = new byte[nLen];
                            for (int i = 0; i < nLen; i++)
                            {
                                bWrite[i] = buf[tb + i];
                            }
                            if (nSize > 0)
                            {
                                edDriver.EEPROM_PageWrite((int)addr, bWrite);
                            }
                            addr += (uint)nLen;
                            tb += (uint)nLen;
                            nSize -= nLen;
                            Thread.Sleep(50);
                            Application.DoEvents();
                            if (nSize == 0)
                            {
                                toolStripProgressBarStatus.Value = toolStripProgressBarStatus.Maximum;                                
                                nCnt++;
                                if (nCnt > 10)
                                {
                                    edDriver.EEPROM_ByteWrite(8000, 0xa5);
                                    nSize = -1;
                                }
                            }
                        }
                        // Access is turned off, and the code waits one second before hiding the
                        // bar.
                        edDriver.EEPROM_Enable(false);
                        Thread.Sleep(1000);
                        toolStripProgressBarStatus.Visible = false;
                        break;
                    default:
                        break;
                }
            }


        }
        #endregion

        #region Edustat
        /// <summary>
        /// Updates the ED2 firmware from a .bin file in four stages: compare versions, back up the
        /// device flash to a file, erase, then write the new image and lock it. The tree and
        /// toolbar are disabled meanwhile, and DoEvents in the loops keeps the window repainting.
        /// </summary>
        private void updateED2FileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int[] nCurVersion = new int[4];
            int[] nNewVersion = new int[4];
            bool bNewer = true;
            openFileDialog.Title = "Open Obritra ED Firmware File";
            openFileDialog.FileName = "";
            openFileDialog.Filter = "bin files (*.bin)|*.bin|All files (*.*)|*.*";
            openFileDialog.InitialDirectory = m_strFirmwareDir + "\\ED";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                FileStream fsNew = new FileStream(openFileDialog.FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                BinaryReader br = new BinaryReader(fsNew);
                // Four Int32 version fields sit at 0x8008 in both the file and the device flash.
                // nCurVersion receives the file's fields and nNewVersion the device's.
                fsNew.Seek(0x8008, SeekOrigin.Begin);
                for (int i = 0; i < nCurVersion.Length; i++)
                {
                    nCurVersion[i] = br.ReadInt32();
                }
                // Flash access is enabled to read the device's version fields, and turned off
                // again before the backup starts.
                m_Edustat.FlashRom_Enable(true);
                byte[] buf = new byte[nNewVersion.Length * 4];
                m_Edustat.FlashRom_Read(0x8008, (uint)(nNewVersion.Length * 4), buf);
                for (int i = 0; i < nNewVersion.Length; i++)
                {
                    nNewVersion[i] = BitConverter.ToInt32(buf, i * 4);
                }
                for (int i = 0; i < nNewVersion.Length; i++)
                {
                    if (nCurVersion[i] != nNewVersion[i])
                    {
                        bNewer = nCurVersion[i] > nNewVersion[i] ? false : true;
                        break;
                    }
                }
                if (bNewer == true)
                {
                    // Answering No closes the file and flash access and leaves the device
                    // untouched.
                    if (MessageBox.Show("The version you select is not newer than your current firmware version of the device. Do you want to downgrade the firmware?", "Update Firmware - Information", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        br.Close();
                        fsNew.Close();
                        m_Edustat.FlashRom_Enable(false);
                        return;
                    }
                }
                m_Edustat.FlashRom_Enable(false);
                treeViewDevList.Enabled = false;
                toolStripMain.Enabled = false;

                // The backup name holds the device's version fields joined with dots, plus a
                // timestamp in which 'hh' is the 12-hour hour. The Backup folder must already
                // exist, because FileMode.Create does not create folders.
                String strBinBackupFileName = m_strFirmwareDir + "\\ED\\Backup\\ED(Ver. ";
                for (int i = 0; i < nNewVersion.Length; i++)
                {
                    strBinBackupFileName += nNewVersion[i].ToString();
                    if (i != nNewVersion.Length - 1)
                    {
                        strBinBackupFileName += '.';
                    }

                }
                strBinBackupFileName += "-" + DateTime.Now.ToString("yyyyMMdd-hhmmss");
                strBinBackupFileName += ").backup";
                FileStream fsBin = new FileStream(strBinBackupFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                buf = new byte[4];
                // The Int32 at 0x8000 in device flash sets the backup length: 0x8000 plus that
                // value plus 24 bytes. If it holds 0x1000, the backup is 0x9018 bytes, read as 144
                // full 256-byte chunks and one chunk of 24.
                m_Edustat.FlashRom_Read(0x8000, 4, buf);
                int rdLength = 0x8000 + BitConverter.ToInt32(buf, 0)+24;
                buf = new byte[256];
                int nPos = 0;
                int nRead = 0;

                toolStripProgressBarStatus.Minimum = 0;
                // The bar spans the backup bytes, one step for the erase, and the bytes of the new
                // file.
                toolStripProgressBarStatus.Maximum = rdLength + (int)fsNew.Length+1;
                toolStripProgressBarStatus.Value = 0;
                toolStripProgressBarStatus.Visible = true;
                tsslabelStatus.Text = "Upgrade..";
                tsslabelStatus.Visible = true;
                while (rdLength > 0)
                {
                    nRead = rdLength > buf.Length ? buf.Length : rdLength;
                    toolStripProgressBarStatus.Step = nRead;
                    m_Edustat.FlashRom_Read(((uint)nPos), (uint)nRead, buf);
                    fsBin.Write(buf, 0, nRead);
                    nPos += nRead;
                    rdLength -= nRead;
                    Thread.Sleep(10);
                    Application.DoEvents();
                    toolStripProgressBarStatus.PerformStep();
                }
                fsBin.Close();
                toolStripProgressBarStatus.Step = 1;
                // The erase happens only after the backup file is closed, so an exception in any
                // earlier step leaves the device flash unchanged.
                m_Edustat.FlashRom_Erase();
                toolStripProgressBarStatus.PerformStep();
                rdLength = (int)fsNew.Length;
                buf = new byte[256];
                nPos = 0;
                nRead = 0;
                // The range for the new image is unlocked before writing from address 0, and
                // afterwards locked again over exactly the bytes written; FlashRom_SetGPNVM is
                // called after locking.
                m_Edustat.FlashRom_UnLock(0, (UInt32)rdLength);
                fsNew.Seek(0, SeekOrigin.Begin);
                // The image is written from offset 0 in 256-byte chunks, the last one shorter when
                // the length is not a multiple of 256.
                while (rdLength > 0)
                {
                    nRead = rdLength > buf.Length ? buf.Length : rdLength;
                    toolStripProgressBarStatus.Step = nRead;
                    fsNew.Read(buf, 0, nRead);
                    m_Edustat.FlashRom_Write(((uint)nPos), (uint)nRead, buf);
                    nPos += nRead;
                    rdLength -= nRead;
                    Thread.Sleep(10);
                    Application.DoEvents();
                    toolStripProgressBarStatus.PerformStep();
                }
                m_Edustat.FlashRom_Lock(0, (uint)nPos);
                m_Edustat.FlashRom_SetGPNVM();
                tsslabelStatus.Visible = false;
                toolStripProgressBarStatus.Visible = false;
                br.Close();
                fsNew.Close();
                treeViewDevList.Enabled = true;
                toolStripMain.Enabled = true;
                MessageBox.Show("Firmware is upgraded successfully. Turn off the device and restart it.", "OBRITRA DEVICE CENTRE", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #endregion

        #region TreeView
        /// <summary>
        /// Selects the node under the cursor on any mouse button. A right-click on a device
        /// therefore sets myDevice through AfterSelect before any item of the node's context menu
        /// can be clicked.
        /// </summary>
        private void treeViewDevList_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeView tvDevList = sender as TreeView;
            tvDevList.SelectedNode = tvDevList.GetNodeAt(e.X, e.Y);
        }
        #endregion

        #region Tray Icon
        /// <summary>
        /// A user close, such as the title-bar button or Alt+F4, becomes hide-to-tray. Closes with
        /// any other reason, such as Application.Exit or Windows shutdown, go ahead.
        /// </summary>
        private void MyCyUSB_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
                trayicon.Visible = true;
                trayicon.ShowBalloonTip(1000, "Device Center", "OBRITRA LAB Device Centre", ToolTipIcon.Info);
            }
        }      

        /// <summary>
        /// Restores the window and hides the icon again, which also stops the plug-event balloons.
        /// </summary>
        private void trayicon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Show();
            trayicon.Visible = false;
        }
        #endregion

        #region Option
        /// <summary>
        /// Edits the INI settings. On OK it applies the run-at-startup choice through SetStartup,
        /// with the product name and the executable path, then saves the INI.
        /// </summary>
        private void optionToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            OptionForm optionForm = new OptionForm();
            optionForm.INIData = m_INIData;
            if (optionForm.ShowDialog() == DialogResult.OK)
            {
                m_INIData = optionForm.INIData;
                MicrosoftFunc microsoftFunc = new MicrosoftFunc();
                microsoftFunc.SetStartup(Application.ProductName, Application.ExecutablePath.ToString(),
                    m_INIData.RunWindStartup);
                m_INIData.SaveINIFile();
            }

        }
        #endregion

        /// <summary>
        /// Double-clicking a Z# node starts the navigator; other device nodes and group nodes are
        /// ignored. RunZ100Navigator reads the selected node, which the click before the
        /// double-click has already set.
        /// </summary>
        private void treeViewDevList_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeNode node = e.Node;
            CyUSBDevice dev = node.Tag as CyUSBDevice;
            if (dev == null) return;
            switch (dev.ProductID)
            {
                case Constants.ProductID_ZSharp: // Z#
                    RunZ100Navigator();
                    break;
            }

        }

        #region Inspection
        /// <summary>
        /// Opens the ED2 inspection dialog for m_Edustat, which must have been set by listing an
        /// ED2.
        /// </summary>
        private void inspectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EdustatInspectionForm form = new EdustatInspectionForm(m_Edustat);
            form.ShowDialog();
        }        
        #endregion

        #region AutoUpdate

        /// <summary>
        /// Begins the update chain. An FTP SIZE request gets the version file's length for the
        /// progress percentage; the file is then downloaded asynchronously to the update folder
        /// with m_nStatus 0, so the completion handler compares versions. The SIZE request blocks
        /// the UI thread until the server replies. Any exception restores the controls and shows
        /// the not-connected text.
        /// </summary>
        private void StartAutoUpdate()
        {
            tsslabelStatus.Visible = true;
            tsslabelStatus.Text = "Version Check..";
            try
            {
                Uri uri = new Uri("ftp://update.devicecentre.example/Software/Device Centre/UpdateInfo.ini");
                FtpRequestState state = new FtpRequestState();
                state.request = (System.Net.FtpWebRequest)System.Net.FtpWebRequest.Create(uri);
                state.request.Method = "SIZE";
                state.request.Credentials = new System.Net.NetworkCredential(m_strUserName, m_strPassword);
                state.response = (System.Net.FtpWebResponse)state.request.GetResponse();
                m_lFileSize = state.response.ContentLength;
                state.response.Close();
                tsslabelStatus.Visible = true;
                tsslabelStatus.Text = "Version Check..";
                toolStripProgressBarStatus.Visible = true;
                toolStripProgressBarStatus.Value = 0;
                m_nStatus = 0;
                using (WebClient client = new WebClient())
                {
                    client.Credentials = new System.Net.NetworkCredential(m_strUserName, m_strPassword);
                    client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(request_DownloadProgressChanged);
                    client.DownloadFileCompleted += new AsyncCompletedEventHandler(request_DownloadFileCompleted);
                    client.DownloadFileAsync(uri, m_strUpdateDir + "/UpdateInfo.ini");
                }
            }
            catch (Exception)
            {
                tsslabelStatus.Text = Properties.Resources.Main_NOTCONN_UPSERVER;
                toolStripProgressBarStatus.Visible = false;
                this.toolStripMain.Enabled = true;
                this.treeViewDevList.Enabled = true;
            }
        }


        /// <summary>
        /// Manual check from the Help menu. It locks the UI and sets m_bMessage so that an
        /// up-to-date result is reported.
        /// </summary>
        private void productUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.toolStripMain.Enabled = false;
            this.treeViewDevList.Enabled = false;
            m_bMessage = true;
            StartAutoUpdate();
        }

        #region Update

        private void request_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            // A firmware update before may have left another maximum: the download counts in percent.
            toolStripProgressBarStatus.Maximum = 100;
            // Percentage of m_lFileSize received so far: 512 of 2048 bytes gives 25.
            toolStripProgressBarStatus.Value = Convert.ToInt32((Convert.ToDouble(e.BytesReceived) / Convert.ToDouble(m_lFileSize)) * 100);
        }

        /// <summary>
        /// Advances the update chain according to m_nStatus. Phase 0 reads the downloaded version
        /// file and, if that version is newer than this assembly, offers to download Setup.exe
        /// (phase 1). Phase 1 then downloads the MSI (phase 2), and phase 2 exits and starts the
        /// downloaded setup. Every download reuses this handler, and every path that ends the chain
        /// without exiting re-enables the toolbar and tree.
        /// </summary>
        private void request_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (m_nStatus == 0)
            {
                // Windows paths are case-insensitive, so this opens the file saved as
                // UpdateInfo.ini.
                DevicCentreVerINIData dcVerINIData = new DevicCentreVerINIData(m_strUpdateDir + "\\updateinfo.ini");
                dcVerINIData.GetVersionInfo();
                bool bNewVer = true;
                Version ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                // System.Version compares field by field as numbers, so Minor 10 counts above
                // Minor 9. An equal or higher running version means no update.
                if (ver >= new Version(dcVerINIData.Major, dcVerINIData.Minor, dcVerINIData.Build, dcVerINIData.Revision))
                {
                    bNewVer = false;
                }
                if (bNewVer)
                {
                    String strVer = dcVerINIData.Major.ToString() + "." + dcVerINIData.Minor.ToString() + "." + dcVerINIData.Build.ToString() + "." + dcVerINIData.Revision.ToString();
                    // Button2 makes No the default answer.
                    if (MessageBox.Show("Device Centre " + strVer + " is now available. Do you want to install a new version?", "Device Centre Update", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        try
                        {
                            Uri uri = new Uri("ftp://update.devicecentre.example/Software/Device Centre/Setup.exe");
                            FtpRequestState state = new FtpRequestState();
                            state.request = (System.Net.FtpWebRequest)System.Net.FtpWebRequest.Create(uri);
                            state.request.Method = "SIZE";
                            state.request.Credentials = new System.Net.NetworkCredential(m_strUserName, m_strPassword);
                            state.response = (System.Net.FtpWebResponse)state.request.GetResponse();
                            m_lFileSize = state.response.ContentLength;
                            state.response.Close();
                            tsslabelStatus.Visible = true;
                            tsslabelStatus.Text = "Download..";
                            toolStripProgressBarStatus.Visible = true;
                            toolStripProgressBarStatus.Value = 0;
                            m_nStatus = 1;
                            using (WebClient client = new WebClient())
                            {
                                client.Credentials = new System.Net.NetworkCredential(m_strUserName, m_strPassword);
                                client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(request_DownloadProgressChanged);
                                client.DownloadFileCompleted += new AsyncCompletedEventHandler(request_DownloadFileCompleted);
                                client.DownloadFileAsync(uri, m_strUpdateDir + "/Setup.exe");
                            }
                        }
                        catch (Exception)
                        {
                            tsslabelStatus.Text = Properties.Resources.Main_NOTCONN_UPSERVER;
                            toolStripProgressBarStatus.Visible = false;
                            this.toolStripMain.Enabled = true;
                            this.treeViewDevList.Enabled = true;
                        }
                    }
                    else
                    {
                        toolStripMain.Enabled = true;
                        treeViewDevList.Enabled = true;
                    }
                }
                else
                {
                    if (m_bMessage)
                    {
                        MessageBox.Show("Current Device Centre " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString() + " is latest version", "Device Centre Update", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    tsslabelStatus.Visible = false;
                    toolStripProgressBarStatus.Visible = false;
                    this.toolStripMain.Enabled = true;
                    this.treeViewDevList.Enabled = true;
                }
            }
            else if (m_nStatus == 1)
            {
                try
                {
                    Uri uri = new Uri("ftp://update.devicecentre.example/Software/Device Centre/Device_Centre.msi");
                    FtpRequestState state = new FtpRequestState();
                    state.request = (System.Net.FtpWebRequest)System.Net.FtpWebRequest.Create(uri);
                    state.request.Method = "SIZE";
                    state.request.Credentials = new System.Net.NetworkCredential(m_strUserName, m_strPassword);
                    state.response = (System.Net.FtpWebResponse)state.request.GetResponse();
                    m_lFileSize = state.response.ContentLength;
                    state.response.Close();
                    tsslabelStatus.Visible = true;
                    tsslabelStatus.Text = "Download..";
                    toolStripProgressBarStatus.Visible = true;
                    toolStripProgressBarStatus.Value = 0;
                    m_nStatus = 2;
                    using (WebClient client = new WebClient())
                    {
                        client.Credentials = new System.Net.NetworkCredential(m_strUserName, m_strPassword);
                        client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(request_DownloadProgressChanged);
                        client.DownloadFileCompleted += new AsyncCompletedEventHandler(request_DownloadFileCompleted);
                        client.DownloadFileAsync(uri, m_strUpdateDir + "/Device_Centre.msi");
                    }
                }
                catch (Exception)
                {
                    tsslabelStatus.Text = Properties.Resources.Main_NOTCONN_UPSERVER;
                    toolStripProgressBarStatus.Visible = false;
                    this.toolStripMain.Enabled = true;
                    this.treeViewDevList.Enabled = true;
                }
            }
            else
            {
                // Application.Exit returns after closing the forms, so the next line still starts
                // setup.exe from the update folder.
                MessageBox.Show("The Device Centre will be closed to install new version.", "Device Centre Update", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Application.Exit();
                System.Diagnostics.Process.Start(m_strUpdateDir + "\\setup.exe");

            }

        }

        #endregion

        #region Timer
        /// <summary>
        /// Runs the automatic update check in steps 2 s apart. Step 0 shows the status; step 1
        /// stops the timer and starts the same download StartAutoUpdate does; step 3 restores the
        /// controls after a failed connection and ends. In step 2 the timer is off, and the
        /// download's completion handler re-enables the controls.
        /// </summary>
        private void timerInit_Tick(object sender, EventArgs e)
        {
            switch (m_nInitStatus)
            {
                case 0:
                    tsslabelStatus.Visible = true;
                    tsslabelStatus.Text = "Connecting the update server..";
                    toolStripProgressBarStatus.Visible = true;
                    toolStripProgressBarStatus.Value = 0;
                    m_nInitStatus = 1;
                    break;
                case 1:
                    m_nInitStatus = 2;
                    this.timerInit.Enabled = false;
                    try
                    {
                        Uri uri = new Uri("ftp://update.devicecentre.example/Software/Device Centre/UpdateInfo.ini");
                        FtpRequestState state = new FtpRequestState();
                        state.request = (System.Net.FtpWebRequest)System.Net.FtpWebRequest.Create(uri);
                        state.request.Method = "SIZE";
                        state.request.Credentials = new System.Net.NetworkCredential(m_strUserName, m_strPassword);
                        state.response = (System.Net.FtpWebResponse)state.request.GetResponse();
                        m_lFileSize = state.response.ContentLength;
                        state.response.Close();
                        tsslabelStatus.Visible = true;
                        tsslabelStatus.Text = "Version Check..";
                        toolStripProgressBarStatus.Visible = true;
                        toolStripProgressBarStatus.Value = 0;
                        m_nStatus = 0;
                        using (WebClient client = new WebClient())
                        {
                            client.Credentials = new System.Net.NetworkCredential(m_strUserName, m_strPassword);
                            client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(request_DownloadProgressChanged);
                            client.DownloadFileCompleted += new AsyncCompletedEventHandler(request_DownloadFileCompleted);
                            client.DownloadFileAsync(uri, m_strUpdateDir + "/UpdateInfo.ini");
                        }
                    }
                    catch (Exception)
                    {
                        // On failure the timer restarts at step 3, so the error text stays visible
                        // for one 2 s interval before the controls come back.
                        tsslabelStatus.Text = Properties.Resources.Main_NOTCONN_UPSERVER;
                        m_nInitStatus = 3;
                        this.timerInit.Enabled = true;
                    }
                    break;
                case 3:
                    tsslabelStatus.Visible = false;
                    toolStripProgressBarStatus.Visible = false;
                    this.toolStripMain.Enabled = true;
                    this.treeViewDevList.Enabled = true;
                    m_nInitStatus = 4;
                    this.timerInit.Enabled = false;
                    break;
                default:
                    break;
            }

        }
        #endregion

        #endregion


        #region Z100Navigator

        private void runZ100NavigatorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RunZ100Navigator();
        }

        /// <summary>
        /// Connects the SI program to the ED2. If a process named SI is already running and this
        /// window has created the shared memory, SI is told to run through that shared memory.
        /// Otherwise the shared memory is created once, timerED starts pushing measurements, and
        /// SI.exe is launched from the application folder.
        /// </summary>
        private void runEDManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process[] prc = Process.GetProcessesByName("SI");
            if (prc.Length > 0)
            {
                if (m_ShareMemoryEdustat != null)
                {
                    m_ShareMemoryEdustat.SendMessageToClient((int)ShareMemoryMessage.RUN_SI);
                    return;
                }
            }
            else
            {
                if (m_ShareMemoryEdustat == null)
                {
                    m_ShareMemoryEdustat = new ShareMemoryEdustat(this.Handle, true, "SI");
                }
                timerED.Enabled = true;
                System.Diagnostics.Process.Start(Path.GetDirectoryName(Application.ExecutablePath) + "\\SI.exe");
            }
        }
		#endregion

		#region Binary Editor
        /// <summary>
        /// Opens a modeless binary editor; each click opens another window.
        /// </summary>
        private void binaryEditorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BinaryEditorForm binForm = new BinaryEditorForm();
            binForm.Show();
        }
		#endregion

        #region DeviceCentre Information
        private void obritraLabDeviceCentreInformationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_AboutBox.ShowDialog();
        }
        #endregion

        #region Timer ED
        /// <summary>
        /// Every 500 ms reads one set of voltage, current, auxiliary voltage and temperature from
        /// the ED2 and copies them into shared memory. runEDManager creates m_ShareMemoryEdustat
        /// before it starts this timer, while m_Edustat comes from the tree.
        /// </summary>
        private void timerED_Tick(object sender, EventArgs e)
        {
            EdustatDriver.stNormalData stData = new EdustatDriver.stNormalData(0f,0f,0f,0f);
            edDriver = new EdustatDriver(m_Edustat.USBDevice);
            edDriver.NORMAL_GetData(ref stData);
            m_ShareMemoryEdustat.SetNormalData(stData.dVoltage,stData.dCurrent,stData.dAuxVoltage,stData.dTemperature);
        }
        #endregion
        
        #region Device Reset

        /// <summary>
        /// Turns FPGA configuration on and straight off, then resets the USB device and reconnects
        /// it. Only the Z# context menu offers this.
        /// </summary>
        private void resetDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            zs = new ZSharp();
            zs.UsbDevice = myDevice;
            zs.EnableFpgaConfig(true);
            zs.EnableFpgaConfig(false);
            myDevice.Reset();
            myDevice.ReConnect();
        }

        #endregion

		#endregion

        /// <summary>
        /// Runs LoadEEPROM on the worker thread with the file name passed to RunWorkerAsync, using
        /// the selected device as a CyFX2Device. Only the boolean result leaves this thread,
        /// through the result field.
        /// </summary>
        private void backgroundWorkerUpdateUsbFirm_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            CyFX2Device fxDevice = myDevice as CyFX2Device;
            result = fxDevice.LoadEEPROM(e.Argument as string);
        }

        private void backgroundWorkerUpdateUsbFirm_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        /// <summary>
        /// Always shows the restart prompt and unlocks the controls; the status text alone tells
        /// success from failure.
        /// </summary>
        private void backgroundWorkerUpdateUsbFirm_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (result == true)
            {
                tsslabelStatus.Text = "Programming succeeded.";
            }
            else
            {
                tsslabelStatus.Text = "Programming failed.";
            }
            toolStripProgressBarStatus.Value = 1;
            MessageBox.Show("Turn off the device and restart it.", m_AboutBox.AssemblyTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            EnableControl(true);
        }

        /// <summary>
        /// Z# FPGA update on the worker thread. It starts the erase and polls until the erase
        /// completes, reported as 50%. It then copies fs into the FPGA EEPROM in 256-byte chunks
        /// and reports 50 plus half the share written: for a 1000-byte file, 512 bytes written
        /// reports 50 + 25600/1000 = 75. The loop ends when a read returns no bytes.
        /// </summary>
        private void backgroundWorkerUpdateFPGAFirm_DoWork(object sender, DoWorkEventArgs e)
        {
            // Update ZSharp Fpga
            BackgroundWorker worker = sender as BackgroundWorker;
            bool bEraseFinish = false;
            zs.EnableFpgaConfig(true);
            zs.EraseFpgaEeprom();
            addr = 0;
            int nPos = 0;
            while (true)
            {
                if (bEraseFinish == false)
                {
                    bEraseFinish = zs.IsErasedFpgaEeprom();
                    if (bEraseFinish) worker.ReportProgress(50);
                }
                else
                {
                    byte[] buf = new byte[256];
                    int nCnt = fs.Read(buf, 0, 256);
                    if (nCnt <= 0) break;
                    zs.WriteFpgaEeprom(addr, buf, (UInt16)nCnt);
                    addr += (UInt32)nCnt;
                    nPos += nCnt;
                    worker.ReportProgress(50 + (int)((50 * nPos) / fs.Length));
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread, where the bar can be set.
        /// </summary>
        private void backgroundWorkerUpdateFPGAFirm_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            toolStripProgressBarStatus.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Turns FPGA configuration off and closes the file the click handler opened.
        /// </summary>
        private void backgroundWorkerUpdateFPGAFirm_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            tsslabelStatus.Text = "Update succeeded";
            zs.EnableFpgaConfig(false);
            fs.Close();
            EnableControl(true);
        }


        #region Functions
        /// <summary>
        /// Finds the navigator through HKLM: the LastVersion value names a subkey whose InstallDir
        /// gives the folder. InstallDir is joined directly to the file name, so it must end with a
        /// backslash. Returns silently when no device node is selected or the version subkey is
        /// missing.
        /// </summary>
        private void RunZ100Navigator()
        {
            TreeNode node = treeViewDevList.SelectedNode;
            CyUSBDevice dev = node.Tag as CyUSBDevice;
            if (dev == null) return;
            string strSubKey = "SOFTWARE\\Obritra Lab\\Z100 Navigator";
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strSubKey);
            // Without the navigator installed there is nothing to start.
            if (key == null) return;
            // LastVersion names the subkey of the installed version.
            string strPath = key.GetValue("LastVersion") as string;
            key.Close();
            strSubKey += "\\" + strPath;
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(strSubKey);
            if (key == null) return;
            strPath = key.GetValue("InstallDir") as string;
            key.Close();
            strPath += "Z100 Navigator.exe";
            System.Diagnostics.Process.Start(strPath);
        }
        #endregion

        #region Message
        /// <summary>
        /// Lets the form handle each message first, then reacts to RUN_MM_RUN_SEQ. It pauses
        /// timerED, loads the sequence file named in shared memory with BinaryFormatter, converts
        /// it to StructSequence and uploads it on backgroundWorkerEdustat. The worker's completion
        /// handler restarts timerED and tells the client the upload has finished.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            switch (m.Msg)
            {
                case (int)ShareMemoryMessage.RUN_MM_RUN_SEQ:
                    timerED.Enabled = false;
                    // This local fs hides the form's field of the same name, so the stream of a
                    // running firmware job is left untouched.
                    FileStream fs = new FileStream(m_ShareMemoryEdustat.GetSeqFileName(), FileMode.Open, FileAccess.Read, FileShare.Read);
                    // 파일 스트림 위치를 변경하여 레코드 단위 순차 접근
                    fs.Seek(0, SeekOrigin.Begin);
                    System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    FileSequence newSequence = (FileSequence)formatter.Deserialize(fs);
                    fs.Close();
                    StructSequence newSeq = new StructSequence(newSequence);
                    Edustat_BackGroundWorkerArgument arg = new Edustat_BackGroundWorkerArgument(Edustat_BackGroundWorkerArgument.eArgType.APPLY_SEQUENCE);
                    arg.SequenceData = newSeq.sSequenceData;
                    // A second message while an upload is still running makes RunWorkerAsync throw
                    // InvalidOperationException.
                    backgroundWorkerEdustat.RunWorkerAsync(arg);
                    break;
            }
        }

        /// <summary>
        /// Sends each task of the sequence to the device by index, with 100 ms between tasks; a
        /// sequence of 5 tasks takes about half a second.
        /// </summary>
        private void backgroundWorkerEdustat_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            Edustat_BackGroundWorkerArgument arg = (Edustat_BackGroundWorkerArgument)e.Argument;

            switch (arg.ArgType)
            {
                case Edustat_BackGroundWorkerArgument.eArgType.APPLY_SEQUENCE:
                    {
                        EdustatDriver driver = new EdustatDriver(m_Edustat.USBDevice);
                        for (int i = 0; i < arg.SequenceData.sSeqHeader.taskCount; i++)
                        {
                            driver.TECH_SetSeqData((byte)i, arg.SequenceData.sTasks[i]);
                            Thread.Sleep(100);
                        }
                    }
                    break;
            }
        }

        private void backgroundWorkerEdustat_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        /// <summary>
        /// Resumes measurement polling and tells SI that the sequence is loaded.
        /// </summary>
        private void backgroundWorkerEdustat_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            timerED.Enabled = true;
            m_ShareMemoryEdustat.SendMessageToClient((int)ShareMemoryMessage.RUN_MM_RUN_SEQ_COMPLETED);
        }

        #endregion

        /// <summary>
        /// Opens a modeless loopback test window for the selected device.
        /// </summary>
        private void loopbackTestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FormLoopbackTest frm = new FormLoopbackTest(myDevice);
            frm.Show();
        }

        private void updateFirmwareToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }
    }              
}
