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
        /// Pumps the window messages until the condition holds or the seconds pass.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 10)
        {
            for (int i = 0; i < seconds * 20 && !condition(); i++)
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
            Dialogs.Clear();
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
            return File.ReadAllBytes(MemoryPath(serial, name));
        }

        public string MemoryPath(string serial, string name)
        {
            return Directory.GetDirectories(Folder, "*-" + serial)[0] + "/" + name;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("CYUSB_DEVICES", null);
            Directory.Delete(Folder, true);
        }
    }
}

namespace Tests
{
    /// <summary>
    /// Device Centre's main window as Program starts it, on simulated devices, with its INI file
    /// made anew.
    /// </summary>
    internal sealed class DeviceCentre : IDisposable
    {
        public static readonly string INIFile = MyCyUSB.WCalibINIData.INIFile.Replace('\\', '/');
        public readonly TestDevices Devices;
        public readonly MyCyUSB.MyCyUSB Form;

        public DeviceCentre(bool showWarning, params string[] devices)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(INIFile));
            Directory.CreateDirectory("/etc/mono/registry/LocalMachine/software/microsoft/windows/currentversion/run");
            File.WriteAllText(INIFile, "[DeviceCentre]\nShowWarning=" + (showWarning ? 1 : 0) + "\n");
            Devices = new TestDevices(devices);
            Form = new MyCyUSB.MyCyUSB();
        }

        public void Show()
        {
            Form.Show();
            Application.DoEvents();
        }

        /// <summary>
        /// A private member of the window, as its handlers see it.
        /// </summary>
        public T Get<T>(string name)
        {
            return (T)typeof(MyCyUSB.MyCyUSB).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Form);
        }

        public void Set(string name, object value)
        {
            typeof(MyCyUSB.MyCyUSB).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Form, value);
        }

        public void Click(string menuItem)
        {
            Get<ToolStripItem>(menuItem).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Runs a handler of the window as its menu or event would.
        /// </summary>
        public void Handle(string handler, EventArgs e = null)
        {
            typeof(MyCyUSB.MyCyUSB).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(Form, new object[] { null, e ?? EventArgs.Empty });
            Application.DoEvents();
        }

        /// <summary>
        /// Selects the first device of a group, as a click on it does.
        /// </summary>
        public void Select(string group)
        {
            Get<TreeView>("treeViewDevList").SelectedNode = Group(group).Nodes[0];
        }

        public string Status
        {
            get { return Get<ToolStripItem>("tsslabelStatus").Text; }
        }

        public TreeNode Group(string name)
        {
            return Get<TreeView>("treeViewDevList").Nodes["tvRoot"].Nodes[name];
        }

        public void Dispose()
        {
            Form.Dispose();
            Devices.Dispose();
        }
    }

    internal static class Dialogs
    {
        private static readonly List<System.Windows.Forms.Timer> s_Pending = new List<System.Windows.Forms.Timer>();

        /// <summary>
        /// Forgets the answers that no dialog took, so that they answer nothing in a later test.
        /// </summary>
        public static void Clear()
        {
            foreach (System.Windows.Forms.Timer timer in s_Pending)
                timer.Dispose();
            s_Pending.Clear();
        }

        /// <summary>
        /// Answers the next dialog that matches when it opens (a modal dialog runs its own message
        /// loop, so the answer comes from a timer).
        /// </summary>
        public static void Answer(Func<Form, bool> match, Action<Form> answer)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            s_Pending.Add(timer);
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Visible && match(form))
                    {
                        timer.Stop();
                        timer.Dispose();
                        answer(form);
                        return;
                    }
                }
            };
            timer.Start();
        }

        public static void Answer<T>(Action<T> answer) where T : Form
        {
            Answer(f => f is T, f => answer((T)f));
        }

        /// <summary>
        /// Closes the next message box with the result given, handing on its text.
        /// </summary>
        public static void AnswerMessage(DialogResult result, Action<string> seen = null)
        {
            Answer(f => f.GetType().Name == "MessageBoxForm", f =>
            {
                if (seen != null)
                    seen(MessageText(f));
                f.DialogResult = result;
            });
        }

        /// <summary>
        /// Picks the file in the next file dialog (open or save) and presses its button.
        /// </summary>
        public static void AnswerFile(string path)
        {
            Answer(f => f.GetType().FullName.Contains("CommonDialog+DialogForm"), f =>
            {
                foreach (Control c in f.Controls)
                {
                    if (c is ComboBox && ((ComboBox)c).DropDownStyle != ComboBoxStyle.DropDownList)
                        c.Text = path;
                }
                foreach (Control c in f.Controls)
                {
                    if (c is Button && (c.Text == "Open" || c.Text == "Save"))
                        ((Button)c).PerformClick();
                }
            });
        }

        /// <summary>
        /// Closes the next message box whose text holds the words, with the result given.
        /// </summary>
        public static void AnswerMessage(string words, DialogResult result)
        {
            Answer(f => f.GetType().Name == "MessageBoxForm" && MessageText(f).Contains(words), f => f.DialogResult = result);
        }

        private static string MessageText(Form box)
        {
            return (string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box);
        }

        public static string Texts(Control control)
        {
            string text = control.Text;
            foreach (Control child in control.Controls)
                text += "\n" + Texts(child);
            return text;
        }
    }
}

namespace Tests
{
    /// <summary>
    /// Private members of a window, as its handlers see them.
    /// </summary>
    internal static class Reflect
    {
        private const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance;

        public static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, Flags).GetValue(target);
        }

        public static void Handle(object target, string handler, EventArgs e = null)
        {
            target.GetType().GetMethod(handler, Flags).Invoke(target, new object[] { null, e ?? EventArgs.Empty });
            Application.DoEvents();
        }
    }

    /// <summary>
    /// The calibration window as Device Centre opens it, with the INI file and the calibration
    /// folder made anew.
    /// </summary>
    internal sealed class CalibrationWindow : IDisposable
    {
        public static readonly string Folder = DeviceCentre.INIFile.Replace("/INI/DEVICE CENTRE.INI", "/Calibration");
        public readonly MyCyUSB.Calibration Form;

        public CalibrationWindow(string ini, Func<MyCyUSB.Calibration> create = null, bool emptyFolder = true)
        {
            if (create == null)
                Dialogs.Clear();
            Directory.CreateDirectory(Path.GetDirectoryName(DeviceCentre.INIFile));
            if (emptyFolder && Directory.Exists(Folder))
                Directory.Delete(Folder, true);
            Directory.CreateDirectory(Folder + "/Report");
            File.WriteAllText(DeviceCentre.INIFile, ini);
            Form = create == null ? new MyCyUSB.Calibration() : create();
        }

        public T Get<T>(string name)
        {
            return Reflect.Get<T>(Form, name);
        }

        public void Handle(string handler, EventArgs e = null)
        {
            Reflect.Handle(Form, handler, e);
        }

        public TreeNode Root
        {
            get { return Get<TreeView>("treeViewCalibList").Nodes["Node0"]; }
        }

        public void Dispose()
        {
            Form.Dispose();
        }
    }
}
