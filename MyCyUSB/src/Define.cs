/*
 * Declares the shared enums, fixed-layout packet and descriptor structs and calibration file
 * classes used across the program. Structs marked Pack = 1 lay their fields out with no padding,
 * so field order and byte sizes map one to one onto the bytes exchanged with the device. Each
 * ByValArray field must be allocated at exactly its SizeConst length before marshalling. The
 * calibration file classes allocate every frame in their constructors, so callers fill values in
 * place instead of creating objects. The status enums name the steps of the calibration,
 * inspection and check sequences.
 */
using System;
using System.Runtime.InteropServices;
using MyLibrary;

namespace MyCyUSB
{
    /// <summary>
    /// Byte-backed, so a mode takes one byte; Idle is 0 and the rest count up to Stby at 6.
    /// </summary>
    public enum ChannelMode : byte
    {
        Idle,               //4B인 00으로 Idle 상태
        Charge,             //충전모드
        Discharge,          //방전모드
        Rest,               //휴지모드
        Pulse,
        Calb,               //캘리보레이션 모드
        Stby,
    }

    /// <summary>
    /// Values run from Wait at 0 to None at 12; WCalibChannelData starts each channel at None.
    /// </summary>
    public enum TestStatus : uint
    {
        Wait,
        Test,
        Stop,
        End,
        Safety,
        Fail,
        Calib,
        Reserve,
        Pause,
        FileError,
        MemoryError,
        Error,
        None
    }

    public enum CalibMode
    {
        /// <summary>
        /// NONE is 0, so a default CalibMode selects neither WBCS nor ED.
        /// </summary>
        NONE = 0,
        WBCS = 1,
        ED = 2,
    }

    /// <summary>
    /// 보정/검사 진행 구분
    /// </summary>
    public enum CalibStatus
    {
        Idle,
        Init,
        CalibControl,
        CalibRead,
        CalibCalc,
        Wait,
        InspectControl,
        InspectRead,
        End,
    }

    /// <summary>
    /// Idle through Report take 0 to 8; End is pinned at 10, so 9 names no step.
    /// </summary>
    public enum CalibStatusED
    {
        Idle,
        Init,
        Control,
        DVMRead1,
        Result,
        InspectInit,
        Inspect,
        DVMRead2,
        Report,
        End = 10,
    }
    
    public enum CheckStatus
    {
        Idle,
        Init,
        CheckControl,
        CheckRead,
        End
    }

    public enum FileOpenStatus
    {
        NotOpened = 0,
        OpenedNSaved = 1,
        OpenedNNotSavedUtitled = 2,
        OpenedNNotSaved = 3
    }


    //Child Form이 부모폼의 메뉴를 못 건들게 하기 위함
    //부모 Form의 Enable(True/False)값으로 
    public enum LogInAuthority
    {
        /// <summary>
        /// Guest is 0, so default(LogInAuthority) or an unset field means guest rights; Admin is 1
        /// and Power is 2.
        /// </summary>
        Admin       =   1,              //관리자 모드
        Power       =   2,              //숙련자 모드
        Guest       =   0               //사용자 모드(일반인)
    }



    #region 보정값 구조체
    /// <summary>
    /// Two bytes, type then command, ahead of the 60 data bytes in Packet, for 62 bytes in all.
    /// </summary>
    public struct PacketHeader
    {
        public byte Type;
        public byte Command;
    }
    public struct Packet
    {
        public PacketHeader PktHeader;
        /// <summary>
        /// PktData must be allocated with exactly 60 bytes before marshalling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 60)]
        public byte[] PktData;
    }

    /// <summary>
    /// Twenty-eight four-byte fields, int and float, for 112 bytes; the field order is the byte
    /// order, so reordering fields changes what each value reads.
    /// </summary>
    public struct ResultData
    {
        public float timepoint;
        public float current;
        public float voltage;
        public float voltage2;
        public float voltage3;
        public float capacity;
        public float power;
        public float load;
        public float voltrate;
        public float voltrate2;
        public float temp;
        public float chgcapacity;
        public float discapacity;
        public float nou;
        public float chgcapacityunit;
        public float discapacityunit;
        public int CheckSum;
        public float chgpower;
        public float dispower;
        public float aux2voltage;
        public float chgenergy;
        public float disenergy;
        public float ch_disenergy;
        public float timeduration;
        public int cycleno;
        public int stepno;
        public int outtype;
        public float outvalue;
    }
    #endregion


