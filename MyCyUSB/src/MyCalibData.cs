/*
 * Holds the in-memory model for a multi-channel calibration run, in two parallel families. The
 * first family is CalibData, which owns a header and one CalibChData per channel. Each CalibChData
 * owns per-range CalibItemData objects, and each of those owns result, calibration-point and
 * inspection-point buffers. The second family is CalibDataCFG, which holds fixed per-range frame
 * settings (offsets, gains, limits) repeated for 256 entries. In the first family, counts flow
 * downward only when Init is called, so a parent's counts must be final before its Init runs.
 * Nested objects are not allocated before that call.
 */
namespace MyCyUSB
{
    //Calibration Data
    public class CalibItem
    {
        /// <summary>
        /// Holds a type code with either an integer or a double value; each constructor sets only
        /// one of the two, so the other stays at its default of zero.
        /// </summary>
        int m_nType;
        int m_nValue;
        double m_dValue;

        public CalibItem(int nType, int nValue)
        {
            m_nType = nType;
            m_nValue = nValue;
        }

        public CalibItem(int nType, double dValue)
        {
            m_nType = nType;
            m_dValue = dValue;
        }

        public int ItemType
        {
            get { return m_nType; }
            set { m_nType = value; }
        }

        public int ItemIntValue
        {
            get { return m_nValue; }
            set { m_nValue = value; }
        }

        public double ItemDoubleValue
        {
            get { return m_dValue; }
            set { m_dValue = value; }
        }
    }

    /// <summary>
    /// Describes one calibratable range of one channel: its identity (channel, mode, item index),
    /// its input and output limits, and the buffers that hold measured and computed calibration
    /// data.
    /// </summary>
    public class CalibItemData
    {
        int m_nChannelNumber;
        WCalibDevMode m_wcControlMode;
        int m_nItemIndex;
        object m_obTag;
        
        /// <summary>
        /// Point counts captured at construction and used only by Init to size the calibration and
        /// inspection arrays.
        /// </summary>
        int m_nCalibPoint;
        int m_nInspectPoint;
        double m_dInMaximum;
        double m_dInMinimum;
        double m_dOutMaximum;
        double m_dOutMinimum;
        double m_dExtRatio;

        /// <summary>
        /// These three stay null from construction until Init runs, so callers must call Init
        /// before reading them.
        /// </summary>
        public CalibResultData cCalibRes;
        public CalibInfoData cCalibInfo;
        public CalibInspectData cInspectInfo;

        #region +-- Class Property

        public int ChannelNumber { get { return m_nChannelNumber; } }
        public WCalibDevMode ControlMode { get { return m_wcControlMode; } }

        public int ItemIndex { get { return m_nItemIndex; } }
        public object Tag { get { return m_obTag; } set { m_obTag = value; } }
       
        /// <summary>
        /// 입력 범위 최대값
        /// </summary>
        public double InputMaxValue { get { return m_dInMaximum; } set { m_dInMaximum = value; } }

        /// <summary>
        /// 입력 범위 최소값
        /// </summary>
        public double InputMinValue { get { return m_dInMinimum; } set { m_dInMinimum = value; } }

        /// <summary>
        /// 출력 범위 최대값
        /// </summary>
        public double OutputMaxValue { get { return m_dOutMaximum; } set { m_dOutMaximum = value; } }

        /// <summary>
        /// 출력 범위 최소값
        /// </summary>
        public double OutputMinValue { get { return m_dOutMinimum; } set { m_dOutMinimum = value; } }

        /// <summary>
        /// 외부 분배기 배수
        /// </summary>
        public double ExtRatio { get { return m_dExtRatio; } set { m_dExtRatio = value; } }

        #endregion

        /// <summary>
        /// Stores identity and point counts only; the range limits are left at zero and the data
        /// buffers are not created until Init.
        /// </summary>
        public CalibItemData(int nChannelNumber, WCalibDevMode wcControlMode, int nItemIndex, int nCalibPoint, int nInspectPoint
             )
        {
            m_nChannelNumber = nChannelNumber;
            m_wcControlMode = wcControlMode;
            m_nItemIndex = nItemIndex;
            m_nCalibPoint = nCalibPoint;
            m_nInspectPoint = nInspectPoint;
        }

