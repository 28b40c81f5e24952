/*
 * A single Init call fills one stored MyEDUsbDscr value with a fixed USB descriptor set. The set
 * holds the device descriptor, one configuration with a single vendor-class interface and two bulk
 * endpoints, and the language and three text string descriptors. The length fields of the device,
 * configuration, interface and endpoint descriptors come from Marshal.SizeOf of their structs, so
 * the declared layouts decide the sizes written. EDUsbDescriptor exposes the result after Init.
 */
using System;
using System.Runtime.InteropServices;

namespace MyLibrary
{
    public class MyUsbDescriptor
    {
        /// <summary>
        /// These go into bcdUSB, idVendor and idProduct; 0x0200 is binary-coded decimal for version
        /// 2.00.
        /// </summary>
        public const ushort USB_DEVDSCR_USB200 = 0x0200;
        public const ushort USB_DEVDSCR_VID = 0x2393;
        public const ushort USB_DEVDSCR_PID_ED2 = 0x0040;

        /// <summary>
        /// Init fills this in place, and until then its fields keep their default values.
        /// </summary>
        private MyEDUsbDscr m_EDUsbDescriptor;

        public MyEDUsbDscr EDUsbDescriptor
        {
            get { return m_EDUsbDescriptor; }
            set { m_EDUsbDescriptor = value; }
        }

