// Stand-in for the ED2 potentiostat (0x2393/0x40), part of the CyUSB stand-in.
// Memories: eeprom.bin (8192 bytes, erased 0xFF, 32-byte pages), flash.bin (256 KiB; firmware
// size at 0x8000, version at 0x8008), sequence.bin (the TECH header and 100 task slots of 1024
// bytes); state.ini (calibration mode, cell, control value, ...).
// The host sends two packet forms on EndPoints[1] and reads the answers on EndPoints[2]:
//  - MyLibrary.EdustatInterface: a 10-byte header {command, subcommand, int wDataSize,
//    int rDataSize} and wDataSize bytes; a read is answered with rDataSize bytes, a write not at
//    all.
//  - MyCyUSB.Edustat (EDPacket): a 5-byte header {command, ushort wlength, ushort rlength} and
//    wlength bytes, the mode inside the data; every request is answered with that header and
//    rlength bytes.
// The device tells them apart by the length sent: 10 + wDataSize for the first, 5 + wlength for
// the second; no request of either form fits both.
using System;

namespace CyUSB
{
    internal class SimulatedED2 : SimulatedDevice
    {
        private const byte CMD_LOOPBACK = 0, CMD_EEPROM = 1, CMD_FLASH = 2, CMD_TECH = 3, CMD_CALIB = 4, CMD_NORMAL = 5;
        private const int EEP_PAGE = 32, TASK_SIZE = 1024, SEQ_HEAD_SIZE = 256;

        private readonly Memory m_Eeprom;
        private readonly Memory m_Flash;
        private readonly Memory m_Sequence;

        public SimulatedED2(string folder)
            : base(folder)
        {
            m_Eeprom = Open("eeprom.bin", 8192, 0xFF);
            m_Flash = Open("flash.bin", 0x40000, 0xFF);
            m_Sequence = Open("sequence.bin", SEQ_HEAD_SIZE + 100 * TASK_SIZE, 0x00);
            if (m_Flash.Created)
            {
                // A new device: no firmware program, version 1.0.0.0.
                m_Flash.Write(0x8000, BitConverter.GetBytes(0));
                for (int i = 0; i < 4; i++)
                    m_Flash.Write(0x8008 + i * 4, BitConverter.GetBytes(i == 0 ? 1 : 0));
            }
        }

        /// <summary>
        /// A configured ED2 (0xA5 at 8000) serves the descriptor block at the start of its EEPROM,
        /// its strings in slots of 258 bytes.
        /// </summary>
        internal override void Enumerate(USBDevice dev)
        {
            if (m_Eeprom.Read(8000, 1)[0] == 0xA5)
                Enumerate(dev, m_Eeprom.Read(0, 2048), 258);
        }

        protected override bool IsInEndpoint(int endpoint)
        {
            return endpoint == 2;
        }

        protected override bool Receive(int endpoint, byte[] data)
        {
            if (endpoint != 1)
                return false;
            if (data.Length >= 10 && data.Length == 10 + Int32At(data, 2))
                return ReceiveDriverPacket(data[0], data[1], Sub(data, 10, data.Length - 10), Int32At(data, 6));
            if (data.Length >= 5 && data.Length == 5 + BitConverter.ToUInt16(data, 1))
                return ReceiveEDPacket(data[0], Sub(data, 5, data.Length - 5), BitConverter.ToUInt16(data, 3));
            return false;
        }

