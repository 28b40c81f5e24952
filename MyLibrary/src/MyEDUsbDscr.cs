/*
 * Byte-packed structs for the standard USB device, configuration, interface and endpoint
 * descriptors, so that marshalling gives their wire sizes of 18, 9, 9 and 7 bytes. MyEDUsbDscr
 * nests them in EEPROM order, then adds four fixed 258-byte string slots and a count byte.
 */
using System;
using System.Runtime.InteropServices;

namespace MyLibrary
{
    /// <summary>
    /// Standard USB descriptors, byte-packed as they travel on the wire.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UsbDeviceDescriptor
    {
        public byte bLength;
        public byte bDescriptorType;
        public ushort bcdUSB;
        public byte bDeviceClass;
        public byte bDeviceSubClass;
        public byte bDeviceProtocol;
        public byte bMaxPacketSize0;
        /// <summary>
        /// With Pack = 1, idVendor sits at offset 8 and idProduct at 10, in host byte order, which
        /// is USB's little-endian order on little-endian machines.
        /// </summary>
        public ushort idVendor;
        public ushort idProduct;
        public ushort bcdDevice;
        public byte iManufacturer;
        public byte iProduct;
        public byte iSerialNumber;
        public byte bNumConfigurations;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UsbConfigurationDescriptor
    {
        public byte bLength;
        public byte bDescriptorType;
        /// <summary>
        /// Counts the configuration descriptor and all descriptors after it; for the layout in
        /// MyEDUsbDscr that is 9 + 9 + 7 + 7 = 32.
        /// </summary>
        public ushort wTotalLength;
        public byte bNumInterfaces;
        public byte bConfigurationValue;
        public byte iConfiguration;
        public byte bmAttributes;
        public byte MaxPower;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UsbInterfaceDescriptor
    {
        public byte bLength;
        public byte bDescriptorType;
        public byte bInterfaceNumber;
        public byte bAlternateSetting;
        public byte bNumEndpoints;
        public byte bInterfaceClass;
        public byte bInterfaceSubClass;
        public byte bInterfaceProtocol;
        public byte iInterface;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UsbEndpointDescriptor
    {
        public byte bLength;
        public byte bDescriptorType;
        /// <summary>
        /// Bit 7 is the direction (1 = IN) and the low four bits are the number, so 0x82 is IN
        /// endpoint 2.
        /// </summary>
        public byte bEndpointAddress;
        public byte bmAttributes;
        public ushort wMaxPacketSize;
        public byte bInterval;
    }

    /// <summary>
    /// String descriptor of the ED2 with room for 128 UTF-16 characters.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MyEDStringDescriptor
    {
        /// <summary>
        /// Counts the 2 header bytes plus 2 per UTF-16 character, so "AB" gives 6, while the
        /// marshalled slot stays 2 + 128 × 2 = 258 bytes; a reader must step 258 bytes per string,
        /// not bLength.
        /// </summary>
        public byte bLength;
        public byte bDescriptorType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public ushort[] cString;
    }

    /// <summary>
    /// The ED2 descriptor set as stored in its EEPROM from address 0.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MyEDUsbDscr
    {
        public UsbDeviceDescriptor deviceDescriptor;
        public UsbConfigurationDescriptor configurationDescriptor;
        public UsbInterfaceDescriptor interfaceDescriptor;
        public UsbEndpointDescriptor endpoint1Descriptor;
        public UsbEndpointDescriptor endpoint2Descriptor;
        public MyEDStringDescriptor stringDescriptorLangID;
        public MyEDStringDescriptor stringDescriptorManufacturer;
        public MyEDStringDescriptor stringDescriptorProduct;
        public MyEDStringDescriptor stringDescriptorSerial;
        public byte numString;
    }
}
