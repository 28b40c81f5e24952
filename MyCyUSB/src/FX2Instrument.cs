using System;
using System.Runtime.InteropServices;
using CyUSB;

namespace MyCyUSB
{
    /// <summary>
    /// An instrument built on the FX2 chip (Z#, FOX, the SP2 family). A request goes out on
    /// EndPoints[1] as a packet header and its data; the instrument answers on EndPoints[2] with
    /// the same header, PackIndex 0 when done (1 when refused), and the answer's data.
    /// </summary>
    public abstract class FX2Instrument
    {
        public const byte PKT_ID = 0xA9;
        public const UInt16 CMD_FPGA_CONFIG = 0x0101;
        public const UInt16 CMD_FPGA_ERASE = 0x0102;
        public const UInt16 CMD_FPGA_ISERASED = 0x0103;
        public const UInt16 CMD_FPGA_WRITE = 0x0104;
        public const UInt16 CMD_FLASH_CONFIG = 0x0201;
        public const UInt16 CMD_FLASH_SECTORERASE = 0x0202;
        public const UInt16 CMD_FLASH_ISERASED = 0x0203;
        public const UInt16 CMD_FLASH_WRITE = 0x0204;
        public const UInt16 CMD_FLASH_READ = 0x0205;
        public const UInt16 CMD_USB_EEPROM_WRITE = 0x0301;

        private CyUSBDevice usbdevice = null;
        public virtual CyUSBDevice UsbDevice { set { usbdevice = value; } }

        /// <summary>
        /// The packet header, marshalled, for a command with size data bytes.
        /// </summary>
        protected abstract byte[] Header(UInt16 command, UInt16 size);

        protected static byte[] ToBytes(object header)
        {
            byte[] bytes = new byte[Marshal.SizeOf(header)];
            new MyLibrary.MyLib().StructureToByteArray(header, bytes);
            return bytes;
        }

        /// <summary>
        /// Sends a command with its data and returns the answer's data, null when the transfer
        /// fails or the instrument refuses.
        /// </summary>
        protected byte[] Request(UInt16 command, byte[] data, int replySize)
        {
            if (usbdevice == null) return null;

            byte[] header = Header(command, (UInt16)data.Length);
            byte[] packet = new byte[header.Length + 512];
            header.CopyTo(packet, 0);
            data.CopyTo(packet, header.Length);
            int size = header.Length + data.Length;
            if (!usbdevice.EndPoints[1].XferData(ref packet, ref size))
                return null;

            byte[] reply = new byte[header.Length + 512];
            size = header.Length + replySize;
            if (!usbdevice.EndPoints[2].XferData(ref reply, ref size) || reply[1] != 0)
                return null;
            byte[] result = new byte[replySize];
            Array.Copy(reply, header.Length, result, 0, Math.Min(replySize, size - header.Length));
            return result;
        }

        protected byte Command(UInt16 command, params byte[] data)
        {
            return Request(command, data, 0) == null ? (byte)1 : (byte)0;
        }

        protected static byte[] Concat(byte[] a, byte[] b, int count)
        {
            byte[] r = new byte[a.Length + count];
            a.CopyTo(r, 0);
            Array.Copy(b, 0, r, a.Length, count);
            return r;
        }

        public byte EnableFpgaConfig(bool enable)
        {
            return Command(CMD_FPGA_CONFIG, enable ? (byte)1 : (byte)0);
        }

        public byte EraseFpgaEeprom()
        {
            return Command(CMD_FPGA_ERASE);
        }

        /// <summary>
        /// False while the erase runs.
        /// </summary>
        public bool IsErasedFpgaEeprom()
        {
            byte[] reply = Request(CMD_FPGA_ISERASED, new byte[0], 1);
            return reply != null && reply[0] == 1;
        }

        public byte WriteFpgaEeprom(UInt32 addr, byte[] buf, UInt16 len)
        {
            return Command(CMD_FPGA_WRITE, Concat(BitConverter.GetBytes(addr), buf, len));
        }

        /// <summary>
        /// Writes the USB boot EEPROM from offset, 256 bytes a request.
        /// </summary>
        public byte WriteUsbEeprom(int offset, byte[] buf, UInt16 size)
        {
            for (int pos = 0; pos < size; pos += 256)
            {
                int n = Math.Min(256, size - pos);
                byte[] part = new byte[n];
                Array.Copy(buf, pos, part, 0, n);
                if (Command(CMD_USB_EEPROM_WRITE, Concat(BitConverter.GetBytes((UInt16)(offset + pos)), part, n)) != 0)
                    return 1;
            }
            return 0;
        }
    }
}