        /// <summary>
        /// Resets all limits and the ratio to zero, drops any Tag, and replaces the three data
        /// objects with fresh ones. Any earlier results are discarded, and references to the old
        /// objects no longer track this item.
        /// </summary>
        public void Init()
        {
            Tag = null;
            m_dInMaximum = 0;
            m_dInMinimum = 0;
            m_dOutMaximum = 0;
            m_dOutMinimum = 0;
            m_dExtRatio = 0;

            cCalibRes = new CalibResultData();
            // The arrays inside are sized from the counts given to the constructor, for example 4
            // calibration points and 6 inspection points with the header defaults.
            cCalibInfo = new CalibInfoData(m_nCalibPoint);
            cInspectInfo = new CalibInspectData(m_nInspectPoint);
        }
    }

    /// <summary>
    /// Summary settings for a calibration run: channel count, scan time, range counts and point
    /// counts, plus display strings built from them.
    /// </summary>
    public class CalibHeaderData
    {
        #region +-- Class Variable

        public string strChannel;
        public string strIRange;
        public string strVRange;
        public string strAuxilary;
        public string strMemo;
        public int nChCount;
        public int nScanTime;
        public int nVRngCount;
        public int nIRngCount;
        public int nAuxCount;
        public int nCtrlPoint;
        public int nInspectPoint;
        public bool bAuxVolt;
        public bool bAuxTemp;
        #endregion

        public CalibHeaderData()
        {
            // Defaults: 8 channels, each with 1 voltage range, 3 current ranges and 2 auxiliary
            // ranges, calibrated at 4 points and inspected at 6.
            nChCount = 8;               //Channel 수
            nScanTime = 250;            //Scan Time 250ms
            nVRngCount = 1;             //전압 범위 Range: 수
            nIRngCount = 3;             //전류 범위 Range: 수
            nAuxCount = 2;              //보조 범위 Range: 
            nCtrlPoint = 4;             //보정 지점 수
            nInspectPoint = 6;          //검사 지점 수
            bAuxVolt = false;
            bAuxTemp = false;

            // The strings are built once here from the counts, so changing a count field later
            // does not update its string.
            strChannel = nChCount.ToString();
            strIRange = nIRngCount.ToString();
            strVRange = nVRngCount.ToString();
            strAuxilary = "";
            // Both flags are false just above, so with these defaults strAuxilary stays an empty
            // string.
            if (bAuxVolt) strAuxilary = "V In";
            if (bAuxTemp) strAuxilary = ", Temp.";
            strMemo = "";
        }

    }

    /// <summary>
    /// Fitted input and output offset, gain and R-squared, plus pass flags. The defaults are an
    /// identity mapping (offset 0, gain 1) with a perfect fit. Both pass flags are false until
    /// something sets them.
    /// </summary>
    public class CalibResultData
    {
        public double dInOffset;
        public double dInGain;
        public double dOutOffset;
        public double dOutGain;
        public double dInRSquare;
        public double dOutRSquare;
        public bool bInPass;
        public bool bOutPass;

        public CalibResultData()
        {
            dInOffset = 0;
            dInGain = 1;
            dOutOffset = 0;
            dOutGain = 1;
            dInRSquare = 1;
            dOutRSquare = 1;
            bInPass = false;
            bOutPass = false;
        }
    }

    /// <summary>
    /// Parallel arrays with one slot per calibration point. Index k in every array refers to the
    /// same point, and the raw 16-bit values sit beside their double counterparts and the reading
    /// from the external meter.
    /// </summary>
    public class CalibInfoData
    {
        int m_nCalibPoint;

        public ushort[] uCtrlValue;
        public ushort[] uReadValue;
        public double[] dCtrlValue;
        public double[] dReadValue;
        public double[] dDvmValue;

        public int CalibPoint { get { return m_nCalibPoint; } }

        public CalibInfoData(int nCalibPoint)
        {
            m_nCalibPoint = nCalibPoint;
            // All five arrays share the length nCalibPoint; a count of zero gives empty arrays,
            // and a negative count makes the allocation throw.
            uCtrlValue = new ushort[m_nCalibPoint];
            uReadValue = new ushort[m_nCalibPoint];
            dCtrlValue = new double[m_nCalibPoint];
            dReadValue = new double[m_nCalibPoint];
            dDvmValue = new double[m_nCalibPoint];
        }
    }

    /// <summary>
    /// Parallel arrays with one slot per inspection point, holding the control value, the external
    /// meter reading and the device reading, with a tolerance that the values are judged against.
    /// </summary>
    public class CalibInspectData
    {
        int m_nInspectPoint;
        double m_dTargetSpec;
        public double[] dCtrlValue;
        public double[] dDVMValue;
        public double[] dReadValue;
        public int InspectPoint { get { return m_nInspectPoint; } }
        public double TargetSpec { get { return m_dTargetSpec; } set { m_dTargetSpec = value; } }