        #region MyLibrary.EdustatDriver form
        private bool ReceiveDriverPacket(byte command, byte sub, byte[] w, int rsize)
        {
            byte[] r = null;
            switch (command)
            {
                case CMD_LOOPBACK:
                    r = new byte[rsize];
                    Array.Copy(w, r, Math.Min(w.Length, rsize));
                    break;
                case CMD_EEPROM:
                    // {BOOL enable; uint addr; uint size} then the data
                    if (!Eeprom(sub, w[0], (int)BitConverter.ToUInt32(w, 1), (int)BitConverter.ToUInt32(w, 5), w, 9, out r))
                        return false;
                    break;
                case CMD_TECH:
                    switch (sub)
                    {
                        case 0: case 1: case 2:
                            State.Set("tech.running", sub == 0 ? 1 : 0);
                            break;
                        case 4:
                            m_Sequence.Write(0, w, 1, SEQ_HEAD_SIZE);
                            break;
                        case 5:
                            m_Sequence.Write(SEQ_HEAD_SIZE + w[0] * TASK_SIZE, w, 1, TASK_SIZE);
                            break;
                        case 6:
                            r = m_Sequence.Read(0, rsize);
                            break;
                        case 7:
                            r = m_Sequence.Read(SEQ_HEAD_SIZE + w[0] * TASK_SIZE, rsize);
                            break;
                        default:
                            return false;
                    }
                    break;
                case CMD_NORMAL:
                    r = Readings();
                    break;
                default:
                    return false;
            }
            if (rsize > 0)
            {
                if (r == null)
                    return false;
                Reply(r);
            }
            return true;
        }
        #endregion

