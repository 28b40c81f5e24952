/*
 * Holds calibration state for each channel and turns it into 16-bit control codes, inspection set
 * points and offset/gain results. WCalibChannelData builds ten current items, ten voltage items
 * and one item each for aux voltage and aux temperature. Every WCalibItemData owns one
 * WCalib_CalibData, one WCalib_ResultData and one WCalib_InspectData. GenDigitControlValues fills
 * the real set points and their codes; the caller then stores DVM and read values into the same
 * point arrays, and GenResultData fits them. GenInspectControlValue fills the inspection set
 * points apart from the other two methods.
 */
using System;

namespace MyCyUSB
{
    /// <summary>
    /// Current is 0 and Voltage is 1; the type picks the formula in GenDigitControlValues and which
    /// maximum GenInspectControlValue scales.
    /// </summary>
    public enum eItemType { Current = 0, Voltage = 1, AuxVoltage = 2, AuxTemp = 3 };

    
    /// <summary>
    /// 채널별 보정 데이터 클래스
    /// </summary>
    public class WCalibChannelData
    {
        /// <summary>
        /// These counts size the two range arrays, and each array index becomes that item's
        /// ItemIndex.
        /// </summary>
        public const int     MAX_IRANGE_COUNT   = 10;
        public const int     MAX_VRANGE_COUNT   = 10;
        private int          m_nChannelNo;
        private bool         m_bEnabled;
        /// <summary>
        /// Starts at None, the last member of TestStatus, while m_bEnabled starts false.
        /// </summary>
        private TestStatus   m_ChannelStatus = TestStatus.None;
        /// <summary>
        /// Public arrays filled in the constructor, so after construction every slot from 0 to 9
        /// holds an item bound to this channel.
        /// </summary>
        public WCalibItemData[] m_IItemData;
        public WCalibItemData[] m_VItemData;
        public WCalibItemData   m_AuxVItemData;
        public WCalibItemData   m_AuxTItemData;

        public int ChannelNo
        { get { return m_nChannelNo; } }
        public bool Enable
        { 
            get { return m_bEnabled; }
            set { m_bEnabled = value; } 
        }
        public TestStatus ChannelStatus { get { return m_ChannelStatus; } set { m_ChannelStatus = value; } }

        public WCalibChannelData(int nChannelNo)
        {
            m_nChannelNo = nChannelNo;
            
            m_IItemData = new WCalibItemData[MAX_IRANGE_COUNT];
            m_VItemData = new WCalibItemData[MAX_VRANGE_COUNT];
            for (int i=0; i<MAX_IRANGE_COUNT; ++i)
                m_IItemData[i] = new WCalibItemData(m_nChannelNo, eItemType.Current, i);
            for (int i=0; i<MAX_VRANGE_COUNT; ++i)
                m_VItemData[i] = new WCalibItemData(m_nChannelNo, eItemType.Voltage, i);

            // The aux items are single, so both take index 0.
            m_AuxVItemData = new WCalibItemData(m_nChannelNo, eItemType.AuxVoltage, 0);
            m_AuxTItemData = new WCalibItemData(m_nChannelNo, eItemType.AuxTemp, 0);
        }
    }
    /// <summary>
    /// 채널별 Item(I, V)별 보정 데이터 클래스
    /// </summary>
    public class WCalibItemData
    {
        private int m_nChannelNo;
        private eItemType m_ItemType;
        private int m_nItemIndex;

        /// <summary>
        /// Free slot for callers; nothing in this class reads it.
        /// </summary>
        public object Tag;
        
        /// <summary>
        /// The input limits feed only the AuxVoltage code formula and the aux inspection maximum;
        /// the output limits feed the current and voltage formulas and every real set point.
        /// </summary>
        private double                 m_dInMax;       //입력 최대값
        private double                 m_dInMin;       //입력 최소값
        private double                 m_dOutMax;      //출력 최대값
        private double                 m_dOutMin;      //출력 최소값
        /// <summary>
        /// Added to OutMax and subtracted from OutMin in the code formulas, widening the span at
        /// both ends; offset 1 with the default limits turns the span from 20 into 22.
        /// </summary>
        private double                 m_dOffset;
        