        public CalibInspectData(int nInspectPoint)
        {
            m_nInspectPoint = nInspectPoint;
            // Default tolerance is 0.0005, and the setter can replace it per range.
            m_dTargetSpec = 0.0005;
            dCtrlValue = new double[m_nInspectPoint];
            dDVMValue = new double[m_nInspectPoint];
            dReadValue = new double[m_nInspectPoint];
        }
    }

    /// <summary>
    /// Per-channel container that builds the voltage, current and auxiliary CalibItemData arrays
    /// from the public counts and fills in default range limits.
    /// </summary>
    public class CalibChData
    {
        int m_nChannelNumber;

        #region +-- Class Variable

        public int nVRngCnt;
        public int nIRngcnt;
        public int nAuxCnt;
        public int nCtrlPoint;
        public int nInspectPoint;

        public double[] dCalibPointRatio;
        public double[] dInspPointRatio;

        public CalibItemData[] cVItem;
        public CalibItemData[] cIItem;
        public CalibItemData[] cAItem;

        #endregion

        public int ChannelNumber { get { return m_nChannelNumber; } }

        /// <summary>
        /// Only the channel number is set here. The five count fields must be assigned before Init,
        /// because Init sizes every array and item from them, and a count left at zero gives an
        /// empty array.
        /// </summary>
        public CalibChData(int nChannelNumber)
        {
            m_nChannelNumber = nChannelNumber;
        }
        
        public void Init()
        {
            // The ratio arrays always have 6 slots, no matter what nCtrlPoint or nInspectPoint
            // hold.
            dCalibPointRatio = new double[6];
            dInspPointRatio = new double[6];

            cVItem = new CalibItemData[nVRngCnt];
            cIItem = new CalibItemData[nIRngcnt];
            cAItem = new CalibItemData[nAuxCnt];

            for (int i = 0; i < nVRngCnt; i++)
            {
                // Voltage items take item index i + 5, so with the single default voltage range
                // the item index is 5.
                cVItem[i] = new CalibItemData(m_nChannelNumber, WCalibDevMode.Voltage, i + 5, nCtrlPoint, nInspectPoint);
                cVItem[i].Init();
            }

            for (int i = 0; i < nIRngcnt; i++)
            {
                // Current items take item index equal to their position, 0 to nIRngcnt - 1, for
                // example 0, 1 and 2 with the default count of 3.
                cIItem[i] = new CalibItemData(m_nChannelNumber, WCalibDevMode.Current, i, nCtrlPoint, nInspectPoint);
                cIItem[i].Init();
            }

            // The two auxiliary items fill slots 0 and 1 directly with item indices 6 and 7, for
            // auxiliary voltage and temperature, whatever nAuxCnt says.
            cAItem[0] = new CalibItemData(m_nChannelNumber, WCalibDevMode.AuxVoltage, 6, nCtrlPoint, nInspectPoint);
            cAItem[0].Init();

            cAItem[1] = new CalibItemData(m_nChannelNumber, WCalibDevMode.AuxTemp, 7, nCtrlPoint, nInspectPoint);
            cAItem[1].Init();

            //Voltage Default 값 설정

            {
                // Only the first voltage range gets defaults of plus or minus 5 on input and
                // output. Any further voltage ranges keep the zero limits from CalibItemData.Init.
                int i = 0;
                if (i < nVRngCnt)
                {
                    cVItem[i].InputMaxValue = 5;
                    cVItem[i].InputMinValue = -5;
                    cVItem[i].OutputMaxValue = 5;
                    cVItem[i].OutputMinValue = -5;
                    cVItem[i].ExtRatio = 0;
                    i++;
                }
            }

            //Current Default 값 설정
            {
                // Each block fills the next current range only while i is below nIRngcnt. With the
                // default count of 3, only the 100uA, 10mA and 1A blocks run. Ranges past the
                // fifth keep the zero limits set by CalibItemData.Init.
                int i = 0;
                if (i < nIRngcnt)
                {
                    cIItem[i].InputMaxValue = 0.0001; //100uA
                    cIItem[i].InputMinValue = -0.0001;
                    cIItem[i].OutputMaxValue = 0.0001;
                    cIItem[i].OutputMinValue = -0.0001;
                    cIItem[i].ExtRatio = 0;
                    i++;
                }

                if (i < nIRngcnt)
                {
                    cIItem[i].InputMaxValue = 0.01; //10mA
                    cIItem[i].InputMinValue = -0.01;
                    cIItem[i].OutputMaxValue = 0.01;
                    cIItem[i].OutputMinValue = -0.01;
                    cIItem[i].ExtRatio = 0;
                    i++;
                }

                if (i < nIRngcnt)
                {
                    cIItem[i].InputMaxValue = 1; //1A
                    cIItem[i].InputMinValue = -1;
                    cIItem[i].OutputMaxValue = 1;
                    cIItem[i].OutputMinValue = -1;
                    cIItem[i].ExtRatio = 0;
                    i++;
                }

                if (i < nIRngcnt)
                {
                    cIItem[i].InputMaxValue = 0.1; //100mA
                    cIItem[i].InputMinValue = -0.1;
                    cIItem[i].OutputMaxValue = 0.1;
                    cIItem[i].OutputMinValue = -0.1;
                    cIItem[i].ExtRatio = 0;
                    i++;
                }

                if (i < nIRngcnt)
                {
                    cIItem[i].InputMaxValue = 0.001; //1mA
                    cIItem[i].InputMinValue = -0.001;
                    cIItem[i].OutputMaxValue = 0.001;
                    cIItem[i].OutputMinValue = -0.001;
                    cIItem[i].ExtRatio = 0;
                    i++;
                }
            }

            //Auxilary Default 값 설정

            {
                int i = 0;
                if (i < nAuxCnt)
                {
                    // The first auxiliary item gets an input range of -5 to 5. The second gets -10
                    // to 200, which matches the temperature item built above. Neither gets output
                    // limits or a ratio, so those stay zero.
                    cAItem[i].InputMaxValue = 5;
                    cAItem[i].InputMinValue = -5;
                    i++;
                }

                if (i < nAuxCnt)
                {
                    cAItem[i].InputMaxValue = 200;
                    cAItem[i].InputMinValue = -10;
                }
            }
        }
    }