    #region 보정정보 전송용
    public struct WCalibDevice //소프트웨어->디바이스
    {
        /// <summary>
        /// One byte for the channel and one for the mode, two bytes in all.
        /// </summary>
        public byte channelNo;//2=1바이트
        public byte mode;//2=1바이트
    }
    /// <summary>
    /// Voltage is 0 and Current is 1, the opposite of eItemType, so convert between the two by
    /// name, not by casting the number.
    /// </summary>
    public enum WCalibDevMode
    {
        Voltage = 0x00,
        Current = 0x01,
        AuxVoltage = 0x02,
        AuxTemp = 0x03
    }

    /// <summary>
    /// All four fields share the same four bytes: lParam spans bytes 0 to 3, chNo is byte 0,
    /// calibInfo byte 1 and value bytes 2 and 3. On a little-endian machine, lParam 0x12340205
    /// reads as chNo 5, calibInfo 2 and value 0x1234, so one int splits into its parts without
    /// shifting.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct WCalibCtrlMsgFrm //디바이스->소프트웨어
    {
        [FieldOffset(0)]
        public int lParam;
        [FieldOffset(0)]
        public byte chNo;
        [FieldOffset(1)]
        public byte calibInfo;
        [FieldOffset(2)]
        public ushort value;
    }
    #endregion

    #region 보정정보 작성용
    public class FileFormat_CFGHeader
    {
        public int ChannelCount; //채널수
        public int ScanTime; //스캔시간
        public int IRangeCount; //전류레인지수
        public double[,] CalibUnit; //Thin : CurMaxI, CurV, VolMaxI, VolV, Thick : V/I,OFS,GAIN,MAX
        public FileFormat_CFGHeader()
        {
            ChannelCount = 0;
            ScanTime = 0;
            IRangeCount = 0;
            // The table is always 6 by 4, whatever ChannelCount and IRangeCount hold.
            CalibUnit = new double[6, 4]; //커런트3 볼트3
        }
    }

    /// <summary>
    /// Every value starts at 0, including both gains, unlike WCalib_ResultData where the gains
    /// start at 1.
    /// </summary>
    public class FileFormat_CFGIVFrame
    {
        public double dInOfs;
        public double dInGain;
        public double dOutOfs;
        public double dOutGain;
        public double dInMin;
        public double dInMax;
        public double dOutMin;
        public double dOutMax;
        public int nNous; //Meaningless
        public FileFormat_CFGIVFrame()
        {
            dInOfs = 0;
            dInGain = 0;
            dOutOfs = 0;
            dOutGain = 0;
            dInMin = 0;
            dInMax = 0;
            dOutMin = 0;
            dOutMax = 0;
            nNous = 0;
        }
    }

    /// <summary>
    /// Input-only frame: offset, gain and limits, all starting at 0.
    /// </summary>
    public class FileFormat_CFGVTFrame
    {
        public double dInOfs;
        public double dInGain;
        public double dInMin;
        public double dInMax;
        public int nNous; //Meaningless
        public FileFormat_CFGVTFrame()
        {
            dInOfs = 0;
            dInGain = 0;
            dInMin = 0;
            dInMax = 0;
            nNous = 0;
        }
    }

    public class FileFormat_CFGBody
    {
        //I(0-3) V(0-3) AuxV(0) AuxT(1)
        public FileFormat_CFGIVFrame[] cfgIVFrames;
        /// <summary>
        /// Six IV frames and two VT frames are always created, so every index from 0 to 5 and from
        /// 0 to 1 holds a frame.
        /// </summary>
        public FileFormat_CFGVTFrame[] cfgVTFrames;
        public FileFormat_CFGBody()
        {
            cfgIVFrames = new FileFormat_CFGIVFrame[6];
            cfgVTFrames = new FileFormat_CFGVTFrame[2];
            for (int i = 0; i < 6; ++i)
            {
                cfgIVFrames[i] = new FileFormat_CFGIVFrame();
            }
            for (int i = 0; i < 2; ++i)
            {
                cfgVTFrames[i] = new FileFormat_CFGVTFrame();
            }
        }
    }

    public class FileFormat_CFG
    {
        public FileFormat_CFGHeader cfgHeader;
        public FileFormat_CFGBody[] cfgBody;

