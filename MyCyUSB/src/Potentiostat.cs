using System;
using CyUSB;

namespace MyCyUSB
{
    /// <summary>
    /// The SP2 family of potentiostats; their packets carry PotPacketHeader.
    /// </summary>
    public class Potentiostat : FX2Instrument
    {
        public UsbDescriptor UsbDscr;

        public Potentiostat()
        {
            UsbDscr = new UsbDescriptor();
            UsbDscr.Init();
        }

        /// <summary>
        /// The family shares one descriptor set: it carries the product id of the device.
        /// </summary>
        public override CyUSBDevice UsbDevice
        {
            set
            {
                base.UsbDevice = value;
                UsbDscr.usbdscr_sp2.deviceDescriptor.idProduct = value.ProductID;
            }
        }

        protected override byte[] Header(UInt16 command, UInt16 size)
        {
            PotPacketHeader header = new PotPacketHeader();
            header.PktIdentifier = PKT_ID;
            header.Command_H = (byte)(command >> 8);
            header.Command = (byte)command;
            header.BuffSize_Hs = (byte)(size >> 8);
            header.BuffSize_Ls = (byte)size;
            return ToBytes(header);
        }
    }
}
