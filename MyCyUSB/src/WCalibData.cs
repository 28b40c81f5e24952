using System;
using System.IO;
using System.Windows.Forms;

using NationalInstruments.UI;

namespace MyCyUSB
{
    /// <summary>
    /// WCalibData의 요약 설명입니다.
    /// </summary>
    public class WCalibData
    {
        /// <summary>
        /// Backing delegate for the Saved event. It is raised only at the end of
        /// SaveWCalibDataToFile.
        /// </summary>
        private EventHandler Saved_;//이벤트 핸들러 인스턴스 생성

        public event EventHandler Saved
        {
            add { Saved_ += value; }
            remove { Saved_ -= value; }
        }

        /// <summary>
        /// Set to false to save without raising Saved.
        /// </summary>
        public bool bEvent = true; //이벤트 발생 유무 결정 변수

        //파일 버전 정의
        public const string FILE_VER_1_0 = "Ver 1.0";
        public const string FILE_VER_2_0 = "Ver 2.0";
        public const string FILE_VER_3_0 = "Ver 3.0";

        /// <summary>
        /// Sizes the channel array and fixes the channel loop count of the CFG files.
        /// </summary>
        public const int MAX_CHANNEL_COUNT = 256;   //채널 액수는 256개

        #region 변수 선언 및 프로퍼티
        //Calib 파일 형식
        string m_strVersion;    //파일 버전
        string m_strChannel;    //채널 개수
        string m_strIRange;     //I 레인지
        string m_strVRange;     //V 레인지
        string m_strAux;        //부가 기능
        string m_strMemo;       //메모 정보

        public string Memo
        {
            get { return m_strMemo; }
            set { m_strMemo = value; }
        }

        int m_nChannelCount;
        int m_nIRangeCount;
        int m_nVRangeCount;

        public int ChannelCount
        {
            get{return m_nChannelCount;}
            set{m_nChannelCount = value;}
        }

        public int IRangeCount
        {
            get{return m_nIRangeCount;}
            set{m_nIRangeCount = value;}
        }

        public int VRangeCount
        {
            get{return m_nVRangeCount;}
            set{m_nVRangeCount = value;}
        }

        bool m_bAuxVoltage;     //외부 I/O 사용 여부
        bool m_bAuxTemp;   //온도 I/O 사용 여부

        public bool AuxVoltage
        {
            get { return m_bAuxVoltage; }
            set { m_bAuxVoltage = value; }
        }

        public bool AuxTemperature
        {
            get { return m_bAuxTemp; }
            set { m_bAuxTemp = value; }
        }

        int m_nScanTime;        //스캔 시간(NPLC)

        public int ScanTime
        {
            get { return m_nScanTime; }
            set { m_nScanTime = value; }
        }

        int m_nCalibPoint;      //칼리브레이션 시 측정 횟수

        public int CalibPoint
        {
            get { return m_nCalibPoint; }
            set { m_nCalibPoint = value; }
        }

        int m_nInspectPoint;    //검사시 측정 횟수

        public int InspectPoint
        {
            get { return m_nInspectPoint; }
            set { m_nInspectPoint = value; }
        }

        WCalibChannelData[] m_CalibChannelData; //칼리브레이션 정보 데이타

        /// <summary>
        /// Always holds MAX_CHANNEL_COUNT entries. ChannelCount only limits how many are saved,
        /// loaded and converted.
        /// </summary>
        public WCalibChannelData[] ChannelData
        {
            get { return m_CalibChannelData; }
            set { m_CalibChannelData = value; }
        }

        #endregion

        #region 생성자
        public WCalibData() //생성자
        {
            m_nChannelCount = 8;

            m_nIRangeCount = 3;
            m_nVRangeCount = 1;

            m_bAuxVoltage = false;
            m_bAuxTemp = false;

            m_nScanTime = 250;  //디폴트 펄스 폭

            m_nCalibPoint = 4;
            m_nInspectPoint = 6;
            m_strMemo = "";

            // All 256 channel objects exist from construction on. The loaders and the CFG
            // conversion write into these objects by index and never replace them.
            m_CalibChannelData = new WCalibChannelData[MAX_CHANNEL_COUNT];
            for(int ch = 0; ch < MAX_CHANNEL_COUNT; ch++)
                m_CalibChannelData[ch] = new WCalibChannelData(ch);
        }
#endregion
        /// <summary>
        /// 칼리브레이션 정보를 초기화한다.
        /// </summary>
        public void InitCalibData() //Calib 정보 초기화
        {
            WCalibChannelData channelData;

            // Resets all 256 channels, not only the first ChannelCount, but only the first
            // IRangeCount and VRangeCount rows of each.
            for (int ch = 0; ch < MAX_CHANNEL_COUNT; ch++)
            {
                channelData = m_CalibChannelData[ch];

                for (int nRow = 0; nRow < m_nIRangeCount; nRow++)
                {
                    WCalibItemData itemData = channelData.m_IItemData[nRow];

                    // Row n gets limits of ±0.0001 × 10^n. Row 0 is ±0.0001, row 1 is ±0.001, and
                    // row 2 is ±0.01.
                    itemData.InputMaxValue = 0.0001 * Math.Pow(10, nRow);
                    itemData.InputMinValue = -0.0001 * Math.Pow(10, nRow);
                    itemData.OutputMaxValue = 0.0001 * Math.Pow(10, nRow);
                    itemData.OutputMinValue = -0.0001 * Math.Pow(10, nRow);
                    itemData.Offset = 0;
                }

                for (int nRow = 0; nRow < m_nVRangeCount; nRow++)
                {
                    WCalibItemData itemData = channelData.m_VItemData[nRow];

                    itemData.InputMaxValue = 5;
                    itemData.InputMinValue = -5;
                    itemData.OutputMaxValue = 5;
                    itemData.OutputMinValue = -5;
                    itemData.Offset = 0;
                }

                // Only the Aux input limits are reset here. Aux output limits and all calibration,
                // inspection and result values are left as they were.
                channelData.m_AuxVItemData.InputMaxValue = 5;
                channelData.m_AuxVItemData.InputMinValue = -5;

                channelData.m_AuxTItemData.InputMaxValue = 200;
                channelData.m_AuxTItemData.InputMinValue = -10;
            }       
        }

        #region  I/O
        
