/*
 * Drives one FX2-based instrument through the base class's request path: it builds this
 * instrument's packet header, loads an FPGA image into the FPGA EEPROM, and erases, writes and
 * reads a flash that holds 16-bit words. Each operation is one or more requests through Command or
 * Request, and the byte results keep the base convention of 0 for success and 1 for failure.
 * IsErasedFlash reports whether a sector erase has finished, the flash counterpart of the polling
 * ConfigureFPGA does for the FPGA EEPROM.
 */
using System;
using System.IO;
using System.Threading;

namespace MyCyUSB
{
    /// <summary>
    /// The FOX: FX2 with an FPGA and a DSP whose flash holds 16-bit words.
    /// </summary>
    public class Fox : FX2Instrument
    {
        public UsbDescriptor foxUsbDscr;

        public Fox()
        {
            // The descriptor set is initialised first and then its product id is overwritten with
            // this instrument's constant.
            foxUsbDscr = new UsbDescriptor();
            foxUsbDscr.Init();
            foxUsbDscr.usbdscr.deviceDescriptor.idProduct = Constants.ProductID_FOX;
        }

        protected override byte[] Header(UInt16 command, UInt16 size)
        {
            FoxPacketHeader header;
            header.PktIdentifier = PKT_ID;
            header.PackIndex = 0;
            // Command and size are split high byte first: command 0x0204 gives Command_H 0x02 and
            // Command 0x04; size 256 gives BuffSize_Hs 1 and BuffSize_Ls 0.
            header.Command_H = (byte)(command >> 8);
            header.Command = (byte)command;
            header.BuffSize_Hs = (byte)(size >> 8);
            header.BuffSize_Ls = (byte)size;
            return ToBytes(header);
        }

        /// <summary>
        /// Loads an FPGA file into the FPGA EEPROM at once: configuration on, erase, write, off.
        /// </summary>
        public byte ConfigureFPGA(string file)
        {
            if (EnableFpgaConfig(true) != 0 || EraseFpgaEeprom() != 0)
                return 1;
            // The writes must wait until the erase reports done, checked every 10 ms.
            while (!IsErasedFpgaEeprom())
                Thread.Sleep(10);
            byte[] data = File.ReadAllBytes(file);
            // The file goes out in 256-byte chunks, each at its own byte offset: a 600-byte file
            // writes at 0, 256 and 512, the last chunk holding 88 bytes.
            for (int pos = 0; pos < data.Length; pos += 256)
            {
                int n = Math.Min(256, data.Length - pos);
                byte[] buf = new byte[n];
                Array.Copy(data, pos, buf, 0, n);
                if (WriteFpgaEeprom((UInt32)pos, buf, (UInt16)n) != 0)
                    return 1;
            }
            // Configuration is switched off only after every chunk is written; any earlier failure
            // returns 1 with configuration still enabled.
            return EnableFpgaConfig(false);
        }

        public byte EnableFlashConfig(bool enable)
        {
            return Command(CMD_FLASH_CONFIG, enable ? (byte)1 : (byte)0);
        }

        public byte SectorEraseFlash(UInt32 addr)
        {
            return Command(CMD_FLASH_SECTORERASE, BitConverter.GetBytes(addr));
        }

        /// <summary>
        /// False while the erase of the sector at addr runs.
        /// </summary>
        public bool IsErasedFlash(UInt32 addr)
        {
            byte[] reply = Request(CMD_FLASH_ISERASED, BitConverter.GetBytes(addr), 1);
            return reply != null && reply[0] == 1;
        }

        public byte WriteFlash(UInt32 addr, UInt16[] buf, UInt16 count)
        {
            // Request data: 4-byte address, 2-byte word count, then the words as raw bytes; count
            // 100 gives 6 + 200 = 206 bytes.
            byte[] data = new byte[6 + count * 2];
            BitConverter.GetBytes(addr).CopyTo(data, 0);
            BitConverter.GetBytes(count).CopyTo(data, 4);
            Buffer.BlockCopy(buf, 0, data, 6, count * 2);
            return Command(CMD_FLASH_WRITE, data);
        }

        public byte ReadFlash(UInt32 addr, UInt16[] buf, UInt16 count)
        {
            byte[] data = new byte[6];
            BitConverter.GetBytes(addr).CopyTo(data, 0);
            BitConverter.GetBytes(count).CopyTo(data, 4);
            // The answer should carry count * 2 bytes, which BlockCopy lays back into the words in
            // machine byte order.
            byte[] reply = Request(CMD_FLASH_READ, data, count * 2);
            if (reply == null)
                return 1;
            Buffer.BlockCopy(reply, 0, buf, 0, count * 2);
            return 0;
        }
    }
}
