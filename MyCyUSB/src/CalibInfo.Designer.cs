namespace MyCyUSB
{
	partial class CalibInfo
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

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalibInfo));
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
			this.toolStripTextBoxCurrCh = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
			this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
			this.toolStripTextBoxInAvgCnt = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
			this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
			this.toolStripTextBoxChCnt = new System.Windows.Forms.ToolStripTextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.toolStrip2 = new System.Windows.Forms.ToolStrip();
			this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripSplitButton();
			this.pasteRangeToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripButton();
			this.toolStripLabel4 = new System.Windows.Forms.ToolStripLabel();
			this.toolStripTextBoxIRangeCount = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripLabel5 = new System.Windows.Forms.ToolStripLabel();
			this.toolStripTextBoxVRangeCount = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripDropDownButton2 = new System.Windows.Forms.ToolStripDropDownButton();
			this.voltageInToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.temperatureToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStrip3 = new System.Windows.Forms.ToolStrip();
			this.toolStripLabel6 = new System.Windows.Forms.ToolStripLabel();
			this.toolStripTextBoxMemo = new System.Windows.Forms.ToolStripTextBox();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.toolStrip1.SuspendLayout();
			this.toolStrip2.SuspendLayout();
			this.toolStrip3.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			this.toolStrip1.AutoSize = false;
			this.toolStrip1.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripLabel1,
			this.toolStripTextBoxCurrCh,
			this.toolStripButton1,
			this.toolStripButton2,
			this.toolStripTextBoxInAvgCnt,
			this.toolStripLabel3,
			this.toolStripDropDownButton1,
			this.toolStripLabel2,
			this.toolStripTextBoxChCnt});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(481, 38);
			this.toolStrip1.TabIndex = 0;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// toolStripLabel1
			// 
			this.toolStripLabel1.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolStripLabel1.Name = "toolStripLabel1";
			this.toolStripLabel1.Size = new System.Drawing.Size(29, 35);
			this.toolStripLabel1.Text = "Ch. :";
			// 
			// toolStripTextBoxCurrCh
			// 
			this.toolStripTextBoxCurrCh.AutoSize = false;
			this.toolStripTextBoxCurrCh.Enabled = false;
			this.toolStripTextBoxCurrCh.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolStripTextBoxCurrCh.Name = "toolStripTextBoxCurrCh";
			this.toolStripTextBoxCurrCh.Size = new System.Drawing.Size(30, 25);
			this.toolStripTextBoxCurrCh.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// toolStripButton1
			// 
			this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton1.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
			this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton1.Name = "toolStripButton1";
			this.toolStripButton1.Size = new System.Drawing.Size(28, 35);
			this.toolStripButton1.Text = "toolStripButton1";
			this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
			// 
			// toolStripButton2
			// 
			this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton2.Image")));
			this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButton2.Name = "toolStripButton2";
			this.toolStripButton2.Size = new System.Drawing.Size(28, 35);
			this.toolStripButton2.Text = "toolStripButton2";
			this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click);
			// 
			// toolStripTextBoxInAvgCnt
			// 
			this.toolStripTextBoxInAvgCnt.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripTextBoxInAvgCnt.AutoSize = false;
			this.toolStripTextBoxInAvgCnt.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolStripTextBoxInAvgCnt.Name = "toolStripTextBoxInAvgCnt";
			this.toolStripTextBoxInAvgCnt.Size = new System.Drawing.Size(35, 22);
			this.toolStripTextBoxInAvgCnt.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// toolStripLabel3
			// 
			this.toolStripLabel3.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripLabel3.Name = "toolStripLabel3";
			this.toolStripLabel3.Size = new System.Drawing.Size(48, 35);
			this.toolStripLabel3.Text = "In Avg. :";
			// 
			// toolStripDropDownButton1
			// 
			this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
			this.toolStripDropDownButton1.Size = new System.Drawing.Size(6, 38);
			// 
			// toolStripLabel2
			// 
			this.toolStripLabel2.Name = "toolStripLabel2";
			this.toolStripLabel2.Size = new System.Drawing.Size(63, 35);
			this.toolStripLabel2.Text = "Ch. Count :";
			// 
			// toolStripTextBoxChCnt
			// 
			this.toolStripTextBoxChCnt.AutoSize = false;
			this.toolStripTextBoxChCnt.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolStripTextBoxChCnt.Name = "toolStripTextBoxChCnt";
			this.toolStripTextBoxChCnt.Size = new System.Drawing.Size(30, 22);
			this.toolStripTextBoxChCnt.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.toolStripTextBoxChCnt.Leave += new System.EventHandler(this.toolStripTextBoxChCnt_Leave);
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(316, 333);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 26);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(397, 333);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 26);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// toolStrip2
			// 
			this.toolStrip2.AutoSize = false;
			this.toolStrip2.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip2.ImageScalingSize = new System.Drawing.Size(24, 24);
			this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.pasteToolStripMenuItem,
			this.copyToolStripMenuItem,
			this.toolStripLabel4,
			this.toolStripTextBoxIRangeCount,
			this.toolStripLabel5,
			this.toolStripTextBoxVRangeCount,
			this.toolStripDropDownButton2});
			this.toolStrip2.Location = new System.Drawing.Point(0, 38);
			this.toolStrip2.Name = "toolStrip2";
			this.toolStrip2.Size = new System.Drawing.Size(481, 38);
			this.toolStrip2.TabIndex = 3;
			this.toolStrip2.Text = "toolStrip2";
			// 
			// pasteToolStripMenuItem
			// 
			this.pasteToolStripMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.pasteToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.pasteRangeToolStripMenuItem1});
			this.pasteToolStripMenuItem.Enabled = false;
			this.pasteToolStripMenuItem.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.pasteToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("pasteToolStripMenuItem.Image")));
			this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
			this.pasteToolStripMenuItem.Size = new System.Drawing.Size(77, 35);
			this.pasteToolStripMenuItem.Text = "Paste";
			this.pasteToolStripMenuItem.ButtonClick += new System.EventHandler(this.pasteToolStripMenuItem_ButtonClick);
			// 
			// pasteRangeToolStripMenuItem1
			// 
			this.pasteRangeToolStripMenuItem1.Name = "pasteRangeToolStripMenuItem1";
			this.pasteRangeToolStripMenuItem1.Size = new System.Drawing.Size(147, 22);
			this.pasteRangeToolStripMenuItem1.Text = "Paste Range..";
			this.pasteRangeToolStripMenuItem1.Click += new System.EventHandler(this.pasteRangeToolStripMenuItem1_Click);
			// 
			// copyToolStripMenuItem
			// 
			this.copyToolStripMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.copyToolStripMenuItem.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.copyToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("copyToolStripMenuItem.Image")));
			this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
			this.copyToolStripMenuItem.Size = new System.Drawing.Size(60, 35);
			this.copyToolStripMenuItem.Text = "Copy";
			this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
			// 
			// toolStripLabel4
			// 
			this.toolStripLabel4.Name = "toolStripLabel4";
			this.toolStripLabel4.Size = new System.Drawing.Size(54, 35);
			this.toolStripLabel4.Text = "I Range :";
			// 
			// toolStripTextBoxIRangeCount
			// 
			this.toolStripTextBoxIRangeCount.AutoSize = false;
			this.toolStripTextBoxIRangeCount.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolStripTextBoxIRangeCount.Name = "toolStripTextBoxIRangeCount";
			this.toolStripTextBoxIRangeCount.Size = new System.Drawing.Size(30, 22);
			this.toolStripTextBoxIRangeCount.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.toolStripTextBoxIRangeCount.Leave += new System.EventHandler(this.toolStripTextBoxIRangeCount_Leave);
			// 
			// toolStripLabel5
			// 
			this.toolStripLabel5.Name = "toolStripLabel5";
			this.toolStripLabel5.Size = new System.Drawing.Size(57, 35);
			this.toolStripLabel5.Text = "V Range :";
			// 
			// toolStripTextBoxVRangeCount
			// 
			this.toolStripTextBoxVRangeCount.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolStripTextBoxVRangeCount.Name = "toolStripTextBoxVRangeCount";
			this.toolStripTextBoxVRangeCount.ReadOnly = true;
			this.toolStripTextBoxVRangeCount.Size = new System.Drawing.Size(30, 38);
			this.toolStripTextBoxVRangeCount.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// toolStripDropDownButton2
			// 
			this.toolStripDropDownButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripDropDownButton2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.voltageInToolStripMenuItem,
			this.temperatureToolStripMenuItem});
			this.toolStripDropDownButton2.Image = ((System.Drawing.Image)(resources.GetObject("toolStripDropDownButton2.Image")));
			this.toolStripDropDownButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripDropDownButton2.Name = "toolStripDropDownButton2";
			this.toolStripDropDownButton2.Size = new System.Drawing.Size(79, 35);
			this.toolStripDropDownButton2.Text = "Auxiliaries";
			// 
			// voltageInToolStripMenuItem
			// 
			this.voltageInToolStripMenuItem.Name = "voltageInToolStripMenuItem";
			this.voltageInToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
			this.voltageInToolStripMenuItem.Text = "Voltage In";
			this.voltageInToolStripMenuItem.Click += new System.EventHandler(this.voltageInToolStripMenuItem_Click);
			// 
			// temperatureToolStripMenuItem
			// 
			this.temperatureToolStripMenuItem.Name = "temperatureToolStripMenuItem";
			this.temperatureToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
			this.temperatureToolStripMenuItem.Text = "Temperature";
			this.temperatureToolStripMenuItem.Click += new System.EventHandler(this.temperatureToolStripMenuItem_Click);
			// 
			// toolStrip3
			// 
			this.toolStrip3.AutoSize = false;
			this.toolStrip3.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolStrip3.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip3.ImageScalingSize = new System.Drawing.Size(24, 24);
			this.toolStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripLabel6,
			this.toolStripTextBoxMemo});
			this.toolStrip3.Location = new System.Drawing.Point(0, 76);
			this.toolStrip3.Name = "toolStrip3";
			this.toolStrip3.Size = new System.Drawing.Size(481, 38);
			this.toolStrip3.TabIndex = 5;
			this.toolStrip3.Text = "Memo :";
			// 
			// toolStripLabel6
			// 
			this.toolStripLabel6.Name = "toolStripLabel6";
			this.toolStripLabel6.Size = new System.Drawing.Size(47, 35);
			this.toolStripLabel6.Text = "Memo :";
			// 
			// toolStripTextBoxMemo
			// 
			this.toolStripTextBoxMemo.AutoSize = false;
			this.toolStripTextBoxMemo.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolStripTextBoxMemo.Name = "toolStripTextBoxMemo";
			this.toolStripTextBoxMemo.Size = new System.Drawing.Size(380, 22);
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl.Location = new System.Drawing.Point(0, 114);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(481, 213);
			this.tabControl.TabIndex = 6;
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// CalibInfo
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(481, 367);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.toolStrip3);
			this.Controls.Add(this.toolStrip2);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.toolStrip1);
			this.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "CalibInfo";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "New";
			this.Load += new System.EventHandler(this.CalibInfo_Load);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.toolStrip2.ResumeLayout(false);
			this.toolStrip2.PerformLayout();
			this.toolStrip3.ResumeLayout(false);
			this.toolStrip3.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripLabel toolStripLabel1;
		private System.Windows.Forms.ToolStripTextBox toolStripTextBoxCurrCh;
		private System.Windows.Forms.ToolStripButton toolStripButton1;
		private System.Windows.Forms.ToolStripButton toolStripButton2;
		private System.Windows.Forms.ToolStripLabel toolStripLabel3;
		private System.Windows.Forms.ToolStripTextBox toolStripTextBoxInAvgCnt;
		private System.Windows.Forms.ToolStripSeparator toolStripDropDownButton1;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.ToolStrip toolStrip2;
		private System.Windows.Forms.ToolStripButton copyToolStripMenuItem;
		private System.Windows.Forms.ToolStripSplitButton pasteToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem pasteRangeToolStripMenuItem1;
		private System.Windows.Forms.ToolStripLabel toolStripLabel2;
		private System.Windows.Forms.ToolStripTextBox toolStripTextBoxChCnt;
		private System.Windows.Forms.ToolStripLabel toolStripLabel4;
		private System.Windows.Forms.ToolStripTextBox toolStripTextBoxIRangeCount;
		private System.Windows.Forms.ToolStripLabel toolStripLabel5;
		private System.Windows.Forms.ToolStripTextBox toolStripTextBoxVRangeCount;
		private System.Windows.Forms.ToolStrip toolStrip3;
		private System.Windows.Forms.ToolStripLabel toolStripLabel6;
		private System.Windows.Forms.ToolStripTextBox toolStripTextBoxMemo;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton2;
		private System.Windows.Forms.ToolStripMenuItem voltageInToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem temperatureToolStripMenuItem;
	}
}
