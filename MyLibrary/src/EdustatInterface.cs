/*
 * Frames each device request as a packed header of command, subcommand, write length and read
 * length, followed by payload bytes, and exchanges it over a CyUSB device. Every request first
 * writes the header plus any write data to the endpoint at index 1. Read requests then fill the
 * caller's array from the endpoint at index 2. All four request methods return 0 on success, and 1
 * when the device is null or a transfer fails. EdustatDriver builds its EEPROM, technique and
 * normal commands on these calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CyUSB;

namespace MyLibrary
{
	/// <summary>
	/// Edustat 인터페이스 
	/// </summary>
	public class EdustatInterface
	{
        private CyUSBDevice usbDevice;

		/// <summary>
		/// With Pack=1 the header marshals to 10 bytes (1 + 1 + 4 + 4), with no padding before the
		/// two int fields.
		/// </summary>
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack=1)]
        public struct PacketHeader
		{
			public byte	Command;			// 메인 명령
			public byte SubCommand;			// 세부 명령
			public int wDataSize;			// 쓰기 데이타 크기
			public int rDataSize;			// 읽기 데이타 크기
		};

		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public struct Packet
		{
			public PacketHeader Header;

			/// <summary>
			/// The fixed 8192-byte array makes Marshal.SizeOf(Packet) 8202, but only the header and
			/// the used part of this array are transferred.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8192)]
			public byte[] wData;

			public Packet(byte command, byte subcommand)
			{
				Header.Command = command;
				Header.SubCommand = subcommand;
				Header.wDataSize = 0;
				Header.rDataSize = 0;
				wData = new byte[8192];
			}

			public Packet(byte command, byte subcommand, byte[] wdata)
			{
				Header.Command = command;
				Header.SubCommand = subcommand;
				Header.wDataSize = wdata.Length;
				Header.rDataSize = 0;
				wData = new byte[8192];
				// A wdata longer than 8192 bytes makes CopyTo throw before anything is sent.
				wdata.CopyTo(wData, 0);
			}

			public Packet(byte command, byte subcommand, int rdatasize)
			{
				Header.Command = command;
				Header.SubCommand = subcommand;
				Header.wDataSize = 0;
				Header.rDataSize = rdatasize;
				wData = new byte[8192];
			}

			public Packet(byte command, byte subcommand, byte[] wdata, int rdatasize)
			{
				Header.Command = command;
				Header.SubCommand = subcommand;
				Header.wDataSize = wdata.Length;
				Header.rDataSize = rdatasize;
				wData = new byte[8192];
				wdata.CopyTo(wData, 0);
			}
		}

		public EdustatInterface(CyUSBDevice usbDevice)
		{
			this.usbDevice = usbDevice;
		}

		public uint RequestWrite(byte command, byte subcommand)
		{
			if (usbDevice == null)
			{
				return 1;
			}

			uint ret = 0;
			Packet packet = new Packet(command, subcommand);
			byte[] buffer = new byte[Marshal.SizeOf(packet)];
			(new MyLib()).StructureToByteArray(packet, buffer);
			// Only the 10 header bytes go out, and the rest of the 8202-byte buffer is left
			// behind.
			int size = Marshal.SizeOf(packet.Header);	// byte 단위로 넘김
			ret = (uint)(usbDevice.EndPoints[1].XferData(ref buffer, ref size) ? 0 : 1);
			return ret;
		}

		public uint RequestWrite(byte command, byte subcommand, byte[] wdata)
		{
			if (usbDevice == null)
			{
				return 1;
			}

			uint ret = 0;
			Packet packet = new Packet(command, subcommand, wdata);
			byte[] buffer = new byte[Marshal.SizeOf(packet)];
			(new MyLib()).StructureToByteArray(packet, buffer);
			// For 9 bytes of wdata, 10 + 9 = 19 bytes are sent.
			int size = Marshal.SizeOf(packet.Header) + wdata.Length;	// byte 단위로 넘김
			ret = (uint)(usbDevice.EndPoints[1].XferData(ref buffer, ref size) ? 0 : 1);
			return ret;
		}

		public uint RequestRead(byte command, byte subcommand, ref byte[] rdata, int rdatasize)
		{
			if (usbDevice == null)
			{
				return 1;
			}

			uint ret = 0;
			Packet packet = new Packet(command, subcommand, rdatasize);
			byte[] buffer = new byte[Marshal.SizeOf(packet)];
			(new MyLib()).StructureToByteArray(packet, buffer);
			int size = Marshal.SizeOf(packet.Header);	// byte 단위로 넘김	
			ret = (uint)(usbDevice.EndPoints[1].XferData(ref buffer, ref size) ? 0 : 1);
			// If the request write fails, the read is skipped and rdata keeps its prior contents.
			if (ret != 0)
			{
				return ret;
			}
			// The header's rDataSize and this transfer's length are both rdatasize, so the device
			// is told how many bytes to return before they are read.
			ret = (uint)(usbDevice.EndPoints[2].XferData(ref rdata, ref rdatasize) ? 0 : 1);
			return ret;
		}

		public uint RequestRead(byte command, byte subcommand, byte[] wdata, ref byte[] rdata, int rdatasize)
		{
			if (usbDevice == null)
			{
				return 1;
			}

			uint ret = 0;
			Packet packet = new Packet(command, subcommand, wdata, rdatasize);
			byte[] buffer = new byte[Marshal.SizeOf(packet)];
			(new MyLib()).StructureToByteArray(packet, buffer);
			int size = Marshal.SizeOf(packet.Header) + wdata.Length;	// byte 단위로 넘김
			ret = (uint)(usbDevice.EndPoints[1].XferData(ref buffer, ref size) ? 0 : 1);
			if (ret != 0)
			{
				return ret;
			}
			ret = (uint)(usbDevice.EndPoints[2].XferData(ref rdata, ref rdatasize) ? 0 : 1);
			return ret;
		}
	}
}