        /// <summary>
        /// 칼리브레이션 정보를 외부 파일로부터 읽어 들인다.
        /// </summary>
        public bool LoadWCalibDataToFile(string strFileName)    //Calib 정보를 파일에서 읽어들인다.
        {
            // Reads a calibration file into this object. The version string picks the layout, and
            // every count read from the header drives how many values follow. It returns false
            // only for an unknown version. A short or damaged file makes the reader throw instead.
            // Because fields are overwritten as they are read, a throw leaves the earlier fields
            // already replaced.
            bool bRet = true;

            FileStream file = new FileStream(strFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader binaryReader = new BinaryReader(file);

            // ReadString expects the length-prefixed form that BinaryWriter.Write(string)
            // produces.
            m_strVersion = binaryReader.ReadString();

            // The version is matched as an exact string, so any other spelling or spacing falls to
            // the error branch.
            switch (m_strVersion)
            {
                case FILE_VER_1_0:
                    m_strChannel = binaryReader.ReadString();
                    m_strIRange = binaryReader.ReadString();
                    m_strVRange = binaryReader.ReadString();
                    m_strAux = binaryReader.ReadString();
                    m_strMemo = binaryReader.ReadString();

                    m_nChannelCount = binaryReader.ReadInt32();
                    m_nVRangeCount = binaryReader.ReadInt32();
                    m_nIRangeCount = binaryReader.ReadInt32();
                    int nAux = binaryReader.ReadInt32();
                    m_nCalibPoint = binaryReader.ReadInt32();
                    m_nInspectPoint = binaryReader.ReadInt32();
                    m_nScanTime = binaryReader.ReadInt32();
                    m_bAuxVoltage = binaryReader.ReadBoolean();
                    m_bAuxTemp = binaryReader.ReadBoolean();

                    // The two booleans just read are replaced by the Aux count. A count of 0 means
                    // no Aux, 1 means voltage only, and 2 or more means voltage and temperature.
                    // The booleans must still be read above, or the stream would be off by two
                    // bytes.
                    m_bAuxVoltage = (nAux > 0) ? true : false;
                    m_bAuxTemp = (nAux > 1) ? true : false;

                    // Channels are filled into the preallocated array, so a channel count above
                    // MAX_CHANNEL_COUNT throws. The range and point counts must also fit the
                    // arrays held by the channel and item data.
                    for (int ch = 0; ch < m_nChannelCount; ch++)
                    {
                        WCalibChannelData channelData = m_CalibChannelData[ch];

                        for (int nRow = 0; nRow < m_nVRangeCount; nRow++)
                        {
                            WCalibItemData itemData = channelData.m_VItemData[nRow];

                            itemData.InputMaxValue = binaryReader.ReadDouble();
                            itemData.InputMinValue = binaryReader.ReadDouble();
                            itemData.OutputMaxValue = binaryReader.ReadDouble();
                            itemData.OutputMinValue = binaryReader.ReadDouble();
                            double dRatio = binaryReader.ReadDouble();

                            // Each limit is scaled by (1 + ratio) from the file. For example, a
                            // max of 5 with a ratio of 0.1 becomes 5.5. Later layouts store the
                            // limits already scaled and have no ratio field.
                            itemData.InputMaxValue += (itemData.InputMaxValue * dRatio);
                            itemData.InputMinValue += (itemData.InputMinValue * dRatio);
                            itemData.OutputMaxValue += (itemData.OutputMaxValue * dRatio);
                            itemData.OutputMinValue += (itemData.OutputMinValue * dRatio);
                            itemData.Offset = 0;

                            // Ver 1.0 groups the results as gain, offset, R squared and pass,
                            // first for input and then for output. It also places them before the
                            // calibration points. Ver 2.0 and 3.0 put them after the points in a
                            // different order.
                            itemData.ResultInfo.InGain = binaryReader.ReadDouble();
                            itemData.ResultInfo.InOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.InRSquare = binaryReader.ReadDouble();
                            itemData.ResultInfo.InPass = binaryReader.ReadBoolean();

                            itemData.ResultInfo.OutGain = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutRSquare = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutPass = binaryReader.ReadBoolean();

                            //calib
                            for (int i = 0; i < m_nCalibPoint; i++)
                            {
                                itemData.CalibInfo.DigitControlValues[i] = binaryReader.ReadUInt16();
                                // In the Ver 1.0 layout a second UInt16 follows each digital
                                // control value. It is read and dropped only to keep the stream
                                // aligned, so removing this read shifts every later value.
                                binaryReader.ReadUInt16();
                                // In Ver 1.0 each calibration point is control, read, then DVM.
                                // Later layouts store control, DVM, then read.
                                itemData.CalibInfo.RealControlValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealReadValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealDVMValues[i] = binaryReader.ReadDouble();
                            }

                            //inspect
                            itemData.InspectInfo.TargetSpec = binaryReader.ReadDouble();
                            for (int i = 0; i < m_nInspectPoint; i++)
                            {
                                itemData.InspectInfo.ControlValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.ReadValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.DVMValues[i] = binaryReader.ReadDouble();
                            }
                        }

                        //I
                        for (int nRow = 0; nRow < m_nIRangeCount; nRow++)
                        {
                            WCalibItemData itemData = channelData.m_IItemData[nRow];

                            itemData.InputMaxValue = binaryReader.ReadDouble();
                            itemData.InputMinValue = binaryReader.ReadDouble();
                            itemData.OutputMaxValue = binaryReader.ReadDouble();
                            itemData.OutputMinValue = binaryReader.ReadDouble();
                            double dRatio = binaryReader.ReadDouble();

                            itemData.InputMaxValue += (itemData.InputMaxValue * dRatio);
                            itemData.InputMinValue += (itemData.InputMinValue * dRatio);
                            itemData.OutputMaxValue += (itemData.OutputMaxValue * dRatio);
                            itemData.OutputMinValue += (itemData.OutputMinValue * dRatio);
                            itemData.Offset = 0;

                            itemData.ResultInfo.InGain = binaryReader.ReadDouble();
                            itemData.ResultInfo.InOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.InRSquare = binaryReader.ReadDouble();
                            itemData.ResultInfo.InPass = binaryReader.ReadBoolean();

                            itemData.ResultInfo.OutGain = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutRSquare = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutPass = binaryReader.ReadBoolean();

                            //calib
                            for (int i = 0; i < m_nCalibPoint; i++)
                            {
                                itemData.CalibInfo.DigitControlValues[i] = binaryReader.ReadUInt16();
                                binaryReader.ReadUInt16();
                                itemData.CalibInfo.RealControlValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealReadValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealDVMValues[i] = binaryReader.ReadDouble();
                            }

                            //inspect
                            itemData.InspectInfo.TargetSpec = binaryReader.ReadDouble();
                            for (int i = 0; i < m_nInspectPoint; i++)
                            {
                                itemData.InspectInfo.ControlValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.ReadValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.DVMValues[i] = binaryReader.ReadDouble();
                            }
                        }

                        //Aux Voltage
                        if (m_bAuxVoltage)
                        {
                            WCalibItemData itemData = channelData.m_AuxVItemData;

                            itemData.InputMaxValue = binaryReader.ReadDouble();
                            itemData.InputMinValue = binaryReader.ReadDouble();
                            itemData.OutputMaxValue = binaryReader.ReadDouble();
                            itemData.OutputMinValue = binaryReader.ReadDouble();

                            double dRatio = binaryReader.ReadDouble();
                            itemData.InputMaxValue += (itemData.InputMaxValue * dRatio);
                            itemData.InputMinValue += (itemData.InputMinValue * dRatio);
                            itemData.OutputMaxValue += (itemData.OutputMaxValue * dRatio);
                            itemData.OutputMinValue += (itemData.OutputMinValue * dRatio);

                            itemData.ResultInfo.InGain = binaryReader.ReadDouble();
                            itemData.ResultInfo.InOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.InRSquare = binaryReader.ReadDouble();
                            itemData.ResultInfo.InPass = binaryReader.ReadBoolean();

                            itemData.ResultInfo.OutGain = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutRSquare = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutPass = binaryReader.ReadBoolean();

                            //calib
                            for (int i = 0; i < m_nCalibPoint; i++)
                            {
                                itemData.CalibInfo.DigitControlValues[i] = binaryReader.ReadUInt16();
                                binaryReader.ReadUInt16();
                                itemData.CalibInfo.RealControlValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealReadValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealDVMValues[i] = binaryReader.ReadDouble();
                            }

                            //inspect
                            itemData.InspectInfo.TargetSpec = binaryReader.ReadDouble();
                            for (int i = 0; i < m_nInspectPoint; i++)
                            {
                                itemData.InspectInfo.ControlValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.ReadValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.DVMValues[i] = binaryReader.ReadDouble();
                            }
                        }

                        //Temperature
                        if (m_bAuxTemp)
                        {
                            WCalibItemData itemData = channelData.m_AuxTItemData;

                            itemData.InputMaxValue = binaryReader.ReadDouble();
                            itemData.InputMinValue = binaryReader.ReadDouble();
                            itemData.OutputMaxValue = binaryReader.ReadDouble();
                            itemData.OutputMinValue = binaryReader.ReadDouble();
                            double dRatio = binaryReader.ReadDouble();

                            itemData.InputMaxValue += (itemData.InputMaxValue * dRatio);
                            itemData.InputMinValue += (itemData.InputMinValue * dRatio);
                            itemData.OutputMaxValue += (itemData.OutputMaxValue * dRatio);
                            itemData.OutputMinValue += (itemData.OutputMinValue * dRatio);

                            itemData.ResultInfo.InGain = binaryReader.ReadDouble();
                            itemData.ResultInfo.InOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.InRSquare = binaryReader.ReadDouble();
                            itemData.ResultInfo.InPass = binaryReader.ReadBoolean();

                            itemData.ResultInfo.OutGain = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutRSquare = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutPass = binaryReader.ReadBoolean();

                            //calib
                            for (int i = 0; i < m_nCalibPoint; i++)
                            {
                                itemData.CalibInfo.DigitControlValues[i] = binaryReader.ReadUInt16();
                                binaryReader.ReadUInt16();
                                itemData.CalibInfo.RealControlValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealReadValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealDVMValues[i] = binaryReader.ReadDouble();
                            }

                            //inspect
                            itemData.InspectInfo.TargetSpec = binaryReader.ReadDouble();
                            for (int i = 0; i < m_nInspectPoint; i++)
                            {
                                itemData.InspectInfo.ControlValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.ReadValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.DVMValues[i] = binaryReader.ReadDouble();
                            }
                        }
                    }

                    break;

                // Ver 2.0 has no ratio and no offset field, so the limits are taken as stored and
                // the offset is reset to zero.
                case FILE_VER_2_0:
                    m_strChannel = binaryReader.ReadString();
                    m_strIRange = binaryReader.ReadString();
                    m_strVRange = binaryReader.ReadString();
                    m_strAux = binaryReader.ReadString();
                    m_strMemo = binaryReader.ReadString();

                    m_nChannelCount = binaryReader.ReadInt32();
                    m_nIRangeCount = binaryReader.ReadInt32();
                    m_nVRangeCount = binaryReader.ReadInt32();
                    m_bAuxVoltage = binaryReader.ReadBoolean();
                    m_bAuxTemp = binaryReader.ReadBoolean();
                    m_nScanTime = binaryReader.ReadInt32();
                    m_nCalibPoint = binaryReader.ReadInt32();
                    m_nInspectPoint = binaryReader.ReadInt32();

                    for (int ch = 0; ch < m_nChannelCount; ch++)
                    {
                        WCalibChannelData channelData = m_CalibChannelData[ch];

                        //I
                        for (int nRow = 0; nRow < m_nIRangeCount; nRow++)
                        {
                            WCalibItemData itemData = channelData.m_IItemData[nRow];

                            itemData.InputMaxValue = binaryReader.ReadDouble();
                            itemData.InputMinValue = binaryReader.ReadDouble();
                            itemData.OutputMaxValue = binaryReader.ReadDouble();
                            itemData.OutputMinValue = binaryReader.ReadDouble();
                            itemData.Offset = 0;

                            //calib
                            for (int i = 0; i < m_nCalibPoint; i++)
                            {
                                itemData.CalibInfo.DigitControlValues[i] = binaryReader.ReadUInt16();
                                itemData.CalibInfo.RealControlValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealDVMValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealReadValues[i] = binaryReader.ReadDouble();
                            }

                            // From Ver 2.0 on, the results follow the calibration points in this
                            // order: in offset, in gain, out offset, out gain, in R squared, out R
                            // squared, in pass, out pass.
                            itemData.ResultInfo.InOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.InGain = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutGain = binaryReader.ReadDouble();

                            itemData.ResultInfo.InRSquare = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutRSquare = binaryReader.ReadDouble();

                            itemData.ResultInfo.InPass = binaryReader.ReadBoolean();
                            itemData.ResultInfo.OutPass = binaryReader.ReadBoolean();

                            //inspect
                            itemData.InspectInfo.TargetSpec = binaryReader.ReadDouble();
                            for (int i = 0; i < m_nInspectPoint; i++)
                            {
                                itemData.InspectInfo.ControlValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.DVMValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.ReadValues[i] = binaryReader.ReadDouble();
                            }
                        }

                        //V
                        for (int nRow = 0; nRow < m_nVRangeCount; nRow++)
                        {
                            WCalibItemData itemData = channelData.m_VItemData[nRow];

                            itemData.InputMaxValue = binaryReader.ReadDouble();
                            itemData.InputMinValue = binaryReader.ReadDouble();
                            itemData.OutputMaxValue = binaryReader.ReadDouble();
                            itemData.OutputMinValue = binaryReader.ReadDouble();
                            itemData.Offset = 0;

                            //calib
                            for (int i = 0; i < m_nCalibPoint; i++)
                            {
                                itemData.CalibInfo.DigitControlValues[i] = binaryReader.ReadUInt16();
                                itemData.CalibInfo.RealControlValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealDVMValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealReadValues[i] = binaryReader.ReadDouble();
                            }

                            itemData.ResultInfo.InOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.InGain = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutGain = binaryReader.ReadDouble();

                            itemData.ResultInfo.InRSquare = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutRSquare = binaryReader.ReadDouble();

                            itemData.ResultInfo.InPass = binaryReader.ReadBoolean();
                            itemData.ResultInfo.OutPass = binaryReader.ReadBoolean();

                            //inspect
                            itemData.InspectInfo.TargetSpec = binaryReader.ReadDouble();
                            for (int i = 0; i < m_nInspectPoint; i++)
                            {
                                itemData.InspectInfo.ControlValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.DVMValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.ReadValues[i] = binaryReader.ReadDouble();
                            }
                        }

                        //Aux Voltage
                        if (m_bAuxVoltage)
                        {
                            WCalibItemData itemData = channelData.m_AuxVItemData;

                            itemData.InputMaxValue = binaryReader.ReadDouble();
                            itemData.InputMinValue = binaryReader.ReadDouble();
                            itemData.OutputMaxValue = binaryReader.ReadDouble();
                            itemData.OutputMinValue = binaryReader.ReadDouble();

                            //calib
                            for (int i = 0; i < m_nCalibPoint; i++)
                            {
                                itemData.CalibInfo.DigitControlValues[i] = binaryReader.ReadUInt16();
                                itemData.CalibInfo.RealControlValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealDVMValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealReadValues[i] = binaryReader.ReadDouble();
                            }

                            itemData.ResultInfo.InOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.InGain = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutGain = binaryReader.ReadDouble();

                            itemData.ResultInfo.InRSquare = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutRSquare = binaryReader.ReadDouble();

                            itemData.ResultInfo.InPass = binaryReader.ReadBoolean();
                            itemData.ResultInfo.OutPass = binaryReader.ReadBoolean();

                            //inspect
                            itemData.InspectInfo.TargetSpec = binaryReader.ReadDouble();
                            for (int i = 0; i < m_nInspectPoint; i++)
                            {
                                itemData.InspectInfo.ControlValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.DVMValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.ReadValues[i] = binaryReader.ReadDouble();
                            }
                        }

                        //Temperature
                        if (m_bAuxTemp)
                        {
                            WCalibItemData itemData = channelData.m_AuxTItemData;

                            itemData.InputMaxValue = binaryReader.ReadDouble();
                            itemData.InputMinValue = binaryReader.ReadDouble();
                            itemData.OutputMaxValue = binaryReader.ReadDouble();
                            itemData.OutputMinValue = binaryReader.ReadDouble();

                            //calib
                            for (int i = 0; i < m_nCalibPoint; i++)
                            {
                                itemData.CalibInfo.DigitControlValues[i] = binaryReader.ReadUInt16();
                                itemData.CalibInfo.RealControlValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealDVMValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealReadValues[i] = binaryReader.ReadDouble();
                            }

                            itemData.ResultInfo.InOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.InGain = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutGain = binaryReader.ReadDouble();

                            itemData.ResultInfo.InRSquare = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutRSquare = binaryReader.ReadDouble();

                            itemData.ResultInfo.InPass = binaryReader.ReadBoolean();
                            itemData.ResultInfo.OutPass = binaryReader.ReadBoolean();

                            //inspect
                            itemData.InspectInfo.TargetSpec = binaryReader.ReadDouble();
                            for (int i = 0; i < m_nInspectPoint; i++)
                            {
                                itemData.InspectInfo.ControlValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.DVMValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.ReadValues[i] = binaryReader.ReadDouble();
                            }
                        }
                    }
                    break;

                case FILE_VER_3_0:
                    m_strChannel = binaryReader.ReadString();
                    m_strIRange = binaryReader.ReadString();
                    m_strVRange = binaryReader.ReadString();
                    m_strAux = binaryReader.ReadString();
                    m_strMemo = binaryReader.ReadString();

                    m_nChannelCount = binaryReader.ReadInt32();
                    m_nIRangeCount = binaryReader.ReadInt32();
                    m_nVRangeCount = binaryReader.ReadInt32();
                    m_bAuxVoltage = binaryReader.ReadBoolean();
                    m_bAuxTemp = binaryReader.ReadBoolean();
                    m_nScanTime = binaryReader.ReadInt32();
                    m_nCalibPoint = binaryReader.ReadInt32();
                    m_nInspectPoint = binaryReader.ReadInt32();

                    for (int ch = 0; ch < m_nChannelCount; ch++)
                    {
                        WCalibChannelData channelData = m_CalibChannelData[ch];

                        //I
                        for (int nRow = 0; nRow < m_nIRangeCount; nRow++)
                        {
                            WCalibItemData itemData = channelData.m_IItemData[nRow];

                            itemData.InputMaxValue = binaryReader.ReadDouble();
                            itemData.InputMinValue = binaryReader.ReadDouble();
                            itemData.OutputMaxValue = binaryReader.ReadDouble();
                            itemData.OutputMinValue = binaryReader.ReadDouble();
                            itemData.Offset = binaryReader.ReadDouble();

                            //calib
                            for (int i = 0; i < m_nCalibPoint; i++)
                            {
                                itemData.CalibInfo.DigitControlValues[i] = binaryReader.ReadUInt16();
                                itemData.CalibInfo.RealControlValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealDVMValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealReadValues[i] = binaryReader.ReadDouble();
                            }

                            itemData.ResultInfo.InOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.InGain = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutGain = binaryReader.ReadDouble();

                            itemData.ResultInfo.InRSquare = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutRSquare = binaryReader.ReadDouble();

                            itemData.ResultInfo.InPass = binaryReader.ReadBoolean();
                            itemData.ResultInfo.OutPass = binaryReader.ReadBoolean();

                            //inspect
                            itemData.InspectInfo.TargetSpec = binaryReader.ReadDouble();
                            for (int i = 0; i < m_nInspectPoint; i++)
                            {
                                itemData.InspectInfo.ControlValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.DVMValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.ReadValues[i] = binaryReader.ReadDouble();
                            }
                        }

                        //V
                        for (int nRow = 0; nRow < m_nVRangeCount; nRow++)
                        {
                            WCalibItemData itemData = channelData.m_VItemData[nRow];

                            itemData.InputMaxValue = binaryReader.ReadDouble();
                            itemData.InputMinValue = binaryReader.ReadDouble();
                            itemData.OutputMaxValue = binaryReader.ReadDouble();
                            itemData.OutputMinValue = binaryReader.ReadDouble();
                            itemData.Offset = binaryReader.ReadDouble();

                            //calib
                            for (int i = 0; i < m_nCalibPoint; i++)
                            {
                                itemData.CalibInfo.DigitControlValues[i] = binaryReader.ReadUInt16();
                                itemData.CalibInfo.RealControlValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealDVMValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealReadValues[i] = binaryReader.ReadDouble();
                            }

                            itemData.ResultInfo.InOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.InGain = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutGain = binaryReader.ReadDouble();

                            itemData.ResultInfo.InRSquare = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutRSquare = binaryReader.ReadDouble();

                            itemData.ResultInfo.InPass = binaryReader.ReadBoolean();
                            itemData.ResultInfo.OutPass = binaryReader.ReadBoolean();

                            //inspect
                            itemData.InspectInfo.TargetSpec = binaryReader.ReadDouble();
                            for (int i = 0; i < m_nInspectPoint; i++)
                            {
                                itemData.InspectInfo.ControlValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.DVMValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.ReadValues[i] = binaryReader.ReadDouble();
                            }
                        }

                        //Aux Voltage
                        if (m_bAuxVoltage)
                        {
                            WCalibItemData itemData = channelData.m_AuxVItemData;

                            itemData.InputMaxValue = binaryReader.ReadDouble();
                            itemData.InputMinValue = binaryReader.ReadDouble();
                            itemData.OutputMaxValue = binaryReader.ReadDouble();
                            itemData.OutputMinValue = binaryReader.ReadDouble();

                            //calib
                            for (int i = 0; i < m_nCalibPoint; i++)
                            {
                                itemData.CalibInfo.DigitControlValues[i] = binaryReader.ReadUInt16();
                                itemData.CalibInfo.RealControlValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealDVMValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealReadValues[i] = binaryReader.ReadDouble();
                            }

                            itemData.ResultInfo.InOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.InGain = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutGain = binaryReader.ReadDouble();

                            itemData.ResultInfo.InRSquare = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutRSquare = binaryReader.ReadDouble();

                            itemData.ResultInfo.InPass = binaryReader.ReadBoolean();
                            itemData.ResultInfo.OutPass = binaryReader.ReadBoolean();

                            //inspect
                            itemData.InspectInfo.TargetSpec = binaryReader.ReadDouble();
                            for (int i = 0; i < m_nInspectPoint; i++)
                            {
                                itemData.InspectInfo.ControlValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.DVMValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.ReadValues[i] = binaryReader.ReadDouble();
                            }
                        }

                        //Temperature
                        if (m_bAuxTemp)
                        {
                            WCalibItemData itemData = channelData.m_AuxTItemData;

                            itemData.InputMaxValue = binaryReader.ReadDouble();
                            itemData.InputMinValue = binaryReader.ReadDouble();
                            itemData.OutputMaxValue = binaryReader.ReadDouble();
                            itemData.OutputMinValue = binaryReader.ReadDouble();

                            //calib
                            for (int i = 0; i < m_nCalibPoint; i++)
                            {
                                itemData.CalibInfo.DigitControlValues[i] = binaryReader.ReadUInt16();
                                itemData.CalibInfo.RealControlValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealDVMValues[i] = binaryReader.ReadDouble();
                                itemData.CalibInfo.RealReadValues[i] = binaryReader.ReadDouble();
                            }

                            itemData.ResultInfo.InOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.InGain = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutOffset = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutGain = binaryReader.ReadDouble();

                            itemData.ResultInfo.InRSquare = binaryReader.ReadDouble();
                            itemData.ResultInfo.OutRSquare = binaryReader.ReadDouble();

                            itemData.ResultInfo.InPass = binaryReader.ReadBoolean();
                            itemData.ResultInfo.OutPass = binaryReader.ReadBoolean();

                            //inspect
                            itemData.InspectInfo.TargetSpec = binaryReader.ReadDouble();
                            for (int i = 0; i < m_nInspectPoint; i++)
                            {
                                itemData.InspectInfo.ControlValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.DVMValues[i] = binaryReader.ReadDouble();
                                itemData.InspectInfo.ReadValues[i] = binaryReader.ReadDouble();
                            }
                        }
                    }
                    break;

                // Closing here and again after the switch is harmless for BinaryReader. The
                // unknown version string stays in m_strVersion and nothing else is changed.
                default:
                    binaryReader.Close();
                    MessageBox.Show("This file is undefined file type", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    bRet = false;
                    break;
            }

            // Closing the reader also closes the file stream it wraps.
            binaryReader.Close();
            
            return bRet;
        }

        /// <summary>
        /// 설정 정보를 외부 파일에 저장한다.
        /// </summary>
        public void SaveWCalibDataToFile(string strFileName)//Calib 정보를 파일에 저장한다.
        {
            // Always writes the Ver 3.0 layout. FileMode.Create truncates an existing file first,
            // so a write that throws part way leaves a shortened file behind.
            FileStream file = new FileStream(strFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            BinaryWriter binaryWriter = new BinaryWriter(file);

            WCalibChannelData calibChannelData;

            FormatString formatString = new FormatString(FormatStringMode.Engineering, "S0'A'");
            m_strVersion = FILE_VER_3_0;
            // The header strings are for display only. The loader takes every count from the Int32
            // fields that follow, not from these texts.
            m_strChannel = m_nChannelCount.ToString();
            m_strIRange = m_nIRangeCount.ToString();
            // The range text is the count followed by the output max of each row, taken from
            // channel 0 only, with an A suffix for current and a V suffix for voltage.
            for (int nSel = 0; nSel < m_nIRangeCount; nSel++)
                m_strIRange = m_strIRange + ", " + formatString.FormatDouble(m_CalibChannelData[0].m_IItemData[nSel].OutputMaxValue);

            formatString = new FormatString(FormatStringMode.Engineering, "S0'V'");
            m_strVRange = m_nVRangeCount.ToString();
            for (int nSel = 0; nSel < m_nVRangeCount; nSel++)
                m_strVRange = m_strVRange + ", " + formatString.FormatDouble(m_CalibChannelData[0].m_VItemData[nSel].OutputMaxValue);

            // The Aux text uses channel 0's Aux voltage input max. It reads, for example, "V In :
            // <max>, Temp." when both Aux inputs are in use.
            if (m_bAuxVoltage && m_bAuxTemp)
            {
                formatString = new FormatString(FormatStringMode.Engineering, "S0'V'");
                m_strAux = "V In : " + formatString.FormatDouble(m_CalibChannelData[0].m_AuxVItemData.InputMaxValue);
                m_strAux += ", Temp.";
            }
            else if (m_bAuxVoltage && !m_bAuxTemp)
            {
                formatString = new FormatString(FormatStringMode.Engineering, "S0'V'");
                m_strAux = "V In : " + formatString.FormatDouble(m_CalibChannelData[0].m_AuxVItemData.InputMaxValue);
            }
            else if (!m_bAuxVoltage && m_bAuxTemp)
                m_strAux = "Temp.";
            else
                m_strAux = "None";

            // BinaryWriter.Write(string) throws on null, so Memo must not be null when saving. The
            // constructor starts it as an empty string.
            binaryWriter.Write(m_strVersion);
            binaryWriter.Write(m_strChannel);
            binaryWriter.Write(m_strIRange);
            binaryWriter.Write(m_strVRange);
            binaryWriter.Write(m_strAux);
            binaryWriter.Write(m_strMemo);

            binaryWriter.Write(m_nChannelCount);
            binaryWriter.Write(m_nIRangeCount);
            binaryWriter.Write(m_nVRangeCount);
            binaryWriter.Write(m_bAuxVoltage);
            binaryWriter.Write(m_bAuxTemp);
            binaryWriter.Write(m_nScanTime);
            binaryWriter.Write(m_nCalibPoint);
            binaryWriter.Write(m_nInspectPoint);

            // Only the first ChannelCount channels are written. The write order below must match
            // the Ver 3.0 branch of LoadWCalibDataToFile field for field.
            for (int ch = 0; ch < m_nChannelCount; ch++)
            {
                calibChannelData = m_CalibChannelData[ch];

                //I
                for (int nRow = 0; nRow < m_nIRangeCount; nRow++)
                {
                    WCalibItemData calibItem = calibChannelData.m_IItemData[nRow];

                    binaryWriter.Write(calibItem.InputMaxValue);
                    binaryWriter.Write(calibItem.InputMinValue);
                    binaryWriter.Write(calibItem.OutputMaxValue);
                    binaryWriter.Write(calibItem.OutputMinValue);
                    binaryWriter.Write(calibItem.Offset);

                    //calib
                    for (int i = 0; i < m_nCalibPoint; i++)
                    {
                        binaryWriter.Write(calibItem.CalibInfo.DigitControlValues[i]);
                        binaryWriter.Write(calibItem.CalibInfo.RealControlValues[i]);
                        binaryWriter.Write(calibItem.CalibInfo.RealDVMValues[i]);
                        binaryWriter.Write(calibItem.CalibInfo.RealReadValues[i]);
                    }

                    binaryWriter.Write(calibItem.ResultInfo.InOffset);
                    binaryWriter.Write(calibItem.ResultInfo.InGain);
                    binaryWriter.Write(calibItem.ResultInfo.OutOffset);
                    binaryWriter.Write(calibItem.ResultInfo.OutGain);
                    binaryWriter.Write(calibItem.ResultInfo.InRSquare);
                    binaryWriter.Write(calibItem.ResultInfo.OutRSquare);
                    binaryWriter.Write(calibItem.ResultInfo.InPass);
                    binaryWriter.Write(calibItem.ResultInfo.OutPass);

                    //inspect
                    binaryWriter.Write(calibItem.InspectInfo.TargetSpec);
                    for (int i = 0; i < m_nInspectPoint; i++)
                    {
                        binaryWriter.Write(calibItem.InspectInfo.ControlValues[i]);
                        binaryWriter.Write(calibItem.InspectInfo.DVMValues[i]);
                        binaryWriter.Write(calibItem.InspectInfo.ReadValues[i]);
                    }
                }

                //V
                for (int nRow = 0; nRow < m_nVRangeCount; nRow++)
                {
                    WCalibItemData calibItem = calibChannelData.m_VItemData[nRow];

                    binaryWriter.Write(calibItem.InputMaxValue);
                    binaryWriter.Write(calibItem.InputMinValue);
                    binaryWriter.Write(calibItem.OutputMaxValue);
                    binaryWriter.Write(calibItem.OutputMinValue);
                    binaryWriter.Write(calibItem.Offset);

                    //calib
                    for (int i = 0; i < m_nCalibPoint; i++)
                    {
                        binaryWriter.Write(calibItem.CalibInfo.DigitControlValues[i]);
                        binaryWriter.Write(calibItem.CalibInfo.RealControlValues[i]);
                        binaryWriter.Write(calibItem.CalibInfo.RealDVMValues[i]);
                        binaryWriter.Write(calibItem.CalibInfo.RealReadValues[i]);
                    }

                    binaryWriter.Write(calibItem.ResultInfo.InOffset);
                    binaryWriter.Write(calibItem.ResultInfo.InGain);
                    binaryWriter.Write(calibItem.ResultInfo.OutOffset);
                    binaryWriter.Write(calibItem.ResultInfo.OutGain);
                    binaryWriter.Write(calibItem.ResultInfo.InRSquare);
                    binaryWriter.Write(calibItem.ResultInfo.OutRSquare);
                    binaryWriter.Write(calibItem.ResultInfo.InPass);
                    binaryWriter.Write(calibItem.ResultInfo.OutPass);

                    //inspect
                    binaryWriter.Write(calibItem.InspectInfo.TargetSpec);
                    for (int i = 0; i < m_nInspectPoint; i++)
                    {
                        binaryWriter.Write(calibItem.InspectInfo.ControlValues[i]);
                        binaryWriter.Write(calibItem.InspectInfo.DVMValues[i]);
                        binaryWriter.Write(calibItem.InspectInfo.ReadValues[i]);
                    }
                }

                if (m_bAuxVoltage)
                {
                    WCalibItemData calibItem = calibChannelData.m_AuxVItemData;

                    binaryWriter.Write(calibItem.InputMaxValue);
                    binaryWriter.Write(calibItem.InputMinValue);
                    binaryWriter.Write(calibItem.OutputMaxValue);
                    binaryWriter.Write(calibItem.OutputMinValue);

                    //calib
                    for (int i = 0; i < m_nCalibPoint; i++)
                    {
                        binaryWriter.Write(calibItem.CalibInfo.DigitControlValues[i]);
                        binaryWriter.Write(calibItem.CalibInfo.RealControlValues[i]);
                        binaryWriter.Write(calibItem.CalibInfo.RealDVMValues[i]);
                        binaryWriter.Write(calibItem.CalibInfo.RealReadValues[i]);
                    }

                    binaryWriter.Write(calibItem.ResultInfo.InOffset);
                    binaryWriter.Write(calibItem.ResultInfo.InGain);
                    binaryWriter.Write(calibItem.ResultInfo.OutOffset);
                    binaryWriter.Write(calibItem.ResultInfo.OutGain);
                    binaryWriter.Write(calibItem.ResultInfo.InRSquare);
                    binaryWriter.Write(calibItem.ResultInfo.OutRSquare);
                    binaryWriter.Write(calibItem.ResultInfo.InPass);
                    binaryWriter.Write(calibItem.ResultInfo.OutPass);

                    //inspect
                    binaryWriter.Write(calibItem.InspectInfo.TargetSpec);
                    for (int i = 0; i < m_nInspectPoint; i++)
                    {
                        binaryWriter.Write(calibItem.InspectInfo.ControlValues[i]);
                        binaryWriter.Write(calibItem.InspectInfo.DVMValues[i]);
                        binaryWriter.Write(calibItem.InspectInfo.ReadValues[i]);
                    }
                }

                if (m_bAuxTemp)
                {
                    WCalibItemData calibItem = calibChannelData.m_AuxTItemData;

                    binaryWriter.Write(calibItem.InputMaxValue);
                    binaryWriter.Write(calibItem.InputMinValue);
                    binaryWriter.Write(calibItem.OutputMaxValue);
                    binaryWriter.Write(calibItem.OutputMinValue);

                    //calib
                    for (int i = 0; i < m_nCalibPoint; i++)
                    {
                        binaryWriter.Write(calibItem.CalibInfo.DigitControlValues[i]);
                        binaryWriter.Write(calibItem.CalibInfo.RealControlValues[i]);
                        binaryWriter.Write(calibItem.CalibInfo.RealDVMValues[i]);
                        binaryWriter.Write(calibItem.CalibInfo.RealReadValues[i]);
                    }

                    binaryWriter.Write(calibItem.ResultInfo.InOffset);
                    binaryWriter.Write(calibItem.ResultInfo.InGain);
                    binaryWriter.Write(calibItem.ResultInfo.OutOffset);
                    binaryWriter.Write(calibItem.ResultInfo.OutGain);
                    binaryWriter.Write(calibItem.ResultInfo.InRSquare);
                    binaryWriter.Write(calibItem.ResultInfo.OutRSquare);
                    binaryWriter.Write(calibItem.ResultInfo.InPass);
                    binaryWriter.Write(calibItem.ResultInfo.OutPass);

                    //inspect
                    binaryWriter.Write(calibItem.InspectInfo.TargetSpec);
                    for (int i = 0; i < m_nInspectPoint; i++)
                    {
                        binaryWriter.Write(calibItem.InspectInfo.ControlValues[i]);
                        binaryWriter.Write(calibItem.InspectInfo.DVMValues[i]);
                        binaryWriter.Write(calibItem.InspectInfo.ReadValues[i]);
                    }
                }
            }

            // Close flushes the writer. The Saved event is raised only after a save that did not
            // throw, and only while bEvent is true.
            binaryWriter.Close();

            //Saved 이벤트 발생!!
            if (Saved_ != null && bEvent == true)
                Saved_(this, new EventArgs());
        }

        /// <summary>
        /// CFG 파일로 Export 저장 기능
        /// </summary>
        public bool ExportCFGFile(string strFileName)
        {
            bool bRet = true;

            // Writes the fixed-size CFG layout. It returns true whenever no exception is thrown.
            FileStream file = new FileStream(strFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            BinaryWriter binaryWriter = new BinaryWriter(file);


            //ot.cfg 형식으로 포맷을 변경한 후 저장하자!
            FileFormat_CFG formatCFG = new FileFormat_CFG();
            WCalibToCFGFormat(formatCFG);

            binaryWriter.Write(formatCFG.cfgHeader.ChannelCount);
            binaryWriter.Write(formatCFG.cfgHeader.ScanTime);
            binaryWriter.Write(formatCFG.cfgHeader.IRangeCount);
            // CalibUnit is written row by row as 6 × 4 values. The importer reads it back in the
            // same order as doubles.
            for (int r = 0; r < 6; r++)
                for (int c = 0; c < 4; c++)
                    binaryWriter.Write(formatCFG.cfgHeader.CalibUnit[r, c]);

            // Every one of the 256 channel slots is written whatever the ChannelCount is, so the
            // file size never depends on it. The importer reads the same fixed count.
            for (int ch = 0; ch < MAX_CHANNEL_COUNT; ch++)
            {
                for (int fn = 0; fn < 6; fn++)
                {
                    binaryWriter.Write(formatCFG.cfgBody[ch].cfgIVFrames[fn].dInOfs);
                    binaryWriter.Write(formatCFG.cfgBody[ch].cfgIVFrames[fn].dInGain);
                    binaryWriter.Write(formatCFG.cfgBody[ch].cfgIVFrames[fn].dOutOfs);
                    binaryWriter.Write(formatCFG.cfgBody[ch].cfgIVFrames[fn].dOutGain);
                    binaryWriter.Write(formatCFG.cfgBody[ch].cfgIVFrames[fn].dInMin);
                    binaryWriter.Write(formatCFG.cfgBody[ch].cfgIVFrames[fn].dInMax);
                    binaryWriter.Write(formatCFG.cfgBody[ch].cfgIVFrames[fn].dOutMin);
                    binaryWriter.Write(formatCFG.cfgBody[ch].cfgIVFrames[fn].dOutMax);
                    binaryWriter.Write(formatCFG.cfgBody[ch].cfgIVFrames[fn].nNous);
                }

                // Frame 0 is Aux voltage and frame 1 is Aux temperature. They carry no output
                // fields.
                for (int fn = 0; fn < 2; fn++)
                {
                    binaryWriter.Write(formatCFG.cfgBody[ch].cfgVTFrames[fn].dInOfs);
                    binaryWriter.Write(formatCFG.cfgBody[ch].cfgVTFrames[fn].dInGain);
                    binaryWriter.Write(formatCFG.cfgBody[ch].cfgVTFrames[fn].dInMin);
                    binaryWriter.Write(formatCFG.cfgBody[ch].cfgVTFrames[fn].dInMax);
                    binaryWriter.Write(formatCFG.cfgBody[ch].cfgVTFrames[fn].nNous);
                }
            }

            // The 10 × 4 control value block comes last. ImportCFGFile stops before it and never
            // reads it.
            for (int idx = 0; idx < 10; idx++)
                for (int itype = 0; itype < 4; itype++)
                    binaryWriter.Write(formatCFG.cfgControlValues[idx, itype]);

            binaryWriter.Close();
            return bRet;
        }

        /// <summary>
        /// CFG 파일로 부터 Import 하는 기능
        /// </summary>
        public bool ImportCFGFile(string strFileName)
        {
            bool bRet = true;

            FileFormat_CFG formatCFG = new FileFormat_CFG();

            // Returns true whenever no exception is thrown. A short file throws while reading.
            FileStream file = new FileStream(strFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader binaryReader = new BinaryReader(file);

            // All values go into a separate FileFormat_CFG first, so a read that throws leaves
            // this object unchanged.
            formatCFG.cfgHeader.ChannelCount = binaryReader.ReadInt32();
            formatCFG.cfgHeader.ScanTime = binaryReader.ReadInt32();
            formatCFG.cfgHeader.IRangeCount = binaryReader.ReadInt32();
            for (int r = 0; r < 6; r++)
                for (int c = 0; c < 4; c++)
                    formatCFG.cfgHeader.CalibUnit[r, c] = binaryReader.ReadDouble();

            // The body is read for all 256 slots in the same order ExportCFGFile writes them.
            for (int ch = 0; ch < MAX_CHANNEL_COUNT; ch++)
            {
                for (int fn = 0; fn < 6; fn++)
                {
                    formatCFG.cfgBody[ch].cfgIVFrames[fn].dInOfs = binaryReader.ReadDouble();
                    formatCFG.cfgBody[ch].cfgIVFrames[fn].dInGain = binaryReader.ReadDouble();
                    formatCFG.cfgBody[ch].cfgIVFrames[fn].dOutOfs = binaryReader.ReadDouble();
                    formatCFG.cfgBody[ch].cfgIVFrames[fn].dOutGain = binaryReader.ReadDouble();
                    formatCFG.cfgBody[ch].cfgIVFrames[fn].dInMin = binaryReader.ReadDouble();
                    formatCFG.cfgBody[ch].cfgIVFrames[fn].dInMax = binaryReader.ReadDouble();
                    formatCFG.cfgBody[ch].cfgIVFrames[fn].dOutMin = binaryReader.ReadDouble();
                    formatCFG.cfgBody[ch].cfgIVFrames[fn].dOutMax = binaryReader.ReadDouble();
                    formatCFG.cfgBody[ch].cfgIVFrames[fn].nNous = binaryReader.ReadInt32();
                }

                for (int fn = 0; fn < 2; fn++)
                {
                    formatCFG.cfgBody[ch].cfgVTFrames[fn].dInOfs = binaryReader.ReadDouble();
                    formatCFG.cfgBody[ch].cfgVTFrames[fn].dInGain = binaryReader.ReadDouble();
                    formatCFG.cfgBody[ch].cfgVTFrames[fn].dInMin = binaryReader.ReadDouble();
                    formatCFG.cfgBody[ch].cfgVTFrames[fn].dInMax = binaryReader.ReadDouble();
                    formatCFG.cfgBody[ch].cfgVTFrames[fn].nNous = binaryReader.ReadInt32();
                }
            }

            // Conversion starts only after the whole body has been read and the file is closed.
            binaryReader.Close();

            //현재 포맷에 맞게 채널 데이터의 값만 변경하자!!
            CFGFormatToWCalib(formatCFG);

            return bRet;
        }

        /// <summary>
        /// 이전 CFG 파일 포맷을 이용하는 기존 프로그램과의 호환성에 맞게 포맷을 변경시키느 기능
        /// </summary>
        /// <param name="formatCFG"></param>
        private void WCalibToCFGFormat(FileFormat_CFG formatCFG)
        {
            // The 65536-count scale must equal the one used in CFGFormatToWCalib, or a round trip
            // changes every gain and offset.
            double dBit = 65536.0;

            formatCFG.cfgHeader.ChannelCount = m_nChannelCount;
            formatCFG.cfgHeader.ScanTime = m_nScanTime;
            formatCFG.cfgHeader.IRangeCount = m_nIRangeCount;

            WCalibChannelData channelData;
            double dSpan, dZero;
            for (int ch = 0; ch < m_nChannelCount; ch++)
            {
                channelData = m_CalibChannelData[ch];

                //I
                for (int nRow = 0; nRow < m_nIRangeCount; nRow++)
                {
                    WCalibItemData itemData = channelData.m_IItemData[nRow];

                    //I/O Max, Min
                    formatCFG.cfgBody[ch].cfgIVFrames[nRow].dInMax = itemData.InputMaxValue + itemData.Offset;
                    // The offset widens both limits. For example, a max of 0.001 and a min of
                    // -0.001 with an offset of 0.0001 are exported as 0.0011 and -0.0011, for a
                    // span of 0.0022.
                    formatCFG.cfgBody[ch].cfgIVFrames[nRow].dInMin = itemData.InputMinValue - itemData.Offset;
                    formatCFG.cfgBody[ch].cfgIVFrames[nRow].dOutMax = itemData.OutputMaxValue + itemData.Offset;
                    formatCFG.cfgBody[ch].cfgIVFrames[nRow].dOutMin = itemData.OutputMinValue - itemData.Offset;

                    //COMMAND->RESPONSE
                    dSpan = (itemData.InputMaxValue + itemData.Offset) - (itemData.InputMinValue - itemData.Offset);
                    dZero = 0 - (itemData.InputMinValue - itemData.Offset);
                    formatCFG.cfgBody[ch].cfgIVFrames[nRow].dInOfs = itemData.ResultInfo.InOffset;
                    // The gain is converted to a per-count factor. For ±5 limits the span is 10,
                    // so a gain of 1 becomes 10 / 65536, about 0.000153.
                    formatCFG.cfgBody[ch].cfgIVFrames[nRow].dInGain = dSpan / dBit * itemData.ResultInfo.InGain;

                    //RESPONSE->READ
                    dSpan = (itemData.OutputMaxValue + itemData.Offset) - (itemData.OutputMinValue - itemData.Offset);
                    dZero = 0 - (itemData.OutputMinValue - itemData.Offset);
                    // The zero point is expressed in counts. For ±5 limits with an output offset
                    // of 0, this gives (0 + 5) × 65536 / 10 = 32768.
                    formatCFG.cfgBody[ch].cfgIVFrames[nRow].dOutOfs = (itemData.ResultInfo.OutOffset + dZero) * dBit / (dSpan);
                    // For a span of 10 and a gain of 1, the result is -6553.6. CFGFormatToWCalib
                    // undoes the sign and the scale.
                    formatCFG.cfgBody[ch].cfgIVFrames[nRow].dOutGain = -1.0 * dBit / dSpan * itemData.ResultInfo.OutGain;
                }

                //V-Monitor ; IV_V
                WCalibItemData itemData2 = channelData.m_VItemData[0];
                formatCFG.cfgBody[ch].cfgIVFrames[5].dInMax = itemData2.InputMaxValue + itemData2.Offset;
                formatCFG.cfgBody[ch].cfgIVFrames[5].dInMin = itemData2.InputMinValue - itemData2.Offset;
                formatCFG.cfgBody[ch].cfgIVFrames[5].dOutMax = itemData2.OutputMaxValue + itemData2.Offset;
                formatCFG.cfgBody[ch].cfgIVFrames[5].dOutMin = itemData2.OutputMinValue - itemData2.Offset;

                dSpan = (itemData2.InputMaxValue + itemData2.Offset) - (itemData2.InputMinValue - itemData2.Offset);
                dZero = 0 - (itemData2.InputMinValue - itemData2.Offset);
                formatCFG.cfgBody[ch].cfgIVFrames[5].dInOfs = -1.0 * itemData2.ResultInfo.InOffset;
                formatCFG.cfgBody[ch].cfgIVFrames[5].dInGain = -1.0 * dSpan / dBit * itemData2.ResultInfo.InGain;

                dSpan = (itemData2.OutputMaxValue + itemData2.Offset) - (itemData2.OutputMinValue - itemData2.Offset);
                dZero = 0 - (itemData2.OutputMinValue - itemData2.Offset);
                // The V output zero is (zero - offset) rather than the (offset + zero) used for I.
                // The importer uses the matching inverse.
                formatCFG.cfgBody[ch].cfgIVFrames[5].dOutOfs = (dZero - itemData2.ResultInfo.OutOffset) * dBit / dSpan;
                formatCFG.cfgBody[ch].cfgIVFrames[5].dOutGain = -1.0 * dBit * itemData2.ResultInfo.OutGain / dSpan;

                //AUX V/T
                if (m_bAuxVoltage)
                {
                    // Aux frames are filled only when the flag is set. Aux limits are exported
                    // without any offset.
                    WCalibItemData itemData = channelData.m_AuxVItemData;
                    formatCFG.cfgBody[ch].cfgVTFrames[0].dInMax = itemData.InputMaxValue;
                    formatCFG.cfgBody[ch].cfgVTFrames[0].dInMin = itemData.InputMinValue;

                    dSpan = itemData.InputMaxValue - itemData.InputMinValue;
                    dZero = 0 - itemData.InputMinValue;
                    formatCFG.cfgBody[ch].cfgVTFrames[0].dInOfs = -1.0 * itemData.ResultInfo.InOffset;

                    // For the Aux frames, the gain and offset are stored with flipped signs and
                    // the gain scaled to counts, the same way as the V frame input.
                    formatCFG.cfgBody[ch].cfgVTFrames[0].dInGain = -1.0 * dSpan / dBit * itemData.ResultInfo.InGain;
                }

                if (m_bAuxTemp)
                {
                    WCalibItemData itemData = channelData.m_AuxTItemData;
                    formatCFG.cfgBody[ch].cfgVTFrames[1].dInMax = itemData.InputMaxValue;
                    formatCFG.cfgBody[ch].cfgVTFrames[1].dInMin = itemData.InputMinValue;

                    //IN
                    dSpan = itemData.InputMaxValue - itemData.InputMinValue;
                    dZero = 0 - itemData.InputMinValue;

                    formatCFG.cfgBody[ch].cfgVTFrames[1].dInOfs = -1.0 * itemData.ResultInfo.InOffset;
                    formatCFG.cfgBody[ch].cfgVTFrames[1].dInGain = -1.0 * dSpan / dBit * itemData.ResultInfo.InGain;
                }
            }
        }

        /// <summary>
        /// CFG 형식의 데이터를 OT Calib format 의 구조에 맞게 변경 하는 기능
        /// </summary>
        /// <param name="formatCFG"></param>
        private void CFGFormatToWCalib(FileFormat_CFG formatCFG)
        {
            //변수 값 초기화
            m_nChannelCount = formatCFG.cfgHeader.ChannelCount;
            // CFG carries no V range count, no raw calibration or inspection points and no Aux
            // flags. These are forced here: one V range, 4 and 6 points, and both Aux inputs on.
            // The point arrays themselves are not touched.
            m_nVRangeCount = 1;
            m_nIRangeCount = formatCFG.cfgHeader.IRangeCount;
            m_nCalibPoint = 4;
            m_nInspectPoint = 6;
            m_nScanTime = formatCFG.cfgHeader.ScanTime;
            m_bAuxVoltage = true;
            m_bAuxTemp = true;

            double dBit = 65536.0;              //DAC를 16비트로 가정

            WCalibChannelData channelData;
            double dSpan, dZero;
            for (int ch = 0; ch < formatCFG.cfgHeader.ChannelCount; ch++)
            {
                channelData = m_CalibChannelData[ch];

                //I
                for (int nRow = 0; nRow < formatCFG.cfgHeader.IRangeCount; nRow++)
                {
                    WCalibItemData itemData = channelData.m_IItemData[nRow];

                    //I/O Max, Min
                    itemData.InputMaxValue = formatCFG.cfgBody[ch].cfgIVFrames[nRow].dInMax;
                    itemData.InputMinValue = formatCFG.cfgBody[ch].cfgIVFrames[nRow].dInMin;
                    itemData.OutputMaxValue = formatCFG.cfgBody[ch].cfgIVFrames[nRow].dOutMax;
                    itemData.OutputMinValue = formatCFG.cfgBody[ch].cfgIVFrames[nRow].dOutMin;
                    // CFG limits already include any offset, so the offset is reset to zero. An
                    // exported offset of 0.0001 on ±0.001 therefore comes back as ±0.0011 with an
                    // offset of 0.
                    itemData.Offset = 0.0;

                    //COMMAND->RESPONSE
                    dSpan = itemData.InputMaxValue - itemData.InputMinValue;
                    // Equal min and max give a zero span. Double division then yields infinity or
                    // NaN rather than throwing.
                    dZero = 0 - itemData.InputMinValue;
                    itemData.ResultInfo.InOffset = formatCFG.cfgBody[ch].cfgIVFrames[nRow].dInOfs;
                    // This is the inverse of the export: a stored 10 / 65536 with a span of 10
                    // gives back a gain of 1.
                    itemData.ResultInfo.InGain = dBit / dSpan * formatCFG.cfgBody[ch].cfgIVFrames[nRow].dInGain;

                    //RESPONSE->READ
                    dSpan = itemData.OutputMaxValue - itemData.OutputMinValue;
                    dZero = 0 - itemData.OutputMinValue;
                    // This is the inverse of the export. A stored 32768 with ±5 limits gives 10 /
                    // 65536 × 32768 - 5 = 0.
                    itemData.ResultInfo.OutOffset = (dSpan / dBit * formatCFG.cfgBody[ch].cfgIVFrames[nRow].dOutOfs) - dZero;
                    // This is the inverse of the export. A stored -6553.6 with a span of 10 gives
                    // back a gain of 1.
                    itemData.ResultInfo.OutGain = -1.0 * dSpan / dBit * formatCFG.cfgBody[ch].cfgIVFrames[nRow].dOutGain;
                }

                //V(Main)
                WCalibItemData itemData2 = channelData.m_VItemData[0];
                // V range 0 is always read from IV frame 5, matching the export.
                itemData2.InputMaxValue = formatCFG.cfgBody[ch].cfgIVFrames[5].dInMax;
                itemData2.InputMinValue = formatCFG.cfgBody[ch].cfgIVFrames[5].dInMin;
                itemData2.OutputMaxValue = formatCFG.cfgBody[ch].cfgIVFrames[5].dOutMax;
                itemData2.OutputMinValue = formatCFG.cfgBody[ch].cfgIVFrames[5].dOutMin;
                itemData2.Offset = 0.0;

                dSpan = itemData2.InputMaxValue - itemData2.InputMinValue;
                dZero = 0 - itemData2.InputMinValue;
                // The sign flips here undo the ones applied to frame 5 on export.
                itemData2.ResultInfo.InOffset = -1.0 * formatCFG.cfgBody[ch].cfgIVFrames[5].dInOfs;
                itemData2.ResultInfo.InGain = -1.0 * dBit / dSpan * formatCFG.cfgBody[ch].cfgIVFrames[5].dInGain;

                dSpan = itemData2.OutputMaxValue - itemData2.OutputMinValue;
                dZero = 0 - itemData2.OutputMinValue;
                // This is the inverse of the V export: (zero - offset) × 65536 / span maps back to
                // zero - span / 65536 × stored value.
                itemData2.ResultInfo.OutOffset = dZero - (dSpan / dBit * formatCFG.cfgBody[ch].cfgIVFrames[5].dOutOfs);
                itemData2.ResultInfo.OutGain = -1.0 * dSpan / dBit * formatCFG.cfgBody[ch].cfgIVFrames[5].dOutGain;

                //AUX V/T
                {
                    // Both Aux items are filled whatever the file holds, since both flags were
                    // forced on above. Only their input limits, offset and gain change.
                    WCalibItemData itemData = channelData.m_AuxVItemData;
                    itemData.InputMaxValue = formatCFG.cfgBody[ch].cfgVTFrames[0].dInMax;
                    itemData.InputMinValue = formatCFG.cfgBody[ch].cfgVTFrames[0].dInMin;

                    dSpan = itemData.InputMaxValue - itemData.InputMinValue;
                    dZero = 0 - itemData.InputMinValue;
                    // The sign flips undo the ones applied to the Aux frames on export.
                    itemData.ResultInfo.InOffset = -1.0 * formatCFG.cfgBody[ch].cfgVTFrames[0].dInOfs;
                    itemData.ResultInfo.InGain = -1.0 * dBit / dSpan * formatCFG.cfgBody[ch].cfgVTFrames[0].dInGain;
                }

                {
                    WCalibItemData itemData = channelData.m_AuxTItemData;
                    itemData.InputMaxValue = formatCFG.cfgBody[ch].cfgVTFrames[1].dInMax;
                    itemData.InputMinValue = formatCFG.cfgBody[ch].cfgVTFrames[1].dInMin;

                    //IN
                    dSpan = itemData.InputMaxValue - itemData.InputMinValue;
                    dZero = 0 - itemData.InputMinValue;
                    itemData.ResultInfo.InOffset = -1.0 * formatCFG.cfgBody[ch].cfgVTFrames[1].dInOfs;
                    itemData.ResultInfo.InGain = -1.0 * dBit / dSpan * formatCFG.cfgBody[ch].cfgVTFrames[1].dInGain;
                }
            }
        }
        #endregion
    }
}
