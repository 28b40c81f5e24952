/*
 * Gives the small dialogs a shared layout and carries their values. DialogForm stacks each field
 * under the last one and tracks the next free top in m_nNextTop. Each subclass adds its fields in
 * its constructor and calls AddButtons last, since the buttons go at the current top and the
 * form's height is set from it. The option forms copy their INI data into the controls when
 * INIData is set and write the controls back into the same object when it is read.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace MyCyUSB
{
    /// <summary>
    /// The plain dialog that the small forms share: a column of labelled fields, then OK and
    /// Cancel.
    /// </summary>
    public class DialogForm : Form
    {
        /// <summary>
        /// The top of the next field; each field moves it down by its height plus 8.
        /// </summary>
        private int m_nNextTop = 12;

        public DialogForm(string title)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 60);
        }

        /// <summary>
        /// Adds a control under the last one, with a label on its left when label is given.
        /// </summary>
        protected T AddField<T>(string label, T control) where T : Control
        {
            // The label sits 3 pixels below the control's top to line up with its text.
            if (label != null)
                Controls.Add(new Label { Text = label, Left = 12, Top = m_nNextTop + 3, Width = 120 });
            // A labelled field spans 140 to 340 and an unlabelled one 12 to 342, both inside the
            // 360-wide form.
            control.Left = label != null ? 140 : 12;
            control.Top = m_nNextTop;
            control.Width = label != null ? 200 : 330;
            Controls.Add(control);
            // A control 20 high placed at 12 moves the next field to 40.
            m_nNextTop += control.Height + 8;
            return control;
        }

        /// <summary>
        /// Adds OK and Cancel under the fields.
        /// </summary>
        protected void AddButtons()
        {
            // With the default button width of 75, OK spans 184 to 259 and Cancel 268 to 343.
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 184, Top = m_nNextTop + 4, Name = "buttonOK" };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 268, Top = m_nNextTop + 4, Name = "buttonCancel" };
            Controls.Add(ok);
            Controls.Add(cancel);
            // In a dialog shown with ShowDialog, Enter clicks OK and Escape clicks Cancel, and
            // each closes it with its DialogResult.
            AcceptButton = ok;
            CancelButton = cancel;
            // Leaves room below the last field for the buttons, which sit 4 pixels down from it.
            ClientSize = new Size(360, m_nNextTop + 40);
        }
    }

    public class LogInForm : DialogForm
    {
        private TextBox textBoxPassword = new TextBox { PasswordChar = '*', Name = "textBoxPassword" };

        public LogInForm()
            : base("Log in")
        {
            AddField("Password", textBoxPassword);
            AddButtons();
        }

        public string Password
        {
            // Read-only: the dialog gives back what was typed but cannot be filled in.
            get { return textBoxPassword.Text; }
        }
    }

    public class Warning : DialogForm
    {
        private CheckBox checkBoxDontShow = new CheckBox { Text = "Do not show this warning again", Name = "checkBoxDontShow" };

        public Warning()
            : base("Warning")
        {
            // The explicit height of 60 gives the two-sentence text room to wrap across the
            // 330-pixel width that AddField gives it.
            AddField(null, new Label
            {
                Text = "Updating firmware or changing the serial number or configuration of an instrument can leave it unusable. "
                    + "Do not disconnect an instrument while Device Centre works on it.",
                Height = 60
            });
            AddField(null, checkBoxDontShow);
            AddButtons();
        }

        public bool ShowWarning
        {
            // Inverted: ticking the box turns the warning off.
            get { return !checkBoxDontShow.Checked; }
        }
    }

    public class SerialSetForm : DialogForm
    {
        /// <summary>
        /// MaxLength limits typing to the twelve characters of a serial number; text put in through
        /// SerialNo is not cut to it.
        /// </summary>
        private TextBox textBoxSerial = new TextBox { MaxLength = 12, Name = "textBoxSerial" };

        public SerialSetForm()
            : base("Serial Number")
        {
            AddField("Serial number", textBoxSerial);
            AddButtons();
        }

        public string SerialNo
        {
            get { return textBoxSerial.Text; }
            set { textBoxSerial.Text = value; }
        }
    }

    public class Paste_Range : DialogForm
    {
        /// <summary>
        /// Both ends range over channels 0 to 255; the form does not require the start to be at
        /// most the end.
        /// </summary>
        private NumericUpDown numericStart = new NumericUpDown { Maximum = 255, Name = "numericStart" };
        private NumericUpDown numericEnd = new NumericUpDown { Maximum = 255, Name = "numericEnd" };

        public Paste_Range()
            : base("Paste Range")
        {
            AddField("From channel", numericStart);
            AddField("To channel", numericEnd);
            AddButtons();
        }

        public int Start
        {
            get { return (int)numericStart.Value; }
            set { numericStart.Value = value; }
        }

        public int End
        {
            get { return (int)numericEnd.Value; }
            set { numericEnd.Value = value; }
        }
    }

    public class OptionForm : DialogForm
    {
        private CheckBox checkBoxShowWarning = new CheckBox { Text = "Show the warning at start", Name = "checkBoxShowWarning" };
        private CheckBox checkBoxAutoUpdate = new CheckBox { Text = "Look for updates at start", Name = "checkBoxAutoUpdate" };
        private CheckBox checkBoxStartup = new CheckBox { Text = "Run when Windows starts", Name = "checkBoxStartup" };
        private DeviceCentreINIData m_INIData;

        public OptionForm()
            : base("Option")
        {
            AddField(null, checkBoxShowWarning);
            AddField(null, checkBoxAutoUpdate);
            AddField(null, checkBoxStartup);
            AddButtons();
        }

        public DeviceCentreINIData INIData
        {
            get
            {
                // Set INIData before reading it: the getter writes the check boxes into the object
                // the setter stored and returns that object.
                m_INIData.ShowWarning = checkBoxShowWarning.Checked;
                m_INIData.AutoUpdate = checkBoxAutoUpdate.Checked;
                m_INIData.RunWindStartup = checkBoxStartup.Checked;
                return m_INIData;
            }
            set
            {
                m_INIData = value;
                checkBoxShowWarning.Checked = value.ShowWarning;
                checkBoxAutoUpdate.Checked = value.AutoUpdate;
                checkBoxStartup.Checked = value.RunWindStartup;
            }
        }
    }

    public class WCalibOptionForm : DialogForm
    {
        private CheckBox checkBoxLoadPrevious = new CheckBox { Text = "Load the previous file", Name = "checkBoxLoadPrevious" };
        private TextBox textBoxServerPath = new TextBox { Name = "textBoxServerPath" };
        private CheckBox checkBoxServerStatus = new CheckBox { Text = "Display the server's channel status", Name = "checkBoxServerStatus" };
        private WCalibINIData m_INIData;

        public WCalibOptionForm()
            : base("Calibration Option")
        {
            AddField(null, checkBoxLoadPrevious);
            AddField("Server program", textBoxServerPath);
            AddField(null, checkBoxServerStatus);
            AddButtons();
        }

        public WCalibINIData INIData
        {
            get
            {
                // Same order as OptionForm: INIData must be set first, and the getter stores the
                // path text as typed.
                m_INIData.LoadPreviousFile = checkBoxLoadPrevious.Checked;
                m_INIData.WPciServerPath = textBoxServerPath.Text;
                m_INIData.DisplayServerStatus = checkBoxServerStatus.Checked;
                return m_INIData;
            }
            set
            {
                m_INIData = value;
                checkBoxLoadPrevious.Checked = value.LoadPreviousFile;
                textBoxServerPath.Text = value.WPciServerPath;
                checkBoxServerStatus.Checked = value.DisplayServerStatus;
            }
        }
    }

    public class AboutBoxDeviceCentre : DialogForm
    {
        public AboutBoxDeviceCentre()
            : base("About")
        {
            // Replaces the "About" given to the base with "About" and the assembly's title.
            Text = "About " + AssemblyTitle;
            AddField(null, new Label { Text = AssemblyProduct, Name = "labelProductName" });
            AddField(null, new Label { Text = "Version " + AssemblyVersion, Name = "labelVersion" });
            AddButtons();
        }

        public string AssemblyTitle
        {
            get { return ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute))).Title; }
        }

        public string AssemblyProduct
        {
            get { return ((AssemblyProductAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute))).Product; }
        }

        public string AssemblyVersion
        {
            // The four-part version, such as 1.0.0.0.
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }
    }
}