        private WCalib_CalibData    m_CalibInfoData;
        private WCalib_ResultData   m_ResultData;
        private WCalib_InspectData  m_InspectData;
        
        /// <summary>
        /// Channel Number
        /// </summary>
        public int ChannelNo
        { get { return m_nChannelNo;}}
        /// <summary>
        /// Current or Voltage Item Type
        /// </summary>
        public eItemType ItemType
        { get { return m_ItemType; } }
        /// <summary>
        /// Item적인 Index
        /// </summary>
        public int ItemIndex
        { get { return m_nItemIndex; } }
        public double InputMaxValue
        {
            get { return m_dInMax; }
            set { m_dInMax = value; }
        }
        public double InputMinValue
        {
            get { return m_dInMin; }
            set { m_dInMin = value; }
        }
        public double OutputMaxValue
        {
            get { return m_dOutMax; }
            set { m_dOutMax = value; }
        }
        public double OutputMinValue
        {
            get { return m_dOutMin; }
            set { m_dOutMin = value; }
        }
        public double Offset
        {
            get { return m_dOffset; }
            set { m_dOffset = value; }
        }
        public WCalib_CalibData CalibInfo
        {
            get {return m_CalibInfoData; }
            set { m_CalibInfoData = value; }
        }
        public WCalib_ResultData ResultInfo
        {
            get { return m_ResultData; }
            set { m_ResultData = value; }
        }
        public WCalib_InspectData InspectInfo
        {
            get { return m_InspectData; }
            set { m_InspectData = value; }
        }

        //생성자
        public WCalibItemData(int nChannelNo, eItemType type, int nItemIndex)
        {
            m_nChannelNo = nChannelNo;
            m_ItemType = type;
            this.m_nItemIndex = nItemIndex;
            // With these defaults the span is 20, so a set point of 0 maps to (0 + 10) * 65536 /
            // 20 = 32768, the middle code.
            m_dInMax = 10;
            m_dInMin = -10;
            m_dOutMax = 10;
            m_dOutMin = -10;
            m_dOffset = 0;

            // Each item gets its own point, result and inspection objects; the properties let
            // callers replace them.
            m_CalibInfoData = new WCalib_CalibData();
            m_ResultData = new WCalib_ResultData();
            m_InspectData = new WCalib_InspectData();
            
        }


        /// <summary>
        /// Digit(n) 값을 계산
        /// </summary>
        public void GenDigitControlValues(int nCalibPoint, double[] dRatio)
        {
            // nCalibPoint must not exceed MAX_CALIB_POINT (10) nor the length of dRatio, or the
            // array accesses throw.
            for (int i = 0; i < nCalibPoint; ++i)
            {
                double sum, margin;
                double digit = 0;
                // The real set point always scales OutMax, even for the aux types, and is stored
                // before the code is worked out, so it is kept even when the code clamps.
                m_CalibInfoData.RealControlValues[i] = m_dOutMax * dRatio[i];
                switch (m_ItemType)
                {
                        case eItemType.Current :
                            // Maps OutMin - offset up to OutMax + offset onto 0 to 65536. With
                            // defaults, ratio 0.5 gives a set point of 5 and (5 + 10) * 65536 / 20
                            // = 49152.
                            sum = m_dOutMax + m_dOffset - (m_dOutMin - m_dOffset);
                            margin = 0 - (m_dOutMin - m_dOffset);
                            digit = ((m_CalibInfoData.RealControlValues[i] + margin) * 65536) / sum;
                            break;
                        case eItemType.Voltage :
                            sum = m_dOutMax + m_dOffset - (m_dOutMin - m_dOffset);
                            margin = 0 - (m_dOutMin - m_dOffset);
                            // Voltage negates the set point, so codes fall as the value rises:
                            // with defaults 5 gives (-5 + 10) * 65536 / 20 = 16384, and 10 gives
                            // 0.
                            digit = (((-1) * m_CalibInfoData.RealControlValues[i] + margin) * 65536) / sum;
                            break;
                        case eItemType.AuxVoltage :
                            // Uses the input limits and no offset, but still negates the
                            // OutMax-based set point.
                            sum = m_dInMax - m_dInMin;
                            margin = 0 - m_dInMin;
                            digit = (((-1) * m_CalibInfoData.RealControlValues[i] + margin) * 65536) / sum;
                            break;
                        case eItemType.AuxTemp :
                            // No code is produced for temperature; the real set point above is
                            // still stored.
                            digit = 0;
                            break;
                        default :
                            digit = 0;
                            break;
                }
                // Clamps into the ushort range and truncates fractions. Ratio 1 on a default
                // current item gives 65536, stored as 65535; ratio 0.3 gives 42598.4, stored as
                // 42598.
                if (digit < 0)
                    m_CalibInfoData.DigitControlValues[i] = 0;
                else if (digit >= ushort.MaxValue)
                    m_CalibInfoData.DigitControlValues[i] = ushort.MaxValue;
                else
                    m_CalibInfoData.DigitControlValues[i] = (ushort)digit;
            }            
        }

