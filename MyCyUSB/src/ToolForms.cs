/*
 * Small tool windows: a hex editor for any file, a loopback tester that sends random blocks to the
 * instrument and compares what comes back, a manual calibration dialog that sets a control value
 * and reads measured data, and a read-only list of one channel item's calibration values. Every
 * form builds its controls in code; the two dialogs lay them out with DialogForm's AddField and
 * AddButtons. Device work goes through an EdustatInterface built from a CyUSBDevice or an Edustat
 * passed in, and runs on the UI thread.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using CyUSB;
using MyLibrary;

namespace MyCyUSB
{
    /// <summary>
    /// Opens a file, shows its bytes in hex, 16 to a line, and saves them as edited.
    /// </summary>
    public class BinaryEditorForm : Form
    {
        private ToolStrip toolStrip = new ToolStrip();
        private TextBox textBoxHex = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Name = "textBoxHex" };
        private OpenFileDialog openFileDialog = new OpenFileDialog { Filter = "All files (*.*)|*.*" };
        private SaveFileDialog saveFileDialog = new SaveFileDialog { Filter = "All files (*.*)|*.*" };
        private string m_strFileName;

        public BinaryEditorForm()
        {
            Text = "Binary Editor";
            ClientSize = new System.Drawing.Size(560, 420);
            textBoxHex.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9);
            toolStrip.Items.Add("Open", null, toolStripButtonOpen_Click);
            toolStrip.Items.Add("Save", null, toolStripButtonSave_Click);
            Controls.Add(textBoxHex);
            Controls.Add(toolStrip);
        }

        public void OpenFile(string fileName)
        {
            byte[] data = File.ReadAllBytes(fileName);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
                sb.Append(data[i].ToString("X2")).Append(i % 16 == 15 ? Environment.NewLine : " ");
            textBoxHex.Text = sb.ToString();
            m_strFileName = fileName;
            Text = "Binary Editor - " + Path.GetFileName(fileName);
        }

        /// <summary>
        /// Writes the bytes as the text shows them; false when the text holds something that is
        /// not a hex byte.
        /// </summary>
        public bool SaveFile(string fileName)
        {
            // Splitting on any whitespace and dropping empty entries makes line breaks and extra
            // spaces irrelevant; the bytes keep their order in the text.
            string[] words = textBoxHex.Text.Split(new[] { ' ', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            byte[] data = new byte[words.Length];
            for (int i = 0; i < words.Length; i++)
            {
                // HexNumber takes one or two digits without a prefix, so "A" is 10, while "1FF"
                // overflows a byte and fails; the first bad word stops the save before anything is
                // written.
                if (!byte.TryParse(words[i], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out data[i]))
                {
                    MessageBox.Show("\"" + words[i] + "\" is not a hex byte.", "Binary Editor", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            File.WriteAllBytes(fileName, data);
            // Remembered so the next Save dialog starts from this name.
            m_strFileName = fileName;
            return true;
        }

        private void toolStripButtonOpen_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() == DialogResult.OK)
                OpenFile(openFileDialog.FileName);
        }

        private void toolStripButtonSave_Click(object sender, EventArgs e)
        {
            // Empty until a file has been opened or saved, so the first dialog starts without a
            // name.
            saveFileDialog.FileName = m_strFileName;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
                SaveFile(saveFileDialog.FileName);
        }
    }

    /// <summary>
    /// Sends random data to the ED2 with the loopback command and counts how many came back
    /// equal.
    /// </summary>
    public class FormLoopbackTest : Form
    {
        private EdustatInterface m_Interface;
        private Button buttonStart = new Button { Text = "Start", Left = 12, Top = 12, Name = "buttonStart" };
        private NumericUpDown numericCount = new NumericUpDown { Minimum = 1, Maximum = 10000, Value = 100, Left = 100, Top = 12, Name = "numericCount" };
        internal Label labelResult = new Label { Left = 12, Top = 48, Width = 300, Name = "labelResult" };

        public FormLoopbackTest(CyUSBDevice device)
        {
            m_Interface = new EdustatInterface(device);
            Text = "Loopback Test";
            ClientSize = new System.Drawing.Size(330, 80);
            buttonStart.Click += buttonStart_Click;
            Controls.AddRange(new Control[] { buttonStart, numericCount, labelResult });
        }

        internal void buttonStart_Click(object sender, EventArgs e)
        {
            Random rnd = new Random();
            int count = (int)numericCount.Value, equal = 0;
            for (int n = 0; n < count; n++)
            {
                // Random.Next excludes its upper bound, so each round sends between 1 and 7999
                // bytes.
                byte[] sent = new byte[rnd.Next(1, 8000)];
                rnd.NextBytes(sent);
                byte[] back = new byte[sent.Length];
                // A round counts only when the request returns 0 and the bytes match; the arrays
                // have the same length, so equal Base64 strings mean equal bytes.
                if (m_Interface.RequestRead(EdustatDriver.CMD_TEST_LOOPBACK, 0x00, sent, ref back, back.Length) == 0
                    && Convert.ToBase64String(sent) == Convert.ToBase64String(back))
                    equal++;
                labelResult.Text = string.Format("Equal : {0} / {1}", equal, n + 1);
                // Lets the label repaint and the window respond between rounds, since the whole
                // loop runs inside the click handler.
                Application.DoEvents();
            }
        }
    }

    /// <summary>
    /// Manual calibration of one ED2 item: the user sets control values and reads the ED2.
    /// </summary>
    public class ManuCalibForm : DialogForm
    {
        private Edustat m_Edustat;
        private TextBox textBoxValue = new TextBox { Text = "0", Name = "textBoxValue" };
        private Button buttonSet = new Button { Text = "Set", Name = "buttonSet" };
        private Button buttonRead = new Button { Text = "Read", Name = "buttonRead" };
        internal Label labelRead = new Label { Height = 40, Name = "labelRead" };

        public ManuCalibForm(EdustatCalibItemData item, Edustat edustat)
            : base("Manual Calibration - " + item.ItemType + " " + item.ItemMode)
        {
            m_Edustat = edustat;
            AddField("Control value", textBoxValue);
            AddField(null, buttonSet);
            AddField(null, buttonRead);
            AddField(null, labelRead);
            AddButtons();
            buttonSet.Click += buttonSet_Click;
            buttonRead.Click += buttonRead_Click;
        }

        internal void buttonSet_Click(object sender, EventArgs e)
        {
            double value;
            // Parsed with the invariant culture, so the decimal point is '.'; text that does not
            // parse sends nothing.
            if (double.TryParse(textBoxValue.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                m_Edustat.Calib_SetCtrlVal(value);
        }

        internal void buttonRead_Click(object sender, EventArgs e)
        {
            stCalibData data;
            // Fills voltage, current, auxiliary voltage and temperature, shown with fixed
            // decimals: nine for current, six for the voltages, two for temperature.
            m_Edustat.Calib_ReadData(out data);
            labelRead.Text = string.Format(CultureInfo.InvariantCulture, "V {0:0.000000}  I {1:0.000000000}\nAux {2:0.000000}  Temp {3:0.00}",
                data.dVoltage, data.dCurrent, data.dAuxVoltage, data.dTemperature);
        }
    }

    /// <summary>
    /// Shows one WBCS item's calibration values.
    /// </summary>
    public class ManualCalibForm : DialogForm
    {
        internal ListBox listBoxValues = new ListBox { Height = 200, Name = "listBoxValues" };

        public ManualCalibForm()
            : base("Manual Calibration")
        {
            AddField(null, listBoxValues);
            AddButtons();
        }

        public WCalibItemData ItemData
        {
            set
            {
                listBoxValues.Items.Clear();
                // A null item clears the list but leaves the previous title.
                if (value == null)
                    return;
                // ChannelNo is shown from 1, so channel 0 appears as CH1.
                Text = "Manual Calibration - CH" + (value.ChannelNo + 1) + " " + value.ItemType + " " + value.ItemIndex;
                WCalib_CalibData calib = value.CalibInfo;
                // One line per point, counted from RealControlValues; the code, DVM and read
                // arrays are indexed alike, so they must be at least as long.
                for (int i = 0; i < calib.RealControlValues.Length; i++)
                    listBoxValues.Items.Add(string.Format("[{0}] Code {1}  Control {2:G6}  DVM {3:G6}  Read {4:G6}", i,
                        calib.DigitControlValues[i], calib.RealControlValues[i], calib.RealDVMValues[i], calib.RealReadValues[i]));
                // G6 shows up to six significant digits, so a gain of 1.0000012 appears as 1.
                listBoxValues.Items.Add(string.Format("Out gain {0:G6}  offset {1:G6}", value.ResultInfo.OutGain, value.ResultInfo.OutOffset));
                listBoxValues.Items.Add(string.Format("In gain {0:G6}  offset {1:G6}", value.ResultInfo.InGain, value.ResultInfo.InOffset));
            }
        }
    }
}
