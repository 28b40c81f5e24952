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
