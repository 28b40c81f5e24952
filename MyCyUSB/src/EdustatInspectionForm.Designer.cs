namespace MyCyUSB
{
    partial class EdustatInspectionForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EdustatInspectionForm));
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("USB Loopback Test", 1, 1);
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("EEPROM Test", 1, 1);
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("List", new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2});
            this.toolStripInspection = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonStart = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.treeViewInspection = new System.Windows.Forms.TreeView();
            this.imageListInspection = new System.Windows.Forms.ImageList(this.components);
            this.backgroundWorkerInspection = new System.ComponentModel.BackgroundWorker();
            this.progressBarUsbTest = new System.Windows.Forms.ProgressBar();
            this.progressBarEepTest = new System.Windows.Forms.ProgressBar();
            this.toolStripInspection.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripInspection
            // 
            this.toolStripInspection.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStripInspection.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonStart,
            this.toolStripButton1,
            this.toolStripButton2,
            this.toolStripButton3});
            this.toolStripInspection.Location = new System.Drawing.Point(0, 0);
            this.toolStripInspection.Name = "toolStripInspection";
            this.toolStripInspection.Size = new System.Drawing.Size(437, 31);
            this.toolStripInspection.TabIndex = 0;
            this.toolStripInspection.Text = "toolStrip1";
            // 
            // toolStripButtonStart
            // 
            this.toolStripButtonStart.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonStart.Image")));
            this.toolStripButtonStart.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonStart.Name = "toolStripButtonStart";
            this.toolStripButtonStart.Size = new System.Drawing.Size(59, 28);
            this.toolStripButtonStart.Text = "Start";
            this.toolStripButtonStart.Click += new System.EventHandler(this.toolStripButtonStart_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(28, 28);
            this.toolStripButton1.Text = "toolStripButton1";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton2.Image")));
            this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Size = new System.Drawing.Size(28, 28);
            this.toolStripButton2.Text = "toolStripButton2";
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton3.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton3.Image")));
            this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new System.Drawing.Size(28, 28);
            this.toolStripButton3.Text = "toolStripButton3";
            this.toolStripButton3.Click += new System.EventHandler(this.toolStripButton3_Click);
            // 
            // treeViewInspection
            // 
            this.treeViewInspection.CheckBoxes = true;
            this.treeViewInspection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewInspection.ImageIndex = 0;
            this.treeViewInspection.ImageList = this.imageListInspection;
            this.treeViewInspection.ItemHeight = 24;
            this.treeViewInspection.Location = new System.Drawing.Point(0, 31);
            this.treeViewInspection.Name = "treeViewInspection";
            treeNode1.Checked = true;
            treeNode1.ImageIndex = 1;
            treeNode1.Name = "USBLBTest";
            treeNode1.SelectedImageIndex = 1;
            treeNode1.Text = "USB Loopback Test";
            treeNode2.Checked = true;
            treeNode2.ImageIndex = 1;
            treeNode2.Name = "EEPRomTest";
            treeNode2.SelectedImageIndex = 1;
            treeNode2.Text = "EEPROM Test";
            treeNode3.Checked = true;
            treeNode3.Name = "InspectionList";
            treeNode3.Text = "List";
            this.treeViewInspection.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode3});
            this.treeViewInspection.SelectedImageIndex = 0;
            this.treeViewInspection.Size = new System.Drawing.Size(437, 399);
            this.treeViewInspection.TabIndex = 1;
            // 
            // imageListInspection
            // 
            for (int i = 0; i < 4; i++) this.imageListInspection.Images.Add(new System.Drawing.Bitmap(16, 16)); // blank placeholders for the list's art
            this.imageListInspection.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListInspection.Images.SetKeyName(0, "Control_Panel.png");
            this.imageListInspection.Images.SetKeyName(1, "ItemG.png");
            this.imageListInspection.Images.SetKeyName(2, "ItemB.png");
            this.imageListInspection.Images.SetKeyName(3, "ItemR.png");
            // 
            // backgroundWorkerInspection
            // 
            this.backgroundWorkerInspection.WorkerReportsProgress = true;
            this.backgroundWorkerInspection.WorkerSupportsCancellation = true;
            this.backgroundWorkerInspection.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerInspection_DoWork);
            this.backgroundWorkerInspection.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerInspection_RunWorkerCompleted);
            this.backgroundWorkerInspection.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerInspection_ProgressChanged);
            // 
            // progressBarUsbTest
            // 
            this.progressBarUsbTest.Location = new System.Drawing.Point(319, 62);
            this.progressBarUsbTest.Name = "progressBarUsbTest";
            this.progressBarUsbTest.Size = new System.Drawing.Size(100, 14);
            this.progressBarUsbTest.TabIndex = 2;
            this.progressBarUsbTest.Visible = false;
            // 
            // progressBarEepTest
            // 
            this.progressBarEepTest.Location = new System.Drawing.Point(319, 85);
            this.progressBarEepTest.Name = "progressBarEepTest";
            this.progressBarEepTest.Size = new System.Drawing.Size(100, 14);
            this.progressBarEepTest.TabIndex = 2;
            this.progressBarEepTest.Visible = false;
            // 
            // EdustatInspectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(437, 430);
            this.Controls.Add(this.progressBarEepTest);
            this.Controls.Add(this.progressBarUsbTest);
            this.Controls.Add(this.treeViewInspection);
            this.Controls.Add(this.toolStripInspection);
            this.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.Name = "EdustatInspectionForm";
            this.Text = "Inspection";
            this.Load += new System.EventHandler(this.EdustatInspectionForm_Load);
            this.toolStripInspection.ResumeLayout(false);
            this.toolStripInspection.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip toolStripInspection;
        private System.Windows.Forms.ToolStripButton toolStripButtonStart;
        private System.Windows.Forms.TreeView treeViewInspection;
        private System.Windows.Forms.ImageList imageListInspection;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.ComponentModel.BackgroundWorker backgroundWorkerInspection;
        private System.Windows.Forms.ProgressBar progressBarUsbTest;
        private System.Windows.Forms.ProgressBar progressBarEepTest;
    }
}