        public void GenInspectControlValue(int nInspecPoint, double[] dRatio)
        {
            double max;
            max = max = 0;
            // Current and voltage scale OutMax while both aux types scale InMax, so unlike the
            // real calibration set points, aux inspection points follow the input limits.
            switch (m_ItemType)
            {
                case eItemType.Current:
                case eItemType.Voltage:
                    max = m_dOutMax;
                    break;
                case eItemType.AuxVoltage:
                case eItemType.AuxTemp:
                    max = m_dInMax;
                    break;
                default:
                    max = 0;
                    break;
            }

            // nInspecPoint must not exceed MAX_INSPECT_POINT (10) nor the length of dRatio.
            for (int i = 0; i < nInspecPoint; ++i)
            {
                m_InspectData.ControlValues[i] = max * dRatio[i];
            }
        }

        /// <summary>
        /// Result 값을 계산
        /// </summary>
        public void GenResultData(int nCalibPoint)
        {
            double offset, gain;

            //CONTROL --> DVM READ
            new MyLibrary.MyLib().CalibCalc(m_CalibInfoData.RealControlValues, m_CalibInfoData.RealDVMValues, nCalibPoint, out offset, out gain);
            m_ResultData.OutOffset  = offset;
            m_ResultData.OutGain    = gain;

            //DVM READ --> READ
            new MyLibrary.MyLib().CalibCalc(m_CalibInfoData.RealDVMValues, m_CalibInfoData.RealReadValues, nCalibPoint, out offset, out gain);
            m_ResultData.InOffset   = offset;
            m_ResultData.InGain     = gain;
        }
    }

    /// <summary>
    /// 채널 보정값 클래스
    /// </summary>
    public class WCalib_CalibData
    {
        /// <summary>
        /// Bounds nCalibPoint and sizes all four point arrays, which share indices: entry i of each
        /// array belongs to the same point.
        /// </summary>
        public const int		MAX_CALIB_POINT = 10;

        private UInt16[]		m_uControlValues;
        private double[]		m_dControlValues;
        private double[]		m_dReadValues;
        private double[]		m_dDVMValues;       //Device가 아닌 외부의 정밀 계측기


        public UInt16[] DigitControlValues
        {
            get { return m_uControlValues; }
            set { m_uControlValues = value; }
        }
        public double[] RealControlValues
        {
            get { return m_dControlValues; }
            set { m_dControlValues = value; }
        }
        /// <summary>
        /// No setter: callers write read values into this array element by element.
        /// </summary>
        public double[] RealReadValues
        {
            get { return m_dReadValues; }
        }
        public double[] RealDVMValues
        {
            get { return m_dDVMValues; }
            set { m_dDVMValues = value; }
        }
        