        public double[,] cfgControlValues;
        public FileFormat_CFG()
        {
            cfgHeader = new FileFormat_CFGHeader();
            // 256 bodies are always created regardless of cfgHeader.ChannelCount, so any index
            // from 0 to 255 is valid.
            cfgBody = new FileFormat_CFGBody[256];

            for (int i = 0; i < 256; ++i)
            {
                cfgBody[i] = new FileFormat_CFGBody();
            }
            // Ten rows, the same count as WCalib_CalibData.MAX_CALIB_POINT, by four columns, all
            // starting at 0.
            cfgControlValues = new double[10, 4];
            for (int i = 0; i < 10; ++i)
            {
                for (int j = 0; j < 4; ++j)
                {
                    cfgControlValues[i, j] = 0;
                }
            }
        }
    }
    #endregion



    #region WINCE 프로토콜
    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UsbDscr
    {
        /// <summary>
        /// With Pack = 1 the descriptors follow each other without padding; both endpoint arrays
        /// must hold exactly 6 entries for marshalling.
        /// </summary>
        public UsbDeviceDescriptor deviceDescriptor;
        public UsbDeviceQualifierDescriptor qualifierDescriptor;
        public UsbConfigurationDescriptor HSconfigurationDescriptor;
        public UsbInterfaceDescriptor HSinterfaceDescriptor;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public UsbEndpointDescriptor[] HSendpointDescriptor;
        public UsbConfigurationDescriptor configurationDescriptor;
        public UsbInterfaceDescriptor interfaceDescriptor;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public UsbEndpointDescriptor[] endpointDescriptor;
        public UsbStringDescriptor stringDescriptor;
        public UsbManufacturerStringDescriptor ManufacturerstringDescriptor;
        public UsbProductStringDescriptor ProductstringDescriptor;
        public UsbSerialStringDescriptor SerialstringDescriptor;
        public UInt16 user;

    }

    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UsbDscrSP2
    {
        public UsbDeviceDescriptor deviceDescriptor;
        public UsbDeviceQualifierDescriptor qualifierDescriptor;
        public UsbConfigurationDescriptor HSconfigurationDescriptor;
        public UsbInterfaceDescriptor HSinterfaceDescriptor;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public UsbEndpointDescriptor[] HSendpointDescriptor;
        public UsbConfigurationDescriptor configurationDescriptor;
        public UsbInterfaceDescriptor interfaceDescriptor;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public UsbEndpointDescriptor[] endpointDescriptor;
        public UsbStringDescriptor stringDescriptor;
        public UsbManufacturerStringDescriptor ManufacturerstringDescriptor;
        /// <summary>
        /// Only this field differs from UsbDscr: the SP2 product string holds 24 characters instead
        /// of 11, so every field after it sits 26 bytes later.
        /// </summary>
        public UsbProductStringDescriptorSP2 ProductstringDescriptor;
        public UsbSerialStringDescriptor SerialstringDescriptor;
        public UInt16 user;

    }
    #endregion

    /* 펌웨어 패브롯 교환 표준 */
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FoxPacketHeader
    {
        /// <summary>
        /// Six bytes in wire order with no padding.
        /// </summary>
        public byte PktIdentifier;
        public byte PackIndex;
        public byte Command_H;
        public byte Command;
        public byte BuffSize_Hs;  //16
        public byte BuffSize_Ls;  //17
    }

    public struct FoxPacket
    {
        /// <summary>
        /// No layout attribute, so the default sequential layout applies; the byte-only header
        /// takes 6 bytes and PktData must hold exactly 512, giving 518 bytes.
        /// </summary>
        public FoxPacketHeader PktHeader;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public byte[] PktData;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PotPacketHeader
    {
        /// <summary>
        /// The first six bytes match FoxPacketHeader; then come three bytes of cell number, three
        /// of packet number and one step type, 13 bytes in all.
        /// </summary>
        public byte PktIdentifier;
        public byte PackIndex;
        public byte Command_H;
        public byte Command;
        public byte BuffSize_Hs;
        public byte BuffSize_Ls;

        public byte CellNo_Hb;
        public byte CellNo_Mb;
        public byte CellNo_Lb;

        public byte PacketNo_Hb;
        public byte PacketNo_Mb;
        public byte PacketNo_Lb;

        public byte StepType;
    }

