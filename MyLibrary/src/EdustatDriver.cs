using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CyUSB;

namespace MyLibrary
{
	/// <summary>
	/// Edustat 드라이버 클래스
	/// </summary>
	public class EdustatDriver : EdustatInterface
	{
		/// <summary>
		/// A one-byte boolean, so the flag takes a single byte in the packed EEPROM header.
		/// </summary>
		public enum BOOL : byte
		{
			FALSE,
			TRUE
		};


		/// <summary>
		/// 메인 명령 총정리
		/// </summary>
		public const byte CMD_TEST_LOOPBACK	= 0x00;		// Loopback 테스트
		public const byte CMD_CTRL_EEPROM	= 0x01;		// EEPROM 제어
		public const byte CMD_CTRL_FLASH	= 0x02;		// FLASH 제어
		public const byte CMD_CTRL_TECH		= 0x03;		// Technique 제어
		public const byte CMD_CTRL_CALIB	= 0x04;		// Calibration 제어
		public const byte CMD_CTRL_NORMAL	= 0x05;		// Normal 제어

		/// <summary>
		/// EEPROM 명령관련 코드
		/// </summary>
		public const byte SCMD_EEP_WRITE	= 0x00;		// 쓰기
		public const byte SCMD_EEP_READ		= 0x01;		// 읽기
		public const byte SCMD_EEP_ERASE	= 0x02;		// 페이지 지우기
		public const byte SCMD_EEP_BYTEWRITE= 0x03;		// 바이트단위 쓰기
		public const byte SCMD_EEP_PAGEWRITE= 0x04;		// 페이지단위 쓰기
		public const byte SCMD_EEP_ENABLE	= 0x05;		// WRITE enable


		/// <summary>
		/// Technique 명령관련 코드
		/// </summary>
		public const byte SCMD_TECH_START	= 0x00;		// 실행
		public const byte SCMD_TECH_STOP	= 0x01;		// 정지
		public const byte SCMD_TECH_PAUSE	= 0x02;		// 일시정지
		public const byte SCMD_TECH_DATA	= 0x03;		// 데이타 전송
		public const byte SCMD_TECH_SETSEQHEAD	= 0x04;	// Sequence Header 전송
		public const byte SCMD_TECH_SETSEQDATA	= 0x05;	// Sequence Data 전송
		public const byte SCMD_TECH_GETSEQHEAD	= 0x06;	// Sequence Header 가져오기
		public const byte SCMD_TECH_GETSEQDATA	= 0x07;	// Sequence Data 가져오기

		/// <summary>
		/// Normal 명령관련 코드
		/// </summary>
		public const byte SCMD_NOR_GETDATA	= 0x00;		// 가져오기

		/// <summary>
		/// 패킷정보
		/// </summary>
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public struct EEPPacketHeader
		{
			/// <summary>
			/// The header packs to 9 bytes: one flag byte and two 4-byte unsigned ints.
			/// </summary>
			public BOOL enable;
			public uint addr;			// Address
			public uint size;			// Data Size
			public EEPPacketHeader(uint addr, uint size)
			{
				this.enable = BOOL.FALSE;
				this.addr = addr;
				this.size = size;
			}
			public EEPPacketHeader(bool enable)
			{
				this.enable = enable ? BOOL.TRUE : BOOL.FALSE;
				this.addr = 0;
				this.size = 0;
			}
		};

		/// <summary>
		/// EEPROM 패킷
		/// </summary>
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public struct EEPPacket
		{
			public EEPPacketHeader pktHead;

			/// <summary>
			/// Write payloads are taken from this 512-byte array, so a page write longer than 512
			/// bytes throws in CopyTo.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
			public byte[] buffer;

			public EEPPacket(uint addr, uint size)
			{
				this.pktHead = new EEPPacketHeader(addr, size);
				this.buffer = new byte[512];
			}
			public EEPPacket(bool enable)
			{
				this.pktHead = new EEPPacketHeader(enable);
				this.buffer = new byte[512];
			}
		}

		// 아래는 Technique 관련

		/// <summary>
		/// Technique 패킷 헤더
		/// </summary>
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public struct TechPacketHeader
		{
			public byte index;

			public TechPacketHeader(byte index)
			{
				this.index = index;
			}
		};

		/// <summary>
		/// Technique 패킷
		/// </summary>
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public struct TechPacket
		{
			public TechPacketHeader pktHead;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
			public byte[] buffer;

			public TechPacket(byte index)
			{
				this.pktHead = new TechPacketHeader(index);
				this.buffer = new byte[1024];
			}
		}

