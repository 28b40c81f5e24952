// Stand-in for the calibration server WPciServer (a server that commands the instruments'
// channels, which these machines lack). It keeps Device Centre's side of the link working for
// real: it creates "Wbcs Shared Memory" (WCalibServerHeader with its window, then one
// WCalibServerSM a channel), takes the ServerUserMsg messages posted to its window, sets the
// bench's output from the digital code it is sent, and posts message 1045 with the ADC code of
// what the bench reads back. Codes and values are converted with each channel's ranges from the
// CFG file that the calibration window exports; the output and the reading go through the
// bench's errors server.out and server.in. A channel's test status comes from the bench's
// server.status.<channel> (a TestStatus number).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CyUSB;
using MyCyUSB;

namespace WPciServer
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new ServerForm());
        }
    }

    class ServerForm : Form
    {
        private const int WM_ADC = 1045;
        private const int CHANNELS = 8;
        private static readonly string CFGFile = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/OBRITRA LAB/DEVICE CENTRE/Calibration/WPciServer.cfg";

        [DllImport("kernel32.dll")]
        private static extern IntPtr CreateFileMapping(IntPtr hFile, IntPtr attributes, uint protect, int sizeHigh, int sizeLow, string name);
        [DllImport("kernel32.dll")]
        private static extern IntPtr MapViewOfFile(IntPtr mapping, uint access, uint offsetHigh, uint offsetLow, UIntPtr bytes);
        [DllImport("user32.dll")]
        private static extern int PostMessage(IntPtr hwnd, int msg, int wParam, int lParam);

        private IntPtr m_pView;
        private IntPtr m_hClient;
        private WCalibCtrlMsgFrm m_Calib;
        private bool m_bCalibrating;
        private readonly Timer m_Timer = new Timer { Interval = 20 };

        public ServerForm()
        {
            Text = "WPciServer (stand-in)";
            ClientSize = new System.Drawing.Size(320, 40);
            m_Timer.Tick += delegate { Tick(); };
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            int size = Marshal.SizeOf(typeof(WCalibServerHeader)) + CHANNELS * Marshal.SizeOf(typeof(WCalibServerSM));
            m_pView = MapViewOfFile(CreateFileMapping(IntPtr.Zero, IntPtr.Zero, 4, 0, size, "Wbcs Shared Memory"), 6, 0, 0, UIntPtr.Zero);
            WCalibServerHeader header = new WCalibServerHeader { Channels = CHANNELS, ServerHWND = (int)Handle, CurrentRangeCount = 5, VoltageRangeCount = 1 };
            Marshal.StructureToPtr(header, m_pView, false);
            m_Timer.Start();
        }

        /// <summary>
        /// The ranges of a channel's frame in the CFG file: input min, max, output min, max;
        /// +-10 while there is none.
        /// </summary>
        private static double[] Frame(int channel, int frame)
        {
            double[] r = { -10, 10, -10, 10 };
            if (File.Exists(CFGFile))
            {
                using (BinaryReader b = new BinaryReader(File.OpenRead(CFGFile)))
                {
                    b.BaseStream.Seek(12 + 24 * 8 + channel * 480 + Math.Min(frame, 5) * 68 + 32, SeekOrigin.Begin);
                    for (int i = 0; i < 4; i++)
                        r[i] = b.ReadDouble();
                }
            }
            return r;
        }

        private static string Quantity(int frame)
        {
            return frame < 5 ? "current" : "voltage";
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            WCalibCtrlMsgFrm frame = new WCalibCtrlMsgFrm { lParam = (int)m.LParam };
            switch (m.Msg)
            {
                case (int)ServerUserMsg.WM_CONNECT:
                    m_hClient = m.WParam;
                    break;
                case (int)ServerUserMsg.WM_DISCONNECT:
                    m_hClient = IntPtr.Zero;
                    break;
                case (int)ServerUserMsg.WM_CALIBSTART:
                    m_Calib = frame;
                    m_bCalibrating = true;
                    break;
                case (int)ServerUserMsg.WM_CALIBEND:
                    m_bCalibrating = false;
                    break;
                case (int)ServerUserMsg.WM_CALIBDIGITALOUT:
                    {
                        // The output: the code across the frame's output span, voltage inverted.
                        int f = frame.calibInfo & 0x07;
                        double[] r = Frame(frame.chNo, f);
                        double value = frame.value * (r[3] - r[2]) / 65536 + r[2];
                        if (f >= 5)
                            value = -value;
                        bool on = (frame.calibInfo & 0x08) != 0;
                        SimulatedBench.Set(Quantity(f), on ? SimulatedBench.Through("server.out", value) : 0);
                        SimulatedBench.Set(f < 5 ? "voltage" : "current", 0);
                    }
                    break;
                case (int)ServerUserMsg.WM_CLOSE:
                    Close();
                    break;
            }
        }

        /// <summary>
        /// Posts what the connected channel reads, and keeps the channels' status.
        /// </summary>
        private void Tick()
        {
            int smSize = Marshal.SizeOf(typeof(WCalibServerSM)), status = (int)Marshal.OffsetOf(typeof(WCalibServerSM), "testStatus");
            for (int ch = 0; ch < CHANNELS; ch++)
            {
                IntPtr at = m_pView + Marshal.SizeOf(typeof(WCalibServerHeader)) + ch * smSize + status;
                Marshal.WriteInt32(at, (int)SimulatedBench.Get("server.status." + ch, (double)TestStatus.Wait));
            }
            if (m_hClient == IntPtr.Zero || !m_bCalibrating)
                return;
            int f = m_Calib.calibInfo & 0x07;
            double[] r = Frame(m_Calib.chNo, f);
            double reading = SimulatedBench.Through("server.in", SimulatedBench.Get(Quantity(f), 0));
            double code = Math.Max(0, Math.Min(65535, Math.Round((reading - r[0]) / (r[1] - r[0]) * 65535)));
            WCalibCtrlMsgFrm adc = m_Calib;
            adc.value = (ushort)((int)code ^ 0x8000);
            PostMessage(m_hClient, WM_ADC, 0, adc.lParam);
        }
    }
}
