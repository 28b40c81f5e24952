/*
 * Drives a calibration device over CyUSB using request/reply packets. Each request fills the
 * shared packet field's header with tag, command, subcommand, data length and a zero error. It
 * then marshals the struct to bytes, sends it on endpoint 0x4, reads the reply on endpoint 0x5 and
 * unmarshals the reply back into the same field. The channel and mode selectors serialize a
 * channel/mode struct into the packet data before calling ReqWrite, and record the last channel
 * and mode selected. A device must be assigned through UsbDevice before any request performs I/O.
 */
using System;
using System.Runtime.InteropServices;

namespace MyCyUSB
{
    class WCalibCtrl
    {
        /// <summary>
        /// Written into the id byte of every request header by ReqWrite and ReqRead.
        /// </summary>
        public const byte USB_ID_TAG = 0xA9;
        /// <summary>
        /// Command categories for the header's cmd byte; the SCMD_ values below are subcommands
        /// within a category, so the same value such as 0x00 names different requests under
        /// different cmd values.
        /// </summary>
        public const byte CMD_USB = 0x0;
        public const byte CMD_DEVICE = 0x1;

        public const byte SCMD_USB_EEP_WRITE = 0x00;
        public const byte SCMD_USB_EEP_READ = 0x01;

        public const byte SCMD_DEVICE_INIT = 0x00;
        public const byte SCMD_DEVICE_SELCHANNEL = 0x01;
        public const byte SCMD_DEVICE_SELMODE = 0x02;

        public const byte USB_EEP_IDTAG = 0x7C;
        public const uint USB_EEP_DSCR_BASE = 0x1800;

        //   Variables
        WCalibPacket packet;
        /// <summary>
        /// Marshaled size of the whole packet including its data area, computed once in the
        /// constructor and used for every buffer and unmarshal.
        /// </summary>
        int packetsize;
        byte[] packetbuffer;
        public enum CalibMode { Voltage, Current };
        public CalibMode CurrentCalibMode;
        /// <summary>
        /// -1 means no channel was selected since construction or Init; SelectMode(CalibMode) sends
        /// it as channelNo, where the unchecked byte cast turns -1 into 255.
        /// </summary>
        public int CurrentChannel = -1;
        public UsbDescriptor wcUsbDscr;

        CyUSB.CyUSBDevice usbdevice = null;
        public CyUSB.CyUSBDevice UsbDevice { set { usbdevice = value; } }

        //  Methods

        public WCalibCtrl()
        {
            // SelectChannel and SelectMode copy their payload into this array before each
            // ReqWrite.
            packet.PktData = new byte[512];
            packetsize = Marshal.SizeOf(packet);

            wcUsbDscr = new UsbDescriptor();
            wcUsbDscr.Init();
            wcUsbDscr.usbdscr.deviceDescriptor.bcdDevice = 0x1;
            wcUsbDscr.usbdscr.deviceDescriptor.idProduct = Constants.ProductID_PP1;
            char[] CStringArrayA = "WCalib 1.0 ".ToCharArray();
            char[] CStringArrayB = "R05Axxxxxxxx".ToCharArray();
            // Copies character by character, so only the first Length entries of each cString
            // array change and the rest keep what Init set.
            for (int i = 0; i < CStringArrayA.Length; i++) wcUsbDscr.usbdscr.ProductstringDescriptor.cString[i] = CStringArrayA[i];
            for (int i = 0; i < CStringArrayB.Length; i++) wcUsbDscr.usbdscr.SerialstringDescriptor.cString[i] = CStringArrayB[i];
        }


        /// <summary>
        /// Returns 1 if no device is set or either transfer fails, otherwise the reply header's
        /// error byte. The payload must already be in packet.PktData; afterwards packet holds the
        /// reply, so PktData must be refilled before the next write.
        /// </summary>
        public byte ReqWrite(byte cmd, byte scmd, byte datasize)
        {
            if (usbdevice == null) return 1;

            packet.PktHeader.id = WCalibCtrl.USB_ID_TAG;
            packet.PktHeader.cmd = cmd;
            packet.PktHeader.scmd = scmd;
            packet.PktHeader.dataisze = datasize;
            packet.PktHeader.error = 0;

            byte error;

            IntPtr pnt = Marshal.AllocHGlobal(packetsize);
            Marshal.StructureToPtr(packet, pnt, false);

            //    Write
            packetbuffer = new byte[packetsize];
            Marshal.Copy(pnt, packetbuffer, 0, packetsize);
            Marshal.FreeHGlobal(pnt);

            // Only the header plus datasize payload bytes go out, not the full buffer; with
            // datasize 0, as Init uses, just the header is sent.
            int packetsize2 = Marshal.SizeOf(packet.PktHeader) + datasize;
            error = usbdevice.EndPoints[0x4].XferData(ref packetbuffer, ref packetsize2) == true ? (byte)0 : (byte)1;
            if (error != 0)
                return error;

            //    Read
            packetbuffer = new byte[packetsize];

            // The reply to a write is read as a header only.
            int readsize = Marshal.SizeOf(packet.PktHeader);
            error = usbdevice.EndPoints[0x5].XferData(ref packetbuffer, ref readsize) == true ? (byte)0 : (byte)1;
            if (error != 0)
                return error;


            // The buffer was freshly allocated before the read, and unmarshaling all of it
            // replaces the whole packet, data area included, with the reply.
            pnt = Marshal.AllocHGlobal(packetsize);
            Marshal.Copy(packetbuffer, 0, pnt, packetsize);
            packet = (WCalibPacket)Marshal.PtrToStructure(pnt, typeof(WCalibPacket));
            Marshal.FreeHGlobal(pnt);

            return packet.PktHeader.error;
        }