        public void Init()
        {
            // bLength follows the marshalled struct size, so it tracks the declared layout. The
            // type codes used below (1, 2, 4, 5 and 3) are the standard device, configuration,
            // interface, endpoint and string descriptor types.
            m_EDUsbDescriptor.deviceDescriptor.bLength = (byte)Marshal.SizeOf(m_EDUsbDescriptor.deviceDescriptor);
            m_EDUsbDescriptor.deviceDescriptor.bDescriptorType = 0x01;
            m_EDUsbDescriptor.deviceDescriptor.bcdUSB = USB_DEVDSCR_USB200;
            m_EDUsbDescriptor.deviceDescriptor.bDeviceClass = 0;
            m_EDUsbDescriptor.deviceDescriptor.bDeviceSubClass = 0;
            m_EDUsbDescriptor.deviceDescriptor.bDeviceProtocol = 0;
            // Endpoint 0 carries 64-byte packets. String indexes 1–3 point to the manufacturer,
            // product and serial descriptors built at the end, and index 0 is the language list.
            m_EDUsbDescriptor.deviceDescriptor.bMaxPacketSize0 = 64;
            m_EDUsbDescriptor.deviceDescriptor.idVendor = USB_DEVDSCR_VID;
            m_EDUsbDescriptor.deviceDescriptor.idProduct = USB_DEVDSCR_PID_ED2;
            m_EDUsbDescriptor.deviceDescriptor.bcdDevice = 0x0000;
            m_EDUsbDescriptor.deviceDescriptor.iManufacturer = 1;
            m_EDUsbDescriptor.deviceDescriptor.iProduct = 2;
            m_EDUsbDescriptor.deviceDescriptor.iSerialNumber = 3;
            m_EDUsbDescriptor.deviceDescriptor.bNumConfigurations = 1;

            m_EDUsbDescriptor.configurationDescriptor.bLength = (byte)Marshal.SizeOf(m_EDUsbDescriptor.configurationDescriptor);
            m_EDUsbDescriptor.configurationDescriptor.bDescriptorType = 0x02;
            // wTotalLength sums the configuration, interface and both endpoint descriptors. Adding
            // or removing an endpoint means changing this sum and bNumEndpoints as well.
            m_EDUsbDescriptor.configurationDescriptor.wTotalLength = (ushort)(Marshal.SizeOf(m_EDUsbDescriptor.configurationDescriptor) + Marshal.SizeOf(m_EDUsbDescriptor.interfaceDescriptor)
                + Marshal.SizeOf(m_EDUsbDescriptor.endpoint1Descriptor) + Marshal.SizeOf(m_EDUsbDescriptor.endpoint2Descriptor));
            m_EDUsbDescriptor.configurationDescriptor.bNumInterfaces = 0x01;
            m_EDUsbDescriptor.configurationDescriptor.bConfigurationValue = 0x01;
            m_EDUsbDescriptor.configurationDescriptor.iConfiguration = 0x00;
            m_EDUsbDescriptor.configurationDescriptor.bmAttributes = 0xC0; // SelfPwered BUSPwered
            // USB 2.0 counts MaxPower in 2 mA units, so 50 means 100 mA.
            m_EDUsbDescriptor.configurationDescriptor.MaxPower = 50;

            m_EDUsbDescriptor.interfaceDescriptor.bLength = (byte)Marshal.SizeOf(m_EDUsbDescriptor.interfaceDescriptor);
            m_EDUsbDescriptor.interfaceDescriptor.bDescriptorType = 0x04;
            m_EDUsbDescriptor.interfaceDescriptor.bInterfaceNumber = 0x00;
            m_EDUsbDescriptor.interfaceDescriptor.bAlternateSetting = 0x00;
            m_EDUsbDescriptor.interfaceDescriptor.bNumEndpoints = 0x02;
            // Class 0xFF marks a vendor-specific interface, so no standard class driver applies.
            m_EDUsbDescriptor.interfaceDescriptor.bInterfaceClass = 0xFF;
            m_EDUsbDescriptor.interfaceDescriptor.bInterfaceSubClass = 0;
            m_EDUsbDescriptor.interfaceDescriptor.bInterfaceProtocol = 0;
            m_EDUsbDescriptor.interfaceDescriptor.iInterface = 0;

            m_EDUsbDescriptor.endpoint1Descriptor.bLength = (byte)Marshal.SizeOf(m_EDUsbDescriptor.endpoint1Descriptor);
            m_EDUsbDescriptor.endpoint1Descriptor.bDescriptorType = 0x05;
            m_EDUsbDescriptor.endpoint1Descriptor.bEndpointAddress = 0x01; // 0x01 OUT
            // Bit 5-4 : Sync Type, 0x00 = No Sync, Bit 3-2 : Isoc=00,Async=01,Adaptive=10,SYNC=11, Bit 1-0 : Bulk1Int2Isoc3
            m_EDUsbDescriptor.endpoint1Descriptor.bmAttributes = 0x02; // No Sync,Bulk
            // Length of the endpoint
            m_EDUsbDescriptor.endpoint1Descriptor.wMaxPacketSize = 64;   // Max xfer size is 64 bytes
            // Service interval in milliseconds    
            m_EDUsbDescriptor.endpoint1Descriptor.bInterval = 0x00;

            m_EDUsbDescriptor.endpoint2Descriptor.bLength = (byte)Marshal.SizeOf(m_EDUsbDescriptor.endpoint2Descriptor);
            m_EDUsbDescriptor.endpoint2Descriptor.bDescriptorType = 0x05;
            // Bit 7 of the address selects the IN direction, and the low four bits give endpoint
            // number 2.
            m_EDUsbDescriptor.endpoint2Descriptor.bEndpointAddress = 0x82; // 0x02 IN
            // Bit 5-4 : Sync Type, 0x00 = No Sync, Bit 3-2 : Isoc=00,Async=01,Adaptive=10,SYNC=11, Bit 1-0 : Bulk1Int2Isoc3
            m_EDUsbDescriptor.endpoint2Descriptor.bmAttributes = 0x02;       // No Sync,Bulk
            // Length of the endpoint
            m_EDUsbDescriptor.endpoint2Descriptor.wMaxPacketSize = 64;   // Max xfer size is 64 bytes
            // Service interval in milliseconds    
            m_EDUsbDescriptor.endpoint2Descriptor.bInterval = 0x00;

            // bLength 4 covers the two header bytes plus one two-byte language ID. Only cString[0]
            // falls inside that length, even though 128 entries are reserved.
            m_EDUsbDescriptor.stringDescriptorLangID.bLength = 4;
            m_EDUsbDescriptor.stringDescriptorLangID.bDescriptorType = 0x03;
            m_EDUsbDescriptor.stringDescriptorLangID.cString = new ushort[128];
            m_EDUsbDescriptor.stringDescriptorLangID.cString[0] = 0x0409;

            // Each string descriptor's bLength is two header bytes plus two bytes per UTF-16
            // character. For example, the 16 product characters give 34, and the rest of each
            // 128-entry array stays zero.
            char[] cManufacturer = "OBRITRA LAB".ToCharArray();
            char[] cProduct = new char[] { 'E', 'D', '2', ' ', 'V', 'e', 'r', '.', ' ', '1', '.', '0', '.', '0', '.', '0' };
            char[] cSerial = new char[] { 'N', 'o', ' ', 'd', 'e', 'f', 'i', 'n', 'e', 'd', ' ', ' ' };

            // A string longer than 126 characters would overflow this byte length, and one longer
            // than 128 would overflow cString.
            m_EDUsbDescriptor.stringDescriptorManufacturer.bLength = (byte)(cManufacturer.Length * 2 + 2);
            m_EDUsbDescriptor.stringDescriptorManufacturer.bDescriptorType = 0x03;
            m_EDUsbDescriptor.stringDescriptorManufacturer.cString = new ushort[128];
            for(int i=0;i<cManufacturer.Length;i++)
                m_EDUsbDescriptor.stringDescriptorManufacturer.cString[i] = cManufacturer[i];

            m_EDUsbDescriptor.stringDescriptorProduct.bLength = (byte)(cProduct.Length * 2 + 2);
            m_EDUsbDescriptor.stringDescriptorProduct.bDescriptorType = 0x03;
            m_EDUsbDescriptor.stringDescriptorProduct.cString = new ushort[128];
            for (int i = 0; i < cProduct.Length; i++)
                m_EDUsbDescriptor.stringDescriptorProduct.cString[i] = cProduct[i];

            m_EDUsbDescriptor.stringDescriptorSerial.bLength = (byte)(cSerial.Length * 2 + 2);
            m_EDUsbDescriptor.stringDescriptorSerial.bDescriptorType = 0x03;
            m_EDUsbDescriptor.stringDescriptorSerial.cString = new ushort[128];
            for (int i = 0; i < cSerial.Length; i++)
                m_EDUsbDescriptor.stringDescriptorSerial.cString[i] = cSerial[i];

            // Counts the string descriptors: the language list plus the manufacturer, product and
            // serial strings.
            m_EDUsbDescriptor.numString = 4;
        }
    }
}
