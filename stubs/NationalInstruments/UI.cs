// Stand-in for National Instruments Measurement Studio (NationalInstruments.UI and
// NationalInstruments.UI.WindowsForms): the number formats and the scatter graph that Device
// Centre's calibration window calls. Only those members; the graph keeps its plots' points and
// draws them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace NationalInstruments.UI
{
    public enum FormatStringMode
    {
        Numeric,
        Engineering,
        RealPrecision
    }

    /// <summary>
    /// Formats a double. Engineering and RealPrecision take "S[n]'unit'": the value with an SI
    /// prefix and n decimals (3 when not given), then the unit. Numeric takes a .NET numeric
    /// format; "x" and "X" formats take the value as a whole number.
    /// </summary>
    public class FormatString
    {
        private static readonly string[] s_Prefixes = { "p", "n", "u", "m", "", "k", "M", "G" };
        private readonly FormatStringMode m_Mode;
        private readonly string m_strFormat;

        public FormatString(FormatStringMode mode, string format)
        {
            m_Mode = mode;
            m_strFormat = format;
        }

        public string FormatDouble(double value)
        {
            if (m_Mode != FormatStringMode.Numeric && m_strFormat.StartsWith("S"))
            {
                int quote = m_strFormat.IndexOf('\'');
                string digits = quote < 0 ? m_strFormat.Substring(1) : m_strFormat.Substring(1, quote - 1);
                string unit = quote < 0 ? "" : m_strFormat.Substring(quote).Trim('\'');
                int decimals = digits == "" ? 3 : int.Parse(digits, CultureInfo.InvariantCulture);
                int exponent = value == 0 || double.IsNaN(value) || double.IsInfinity(value) ? 0 : (int)Math.Floor(Math.Log10(Math.Abs(value)) / 3);
                exponent = Math.Max(-4, Math.Min(3, exponent));
                double scaled = value / Math.Pow(1000, exponent);
                return scaled.ToString("F" + decimals, CultureInfo.InvariantCulture) + s_Prefixes[exponent + 4] + unit;
            }
            if (m_strFormat.StartsWith("x") || m_strFormat.StartsWith("X"))
                return ((long)value).ToString(m_strFormat, CultureInfo.InvariantCulture);
            return value.ToString(m_strFormat, CultureInfo.InvariantCulture);
        }
    }

    public enum LineStyle
    {
        None,
        Solid
    }

    public enum PlotFillMode
    {
        None,
        Fill
    }

    public enum AxisMode
    {
        Fixed,
        AutoScaleLoose,
        Reset
    }

    public class Range
    {
        public Range(double minimum, double maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public double Minimum { get; private set; }
        public double Maximum { get; private set; }
    }

    public class ScaleLabeledDivisions
    {
        public FormatString LabelFormat { get; set; }
    }

    public class Axis
    {
        private readonly ScaleLabeledDivisions m_MajorDivisions = new ScaleLabeledDivisions();

        /// <summary>
        /// Mode and Range are only stored here: the graph takes its span from the plotted points
        /// (or the zoom) and draws no axes or labels, whereas Measurement Studio draws its axes and
        /// keeps a Fixed axis at its Range.
        /// </summary>
        public AxisMode Mode { get; set; }
        public Range Range { get; set; }

        public ScaleLabeledDivisions MajorDivisions
        {
            get { return m_MajorDivisions; }
        }
    }

    public class XAxis : Axis
    {
    }

    public class YAxis : Axis
    {
    }

    public class CartesianPlot
    {
        internal readonly List<PointF> m_Points = new List<PointF>();
        internal Control m_Graph;

        /// <summary>
        /// LineStyle and FillMode are only stored; OnPaint draws each point as a separate dot
        /// whatever they hold, where Measurement Studio joins a plot's points with a line when
        /// LineStyle is Solid.
        /// </summary>
        public LineStyle LineStyle { get; set; }
        public PlotFillMode FillMode { get; set; }

        /// <summary>
        /// The plot's points as x, y pairs.
        /// </summary>
        public double[,] GetPoints()
        {
            double[,] points = new double[m_Points.Count, 2];
            for (int i = 0; i < m_Points.Count; i++)
            {
                points[i, 0] = m_Points[i].X;
                points[i, 1] = m_Points[i].Y;
            }
            return points;
        }

        public void ClearData()
        {
            m_Points.Clear();
            Redraw();
        }

        public void PlotXYAppend(double x, double y)
        {
            m_Points.Add(new PointF((float)x, (float)y));
            Redraw();
        }

        public void PlotXY(double[] x, double[] y)
        {
            PlotXY(x, y, 0, Math.Min(x.Length, y.Length));
        }

        public void PlotXY(double[] x, double[] y, int start, int length)
        {
            m_Points.Clear();
            for (int i = start; i < start + length; i++)
                m_Points.Add(new PointF((float)x[i], (float)y[i]));
            Redraw();
        }

        private void Redraw()
        {
            if (m_Graph != null)
                m_Graph.Invalidate();
        }
    }

    public class ScatterPlot : CartesianPlot
    {
    }
}

namespace NationalInstruments.UI.WindowsForms
{
    public enum GraphDefaultInteractionMode
    {
        None,
        ZoomAroundPoint
    }

    /// <summary>
    /// A plain graph: keeps its plots and draws their points in the span of all of them; with
    /// ZoomAroundPoint a click zooms in twice around the point clicked.
    /// </summary>
    public class ScatterGraph : Control
    {
        private readonly List<ScatterPlot> m_Plots = new List<ScatterPlot>();
        private readonly List<XAxis> m_XAxes = new List<XAxis>();
        private readonly List<YAxis> m_YAxes = new List<YAxis>();
        private RectangleF m_Zoom = RectangleF.Empty;

        public ScatterGraph()
        {
            DoubleBuffered = true;
            BackColor = Color.Black;
        }

        public GraphDefaultInteractionMode InteractionModeDefault { get; set; }

        public IList<ScatterPlot> Plots
        {
            get { return m_Plots; }
        }

        public IList<XAxis> XAxes
        {
            get { return m_XAxes; }
        }

        public IList<YAxis> YAxes
        {
            get { return m_YAxes; }
        }

        public void AddPlot(ScatterPlot plot)
        {
            plot.m_Graph = this;
            m_Plots.Add(plot);
        }

        public void ClearData()
        {
            foreach (ScatterPlot plot in m_Plots)
                plot.ClearData();
        }

        public void ResetZoomPan()
        {
            m_Zoom = RectangleF.Empty;
            Invalidate();
        }

        private RectangleF Span()
        {
            if (!m_Zoom.IsEmpty)
                return m_Zoom;
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            foreach (ScatterPlot plot in m_Plots)
            {
                foreach (PointF p in plot.m_Points)
                {
                    x0 = Math.Min(x0, p.X); x1 = Math.Max(x1, p.X);
                    y0 = Math.Min(y0, p.Y); y1 = Math.Max(y1, p.Y);
                }
            }
            if (x0 > x1)
                return new RectangleF(-1, -1, 2, 2);
            return RectangleF.FromLTRB(x0, y0, x1 == x0 ? x0 + 1 : x1, y1 == y0 ? y0 + 1 : y1);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (InteractionModeDefault != GraphDefaultInteractionMode.ZoomAroundPoint)
                return;
            RectangleF span = Span();
            float x = span.Left + span.Width * e.X / Width, y = span.Bottom - span.Height * e.Y / Height;
            m_Zoom = new RectangleF(x - span.Width / 4, y - span.Height / 4, span.Width / 2, span.Height / 2);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            RectangleF span = Span();
            // Plot colors come from this fixed cycle by plot index, and each point is a 6-pixel
            // dot inside a 5-pixel margin; the plot and axis properties set by callers change
            // nothing here.
            Color[] colors = { Color.Lime, Color.Red, Color.Yellow, Color.Cyan };
            for (int i = 0; i < m_Plots.Count; i++)
            {
                using (Brush brush = new SolidBrush(colors[i % colors.Length]))
                {
                    foreach (PointF p in m_Plots[i].m_Points)
                    {
                        float x = (p.X - span.Left) / span.Width * (Width - 10) + 5;
                        float y = (span.Bottom - p.Y) / span.Height * (Height - 10) + 5;
                        e.Graphics.FillEllipse(brush, x - 3, y - 3, 6, 6);
                    }
                }
            }
        }
    }
}