    public struct PotPacket
    {
        /// <summary>
        /// 13 header bytes plus 512 data bytes make 525; PktData must hold exactly 512.
        /// </summary>
        public PotPacketHeader PktHeader;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public byte[] PktData;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FoxPacketHeaderV1
    {
        /// <summary>
        /// Eight bytes, with the buffer size ahead of Command and no Command_H, so this header
        /// cannot be read through FoxPacketHeader.
        /// </summary>
        public byte PktIdentifier;
        public byte PackIndex;

        public byte BuffSize_Hs;
        public byte BuffSize_Ls;
        public byte Command;

        public byte CellNo_Hb;
        public byte CellNo_Mb;
        public byte CellNo_Lb;
    }

    public struct FoxPacketV1
    {
        /// <summary>
        /// 8 header bytes plus 56 data bytes make 64.
        /// </summary>
        public FoxPacketHeaderV1 PktHeader;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 56)]
        public byte[] PktData;
    }

    public struct EffData
    {
        /// <summary>
        /// One int and thirteen floats, 56 bytes, the same size as FoxPacketV1.PktData.
        /// </summary>
        public int cycleno;
        public float chgcapacity;
        public float discapacity;
        public float chgcapacityunit;
        public float discapacityunit;
        public float chgenergy;
        public float disenergy;
        public float maxvoltage;
        public float endchgvolt;
        public float coulombeff;
        public float energyeff;
        public float minvoltage;
        public float enddisvolt;
        public float nouse2;
    };

    //For Voltage & Current
    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnitCalibInfo
    {
        //& Calculated Calibration Value
        public double dOffset;
        /// <summary>
        /// Two doubles, 16 bytes per entry.
        /// </summary>
        public double dGain;
    }