        #region MyCyUSB.Edustat form
        private bool ReceiveEDPacket(byte command, byte[] w, int rlength)
        {
            byte[] r = new byte[0];
            switch (command)
            {
                case CMD_EEPROM:
                    {
                        // {byte mode; byte enable; uint uiaddr; uint usize} then the data
                        int addr = (int)BitConverter.ToUInt32(w, 2), size = (int)BitConverter.ToUInt32(w, 6);
                        byte[] data;
                        if (!Eeprom(w[0], w[1], addr, size, w, 10, out data))
                            return false;
                        if (data != null)
                            r = Concat(Sub(w, 0, 10), data);
                    }
                    break;
                case CMD_FLASH:
                    {
                        int addr = (int)BitConverter.ToUInt32(w, 2), size = (int)BitConverter.ToUInt32(w, 6);
                        switch (w[0])
                        {
                            case 0: // write
                                m_Flash.Write(addr, w, 10, size);
                                break;
                            case 1: // read
                                r = Concat(Sub(w, 0, 10), m_Flash.Read(addr, size));
                                break;
                            case 2: // erase
                                m_Flash.Erase(0, m_Flash.Size);
                                break;
                            case 3: // set GPNVM: boot from flash
                            case 6:
                                State.Set("flash.gpnvm", w[0] == 3 ? 1 : 0);
                                break;
                            case 4: // unlock, lock
                            case 5:
                                State.Set("flash.locked", w[0] == 5 ? 1 : 0);
                                break;
                            case 7:
                                State.Set("flash.enable", w[1]);
                                break;
                            default:
                                return false;
                        }
                    }
                    break;
                case CMD_TECH:
                    // {byte mode; uint addr; uint size}: only the header is read in this form
                    if (w[0] != 6)
                        return false;
                    r = Concat(Sub(w, 0, 9), m_Sequence.Read((int)BitConverter.ToUInt32(w, 1), (int)BitConverter.ToUInt32(w, 5)));
                    break;
                case CMD_CALIB:
                    if (!Calib(w, out r))
                        return false;
                    break;
                case CMD_NORMAL:
                    r = Concat(new byte[] { w[0] }, Readings());
                    break;
                default:
                    return false;
            }
            byte[] header = new byte[5];
            header[0] = command;
            Array.Copy(BitConverter.GetBytes((ushort)0), 0, header, 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)Math.Min(r.Length, rlength)), 0, header, 3, 2);
            Reply(Concat(header, Sub(r, 0, Math.Min(r.Length, rlength))));
            return true;
        }

        /// <summary>
        /// CalibPacket: mode, status, double dCtrlVal, extout, uint uiAcqTime, uint uiAcqAvg,
        /// type, external, irange, vrange, ifilter, vfilter, then four doubles of readings.
        /// </summary>
        private bool Calib(byte[] w, out byte[] r)
        {
            r = new byte[0];
            KeyValueFile state = State;
            switch (w[0])
            {
                case 0: // set what is calibrated
                    state.Set("calib.type", w[19]);
                    state.Set("calib.external", w[20]);
                    state.Set("calib.irange", w[21]);
                    state.Set("calib.vrange", w[22]);
                    state.Set("calib.extout", w[10]);
                    Output(state);
                    break;
                case 1:
                    state.Set("calib.value", BitConverter.ToDouble(w, 2));
                    Output(state);
                    break;
                case 2: case 3:
                    state.Set("calib.cell", w[0] == 2 ? 1 : 0);
                    Output(state);
                    break;
                case 4:
                    r = new byte[w.Length];
                    Array.Copy(w, r, w.Length);
                    Array.Copy(Readings(), 0, r, 25, 32);
                    break;
                case 5:
                    break;
                case 6:
                    state.Set("calib.enable", w[1]);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// With the cell on (or the external output chosen) the control value reaches the bench
        /// through the ED2's output error: a current in galvanostat mode (type 1), else a voltage.
        /// The ED2 counts the current that flows into it as positive, so the bench's current has
        /// the other sign.
        /// </summary>
        private void Output(KeyValueFile state)
        {
            bool on = state.Get("calib.cell", 0) != 0 || state.Get("calib.extout", 0) != 0;
            double value = on ? SimulatedBench.Through("ed2.out", state.Get("calib.value", 0)) : 0;
            bool current = state.Get("calib.type", 0) == 1;
            SimulatedBench.Set(current ? "current" : "voltage", current ? -value : value);
            SimulatedBench.Set(current ? "voltage" : "current", 0);
        }
        #endregion

        /// <summary>
        /// EEPROM access shared by both forms; data is the answer of a read.
        /// </summary>
        private bool Eeprom(byte mode, byte enable, int addr, int size, byte[] w, int start, out byte[] data)
        {
            data = null;
            switch (mode)
            {
                case 1: // read
                    data = m_Eeprom.Read(addr, size);
                    break;
                case 2: // erase the page holding addr
                    m_Eeprom.Erase(addr - addr % EEP_PAGE, EEP_PAGE);
                    break;
                case 3: // byte and page write
                case 4:
                    m_Eeprom.Write(addr, w, start, size);
                    break;
                case 5:
                    State.Set("eeprom.enable", enable);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Voltage, current, aux voltage and temperature as the ED2 reads them from the bench. On the
        /// calibration bench, in calibration mode, the external output is wired to the aux input.
        /// </summary>
        private byte[] Readings()
        {
            bool extout = State.Get("calib.enable", 0) != 0 && State.Get("calib.extout", 0) != 0;
            double[] values =
            {
                SimulatedBench.Through("ed2.in", SimulatedBench.Get("voltage", 0)),
                SimulatedBench.Through("ed2.in", -SimulatedBench.Get("current", 0)),
                SimulatedBench.Through("ed2.aux", extout ? SimulatedBench.Get("voltage", 0) : SimulatedBench.Get("aux", 0)),
                SimulatedBench.Through("ed2.temp", SimulatedBench.Get("temperature", 25)),
            };
            byte[] r = new byte[32];
            for (int i = 0; i < 4; i++)
                Array.Copy(BitConverter.GetBytes(values[i]), 0, r, i * 8, 8);
            return r;
        }

        private static byte[] Sub(byte[] a, int offset, int count)
        {
            byte[] r = new byte[Math.Max(0, Math.Min(count, a.Length - offset))];
            Array.Copy(a, offset, r, 0, r.Length);
            return r;
        }

        private static byte[] Concat(byte[] a, byte[] b)
        {
            byte[] r = new byte[a.Length + b.Length];
            a.CopyTo(r, 0);
            b.CopyTo(r, a.Length);
            return r;
        }
    }
}
