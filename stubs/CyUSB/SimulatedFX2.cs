// Stand-in for the FX2-based instruments (Z#, FOX, the SP2 family, and the unprogrammed FX2
// boards), part of the CyUSB stand-in. Memories: boot-eeprom.bin (the USB boot EEPROM that
// CyFX2Device.LoadEEPROM writes an .iic image into), fpga-eeprom.bin (1 MiB) and, for the FOX's
// DSP, dsp-flash.bin (0x40000 16-bit words); state.ini holds the configuration switches.
// Requests come on EndPoints[1] as the house packet: a header {0xA9, index, command high,
// command low, size high, size low} (13 bytes for the SP2 family, whose header carries cell
// and packet numbers too) and size data bytes; the answer on EndPoints[2] is the same header
// with index 0 (1 when refused) and the answer's data. An erase takes three polls to finish.
using System;
using System.IO;

namespace CyUSB
{
    internal class SimulatedFX2 : SimulatedDevice
    {
        private static readonly int[] s_FlashSectors = { 0x00000, 0x02000, 0x03000, 0x04000, 0x08000, 0x10000, 0x18000, 0x20000, 0x28000, 0x30000, 0x38000, 0x40000 };
        private const int ERASE_POLLS = 3;
        private readonly int m_nHeaderSize;
        private readonly int m_nDescriptorOffset;

        public SimulatedFX2(string folder, ushort productId)
            : base(folder)
        {
            bool sp2 = productId == 0x10 || productId == 0x50 || productId == 0x60 || productId == 0x70 || productId == 0x110 || productId == 0x130;
            m_nHeaderSize = sp2 ? 13 : 6;
            m_nDescriptorOffset = sp2 ? 156 : 140;
        }

        /// <summary>
        /// The instruments' firmware serves the descriptor block kept in the boot EEPROM.
        /// </summary>
        internal override void Enumerate(USBDevice dev)
        {
            if (dev.VendorID == 0x2393 && File.Exists(Path.Combine(m_strFolder, "boot-eeprom.bin")))
                Enumerate(dev, BootEeprom.Read(m_nDescriptorOffset, 1024), 0);
        }

        protected override bool IsInEndpoint(int endpoint)
        {
            return endpoint == 2;
        }

        protected override bool Receive(int endpoint, byte[] data)
        {
            if (endpoint != 1 || data.Length < m_nHeaderSize || data[0] != 0xA9)
                return false;
            int command = data[2] << 8 | data[3];
            int size = data[4] << 8 | data[5];
            if (data.Length != m_nHeaderSize + size)
                return false;
            byte[] w = new byte[size];
            Array.Copy(data, m_nHeaderSize, w, 0, size);
            byte[] r;
            bool done = Handle(command, w, out r);
            byte[] reply = new byte[m_nHeaderSize + r.Length];
            Array.Copy(data, reply, m_nHeaderSize);
            reply[1] = done ? (byte)0 : (byte)1;
            reply[4] = (byte)(r.Length >> 8);
            reply[5] = (byte)r.Length;
            r.CopyTo(reply, m_nHeaderSize);
            Reply(reply);
            return true;
        }

        private bool Handle(int command, byte[] w, out byte[] r)
        {
            r = new byte[0];
            KeyValueFile state = State;
            bool fpga = state.Get("fpga.config", 0) != 0, flash = state.Get("flash.config", 0) != 0;
            switch (command)
            {
                case 0x0101:
                    state.Set("fpga.config", w[0]);
                    return true;
                case 0x0102:
                    if (!fpga)
                        return false;
                    Open("fpga-eeprom.bin", 0x100000, 0xFF).Erase(0, 0x100000);
                    state.Set("fpga.busy", ERASE_POLLS);
                    return true;
                case 0x0103:
                case 0x0203:
                    {
                        string busy = command == 0x0103 ? "fpga.busy" : "flash.busy";
                        double left = state.Get(busy, 0);
                        if (left > 0)
                            state.Set(busy, left - 1);
                        r = new byte[] { left > 0 ? (byte)0 : (byte)1 };
                        return true;
                    }
                case 0x0104:
                    if (!fpga)
                        return false;
                    Open("fpga-eeprom.bin", 0x100000, 0xFF).Write(BitConverter.ToInt32(w, 0), w, 4, w.Length - 4);
                    return true;
                case 0x0201:
                    state.Set("flash.config", w[0]);
                    return true;
                case 0x0202:
                    {
                        int start = BitConverter.ToInt32(w, 0);
                        int i = Array.IndexOf(s_FlashSectors, start);
                        if (!flash || i < 0 || i == s_FlashSectors.Length - 1)
                            return false;
                        DspFlash().Erase(start * 2, (s_FlashSectors[i + 1] - start) * 2);
                        state.Set("flash.busy", ERASE_POLLS);
                        return true;
                    }
                case 0x0204:
                    if (!flash)
                        return false;
                    DspFlash().Write(BitConverter.ToInt32(w, 0) * 2, w, 6, BitConverter.ToUInt16(w, 4) * 2);
                    return true;
                case 0x0205:
                    if (!flash)
                        return false;
                    r = DspFlash().Read(BitConverter.ToInt32(w, 0) * 2, BitConverter.ToUInt16(w, 4) * 2);
                    return true;
                case 0x0301:
                    BootEeprom.Write(BitConverter.ToUInt16(w, 0), w, 2, w.Length - 2);
                    return true;
                default:
                    return false;
            }
        }

        private Memory DspFlash()
        {
            return Open("dsp-flash.bin", s_FlashSectors[s_FlashSectors.Length - 1] * 2, 0xFF);
        }

        internal override void Reset()
        {
            base.Reset();
            State.Set("fpga.config", 0);
            State.Set("flash.config", 0);
        }
    }
}