		/// <summary>
		/// Four doubles packed with no gaps make a 32-byte reply. The field order must match the
		/// order the device sends them in.
		/// </summary>
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack=1)]
		public struct stNormalData
		{
			public double dVoltage;
			public double dCurrent;
			public double dAuxVoltage;
			public double dTemperature;

			public stNormalData(double v, double i, double av, double t)
			{
				this.dVoltage = v;
				this.dCurrent = i;
				this.dAuxVoltage = av;
				this.dTemperature = t;
			}
		};
        /// <summary>
        /// EdustatDriver 클래스 생성자
        /// </summary>
        public EdustatDriver(CyUSBDevice usbDevice)
            : base(usbDevice)
		{

		}

		/// <summary>
		/// EEPROM Enable 설정 함수
		/// </summary>
		/// <param name="enable"></param>
		/// <returns></returns>
		public uint EEPROM_Enable(bool enable)
		{
			uint ret = 0;
			// The address and size stay zero. Only the enable byte is used by this subcommand.
			EEPPacketHeader header = new EEPPacketHeader(enable);
			byte[] buffer = new byte[Marshal.SizeOf(header)];
			(new MyLib()).StructureToByteArray(header, buffer);
			ret = RequestWrite(CMD_CTRL_EEPROM, SCMD_EEP_ENABLE, buffer);
			return ret;
		}

		/// <summary>
		/// EEPROM 읽기 함수
		/// </summary>
		/// <param name="addr"> 주소(실제 EEPROM의 주소로 변경되서 전달됨)</param>
		/// <param name="data"> 값</param>
		/// <returns>성공시 0,실패시 0 이외의 값</returns>
		public uint EEPROM_Read(int addr, ref byte[] data)
		{
			uint ret = 0;
			// The requested length is data.Length, and that same array receives the reply. The
			// caller sizes the read by how it sizes data.
			EEPPacketHeader header = new EEPPacketHeader((uint)addr, (uint)data.Length);
			byte[] buffer = new byte[Marshal.SizeOf(header)];
			(new MyLib()).StructureToByteArray(header, buffer);
			ret = RequestRead(CMD_CTRL_EEPROM, SCMD_EEP_READ, buffer, ref data, data.Length);
			return ret;
		}


		/// <summary>
		/// EEPROM 바이드 쓰기 함수
		/// </summary>
		/// <param name="addr"> 주소(실제 EEPROM의 주소로 변경되서 전달됨)</param>
		/// <param name="data"> 값</param>
		/// <returns>성공시 0,실패시 0 이외의 값</returns>
		public uint EEPROM_ByteWrite(int addr, byte data)
		{
			uint ret = 0;
			// The length field is 1, and only the first payload byte is sent.
			EEPPacket packet = new EEPPacket((uint)addr, 1);
			packet.buffer[0] = data;
			byte[] buffer = new byte[Marshal.SizeOf(packet)];
			(new MyLib()).StructureToByteArray(packet, buffer);

			// Sends only the 9-byte header and the one data byte (10 bytes total), not the whole
			// 521-byte packet.
			int size = Marshal.SizeOf(packet.pktHead) + 1;
			byte[] wbuf = new byte[size];
			for (int i = 0; i < size; i++)
			{
				wbuf[i] = buffer[i];
			}
			// The packet uses the page-write subcommand with size 1, not SCMD_EEP_BYTEWRITE.
			ret = RequestWrite(CMD_CTRL_EEPROM, SCMD_EEP_PAGEWRITE, wbuf);
			return ret;
		}

		/// <summary>
		/// EEPROM 페이지 쓰기 함수
		/// </summary>
		/// <param name="addr"> 주소(실제 EEPROM의 주소로 변경되서 전달됨)</param>
		/// <param name="data"> 값</param>
		/// <returns>성공시 0,실패시 0 이외의 값</returns>
		public uint EEPROM_PageWrite(int addr, byte[] data)
		{
			uint ret = 0;
			EEPPacket packet = new EEPPacket((uint)addr, (uint)data.Length);
			data.CopyTo(packet.buffer, 0);
			byte[] buffer = new byte[Marshal.SizeOf(packet)];
			(new MyLib()).StructureToByteArray(packet, buffer);

			// The payload is trimmed to the real data length. For example, 16 data bytes give a
			// 25-byte write.
			int size = Marshal.SizeOf(packet.pktHead) + data.Length;
			byte[] wbuf = new byte[size];
			for (int i = 0; i < size; i++)
			{
				wbuf[i] = buffer[i];
			}
			ret = RequestWrite(CMD_CTRL_EEPROM, SCMD_EEP_PAGEWRITE, wbuf);
			return ret;
		}

		/// <summary>
		/// EEPROM 페이지 지우기 함수
		/// </summary>
		/// <param name="iaddr"> 주소(실제 EEPROM의 주소로 변경되서 전달됨)</param>
		/// <returns>성공시 0,실패시 0 이외의 값</returns>
		public uint EEPROM_Erase(int iaddr)
		{
			uint ret = 0;
			// The size is zero, so only the address matters for an erase.
			EEPPacketHeader header = new EEPPacketHeader((uint)iaddr, 0);
			byte[] buffer = new byte[Marshal.SizeOf(header)];
			(new MyLib()).StructureToByteArray(header, buffer);
			ret = RequestWrite(CMD_CTRL_EEPROM, SCMD_EEP_ERASE, buffer);
			return ret;
		}
		#region Techniues

		public uint TECH_SetSeqHead(stSequenceHeader sSequenceHeader)
		{
			uint ret = 0;
			// The header travels with index 0. The sequence header structure is serialized into
			// the 1024-byte buffer.
			TechPacket packet = new TechPacket(0);
			(new MyLib()).StructureToByteArray(sSequenceHeader, packet.buffer);
			byte[] buffer = new byte[Marshal.SizeOf(packet)];
			(new MyLib()).StructureToByteArray(packet, buffer);
			// The whole 1025-byte TechPacket is sent here, unlike the EEPROM writes, which trim to
			// the used length.
			ret = RequestWrite(CMD_CTRL_TECH, SCMD_TECH_SETSEQHEAD, buffer);
			return ret;
		}

		public uint TECH_GetSeqHead(ref stSequenceHeader stSequenceHeader)
		{
			uint ret = 0;
			byte[] buffer = new byte[Marshal.SizeOf(stSequenceHeader)];
			ret = RequestRead(CMD_CTRL_TECH, SCMD_TECH_GETSEQHEAD, ref buffer, buffer.Length);
			// The structure is built from the buffer even when the request failed. Check ret
			// before trusting the result.
			stSequenceHeader = (stSequenceHeader)(new MyLib()).ByteArrayToStructure(buffer, typeof(stSequenceHeader), buffer.Length);
			return ret;
		}

		public uint TECH_SetSeqData(byte index, stTaskByteArray sTaskByteArray)
		{
			uint ret = 0;
			TechPacket packet = new TechPacket(index);
			// taskData must not be longer than 1024 bytes. Unused bytes stay zero.
			sTaskByteArray.taskData.CopyTo(packet.buffer, 0);
			byte[] buffer = new byte[Marshal.SizeOf(packet)];
			(new MyLib()).StructureToByteArray(packet, buffer);
			ret = RequestWrite(CMD_CTRL_TECH, SCMD_TECH_SETSEQDATA, buffer);
			return ret;
		}

		public uint TECH_GetSeqData(byte index, ref stTaskByteArray sTaskByteArray)
		{
			uint ret = 0;
			TechPacketHeader header = new TechPacketHeader(index);
			byte[] hbuffer = new byte[Marshal.SizeOf(header)];
			(new MyLib()).StructureToByteArray(header, hbuffer);
			// 1024 byte (구조체 인덱스를 제외한 바이트를 읽어옴)
			ret = RequestRead(CMD_CTRL_TECH, SCMD_TECH_GETSEQDATA, hbuffer, ref sTaskByteArray.taskData, sTaskByteArray.taskData.Length);
			return ret;
		}


		/// <summary>
		/// Technique 실행 함수
		/// </summary>
		public uint TECH_Start()
		{
			uint ret = 0;
			ret = RequestWrite(CMD_CTRL_TECH, SCMD_TECH_START);
			return ret;
		}

		#endregion


		/// <summary>
		/// Normal 데이타 가져오기
		/// </summary>
		public uint NORMAL_GetData(ref stNormalData sNormalData)
		{
			uint ret = 0;
			byte[] buffer = new byte[Marshal.SizeOf(sNormalData)];
			ret = RequestRead(CMD_CTRL_NORMAL, SCMD_NOR_GETDATA, ref buffer, buffer.Length);
			// As in TECH_GetSeqHead, the buffer is converted to a structure whatever the value of
			// ret.
			sNormalData = (stNormalData)(new MyLib()).ByteArrayToStructure(buffer, typeof(stNormalData), Marshal.SizeOf(sNormalData));
			return ret;
		}
	}
}