    /// <summary>
    /// Top-level calibration data: a header with run settings and one CalibChData per channel,
    /// created by Init.
    /// </summary>
    public class CalibData
    {
        public CalibHeaderData cHeader;
        public CalibChData[] cChData;

        public CalibData()
        {
            // The assignments below repeat the values the CalibHeaderData constructor already
            // sets. They are the place where this object's counts get their starting values before
            // Init.
            cHeader = new CalibHeaderData();

            cHeader.nChCount = 8;               //Channel 수
            cHeader.nVRngCount = 1;             //전압 범위 Range: 수
            cHeader.nIRngCount = 3;             //전류 범위 Range: 수
            cHeader.nAuxCount = 2;              //보조 범위 
            cHeader.nCtrlPoint = 4;             //보정 지점 수
            cHeader.nInspectPoint = 6;          //검사 지점 수
            cHeader.nScanTime = 250;            //Scan Time 250ms
            cHeader.bAuxVolt = false;
            cHeader.bAuxTemp = false;

            cHeader.strChannel = cHeader.nChCount.ToString();
            cHeader.strIRange = cHeader.nIRngCount.ToString();
            cHeader.strVRange = cHeader.nVRngCount.ToString();
            cHeader.strAuxilary = "";
            if (cHeader.bAuxVolt) cHeader.strAuxilary = "V In";
            if (cHeader.bAuxTemp) cHeader.strAuxilary = ", Temp.";
            cHeader.strMemo = "";
        }

        /// <summary>
        /// Rebuilds every channel from the current header counts, so header changes must be made
        /// before this call; calling it again discards all channel data.
        /// </summary>
        public void Init()
        {
            // With the defaults this makes 8 channels with channel numbers 0 to 7. Each channel
            // holds 1 voltage, 3 current and 2 auxiliary items, and each item has 4 calibration
            // and 6 inspection slots.
            cChData = new CalibChData[cHeader.nChCount];
            for (int i = 0; i < cHeader.nChCount; i++)
            {
                cChData[i] = new CalibChData(i);
                cChData[i].nVRngCnt = cHeader.nVRngCount;
                cChData[i].nIRngcnt = cHeader.nIRngCount;
                cChData[i].nAuxCnt = cHeader.nAuxCount;
                cChData[i].nCtrlPoint = cHeader.nCtrlPoint;
                cChData[i].nInspectPoint = cHeader.nInspectPoint;
                cChData[i].Init();
            }
        }
    }

