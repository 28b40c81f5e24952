/*
 * Lists the files of one directory as grid rows of calibration header fields and lets the user
 * pick one. The directory is fixed by the constructor. On Load, each file's name goes in column 0
 * and its full path in that cell's Tag, while columns 1 to 5 are filled from the header a WCalib
 * reads from the file. Clicking OK copies the current row's Tag into FileName for the caller. With
 * Cancel or no selected row, FileName stays empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MyCyUSB
{
    public class FileListForm : Form
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.DataGridView dataGridViewFileList;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.ToolStrip toolStripFileList;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvColFileName;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvColChannel;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvColNoOfIRng;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvColVRange;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvColAux;
        private System.Windows.Forms.DataGridViewTextBoxColumn dgvColMemo;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBarFileLoading;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBoxSerch;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripLabel toolStripLabelFileLoading;
        /// <summary>
        /// Directory scanned on Load, set once by the constructor.
        /// </summary>
        private string m_strFileDir;
        /// <summary>
        /// Full path of the chosen file, or empty until OK is clicked while a row is current.
        /// </summary>
        private string m_strFileName;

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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileListForm));
            this.dataGridViewFileList = new System.Windows.Forms.DataGridView();
            this.dgvColFileName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvColChannel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvColNoOfIRng = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvColVRange = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvColAux = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvColMemo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.toolStripFileList = new System.Windows.Forms.ToolStrip();
            this.toolStripProgressBarFileLoading = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripTextBoxSerch = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabelFileLoading = new System.Windows.Forms.ToolStripLabel();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewFileList)).BeginInit();
            this.toolStripFileList.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridViewFileList
            // 
            this.dataGridViewFileList.AllowUserToAddRows = false;
            this.dataGridViewFileList.AllowUserToDeleteRows = false;
            this.dataGridViewFileList.AllowUserToResizeRows = false;
            this.dataGridViewFileList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Calibri", 9F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewFileList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewFileList.ColumnHeadersHeight = 30;
            this.dataGridViewFileList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvColFileName,
            this.dgvColChannel,
            this.dgvColNoOfIRng,
            this.dgvColVRange,
            this.dgvColAux,
            this.dgvColMemo});
            this.dataGridViewFileList.Cursor = System.Windows.Forms.Cursors.Hand;
            this.dataGridViewFileList.Location = new System.Drawing.Point(0, 33);
            this.dataGridViewFileList.MultiSelect = false;
            this.dataGridViewFileList.Name = "dataGridViewFileList";
            this.dataGridViewFileList.ReadOnly = true;
            this.dataGridViewFileList.RowHeadersVisible = false;
            this.dataGridViewFileList.RowTemplate.Height = 23;
            this.dataGridViewFileList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewFileList.Size = new System.Drawing.Size(755, 320);
            this.dataGridViewFileList.TabIndex = 3;
            // 
            // dgvColFileName
            // 
            this.dgvColFileName.HeaderText = "File Name";
            this.dgvColFileName.Name = "dgvColFileName";
            this.dgvColFileName.ReadOnly = true;
            // 
            // dgvColChannel
            // 
            this.dgvColChannel.FillWeight = 70F;
            this.dgvColChannel.HeaderText = "Channel";
            this.dgvColChannel.Name = "dgvColChannel";
            this.dgvColChannel.ReadOnly = true;
            this.dgvColChannel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dgvColChannel.Width = 70;
            // 
            // dgvColNoOfIRng
            // 
            this.dgvColNoOfIRng.HeaderText = "Current Range";
            this.dgvColNoOfIRng.Name = "dgvColNoOfIRng";
            this.dgvColNoOfIRng.ReadOnly = true;
            this.dgvColNoOfIRng.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dgvColNoOfIRng.Width = 120;
            // 
            // dgvColVRange
            // 
            this.dgvColVRange.HeaderText = "Voltage Range";
            this.dgvColVRange.Name = "dgvColVRange";
            this.dgvColVRange.ReadOnly = true;
            this.dgvColVRange.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dgvColVRange.Width = 120;
            // 
            // dgvColAux
            // 
            this.dgvColAux.HeaderText = "Auxiliary";
            this.dgvColAux.Name = "dgvColAux";
            this.dgvColAux.ReadOnly = true;
            this.dgvColAux.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dgvColAux.Width = 120;
            // 
            // dgvColMemo
            // 
            this.dgvColMemo.HeaderText = "Memo";
            this.dgvColMemo.Name = "dgvColMemo";
            this.dgvColMemo.ReadOnly = true;
            this.dgvColMemo.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dgvColMemo.Width = 200;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Font = new System.Drawing.Font("Calibri", 9F);
            this.buttonCancel.Location = new System.Drawing.Point(681, 359);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(64, 27);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Font = new System.Drawing.Font("Calibri", 9F);
            this.buttonOK.Location = new System.Drawing.Point(610, 359);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(64, 27);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // toolStripFileList
            // 
            this.toolStripFileList.AutoSize = false;
            this.toolStripFileList.Font = new System.Drawing.Font("Calibri", 9F);
            this.toolStripFileList.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStripFileList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripProgressBarFileLoading,
            this.toolStripTextBoxSerch,
            this.toolStripButton1,
            this.toolStripLabelFileLoading});
            this.toolStripFileList.Location = new System.Drawing.Point(0, 0);
            this.toolStripFileList.Name = "toolStripFileList";
            this.toolStripFileList.Size = new System.Drawing.Size(755, 34);
            this.toolStripFileList.TabIndex = 5;
            // 
            // toolStripProgressBarFileLoading
            // 
            this.toolStripProgressBarFileLoading.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripProgressBarFileLoading.AutoSize = false;
            this.toolStripProgressBarFileLoading.Name = "toolStripProgressBarFileLoading";
            this.toolStripProgressBarFileLoading.Size = new System.Drawing.Size(100, 15);
            this.toolStripProgressBarFileLoading.Visible = false;
            // 
            // toolStripTextBoxSerch
            // 
            this.toolStripTextBoxSerch.AutoSize = false;
            this.toolStripTextBoxSerch.Font = new System.Drawing.Font("Calibri", 9F);
            this.toolStripTextBoxSerch.Name = "toolStripTextBoxSerch";
            this.toolStripTextBoxSerch.Size = new System.Drawing.Size(100, 24);
            this.toolStripTextBoxSerch.Visible = false;
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(28, 31);
            this.toolStripButton1.Text = "toolStripButton1";
            this.toolStripButton1.Visible = false;
            // 
            // toolStripLabelFileLoading
            // 
            this.toolStripLabelFileLoading.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripLabelFileLoading.Name = "toolStripLabelFileLoading";
            this.toolStripLabelFileLoading.Size = new System.Drawing.Size(56, 31);
            this.toolStripLabelFileLoading.Text = "Loading..";
            this.toolStripLabelFileLoading.Visible = false;
            // 
            // FileListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(755, 394);
            this.Controls.Add(this.toolStripFileList);
            this.Controls.Add(this.dataGridViewFileList);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Font = new System.Drawing.Font("Calibri", 9F);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FileListForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "File List";
            this.Load += new System.EventHandler(this.FileListForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewFileList)).EndInit();
            this.toolStripFileList.ResumeLayout(false);
            this.toolStripFileList.PerformLayout();
            this.ResumeLayout(false);

        }

        public string FileName
        {
            get { return m_strFileName; }
        }

        public FileListForm(string strFileDir)
        {
            InitializeComponent();
            m_strFileDir = strFileDir;
            m_strFileName = "";
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // With no current row, for example when the directory is empty, FileName keeps its
            // empty value.
            if (dataGridViewFileList.CurrentRow == null)
            {
                return;
            }
            // Takes the full path kept in Tag, not the bare name shown as the cell's Value.
            m_strFileName = dataGridViewFileList.CurrentRow.Cells[0].Tag as string;
        }

        private void FileListForm_Load(object sender, EventArgs e)
        {
            // A missing directory leaves the grid empty and skips the progress indicators.
            if (System.IO.Directory.Exists(m_strFileDir))
            {
                string[] strFiles = System.IO.Directory.GetFiles(m_strFileDir);
                // Index of the row just added. It equals Rows.Count minus one because
                // AllowUserToAddRows is false, so there is no trailing placeholder row.
                int nRowIndex = 0;

                toolStripProgressBarFileLoading.Minimum = 0;
                // One step per file, so the bar is full after the last row. With no files, Maximum
                // and Value are both 0.
                toolStripProgressBarFileLoading.Maximum = strFiles.Length;
                toolStripProgressBarFileLoading.Step = 1;
                toolStripProgressBarFileLoading.Value = 0;

                toolStripProgressBarFileLoading.Visible = true;
                toolStripLabelFileLoading.Visible = true;

                foreach (string strFile in strFiles)
                {
                    dataGridViewFileList.Rows.Add();
                    dataGridViewFileList.Rows[nRowIndex].Cells[0].Value = System.IO.Path.GetFileName(strFile);
                    dataGridViewFileList.Rows[nRowIndex].Cells[0].Tag = strFile;
                    // File Load;   
                    WCalib ccWcalib = new WCalib(this.Handle);
                    // A new WCalib is created for each file before that file's header is read.
                    ccWcalib.LoadCalibFileHeader(strFile);
                    dataGridViewFileList.Rows[nRowIndex].Cells[1].Value = ccWcalib.cCalibData.cHeader.strChannel;
                    dataGridViewFileList.Rows[nRowIndex].Cells[2].Value = ccWcalib.cCalibData.cHeader.strIRange;
                    dataGridViewFileList.Rows[nRowIndex].Cells[3].Value = ccWcalib.cCalibData.cHeader.strVRange;
                    dataGridViewFileList.Rows[nRowIndex].Cells[4].Value = ccWcalib.cCalibData.cHeader.strAuxilary;
                    dataGridViewFileList.Rows[nRowIndex].Cells[5].Value = ccWcalib.cCalibData.cHeader.strMemo;

                    nRowIndex++;

                    toolStripProgressBarFileLoading.PerformStep();
                }

                // Both indicators are hidden again once every file has been listed.
                toolStripLabelFileLoading.Visible = false;
                toolStripProgressBarFileLoading.Visible = false;
            }
        }
    }
}
