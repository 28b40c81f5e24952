/*
 * Checks three pieces in turn: the SI INI settings round trip, the shared memory that passes
 * readings, a file name and window messages between a server and a client, and the manager window
 * that reads that memory and sends back a chosen sequence. Each shared-memory test picks a fresh
 * GUID name, except the manager test, which must use the name "SI" that the window opens.
 * MessageForm records only message numbers of 0x400 and above, so the assertions see just the
 * application's own messages.
 */
using System;
using System.IO;
using EDManager;
using MyLibrary;
using Xunit;

namespace Tests
{
    public class SI_INIDataTests
    {
        [Fact]
        public void SavesAndLoadsTheUserFoldersAfterTheDefaultOne()
        {
            string file = Path.GetTempFileName();
            SI_INIData saved = new SI_INIData(file);
            saved.SeqListFolders.Add("/data/one");
            saved.SeqListFolders.Add("/data/two");
            saved.SaveINIFile();

            // A second instance on the same file, so the folders come only from what SaveINIFile
            // wrote.
            SI_INIData loaded = new SI_INIData(file);
            loaded.LoadINIFille();
            // Loading twice must leave exactly three entries, so a load replaces the list rather
            // than appending to it.
            loaded.LoadINIFille();

            Assert.Equal(new[] { loaded.SeqDefaultFolder, "/data/one", "/data/two" }, loaded.SeqListFolders);
            // The default folder is put at the head of the list on load but is never written to
            // the file.
            Assert.DoesNotContain(loaded.SeqDefaultFolder, File.ReadAllText(file));
            // The count key holds 2: only the user folders are counted, not the default one.
            Assert.Equal(2, new IniReadWrite().INIReadValue("SI", "SequenceUserFolderCount", 0, file));
            File.Delete(file);
        }
    }

    public class ShareMemoryEdustatTests
    {
        [Fact]
        public void ClientReadsWhatTheServerWritesAndGetsItsMessages()
        {
            string name = "Test-" + Guid.NewGuid().ToString("N");
            using (MessageForm serverForm = new MessageForm())
            using (MessageForm clientForm = new MessageForm())
            {
                // The true flag makes this instance the server; the client below opens the same
                // name with false.
                ShareMemoryEdustat server = new ShareMemoryEdustat(serverForm.Handle, true, name);
                ShareMemoryEdustat client = new ShareMemoryEdustat(clientForm.Handle, false, name);

                server.SetNormalData(1.5, -0.002, 0.25, 24.5);
                stShareMemoryEdustat readings = new stShareMemoryEdustat();
                client.GetNormalData(ref readings);
                Assert.Equal(new[] { 1.5, -0.002, 0.25, 24.5 }, new[] { readings.Voltage, readings.Current, readings.AuxVoltage, readings.Temperature });

                client.SetSeqFileName("/data/one/CV.seq");
                Assert.Equal("/data/one/CV.seq", server.GetSeqFileName());

                server.SendMessageToClient((int)ShareMemoryMessage.RUN_SI);
                client.SendMessageToServer((int)ShareMemoryMessage.RUN_MM_RUN_SEQ);
                // WaitFor pumps the message loop for up to ten seconds until each form has
                // recorded at least one message.
                Assert.True(TestPaths.WaitFor(() => clientForm.Messages.Count > 0 && serverForm.Messages.Count > 0));
                Assert.Equal((int)ShareMemoryMessage.RUN_SI, clientForm.Messages[0]);
                Assert.Equal((int)ShareMemoryMessage.RUN_MM_RUN_SEQ, serverForm.Messages[0]);
            }
        }

        [Fact]
        public void ClientWithoutServerLeavesReadingsAlone()
        {
            // No server has created memory under this new name, and the window handle is zero.
            ShareMemoryEdustat client = new ShareMemoryEdustat(IntPtr.Zero, false, "Test-" + Guid.NewGuid().ToString("N"));
            stShareMemoryEdustat readings = new stShareMemoryEdustat { Voltage = 3 };
            client.GetNormalData(ref readings);
            client.SendMessageToServer((int)ShareMemoryMessage.RUN_MM_RUN_SEQ);
            client.SendMessageToClient((int)ShareMemoryMessage.RUN_SI);
            // The client's handle stays zero and the send calls above must return without
            // throwing.
            Assert.Equal(IntPtr.Zero, client.m_pHandle);
            // GetNormalData leaves the ref struct as it was, so the 3 set beforehand survives.
            Assert.Equal(3, readings.Voltage);
        }
    }

    public class EDManagerTests
    {
        [Fact]
        public void ShowsDeviceCentreReadingsAndSendsTheChosenSequence()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string sequence = Path.Combine(folder, "CV.seq");
            File.WriteAllText(sequence, "");
            using (MessageForm deviceCentre = new MessageForm())
            {
                ShareMemoryEdustat server = new ShareMemoryEdustat(deviceCentre.Handle, true, "SI");
                server.SetNormalData(1.25, 0.001, 0.5, 23);
                using (EDManagerForm manager = new EDManagerForm())
                {
                    manager.Show();
                    // Calls the timer handler directly instead of waiting for the timer to fire.
                    manager.timerReadings_Tick(null, EventArgs.Empty);
                    // Shows the formats: 1.25 as 1.2500 (four decimals), 0.001 as 0.001000 (six),
                    // 23 as 23.0 (one); StartsWith allows more text after the temperature.
                    Assert.StartsWith("Voltage 1.2500 V   Current 0.001000 A   Aux 0.5000 V   Temperature 23.0 C", manager.labelReadings.Text);

                    manager.listBoxFolders.Items.Add(folder);
                    manager.listBoxFolders.SelectedItem = folder;
                    // The file is picked by its full path, so the test relies on the folder
                    // selection filling listBoxFiles with full paths.
                    manager.listBoxFiles.SelectedItem = sequence;
                    manager.buttonRun_Click(null, EventArgs.Empty);

                    Assert.True(TestPaths.WaitFor(() => deviceCentre.Messages.Count > 0));
                    Assert.Equal((int)ShareMemoryMessage.RUN_MM_RUN_SEQ, deviceCentre.Messages[0]);
                    Assert.Equal(sequence, server.GetSeqFileName());

                    // The server's completion message must change the status label once the loop
                    // is pumped.
                    server.SendMessageToClient((int)ShareMemoryMessage.RUN_MM_RUN_SEQ_COMPLETED);
                    Assert.True(TestPaths.WaitFor(() => manager.labelStatus.Text == "Sequence applied"));
                }
            }
            // Removed only after both windows are disposed.
            Directory.Delete(folder, true);
        }
    }
}
