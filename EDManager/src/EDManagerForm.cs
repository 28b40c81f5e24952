/*
 * Shows the sequence folders listed in an INI file, lists the files of the chosen folder, shows
 * live readings and sends a chosen file as a sequence to run. The INI file is read once, in the
 * constructor. The shared memory object needs the window handle, so it is made in OnHandleCreated,
 * and only then is the 500 ms timer that reads it on every tick switched on. Run writes the file
 * name into shared memory, raises the flag and sends the run message; WndProc clears the flag when
 * the completion message comes back.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MyLibrary;

namespace EDManager
{
    /// <summary>
    /// The ED Manager's window: the sequence folders of its INI file, the ED2's live readings that
    /// Device Centre writes into the "SI" shared memory, and the sequence file sent to Device
    /// Centre to apply.
    /// </summary>
    class EDManagerForm : Form
    {
        public static readonly string INIFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Zive Lab\Device Centre\SI\SI.INI";

        private SI_INIData m_INIData;
        private ShareMemoryEdustat m_ShareMemoryEdustat;
        /// <summary>
        /// Filled in place by GetNormalData on each tick and kept between ticks.
        /// </summary>
        private stShareMemoryEdustat m_sReadings;
        // Mono's WinForms posts its own message 0x401 to windows: an answer counts after a Run.
        private bool m_bSequenceSent;

        internal ListBox listBoxFolders = new ListBox();
        internal ListBox listBoxFiles = new ListBox();
        internal Label labelReadings = new Label();
        internal Label labelStatus = new Label();
        internal Button buttonRun = new Button();
        private Timer timerReadings = new Timer();

        public EDManagerForm()
        {
            Text = "ED Manager";
            ClientSize = new System.Drawing.Size(520, 330);
            listBoxFolders.SetBounds(10, 10, 500, 80);
            listBoxFiles.SetBounds(10, 100, 500, 120);
            labelReadings.SetBounds(10, 230, 500, 20);
            buttonRun.SetBounds(10, 260, 120, 25);
            buttonRun.Text = "Run";
            labelStatus.SetBounds(140, 265, 370, 20);
            Controls.AddRange(new Control[] { listBoxFolders, listBoxFiles, labelReadings, buttonRun, labelStatus });

            m_INIData = new SI_INIData(INIFile);
            m_INIData.LoadINIFille();
            // Read after LoadINIFille, so the list holds the folders that loading found.
            listBoxFolders.Items.AddRange(m_INIData.SeqListFolders.ToArray());
            listBoxFolders.SelectedIndexChanged += listBoxFolders_SelectedIndexChanged;
            buttonRun.Click += buttonRun_Click;
            timerReadings.Interval = 500;
            timerReadings.Tick += timerReadings_Tick;
        }

        #region Shared memory
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            m_ShareMemoryEdustat = new ShareMemoryEdustat(Handle, false, "SI");
            // Enabled here rather than in the constructor, so no tick runs before
            // m_ShareMemoryEdustat exists.
            timerReadings.Enabled = true;
        }

        internal void timerReadings_Tick(object sender, EventArgs e)
        {
            m_ShareMemoryEdustat.GetNormalData(ref m_sReadings);
            // Voltage and aux show four decimals, current six and temperature one: a voltage of
            // 1.23456 shows as 1.2346.
            labelReadings.Text = string.Format("Voltage {0:0.0000} V   Current {1:0.000000} A   Aux {2:0.0000} V   Temperature {3:0.0} C",
                m_sReadings.Voltage, m_sReadings.Current, m_sReadings.AuxVoltage, m_sReadings.Temperature);
        }

        protected override void WndProc(ref Message m)
        {
            // Default handling runs first for every message; the two cases below only add to it.
            base.WndProc(ref m);
            switch (m.Msg)
            {
                case (int)ShareMemoryMessage.RUN_SI:
                    WindowState = FormWindowState.Normal;
                    Activate();
                    break;
                case (int)ShareMemoryMessage.RUN_MM_RUN_SEQ_COMPLETED:
                    if (m_bSequenceSent)
                    {
                        labelStatus.Text = "Sequence applied";
                        // Cleared so that a later completion is not reported until the next Run.
                        m_bSequenceSent = false;
                    }
                    break;
            }
        }
        #endregion

        #region Sequence
        private void listBoxFolders_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Cleared first, so a missing folder or a null selection leaves the list empty rather
            // than showing the old folder's files.
            listBoxFiles.Items.Clear();
            string folder = listBoxFolders.SelectedItem as string;
            if (folder != null && Directory.Exists(folder))
                listBoxFiles.Items.AddRange(Directory.GetFiles(folder));
        }

        internal void buttonRun_Click(object sender, EventArgs e)
        {
            string file = listBoxFiles.SelectedItem as string;
            if (file == null)
                return;
            m_ShareMemoryEdustat.SetSeqFileName(file);
            // Set before the send, so a completion that arrives once the message is out already
            // finds it set.
            m_bSequenceSent = true;
            m_ShareMemoryEdustat.SendMessageToServer((int)ShareMemoryMessage.RUN_MM_RUN_SEQ);
            labelStatus.Text = "Sequence sent: " + Path.GetFileName(file);
        }
        #endregion
    }
}