    //Calibration Data Configuration
    public class CalibHeaderDataCFG
    {
        #region +-- Class Variable

        /// <summary>
        /// Configuration header: channel count, scan time, current range count and a 6 by 4 table
        /// of doubles that starts as all zeros.
        /// </summary>
        public int nChCount;
        public int nScanTime;
        public int nIRangeCount;
        public double[,] CalibNOU;

        #endregion

        public CalibHeaderDataCFG()
        {
            nChCount = 8;               //Channel 수
            nScanTime = 250;            //Scan Time 250ms
            nIRangeCount = 3;
            CalibNOU = new double[6, 4];
        }

    }

    public class CalibIVFrameCFG
    {
        /// <summary>
        /// Settings for one current or voltage control frame: input and output offset and gain,
        /// input and output limits, and an integer count field.
        /// </summary>
        public double dInOfs;
        public double dInGain;
        public double dOutOfs;
        public double dOutGain;
        public double dInMin;
        public double dInMax;
        public double dOutMin;
        public double dOutMax;
        public int nNous;

        public CalibIVFrameCFG()
        { }
    }
    /// <summary>
    /// Settings for an input-only frame used for the auxiliary voltage and temperature readings, so
    /// it carries no output gain, offset or limits.
    /// </summary>
    public class CalibVTFrameCFG
    {
        public double dInOfs;
        public double dInGain;
        public double dInMin;
        public double dInMax;
        public int nNous;

        public CalibVTFrameCFG()
        { }
    }

    public class CalibInfoCFG
    {
        public CalibIVFrameCFG[] cIVFrame;
        public CalibVTFrameCFG[] cVTFrame;

        /// <summary>
        /// Allocates 6 current/voltage frames and 2 input-only frames, then fills them through
        /// Init. Every element is therefore non-null and preset when the constructor returns.
        /// </summary>
        public CalibInfoCFG()
        {
            cIVFrame = new CalibIVFrameCFG[6];
            cVTFrame = new CalibVTFrameCFG[2];
            for(int i=0; i < 6; i++)
            {
                cIVFrame[i] = new CalibIVFrameCFG();
            }
            for(int i=0; i< 2; i++)
            {
                cVTFrame[i] = new CalibVTFrameCFG();
            }
            Init();
        }

