using System;
using MyLibrary;

namespace MyCyUSB
{
    /// <summary>
    /// One item of the ED2 calibration: what is calibrated (a control output or a measure input,
    /// its mode, range and filter), the calibration points with their fit, and the inspection
    /// points with their errors.
    /// </summary>
    public class EdustatCalibItemData
    {
        public enum CalibItemType { CONTROL, MEASURE, EXTOUT, TEMPIN, AUXIN }
        public enum CalibItemMode { POT, GAL }

        public CalibItemType ItemType;
        public CalibItemMode ItemMode;
        public RangeIdx RangeIndex;
        public FilterIdx FilterIndex;
        public bool Calibrated;
        public byte CalibPointIndex;
        public byte InspectPointIndex;
        // Full scale of each range, in the order of Edustat's range strings.
        public double[] VRangeVal = { 10, 1 };
        public double[] IRangeVal = { 2, 200e-3, 20e-3, 2e-3, 200e-6, 20e-6, 2e-6 };
        public EdustatCalibResult ResultData;
        public EdustatCalibReport ReportData;

        public EdustatCalibItemData()
            : this(CalibItemType.CONTROL, CalibItemMode.POT, 0, 0)
        {
        }

        /// <summary>
        /// Calibration points at -80, -40, 0, 40 and 80 % of the range, inspection points at
        /// -60, -20, 20 and 60 %.
        /// </summary>
        public EdustatCalibItemData(CalibItemType type, CalibItemMode mode, byte range, byte filter)
        {
            ItemType = type;
            ItemMode = mode;
            RangeIndex.irange = RangeIndex.vrange = range;
            FilterIndex.ifilter = FilterIndex.vfilter = filter;
            double fullScale = FullScale;
            ResultData = new EdustatCalibResult(Edustat.CALIB_POINT);
            ReportData = new EdustatCalibReport(Edustat.INSPECT_POINT, ResultData, fullScale);
            for (int i = 0; i < Edustat.CALIB_POINT; i++)
                ResultData.SetValue[i] = fullScale * (-0.8 + 0.4 * i);
            for (int i = 0; i < Edustat.INSPECT_POINT; i++)
                ReportData.SetValue[i] = fullScale * (-0.6 + 0.4 * i);
        }

        public double FullScale
        {
            get { return ItemMode == CalibItemMode.GAL ? IRangeVal[RangeIndex.irange] : VRangeVal[RangeIndex.vrange]; }
        }
    }

    /// <summary>
    /// The calibration points and the line fitted through them.
    /// </summary>
    public class EdustatCalibResult
    {
        public double[] SetValue;
        public double[] DVMValue;
        public double[] ReadValue;
        public double[] FitValue;
        public UnitCalibInfo ResultData;
        public double RSquare;

        public EdustatCalibResult(int points)
        {
            SetValue = new double[points];
            DVMValue = new double[points];
            ReadValue = new double[points];
            FitValue = new double[points];
            ResultData.dGain = 1.0;
        }

        /// <summary>
        /// An output: the control value that gives a wanted output is offset + gain * output,
        /// fitted from the set values and what the meter measured.
        /// </summary>
        public void ControlCalcCalib()
        {
            Fit(SetValue, DVMValue);
        }

        /// <summary>
        /// An input: the true value is offset + gain * reading, fitted from what the meter
        /// measured and what the device read.
        /// </summary>
        public void MeasureCalcCalib()
        {
            Fit(DVMValue, ReadValue);
        }

        private void Fit(double[] ideal, double[] real)
        {
            MyLib mylib = new MyLib();
            mylib.CalibCalc(ideal, real, ideal.Length, out ResultData.dOffset, out ResultData.dGain);
            // The fitted line drawn over the measured points: the real value expected at each
            // ideal one.
            for (int i = 0; i < ideal.Length; i++)
                FitValue[i] = (ideal[i] - ResultData.dOffset) / ResultData.dGain;
            mylib.CalibRSquareCalc(ideal, real, FitValue, real.Length, out RSquare);
        }
    }

