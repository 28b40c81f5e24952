// Stand-in for Microsoft Excel (Microsoft.Office.Interop.Excel): only the members that Device
// Centre's report calls. Excel is a host program and is not rebuilt: the workbook work is handed
// to ClosedXML, so the report is a real workbook file. Where the code shows Excel to the user
// (Visible = true), the stand-in saves each workbook to the file it was saved as, which the user
// then opens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlPlatform
    {
        xlWindows = 2
    }

    public enum XlFileFormat
    {
        xlWorkbookNormal = -4143
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public interface _Application
    {
        Workbooks Workbooks { get; }
        bool Visible { get; set; }
    }

    public class ApplicationClass : _Application
    {
        private readonly Workbooks m_Workbooks = new Workbooks();
        private bool m_bVisible;

        public Workbooks Workbooks
        {
            get { return m_Workbooks; }
        }

        public bool Visible
        {
            get { return m_bVisible; }
            set
            {
                m_bVisible = value;
                // Setting Visible to true saves every workbook opened through Open to its current
                // file name in this stub; Excel only shows its window and saves nothing.
                if (value)
                    m_Workbooks.SaveAll();
            }
        }
    }

    public class Workbooks
    {
        private readonly List<Workbook> m_Open = new List<Workbook>();

        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            // Only Filename is used here; the other arguments, such as ReadOnly and Password, are
            // ignored, whereas Excel honours them.
            Workbook book = new Workbook(new XLWorkbook(Filename), Filename);
            m_Open.Add(book);
            return book;
        }

        internal void SaveAll()
        {
            foreach (Workbook book in m_Open)
                book.Save();
        }
    }

    public class Workbook
    {
        private readonly XLWorkbook m_Book;
        private string m_strFileName;

        internal Workbook(XLWorkbook book, string fileName)
        {
            m_Book = book;
            m_strFileName = fileName;
            Worksheets = new Sheets(book);
        }

        public Sheets Worksheets { get; private set; }

        /// <summary>
        /// Saves the workbook under a new name, which later saves keep. The content is always an
        /// Office Open XML workbook, whatever the format asked.
        /// </summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution,
            object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            m_strFileName = (string)Filename;
            Save();
        }

        internal void Save()
        {
            MemoryStream ms = new MemoryStream();
            m_Book.SaveAs(ms);
            File.WriteAllBytes(m_strFileName, ms.ToArray());
        }
    }

    public class Sheets
    {
        private readonly XLWorkbook m_Book;

        internal Sheets(XLWorkbook book)
        {
            m_Book = book;
        }

        public int Count
        {
            get { return m_Book.Worksheets.Count; }
        }

        /// <summary>
        /// A sheet by its 1-based position or by its name.
        /// </summary>
        public Worksheet this[object index]
        {
            get
            {
                IXLWorksheet sheet = index is string ? m_Book.Worksheet((string)index) : m_Book.Worksheet(Convert.ToInt32(index));
                return new Worksheet(sheet);
            }
        }

        /// <summary>
        /// Adds Count new sheets right after the sheet After (or before Before).
        /// </summary>
        public object Add(object Before, object After, object Count, object Type)
        {
            Worksheet anchor = (After as Worksheet) ?? (Before as Worksheet);
            int position = anchor == null ? m_Book.Worksheets.Count + 1 : anchor.m_Sheet.Position + (After is Worksheet ? 1 : 0);
            // Type is ignored, so each added sheet is a worksheet, unlike Excel, which can add a
            // chart sheet when asked.
            int count = Count is int ? (int)Count : 1;
            Worksheet last = null;
            for (int i = 0; i < count; i++)
            {
                string name = "Sheet" + (m_Book.Worksheets.Count + 1);
                for (int n = 1; m_Book.Worksheets.Contains(name); n++)
                    name = "Sheet" + (m_Book.Worksheets.Count + 1) + "_" + n;
                last = new Worksheet(m_Book.Worksheets.Add(name, position + i));
            }
            return last;
        }
    }

    public class Worksheet
    {
        internal readonly IXLWorksheet m_Sheet;

        internal Worksheet(IXLWorksheet sheet)
        {
            m_Sheet = sheet;
        }

        public string Name
        {
            get { return m_Sheet.Name; }
            set { m_Sheet.Name = value; }
        }

        public Range Cells
        {
            // This stub's Cells covers just A1, unlike Excel, whose Cells spans the whole sheet,
            // so ColumnWidth, RowHeight or colours set on it reach only column A, row 1 or cell
            // A1.
            get { return new Range(m_Sheet, m_Sheet.Range(1, 1, 1, 1)); }
        }

        public Range get_Range(object Cell1, object Cell2)
        {
            return Cells.get_Range(Cell1, Cell2);
        }
    }

    public class Range
    {
        private readonly IXLWorksheet m_Sheet;
        private readonly IXLRange m_Range;

        internal Range(IXLWorksheet sheet, IXLRange range)
        {
            m_Sheet = sheet;
            m_Range = range;
        }

        /// <summary>
        /// The cell at a row and column of the sheet; setting it sets the cell's value.
        /// </summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                // Indexes count from A1 even when this Range does not start at A1; in Excel they
                // count from the range's own top-left cell.
                IXLCell cell = m_Sheet.Cell(Convert.ToInt32(RowIndex), Convert.ToInt32(ColumnIndex));
                return new Range(m_Sheet, m_Sheet.Range(cell, cell));
            }
            set
            {
                IXLCell cell = m_Sheet.Cell(Convert.ToInt32(RowIndex), Convert.ToInt32(ColumnIndex));
                if (value is string)
                    cell.Value = (string)value;
                else if (value is IConvertible && (double.IsNaN(Convert.ToDouble(value)) || double.IsInfinity(Convert.ToDouble(value))))
                    cell.Value = XLError.NumberInvalid;
                else if (value is IConvertible)
                    cell.Value = Convert.ToDouble(value);
                else
                    cell.Value = Convert.ToString(value);
            }
        }

        /// <summary>
        /// The range between two cells, each an address such as "A1" or a Range.
        /// </summary>
        public Range get_Range(object Cell1, object Cell2)
        {
            return new Range(m_Sheet, m_Sheet.Range(Address(Cell1, true), Address(Cell2 ?? Cell1, false)));
        }

        private static string Address(object cell, bool first)
        {
            Range range = cell as Range;
            if (range == null)
                return (string)cell;
            return (first ? range.m_Range.FirstCell() : range.m_Range.LastCell()).Address.ToString();
        }

        public void Copy(object Destination)
        {
            Range target = (Range)Destination;
            m_Range.CopyTo(target.m_Range.FirstCell());
        }

        public double ColumnWidth
        {
            set
            {
                foreach (IXLColumn column in m_Range.Columns().Select(c => c.WorksheetColumn()))
                    column.Width = value;
            }
        }

        public double RowHeight
        {
            set
            {
                foreach (IXLRow row in m_Range.Rows().Select(r => r.WorksheetRow()))
                    row.Height = value;
            }
        }

        public Interior Interior
        {
            get { return new Interior(m_Range); }
        }

        public Font Font
        {
            get { return new Font(m_Range); }
        }

        /// <summary>
        /// Excel colours are 0x00BBGGRR.
        /// </summary>
        internal static XLColor Color(int bgr)
        {
            return XLColor.FromArgb(bgr & 0xFF, (bgr >> 8) & 0xFF, (bgr >> 16) & 0xFF);
        }
    }

    public class Interior
    {
        private readonly IXLRange m_Range;

        internal Interior(IXLRange range)
        {
            m_Range = range;
        }

        public int Color
        {
            set { m_Range.Style.Fill.BackgroundColor = Range.Color(value); }
        }
    }

    public class Font
    {
        private readonly IXLRange m_Range;

        internal Font(IXLRange range)
        {
            m_Range = range;
        }

        public int Color
        {
            set { m_Range.Style.Font.FontColor = Range.Color(value); }
        }
    }
}
