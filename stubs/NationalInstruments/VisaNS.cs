// Stand-in for National Instruments VISA (NationalInstruments.VisaNS) and the instrument behind
// it: a simulated Agilent 34410A multimeter. The instruments are the lines
// "VISA;<resource name>;<*IDN? answer>" of the device list named by CYUSB_DEVICES; the meter
// measures the bench that the simulated devices share (voltage, current) through its own
// error meter.gain and meter.offset; the WC box brings voltages to it with reversed poles.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using CyUSB;

namespace NationalInstruments.VisaNS
{
    public class VisaException : Exception
    {
        public VisaException(string message)
            : base(message)
        {
        }
    }

    public class ResourceManager
    {
        private static readonly ResourceManager s_Local = new ResourceManager();

        public static ResourceManager GetLocalManager()
        {
            return s_Local;
        }

        /// <summary>
        /// The instruments listed, as resource name and identity.
        /// </summary>
        private static Dictionary<string, string> Instruments()
        {
            Dictionary<string, string> found = new Dictionary<string, string>();
            if (File.Exists(DeviceListFile.FileName))
            {
                foreach (string line in File.ReadAllLines(DeviceListFile.FileName))
                {
                    string[] f = line.Trim().Split(';');
                    if (f.Length >= 3 && f[0] == "VISA")
                        found[f[1].Trim()] = f[2].Trim();
                }
            }
            return found;
        }

        /// <summary>
        /// The resource names that match the VISA pattern: "?" any one character, "*" any run,
        /// (a|b) either.
        /// </summary>
        public string[] FindResources(string expression)
        {
            string pattern = "^" + Regex.Escape(expression).Replace("\\?", ".").Replace("\\*", ".*").Replace("\\(", "(").Replace("\\)", ")").Replace("\\|", "|") + "$";
            List<string> names = new List<string>();
            foreach (string name in Instruments().Keys)
                if (Regex.IsMatch(name, pattern, RegexOptions.IgnoreCase))
                    names.Add(name);
            return names.ToArray();
        }

        public Session Open(string resourceName)
        {
            string identity;
            if (!Instruments().TryGetValue(resourceName, out identity))
                throw new VisaException("Resource not found: " + resourceName);
            return new MessageBasedSession(identity);
        }
    }

    public class Session : IDisposable
    {
        public int Timeout { get; set; }

        /// <summary>
        /// True once the session is closed: the instrument then takes nothing more from it.
        /// </summary>
        protected bool Disposed { get; private set; }

        public void Dispose()
        {
            Disposed = true;
        }
    }

    /// <summary>
    /// The simulated meter: answers *IDN?, takes :CONF:VOLT:DC and :CONF:CURR:DC, and measures
    /// with :MEAS:VOLT:DC? and :MEAS:CURR:DC?; other commands are errors.
    /// </summary>
    public class MessageBasedSession : Session
    {
        private readonly string m_strIdentity;

        internal MessageBasedSession(string identity)
        {
            m_strIdentity = identity;
        }

        public void Write(string command)
        {
            if (Disposed)
                throw new ObjectDisposedException("MessageBasedSession");
            string c = command.Trim().TrimEnd(';').ToUpperInvariant();
            if (c != ":CONF:VOLT:DC" && c != ":CONF:CURR:DC" && !c.StartsWith("*"))
                throw new VisaException("Undefined header: " + command);
        }

        public string Query(string command)
        {
            if (Disposed)
                throw new ObjectDisposedException("MessageBasedSession");
            string c = command.Trim().TrimEnd(';').ToUpperInvariant();
            if (c == "*IDN?")
                return m_strIdentity + "\n";
            if (c == ":MEAS:VOLT:DC?" || c == ":MEAS:CURR:DC?")
            {
                // The WC box brings a voltage to the meter with its poles reversed.
                double value = c == ":MEAS:VOLT:DC?" ? -SimulatedBench.Get("voltage", 0) : SimulatedBench.Get("current", 0);
                value = SimulatedBench.Through("meter", value);
                return value.ToString("+0.000000000E+00;-0.000000000E+00", CultureInfo.InvariantCulture) + "\n";
            }
            throw new VisaException("Query unanswered: " + command);
        }
    }
}
