/*
 * Checks the main form's behaviour outside programming: the first-run warning, the device tree and
 * its groups, login, the tray, the about box, options and the hex binary editor. Each test makes a
 * DeviceCentre with a list of simulated device strings, shows it and queues dialog answers before
 * clicking a menu item. It then reads controls and private fields back by name or reads the INI
 * file and registry. The device list can be replaced during a test, and the tree is polled until
 * it follows.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using MyCyUSB;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Device strings here cover one per tree group, including an empty serial field (FX2) and a
    /// different first field (Old).
    /// </summary>
    public class MainWindowTests
    {
        private const string ZSharp = "0x2393;0x20;ZS1B14060012;Z# Ver. 1.1;OBRITRA Z#;1";
        private const string SP2 = "0x2393;0x10;SP2A14060001;SP2 Ver. 1.0;OBRITRA SP2;1";
        private const string FOX = "0x2393;0x100;FOXC14060003;FOX Ver. 1.0;OBRITRA FOX;2";
        private const string FX2 = "0x04B4;0x8613;;EZ-USB FX2;FX2 board;0";
        private const string Old = "0x0547;0x2001;OLD0001;Passive Load;OBRITRA Passive Load;0";

        [Fact]
        public void FirstRunWarningStoresTheChoice()
        {
            // The true argument goes with the warning dialog being answered on Show.
            using (DeviceCentre dc = new DeviceCentre(true))
            {
                // Ticking the checkbox before OK must store ShowWarning as false in the INI file.
                Dialogs.Answer<Warning>(w => { ((CheckBox)w.Controls["checkBoxDontShow"]).Checked = true; w.DialogResult = DialogResult.OK; });
                dc.Show();
                // A fresh INI reader is used, so the setting is read from the file and not from
                // the form's memory.
                DeviceCentreINIData ini = new DeviceCentreINIData(DeviceCentre.INIFile);
                ini.LoadINIFille();
                Assert.False(ini.ShowWarning);
                Assert.True(dc.Form.Visible);
            }
        }

        [Fact]
        public void TreeListsDevicesByGroupAndFollowsTheList()
        {
            using (DeviceCentre dc = new DeviceCentre(false, ZSharp, SP2, TestDevices.ED2, FOX, TestDevices.WC, FX2, Old))
            {
                dc.Show();
                Assert.Equal("ZS1B14060012 - Z# Ver. 1.1", dc.Group("tvDevsIM").Nodes[0].Text);
                // SP2 shows "serial - version", while the ED2 node puts version first and serial
                // second.
                Assert.Equal(new[] { "SP2A14060001 - SP2 Ver. 1.0", "ED2 Ver. 1.0.0.0 - ED2A0001" }, dc.Group("tvDevsPot").Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.Equal("FOXC14060003 - FOX Ver. 1.0", dc.Group("tvDevsFCM").Nodes[0].Text);
                // WC, FX2 and Old nodes show only the last name field of their device strings.
                Assert.Equal("OBRITRA WC", dc.Group("tvDevsOthers").Nodes[0].Text);
                Assert.Equal("FX2 board", dc.Group("tvDevsUndefine").Nodes[0].Text);
                Assert.Equal("OBRITRA Passive Load", dc.Group("tvDevsOld").Nodes[0].Text);
                // ED2 and WC nodes get their own context menus, checked by reference.
                Assert.Same(dc.Get<ContextMenuStrip>("contextMenuStripED2"), dc.Group("tvDevsPot").Nodes[1].ContextMenuStrip);
                Assert.Same(dc.Get<ContextMenuStrip>("contextMenuStripWC"), dc.Group("tvDevsOthers").Nodes[0].ContextMenuStrip);

                // Dropping ED2 and SP2 from the list must empty tvDevsPot; listing ED2 again adds
                // only it, so the group holds one node.
                dc.Devices.List(ZSharp, TestDevices.WC);
                Assert.True(TestPaths.WaitFor(() => dc.Group("tvDevsPot").Nodes.Count == 0));
                dc.Devices.List(ZSharp, TestDevices.WC, TestDevices.ED2);
                Assert.True(TestPaths.WaitFor(() => dc.Group("tvDevsPot").Nodes.Count == 1));
            }
        }

        [Fact]
        public void SelectingADeviceSetsTheMenusAndAWrongPasswordStaysGuest()
        {
            using (DeviceCentre dc = new DeviceCentre(false, TestDevices.ED2))
            {
                dc.Show();
                // Setting SelectedNode directly raises the selection logic that fills the status
                // label and menu availability.
                dc.Get<TreeView>("treeViewDevList").SelectedNode = dc.Group("tvDevsPot").Nodes[0];
                Assert.Equal("OBRITRA ED2(ED2A0001)", dc.Get<ToolStripItem>("tssLabelDevice").Text);
                Assert.True(dc.Get<ToolStripItem>("updateED2FileToolStripMenuItem").Available);
                Assert.False(dc.Get<ToolStripItem>("configurationToolStripMenuItem").Available);

                // A wrong password answered with OK must leave the authority at Guest and the
                // title unchanged.
                Dialogs.Answer<LogInForm>(f => { f.Controls["textBoxPassword"].Text = "wrong"; f.DialogResult = DialogResult.OK; });
                dc.Click("administratorToolStripMenuItem");
                Assert.Equal(LogInAuthority.Guest, dc.Get<LogInAuthority>("m_eLoginAuthority"));
                Assert.Equal("Device Centre", dc.Form.Text);

                // Forces Admin through the private field; the same menu item then logs out instead
                // of opening the login form.
                dc.Set("m_eLoginAuthority", LogInAuthority.Admin);
                dc.Click("administratorToolStripMenuItem");
                Assert.Equal(LogInAuthority.Guest, dc.Get<LogInAuthority>("m_eLoginAuthority"));
                // Logging out sets the menu text back to "Log in..".
                Assert.Equal("Log in..", dc.Get<ToolStripItem>("administratorToolStripMenuItem").Text);
            }
        }

        [Fact]
        public void ClosingHidesToTheTrayUntilTheIconIsDoubleClicked()
        {
            using (DeviceCentre dc = new DeviceCentre(false))
            {
                dc.Show();
                // Closing hides the form and shows the tray icon instead of ending it.
                dc.Form.Close();
                Assert.False(dc.Form.Visible);
                Assert.True(dc.Get<NotifyIcon>("trayicon").Visible);
                // The private double-click handler is invoked by reflection with null sender and
                // event arguments, so the handler must not use them.
                typeof(MyCyUSB.MyCyUSB).GetMethod("trayicon_MouseDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(dc.Form, new object[] { null, null });
                Assert.True(dc.Form.Visible);
                Assert.False(dc.Get<NotifyIcon>("trayicon").Visible);
            }
        }

        [Fact]
        public void AboutBoxShowsTitleAndVersion()
        {
            using (DeviceCentre dc = new DeviceCentre(false))
            {
                string shown = null;
                // Collects the window title and all control texts so both title and version can be
                // searched.
                Dialogs.Answer<AboutBoxDeviceCentre>(f => { shown = f.Text + "\n" + Dialogs.Texts(f); f.DialogResult = DialogResult.OK; });
                dc.Click("obritraLabDeviceCentreInformationToolStripMenuItem");
                Assert.Contains("About Device Centre", shown);
                // The version shown must be the assembly version of the main form's assembly.
                Assert.Contains("Version " + typeof(MyCyUSB.MyCyUSB).Assembly.GetName().Version, shown);
            }
        }

        [Fact]
        public void BinaryEditorShowsEditsAndSavesBytes()
        {
            string file = Path.GetTempFileName();
            // Bytes 0 to 19, so the editor text starts "00 01 02".
            File.WriteAllBytes(file, Enumerable.Range(0, 20).Select(i => (byte)i).ToArray());
            using (BinaryEditorForm editor = new BinaryEditorForm())
            {
                editor.OpenFile(file);
                TextBox hex = (TextBox)editor.Controls["textBoxHex"];
                Assert.StartsWith("00 01 02", hex.Text);
                // Only byte 15 prints as "0F", so the replace changes just that byte; the length
                // must stay 20.
                hex.Text = hex.Text.Replace("0F", "FF");
                Assert.True(editor.SaveFile(file));
                Assert.Equal(0xFF, File.ReadAllBytes(file)[15]);
                Assert.Equal(20, File.ReadAllBytes(file).Length);
                // An invalid token must make SaveFile return false and report the token in a
                // message box.
                hex.Text += " XY";
                string message = null;
                Dialogs.AnswerMessage(DialogResult.OK, m => message = m);
                Assert.False(editor.SaveFile(file));
                Assert.Contains("\"XY\" is not a hex byte.", message);
            }
            File.Delete(file);
        }

        [Fact]
        public void OptionsAreSavedAndSetTheStartupEntry()
        {
            using (DeviceCentre dc = new DeviceCentre(false))
            {
                // Both checkboxes are set and confirmed with OK; the INI file and the startup Run
                // value must both follow.
                Dialogs.Answer<OptionForm>(f => { ((CheckBox)f.Controls["checkBoxAutoUpdate"]).Checked = true; ((CheckBox)f.Controls["checkBoxStartup"]).Checked = true; f.DialogResult = DialogResult.OK; });
                dc.Click("optionToolStripMenuItem1");
                DeviceCentreINIData ini = new DeviceCentreINIData(DeviceCentre.INIFile);
                ini.LoadINIFille();
                Assert.True(ini.AutoUpdate && ini.RunWindStartup);
                RegistryKey run = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
                // The Run value must hold the running executable's path.
                Assert.Equal(Application.ExecutablePath, run.GetValue("Device Centre"));

                // Unchecking startup must remove the Run value, not just change it.
                Dialogs.Answer<OptionForm>(f => { ((CheckBox)f.Controls["checkBoxStartup"]).Checked = false; f.DialogResult = DialogResult.OK; });
                dc.Click("optionToolStripMenuItem1");
                Assert.Null(Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run").GetValue("Device Centre"));
            }
        }

        [Fact]
        public void CheckingAGroupChecksItsDevices()
        {
            using (DeviceCentre dc = new DeviceCentre(false, ZSharp, FOX))
            {
                dc.Show();
                // Checking the root must check devices in every group; unchecking one group
                // unchecks its device.
                dc.Get<TreeView>("treeViewDevList").Nodes["tvRoot"].Checked = true;
                Assert.True(dc.Group("tvDevsIM").Nodes[0].Checked);
                Assert.True(dc.Group("tvDevsFCM").Nodes[0].Checked);
                dc.Group("tvDevsIM").Checked = false;
                Assert.False(dc.Group("tvDevsIM").Nodes[0].Checked);
            }
        }
    }
}
