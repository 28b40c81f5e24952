// Stand-in for the Cypress CyUSB.NET library (CyUSB.dll) and the USB devices behind it.
// Only the members that this project calls. The devices are simulated (SimulatedDevices.cs):
// they are named in a device-list file given by the environment variable CYUSB_DEVICES and keep
// their memories in files beside it; see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace CyUSB
{
    public static class CyConst
    {
        public const byte DEVICES_CYUSB = 0x01;
    }

    /// <summary>
    /// One endpoint of a device; a transfer is handed to the device that owns it.
    /// </summary>
    public class CyUSBEndPoint
    {
        private readonly CyUSBDevice m_Device;
        private readonly int m_nIndex;

        internal CyUSBEndPoint(CyUSBDevice device, int index)
        {
            m_Device = device;
            m_nIndex = index;
        }

        /// <summary>
        /// Sends buf (OUT endpoints) or fills it (IN endpoints); len is the byte count, set to
        /// the count transferred.
        /// </summary>
        public bool XferData(ref byte[] buf, ref int len)
        {
            return m_Device.Transfer(m_nIndex, ref buf, ref len);
        }
    }

    public class USBDevice
    {
        private readonly TreeNode m_Tree;

        internal USBDevice()
        {
            m_Tree = new TreeNode();
            m_Tree.Tag = this;
        }

        public ushort VendorID { get; internal set; }
        public ushort ProductID { get; internal set; }
        public string FriendlyName { get; internal set; }
        public string SerialNumber { get; internal set; }
        public string Product { get; internal set; }

        /// <summary>
        /// The device's line in the list ("VVVV-PPPP-serial" as listed): who it is while attached,
        /// and its memories' folder.
        /// </summary>
        internal string ListKey;

        /// <summary>
        /// The device's node, its Tag the device itself.
        /// </summary>
        public TreeNode Tree
        {
            get
            {
                m_Tree.Text = FriendlyName;
                return m_Tree;
            }
        }
    }

    public class CyUSBDevice : USBDevice
    {
        private readonly CyUSBEndPoint[] m_EndPoints;
        internal SimulatedDevice Simulation;

        internal CyUSBDevice()
        {
            m_EndPoints = new CyUSBEndPoint[8];
            for (int i = 0; i < m_EndPoints.Length; i++)
                m_EndPoints[i] = new CyUSBEndPoint(this, i);
        }

        public ushort BcdDevice { get; internal set; }

        public CyUSBEndPoint[] EndPoints
        {
            get { return m_EndPoints; }
        }

        /// <summary>
        /// A device that is not attached, or has nothing simulated behind it, accepts no transfer.
        /// </summary>
        internal bool Transfer(int endpoint, ref byte[] buf, ref int len)
        {
            return Simulation != null && Simulation.Transfer(endpoint, ref buf, ref len);
        }

        public bool Reset()
        {
            if (Simulation == null)
                return false;
            Simulation.Reset();
            return true;
        }

        public bool ReConnect()
        {
            return Reset();
        }
    }

    /// <summary>
    /// A device with the Cypress FX2 chip, whose boot EEPROM holds its USB firmware (.iic).
    /// </summary>
    public class CyFX2Device : CyUSBDevice
    {
        public bool LoadEEPROM(string fwFile)
        {
            if (Simulation == null || !File.Exists(fwFile))
                return false;
            byte[] image = File.ReadAllBytes(fwFile);
            Memory boot = Simulation.BootEeprom;
            if (image.Length > boot.Size)
                return false;
            boot.Write(0, image);
            return true;
        }
    }

    public class USBEventArgs : EventArgs
    {
        public USBDevice Device;
        public string Product;
    }

    /// <summary>
    /// The attached devices: those named in the device-list file. The list is read again every
    /// half second; a device that appears or goes raises DeviceAttached or DeviceRemoved on the
    /// thread that created the list.
    /// </summary>
    public class USBDeviceList : IEnumerable
    {
        private readonly List<USBDevice> m_Devices = new List<USBDevice>();
        private readonly Timer m_Timer = new Timer();

        public event EventHandler DeviceAttached;
        public event EventHandler DeviceRemoved;

        public USBDeviceList(byte deviceMask)
        {
            m_Devices.AddRange(DeviceListFile.Read());
            m_Timer.Interval = 500;
            m_Timer.Tick += delegate { Refresh(); };
            m_Timer.Start();
        }

        public int Count
        {
            get { return m_Devices.Count; }
        }

        public USBDevice this[int index]
        {
            get { return m_Devices[index]; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_Devices.GetEnumerator();
        }

        /// <summary>
        /// Compares the device-list file with the attached devices and raises the events.
        /// </summary>
        public void Refresh()
        {
            List<USBDevice> now = DeviceListFile.Read();
            foreach (USBDevice old in m_Devices.ToArray())
            {
                if (now.Find(d => d.ListKey == old.ListKey) == null)
                {
                    m_Devices.Remove(old);
                    CyUSBDevice cy = old as CyUSBDevice;
                    if (cy != null)
                        cy.Simulation = null;
                    if (DeviceRemoved != null)
                        DeviceRemoved(this, new USBEventArgs { Device = old, Product = old.Product });
                }
            }
            foreach (USBDevice dev in now)
            {
                if (m_Devices.Find(d => d.ListKey == dev.ListKey) == null)
                {
                    m_Devices.Add(dev);
                    if (DeviceAttached != null)
                        DeviceAttached(this, new USBEventArgs { Device = dev, Product = dev.Product });
                }
            }
        }
    }
}
