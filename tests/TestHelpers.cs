using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Window tests share Mono's one X11 connection: run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    internal static class TestPaths
    {
        /// <summary>
        /// The checkout's root folder, where DeviceCentre.sln lies.
        /// </summary>
        public static string Root
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "DeviceCentre.sln")))
                    dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        /// <summary>
        /// Pumps the window messages until the condition holds or ten seconds pass.
        /// </summary>
        public static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return condition();
        }
    }

    /// <summary>
    /// A window that keeps the numbers of the messages it gets.
    /// </summary>
    internal class MessageForm : Form
    {
        public readonly List<int> Messages = new List<int>();

        public MessageForm()
        {
            ShowInTaskbar = false;
            Show();
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg >= 0x400)
                Messages.Add(m.Msg);
            base.WndProc(ref m);
        }
    }
}

namespace Tests
{
    /// <summary>
    /// Simulated devices for a test: a device list in a new folder, named by CYUSB_DEVICES.
    /// </summary>
    internal sealed class TestDevices : IDisposable
    {
        public const string ED2 = "0x2393;0x40;ED2A0001;ED2 Ver. 1.0.0.0;OBRITRA ED2;1";
        public const string WC = "0x2393;0x140;WC0001;WCalib 1.0;OBRITRA WC;1";

        public readonly string Folder = Path.Combine(Path.GetTempPath(), "devices-" + Guid.NewGuid().ToString("N"));

        public TestDevices(params string[] devices)
        {
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("CYUSB_DEVICES", ListFile);
            List(devices);
        }

        public string ListFile
        {
            get { return Path.Combine(Folder, "devices.txt"); }
        }

        public void List(params string[] devices)
        {
            File.WriteAllLines(ListFile, devices);
        }

        public void Bench(params string[] lines)
        {
            File.WriteAllLines(Path.Combine(Folder, "bench.ini"), lines);
        }

        /// <summary>
        /// A memory of the device with this serial number.
        /// </summary>
        public byte[] Memory(string serial, string name)
        {
            return File.ReadAllBytes(Directory.GetDirectories(Folder, "*-" + serial)[0] + "/" + name);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("CYUSB_DEVICES", null);
            Directory.Delete(Folder, true);
        }
    }
}
