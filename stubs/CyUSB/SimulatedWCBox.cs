// Stand-in for the WC calibration box (0x2393/0x140), part of the CyUSB stand-in.
// WCalibCtrl sends on EndPoints[4] a packet header of 27 bytes {id 0xA9, cmd, scmd, datasize,
// error, then 22 bytes} and datasize bytes of data; the box answers on EndPoints[5] with the
// header, its error byte 0. Init, select channel and select mode set the bench's wc.channel and
// wc.mode (0 voltage, 1 current, 2 aux voltage, 3 aux temperature), which the meter follows.
using System;

namespace CyUSB
{
    internal class SimulatedWCBox : SimulatedDevice
    {
        private const int HEADER_SIZE = 27;

        public SimulatedWCBox(string folder)
            : base(folder)
        {
        }

        protected override bool IsInEndpoint(int endpoint)
        {
            return endpoint == 5;
        }

        protected override bool Receive(int endpoint, byte[] data)
        {
            if (endpoint != 4 || data.Length < HEADER_SIZE || data[0] != 0xA9 || data[1] != 1)
                return false;
            switch (data[2])
            {
                case 0: // init
                    SimulatedBench.Set("wc.channel", -1);
                    SimulatedBench.Set("wc.mode", 0);
                    break;
                case 1: // select channel {channelNo, mode}
                    SimulatedBench.Set("wc.channel", data[HEADER_SIZE]);
                    break;
                case 2: // select mode
                    SimulatedBench.Set("wc.channel", data[HEADER_SIZE]);
                    SimulatedBench.Set("wc.mode", data[HEADER_SIZE + 1]);
                    break;
                default:
                    return false;
            }
            byte[] reply = new byte[HEADER_SIZE];
            Array.Copy(data, reply, HEADER_SIZE);
            reply[4] = 0;
            Reply(reply);
            return true;
        }
    }
}