    /// <summary>
    /// The inspection points after calibration and their errors, as a fraction of full scale.
    /// </summary>
    public class EdustatCalibReport
    {
        private readonly EdustatCalibResult m_Result;
        private readonly double m_dFullScale;
        public double[] SetValue;
        public double[] DVMValue;
        public double[] ReadValue;
        public double[] Error;

        public EdustatCalibReport(int points, EdustatCalibResult result, double fullScale)
        {
            m_Result = result;
            m_dFullScale = fullScale;
            SetValue = new double[points];
            DVMValue = new double[points];
            ReadValue = new double[points];
            Error = new double[points];
        }

        /// <summary>
        /// An output, set through its calibration: the meter against the value set.
        /// </summary>
        public void CalcControlError()
        {
            for (int i = 0; i < Error.Length; i++)
                Error[i] = (DVMValue[i] - SetValue[i]) / m_dFullScale;
        }

        /// <summary>
        /// An input: the reading corrected by its calibration against the meter.
        /// </summary>
        public void CalcMeasureError()
        {
            for (int i = 0; i < Error.Length; i++)
                Error[i] = (m_Result.ResultData.dOffset + m_Result.ResultData.dGain * ReadValue[i] - DVMValue[i]) / m_dFullScale;
        }
    }

    /// <summary>
    /// Every calibration item of the ED2, as the calibration tree lists them.
    /// </summary>
    public class EdustatCalibData
    {
        public EdustatCalibItemData ExtOutItemData;
        public EdustatCalibItemData TempInItemData;
        public EdustatCalibItemData AuxInItemData;
        public EdustatCalibItemData[] ControlVItemData = new EdustatCalibItemData[Edustat.CTRL_VRNG_COUNT];
        public EdustatCalibItemData[] ControlIItemData = new EdustatCalibItemData[Edustat.CTRL_IRNG_COUNT];
        public EdustatCalibItemData[,] MeasureVItemData = new EdustatCalibItemData[Edustat.CTRL_VRNG_COUNT, Edustat.CTRL_FLT_COUNT];
        public EdustatCalibItemData[,] MeasureIItemData = new EdustatCalibItemData[Edustat.CTRL_IRNG_COUNT, Edustat.CTRL_FLT_COUNT];

        public EdustatCalibData()
        {
            ExtOutItemData = new EdustatCalibItemData(EdustatCalibItemData.CalibItemType.EXTOUT, EdustatCalibItemData.CalibItemMode.POT, 0, 0);
            TempInItemData = new EdustatCalibItemData(EdustatCalibItemData.CalibItemType.TEMPIN, EdustatCalibItemData.CalibItemMode.POT, 0, 0);
            AuxInItemData = new EdustatCalibItemData(EdustatCalibItemData.CalibItemType.AUXIN, EdustatCalibItemData.CalibItemMode.POT, 0, 0);
            for (byte r = 0; r < Edustat.CTRL_VRNG_COUNT; r++)
            {
                ControlVItemData[r] = new EdustatCalibItemData(EdustatCalibItemData.CalibItemType.CONTROL, EdustatCalibItemData.CalibItemMode.POT, r, 0);
                for (byte f = 0; f < Edustat.CTRL_FLT_COUNT; f++)
                    MeasureVItemData[r, f] = new EdustatCalibItemData(EdustatCalibItemData.CalibItemType.MEASURE, EdustatCalibItemData.CalibItemMode.POT, r, f);
            }
            for (byte r = 0; r < Edustat.CTRL_IRNG_COUNT; r++)
            {
                ControlIItemData[r] = new EdustatCalibItemData(EdustatCalibItemData.CalibItemType.CONTROL, EdustatCalibItemData.CalibItemMode.GAL, r, 0);
                for (byte f = 0; f < Edustat.CTRL_FLT_COUNT; f++)
                    MeasureIItemData[r, f] = new EdustatCalibItemData(EdustatCalibItemData.CalibItemType.MEASURE, EdustatCalibItemData.CalibItemMode.GAL, r, f);
            }
        }
    }
}