        //생성자
        public WCalib_CalibData()
        {
            m_uControlValues = new UInt16[MAX_CALIB_POINT];
            m_dControlValues = new double[MAX_CALIB_POINT];
            m_dReadValues = new double[MAX_CALIB_POINT];
            m_dDVMValues = new double[MAX_CALIB_POINT];

            for (int i = 0; i < MAX_CALIB_POINT; ++i)
            {
                m_uControlValues[i] = 0;
                m_dControlValues[i] = 0;
                m_dReadValues[i] = 0;
                m_dDVMValues[i] = 0;
            }
        }
    }

    /// <summary>
    /// 채널 결과값 클래스
    /// </summary>
    public class WCalib_ResultData
    {
        /// <summary>
        /// Offsets and gains for the input and output sides, plus fit quality and pass flags that
        /// nothing in this file sets after construction.
        /// </summary>
        double m_dInOffset;
        double m_dInGain;
        double m_dOutOffset;
        double m_dOutGain;

        double m_dInRSquare;
        double m_dOutRSquare;
        bool m_bInPass;
        bool m_bOutPass;

        #region Property
        /// <summary>
        /// Result입력 offset
        /// </summary>
        public double InOffset
        {
            get { return m_dInOffset; }
            set { m_dInOffset = value; }
        }
        /// <summary>
        /// Result입력 gain
        /// </summary>
        public double InGain
        {
            get { return m_dInGain; }
            set { m_dInGain = value; }
        }
        
        /// <summary>
        /// Result출력 offset
        /// </summary>
        public double OutOffset
        {
            get { return m_dOutOffset; }
            set { m_dOutOffset = value; }
        }
        /// <summary>
        /// Result출력 gain
        /// </summary>
        public double OutGain
        {
            get { return m_dOutGain; }
            set { m_dOutGain = value; }
        }

        public double InRSquare
        {
            get { return m_dInRSquare; }
            set { m_dInRSquare = value; }
        }
        public double OutRSquare
        {
            get { return m_dOutRSquare; }
            set { m_dOutRSquare = value; }
        }
        public bool InPass
        {
            get { return m_bInPass; }
            set { m_bInPass = value; }
        }
        public bool OutPass
        {
            get { return m_bOutPass; }
            set { m_bOutPass = value; }
        }
        #endregion

        public WCalib_ResultData()
        {
            // Gain 1 and offset 0 leave values unchanged until GenResultData overwrites them; both
            // pass flags start false.
            m_dInOffset = 0;
            m_dInGain = 1;
            m_dOutOffset = 0;
            m_dOutGain = 1;
            m_dInRSquare = 1;
            m_dOutRSquare = 1;
            m_bInPass = false;
            m_bOutPass = false;

        }
    }

    /// <summary>
    /// 채널 검사값 클래스
    /// </summary>
    public class WCalib_InspectData
    {

        /// <summary>
        /// Bounds nInspecPoint in GenInspectControlValue and sizes the three inspection arrays.
        /// </summary>
        public const int MAX_INSPECT_POINT = 10;
        
        private double m_dTargetSpec;

        private double[] m_dControlValues;
        private double[] m_dDVMValues;
        private double[] m_dReadValues;

        public double TargetSpec
        {
            get { return m_dTargetSpec; }
            set { m_dTargetSpec = value; }
        }
        public double[] ControlValues
        {
            get { return m_dControlValues; }
            set { m_dControlValues = value; }
        }
        public double[] DVMValues
        {
            get { return m_dDVMValues; }
            set { m_dDVMValues = value; }
        }
        public double[] ReadValues
        {
            get { return m_dReadValues; }
            set { m_dReadValues = value; }
        }
        //생성자
        public WCalib_InspectData()
        {
            // TargetSpec starts at 0.0005; nothing in this file compares against it.
            m_dTargetSpec = 0.0005;
            m_dControlValues = new double[MAX_INSPECT_POINT];
            m_dDVMValues = new double[MAX_INSPECT_POINT];
            m_dReadValues = new double[MAX_INSPECT_POINT];

            for (int i = 0; i < MAX_INSPECT_POINT; ++i)
            {
                m_dControlValues[i] = 0;
                m_dDVMValues[i] = 0;
                m_dReadValues[i] = 0;
            }
        }
    }
}
