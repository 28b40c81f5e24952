namespace MyCyUSB
{
    partial class ChCalibInfo
    {
        /// <summary> 
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 元件設計工具產生的程式碼

        /// <summary> 
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            this.groupBoxOthers = new System.Windows.Forms.GroupBox();
            this.listViewExtend = new System.Windows.Forms.ListView();
            this.chPoint = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.chCalib = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.chCalibRatio = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.chCalibVal = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.chInsp = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.chInspRatio = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.chInspVal = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.label1 = new System.Windows.Forms.Label();
            this.labelControlPoint = new System.Windows.Forms.Label();
            this.comboBoxIP = new System.Windows.Forms.ComboBox();
            this.comboBoxCP = new System.Windows.Forms.ComboBox();
            this.dataGridViewCalibInfo = new System.Windows.Forms.DataGridView();
            this.ColItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColMinVal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColMaxVal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColOffset = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColTargetSpec = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.groupBoxOthers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCalibInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxOthers
            // 
            this.groupBoxOthers.Controls.Add(this.listViewExtend);
            this.groupBoxOthers.Controls.Add(this.label1);
            this.groupBoxOthers.Controls.Add(this.labelControlPoint);
            this.groupBoxOthers.Controls.Add(this.comboBoxIP);
            this.groupBoxOthers.Controls.Add(this.comboBoxCP);
            this.groupBoxOthers.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBoxOthers.Location = new System.Drawing.Point(0, 172);
            this.groupBoxOthers.Name = "groupBoxOthers";
            this.groupBoxOthers.Size = new System.Drawing.Size(465, 162);
            this.groupBoxOthers.TabIndex = 2;
            this.groupBoxOthers.TabStop = false;
            this.groupBoxOthers.Text = "Extended Setting";
            this.groupBoxOthers.Visible = false;
            // 
            // listViewExtend
            // 
            this.listViewExtend.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chPoint,
            this.chCalib,
            this.chCalibRatio,
            this.chCalibVal,
            this.chInsp,
            this.chInspRatio,
            this.chInspVal});
            this.listViewExtend.Location = new System.Drawing.Point(6, 59);
            this.listViewExtend.Name = "listViewExtend";
            this.listViewExtend.Size = new System.Drawing.Size(445, 97);
            this.listViewExtend.TabIndex = 2;
            this.listViewExtend.UseCompatibleStateImageBehavior = false;
            this.listViewExtend.View = System.Windows.Forms.View.Details;
            // 
            // chPoint
            // 
            this.chPoint.Text = "Point";
            // 
            // chCalib
            // 
            this.chCalib.Text = "Calib.";
            this.chCalib.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // chCalibRatio
            // 
            this.chCalibRatio.Text = "Ratio";
            this.chCalibRatio.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // chCalibVal
            // 
            this.chCalibVal.Text = "Value";
            this.chCalibVal.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // chInsp
            // 
            this.chInsp.Text = "Insp.";
            this.chInsp.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // chInspRatio
            // 
            this.chInspRatio.Text = "Ratio";
            this.chInspRatio.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // chInspVal
            // 
            this.chInspVal.Text = "Value";
            this.chInspVal.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(242, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(108, 14);
            this.label1.TabIndex = 1;
            this.label1.Text = "Inspection points :";
            // 
            // labelControlPoint
            // 
            this.labelControlPoint.AutoSize = true;
            this.labelControlPoint.Location = new System.Drawing.Point(18, 27);
            this.labelControlPoint.Name = "labelControlPoint";
            this.labelControlPoint.Size = new System.Drawing.Size(111, 14);
            this.labelControlPoint.TabIndex = 1;
            this.labelControlPoint.Text = "Calibration points :";
            // 
            // comboBoxIP
            // 
            this.comboBoxIP.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxIP.FormattingEnabled = true;
            this.comboBoxIP.Items.AddRange(new object[] {
            "3",
            "4",
            "5",
            "6"});
            this.comboBoxIP.Location = new System.Drawing.Point(355, 24);
            this.comboBoxIP.Name = "comboBoxIP";
            this.comboBoxIP.Size = new System.Drawing.Size(56, 22);
            this.comboBoxIP.TabIndex = 0;
            // 
            // comboBoxCP
            // 
            this.comboBoxCP.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCP.FormattingEnabled = true;
            this.comboBoxCP.Items.AddRange(new object[] {
            "3",
            "4",
            "5",
            "6"});
            this.comboBoxCP.Location = new System.Drawing.Point(134, 24);
            this.comboBoxCP.Name = "comboBoxCP";
            this.comboBoxCP.Size = new System.Drawing.Size(56, 22);
            this.comboBoxCP.TabIndex = 0;
            // 
            // dataGridViewCalibInfo
            // 
            this.dataGridViewCalibInfo.AllowUserToAddRows = false;
            this.dataGridViewCalibInfo.AllowUserToDeleteRows = false;
            this.dataGridViewCalibInfo.AllowUserToResizeColumns = false;
            this.dataGridViewCalibInfo.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewCalibInfo.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewCalibInfo.ColumnHeadersHeight = 26;
            this.dataGridViewCalibInfo.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewCalibInfo.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColItem,
            this.ColMinVal,
            this.ColMaxVal,
            this.ColOffset,
            this.ColTargetSpec});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewCalibInfo.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewCalibInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.dataGridViewCalibInfo.Location = new System.Drawing.Point(0, 0);
            this.dataGridViewCalibInfo.MultiSelect = false;
            this.dataGridViewCalibInfo.Name = "dataGridViewCalibInfo";
            this.dataGridViewCalibInfo.RowHeadersVisible = false;
            this.dataGridViewCalibInfo.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridViewCalibInfo.RowTemplate.Height = 23;
            this.dataGridViewCalibInfo.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewCalibInfo.Size = new System.Drawing.Size(465, 166);
            this.dataGridViewCalibInfo.TabIndex = 4;
            // 
            // ColItem
            // 
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.ColItem.DefaultCellStyle = dataGridViewCellStyle3;
            this.ColItem.FillWeight = 70F;
            this.ColItem.Frozen = true;
            this.ColItem.HeaderText = "Item";
            this.ColItem.Name = "ColItem";
            this.ColItem.ReadOnly = true;
            this.ColItem.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColItem.Width = 70;
            // 
            // ColMinVal
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColMinVal.DefaultCellStyle = dataGridViewCellStyle4;
            this.ColMinVal.Frozen = true;
            this.ColMinVal.HeaderText = "Min. Value";
            this.ColMinVal.Name = "ColMinVal";
            this.ColMinVal.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColMaxVal
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ColMaxVal.DefaultCellStyle = dataGridViewCellStyle5;
            this.ColMaxVal.Frozen = true;
            this.ColMaxVal.HeaderText = "Max. Value";
            this.ColMaxVal.Name = "ColMaxVal";
            this.ColMaxVal.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColOffset
            // 
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ColOffset.DefaultCellStyle = dataGridViewCellStyle6;
            this.ColOffset.HeaderText = "Offset";
            this.ColOffset.Name = "ColOffset";
            this.ColOffset.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColTargetSpec
            // 
            this.ColTargetSpec.FillWeight = 90F;
            this.ColTargetSpec.HeaderText = "Target Spec.";
            this.ColTargetSpec.Name = "ColTargetSpec";
            this.ColTargetSpec.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColTargetSpec.Width = 90;
            // 
            // ChCalibInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridViewCalibInfo);
            this.Controls.Add(this.groupBoxOthers);
            this.Font = new System.Drawing.Font("Calibri", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ChCalibInfo";
            this.Size = new System.Drawing.Size(465, 334);
            this.groupBoxOthers.ResumeLayout(false);
            this.groupBoxOthers.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCalibInfo)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxOthers;
        private System.Windows.Forms.ListView listViewExtend;
        private System.Windows.Forms.ColumnHeader chPoint;
        private System.Windows.Forms.ColumnHeader chCalib;
        private System.Windows.Forms.ColumnHeader chCalibRatio;
        private System.Windows.Forms.ColumnHeader chInsp;
        private System.Windows.Forms.ColumnHeader chInspRatio;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelControlPoint;
        private System.Windows.Forms.ComboBox comboBoxIP;
        private System.Windows.Forms.ComboBox comboBoxCP;
        private System.Windows.Forms.ColumnHeader chCalibVal;
        private System.Windows.Forms.ColumnHeader chInspVal;
        private System.Windows.Forms.DataGridView dataGridViewCalibInfo;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColMinVal;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColMaxVal;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColOffset;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColTargetSpec;
    }
}
