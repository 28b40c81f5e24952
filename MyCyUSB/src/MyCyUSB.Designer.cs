namespace MyCyUSB
{
    partial class MyCyUSB
    {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tssLabelDevice;
        private System.Windows.Forms.ToolStrip toolStripMain;
        private System.Windows.Forms.ToolStripStatusLabel tsslabelStatus;
        private System.Windows.Forms.ToolStripDropDownButton tsBtnUpload;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBarStatus;
        private System.Windows.Forms.Timer timerFpgaErase;
        private System.Windows.Forms.Timer timerFpgaProgram;
        private System.Windows.Forms.Timer timerDspErase;
        private System.Windows.Forms.Timer timerDspProgram;
        private System.Windows.Forms.TreeView treeViewDevList;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ImageList imageListDevList;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripWC;
        private System.Windows.Forms.ToolStripMenuItem calibrationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem updateFirmwareToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uSBToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fPGAToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dSPToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fullEraseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sectorEraseToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem eraseProgrammToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem showMemoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem updateED2OnlineToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem calibrationToolStripMenuItem1;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
        private System.Windows.Forms.ToolStripMenuItem administratorToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem licenseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem serialNumberToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deviceDriversToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem usbDriverToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem installToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uninstallToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pICDriverToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem openFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pCIIOToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pCICPUToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pciioinstallToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pciiouninstallToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem installToolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem uninstallToolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem optionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openFolderInInfToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem updateED2FileToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripED2;
        private System.Windows.Forms.ToolStripMenuItem updateFirmwareToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem fromFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem onLineToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem configurationToolStripMenuItem1;
        private System.Windows.Forms.NotifyIcon trayicon;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripDC;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem1;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonTools;
        private System.Windows.Forms.ToolStripMenuItem optionToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem inspectionToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonHelp;
        private System.Windows.Forms.ToolStripMenuItem productUpToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem obritraLabDeviceCentreInformationToolStripMenuItem;
        private System.Windows.Forms.Timer timerInit;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripZSharp;
        private System.Windows.Forms.ToolStripMenuItem runZ100NavigatorToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem updateFirmwareToolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem uSBToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem fPGAToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem serialNumberToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem configurationToolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem runEDManagerToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem binaryEditorToolStripMenuItem;
        private System.Windows.Forms.Timer timerED;
        private System.Windows.Forms.ToolStripMenuItem calibrationToolStripMenuItem2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripMenuItem deviceInformationToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripMenuItem resetDeviceToolStripMenuItem;
        private System.ComponentModel.BackgroundWorker backgroundWorkerUpdateUsbFirm;
        private System.ComponentModel.BackgroundWorker backgroundWorkerUpdateFPGAFirm;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripCyUsb;
        private System.Windows.Forms.ToolStripMenuItem updateFirmwareToolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem uSBToolStripMenuItem2;
        private System.ComponentModel.BackgroundWorker backgroundWorkerEdustat;
        private System.Windows.Forms.ToolStripMenuItem loopbackTestToolStripMenuItem;

        /// <summary>
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 디자이너에서 생성한 코드

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마세요.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyCyUSB));
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tssLabelDevice = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsslabelStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBarStatus = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.administratorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsBtnUpload = new System.Windows.Forms.ToolStripDropDownButton();
            this.updateFirmwareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uSBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fPGAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dSPToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fullEraseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sectorEraseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.eraseProgrammToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.showMemoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updateED2FileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.updateED2OnlineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deviceDriversToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.usbDriverToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.installToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uninstallToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pICDriverToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pCIIOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pciioinstallToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pciiouninstallToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pCICPUToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.installToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.uninstallToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.openFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFolderInInfToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.calibrationToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.licenseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.serialNumberToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.binaryEditorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loopbackTestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripDropDownButtonTools = new System.Windows.Forms.ToolStripDropDownButton();
            this.optionToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripDropDownButtonHelp = new System.Windows.Forms.ToolStripDropDownButton();
            this.productUpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.obritraLabDeviceCentreInformationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timerFpgaErase = new System.Windows.Forms.Timer(this.components);
            this.timerFpgaProgram = new System.Windows.Forms.Timer(this.components);
            this.timerDspErase = new System.Windows.Forms.Timer(this.components);
            this.timerDspProgram = new System.Windows.Forms.Timer(this.components);
            this.treeViewDevList = new System.Windows.Forms.TreeView();
            this.imageListDevList = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStripWC = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.calibrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripED2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.runEDManagerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.updateFirmwareToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.fromFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.onLineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.configurationToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.inspectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.calibrationToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.deviceInformationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.trayicon = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStripDC = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.exitToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.timerInit = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStripZSharp = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.runZ100NavigatorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.updateFirmwareToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.uSBToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.fPGAToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.serialNumberToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.configurationToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.resetDeviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timerED = new System.Windows.Forms.Timer(this.components);
            this.backgroundWorkerUpdateUsbFirm = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorkerUpdateFPGAFirm = new System.ComponentModel.BackgroundWorker();
            this.contextMenuStripCyUsb = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.updateFirmwareToolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.uSBToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.backgroundWorkerEdustat = new System.ComponentModel.BackgroundWorker();
            this.statusStrip1.SuspendLayout();
            this.toolStripMain.SuspendLayout();
            this.contextMenuStripWC.SuspendLayout();
            this.contextMenuStripED2.SuspendLayout();
            this.contextMenuStripDC.SuspendLayout();
            this.contextMenuStripZSharp.SuspendLayout();
            this.contextMenuStripCyUsb.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "*.iic";
            // 
            // statusStrip1
            // 
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tssLabelDevice,
            this.toolStripStatusLabel2,
            this.tsslabelStatus,
            this.toolStripProgressBarStatus});
            this.statusStrip1.Name = "statusStrip1";
            // 
            // tssLabelDevice
            // 
            resources.ApplyResources(this.tssLabelDevice, "tssLabelDevice");
            this.tssLabelDevice.Name = "tssLabelDevice";
            // 
            // toolStripStatusLabel2
            // 
            resources.ApplyResources(this.toolStripStatusLabel2, "toolStripStatusLabel2");
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Spring = true;
            // 
            // tsslabelStatus
            // 
            resources.ApplyResources(this.tsslabelStatus, "tsslabelStatus");
            this.tsslabelStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsslabelStatus.Name = "tsslabelStatus";
            // 
            // toolStripProgressBarStatus
            // 
            resources.ApplyResources(this.toolStripProgressBarStatus, "toolStripProgressBarStatus");
            this.toolStripProgressBarStatus.Name = "toolStripProgressBarStatus";
            // 
            // toolStripMain
            // 
            resources.ApplyResources(this.toolStripMain, "toolStripMain");
            this.toolStripMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripMain.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButton1,
            this.tsBtnUpload,
            this.toolStripDropDownButtonTools,
            this.toolStripDropDownButtonHelp});
            this.toolStripMain.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.toolStripMain.Name = "toolStripMain";
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.administratorToolStripMenuItem,
            this.toolStripSeparator5,
            this.exitToolStripMenuItem});
            resources.ApplyResources(this.toolStripDropDownButton1, "toolStripDropDownButton1");
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            // 
            // administratorToolStripMenuItem
            // 
            resources.ApplyResources(this.administratorToolStripMenuItem, "administratorToolStripMenuItem");
            this.administratorToolStripMenuItem.Name = "administratorToolStripMenuItem";
            this.administratorToolStripMenuItem.Click += new System.EventHandler(this.administratorToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // exitToolStripMenuItem
            // 
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // tsBtnUpload
            // 
            this.tsBtnUpload.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.updateFirmwareToolStripMenuItem,
            this.deviceDriversToolStripMenuItem,
            this.toolStripSeparator4,
            this.calibrationToolStripMenuItem1,
            this.licenseToolStripMenuItem,
            this.serialNumberToolStripMenuItem,
            this.configurationToolStripMenuItem,
            this.toolStripSeparator11,
            this.binaryEditorToolStripMenuItem,
            this.loopbackTestToolStripMenuItem});
            resources.ApplyResources(this.tsBtnUpload, "tsBtnUpload");
            this.tsBtnUpload.Name = "tsBtnUpload";
            // 
            // updateFirmwareToolStripMenuItem
            // 
            this.updateFirmwareToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uSBToolStripMenuItem,
            this.fPGAToolStripMenuItem,
            this.dSPToolStripMenuItem,
            this.updateED2FileToolStripMenuItem,
            this.toolStripSeparator3,
            this.updateED2OnlineToolStripMenuItem});
            this.updateFirmwareToolStripMenuItem.Name = "updateFirmwareToolStripMenuItem";
            resources.ApplyResources(this.updateFirmwareToolStripMenuItem, "updateFirmwareToolStripMenuItem");
            this.updateFirmwareToolStripMenuItem.Click += new System.EventHandler(this.updateFirmwareToolStripMenuItem_Click);
            // 
            // uSBToolStripMenuItem
            // 
            this.uSBToolStripMenuItem.Name = "uSBToolStripMenuItem";
            resources.ApplyResources(this.uSBToolStripMenuItem, "uSBToolStripMenuItem");
            this.uSBToolStripMenuItem.Click += new System.EventHandler(this.uSBToolStripMenuItem_Click);
            // 
            // fPGAToolStripMenuItem
            // 
            this.fPGAToolStripMenuItem.Name = "fPGAToolStripMenuItem";
            resources.ApplyResources(this.fPGAToolStripMenuItem, "fPGAToolStripMenuItem");
            this.fPGAToolStripMenuItem.Click += new System.EventHandler(this.fPGAToolStripMenuItem_Click);
            // 
            // dSPToolStripMenuItem
            // 
            this.dSPToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fullEraseToolStripMenuItem,
            this.sectorEraseToolStripMenuItem,
            this.toolStripSeparator2,
            this.eraseProgrammToolStripMenuItem,
            this.toolStripSeparator1,
            this.showMemoryToolStripMenuItem});
            this.dSPToolStripMenuItem.Name = "dSPToolStripMenuItem";
            resources.ApplyResources(this.dSPToolStripMenuItem, "dSPToolStripMenuItem");
            // 
            // fullEraseToolStripMenuItem
            // 
            resources.ApplyResources(this.fullEraseToolStripMenuItem, "fullEraseToolStripMenuItem");
            this.fullEraseToolStripMenuItem.Name = "fullEraseToolStripMenuItem";
            // 
            // sectorEraseToolStripMenuItem
            // 
            resources.ApplyResources(this.sectorEraseToolStripMenuItem, "sectorEraseToolStripMenuItem");
            this.sectorEraseToolStripMenuItem.Name = "sectorEraseToolStripMenuItem";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // eraseProgrammToolStripMenuItem
            // 
            this.eraseProgrammToolStripMenuItem.Name = "eraseProgrammToolStripMenuItem";
            resources.ApplyResources(this.eraseProgrammToolStripMenuItem, "eraseProgrammToolStripMenuItem");
            this.eraseProgrammToolStripMenuItem.Click += new System.EventHandler(this.eraseProgrammToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // showMemoryToolStripMenuItem
            // 
            resources.ApplyResources(this.showMemoryToolStripMenuItem, "showMemoryToolStripMenuItem");
            this.showMemoryToolStripMenuItem.Name = "showMemoryToolStripMenuItem";
            this.showMemoryToolStripMenuItem.Click += new System.EventHandler(this.showMemoryToolStripMenuItem_Click);
            // 
            // updateED2FileToolStripMenuItem
            // 
            this.updateED2FileToolStripMenuItem.Name = "updateED2FileToolStripMenuItem";
            resources.ApplyResources(this.updateED2FileToolStripMenuItem, "updateED2FileToolStripMenuItem");
            this.updateED2FileToolStripMenuItem.Click += new System.EventHandler(this.updateED2FileToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // updateED2OnlineToolStripMenuItem
            // 
            this.updateED2OnlineToolStripMenuItem.Name = "updateED2OnlineToolStripMenuItem";
            resources.ApplyResources(this.updateED2OnlineToolStripMenuItem, "updateED2OnlineToolStripMenuItem");
            // 
            // deviceDriversToolStripMenuItem
            // 
            this.deviceDriversToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.usbDriverToolStripMenuItem,
            this.pICDriverToolStripMenuItem,
            this.toolStripSeparator6,
            this.openFolderToolStripMenuItem,
            this.openFolderInInfToolStripMenuItem,
            this.optionToolStripMenuItem});
            this.deviceDriversToolStripMenuItem.Name = "deviceDriversToolStripMenuItem";
            resources.ApplyResources(this.deviceDriversToolStripMenuItem, "deviceDriversToolStripMenuItem");
            // 
            // usbDriverToolStripMenuItem
            // 
            this.usbDriverToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.installToolStripMenuItem,
            this.uninstallToolStripMenuItem});
            resources.ApplyResources(this.usbDriverToolStripMenuItem, "usbDriverToolStripMenuItem");
            this.usbDriverToolStripMenuItem.Name = "usbDriverToolStripMenuItem";
            // 
            // installToolStripMenuItem
            // 
            this.installToolStripMenuItem.Name = "installToolStripMenuItem";
            resources.ApplyResources(this.installToolStripMenuItem, "installToolStripMenuItem");
            this.installToolStripMenuItem.Click += new System.EventHandler(this.installToolStripMenuItem_Click_1);
            // 
            // uninstallToolStripMenuItem
            // 
            this.uninstallToolStripMenuItem.Name = "uninstallToolStripMenuItem";
            resources.ApplyResources(this.uninstallToolStripMenuItem, "uninstallToolStripMenuItem");
            this.uninstallToolStripMenuItem.Click += new System.EventHandler(this.uninstallToolStripMenuItem_Click_1);
            // 
            // pICDriverToolStripMenuItem
            // 
            this.pICDriverToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pCIIOToolStripMenuItem,
            this.pCICPUToolStripMenuItem});
            resources.ApplyResources(this.pICDriverToolStripMenuItem, "pICDriverToolStripMenuItem");
            this.pICDriverToolStripMenuItem.Name = "pICDriverToolStripMenuItem";
            // 
            // pCIIOToolStripMenuItem
            // 
            this.pCIIOToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pciioinstallToolStripMenuItem,
            this.pciiouninstallToolStripMenuItem});
            this.pCIIOToolStripMenuItem.Name = "pCIIOToolStripMenuItem";
            resources.ApplyResources(this.pCIIOToolStripMenuItem, "pCIIOToolStripMenuItem");
            // 
            // pciioinstallToolStripMenuItem
            // 
            this.pciioinstallToolStripMenuItem.Name = "pciioinstallToolStripMenuItem";
            this.pciioinstallToolStripMenuItem.Click += new System.EventHandler(this.pciioinstallToolStripMenuItem_Click);
            resources.ApplyResources(this.pciioinstallToolStripMenuItem, "pciioinstallToolStripMenuItem");
            // 
            // pciiouninstallToolStripMenuItem
            // 
            this.pciiouninstallToolStripMenuItem.Name = "pciiouninstallToolStripMenuItem";
            this.pciiouninstallToolStripMenuItem.Click += new System.EventHandler(this.pciiouninstallToolStripMenuItem_Click);
            resources.ApplyResources(this.pciiouninstallToolStripMenuItem, "pciiouninstallToolStripMenuItem");
            // 
            // pCICPUToolStripMenuItem
            // 
            this.pCICPUToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.installToolStripMenuItem2,
            this.uninstallToolStripMenuItem2});
            this.pCICPUToolStripMenuItem.Name = "pCICPUToolStripMenuItem";
            resources.ApplyResources(this.pCICPUToolStripMenuItem, "pCICPUToolStripMenuItem");
            // 
            // installToolStripMenuItem2
            // 
            this.installToolStripMenuItem2.Name = "installToolStripMenuItem2";
            resources.ApplyResources(this.installToolStripMenuItem2, "installToolStripMenuItem2");
            // 
            // uninstallToolStripMenuItem2
            // 
            this.uninstallToolStripMenuItem2.Name = "uninstallToolStripMenuItem2";
            resources.ApplyResources(this.uninstallToolStripMenuItem2, "uninstallToolStripMenuItem2");
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // openFolderToolStripMenuItem
            // 
            this.openFolderToolStripMenuItem.Name = "openFolderToolStripMenuItem";
            resources.ApplyResources(this.openFolderToolStripMenuItem, "openFolderToolStripMenuItem");
            this.openFolderToolStripMenuItem.Click += new System.EventHandler(this.openFolderToolStripMenuItem_Click);
            // 
            // openFolderInInfToolStripMenuItem
            // 
            this.openFolderInInfToolStripMenuItem.Name = "openFolderInInfToolStripMenuItem";
            resources.ApplyResources(this.openFolderInInfToolStripMenuItem, "openFolderInInfToolStripMenuItem");
            this.openFolderInInfToolStripMenuItem.Click += new System.EventHandler(this.openFolderInInfToolStripMenuItem_Click);
            // 
            // optionToolStripMenuItem
            // 
            resources.ApplyResources(this.optionToolStripMenuItem, "optionToolStripMenuItem");
            this.optionToolStripMenuItem.Name = "optionToolStripMenuItem";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // calibrationToolStripMenuItem1
            // 
            resources.ApplyResources(this.calibrationToolStripMenuItem1, "calibrationToolStripMenuItem1");
            this.calibrationToolStripMenuItem1.Name = "calibrationToolStripMenuItem1";
            this.calibrationToolStripMenuItem1.Click += new System.EventHandler(this.calibrationToolStripMenuItem_Click);
            // 
            // licenseToolStripMenuItem
            // 
            resources.ApplyResources(this.licenseToolStripMenuItem, "licenseToolStripMenuItem");
            this.licenseToolStripMenuItem.Name = "licenseToolStripMenuItem";
            // 
            // serialNumberToolStripMenuItem
            // 
            resources.ApplyResources(this.serialNumberToolStripMenuItem, "serialNumberToolStripMenuItem");
            this.serialNumberToolStripMenuItem.Name = "serialNumberToolStripMenuItem";
            this.serialNumberToolStripMenuItem.Click += new System.EventHandler(this.serialNumberToolStripMenuItem_Click);
            // 
            // configurationToolStripMenuItem
            // 
            resources.ApplyResources(this.configurationToolStripMenuItem, "configurationToolStripMenuItem");
            this.configurationToolStripMenuItem.Name = "configurationToolStripMenuItem";
            this.configurationToolStripMenuItem.Click += new System.EventHandler(this.configurationToolStripMenuItem_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            resources.ApplyResources(this.toolStripSeparator11, "toolStripSeparator11");
            // 
            // binaryEditorToolStripMenuItem
            // 
            this.binaryEditorToolStripMenuItem.Name = "binaryEditorToolStripMenuItem";
            resources.ApplyResources(this.binaryEditorToolStripMenuItem, "binaryEditorToolStripMenuItem");
            this.binaryEditorToolStripMenuItem.Click += new System.EventHandler(this.binaryEditorToolStripMenuItem_Click);
            // 
            // loopbackTestToolStripMenuItem
            // 
            this.loopbackTestToolStripMenuItem.Name = "loopbackTestToolStripMenuItem";
            resources.ApplyResources(this.loopbackTestToolStripMenuItem, "loopbackTestToolStripMenuItem");
            this.loopbackTestToolStripMenuItem.Click += new System.EventHandler(this.loopbackTestToolStripMenuItem_Click);
            // 
            // toolStripDropDownButtonTools
            // 
            this.toolStripDropDownButtonTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionToolStripMenuItem1});
            resources.ApplyResources(this.toolStripDropDownButtonTools, "toolStripDropDownButtonTools");
            this.toolStripDropDownButtonTools.Name = "toolStripDropDownButtonTools";
            // 
            // optionToolStripMenuItem1
            // 
            resources.ApplyResources(this.optionToolStripMenuItem1, "optionToolStripMenuItem1");
            this.optionToolStripMenuItem1.Name = "optionToolStripMenuItem1";
            this.optionToolStripMenuItem1.Click += new System.EventHandler(this.optionToolStripMenuItem1_Click);
            // 
            // toolStripDropDownButtonHelp
            // 
            this.toolStripDropDownButtonHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.productUpToolStripMenuItem,
            this.toolStripSeparator9,
            this.obritraLabDeviceCentreInformationToolStripMenuItem});
            resources.ApplyResources(this.toolStripDropDownButtonHelp, "toolStripDropDownButtonHelp");
            this.toolStripDropDownButtonHelp.Name = "toolStripDropDownButtonHelp";
            // 
            // productUpToolStripMenuItem
            // 
            this.productUpToolStripMenuItem.Name = "productUpToolStripMenuItem";
            resources.ApplyResources(this.productUpToolStripMenuItem, "productUpToolStripMenuItem");
            this.productUpToolStripMenuItem.Click += new System.EventHandler(this.productUpToolStripMenuItem_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // obritraLabDeviceCentreInformationToolStripMenuItem
            // 
            this.obritraLabDeviceCentreInformationToolStripMenuItem.Name = "obritraLabDeviceCentreInformationToolStripMenuItem";
            resources.ApplyResources(this.obritraLabDeviceCentreInformationToolStripMenuItem, "obritraLabDeviceCentreInformationToolStripMenuItem");
            this.obritraLabDeviceCentreInformationToolStripMenuItem.Click += new System.EventHandler(this.obritraLabDeviceCentreInformationToolStripMenuItem_Click);
            // 
            // timerFpgaErase
            // 
            this.timerFpgaErase.Interval = 500;
            this.timerFpgaErase.Tick += new System.EventHandler(this.timerFpgaErase_Tick);
            // 
            // timerFpgaProgram
            // 
            this.timerFpgaProgram.Interval = 10;
            this.timerFpgaProgram.Tick += new System.EventHandler(this.timerFpgaProgram_Tick);
            // 
            // timerDspErase
            // 
            this.timerDspErase.Tick += new System.EventHandler(this.timerDspErase_Tick);
            // 
            // timerDspProgram
            // 
            this.timerDspProgram.Interval = 50;
            this.timerDspProgram.Tick += new System.EventHandler(this.timerDspProgram_Tick);
            // 
            // treeViewDevList
            // 
            this.treeViewDevList.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.treeViewDevList, "treeViewDevList");
            this.treeViewDevList.ImageList = this.imageListDevList;
            this.treeViewDevList.ItemHeight = 28;
            this.treeViewDevList.Name = "treeViewDevList";
            this.treeViewDevList.Nodes.Add("tvRoot", "Device Centre", 0, 0);
            this.treeViewDevList.Nodes["tvRoot"].Nodes.Add("tvDevsIM", "Impedance Meters");
            this.treeViewDevList.Nodes["tvRoot"].Nodes.Add("tvDevsPot", "Potentiostats");
            this.treeViewDevList.Nodes["tvRoot"].Nodes.Add("tvDevsFCM", "Fuel Cell Monitors");
            this.treeViewDevList.Nodes["tvRoot"].Nodes.Add("tvDevsOthers", "Others");
            this.treeViewDevList.Nodes["tvRoot"].Nodes.Add("tvDevsUndefine", "Undefined Devices");
            this.treeViewDevList.Nodes["tvRoot"].Nodes.Add("tvDevsOld", "Old Devices");
            this.treeViewDevList.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewDevList_NodeMouseDoubleClick);
            this.treeViewDevList.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeViewDevList_AfterCheck);
            this.treeViewDevList.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewDevList_AfterSelect);
            this.treeViewDevList.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeViewDevList_NodeMouseClick);
            // 
            // imageListDevList
            // 
            for (int i = 0; i < 24; i++) this.imageListDevList.Images.Add(new System.Drawing.Bitmap(16, 16)); // blank placeholders for the list's art
            this.imageListDevList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListDevList.Images.SetKeyName(0, "mycomputer.png");
            this.imageListDevList.Images.SetKeyName(1, "Z#(22).ico");
            this.imageListDevList.Images.SetKeyName(2, "WFTS.ico");
            this.imageListDevList.Images.SetKeyName(3, "Eternal Blue doc.png");
            this.imageListDevList.Images.SetKeyName(4, "error.png");
            this.imageListDevList.Images.SetKeyName(5, "another case for the files.png");
            this.imageListDevList.Images.SetKeyName(6, "Calibration.ico");
            this.imageListDevList.Images.SetKeyName(7, "blockdevice.png");
            this.imageListDevList.Images.SetKeyName(8, "systemtray.png");
            this.imageListDevList.Images.SetKeyName(9, "network.png");
            this.imageListDevList.Images.SetKeyName(10, "usb.png");
            this.imageListDevList.Images.SetKeyName(11, "Modem.png");
            this.imageListDevList.Images.SetKeyName(12, "5.ico");
            this.imageListDevList.Images.SetKeyName(13, "CY.ico");
            this.imageListDevList.Images.SetKeyName(14, "AVX_ICONS ARTWORK DISK.png");
            this.imageListDevList.Images.SetKeyName(15, "AVX_ICONS HD.png");
            this.imageListDevList.Images.SetKeyName(16, "AVX_ICONS FIREWIRE DISK.png");
            this.imageListDevList.Images.SetKeyName(17, "AVX_ICONS NETWORKED DISK.png");
            this.imageListDevList.Images.SetKeyName(18, "Warning.png");
            this.imageListDevList.Images.SetKeyName(19, "MIXTHEPIX III ICON_.png");
            this.imageListDevList.Images.SetKeyName(20, "kcmdevice.png");
            this.imageListDevList.Images.SetKeyName(21, "alumiGlax_hd_tangerine12321312.png");
            this.imageListDevList.Images.SetKeyName(22, "AMBER.png");
            this.imageListDevList.Images.SetKeyName(23, "He scores!.ico");
            // 
            // contextMenuStripWC
            // 
            resources.ApplyResources(this.contextMenuStripWC, "contextMenuStripWC");
            this.contextMenuStripWC.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStripWC.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.calibrationToolStripMenuItem});
            this.contextMenuStripWC.Name = "contextMenuStripWC";
            // 
            // calibrationToolStripMenuItem
            // 
            resources.ApplyResources(this.calibrationToolStripMenuItem, "calibrationToolStripMenuItem");
            this.calibrationToolStripMenuItem.Name = "calibrationToolStripMenuItem";
            this.calibrationToolStripMenuItem.Click += new System.EventHandler(this.calibrationToolStripMenuItem_Click);
            // 
            // contextMenuStripED2
            // 
            resources.ApplyResources(this.contextMenuStripED2, "contextMenuStripED2");
            this.contextMenuStripED2.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStripED2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.runEDManagerToolStripMenuItem,
            this.toolStripSeparator7,
            this.updateFirmwareToolStripMenuItem1,
            this.configurationToolStripMenuItem1,
            this.inspectionToolStripMenuItem,
            this.calibrationToolStripMenuItem2,
            this.toolStripSeparator12,
            this.deviceInformationToolStripMenuItem});
            this.contextMenuStripED2.Name = "contextMenuStripED2";
            // 
            // runEDManagerToolStripMenuItem
            // 
            this.runEDManagerToolStripMenuItem.Name = "runEDManagerToolStripMenuItem";
            resources.ApplyResources(this.runEDManagerToolStripMenuItem, "runEDManagerToolStripMenuItem");
            this.runEDManagerToolStripMenuItem.Click += new System.EventHandler(this.runEDManagerToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // updateFirmwareToolStripMenuItem1
            // 
            this.updateFirmwareToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fromFileToolStripMenuItem,
            this.onLineToolStripMenuItem,
            this.toolStripSeparator8});
            this.updateFirmwareToolStripMenuItem1.Name = "updateFirmwareToolStripMenuItem1";
            resources.ApplyResources(this.updateFirmwareToolStripMenuItem1, "updateFirmwareToolStripMenuItem1");
            // 
            // fromFileToolStripMenuItem
            // 
            this.fromFileToolStripMenuItem.Name = "fromFileToolStripMenuItem";
            resources.ApplyResources(this.fromFileToolStripMenuItem, "fromFileToolStripMenuItem");
            this.fromFileToolStripMenuItem.Click += new System.EventHandler(this.updateED2FileToolStripMenuItem_Click);
            // 
            // onLineToolStripMenuItem
            // 
            resources.ApplyResources(this.onLineToolStripMenuItem, "onLineToolStripMenuItem");
            this.onLineToolStripMenuItem.Name = "onLineToolStripMenuItem";
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // configurationToolStripMenuItem1
            // 
            resources.ApplyResources(this.configurationToolStripMenuItem1, "configurationToolStripMenuItem1");
            this.configurationToolStripMenuItem1.Name = "configurationToolStripMenuItem1";
            this.configurationToolStripMenuItem1.Click += new System.EventHandler(this.configurationToolStripMenuItem_Click);
            // 
            // inspectionToolStripMenuItem
            // 
            this.inspectionToolStripMenuItem.Name = "inspectionToolStripMenuItem";
            resources.ApplyResources(this.inspectionToolStripMenuItem, "inspectionToolStripMenuItem");
            this.inspectionToolStripMenuItem.Click += new System.EventHandler(this.inspectionToolStripMenuItem_Click);
            // 
            // calibrationToolStripMenuItem2
            // 
            this.calibrationToolStripMenuItem2.Name = "calibrationToolStripMenuItem2";
            resources.ApplyResources(this.calibrationToolStripMenuItem2, "calibrationToolStripMenuItem2");
            this.calibrationToolStripMenuItem2.Click += new System.EventHandler(this.calibrationToolStripMenuItem_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
            // 
            // deviceInformationToolStripMenuItem
            // 
            this.deviceInformationToolStripMenuItem.Name = "deviceInformationToolStripMenuItem";
            resources.ApplyResources(this.deviceInformationToolStripMenuItem, "deviceInformationToolStripMenuItem");
            // 
            // trayicon
            // 
            this.trayicon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Warning;
            resources.ApplyResources(this.trayicon, "trayicon");
            this.trayicon.ContextMenuStrip = this.contextMenuStripDC;
            this.trayicon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.trayicon_MouseDoubleClick);
            // 
            // contextMenuStripDC
            // 
            resources.ApplyResources(this.contextMenuStripDC, "contextMenuStripDC");
            this.contextMenuStripDC.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStripDC.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem1});
            this.contextMenuStripDC.Name = "contextMenuStripDC";
            // 
            // exitToolStripMenuItem1
            // 
            resources.ApplyResources(this.exitToolStripMenuItem1, "exitToolStripMenuItem1");
            this.exitToolStripMenuItem1.Name = "exitToolStripMenuItem1";
            this.exitToolStripMenuItem1.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // timerInit
            // 
            this.timerInit.Interval = 2000;
            this.timerInit.Tick += new System.EventHandler(this.timerInit_Tick);
            // 
            // contextMenuStripZSharp
            // 
            resources.ApplyResources(this.contextMenuStripZSharp, "contextMenuStripZSharp");
            this.contextMenuStripZSharp.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStripZSharp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.runZ100NavigatorToolStripMenuItem,
            this.toolStripSeparator10,
            this.updateFirmwareToolStripMenuItem2,
            this.serialNumberToolStripMenuItem1,
            this.configurationToolStripMenuItem2,
            this.toolStripSeparator13,
            this.resetDeviceToolStripMenuItem});
            this.contextMenuStripZSharp.Name = "contextMenuStripZSharp";
            // 
            // runZ100NavigatorToolStripMenuItem
            // 
            this.runZ100NavigatorToolStripMenuItem.Name = "runZ100NavigatorToolStripMenuItem";
            resources.ApplyResources(this.runZ100NavigatorToolStripMenuItem, "runZ100NavigatorToolStripMenuItem");
            this.runZ100NavigatorToolStripMenuItem.Click += new System.EventHandler(this.runZ100NavigatorToolStripMenuItem_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            // 
            // updateFirmwareToolStripMenuItem2
            // 
            this.updateFirmwareToolStripMenuItem2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uSBToolStripMenuItem1,
            this.fPGAToolStripMenuItem1});
            resources.ApplyResources(this.updateFirmwareToolStripMenuItem2, "updateFirmwareToolStripMenuItem2");
            this.updateFirmwareToolStripMenuItem2.Name = "updateFirmwareToolStripMenuItem2";
            // 
            // uSBToolStripMenuItem1
            // 
            this.uSBToolStripMenuItem1.Name = "uSBToolStripMenuItem1";
            resources.ApplyResources(this.uSBToolStripMenuItem1, "uSBToolStripMenuItem1");
            this.uSBToolStripMenuItem1.Click += new System.EventHandler(this.uSBToolStripMenuItem_Click);
            // 
            // fPGAToolStripMenuItem1
            // 
            this.fPGAToolStripMenuItem1.Name = "fPGAToolStripMenuItem1";
            resources.ApplyResources(this.fPGAToolStripMenuItem1, "fPGAToolStripMenuItem1");
            this.fPGAToolStripMenuItem1.Click += new System.EventHandler(this.fPGAToolStripMenuItem_Click);
            // 
            // serialNumberToolStripMenuItem1
            // 
            resources.ApplyResources(this.serialNumberToolStripMenuItem1, "serialNumberToolStripMenuItem1");
            this.serialNumberToolStripMenuItem1.Name = "serialNumberToolStripMenuItem1";
            this.serialNumberToolStripMenuItem1.Click += new System.EventHandler(this.serialNumberToolStripMenuItem_Click);
            // 
            // configurationToolStripMenuItem2
            // 
            resources.ApplyResources(this.configurationToolStripMenuItem2, "configurationToolStripMenuItem2");
            this.configurationToolStripMenuItem2.Name = "configurationToolStripMenuItem2";
            this.configurationToolStripMenuItem2.Click += new System.EventHandler(this.configurationToolStripMenuItem_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            resources.ApplyResources(this.toolStripSeparator13, "toolStripSeparator13");
            // 
            // resetDeviceToolStripMenuItem
            // 
            this.resetDeviceToolStripMenuItem.Name = "resetDeviceToolStripMenuItem";
            resources.ApplyResources(this.resetDeviceToolStripMenuItem, "resetDeviceToolStripMenuItem");
            this.resetDeviceToolStripMenuItem.Click += new System.EventHandler(this.resetDeviceToolStripMenuItem_Click);
            // 
            // timerED
            // 
            this.timerED.Interval = 500;
            this.timerED.Tick += new System.EventHandler(this.timerED_Tick);
            // 
            // backgroundWorkerUpdateUsbFirm
            // 
            this.backgroundWorkerUpdateUsbFirm.WorkerReportsProgress = true;
            this.backgroundWorkerUpdateUsbFirm.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerUpdateUsbFirm_DoWork);
            this.backgroundWorkerUpdateUsbFirm.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerUpdateUsbFirm_RunWorkerCompleted);
            this.backgroundWorkerUpdateUsbFirm.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerUpdateUsbFirm_ProgressChanged);
            // 
            // backgroundWorkerUpdateFPGAFirm
            // 
            this.backgroundWorkerUpdateFPGAFirm.WorkerReportsProgress = true;
            this.backgroundWorkerUpdateFPGAFirm.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerUpdateFPGAFirm_DoWork);
            this.backgroundWorkerUpdateFPGAFirm.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerUpdateFPGAFirm_RunWorkerCompleted);
            this.backgroundWorkerUpdateFPGAFirm.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerUpdateFPGAFirm_ProgressChanged);
            // 
            // contextMenuStripCyUsb
            // 
            resources.ApplyResources(this.contextMenuStripCyUsb, "contextMenuStripCyUsb");
            this.contextMenuStripCyUsb.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenuStripCyUsb.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.updateFirmwareToolStripMenuItem3});
            this.contextMenuStripCyUsb.Name = "contextMenuStripCyUsb";
            // 
            // updateFirmwareToolStripMenuItem3
            // 
            this.updateFirmwareToolStripMenuItem3.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uSBToolStripMenuItem2});
            resources.ApplyResources(this.updateFirmwareToolStripMenuItem3, "updateFirmwareToolStripMenuItem3");
            this.updateFirmwareToolStripMenuItem3.Name = "updateFirmwareToolStripMenuItem3";
            // 
            // uSBToolStripMenuItem2
            // 
            this.uSBToolStripMenuItem2.Name = "uSBToolStripMenuItem2";
            resources.ApplyResources(this.uSBToolStripMenuItem2, "uSBToolStripMenuItem2");
            this.uSBToolStripMenuItem2.Click += new System.EventHandler(this.uSBToolStripMenuItem_Click);
            // 
            // backgroundWorkerEdustat
            // 
            this.backgroundWorkerEdustat.WorkerReportsProgress = true;
            this.backgroundWorkerEdustat.WorkerSupportsCancellation = true;
            this.backgroundWorkerEdustat.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerEdustat_DoWork);
            this.backgroundWorkerEdustat.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerEdustat_RunWorkerCompleted);
            this.backgroundWorkerEdustat.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerEdustat_ProgressChanged);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeViewDevList);
            this.Controls.Add(this.toolStripMain);
            this.Controls.Add(this.statusStrip1);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Name = "MyCyUSB";
            this.Load += new System.EventHandler(this.MyCyUSB_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MyCyUSB_FormClosing);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.contextMenuStripWC.ResumeLayout(false);
            this.contextMenuStripED2.ResumeLayout(false);
            this.contextMenuStripDC.ResumeLayout(false);
            this.contextMenuStripZSharp.ResumeLayout(false);
            this.contextMenuStripCyUsb.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
