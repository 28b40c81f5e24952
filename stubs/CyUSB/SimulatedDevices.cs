// Stand-in for the USB instruments themselves (part of the CyUSB stand-in): plain simulated
// devices that answer the project's protocols from their memories. Each memory is a file in the
// device's folder, so what a job wrote can be read back after the run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace CyUSB
{
    /// <summary>
    /// A device memory kept in a file; a new one is filled with the erased value.
    /// </summary>
    public class Memory
    {
        private readonly string m_strPath;
        private readonly byte m_Erased;

        public Memory(string path, int size, byte erased)
        {
            m_strPath = path;
            m_Erased = erased;
            Size = size;
            Created = !File.Exists(path);
            if (Created)
                Erase(0, size);
        }

        public int Size { get; private set; }

        /// <summary>
        /// True when this opening made the file: the device is new.
        /// </summary>
        public bool Created { get; private set; }

        public byte[] Read(int offset, int count)
        {
            byte[] data = new byte[count];
            using (FileStream fs = new FileStream(m_strPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                fs.Seek(offset, SeekOrigin.Begin);
                fs.Read(data, 0, count);
            }
            return data;
        }

        public void Write(int offset, byte[] data)
        {
            Write(offset, data, 0, data.Length);
        }

        public void Write(int offset, byte[] data, int start, int count)
        {
            if (offset < 0 || offset + count > Size)
                throw new ArgumentOutOfRangeException("offset");
            using (FileStream fs = new FileStream(m_strPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
            {
                fs.Seek(offset, SeekOrigin.Begin);
                fs.Write(data, start, count);
            }
        }

        public void Erase(int offset, int count)
        {
            byte[] erased = new byte[count];
            for (int i = 0; i < count; i++)
                erased[i] = m_Erased;
            Write(offset, erased);
        }
    }

    /// <summary>
    /// Named numbers kept as key=value lines in a file that other processes may read too.
    /// </summary>
    public class KeyValueFile
    {
        private static readonly object s_Lock = new object();
        private readonly string m_strPath;

        public KeyValueFile(string path)
        {
            m_strPath = path;
        }

        private Dictionary<string, string> Load()
        {
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(m_strPath))
            {
                foreach (string line in File.ReadAllLines(m_strPath))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                        values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
            return values;
        }

        /// <summary>
        /// Other processes (the meter, the calibration server) write the same file: a lock file
        /// made with CreateNew keeps their changes from overwriting each other. One left behind
        /// by a process that died is taken over after two seconds.
        /// </summary>
        private IDisposable CrossProcessLock()
        {
            string path = m_strPath + ".lock";
            for (int i = 0; ; i++)
            {
                try
                {
                    return new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.None, 1, FileOptions.DeleteOnClose);
                }
                catch (IOException)
                {
                    if (i == 2000)
                        File.Delete(path);
                    System.Threading.Thread.Sleep(1);
                }
            }
        }

        public double Get(string key, double defaultValue)
        {
            lock (s_Lock)
            {
                string value;
                return Load().TryGetValue(key, out value) ? double.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
            }
        }

        public void Set(string key, double value)
        {
            lock (s_Lock)
            using (CrossProcessLock())
            {
                Dictionary<string, string> values = Load();
                values[key] = value.ToString("R", CultureInfo.InvariantCulture);
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, string> kv in values)
                    lines.Add(kv.Key + "=" + kv.Value);
                // Written aside and renamed over the file, so that a reader in another process
                // never sees it half written.
                File.WriteAllLines(m_strPath + ".new", lines.ToArray());
                if (File.Exists(m_strPath))
                    File.Replace(m_strPath + ".new", m_strPath, null);
                else
                    File.Move(m_strPath + ".new", m_strPath);
            }
        }
    }

    /// <summary>
    /// The bench that the instruments share: what was last set as an output (voltage, current)
    /// is what the others measure, each through its own gain and offset error. Kept in bench.ini
    /// beside the device list, so that other processes (the meter, the calibration server) see
    /// it; the errors (ed2.out.gain, ed2.in.offset, meter.gain, ...) and the aux voltage and
    /// temperature at the bench (aux, temperature) are set there by the user.
    /// </summary>
    public static class SimulatedBench
    {
        private static KeyValueFile File
        {
            get { return new KeyValueFile(Path.Combine(DeviceListFile.Folder, "bench.ini")); }
        }

        public static double Get(string key, double defaultValue)
        {
            return File.Get(key, defaultValue);
        }

        public static void Set(string key, double value)
        {
            File.Set(key, value);
        }

        /// <summary>
        /// value seen through the error named prefix (prefix.gain, prefix.offset).
        /// </summary>
        public static double Through(string prefix, double value)
        {
            return value * Get(prefix + ".gain", 1.0) + Get(prefix + ".offset", 0.0);
        }
    }

    /// <summary>
    /// The device-list file named by CYUSB_DEVICES: one device a line,
    /// "vendor;product;serial;product string;friendly name;bcdDevice" (ids in hex with 0x), lines
    /// starting with # left out.
    /// </summary>
    public static class DeviceListFile
    {
        public static string FileName
        {
            get { return Environment.GetEnvironmentVariable("CYUSB_DEVICES") ?? ""; }
        }

        public static string Folder
        {
            get
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(FileName == "" ? "devices.txt" : FileName));
                return dir;
            }
        }

        internal static string Key(USBDevice dev)
        {
            return dev.VendorID.ToString("X4") + "-" + dev.ProductID.ToString("X4") + "-" + dev.SerialNumber;
        }

        public static List<USBDevice> Read()
        {
            List<USBDevice> devices = new List<USBDevice>();
            if (FileName == "" || !File.Exists(FileName))
                return devices;
            foreach (string raw in File.ReadAllLines(FileName))
            {
                string line = raw.Trim();
                if (line == "" || line.StartsWith("#"))
                    continue;
                string[] f = line.Split(';');
                if (f.Length < 6)
                    continue;
                ushort vid = Convert.ToUInt16(f[0].Trim(), 16);
                ushort pid = Convert.ToUInt16(f[1].Trim(), 16);
                CyUSBDevice dev = SimulatedDevice.IsFX2(vid, pid) ? new CyFX2Device() : new CyUSBDevice();
                dev.VendorID = vid;
                dev.ProductID = pid;
                dev.SerialNumber = f[2].Trim();
                dev.Product = f[3].Trim();
                dev.FriendlyName = f[4].Trim();
                dev.BcdDevice = Convert.ToUInt16(f[5].Trim());
                dev.ListKey = Key(dev);
                dev.Simulation = SimulatedDevice.Create(dev, Path.Combine(Folder, dev.ListKey));
                dev.Simulation.Enumerate(dev);
                devices.Add(dev);
            }
            return devices;
        }
    }

    /// <summary>
    /// A simulated device: takes what the host sends on an OUT endpoint and queues its answer for
    /// the next IN transfer.
    /// </summary>
    public abstract class SimulatedDevice
    {
        protected readonly string m_strFolder;
        private readonly Queue<byte[]> m_Replies = new Queue<byte[]>();
        private Memory m_BootEeprom;

        protected SimulatedDevice(string folder)
        {
            m_strFolder = folder;
            Directory.CreateDirectory(folder);
        }

        internal static bool IsFX2(ushort vid, ushort pid)
        {
            return vid == 0x04B4 || vid == 0x0547 || (vid == 0x2393 && pid != 0x40 && pid != 0x140);
        }

        internal static SimulatedDevice Create(USBDevice dev, string folder)
        {
            if (dev.VendorID == 0x2393 && dev.ProductID == 0x40)
                return new SimulatedED2(folder);
            if (dev.VendorID == 0x2393 && dev.ProductID == 0x140)
                return new SimulatedWCBox(folder);
            return new SimulatedFX2(folder, dev.ProductID);
        }

        /// <summary>
        /// The device's own state (modes, last values), in state.ini in its folder.
        /// </summary>
        protected KeyValueFile State
        {
            get { return new KeyValueFile(Path.Combine(m_strFolder, "state.ini")); }
        }

        protected Memory Open(string name, int size, byte erased)
        {
            return new Memory(Path.Combine(m_strFolder, name), size, erased);
        }

        /// <summary>
        /// The USB boot EEPROM (64 KiB) that holds an FX2 device's firmware image.
        /// </summary>
        internal Memory BootEeprom
        {
            get { return m_BootEeprom ?? (m_BootEeprom = Open("boot-eeprom.bin", 65536, 0xFF)); }
        }

        /// <summary>
        /// Gives the device the product id and serial number of the descriptors in its memory, as
        /// a host reads them when the device is attached; a blank memory leaves the list's values.
        /// </summary>
        internal virtual void Enumerate(USBDevice dev)
        {
        }

        /// <summary>
        /// Reads a descriptor block: the device descriptor, then descriptors one after another,
        /// each as long as its bLength; a string descriptor takes stringSlot bytes where that is
        /// not 0. The serial number is the string that the device descriptor's iSerialNumber names.
        /// </summary>
        protected static void Enumerate(USBDevice dev, byte[] block, int stringSlot)
        {
            if (block[0] != 18 || block[1] != 1)
                return;
            dev.ProductID = BitConverter.ToUInt16(block, 10);
            int offset = 0, strings = 0;
            while (offset + 2 <= block.Length && block[offset] >= 2 && offset + block[offset] <= block.Length)
            {
                if (block[offset + 1] == 3 && strings++ == block[16])
                {
                    dev.SerialNumber = System.Text.Encoding.Unicode.GetString(block, offset + 2, block[offset] - 2).TrimEnd('\0');
                    return;
                }
                offset += block[offset + 1] == 3 && stringSlot > 0 ? stringSlot : block[offset];
            }
        }

        protected void Reply(byte[] data)
        {
            m_Replies.Enqueue(data);
        }

        internal bool Transfer(int endpoint, ref byte[] buf, ref int len)
        {
            if (IsInEndpoint(endpoint))
            {
                // A read of nothing (a loopback of 0 bytes) completes with no answer queued.
                if (m_Replies.Count == 0)
                    return len == 0;
                byte[] reply = m_Replies.Dequeue();
                len = Math.Min(len, reply.Length);
                Array.Copy(reply, buf, len);
                return true;
            }
            byte[] data = new byte[len];
            Array.Copy(buf, data, len);
            return Receive(endpoint, data);
        }

        internal virtual void Reset()
        {
            m_Replies.Clear();
        }

        protected abstract bool IsInEndpoint(int endpoint);

        /// <summary>
        /// Handles what the host sent; false when the device does not understand it.
        /// </summary>
        protected abstract bool Receive(int endpoint, byte[] data);

        protected static int Int32At(byte[] b, int offset)
        {
            return BitConverter.ToInt32(b, offset);
        }
    }
}
