// Stand-in for the Cypress CyUSB.NET library (CyUSB.dll) and the USB devices behind it.
// Only the members that this project calls; the devices are simulated in this folder.
namespace CyUSB
{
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
    }

    public class CyUSBDevice : USBDevice
    {
        private readonly CyUSBEndPoint[] m_EndPoints;

        public CyUSBDevice()
        {
            m_EndPoints = new CyUSBEndPoint[8];
            for (int i = 0; i < m_EndPoints.Length; i++)
                m_EndPoints[i] = new CyUSBEndPoint(this, i);
        }

        public CyUSBEndPoint[] EndPoints
        {
            get { return m_EndPoints; }
        }

        /// <summary>
        /// A device with nothing simulated behind it accepts no transfer.
        /// </summary>
        internal virtual bool Transfer(int endpoint, ref byte[] buf, ref int len)
        {
            return false;
        }
    }
}
