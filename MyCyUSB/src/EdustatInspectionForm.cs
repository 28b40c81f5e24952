/*
 * Runs two hardware checks on the connected device and shows each test's status in the text of its
 * tree node. The EEPROM test runs on the UI thread and keeps the window responsive with
 * Application.DoEvents. It backs up the whole EEPROM, erases it, checks that it reads blank,
 * writes random data, checks that data, then restores the backup. The USB loopback test runs on
 * the BackgroundWorker for 500 cycles; each progress report carries a UserState tally to the UI,
 * and the completion handler turns Start back on. The node keys "InspectionList", "EEPRomTest" and
 * "USBLBTest" must match the names set on the tree in InitializeComponent.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MyCyUSB
{   
    public partial class EdustatInspectionForm : Form
    {
        // UserState class to report for specific needs.
        public class UserState
        {
            /// <summary>
            /// Counts loopback cycles whose echoed buffer matched writeBuffer exactly.
            /// </summary>
            public int trueCount;
            /// <summary>
            /// Counts cycles that completed without a driver error but whose echoed data differed.
            /// </summary>
            public int falseCount;
            public UserState()
            {
                trueCount = 0; // number of pass
                falseCount = 0; // number of fail
            }
        }

        Edustat m_Edustat;
        MyLibrary.EdustatDriver edDriver;
        /// <summary>
        /// A full EEPROM image taken at the start of EEPRomTest; the Restore phase writes it back
        /// whether or not the test passed.
        /// </summary>
        byte[] m_EepromBackup;
        
        public EdustatInspectionForm(Edustat edstat)
        {
            InitializeComponent();
            m_Edustat = edstat;
            // The driver wraps the device's USB handle, so the Edustat passed in must already hold
            // an open device.
            edDriver = new MyLibrary.EdustatDriver(edstat.USBDevice);
        }
        
        private void toolStripButtonStart_Click(object sender, EventArgs e)
        {
            // Start stays off until the tests end: the EEPROM test pumps messages while it runs.
            toolStripButtonStart.Enabled = false;
            // The EEPROM test finishes before the loopback test starts, so the two tests never use
            // the driver at the same time.
            if (treeViewInspection.Nodes["InspectionList"].Nodes["EEPRomTest"].Checked)
            {
                EEPRomTest();
            }
            if (treeViewInspection.Nodes["InspectionList"].Nodes["USBLBTest"].Checked)
            {
                backgroundWorkerInspection.RunWorkerAsync();
            }
            // If the worker is running, Start stays disabled here and
            // backgroundWorkerInspection_RunWorkerCompleted enables it again.
            toolStripButtonStart.Enabled = !backgroundWorkerInspection.IsBusy;
        }
        
        private bool USBLoobackTest(BackgroundWorker worker, DoWorkEventArgs e)
        {
            bool result = true;
            int cycleCount = 0;
            int cycleCountMax = 500;
            Random rnd = new Random();
            UserState userState = new UserState();

            while (cycleCount < cycleCountMax)
            {
                // writte a random binary data to USB
                int numByteToOperation = rnd.Next(0, 8000);
                int numByteToOperated = numByteToOperation;
                
                byte[] writeBuffer = new byte[numByteToOperation];
                byte[] readBuffer = new byte[numByteToOperation];
                
                for (int i = 0; i < numByteToOperation; i++)
                {
                    writeBuffer[i] = (byte) rnd.Next(0, 256);
                }

                for (int i = 0; i < numByteToOperation; i++)
                {
                    readBuffer[i] = 0x00;
                }

                // writeBuffer goes out and readBuffer is filled by ref for comparison. A nonzero
                // return ends the run with false and sends no further progress report.
                uint x = ((MyLibrary.EdustatInterface)edDriver).RequestRead(0x00, 0x00, writeBuffer, ref readBuffer, numByteToOperated);
                if (x != 0)
                {
                    result = false;
                    break;
                }
                else
                {
                    bool diff = false;
                    for (int i = 0; i < numByteToOperated; i++)
                    {
                        if (writeBuffer[i] != readBuffer[i])
                        {
                            diff = true;
                            // Setting i to the length ends the compare loop at the first differing
                            // byte.
                            i = numByteToOperated;
                        }
                    }

                    if (diff)
                    {
                        userState.falseCount++;
                    }
                    else
                    {
                        userState.trueCount++;
                    }

                    cycleCount++;
                    // The value is a percentage, for example cycle 250 of 500 gives 50. The same
                    // UserState instance goes with every report.
                    worker.ReportProgress((int)(cycleCount / (double)cycleCountMax * 100), userState);
                    System.Threading.Thread.Sleep(50); 
                }
            }
 
            return result;
        }

        private void EEPRomTest()
        {
            int i, j, k;
            String str;

            // back-up eeprom data
            str = "EEPROM Test - Backup..";
            treeViewInspection.Nodes["InspectionList"].Nodes["EEPRomTest"].Text = str;
            i = Edustat.EEP_SIZE;
            j = k = 0;
            m_EepromBackup = new byte[Edustat.EEP_SIZE];
            // i is the bytes still to read, j the chunk size (at most 512) and k the address. For
            // a size of 1200, the reads would be 512 at 0, 512 at 512 and 176 at 1024.
            while (i > 0)
            {
                j = (i > 512) ? 512 : i;
                byte[] readBuffer = new byte[j];
                edDriver.EEPROM_Read(k, ref readBuffer);
                for (int i2 = 0; i2 < j; i2++)
                {
                    m_EepromBackup[k + i2] = readBuffer[i2];
                }

                i -= j; // decrease remain data length
                k += j; //  next ReadData address
                Application.DoEvents();
            }
            // The 2-second pauses between phases do not pump messages, so the window is frozen for
            // that time.
            System.Threading.Thread.Sleep(2000);

            // erase
            int erasedAddress = 0;
            // The loop steps through 32-byte pages. It runs one more time with the address equal
            // to EEP_SIZE, so the label reaches "100.0%" without another erase.
            while (erasedAddress <= Edustat.EEP_SIZE)
            {
                // The format {1:0.0%} multiplies by 100, so 0.5 shows as "50.0%".
                str = String.Format("{0} {1:0.0%}", "EEPROM Test - Erase", erasedAddress / (double)Edustat.EEP_SIZE);
                treeViewInspection.Nodes["InspectionList"].Nodes["EEPRomTest"].Text = str;
                if (erasedAddress < Edustat.EEP_SIZE)
                {
                   edDriver.EEPROM_Erase(erasedAddress);
                }

                erasedAddress += 32;
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();
            }

            System.Threading.Thread.Sleep(2000);

            // verify
            str = "EEPROM Test - Verify..";
            treeViewInspection.Nodes["InspectionList"].Nodes["EEPRomTest"].Text = str;
            bool bPass = true;
            i = Edustat.EEP_SIZE;
            j = k = 0;
            while (i > 0)
            {
                j = (i > 512) ? 512 : i;
                byte[] readBuffer = new byte[j];
                edDriver.EEPROM_Read(k, ref readBuffer);
                for (int i2 = 0; i2 < j; i2++)
                {
                    // An erased EEPROM must read back 0xFF in every byte, so any other value fails
                    // this check.
                    if (readBuffer[i2] != 0xFF)
                    {
                        bPass = false;
                    }
                }

                i -= j; // decrease remain data length
                k += j; // next address
                // The verdict is shown only after the last chunk. A failure goes straight to the
                // restore.
                if (i == 0)
                {
                    str = (bPass == true) ? "EEPROM Test - Verify..OK" : "EEPROM Test - Verify..Failed";
                    treeViewInspection.Nodes["InspectionList"].Nodes["EEPRomTest"].Text = str;
                    if (bPass == false)
                    {
                        goto Restore;
                    }
                }
                Application.DoEvents();
            }
            System.Threading.Thread.Sleep(2000);

            // write
            erasedAddress = 0;
            byte[] writeBuffer = new byte[Edustat.EEP_SIZE];
            Random rnd = new Random();
            // Random test data for the whole EEPROM, kept so the second verify can compare each
            // byte read back against it.
            for (int i2 = 0; i2 < Edustat.EEP_SIZE; i2++)
            {
                writeBuffer[i2] = (byte) rnd.Next(0, 256);
            }
            while (erasedAddress <= Edustat.EEP_SIZE)
            {
                str = String.Format("{0} {1:0.0%}", "EEPROM Test - Write", erasedAddress / (double)Edustat.EEP_SIZE);
                treeViewInspection.Nodes["InspectionList"].Nodes["EEPRomTest"].Text = str;
                if (erasedAddress < Edustat.EEP_SIZE)
                {
                    byte[] writeBuf = new byte[32];
                    for (int i2 = 0; i2 < 32; i2++)
                    {
                        // This copies a full 32-byte page, so EEP_SIZE must be a multiple of 32 or
                        // the last copy would index past writeBuffer.
                        writeBuf[i2] = writeBuffer[erasedAddress + i2];
                    }
                    edDriver.EEPROM_PageWrite(erasedAddress, writeBuf);
                }

                erasedAddress += 32;
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();
            }
            System.Threading.Thread.Sleep(2000);

            // verify
            str = "EEPROM Test - Verify..";
            treeViewInspection.Nodes["InspectionList"].Nodes["EEPRomTest"].Text = str;
            bPass = true;
            i = Edustat.EEP_SIZE;
            j = k = 0;
            while (i > 0)
            {
                j = (i > 512) ? 512 : i;
                byte[] readBuffer = new byte[j];
                edDriver.EEPROM_Read(k, ref readBuffer);
                for (int i2 = 0; i2 < j; i2++)
                {
                    // k is the chunk's start address, so k + i2 points at the byte this read
                    // returned.
                    if (readBuffer[i2] != writeBuffer[k + i2])
                    {
                        bPass = false;
                    }
                }

                i -= j; // decrease remain data length
                k += j; // next address
                if (i == 0)
                {
                    str = (bPass == true) ? "EEPROM Test - Verify..OK" : "EEPROM Test - Verify..Failed";
                    treeViewInspection.Nodes["InspectionList"].Nodes["EEPRomTest"].Text = str;
                    if (bPass == false)
                    {
                        goto Restore;
                    }
                }
                Application.DoEvents();
            }
            System.Threading.Thread.Sleep(2000);

            // restore
        Restore:
            erasedAddress = 0;
            // Every path arrives here, including the jumps after a failed verify, so the device
            // always gets its backed-up contents back.
            while (erasedAddress <= Edustat.EEP_SIZE)
            {
                str = String.Format("{0} {1:0.0%}", "EEPROM Test - Restore", erasedAddress / (double)Edustat.EEP_SIZE);
                treeViewInspection.Nodes["InspectionList"].Nodes["EEPRomTest"].Text = str;
                if (erasedAddress < Edustat.EEP_SIZE)
                {
                    byte[] writeBuf = new byte[32];
                    for (int i2 = 0; i2 < 32; i2++)
                    {
                        // Like the write phase, this takes 32 bytes at a time from m_EepromBackup,
                        // which holds EEP_SIZE bytes.
                        writeBuf[i2] = m_EepromBackup[erasedAddress + i2];
                    }
                    edDriver.EEPROM_PageWrite(erasedAddress, writeBuf);
                }

                erasedAddress += 32;
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();
            }
            System.Threading.Thread.Sleep(2000);

            // Done
            str = (bPass == true) ? "EEPROM Test - Pass" : "EEPROM Test - Verify..Failed";
            // bPass still holds the result of the last verify that ran, so a failure shown earlier
            // is shown again after the restore.
            treeViewInspection.Nodes["InspectionList"].Nodes["EEPRomTest"].Text = str;
        }

        private void EdustatInspectionForm_Load(object sender, EventArgs e)
        {
            // Expands the list so both test nodes, and the status text shown in them, are visible
            // when the form opens.
            treeViewInspection.Nodes["InspectionList"].Expand();
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            edDriver.TECH_Start();
        }

        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            MyLibrary.stTaskByteArray taskArray;
            taskArray.taskData = new byte[1024];
            for (int i = 0; i < 1024; i++)
            {
                // The byte cast wraps, so the 1024 bytes repeat 0 to 255 four times.
                taskArray.taskData[i] = (byte)i;
            }
            edDriver.TECH_SetSeqData(0x00, taskArray);
        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            MyLibrary.stTaskByteArray taskArray;
            taskArray.taskData = new byte[1024];
            // The driver fills taskArray by ref into a 1024-byte buffer, with 0x01 as the first
            // argument.
            edDriver.TECH_GetSeqData(0x01, ref taskArray);
        }

        private void backgroundWorkerInspection_DoWork(object sender, DoWorkEventArgs e)
        {   
            // if I need the worker instance in method taht is called here
            BackgroundWorker worker = sender as BackgroundWorker;
            // e.Result takes the bool from USBLoobackTest, and
            // backgroundWorkerInspection_RunWorkerCompleted reads it back.
            e.Result = USBLoobackTest(worker, e);
        }

        private void backgroundWorkerInspection_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Each ReportProgress call in USBLoobackTest passes a UserState, so this cast gets
            // that object.
            UserState userState = e.UserState as UserState;
            String str = "USB Loopback Test - True : " + userState.trueCount.ToString() + ", False : " + userState.falseCount.ToString();
            treeViewInspection.Nodes["InspectionList"].Nodes["USBLBTest"].Text = str;
            progressBarUsbTest.Value = e.ProgressPercentage;
        }

        private void backgroundWorkerInspection_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            toolStripButtonStart.Enabled = true;
            // A false result means the driver returned an error. The node then shows "Comm Error"
            // in place of the last true/false tally.
            bool isSucceeded = (bool)e.Result;
            if (isSucceeded == false)
            {
                String str = "USB Loopback Test - Comm Error"; 
                treeViewInspection.Nodes["InspectionList"].Nodes["USBLBTest"].Text = str;
            }
        }
    }
}
