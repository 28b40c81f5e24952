/*
 * Holds one set of calibration data in cCalibData and moves it between memory and two binary file
 * formats. SaveCalibFile and LoadCalibFile write and read a variable-size native file. Its header
 * counts decide how many channel, range and point records follow, so both methods must walk the
 * fields in the same order. LoadCalibFileHeader reads only the leading strings of that file.
 * ExportCFGFile and ImportCFGFile use a fixed-size CFG layout of 256 channel blocks, converting
 * through CalibDataTowCalib and wCalibToCalibData, which rescale gains and offsets by 65536 over
 * each range's span. Loads and imports replace cCalibData with a new object and saving rewrites
 * its header strings, so later calls see whatever the last of these left.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;

namespace MyCyUSB
{
    #region Calib_Ch_Data
    /// <summary>
    /// Callers read and edit cCalibData directly; the methods here only serialize or convert it.
    /// Each public method returns 0 when it completes, and file or format errors surface as
    /// exceptions from the stream, reader and writer classes.
    /// </summary>
    public class WCalib
    {
        /// <summary>
        /// Set to CALIB_VER_2 by both constructors and replaced by the string read from a file on
        /// load. SaveCalibFile sets it to CALIB_VER_1 and writes it as the file's first field.
        /// </summary>
        private string strVersion;
        public const string CALIB_VER_1 = "Ver 1.0";
        public const string CALIB_VER_2 = "Ver 2.0";
        /// <summary>
        /// Raised by SaveCalibFile after the file has been closed; ExportCFGFile does not raise it.
        /// </summary>
        public event EventHandler Saved;

        private IntPtr m_pParent;
        public string Version { get { return strVersion; } }

        /// <summary>
        /// Starts at 4 and is read and written only through CalibPoint; the serializers use
        /// cCalibData.cHeader.nCtrlPoint instead, and nothing here keeps the two in step.
        /// </summary>
        private int nCtrlPoint = 4;
        public int CalibPoint { get { return nCtrlPoint; } set { nCtrlPoint = value; } }
        public CalibData cCalibData;	// Read/Write 그리고 Cal을 위한 자료구조
        /// <summary>
        /// Only the channel count, current-range count and control-point count are set before Init;
        /// the voltage-range, aux and inspect counts keep whatever CalibData starts with. The
        /// nCtrlPoint parameter shadows the field, so CalibPoint stays 4 after this constructor.
        /// </summary>
        public WCalib(int nChCnt, int nRngCnt, int nCtrlPoint)
        {
            strVersion = CALIB_VER_2;

            cCalibData = new CalibData();
            cCalibData.cHeader.nChCount = nChCnt;
            cCalibData.cHeader.nIRngCount = nRngCnt;
            cCalibData.cHeader.nCtrlPoint = nCtrlPoint;
            cCalibData.Init();
        }
        /// <summary>
        /// Leaves cCalibData null, so a load or import has to run before saving, exporting or
        /// reading the data.
        /// </summary>
        public WCalib(IntPtr pParent)
        {
            m_pParent = pParent;
            strVersion = CALIB_VER_2;
        }
        /// <summary>
        /// Reads only the version string and the five header strings at the start of a native file.
        /// The counts and channel records are not read, so the new cCalibData holds header text but
        /// no populated channel data.
        /// </summary>
        public int LoadCalibFileHeader(string strFileName)
        {
            // FileShare.Read lets other readers open the same file meanwhile; a missing file
            // throws from the FileStream constructor before anything is replaced.
            FileStream fs = new FileStream(strFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader br = new BinaryReader(fs);

            // BinaryReader.ReadString expects the length-prefixed form that
            // BinaryWriter.Write(string) produces in SaveCalibFile.
            strVersion = br.ReadString();

            cCalibData = new CalibData();
            cCalibData.cHeader.strChannel = br.ReadString();
            cCalibData.cHeader.strIRange = br.ReadString();
            cCalibData.cHeader.strVRange = br.ReadString();
            cCalibData.cHeader.strAuxilary = br.ReadString();
            cCalibData.cHeader.strMemo = br.ReadString();

            br.Close();

            return 0;
        }
        /// <summary>
        /// Rebuilds cCalibData from a native file. The version string is kept, but the layout read
        /// below does not depend on it. Each field is read in exactly the order SaveCalibFile
        /// writes it, so changing a field in one method without the other shifts every later value.
        /// A file shorter than its counts imply throws from BinaryReader and leaves cCalibData
        /// partly filled.
        /// </summary>
        public int LoadCalibFile(string strFileName)
        {
            FileStream fs = new FileStream(strFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader br = new BinaryReader(fs);

            strVersion = br.ReadString();

            cCalibData = new CalibData();
            cCalibData.cHeader.strChannel = br.ReadString();
            cCalibData.cHeader.strIRange = br.ReadString();
            cCalibData.cHeader.strVRange = br.ReadString();
            cCalibData.cHeader.strAuxilary = br.ReadString();
            cCalibData.cHeader.strMemo = br.ReadString();
            // The counts come in the order channel, voltage ranges, current ranges, aux, while the
            // strings above put current before voltage; both orders must match SaveCalibFile.
            cCalibData.cHeader.nChCount = br.ReadInt32();
            cCalibData.cHeader.nVRngCount = br.ReadInt32();
            cCalibData.cHeader.nIRngCount = br.ReadInt32();
            cCalibData.cHeader.nAuxCount = br.ReadInt32();
            cCalibData.cHeader.nCtrlPoint = br.ReadInt32();
            cCalibData.cHeader.nInspectPoint = br.ReadInt32();
            cCalibData.cHeader.nScanTime = br.ReadInt32();
            cCalibData.cHeader.bAuxVolt = br.ReadBoolean();
            cCalibData.cHeader.bAuxTemp = br.ReadBoolean();

            // Init runs only after every count is known, because the loops below index cChData,
            // cVItem, cIItem, cAItem and the point arrays by these counts.
            cCalibData.Init();

            // Per channel the records follow as voltage ranges, then current ranges, then aux
            // items, all with the same item layout. With 4 control points and 6 inspect points one
            // item takes 354 bytes. That is 40 for five range doubles, 50 for two
            // gain/offset/R-square groups with a one-byte pass flag each, 112 for four points of
            // two UInt16 and three doubles, 8 for TargetSpec and 144 for six points of three
            // doubles.
            for (int ch = 0; ch < cCalibData.cHeader.nChCount; ch++)
            {
                CalibChData ChData = cCalibData.cChData[ch];
                for (int n = 0; n < cCalibData.cHeader.nVRngCount; n++)
                {
                    CalibItemData CItem1 = ChData.cVItem[n];
                    CItem1.InputMaxValue = br.ReadDouble();
                    CItem1.InputMinValue = br.ReadDouble();
                    CItem1.OutputMaxValue = br.ReadDouble();
                    CItem1.OutputMinValue = br.ReadDouble();
                    CItem1.ExtRatio = br.ReadDouble();

                    CItem1.cCalibRes.dInGain = br.ReadDouble();
                    CItem1.cCalibRes.dInOffset = br.ReadDouble();
                    CItem1.cCalibRes.dInRSquare = br.ReadDouble();
                    CItem1.cCalibRes.bInPass = br.ReadBoolean();
                    CItem1.cCalibRes.dOutGain = br.ReadDouble();
                    CItem1.cCalibRes.dOutOffset = br.ReadDouble();
                    CItem1.cCalibRes.dOutRSquare = br.ReadDouble();
                    CItem1.cCalibRes.bOutPass = br.ReadBoolean();

                    for (int nc = 0; nc < cCalibData.cHeader.nCtrlPoint; nc++)
                    {
                        // Each control point stores the raw UInt16 control and read values next to
                        // their double counterparts and the dDvmValue entry.
                        CItem1.cCalibInfo.uCtrlValue[nc] = br.ReadUInt16();
                        CItem1.cCalibInfo.uReadValue[nc] = br.ReadUInt16();
                        CItem1.cCalibInfo.dCtrlValue[nc] = br.ReadDouble();
                        CItem1.cCalibInfo.dReadValue[nc] = br.ReadDouble();
                        CItem1.cCalibInfo.dDvmValue[nc] = br.ReadDouble();
                    }
                    // TargetSpec is read once per item before the inspect points, even when
                    // nInspectPoint is 0.
                    CItem1.cInspectInfo.TargetSpec = br.ReadDouble();
                    for (int nc = 0; nc < cCalibData.cHeader.nInspectPoint; nc++)
                    {
                        CItem1.cInspectInfo.dCtrlValue[nc] = br.ReadDouble();
                        CItem1.cInspectInfo.dReadValue[nc] = br.ReadDouble();
                        CItem1.cInspectInfo.dDVMValue[nc] = br.ReadDouble();
                    }
                }
                // Same item layout as the voltage loop, stored in cIItem.
                for (int n = 0; n < cCalibData.cHeader.nIRngCount; n++)
                {
                    CalibItemData CItem1 = ChData.cIItem[n];
                    CItem1.InputMaxValue = br.ReadDouble();
                    CItem1.InputMinValue = br.ReadDouble();
                    CItem1.OutputMaxValue = br.ReadDouble();
                    CItem1.OutputMinValue = br.ReadDouble();
                    CItem1.ExtRatio = br.ReadDouble();

                    CItem1.cCalibRes.dInGain = br.ReadDouble();
                    CItem1.cCalibRes.dInOffset = br.ReadDouble();
                    CItem1.cCalibRes.dInRSquare = br.ReadDouble();
                    CItem1.cCalibRes.bInPass = br.ReadBoolean();
                    CItem1.cCalibRes.dOutGain = br.ReadDouble();
                    CItem1.cCalibRes.dOutOffset = br.ReadDouble();
                    CItem1.cCalibRes.dOutRSquare = br.ReadDouble();
                    CItem1.cCalibRes.bOutPass = br.ReadBoolean();


                    for (int nc = 0; nc < cCalibData.cHeader.nCtrlPoint; nc++)
                    {
                        CItem1.cCalibInfo.uCtrlValue[nc] = br.ReadUInt16();
                        CItem1.cCalibInfo.uReadValue[nc] = br.ReadUInt16();
                        CItem1.cCalibInfo.dCtrlValue[nc] = br.ReadDouble();
                        CItem1.cCalibInfo.dReadValue[nc] = br.ReadDouble();
                        CItem1.cCalibInfo.dDvmValue[nc] = br.ReadDouble();
                    }
                    CItem1.cInspectInfo.TargetSpec = br.ReadDouble();
                    for (int nc = 0; nc < cCalibData.cHeader.nInspectPoint; nc++)
                    {
                        CItem1.cInspectInfo.dCtrlValue[nc] = br.ReadDouble();
                        CItem1.cInspectInfo.dReadValue[nc] = br.ReadDouble();
                        CItem1.cInspectInfo.dDVMValue[nc] = br.ReadDouble();
                    }
                }
                // Aux items use the full record as well, although the CFG conversion fills only
                // their input fields.
                for (int n = 0; n < cCalibData.cHeader.nAuxCount; n++)
                {
                    CalibItemData CItem1 = ChData.cAItem[n];
                    CItem1.InputMaxValue = br.ReadDouble();
                    CItem1.InputMinValue = br.ReadDouble();
                    CItem1.OutputMaxValue = br.ReadDouble();
                    CItem1.OutputMinValue = br.ReadDouble();
                    CItem1.ExtRatio = br.ReadDouble();

                    CItem1.cCalibRes.dInGain = br.ReadDouble();
                    CItem1.cCalibRes.dInOffset = br.ReadDouble();
                    CItem1.cCalibRes.dInRSquare = br.ReadDouble();
                    CItem1.cCalibRes.bInPass = br.ReadBoolean();
                    CItem1.cCalibRes.dOutGain = br.ReadDouble();
                    CItem1.cCalibRes.dOutOffset = br.ReadDouble();
                    CItem1.cCalibRes.dOutRSquare = br.ReadDouble();
                    CItem1.cCalibRes.bOutPass = br.ReadBoolean();

                    for (int nc = 0; nc < cCalibData.cHeader.nCtrlPoint; nc++)
                    {
                        CItem1.cCalibInfo.uCtrlValue[nc] = br.ReadUInt16();
                        CItem1.cCalibInfo.uReadValue[nc] = br.ReadUInt16();
                        CItem1.cCalibInfo.dCtrlValue[nc] = br.ReadDouble();
                        CItem1.cCalibInfo.dReadValue[nc] = br.ReadDouble();
                        CItem1.cCalibInfo.dDvmValue[nc] = br.ReadDouble();
                    }
                    CItem1.cInspectInfo.TargetSpec = br.ReadDouble();

                    for (int nc = 0; nc < cCalibData.cHeader.nInspectPoint; nc++)
                    {
                        CItem1.cInspectInfo.dCtrlValue[nc] = br.ReadDouble();
                        CItem1.cInspectInfo.dReadValue[nc] = br.ReadDouble();
                        CItem1.cInspectInfo.dDVMValue[nc] = br.ReadDouble();
                    }
                }
            }
            br.Close();

            return 0;
        }
        /// <summary>
        /// Writes the native file that LoadCalibFile reads; FileMode.Create truncates an existing
        /// file. Before writing, it regenerates the channel, range and aux header strings from the
        /// counts and channel 0's values, replacing any earlier text there. strMemo is written
        /// unchanged.
        /// </summary>
        public int SaveCalibFile(string strFileName)
        {
            FileStream fs = new FileStream(strFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            BinaryWriter bw = new BinaryWriter(fs);
            // The version written is always CALIB_VER_1, and strVersion is updated to match.
            strVersion = CALIB_VER_1;
            bw.Write(strVersion);
            cCalibData.cHeader.strChannel = cCalibData.cHeader.nChCount.ToString();
            cCalibData.cHeader.strIRange = cCalibData.cHeader.nIRngCount.ToString();
            // The current-range label is the count followed by each range's channel-0
            // OutputMaxValue in engineering notation with an A unit, each preceded by ", ". Two
            // ranges give "2" + ", " + first value + ", " + second value. Any range count above 0
            // therefore needs at least one channel.
            for (int n = 0; n < cCalibData.cHeader.nIRngCount; n++)
            {
                cCalibData.cHeader.strIRange += ", ";
                cCalibData.cHeader.strIRange += (new FormatString(FormatStringMode.Engineering, "S0'A'")).FormatDouble(cCalibData.cChData[0].cIItem[n].OutputMaxValue);
            }

            cCalibData.cHeader.strVRange = cCalibData.cHeader.nVRngCount.ToString();
            // Same pattern for the voltage ranges, with a V unit.
            for (int n = 0; n < cCalibData.cHeader.nVRngCount; n++)
            {
                cCalibData.cHeader.strVRange += ", ";
                cCalibData.cHeader.strVRange += (new FormatString(FormatStringMode.Engineering, "S0'V'")).FormatDouble(cCalibData.cChData[0].cVItem[n].OutputMaxValue);
            }


            // Volt only gives "V In : " plus channel 0's first aux InputMaxValue, and both flags
            // add ", Temp." after it. Temp only gives "Temp.", and neither gives "None". Both volt
            // cases read cAItem[0], so that item must exist whenever bAuxVolt is set.
            if (cCalibData.cHeader.bAuxVolt && cCalibData.cHeader.bAuxTemp)
            {
                cCalibData.cHeader.strAuxilary = "V In : ";
                cCalibData.cHeader.strAuxilary += (new FormatString(FormatStringMode.Engineering, "S0'V'")).FormatDouble(cCalibData.cChData[0].cAItem[0].InputMaxValue);
                cCalibData.cHeader.strAuxilary += ", Temp.";
            }

            else if (cCalibData.cHeader.bAuxVolt && !cCalibData.cHeader.bAuxTemp)
            {
                cCalibData.cHeader.strAuxilary = "V In : ";
                cCalibData.cHeader.strAuxilary += (new FormatString(FormatStringMode.Engineering, "S0'V'")).FormatDouble(cCalibData.cChData[0].cAItem[0].InputMaxValue);
            }

            else if (!cCalibData.cHeader.bAuxVolt && cCalibData.cHeader.bAuxTemp)
            {
                cCalibData.cHeader.strAuxilary = "Temp.";
            }

            else
            {
                cCalibData.cHeader.strAuxilary = "None";
            }
            // strMemo must not be null here, because BinaryWriter.Write(string) throws
            // ArgumentNullException on null.
            bw.Write(cCalibData.cHeader.strChannel);
            bw.Write(cCalibData.cHeader.strIRange);
            bw.Write(cCalibData.cHeader.strVRange);
            bw.Write(cCalibData.cHeader.strAuxilary);
            bw.Write(cCalibData.cHeader.strMemo);
            bw.Write(cCalibData.cHeader.nChCount);
            bw.Write(cCalibData.cHeader.nVRngCount);
            bw.Write(cCalibData.cHeader.nIRngCount);
            bw.Write(cCalibData.cHeader.nAuxCount);
            bw.Write(cCalibData.cHeader.nCtrlPoint);
            bw.Write(cCalibData.cHeader.nInspectPoint);
            bw.Write(cCalibData.cHeader.nScanTime);
            bw.Write(cCalibData.cHeader.bAuxVolt);
            bw.Write(cCalibData.cHeader.bAuxTemp);

            // Channel records go out in voltage, current, aux order, with the same field sequence
            // LoadCalibFile reads back.
            for (int ch = 0; ch < cCalibData.cHeader.nChCount; ch++)
            {
                for (int n = 0; n < cCalibData.cHeader.nVRngCount; n++)
                {
                    bw.Write(cCalibData.cChData[ch].cVItem[n].InputMaxValue);
                    bw.Write(cCalibData.cChData[ch].cVItem[n].InputMinValue);
                    bw.Write(cCalibData.cChData[ch].cVItem[n].OutputMaxValue);
                    bw.Write(cCalibData.cChData[ch].cVItem[n].OutputMinValue);
                    bw.Write(cCalibData.cChData[ch].cVItem[n].ExtRatio);

                    bw.Write(cCalibData.cChData[ch].cVItem[n].cCalibRes.dInGain);
                    bw.Write(cCalibData.cChData[ch].cVItem[n].cCalibRes.dInOffset);
                    bw.Write(cCalibData.cChData[ch].cVItem[n].cCalibRes.dInRSquare);
                    bw.Write(cCalibData.cChData[ch].cVItem[n].cCalibRes.bInPass);
                    bw.Write(cCalibData.cChData[ch].cVItem[n].cCalibRes.dOutGain);
                    bw.Write(cCalibData.cChData[ch].cVItem[n].cCalibRes.dOutOffset);
                    bw.Write(cCalibData.cChData[ch].cVItem[n].cCalibRes.dOutRSquare);
                    bw.Write(cCalibData.cChData[ch].cVItem[n].cCalibRes.bOutPass);

                    for (int nc = 0; nc < cCalibData.cHeader.nCtrlPoint; nc++)
                    {
                        bw.Write(cCalibData.cChData[ch].cVItem[n].cCalibInfo.uCtrlValue[nc]);
                        bw.Write(cCalibData.cChData[ch].cVItem[n].cCalibInfo.uReadValue[nc]);
                        bw.Write(cCalibData.cChData[ch].cVItem[n].cCalibInfo.dCtrlValue[nc]);
                        bw.Write(cCalibData.cChData[ch].cVItem[n].cCalibInfo.dReadValue[nc]);
                        bw.Write(cCalibData.cChData[ch].cVItem[n].cCalibInfo.dDvmValue[nc]);
                    }
                    bw.Write(cCalibData.cChData[ch].cVItem[n].cInspectInfo.TargetSpec);
                    for (int nc = 0; nc < cCalibData.cHeader.nInspectPoint; nc++)
                    {
                        bw.Write(cCalibData.cChData[ch].cVItem[n].cInspectInfo.dCtrlValue[nc]);
                        bw.Write(cCalibData.cChData[ch].cVItem[n].cInspectInfo.dReadValue[nc]);
                        bw.Write(cCalibData.cChData[ch].cVItem[n].cInspectInfo.dDVMValue[nc]);
                    }
                }
                for (int n = 0; n < cCalibData.cHeader.nIRngCount; n++)
                {
                    bw.Write(cCalibData.cChData[ch].cIItem[n].InputMaxValue);
                    bw.Write(cCalibData.cChData[ch].cIItem[n].InputMinValue);
                    bw.Write(cCalibData.cChData[ch].cIItem[n].OutputMaxValue);
                    bw.Write(cCalibData.cChData[ch].cIItem[n].OutputMinValue);
                    bw.Write(cCalibData.cChData[ch].cIItem[n].ExtRatio);

                    bw.Write(cCalibData.cChData[ch].cIItem[n].cCalibRes.dInGain);
                    bw.Write(cCalibData.cChData[ch].cIItem[n].cCalibRes.dInOffset);
                    bw.Write(cCalibData.cChData[ch].cIItem[n].cCalibRes.dInRSquare);
                    bw.Write(cCalibData.cChData[ch].cIItem[n].cCalibRes.bInPass);
                    bw.Write(cCalibData.cChData[ch].cIItem[n].cCalibRes.dOutGain);
                    bw.Write(cCalibData.cChData[ch].cIItem[n].cCalibRes.dOutOffset);
                    bw.Write(cCalibData.cChData[ch].cIItem[n].cCalibRes.dOutRSquare);
                    bw.Write(cCalibData.cChData[ch].cIItem[n].cCalibRes.bOutPass);

                    for (int nc = 0; nc < cCalibData.cHeader.nCtrlPoint; nc++)
                    {
                        bw.Write(cCalibData.cChData[ch].cIItem[n].cCalibInfo.uCtrlValue[nc]);
                        bw.Write(cCalibData.cChData[ch].cIItem[n].cCalibInfo.uReadValue[nc]);
                        bw.Write(cCalibData.cChData[ch].cIItem[n].cCalibInfo.dCtrlValue[nc]);
                        bw.Write(cCalibData.cChData[ch].cIItem[n].cCalibInfo.dReadValue[nc]);
                        bw.Write(cCalibData.cChData[ch].cIItem[n].cCalibInfo.dDvmValue[nc]);
                    }
                    bw.Write(cCalibData.cChData[ch].cIItem[n].cInspectInfo.TargetSpec);
                    for (int nc = 0; nc < cCalibData.cHeader.nInspectPoint; nc++)
                    {
                        bw.Write(cCalibData.cChData[ch].cIItem[n].cInspectInfo.dCtrlValue[nc]);
                        bw.Write(cCalibData.cChData[ch].cIItem[n].cInspectInfo.dReadValue[nc]);
                        bw.Write(cCalibData.cChData[ch].cIItem[n].cInspectInfo.dDVMValue[nc]);
                    }
                }
                for (int n = 0; n < cCalibData.cHeader.nAuxCount; n++)
                {
                    bw.Write(cCalibData.cChData[ch].cAItem[n].InputMaxValue);
                    bw.Write(cCalibData.cChData[ch].cAItem[n].InputMinValue);
                    bw.Write(cCalibData.cChData[ch].cAItem[n].OutputMaxValue);
                    bw.Write(cCalibData.cChData[ch].cAItem[n].OutputMinValue);
                    bw.Write(cCalibData.cChData[ch].cAItem[n].ExtRatio);

                    bw.Write(cCalibData.cChData[ch].cAItem[n].cCalibRes.dInGain);
                    bw.Write(cCalibData.cChData[ch].cAItem[n].cCalibRes.dInOffset);
                    bw.Write(cCalibData.cChData[ch].cAItem[n].cCalibRes.dInRSquare);
                    bw.Write(cCalibData.cChData[ch].cAItem[n].cCalibRes.bInPass);
                    bw.Write(cCalibData.cChData[ch].cAItem[n].cCalibRes.dOutGain);
                    bw.Write(cCalibData.cChData[ch].cAItem[n].cCalibRes.dOutOffset);
                    bw.Write(cCalibData.cChData[ch].cAItem[n].cCalibRes.dOutRSquare);
                    bw.Write(cCalibData.cChData[ch].cAItem[n].cCalibRes.bOutPass);

                    for (int nc = 0; nc < cCalibData.cHeader.nCtrlPoint; nc++)
                    {
                        bw.Write(cCalibData.cChData[ch].cAItem[n].cCalibInfo.uCtrlValue[nc]);
                        bw.Write(cCalibData.cChData[ch].cAItem[n].cCalibInfo.uReadValue[nc]);
                        bw.Write(cCalibData.cChData[ch].cAItem[n].cCalibInfo.dCtrlValue[nc]);
                        bw.Write(cCalibData.cChData[ch].cAItem[n].cCalibInfo.dReadValue[nc]);
                        bw.Write(cCalibData.cChData[ch].cAItem[n].cCalibInfo.dDvmValue[nc]);
                    }
                    bw.Write(cCalibData.cChData[ch].cAItem[n].cInspectInfo.TargetSpec);
                    for (int nc = 0; nc < cCalibData.cHeader.nInspectPoint; nc++)
                    {
                        bw.Write(cCalibData.cChData[ch].cAItem[n].cInspectInfo.dCtrlValue[nc]);
                        bw.Write(cCalibData.cChData[ch].cAItem[n].cInspectInfo.dReadValue[nc]);
                        bw.Write(cCalibData.cChData[ch].cAItem[n].cInspectInfo.dDVMValue[nc]);
                    }
                }
            }
            // Saved is raised only after Close, so the file is complete and released when handlers
            // run.
            bw.Close();
            if (this.Saved != null)
            {
                this.Saved(this, new EventArgs());
            }
            return 0;
        }
        /// <summary>
        /// Writes the fixed-size CFG format. CalibDataTowCalib first converts cCalibData into a
        /// CalibDataCFG. Then the header (channel count, scan time, current-range count), a 6-by-4
        /// CalibNOU table, 256 channel blocks and a 10-by-4 dCtrlVal table are written. The loop
        /// bounds are constants rather than counts, so slots above the counts carry whatever
        /// CalibDataCFG holds.
        /// </summary>
        public int ExportCFGFile(string strFileName)
        {
            FileStream fs = new FileStream(strFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            BinaryWriter bw = new BinaryWriter(fs);

            CalibDataCFG dataCFG = new CalibDataCFG();
            // Only channels below nChCount and the frames for the stored ranges receive values
            // from this conversion; it reads cCalibData, so that must not be null.
            CalibDataTowCalib(dataCFG);

            bw.Write(dataCFG.cHeader.nChCount);
            bw.Write(dataCFG.cHeader.nScanTime);
            bw.Write(dataCFG.cHeader.nIRangeCount);

            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    bw.Write(dataCFG.cHeader.CalibNOU[i, j]);
                }
            }

            // Each channel block holds six IV frames of eight doubles and an Int32, and two VT
            // frames of four doubles and an Int32. As ImportCFGFile reads them, that is 6 × 68 + 2
            // × 36 = 480 bytes per channel.
            for (int ch = 0; ch < 256; ch++)
            {
                for (int i = 0; i < 6; i++)
                {
                    bw.Write(dataCFG.cInfo[ch].cIVFrame[i].dInOfs);
                    bw.Write(dataCFG.cInfo[ch].cIVFrame[i].dInGain);
                    bw.Write(dataCFG.cInfo[ch].cIVFrame[i].dOutOfs);
                    bw.Write(dataCFG.cInfo[ch].cIVFrame[i].dOutGain);
                    bw.Write(dataCFG.cInfo[ch].cIVFrame[i].dInMin);
                    bw.Write(dataCFG.cInfo[ch].cIVFrame[i].dInMax);
                    bw.Write(dataCFG.cInfo[ch].cIVFrame[i].dOutMin);
                    bw.Write(dataCFG.cInfo[ch].cIVFrame[i].dOutMax);
                    bw.Write(dataCFG.cInfo[ch].cIVFrame[i].nNous);
                }
                for (int i = 0; i < 2; i++)
                {
                    bw.Write(dataCFG.cInfo[ch].cVTFrame[i].dInOfs);
                    bw.Write(dataCFG.cInfo[ch].cVTFrame[i].dInGain);
                    bw.Write(dataCFG.cInfo[ch].cVTFrame[i].dInMin);
                    bw.Write(dataCFG.cInfo[ch].cVTFrame[i].dInMax);
                    bw.Write(dataCFG.cInfo[ch].cVTFrame[i].nNous);
                }
            }

            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    bw.Write(dataCFG.dCtrlVal[i, j]);
                }
            }
            bw.Close();

            return 0;
        }
        /// <summary>
        /// Reads the CFG layout that ExportCFGFile writes, field for field through the per-channel
        /// frames, then rebuilds cCalibData with wCalibToCalibData. All 256 channel blocks are read
        /// whatever nChCount says. A truncated file throws EndOfStreamException before the
        /// conversion runs, leaving cCalibData unchanged.
        /// </summary>
        public int ImportCFGFile(string strFileName)
        {
            CalibDataCFG dataCFG = new CalibDataCFG();

            FileStream fs = new FileStream(strFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            BinaryReader br = new BinaryReader(fs);

            dataCFG.cHeader.nChCount = br.ReadInt32();
            dataCFG.cHeader.nScanTime = br.ReadInt32();
            dataCFG.cHeader.nIRangeCount = br.ReadInt32();

            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    dataCFG.cHeader.CalibNOU[i, j] = br.ReadDouble();
                }
            }

            for (int ch = 0; ch < 256; ch++)
            {
                for (int i = 0; i < 6; i++)
                {
                    dataCFG.cInfo[ch].cIVFrame[i].dInOfs = br.ReadDouble();
                    dataCFG.cInfo[ch].cIVFrame[i].dInGain = br.ReadDouble();
                    dataCFG.cInfo[ch].cIVFrame[i].dOutOfs = br.ReadDouble();
                    dataCFG.cInfo[ch].cIVFrame[i].dOutGain = br.ReadDouble();
                    dataCFG.cInfo[ch].cIVFrame[i].dInMin = br.ReadDouble();
                    dataCFG.cInfo[ch].cIVFrame[i].dInMax = br.ReadDouble();
                    dataCFG.cInfo[ch].cIVFrame[i].dOutMin = br.ReadDouble();
                    dataCFG.cInfo[ch].cIVFrame[i].dOutMax = br.ReadDouble();
                    dataCFG.cInfo[ch].cIVFrame[i].nNous = br.ReadInt32();

                }
                for (int i = 0; i < 2; i++)
                {
                    dataCFG.cInfo[ch].cVTFrame[i].dInOfs = br.ReadDouble();
                    dataCFG.cInfo[ch].cVTFrame[i].dInGain = br.ReadDouble();
                    dataCFG.cInfo[ch].cVTFrame[i].dInMin = br.ReadDouble();
                    dataCFG.cInfo[ch].cVTFrame[i].dInMax = br.ReadDouble();
                    dataCFG.cInfo[ch].cVTFrame[i].nNous = br.ReadInt32();
                }
            }
            br.Close();

            wCalibToCalibData(dataCFG);

            return 0;
        }
        /// <summary>
        /// Builds a fresh CalibData from CFG values with a fixed shape: one voltage range, two aux
        /// items with both flags on, four control points and six inspect points. The channel count,
        /// current-range count and scan time come from the file. ExtRatio is set to 0, so exporting
        /// after an import reproduces the stored limits.
        /// </summary>
        private void wCalibToCalibData(CalibDataCFG dataCFG)
        {
            cCalibData = new CalibData();
            cCalibData.cHeader.nChCount = dataCFG.cHeader.nChCount;
            cCalibData.cHeader.nVRngCount = 1;
            cCalibData.cHeader.nIRngCount = dataCFG.cHeader.nIRangeCount;
            cCalibData.cHeader.nAuxCount = 2;
            cCalibData.cHeader.nCtrlPoint = 4;
            cCalibData.cHeader.nInspectPoint = 6;
            cCalibData.cHeader.nScanTime = dataCFG.cHeader.nScanTime;
            cCalibData.cHeader.bAuxVolt = true;
            cCalibData.cHeader.bAuxTemp = true;
            cCalibData.Init();

            // COD is 2^16. Each conversion scales by COD / full or its inverse, where full is
            // twice the range's maximum value.
            double COD = 65536.0;
            for (int ch = 0; ch < cCalibData.cHeader.nChCount; ch++)
            {
                CalibChData ChData = cCalibData.cChData[ch];
                // Current ranges take CFG frames 0 to nIRngCount−1 in order. For example,
                // InputMaxValue 10 gives full 20, so a CFG dInGain of 1.0 becomes 65536 / 20 =
                // 3276.8, while dInOffset is copied unscaled.
                for (int n = 0; n < cCalibData.cHeader.nIRngCount; n++)
                {
                    CalibItemData CItem1 = ChData.cIItem[n];
                    CItem1.InputMaxValue = dataCFG.cInfo[ch].cIVFrame[n].dInMax;
                    CItem1.InputMinValue = dataCFG.cInfo[ch].cIVFrame[n].dInMin;
                    CItem1.OutputMaxValue = dataCFG.cInfo[ch].cIVFrame[n].dOutMax;
                    CItem1.OutputMinValue = dataCFG.cInfo[ch].cIVFrame[n].dOutMin;
                    CItem1.ExtRatio = 0.0;

                    double full = CItem1.InputMaxValue * 2.0;
                    double low = CItem1.InputMaxValue;
                    CItem1.cCalibRes.dInOffset = dataCFG.cInfo[ch].cIVFrame[n].dInOfs;
                    CItem1.cCalibRes.dInGain = (COD / full * dataCFG.cInfo[ch].cIVFrame[n].dInGain);

                    full = CItem1.OutputMaxValue * 2.0;
                    low = CItem1.OutputMaxValue;
                    // With OutputMaxValue 5 (full 10), a CFG dOutOfs of 32768 gives 10 / 65536 ×
                    // 32768 − 5 = 0. A CFG dOutGain of 1.0 gives −10 / 65536 ≈ −0.000153.
                    // CalibDataTowCalib applies the inverse of both.
                    CItem1.cCalibRes.dOutOffset = (((double)full / (double)COD) * dataCFG.cInfo[ch].cIVFrame[n].dOutOfs) - (double)low;
                    CItem1.cCalibRes.dOutGain = (-1.0 * (double)full / (double)COD * dataCFG.cInfo[ch].cIVFrame[n].dOutGain);
                }

                // The single voltage range always comes from CFG frame 5, so it stays apart from
                // the current ranges only while there are at most five of those.
                CalibItemData CItem = ChData.cVItem[0];
                CItem.InputMaxValue = dataCFG.cInfo[ch].cIVFrame[5].dInMax;
                CItem.InputMinValue = dataCFG.cInfo[ch].cIVFrame[5].dInMin;
                CItem.OutputMaxValue = dataCFG.cInfo[ch].cIVFrame[5].dOutMax;
                CItem.OutputMinValue = dataCFG.cInfo[ch].cIVFrame[5].dOutMin;
                CItem.ExtRatio = 0.0;


                double full1 = CItem.InputMaxValue * 2.0;
                double low1 = CItem.InputMaxValue;
                // Unlike the current ranges, the voltage input offset and gain are negated here;
                // CalibDataTowCalib negates them again on export, so the pair cancels.
                CItem.cCalibRes.dInOffset = -1.0 * dataCFG.cInfo[ch].cIVFrame[5].dInOfs;
                CItem.cCalibRes.dInGain = (-1.0 * COD / full1) * dataCFG.cInfo[ch].cIVFrame[5].dInGain;
                double full2 = CItem.OutputMaxValue * 2.0;
                double low2 = CItem.OutputMaxValue;
                // For example, OutputMaxValue 5 (full 10) with CFG dOutOfs 16384 gives 5 − 10 /
                // 65536 × 16384 = 2.5.
                CItem.cCalibRes.dOutOffset = low2 - (full2 / COD) * dataCFG.cInfo[ch].cIVFrame[5].dOutOfs;
                CItem.cCalibRes.dOutGain = -1.0 * full2 / COD * dataCFG.cInfo[ch].cIVFrame[5].dOutGain;

                // Aux item 0 comes from VT frame 0 and item 1 from VT frame 1. Only their input
                // limits, offset and gain are set, negated as for the voltage range. With
                // InputMaxValue 5 (full 10), a CFG dInGain of 1.0 gives −6553.6.
                for (int n = 0; n < cCalibData.cHeader.nAuxCount; n++)
                {
                    CalibItemData CItem1 = ChData.cAItem[n];
                    if (n == 0)
                    {
                        CItem1.InputMaxValue = dataCFG.cInfo[ch].cVTFrame[n].dInMax;
                        CItem1.InputMinValue = dataCFG.cInfo[ch].cVTFrame[n].dInMin;
                        double full = CItem1.InputMaxValue * 2.0;
                        double low = CItem1.InputMaxValue;

                        CItem1.cCalibRes.dInOffset = -1.0 * dataCFG.cInfo[ch].cVTFrame[n].dInOfs;
                        CItem1.cCalibRes.dInGain = (-1.0 * COD / full) * dataCFG.cInfo[ch].cVTFrame[n].dInGain;
                    }

                    if (n == 1)
                    {
                        CItem1.InputMaxValue = dataCFG.cInfo[ch].cVTFrame[n].dInMax;
                        CItem1.InputMinValue = dataCFG.cInfo[ch].cVTFrame[n].dInMin;
                        double full = CItem1.InputMaxValue * 2.0;
                        double low = CItem1.InputMaxValue;

                        CItem1.cCalibRes.dInOffset = -1.0 * dataCFG.cInfo[ch].cVTFrame[n].dInOfs;
                        CItem1.cCalibRes.dInGain = (-1.0 * COD / full) * dataCFG.cInfo[ch].cVTFrame[n].dInGain;
                    }
                }
            }
        }
        /// <summary>
        /// Fills a CalibDataCFG from cCalibData for ExportCFGFile, inverting the scaling in
        /// wCalibToCalibData. Current and voltage limits are widened by ExtRatio before serving as
        /// the span, so the exported gains match the widened range. Aux limits are copied without
        /// ExtRatio.
        /// </summary>
        private void CalibDataTowCalib(CalibDataCFG dataCFG)
        {
            double COD = 65536.0;
            dataCFG.cHeader.nChCount = cCalibData.cHeader.nChCount;
            dataCFG.cHeader.nIRangeCount = cCalibData.cHeader.nIRngCount;
            dataCFG.cHeader.nScanTime = cCalibData.cHeader.nScanTime;
            for (int ch = 0; ch < cCalibData.cHeader.nChCount; ch++)
            {
                CalibChData ChData = cCalibData.cChData[ch];
                for (int n = 0; n < cCalibData.cHeader.nIRngCount; n++)
                {
                    CalibItemData CItem1 = ChData.cIItem[n];
                    // Each limit is multiplied by 1 + ExtRatio. For example, InputMaxValue 10 with
                    // ExtRatio 0.1 exports 11, and full then becomes 22 for the gain below.
                    dataCFG.cInfo[ch].cIVFrame[n].dInMax = CItem1.InputMaxValue + (CItem1.InputMaxValue * CItem1.ExtRatio);
                    dataCFG.cInfo[ch].cIVFrame[n].dInMin = CItem1.InputMinValue + (CItem1.InputMinValue * CItem1.ExtRatio);
                    dataCFG.cInfo[ch].cIVFrame[n].dOutMax = CItem1.OutputMaxValue + (CItem1.OutputMaxValue * CItem1.ExtRatio);
                    dataCFG.cInfo[ch].cIVFrame[n].dOutMin = CItem1.OutputMinValue + (CItem1.OutputMinValue * CItem1.ExtRatio);


                    double full = dataCFG.cInfo[ch].cIVFrame[n].dInMax * 2.0;
                    double low = dataCFG.cInfo[ch].cIVFrame[n].dInMax;

                    double dat = ((CItem1.cCalibRes.dInOffset + low) * COD / full) - (low * COD / full);

                    dataCFG.cInfo[ch].cIVFrame[n].dInOfs = CItem1.cCalibRes.dInOffset;
                    // This inverts the import: full 20 and dInGain 3276.8 give 20 / 65536 × 3276.8
                    // = 1.0, and the offset is copied unscaled.
                    dataCFG.cInfo[ch].cIVFrame[n].dInGain = (full / COD * CItem1.cCalibRes.dInGain);

                    full = dataCFG.cInfo[ch].cIVFrame[n].dOutMax * 2.0;
                    low = dataCFG.cInfo[ch].cIVFrame[n].dOutMax;
                    // dat reduces to dOutOffset × COD / full, so dOutOfs becomes (max +
                    // dOutOffset) × COD / full. With max 5, full 10 and offset 0 that is 32768,
                    // the value the import maps back to 0.
                    dat = ((CItem1.cCalibRes.dOutOffset + low) * COD / full) - (low * COD / full);
                    dataCFG.cInfo[ch].cIVFrame[n].dOutOfs = (low * (COD / full)) + dat;
                    // A gain of −0.000153 × 6553.6 × −1 returns about 1.0, undoing the negation
                    // applied on import.
                    dataCFG.cInfo[ch].cIVFrame[n].dOutGain = (COD / full) * CItem1.cCalibRes.dOutGain * (-1.0);
                }

                // The voltage range goes to IV frame 5, the same slot the import reads it from.
                CalibItemData CItem = ChData.cVItem[0];
                dataCFG.cInfo[ch].cIVFrame[5].dInMax = CItem.InputMaxValue + (CItem.InputMaxValue * CItem.ExtRatio);
                dataCFG.cInfo[ch].cIVFrame[5].dInMin = CItem.InputMinValue + (CItem.InputMinValue * CItem.ExtRatio);
                dataCFG.cInfo[ch].cIVFrame[5].dOutMax = CItem.OutputMaxValue + (CItem.OutputMaxValue * CItem.ExtRatio);
                dataCFG.cInfo[ch].cIVFrame[5].dOutMin = CItem.OutputMinValue + (CItem.OutputMinValue * CItem.ExtRatio);

                double full1 = dataCFG.cInfo[ch].cIVFrame[5].dInMax * 2.0;
                double low1 = dataCFG.cInfo[ch].cIVFrame[5].dInMax;
                double dat1 = ((CItem.cCalibRes.dInOffset + low1) * COD / full1) - (low1 * COD / full1);
                dataCFG.cInfo[ch].cIVFrame[5].dInOfs = CItem.cCalibRes.dInOffset * (-1.0);
                dataCFG.cInfo[ch].cIVFrame[5].dInGain = -1.0 * full1 / COD * CItem.cCalibRes.dInGain;
                double full2 = dataCFG.cInfo[ch].cIVFrame[5].dOutMax * 2.0;
                double low2 = dataCFG.cInfo[ch].cIVFrame[5].dOutMax;
                double dat2 = ((CItem.cCalibRes.dOutOffset + low2) * COD / full2) - (low2 * COD / full2);
                // dOutOfs becomes (max − dOutOffset) × COD / full, the inverse of the import: max
                // 5, full 10 and offset 2.5 give 16384.
                dataCFG.cInfo[ch].cIVFrame[5].dOutOfs = low2 * COD / full2 - dat2;
                dataCFG.cInfo[ch].cIVFrame[5].dOutGain = -1.0 * COD / full2 * CItem.cCalibRes.dOutGain;
                // Aux item 0 maps to VT frame 0 and item 1 to VT frame 1. The loop walks cAItem up
                // to nAuxCount, but only indices 0 and 1 write anything.
                for (int n = 0; n < cCalibData.cHeader.nAuxCount; n++)
                {
                    CalibItemData CItem1 = ChData.cAItem[n];
                    if (n == 0)
                    {

                        // With the volt flag off, the frame gets fixed limits −5 to 5 and zero
                        // offset and gain instead of the item's values.
                        if (cCalibData.cHeader.bAuxVolt)
                        {
                            dataCFG.cInfo[ch].cVTFrame[n].dInMax = CItem1.InputMaxValue;
                            dataCFG.cInfo[ch].cVTFrame[n].dInMin = CItem1.InputMinValue;

                            double full = CItem1.InputMaxValue * 2.0;
                            double low = CItem1.InputMaxValue;
                            double dat = ((CItem1.cCalibRes.dInOffset + low) * COD / full) - (low * COD / full);
                            dataCFG.cInfo[ch].cVTFrame[n].dInOfs = CItem1.cCalibRes.dInOffset * (-1.0);
                            dataCFG.cInfo[ch].cVTFrame[n].dInGain = -1.0 * full / COD * CItem1.cCalibRes.dInGain;
                        }
                        else
                        {
                            dataCFG.cInfo[ch].cVTFrame[n].dInMax = 5.0;
                            dataCFG.cInfo[ch].cVTFrame[n].dInMin = -5.0;
                            dataCFG.cInfo[ch].cVTFrame[n].dInOfs = 0.0;
                            dataCFG.cInfo[ch].cVTFrame[n].dInGain = 0.0;
                        }
                    }

                    if (n == 1)
                    {
                        // With the temp flag off, the frame gets fixed limits −10 to 200 and zero
                        // offset and gain.
                        if (cCalibData.cHeader.bAuxTemp)
                        {
                            dataCFG.cInfo[ch].cVTFrame[n].dInMax = CItem1.InputMaxValue;
                            dataCFG.cInfo[ch].cVTFrame[n].dInMin = CItem1.InputMinValue;

                            double full = CItem1.InputMaxValue * 2.0;
                            double low = CItem1.InputMaxValue;
                            double dat = ((CItem1.cCalibRes.dInOffset + low) * COD / full) - (low * COD / full);
                            dataCFG.cInfo[ch].cVTFrame[n].dInOfs = CItem1.cCalibRes.dInOffset * (-1.0);
                            dataCFG.cInfo[ch].cVTFrame[n].dInGain = -1.0 * full / COD * CItem1.cCalibRes.dInGain;
                        }
                        else
                        {
                            dataCFG.cInfo[ch].cVTFrame[n].dInMax = 200.0;
                            dataCFG.cInfo[ch].cVTFrame[n].dInMin = -10;
                            dataCFG.cInfo[ch].cVTFrame[n].dInOfs = 0.0;
                            dataCFG.cInfo[ch].cVTFrame[n].dInGain = 0.0;
                        }
                    }
                }
            }
        }
    }
    #endregion
}
