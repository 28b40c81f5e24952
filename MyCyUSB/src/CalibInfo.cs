/*
 * Edits a WCalibData calibration set in a dialog, with one tab per channel and a grid of range
 * rows in each tab. The constructor copies the counts, aux flags and memo into fields. Load shows
 * them in the tool strips, and UpdateTabChannelList builds or refills the tabs from the data. Each
 * value cell shows formatted text while its Tag holds a CalibItem with the raw number, and
 * SaveViewToCalibData reads those Tags back into the data in the same row order. Every settings
 * change saves the grids first, then updates the field and rebuilds, so the save always walks
 * grids laid out for the old settings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Configuration.Install;


namespace MyCyUSB
{
	public partial class CalibInfo : Form
	{
		#region "Constructors & Member   Variables"
		/// <summary>
		/// Edits are written into this same object passed in by the caller, which the CalibData
		/// property hands back.
		/// </summary>
		private WCalibData m_CalibData = null;
		public WCalibData CalibData
		{
			get { return m_CalibData; }
		}
		/// <summary>
		/// Working copies of the settings; they drive the grid layout and reach m_CalibData only
		/// through SaveViewToCalibData.
		/// </summary>
		private int m_nChannelCount;
		private int m_nIRangeCount;
		private int m_nVRangeCount;
		private int m_nScanTime;
		private bool m_bAuxVoltage;
		private bool m_bAuxTemperature;
        /// <summary>
        /// Ratio sets handed to GenDigitControlValues and GenInspectControlValue when saving the
        /// current, voltage and aux voltage rows.
        /// </summary>
        private double[] m_dControlratio = new double[] { -0.9, -0.3, 0.3, 0.9 };
        private double[] m_dInspectratio = new double[] { -1.00, -0.9, -0.3, 0.3, 0.9, 1.00 };
        private string m_strMemo;
		private int m_nOldCurrCh;
		/// <summary>
		/// Channel index chosen by Copy; both paste handlers read it as the source tab.
		/// </summary>
		private int m_nCopyCh;


		/// <summary>
		/// Reads the settings only here; later edits change the fields until a save writes them
		/// back.
		/// </summary>
		public CalibInfo(WCalibData calibdata)
		{
			InitializeComponent();
			this.m_CalibData = calibdata;    
			this.m_nChannelCount = this.m_CalibData.ChannelCount;
			this.m_nIRangeCount = this.m_CalibData.IRangeCount;
			this.m_nVRangeCount = this.m_CalibData.VRangeCount;
			this.m_nScanTime = this.m_CalibData.ScanTime;
			this.m_bAuxVoltage = this.m_CalibData.AuxVoltage;
			this.m_bAuxTemperature = this.m_CalibData.AuxTemperature;
			this.m_strMemo = this.m_CalibData.Memo;    
   
		}
		#endregion
        
        /// <summary>
        /// Runs when the tab control has no pages yet, so UpdateTabChannelList takes its branch
        /// that creates one tab per channel.
        /// </summary>
        private void CalibInfo_Load(object sender, EventArgs e)
		{
			toolStripTextBoxChCnt.Text = m_nChannelCount.ToString();
			toolStripTextBoxCurrCh.Text = m_nOldCurrCh.ToString();
			toolStripTextBoxInAvgCnt.Text = m_nScanTime.ToString();
			toolStripTextBoxIRangeCount.Text = m_nIRangeCount.ToString();
			toolStripTextBoxVRangeCount.Text = m_nVRangeCount.ToString();
			voltageInToolStripMenuItem.Checked = m_bAuxVoltage;
			temperatureToolStripMenuItem.Checked = m_bAuxTemperature;
			toolStripTextBoxMemo.Text = m_strMemo;
			
			UpdateTabChannelList();
		}

		/// <summary>
		/// Syncs the tabs with m_nChannelCount in one of three ways. With equal counts it clears
		/// and refills every grid, which is how range and aux changes show up. With too few tabs it
		/// creates and fills only the missing ones, and with too many it drops the extras from the
		/// end. Rows follow a fixed order: current ranges, voltage ranges, then the aux voltage and
		/// temperature rows if enabled. For example, 2 current ranges, 1 voltage range and both aux
		/// flags give I-R0 and I-R1 in rows 0–1, Voltage in row 2, Aux. (V) in row 3 and Temp. (C)
		/// in row 4.
		/// </summary>
		private void UpdateTabChannelList()
		{
			// Formatters for amps, volts, percent and degrees. CellEndEdit builds the same four
			// and picks one by the CalibItem type code set here: 0 amps, 1 volts, 2 degrees, 3
			// percent.
			NationalInstruments.UI.FormatString fsA = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S4'A'");
			NationalInstruments.UI.FormatString fsV = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S4'V'");
			NationalInstruments.UI.FormatString fsP = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Numeric, "0.###0%");
			NationalInstruments.UI.FormatString fsT = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Numeric, "0°C");
			if (tabControl.TabPages.Count == m_nChannelCount)
			{
				for (int i = 0; i < m_nChannelCount; i++)
				{
					// Reads m_IItemData and m_VItemData up to the current range counts, so the
					// channel data must already hold that many entries.
					WCalibChannelData chinfo = m_CalibData.ChannelData[i];
					ChCalibInfo chcalibinfo = tabControl.TabPages[i].Controls["chinfo"] as ChCalibInfo;
					DataGridView dgv = chcalibinfo.Controls["dataGridViewCalibInfo"] as DataGridView;
					// The tab got its handlers when it was created: a refill subscribes them once.
					dgv.CellBeginEdit -= new DataGridViewCellCancelEventHandler(dgv_CellBeginEdit);
					dgv.CellEndEdit -= new DataGridViewCellEventHandler(dgv_CellEndEdit);
					dgv.CellBeginEdit += new DataGridViewCellCancelEventHandler(dgv_CellBeginEdit);
					dgv.CellEndEdit += new DataGridViewCellEventHandler(dgv_CellEndEdit);

					// Clearing first keeps the rebuilt rows in the order SaveViewToCalibData
					// expects.
					dgv.Rows.Clear();

					// j counts grid rows across all sections; each section advances it with j++ on
					// its last cell.
					int j = 0;
					for (int rv = 0; rv < m_nIRangeCount; rv++)
					{
						WCalibItemData citemdata = chinfo.m_IItemData[rv];
						dgv.Rows.Add();
						dgv.Rows[j].Cells[0].Value = "I-R" + rv.ToString() + " (A)";
						dgv.Rows[j].Cells[0].Style.BackColor = Color.Blue;
						dgv.Rows[j].Cells[0].Style.ForeColor = Color.White;
						// Columns are 1 minimum, 2 maximum, 3 offset and 4 target spec. The Tag
						// holds the raw number and the Value only its formatted text.
						dgv.Rows[j].Cells[1].Tag = new CalibItem(0, citemdata.InputMinValue);
						dgv.Rows[j].Cells[1].Value = fsA.FormatDouble(citemdata.InputMinValue);
						dgv.Rows[j].Cells[2].Tag = new CalibItem(0, citemdata.InputMaxValue);
						dgv.Rows[j].Cells[2].Value = fsA.FormatDouble(citemdata.InputMaxValue);
						dgv.Rows[j].Cells[3].Tag = new CalibItem(0, citemdata.Offset);
						dgv.Rows[j].Cells[3].Value = fsA.FormatDouble(citemdata.Offset);
						dgv.Rows[j].Cells[4].Tag = new CalibItem(3, citemdata.InspectInfo.TargetSpec);
						dgv.Rows[j++].Cells[4].Value = fsP.FormatDouble(citemdata.InspectInfo.TargetSpec);
					}

					for (int rv = 0; rv < m_nVRangeCount; rv++)
					{
						WCalibItemData citemdata = chinfo.m_VItemData[rv];
						dgv.Rows.Add();
						dgv.Rows[j].Cells[0].Value = "Voltage (V)";
						dgv.Rows[j].Cells[0].Style.BackColor = Color.Red;
						dgv.Rows[j].Cells[0].Style.ForeColor = Color.White;
						dgv.Rows[j].Cells[1].Tag = new CalibItem(1, citemdata.InputMinValue);
						dgv.Rows[j].Cells[1].Value = fsV.FormatDouble(citemdata.InputMinValue);
						dgv.Rows[j].Cells[2].Tag = new CalibItem(1, citemdata.InputMaxValue);
						dgv.Rows[j].Cells[2].Value = fsV.FormatDouble(citemdata.InputMaxValue);
						dgv.Rows[j].Cells[3].Tag = new CalibItem(1, citemdata.Offset);
						dgv.Rows[j].Cells[3].Value = fsV.FormatDouble(citemdata.Offset);
						dgv.Rows[j].Cells[4].Tag = new CalibItem(3, citemdata.InspectInfo.TargetSpec);
						dgv.Rows[j++].Cells[4].Value = fsP.FormatDouble(citemdata.InspectInfo.TargetSpec);
					}

					if (m_bAuxVoltage)
					{
						WCalibItemData citemdata = chinfo.m_AuxVItemData;
						dgv.Rows.Add();
						dgv.Rows[j].Cells[0].Value = "Aux. (V)";
						dgv.Rows[j].Cells[0].Style.BackColor = Color.Green;
						dgv.Rows[j].Cells[0].Style.ForeColor = Color.White;
						dgv.Rows[j].Cells[1].Tag = new CalibItem(1, citemdata.InputMinValue);
						dgv.Rows[j].Cells[1].Value = fsV.FormatDouble(citemdata.InputMinValue);
						dgv.Rows[j].Cells[2].Tag = new CalibItem(1, citemdata.InputMaxValue);
						dgv.Rows[j].Cells[2].Value = fsV.FormatDouble(citemdata.InputMaxValue);
						// Aux rows have no offset: this cell gets no Tag and is locked, and the
						// save skips column 3 for these rows.
						dgv.Rows[j].Cells[3].ReadOnly = true;
						dgv.Rows[j].Cells[4].Tag = new CalibItem(3, citemdata.InspectInfo.TargetSpec);
						dgv.Rows[j++].Cells[4].Value = fsP.FormatDouble(citemdata.InspectInfo.TargetSpec);
					}

					if (m_bAuxTemperature)
					{
						WCalibItemData citemdata = chinfo.m_AuxTItemData;
						dgv.Rows.Add();
						dgv.Rows[j].Cells[0].Value = "Temp. (C)";
						dgv.Rows[j].Cells[0].Style.BackColor = Color.Green;
						dgv.Rows[j].Cells[0].Style.ForeColor = Color.White;
						dgv.Rows[j].Cells[1].Tag = new CalibItem(2, citemdata.InputMinValue);
						dgv.Rows[j].Cells[1].Value = fsT.FormatDouble(citemdata.InputMinValue);
						dgv.Rows[j].Cells[2].Tag = new CalibItem(2, citemdata.InputMaxValue);
						dgv.Rows[j].Cells[2].Value = fsT.FormatDouble(citemdata.InputMaxValue);
						dgv.Rows[j].Cells[3].ReadOnly = true;
						dgv.Rows[j].Cells[4].Tag = new CalibItem(3, citemdata.InspectInfo.TargetSpec);
						dgv.Rows[j++].Cells[4].Value = fsP.FormatDouble(citemdata.InspectInfo.TargetSpec);
					}
				}
			}
			else if (tabControl.TabPages.Count < m_nChannelCount)
			{
				// New tabs are appended from the current tab count, so the existing tabs keep
				// their grids and unsaved edits in this branch.
				int oldRangeCount = tabControl.TabPages.Count;
				for (int k = oldRangeCount; k < m_nChannelCount; k++)
				{
					TabPage page = new TabPage("Ch. " + k.ToString());
					tabControl.TabPages.Add(page);
					ChCalibInfo tc = new ChCalibInfo();
					// This name and the grid's name are the keys that every handler uses to find a
					// channel's controls.
					tc.Name = "chinfo";
					tc.Dock = DockStyle.Fill;
					tc.Controls["dataGridViewCalibInfo"].Dock= DockStyle.Fill;                    
					page.Controls.Add(tc);
				}
				for (int k = oldRangeCount; k < m_nChannelCount; k++)
				{
					WCalibChannelData chinfo = m_CalibData.ChannelData[k];
					ChCalibInfo chcalibinfo = tabControl.TabPages[k].Controls["chinfo"] as ChCalibInfo;
					DataGridView dgv = chcalibinfo.Controls["dataGridViewCalibInfo"] as DataGridView;                   
					ComboBox cb1 = chcalibinfo.Controls["groupBoxOthers"].Controls["comboBoxCP"] as ComboBox;
					ComboBox cb2 = chcalibinfo.Controls["groupBoxOthers"].Controls["comboBoxIP"] as ComboBox;
                  
                    // The combo box stores its channel index so that
                    // cbCalibPoint_SelectedIndexChanged can find its own tab.
                    cb1.Tag = k;
                    // Attached once per new grid. The refill branch removes and re-adds the grid
                    // handlers, but never attaches the combo box handler again.
                    dgv.CellBeginEdit += new DataGridViewCellCancelEventHandler(dgv_CellBeginEdit);
					dgv.CellEndEdit += new DataGridViewCellEventHandler(dgv_CellEndEdit);
					cb1.SelectedIndexChanged += new EventHandler(cbCalibPoint_SelectedIndexChanged);

					// Rows are addressed from j = 0 right after each Add, so the newly created
					// grid must start with no rows.
					int j = 0;
					for (int rv = 0; rv < m_nIRangeCount; rv++)
					{
						WCalibItemData citemdata = chinfo.m_IItemData[rv];
						dgv.Rows.Add();
						dgv.Rows[j].Cells[0].Value = "I-R" + rv.ToString() + " (A)";
						dgv.Rows[j].Cells[0].Style.BackColor = Color.Blue;
						dgv.Rows[j].Cells[0].Style.ForeColor = Color.White;
						dgv.Rows[j].Cells[1].Tag = new CalibItem(0, citemdata.InputMinValue);
						dgv.Rows[j].Cells[1].Value = fsA.FormatDouble(citemdata.InputMinValue);
						dgv.Rows[j].Cells[2].Tag = new CalibItem(0, citemdata.InputMaxValue);
						dgv.Rows[j].Cells[2].Value = fsA.FormatDouble(citemdata.InputMaxValue);
						dgv.Rows[j].Cells[3].Tag = new CalibItem(0, citemdata.Offset);
						dgv.Rows[j].Cells[3].Value = fsA.FormatDouble(citemdata.Offset);
						dgv.Rows[j].Cells[4].Tag = new CalibItem(3, citemdata.InspectInfo.TargetSpec);
						dgv.Rows[j++].Cells[4].Value = fsP.FormatDouble(citemdata.InspectInfo.TargetSpec);
					}

					for (int rv = 0; rv < m_nVRangeCount; rv++)
					{
						WCalibItemData citemdata = chinfo.m_VItemData[rv];
						dgv.Rows.Add();
						dgv.Rows[j].Cells[0].Value = "Voltage (V)";
						dgv.Rows[j].Cells[0].Style.BackColor = Color.Red;
						dgv.Rows[j].Cells[0].Style.ForeColor = Color.White;
						dgv.Rows[j].Cells[1].Tag = new CalibItem(1, citemdata.InputMinValue);
						dgv.Rows[j].Cells[1].Value = fsV.FormatDouble(citemdata.InputMinValue);
						dgv.Rows[j].Cells[2].Tag = new CalibItem(1, citemdata.InputMaxValue);
						dgv.Rows[j].Cells[2].Value = fsV.FormatDouble(citemdata.InputMaxValue);
						dgv.Rows[j].Cells[3].Tag = new CalibItem(1, citemdata.Offset);
						dgv.Rows[j].Cells[3].Value = fsV.FormatDouble(citemdata.Offset);
						dgv.Rows[j].Cells[4].Tag = new CalibItem(3, citemdata.InspectInfo.TargetSpec);
						dgv.Rows[j++].Cells[4].Value = fsP.FormatDouble(citemdata.InspectInfo.TargetSpec);
					}

					if (m_bAuxVoltage)
					{
						WCalibItemData citemdata = chinfo.m_AuxVItemData;
						dgv.Rows.Add();
						dgv.Rows[j].Cells[0].Value = "Aux. (V)";
						dgv.Rows[j].Cells[0].Style.BackColor = Color.Green;
						dgv.Rows[j].Cells[0].Style.ForeColor = Color.White;
						dgv.Rows[j].Cells[1].Tag = new CalibItem(1, citemdata.InputMinValue);
						dgv.Rows[j].Cells[1].Value = fsV.FormatDouble(citemdata.InputMinValue);
						dgv.Rows[j].Cells[2].Tag = new CalibItem(1, citemdata.InputMaxValue);
						dgv.Rows[j].Cells[2].Value = fsV.FormatDouble(citemdata.InputMaxValue);
						dgv.Rows[j].Cells[3].ReadOnly = true;
						dgv.Rows[j].Cells[4].Tag = new CalibItem(3, citemdata.InspectInfo.TargetSpec);
						dgv.Rows[j++].Cells[4].Value = fsP.FormatDouble(citemdata.InspectInfo.TargetSpec);
					}

					if (m_bAuxTemperature)
					{
						WCalibItemData citemdata = chinfo.m_AuxTItemData;
						dgv.Rows.Add();
						dgv.Rows[j].Cells[0].Value = "Temp. (C)";
						dgv.Rows[j].Cells[0].Style.BackColor = Color.Green;
						dgv.Rows[j].Cells[0].Style.ForeColor = Color.White;
						dgv.Rows[j].Cells[1].Tag = new CalibItem(2, citemdata.InputMinValue);
						dgv.Rows[j].Cells[1].Value = fsT.FormatDouble(citemdata.InputMinValue);
						dgv.Rows[j].Cells[2].Tag = new CalibItem(2, citemdata.InputMaxValue);
						dgv.Rows[j].Cells[2].Value = fsT.FormatDouble(citemdata.InputMaxValue);
						dgv.Rows[j].Cells[3].ReadOnly = true;
						dgv.Rows[j].Cells[4].Tag = new CalibItem(3, citemdata.InspectInfo.TargetSpec);
						dgv.Rows[j++].Cells[4].Value = fsP.FormatDouble(citemdata.InspectInfo.TargetSpec);
					}
				}
			}
			else
			{
                    // Removal always happens at index m_nChannelCount because later tabs shift
                    // down. For example, 6 tabs with a count of 4 give two removals at index 4;
                    // the remaining grids are not refilled.
                    int nTabCount = tabControl.TabPages.Count - (m_nChannelCount);
                    for (int k = 0; k < nTabCount; k++)
                        tabControl.TabPages.RemoveAt(m_nChannelCount);
			}
            // Every rebuild ends on channel 0 when any tab exists.
            if (tabControl.TabPages.Count > 0)
                tabControl.SelectedIndex = 0;
      
		}

		/// <summary>
		/// Fills the channel's extend list with SelectedIndex + 3 numbered items. Choosing index 2
		/// gives items 0 through 4, and no selection (-1) gives 0 and 1.
		/// </summary>
		void cbCalibPoint_SelectedIndexChanged(object sender, EventArgs e)
		{
			ComboBox cb = sender as ComboBox;

			ChCalibInfo chcalibinfo = tabControl.TabPages[(int)cb.Tag].Controls["chinfo"] as ChCalibInfo;
			ListView extend = chcalibinfo.Controls["groupBoxOthers"].Controls["listViewExtend"] as ListView;
			extend.Items.Clear();
			for (int i = 0; i < cb.SelectedIndex + 3; i++)
			{
				extend.Items.Add(i.ToString());
			}
		}

		/// <summary>
		/// Turns the typed text back into a number and shows it formatted again, working on
		/// CurrentCell, the cell just edited. If the text is not a number, the exception is
		/// swallowed and the CalibItem keeps its previous value, so the cell shows the old value
		/// again.
		/// </summary>
		private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			NationalInstruments.UI.FormatString fsA = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S4'A'");
			NationalInstruments.UI.FormatString fsV = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Engineering, "S4'V'");
			NationalInstruments.UI.FormatString fsP = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Numeric, "0.###0%");
			NationalInstruments.UI.FormatString fsT = new NationalInstruments.UI.FormatString(NationalInstruments.UI.FormatStringMode.Numeric, "0°C");
			DataGridView dgv = sender as DataGridView;
			CalibItem ci = dgv.CurrentCell.Tag as CalibItem;
			try
			{
				ci.ItemDoubleValue = Convert.ToDouble(dgv.CurrentCell.Value);
			}
			catch (InvalidCastException icex)
			{
			}
			catch (FormatException fmex)
			{
			}

			// The type code in the Tag chooses the formatter, so the unit follows the row's kind
			// rather than the column.
			switch (ci.ItemType)
			{
				case 0: dgv.CurrentCell.Value = fsA.FormatDouble(ci.ItemDoubleValue); break;
				case 1: dgv.CurrentCell.Value = fsV.FormatDouble(ci.ItemDoubleValue); break;
				case 2: dgv.CurrentCell.Value = fsT.FormatDouble(ci.ItemDoubleValue); break;
				case 3: dgv.CurrentCell.Value = fsP.FormatDouble(ci.ItemDoubleValue); break;
			}

			dgv.CurrentCell.Tag = ci;
		}

		private void dgv_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
		{

			DataGridView dgv = sender as DataGridView;
			dgv.CurrentCell.Value = (dgv.CurrentCell.Tag as CalibItem).ItemDoubleValue;
		}

		/// <summary>
		/// The button's DialogResult is OK, so a modal dialog closes with OK once this save has
		/// run.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			SaveViewToCalibData();
		}

		/// <summary>
		/// Keeps the current-channel box in step with the selected tab; the arrow, copy and paste
		/// handlers read the channel from that box.
		/// </summary>
		private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			toolStripTextBoxCurrCh.Text = tabControl.SelectedIndex.ToString();
		}

		/// <summary>
		/// Steps to the previous channel and stops at 0.
		/// </summary>
		private void toolStripButton1_Click(object sender, EventArgs e)
		{
			int i = Convert.ToInt32(toolStripTextBoxCurrCh.Text);
			i--;
			if (i < 0)
				i = 0;
			toolStripTextBoxCurrCh.Text = i.ToString();
			tabControl.SelectedIndex = i;
		}

		/// <summary>
		/// Steps to the next channel, limited by the count in the channel count box. With a count
		/// of 4 and current channel 3, i becomes 4; since 4 &lt;= 4 it drops back to 3.
		/// </summary>
		private void toolStripButton2_Click(object sender, EventArgs e)
		{
			int i = Convert.ToInt32(toolStripTextBoxCurrCh.Text);
			int n = Convert.ToInt32(toolStripTextBoxChCnt.Text);
			i++;
			if (n <= i)
				i--;
			toolStripTextBoxCurrCh.Text = i.ToString();
			tabControl.SelectedIndex = i;
		}

		/// <summary>
		/// Only remembers the source channel. The paste copies the source grid as it stands at
		/// paste time.
		/// </summary>
		private void copyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			m_nCopyCh = Convert.ToInt32(toolStripTextBoxCurrCh.Text);
			pasteToolStripMenuItem.Enabled = true;
		}

		/// <summary>
		/// Overwrites the current channel's grid with the source channel's grid. Only the grid
		/// changes; the data follows at the next save.
		/// </summary>
		private void pasteToolStripMenuItem_ButtonClick(object sender, EventArgs e)
		{
			ChCalibInfo chcalibinfo1 = tabControl.TabPages[m_nCopyCh].Controls["chinfo"] as ChCalibInfo;
			DataGridView dgv1 = chcalibinfo1.Controls["dataGridViewCalibInfo"] as DataGridView;

			ChCalibInfo chcalibinfo2 = tabControl.TabPages[Convert.ToInt32(toolStripTextBoxCurrCh.Text)].Controls["chinfo"] as ChCalibInfo;
			DataGridView dgv2 = chcalibinfo2.Controls["dataGridViewCalibInfo"] as DataGridView;
			// Value and Tag are copied cell by cell, each cell getting its own CalibItem. Rows line
			// up because every tab is built with the same ranges and aux rows.
			for (int i = 0; i < dgv1.RowCount; i++)
			{
				for (int j = 0; j < dgv1.Rows[i].Cells.Count; j++)
				{
					dgv2.Rows[i].Cells[j].Value = dgv1.Rows[i].Cells[j].Value;
					CalibItem ci = dgv1.Rows[i].Cells[j].Tag as CalibItem;
					dgv2.Rows[i].Cells[j].Tag = ci == null ? dgv1.Rows[i].Cells[j].Tag : new CalibItem(ci.ItemType, ci.ItemDoubleValue);
				}
			}

		}

		/// <summary>
		/// Offers all channels, 0 to count - 1, as the default range. It then pastes the source
		/// grid into every tab from Start to End inclusive, the source tab included.
		/// </summary>
		private void pasteRangeToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			Paste_Range pr = new Paste_Range();
			pr.Start = 0;
			pr.End = m_nChannelCount - 1;
			if (pr.ShowDialog() == DialogResult.OK)
			{
				ChCalibInfo chcalibinfo1 = tabControl.TabPages[m_nCopyCh].Controls["chinfo"] as ChCalibInfo;
				DataGridView dgv1 = chcalibinfo1.Controls["dataGridViewCalibInfo"] as DataGridView;
				for (int k = pr.Start; k <= pr.End; k++)
				{
					ChCalibInfo chcalibinfo2 = tabControl.TabPages[k].Controls["chinfo"] as ChCalibInfo;
					DataGridView dgv2 = chcalibinfo2.Controls["dataGridViewCalibInfo"] as DataGridView;
					for (int i = 0; i < dgv1.RowCount; i++)
					{
						for (int j = 0; j < dgv1.Rows[i].Cells.Count; j++)
						{
							dgv2.Rows[i].Cells[j].Value = dgv1.Rows[i].Cells[j].Value;
							CalibItem ci = dgv1.Rows[i].Cells[j].Tag as CalibItem;
							dgv2.Rows[i].Cells[j].Tag = ci == null ? dgv1.Rows[i].Cells[j].Tag : new CalibItem(ci.ItemType, ci.ItemDoubleValue);
						}
					}
				}
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Saves before changing the count. SaveViewToCalibData walks as many tabs as
		/// m_CalibData.ChannelCount, which it sets from m_nChannelCount, so updating the field
		/// first could reach tabs not yet built. The rebuild then works from the saved data.
		/// </summary>
		private void toolStripTextBoxChCnt_Leave(object sender, EventArgs e)
		{
			SaveViewToCalibData();
			m_nChannelCount = Convert.ToInt32(toolStripTextBoxChCnt.Text);
			UpdateTabChannelList();
		}

		/// <summary>
		/// Same order as for the channel count: save with the old range count so the rows line up,
		/// then rebuild every grid with the new count.
		/// </summary>
		private void toolStripTextBoxIRangeCount_Leave(object sender, EventArgs e)
		{
			SaveViewToCalibData();
			m_nIRangeCount = Convert.ToInt32(toolStripTextBoxIRangeCount.Text);
			UpdateTabChannelList();
		}

		/// <summary>
		/// Saves under the old flag so the aux rows are read where they were built, flips the
		/// check, then rebuilds the grids with or without the Aux. (V) row.
		/// </summary>
		private void voltageInToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SaveViewToCalibData();
			voltageInToolStripMenuItem.Checked = (voltageInToolStripMenuItem.Checked ? false : true);
			m_bAuxVoltage = voltageInToolStripMenuItem.Checked;
			UpdateTabChannelList();
		}

		/// <summary>
		/// Same sequence for the Temp. (C) row.
		/// </summary>
		private void temperatureToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SaveViewToCalibData();
			temperatureToolStripMenuItem.Checked = (temperatureToolStripMenuItem.Checked ? false : true);
			m_bAuxTemperature = temperatureToolStripMenuItem.Checked;
			UpdateTabChannelList();
		}

		/// <summary>
		/// Writes the fields and memo into m_CalibData, then reads every grid row back in the order
		/// UpdateTabChannelList built it. The tabs and rows must match the counts just written; the
		/// callers ensure this by saving before they change a count.
		/// </summary>
		private void SaveViewToCalibData()
		{
			m_CalibData.ChannelCount = m_nChannelCount;
			m_CalibData.IRangeCount = m_nIRangeCount;
			m_CalibData.VRangeCount = m_nVRangeCount;
			m_CalibData.ScanTime = m_nScanTime;
			m_CalibData.AuxVoltage = m_bAuxVoltage;
			m_CalibData.AuxTemperature = m_bAuxTemperature;
			m_CalibData.Memo = toolStripTextBoxMemo.Text;

			// ChannelCount here is the value just copied from m_nChannelCount.
			for (int i = 0; i < m_CalibData.ChannelCount; i++)
			{
				WCalibChannelData chinfo = m_CalibData.ChannelData[i];
				ChCalibInfo chcalibinfo = tabControl.TabPages[i].Controls["chinfo"] as ChCalibInfo;
				DataGridView dgv = chcalibinfo.Controls["dataGridViewCalibInfo"] as DataGridView;

				int j = 0;
				for (int k = 0; k < m_CalibData.IRangeCount; k++)
				{
					WCalibItemData citemdata = chinfo.m_IItemData[k];
					citemdata.InputMinValue = (dgv.Rows[j].Cells[1].Tag as CalibItem).ItemDoubleValue;
					citemdata.InputMaxValue = (dgv.Rows[j].Cells[2].Tag as CalibItem).ItemDoubleValue;
					// Output minimum and maximum are set from the same cells as the input ones.
					citemdata.OutputMinValue = (dgv.Rows[j].Cells[1].Tag as CalibItem).ItemDoubleValue;
					citemdata.OutputMaxValue = (dgv.Rows[j].Cells[2].Tag as CalibItem).ItemDoubleValue;
					citemdata.Offset = (dgv.Rows[j].Cells[3].Tag as CalibItem).ItemDoubleValue;
					citemdata.InspectInfo.TargetSpec = (dgv.Rows[j].Cells[4].Tag as CalibItem).ItemDoubleValue;
					// Control and inspection values are generated again from the new limits, using
					// the data's CalibPoint and InspectPoint with this form's ratio sets.
					citemdata.GenDigitControlValues(m_CalibData.CalibPoint, m_dControlratio);
					citemdata.GenInspectControlValue(m_CalibData.InspectPoint, m_dInspectratio);
					j++;
				}

				for (int k = 0; k < m_CalibData.VRangeCount; k++)
				{
					WCalibItemData citemdata = chinfo.m_VItemData[k];
					citemdata.InputMinValue = (dgv.Rows[j].Cells[1].Tag as CalibItem).ItemDoubleValue;
					citemdata.InputMaxValue = (dgv.Rows[j].Cells[2].Tag as CalibItem).ItemDoubleValue;
					citemdata.OutputMinValue = (dgv.Rows[j].Cells[1].Tag as CalibItem).ItemDoubleValue;
					citemdata.OutputMaxValue = (dgv.Rows[j].Cells[2].Tag as CalibItem).ItemDoubleValue;
					citemdata.Offset = (dgv.Rows[j].Cells[3].Tag as CalibItem).ItemDoubleValue;
					citemdata.InspectInfo.TargetSpec = (dgv.Rows[j].Cells[4].Tag as CalibItem).ItemDoubleValue;
					citemdata.GenDigitControlValues(m_CalibData.CalibPoint, m_dControlratio);
					citemdata.GenInspectControlValue(m_CalibData.InspectPoint, m_dInspectratio);
					j++;
				}

				if (m_CalibData.AuxVoltage)
				{
					WCalibItemData citemdata = chinfo.m_AuxVItemData;
					citemdata.InputMinValue = (dgv.Rows[j].Cells[1].Tag as CalibItem).ItemDoubleValue;
					citemdata.InputMaxValue = (dgv.Rows[j].Cells[2].Tag as CalibItem).ItemDoubleValue;
					citemdata.InspectInfo.TargetSpec = (dgv.Rows[j].Cells[4].Tag as CalibItem).ItemDoubleValue;
					citemdata.GenDigitControlValues(m_CalibData.CalibPoint, m_dControlratio);
					citemdata.GenInspectControlValue(m_CalibData.InspectPoint, m_dInspectratio);
					j++;
				}

				// The temperature row sets only its limits and target spec; no control or
				// inspection values are generated for it.
				if (m_CalibData.AuxTemperature)
				{
					WCalibItemData citemdata = chinfo.m_AuxTItemData;
					citemdata.InputMinValue = (dgv.Rows[j].Cells[1].Tag as CalibItem).ItemDoubleValue;
					citemdata.InputMaxValue = (dgv.Rows[j].Cells[2].Tag as CalibItem).ItemDoubleValue;
					citemdata.InspectInfo.TargetSpec = (dgv.Rows[j++].Cells[4].Tag as CalibItem).ItemDoubleValue;
				}
			}
		}
	}
}
