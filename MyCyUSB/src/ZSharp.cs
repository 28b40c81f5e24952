/*
 * Z# instrument: at construction it makes and initialises a descriptor set and gives it the Z#
 * product id, and it frames each command with a packet header.
 */
using System;

namespace MyCyUSB
{
    /// <summary>
    /// The Z#: FX2 with an FPGA.
    /// </summary>
    public class ZSharp : FX2Instrument
    {
        public UsbDescriptor zsUsbDscr;

        public ZSharp()
        {
            zsUsbDscr = new UsbDescriptor();
            zsUsbDscr.Init();
            zsUsbDscr.usbdscr.deviceDescriptor.idProduct = Constants.ProductID_ZSharp;
        }

        protected override byte[] Header(UInt16 command, UInt16 size)
        {
            ZSharpPacketHeader header;
            header.PktIdentifier = PKT_ID;
            header.PackIndex = 0;
            // Command and size go high byte first: command 0x0102 gives 0x01 then 0x02.
            header.Command_H = (byte)(command >> 8);
            header.Command = (byte)command;
            header.BuffSize_Hs = (byte)(size >> 8);
            header.BuffSize_Ls = (byte)size;
            return ToBytes(header);
        }
    }
}