        /// <summary>
        /// Same exchange as ReqWrite with the sizes swapped: only the header is sent, then header
        /// plus datasize bytes are read, leaving the requested data in packet.PktData.
        /// </summary>
        public byte ReqRead(byte cmd, byte scmd, byte datasize)
        {
            if (usbdevice == null) return 1;

            packet.PktHeader.id = WCalibCtrl.USB_ID_TAG;
            packet.PktHeader.cmd = cmd;
            packet.PktHeader.scmd = scmd;
            packet.PktHeader.dataisze = datasize;
            packet.PktHeader.error = 0;

            byte error;

            IntPtr pnt = Marshal.AllocHGlobal(packetsize);
            Marshal.StructureToPtr(packet, pnt, false);

            //    Write
            packetbuffer = new byte[packetsize];
            Marshal.Copy(pnt, packetbuffer, 0, packetsize);
            Marshal.FreeHGlobal(pnt);

            int packetsize2 = Marshal.SizeOf(packet.PktHeader);
            error = usbdevice.EndPoints[0x4].XferData(ref packetbuffer, ref packetsize2) == true ? (byte)0 : (byte)1;
            if (error != 0)
                return error;

            //    Read
            packetbuffer = new byte[packetsize];
            //  Read data as well
            int readsize = Marshal.SizeOf(packet.PktHeader) + datasize;
            error = usbdevice.EndPoints[0x5].XferData(ref packetbuffer, ref readsize) == true ? (byte)0 : (byte)1;
            if (error != 0)
                return error;


            pnt = Marshal.AllocHGlobal(packetsize);
            Marshal.Copy(packetbuffer, 0, pnt, packetsize);
            packet = (WCalibPacket)Marshal.PtrToStructure(pnt, typeof(WCalibPacket));
            Marshal.FreeHGlobal(pnt);

            return packet.PktHeader.error;
        }



        public byte WriteUsbEeprom(UInt32 addr, byte[] wrdata, ushort wrsize)
        {

            return 0;
        }

        public byte ReadUsbEeprom(UInt32 addr, byte[] rddata, ushort rdsize)
        {
            return 0;
        }


        /// <summary>
        /// Tracked channel and mode are reset before the request, so they are cleared even if it
        /// fails.
        /// </summary>
        public byte Init()
        {
            CurrentChannel = -1;
            CurrentCalibMode = CalibMode.Voltage;
            return ReqWrite(WCalibCtrl.CMD_DEVICE, WCalibCtrl.SCMD_DEVICE_INIT, 0);
        }


        /// <summary>
        /// channel is truncated to a byte, so 258 is sent as 2, while CurrentChannel keeps the full
        /// int.
        /// </summary>
        public byte SelectChannel(int channel)
        {
            WCalibDevice d;
            d.channelNo = (byte)channel;
            d.mode = 0;

            int structsize = Marshal.SizeOf(d);

            IntPtr pnt = Marshal.AllocHGlobal(structsize);
            Marshal.StructureToPtr(d, pnt, false);
            byte[] channelpkt = new byte[structsize];
            Marshal.Copy(pnt, channelpkt, 0, structsize);
            Marshal.FreeHGlobal(pnt);

            for (int i = 0; i < structsize; i++)
                packet.PktData[i] = channelpkt[i];

            byte error = ReqWrite(WCalibCtrl.CMD_DEVICE, WCalibCtrl.SCMD_DEVICE_SELCHANNEL, (byte)structsize);

            // Recorded whatever ReqWrite returned, so it reflects the last request rather than a
            // confirmed selection.
            CurrentChannel = channel;
            return error;
        }

        /// <summary>
        /// Targets an explicit channel and updates neither CurrentChannel nor CurrentCalibMode.
        /// </summary>
        public byte SelectMode(int channel, WCalibDevMode mode)
        {
            WCalibDevice d;
            d.channelNo = (byte)channel;
            d.mode = (byte)mode;

            int structsize = Marshal.SizeOf(d);

            IntPtr pnt = Marshal.AllocHGlobal(structsize);
            Marshal.StructureToPtr(d, pnt, false);
            byte[] channelpkt = new byte[structsize];
            Marshal.Copy(pnt, channelpkt, 0, structsize);
            Marshal.FreeHGlobal(pnt);

            for (int i = 0; i < structsize; i++)
                packet.PktData[i] = channelpkt[i];

            return ReqWrite(WCalibCtrl.CMD_DEVICE, WCalibCtrl.SCMD_DEVICE_SELMODE, (byte)structsize);
        }


        /// <summary>
        /// Targets the channel stored by SelectChannel; the enum goes out as its underlying value,
        /// Voltage 0 and Current 1.
        /// </summary>
        public byte SelectMode(CalibMode mode)
        {
            WCalibDevice d;
            d.channelNo = (byte)CurrentChannel;
            d.mode = (byte)mode;

            int structsize = Marshal.SizeOf(d);

            IntPtr pnt = Marshal.AllocHGlobal(structsize);
            Marshal.StructureToPtr(d, pnt, false);
            byte[] channelpkt = new byte[structsize];
            Marshal.Copy(pnt, channelpkt, 0, structsize);
            Marshal.FreeHGlobal(pnt);

            for (int i = 0; i < structsize; i++)
                packet.PktData[i] = channelpkt[i];

            byte error = ReqWrite(WCalibCtrl.CMD_DEVICE, WCalibCtrl.SCMD_DEVICE_SELMODE, (byte)structsize);

            CurrentCalibMode = mode;
            return error;
        }




    }

}