        private void Init()
        {
            //CalibIVFrameCFG[0], for Current 100uA
            {
                cIVFrame[0].dInMin = -0.0001;
                cIVFrame[0].dInMax = 0.0001;
                cIVFrame[0].dOutMin = -0.0001;
                cIVFrame[0].dOutMax = 0.0001;
                // Input gain and offset are left at zero for the current frames; only the voltage
                // frame at index 5 gets nonzero input values below.
                cIVFrame[0].dInGain = 0;
                cIVFrame[0].dInOfs = 0;
                // Output gain is 32767.5 divided by the full-scale value. For 100uA that is
                // 32767.5 / 0.0001 = 327,675,000. With an offset of 32767.5, gain times dOutMax
                // plus offset is 65535 and gain times dOutMin plus offset is 0, which spans the
                // full unsigned 16-bit range.
                cIVFrame[0].dOutGain = 32767.5 * (1 / (cIVFrame[0].dOutMax));
                cIVFrame[0].dOutOfs = 32767.5;
                cIVFrame[0].nNous = 0;
            }

            //CalibIVFrameCFG[1], for Current 1mA
            {
                cIVFrame[1].dInMin = -0.001;
                cIVFrame[1].dInMax = 0.001;
                cIVFrame[1].dOutMin = -0.001;
                cIVFrame[1].dOutMax = 0.001;
                cIVFrame[1].dInGain = 0;
                cIVFrame[1].dInOfs = 0;
                // Same gain rule for 1mA: 32767.5 / 0.001 = 32,767,500. The offset here differs
                // from the 32767.5 used for the 100uA range.
                cIVFrame[1].dOutGain = 32767.5 * (1 / (cIVFrame[1].dOutMax));
                cIVFrame[1].dOutOfs = 32782;
                cIVFrame[1].nNous = 0;
            }

            //CalibIVFrameCFG[2], for Current 10mA
            {
                cIVFrame[2].dInMin = -0.01;
                cIVFrame[2].dInMax = 0.01;
                cIVFrame[2].dOutMin = -0.01;
                cIVFrame[2].dOutMax = 0.01;
                cIVFrame[2].dInGain = 0;
                cIVFrame[2].dInOfs = 0;
                // For 10mA the gain is 32767.5 / 0.01 = 3,276,750.
                cIVFrame[2].dOutGain = 32767.5 * (1 / (cIVFrame[2].dOutMax));
                cIVFrame[2].dOutOfs = 32768.5;
                cIVFrame[2].nNous = 0;
            }

            //CalibIVFrameCFG[3], for Current 100mA
            {
                cIVFrame[3].dInMin = -0.1;
                cIVFrame[3].dInMax = 0.1;
                cIVFrame[3].dOutMin = -0.1;
                cIVFrame[3].dOutMax = 0.1;
                cIVFrame[3].dInGain = 0;
                cIVFrame[3].dInOfs = 0;
                // For 100mA the gain is 32767.5 / 0.1 = 327,675, with the offset at 32767.5.
                cIVFrame[3].dOutGain = 32767.5 * (1 / (cIVFrame[3].dOutMax));
                cIVFrame[3].dOutOfs = 32767.5;
                cIVFrame[3].nNous = 0;
            }

            //CalibIVFrameCFG[4], for Current 1A
            {
                cIVFrame[4].dInMin = -1;
                cIVFrame[4].dInMax = 1;
                cIVFrame[4].dOutMin = -1;
                cIVFrame[4].dOutMax = 1;
                cIVFrame[4].dInGain = 0;
                cIVFrame[4].dInOfs = 0;
                // For 1A the gain is 32767.5 / 1 = 32767.5, so full scale maps to 65535 and minus
                // full scale maps to 0.
                cIVFrame[4].dOutGain = 32767.5 * (1 / (cIVFrame[4].dOutMax));
                cIVFrame[4].dOutOfs = 32767.5;
                cIVFrame[4].nNous = 0;
            }

            //Voltage Control Register
            {
                cIVFrame[5].dInMin = -10;
                cIVFrame[5].dInMax = 10;
                cIVFrame[5].dOutMin = -10;
                cIVFrame[5].dOutMax = 10;
                // Unlike the current frames, this frame comes with fixed input and output gain and
                // offset values rather than ones derived from its limits.
                cIVFrame[5].dInGain = 3.05515E-4;
                cIVFrame[5].dInOfs = -6.97960E-3;
                cIVFrame[5].dOutGain = 3258.97;
                cIVFrame[5].dOutOfs = 32786.4;
                cIVFrame[5].nNous = 0;
            }

            //CalibVTFrameCFG[0], for Voltage
            {
                // The auxiliary voltage frame covers -10 to 10 with zero gain and offset.
                cVTFrame[0].dInMin = -10;
                cVTFrame[0].dInMax = 10;
                cVTFrame[0].dInGain = 0;
                cVTFrame[0].dInOfs = 0;
                cVTFrame[0].nNous = 0;
            }

            //CalibVTFrameCFG[1], for Temperature
            {
                // The temperature frame covers -10 to 200, the same span as the second auxiliary
                // item's default input range in CalibChData.
                cVTFrame[1].dInMin = -10;
                cVTFrame[1].dInMax = 200;
                cVTFrame[1].dInGain = 0;
                cVTFrame[1].dInOfs = 0;
                cVTFrame[1].nNous = 0;
            }
        }
    }

    /// <summary>
    /// Configuration data: one header plus 256 independent CalibInfoCFG entries and a 10 by 4 table
    /// of control values.
    /// </summary>
    public class CalibDataCFG
    {
        public CalibHeaderDataCFG cHeader;
        public CalibInfoCFG[] cInfo;

        public double[,] dCtrlVal;

        public CalibDataCFG()
        {
            cHeader = new CalibHeaderDataCFG();
            // Each of the 256 entries is a separate object with its own 6 current/voltage frames
            // and 2 input-only frames, each preset by CalibInfoCFG's constructor. A change to one
            // entry does not affect the others.
            cInfo = new CalibInfoCFG[256];
            for(int i=0; i < 256; i++)
            {
                cInfo[i] = new CalibInfoCFG();
            }
            // The table is sized 10 by 4 and every cell is set to 0 before the constructor
            // returns.
            dCtrlVal = new double[10, 4];
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    dCtrlVal[i, j] = 0;
                }
            }
        }
    }

    /// <summary>
    /// Has no fields or behavior; constructing it only creates an empty object.
    /// </summary>
    public class CalibChannel
    {
        public CalibChannel()
        { }
    }
}