    /// <summary>
    /// Pack = 1 with a fixed array of one entry per filter; marshalling needs exactly 2 elements,
    /// so that EDCalibInfo fits the 512 bytes that one EEPROM read brings.
    /// </summary>
    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UnitCalibInfoArr //for V/I Range, one per filter
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public UnitCalibInfo[] sUnitCalibInfoArr;
    }

    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct EDCalibInfo
    {
        /// <summary>
        /// With 16-byte UnitCalibInfo and 32-byte UnitCalibInfoArr entries: CtrlV takes 32, CtrlI
        /// 112, MeasV 64 and MeasI 224, and ExtOut, AuxIn and TempIn take 48 together, for 480
        /// bytes; each array must hold exactly its SizeConst entries.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public UnitCalibInfo[] CtrlV;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public UnitCalibInfo[] CtrlI;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public UnitCalibInfoArr[] MeasV;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public UnitCalibInfoArr[] MeasI;

        /// <summary>
        /// ED-단독 사용, WBCS-시리얼라인과 같이 사용
        /// </summary>
        public UnitCalibInfo ExtOut;
        public UnitCalibInfo AuxIn;
        public UnitCalibInfo TempIn;

    }

    public struct WCalibServerHeader
    {
        /// <summary>
        /// Seven Int32 fields, 28 bytes; the window handles and pExtraHeader are carried as 32-bit
        /// integers.
        /// </summary>
        public Int32 Channels;
        public Int32 ServerHWND;
        public Int32 ControlHWND;
        public Int32 CurrentRangeCount;
        public Int32 VoltageRangeCount;
        public Int32 ExtraTypeCount;
        public Int32 pExtraHeader;
    }

    /// <summary>
    /// Five bytes of id, command, subcommand, data size and error, then six bytes that match
    /// FoxPacketHeader, followed by a flag byte and fifteen info bytes, for 27 bytes in total.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct WCalibPacketHeader
    {
        public byte id;
        public byte cmd;
        public byte scmd;
        public byte dataisze;
        public byte error;
        public byte PktIdentifier;
        public byte PackIndex;
        public byte Command_H;
        public byte Command;
        public byte BuffSize_Hs;  //16
        public byte BuffSize_Ls;  //17

        public byte Flag;
        public byte Info1;
        public byte Info2;
        public byte Info3;
        public byte Info4;
        public byte Info5;
        public byte Info6;
        public byte Info7;
        public byte Info8;
        public byte Info9;
        public byte Info10;
        public byte Info11;
        public byte Info12;
        public byte Info13;
        public byte Info14;
        public byte Info15;
    }

    public struct WCalibPacket
    {
        /// <summary>
        /// 27 header bytes plus 512 data bytes make 539; PktData must hold exactly 512.
        /// </summary>
        public WCalibPacketHeader PktHeader;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public byte[] PktData;
    }


    #region USB string descriptors of the FX2 instruments
    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UsbDeviceQualifierDescriptor
    {
        /// <summary>
        /// Ten bytes in the standard USB device qualifier order, with specver as the only two-byte
        /// field.
        /// </summary>
        public byte blength;
        public byte bDescriptorType;
        public ushort specver;
        public byte dev_class;
        public byte sub_class;
        public byte protocol;
        public byte max_packet;
        public byte configs;
        public byte reserved0;
    }

    /// <summary>
    /// String descriptor 0: the language ID.
    /// </summary>
    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UsbStringDescriptor
    {
        /// <summary>
        /// Four bytes: length, type and one 16-bit language code.
        /// </summary>
        public byte bLength;
        public byte bDescriptorType;
        public ushort cString;
    }

    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UsbManufacturerStringDescriptor
    {
        /// <summary>
        /// bLength counts the two header bytes plus the UTF-16 characters, so a full 18-character
        /// string is 38 bytes.
        /// </summary>
        public byte bLength;
        public byte bDescriptorType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public ushort[] cString;
    }

    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UsbProductStringDescriptor
    {
        /// <summary>
        /// 11 UTF-16 characters, 24 bytes when full.
        /// </summary>
        public byte bLength;
        public byte bDescriptorType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public ushort[] cString;
    }

    /// <summary>
    /// The SP2 family's product string holds "name   Ver.version".
    /// </summary>
    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UsbProductStringDescriptorSP2
    {
        public byte bLength;
        public byte bDescriptorType;
        /// <summary>
        /// 24 UTF-16 characters, 50 bytes when full.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
        public ushort[] cString;
    }

    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct UsbSerialStringDescriptor
    {
        public byte bLength;
        public byte bDescriptorType;
        /// <summary>
        /// 12 UTF-16 characters, 26 bytes when full.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public ushort[] cString;
    }
    #endregion

    /// <summary>
    /// Same six bytes as FoxPacketHeader.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ZSharpPacketHeader
    {
        public byte PktIdentifier;
        public byte PackIndex;
        public byte Command_H;
        public byte Command;
        public byte BuffSize_Hs;
        public byte BuffSize_Ls;
    }

    /// <summary>
    /// Offset and gain of one range's input and output, as the calibration server keeps them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct stWCalibIVFrameP4
    {
        /// <summary>
        /// Four floats, 16 bytes; FileFormat_CFGIVFrame holds the same offsets and gains as
        /// doubles, so copying into this frame narrows them to float precision.
        /// </summary>
        public float InOffset;
        public float InGain;
        public float OutOffset;
        public float OutGain;
    }

    /// <summary>
    /// Messages to the calibration server's window; it answers with message 1045.
    /// </summary>
    public enum ServerUserMsg
    {
        /// <summary>
        /// WM_CLOSE is the standard Windows value; the rest are WM_USER (0x0400) plus 10 to 14,
        /// that is 1034 to 1038.
        /// </summary>
        WM_CLOSE = 0x0010,
        WM_CONNECT = 0x0400 + 10,
        WM_DISCONNECT = 0x0400 + 11,
        WM_CALIBSTART = 0x0400 + 12,
        WM_CALIBEND = 0x0400 + 13,
        WM_CALIBDIGITALOUT = 0x0400 + 14,
    }

    public class FtpRequestState
    {
        /// <summary>
        /// Keeps an FTP request and its response together in one object.
        /// </summary>
        public System.Net.FtpWebRequest request;
        public System.Net.FtpWebResponse response;
    }

    public class Edustat_BackGroundWorkerArgument
    {
        /// <summary>
        /// APPLY_SEQUENCE is the only kind; the constructor sets ArgType and leaves SequenceData at
        /// its default until the caller assigns it.
        /// </summary>
        public enum eArgType
        {
            APPLY_SEQUENCE
        }

        public eArgType ArgType;
        public stSequenceData SequenceData;

        public Edustat_BackGroundWorkerArgument(eArgType argType)
        {
            ArgType = argType;
        }
    }
}
