// Stand-in for Excel's primary interop assembly (Microsoft.Office.Interop.Excel): the members the
// add-in calls, as interfaces in the PIA's shape, and their working classes (namespace ExcelStub)
// that hand cells, formats, fills, merged areas, formulas and .xlsx files on to ClosedXML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using ClosedXML.Excel;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlCVError { xlErrDiv0 = 2007, xlErrNA = 2042, xlErrName = 2029, xlErrNull = 2000, xlErrNum = 2036, xlErrRef = 2023, xlErrValue = 2015 }
    public enum XlSearchDirection { xlNext = 1, xlPrevious = 2 }
    public enum XlMousePointer { xlDefault = -4143, xlWait = 2, xlNorthwestArrow = 1, xlIBeam = 3 }
    public enum XlLookAt { xlWhole = 1, xlPart = 2 }
    public enum XlFindLookIn { xlValues = -4163, xlFormulas = -4123, xlComments = -4144 }
    public enum XlCalculation { xlCalculationAutomatic = -4105, xlCalculationManual = -4135, xlCalculationSemiautomatic = 2 }

    public delegate void AppEvents_WorkbookOpenEventHandler(Workbook Wb);

    public interface Application
    {
        object ActiveSheet { get; }
        Workbook ActiveWorkbook { get; }
        Range ActiveCell { get; }
        _IndexedRange Range { get; }
        dynamic StatusBar { get; set; }
        XlMousePointer Cursor { get; set; }
        XlCalculation Calculation { get; set; }
        bool ScreenUpdating { get; set; }
        LanguageSettings LanguageSettings { get; }
        dynamic Evaluate(object Name);
        dynamic Run(object Macro, object Arg1, object Arg2, object Arg3, object Arg4, object Arg5, object Arg6, object Arg7, object Arg8, object Arg9, object Arg10,
            object Arg11, object Arg12, object Arg13, object Arg14, object Arg15, object Arg16, object Arg17, object Arg18, object Arg19, object Arg20,
            object Arg21, object Arg22, object Arg23, object Arg24, object Arg25, object Arg26, object Arg27, object Arg28, object Arg29, object Arg30);
        void Goto(object Reference, object Scroll);
        event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
    }

    public interface _IndexedRange { Range this[object Cell1, object Cell2 = null] { get; } }

    public interface Workbook
    {
        string Name { get; }
        string Path { get; }
        Sheets Sheets { get; }
    }

    public interface Sheets : IEnumerable { }

    public interface Worksheet
    {
        string Name { get; }
        Range Cells { get; }
        Shapes Shapes { get; }
    }

    public interface Interior
    {
        object Color { get; set; }
        object ColorIndex { get; set; }
    }

    public interface Range
    {
        Range Find(object What, object After, object LookIn, object LookAt, object SearchOrder, XlSearchDirection SearchDirection, object MatchCase, object MatchByte, object SearchFormat);
        dynamic Parent { get; }
        Worksheet Worksheet { get; }
        dynamic Value { get; set; }
        dynamic Value2 { get; set; }
        dynamic NumberFormat { get; set; }
        Interior Interior { get; }
        int Count { get; }
        string Address { get; }
        double Left { get; }
        double Top { get; }
        object ClearContents();
        Range MergeArea { get; }
        Range get_Offset(object RowOffset, object ColumnOffset);
    }

    public interface Shapes { Shape AddPicture(string Filename, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width, float Height); }

    public interface Shape
    {
        void ScaleHeight(float Factor, MsoTriState RelativeToOriginalSize, object Scale);
        void ScaleWidth(float Factor, MsoTriState RelativeToOriginalSize, object Scale);
        MsoTriState LockAspectRatio { get; set; }
        float Width { get; set; }
    }
}

namespace ExcelStub
{
    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>The Excel application: its open books, the active cell, macros the host registered.</summary>
    public class ExcelApplication : Excel.Application, LanguageSettings, Excel._IndexedRange
    {
        public readonly List<Workbook> Workbooks = new List<Workbook>();
        /// <summary>VBA cannot run here: a macro is a .NET method registered under its name.</summary>
        public readonly Dictionary<string, Func<object[], object>> Macros = new Dictionary<string, Func<object[], object>>(StringComparer.OrdinalIgnoreCase);
        public int UILanguageId = 1033;
        private Range activeCell;

        public event Excel.AppEvents_WorkbookOpenEventHandler WorkbookOpen;

        /// <summary>Opens an .xlsx file, or makes a new book that belongs to the given folder (or has the given file name).</summary>
        public Workbook Open(string path)
        {
            if (!File.Exists(path) && Path.GetExtension(path) == "") Directory.CreateDirectory(path);
            var book = Directory.Exists(path) ? new Workbook(new XLWorkbook(), Path.GetFullPath(path), "Book1")
                : new Workbook(File.Exists(path) ? new XLWorkbook(path) : new XLWorkbook(), Path.GetDirectoryName(Path.GetFullPath(path)), Path.GetFileName(path));
            if (!book.Book.Worksheets.Any()) book.Book.AddWorksheet("Sheet1");
            Workbooks.Add(book);
            activeCell = null;
            WorkbookOpen?.Invoke(book);
            return book;
        }

        public Excel.Workbook ActiveWorkbook { get { return Workbooks.LastOrDefault(); } }
        public Worksheet ActiveSheetImpl { get { return new Worksheet(Workbooks.Last(), Workbooks.Last().Book.Worksheets.FirstOrDefault(w => w.TabActive) ?? Workbooks.Last().Book.Worksheet(1)); } }
        public object ActiveSheet { get { return ActiveSheetImpl; } }
        public Excel.Range ActiveCell { get { return activeCell ?? new Range(ActiveSheetImpl, ActiveSheetImpl.Sheet.Cell(1, 1).AsRange()); } }
        public Excel._IndexedRange Range { get { return this; } }
        public dynamic StatusBar { get; set; } = false;
        public Excel.XlMousePointer Cursor { get; set; } = Excel.XlMousePointer.xlDefault;
        public Excel.XlCalculation Calculation { get; set; } = Excel.XlCalculation.xlCalculationAutomatic;
        public bool ScreenUpdating { get; set; } = true;
        public LanguageSettings LanguageSettings { get { return this; } }
        /// <summary>
        /// Every language ID gives the same UILanguageId here, whereas Office reports separate
        /// install, user interface and help languages.
        /// </summary>
        int LanguageSettings.this[MsoAppLanguageID Id] { get { return UILanguageId; } }

        /// <summary>Selects a cell (and its sheet), as a click on it does.</summary>
        public void Select(string address)
        {
            var r = (Range)Range[address];
            foreach (var ws in r.Sheet.Book.Book.Worksheets) ws.TabActive = ws == r.Sheet.Sheet;
            activeCell = r;
        }

        /// <summary>
        /// Cell2 is ignored here, so Range[a, b] gives only the range that a names; Excel gives the
        /// smallest range that takes in both.
        /// </summary>
        public Excel.Range this[object Cell1, object Cell2 = null]
        {
            get
            {
                string address = Cell1.ToString().TrimStart('=').Replace("$", "");
                Worksheet sheet = ActiveSheetImpl;
                int bang = address.LastIndexOf('!');
                if (bang >= 0)
                {
                    string name = address.Substring(0, bang).Trim('\'');
                    IXLWorksheet ws;
                    if (!sheet.Book.Book.TryGetWorksheet(name, out ws)) throw new COMException("Exception from HRESULT: 0x800A03EC", unchecked((int)0x800A03EC));
                    sheet = new Worksheet(sheet.Book, ws);
                    address = address.Substring(bang + 1);
                }
                // Excel's A1 references only: a cell (row 1 and up), a span of cells, whole columns or whole rows.
                string[] parts = address.Split(':');
                if (parts.Length <= 2 && (parts.All(XLHelper.IsValidA1Address) || parts.Length == 2 && (parts.All(XLHelper.IsValidColumn) || parts.All(XLHelper.IsValidRow))))
                {
                    return new Range(sheet, sheet.Sheet.Range(address));
                }
                IXLNamedRange named = sheet.Book.Book.NamedRanges.FirstOrDefault(n => string.Equals(n.Name, address, StringComparison.OrdinalIgnoreCase));
                if (named != null)
                {
                    IXLRange r = named.Ranges.First();
                    return new Range(new Worksheet(sheet.Book, r.Worksheet), r);
                }
                throw new COMException("Exception from HRESULT: 0x800A03EC", unchecked((int)0x800A03EC));
            }
        }

        /// <summary>A reference gives its Range; a formula its value; an error a boxed CVErr code, as Excel does.</summary>
        public dynamic Evaluate(object Name)
        {
            string formula = Name.ToString().TrimStart('=');
            try { return Range[formula]; } catch (COMException) { }
            // ISREF is true for what Range resolves; ClosedXML would take any letters and digits for a cell.
            Match isref = Regex.Match(formula, @"^ISREF\((.*)\)$", RegexOptions.IgnoreCase);
            if (isref.Success)
            {
                try { return Range[isref.Groups[1].Value] != null; } catch (COMException) { return false; }
            }
            try
            {
                object value = ActiveSheetImpl.Sheet.Evaluate(formula);
                // An array result is cut down to its first element here, whereas Excel's Evaluate
                // returns the whole array.
                if (value is IEnumerable && !(value is string)) value = ((IEnumerable)value).Cast<object>().FirstOrDefault();
                if (value is int || value is long || value is decimal || value is float) value = Convert.ToDouble(value);
                return value;
            }
            catch (Exception ex)
            {
                string kind = ex.GetType().Name;
                Excel.XlCVError code = kind.StartsWith("DivisionByZero") ? Excel.XlCVError.xlErrDiv0 : kind.StartsWith("NoValue") ? Excel.XlCVError.xlErrNA
                    : kind.StartsWith("NameNotRecognized") ? Excel.XlCVError.xlErrName : kind.StartsWith("Number") ? Excel.XlCVError.xlErrNum
                    : kind.StartsWith("CellReference") ? Excel.XlCVError.xlErrRef : Excel.XlCVError.xlErrValue;
                return (int)code - 2146828288;
            }
        }

        public dynamic Run(object Macro, object Arg1, object Arg2, object Arg3, object Arg4, object Arg5, object Arg6, object Arg7, object Arg8, object Arg9, object Arg10,
            object Arg11, object Arg12, object Arg13, object Arg14, object Arg15, object Arg16, object Arg17, object Arg18, object Arg19, object Arg20,
            object Arg21, object Arg22, object Arg23, object Arg24, object Arg25, object Arg26, object Arg27, object Arg28, object Arg29, object Arg30)
        {
            object[] args = new[] { Arg1, Arg2, Arg3, Arg4, Arg5, Arg6, Arg7, Arg8, Arg9, Arg10, Arg11, Arg12, Arg13, Arg14, Arg15, Arg16, Arg17, Arg18, Arg19, Arg20,
                Arg21, Arg22, Arg23, Arg24, Arg25, Arg26, Arg27, Arg28, Arg29, Arg30 }.Where(a => a != Type.Missing).ToArray();
            string name = Macro.ToString();
            // A book name before '!' is dropped, so the registered macro of that name runs
            // whichever book is named; Excel looks for the macro in the named book.
            name = name.Substring(name.LastIndexOf('!') + 1);
            Func<object[], object> macro;
            if (!Macros.TryGetValue(name, out macro)) throw new COMException("Cannot run the macro '" + Macro + "'.", unchecked((int)0x800A03EC));
            return macro(args);
        }

        /// <summary>
        /// Only a Range works as Reference here, and Scroll is ignored; Excel also accepts a string
        /// reference in R1C1 style and can scroll the target to the window's upper-left corner.
        /// </summary>
        public void Goto(object Reference, object Scroll) { Select(((Range)Reference).Address); }
    }

    public class Workbook : Excel.Workbook, Excel.Sheets
    {
        public readonly XLWorkbook Book;
        public Workbook(XLWorkbook book, string path, string name) { Book = book; Path = path; Name = name; }
        public string Name { get; private set; }
        public string Path { get; private set; }
        public Excel.Sheets Sheets { get { return this; } }
        public IEnumerator GetEnumerator() { return Book.Worksheets.Select(w => new Worksheet(this, w)).ToList().GetEnumerator(); }
        public void SaveAs(string file) { Book.SaveAs(file); }
    }

    public class Worksheet : Excel.Worksheet, Excel.Shapes
    {
        public readonly Workbook Book;
        public readonly IXLWorksheet Sheet;
        public Worksheet(Workbook book, IXLWorksheet sheet) { Book = book; Sheet = sheet; }
        public string Name { get { return Sheet.Name; } }
        public Excel.Range Cells { get { return new Range(this, Sheet.Range(1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber)); } }
        public Excel.Shapes Shapes { get { return this; } }
        public override bool Equals(object obj) { return obj is Worksheet && ((Worksheet)obj).Sheet == Sheet; }
        public override int GetHashCode() { return Sheet.GetHashCode(); }

        /// <summary>
        /// Width, Height, LinkToFile and SaveWithDocument are ignored here, so the picture keeps
        /// its own pixel size; Excel sizes the new picture to the given Width and Height in points.
        /// </summary>
        public Excel.Shape AddPicture(string Filename, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width, float Height)
        {
            var picture = Sheet.AddPicture(Filename);
            picture.MoveTo((int)(Left * 96 / 72), (int)(Top * 96 / 72));
            return new Shape(picture);
        }
    }

    public class Shape : Excel.Shape
    {
        public readonly ClosedXML.Excel.Drawings.IXLPicture Picture;
        public Shape(ClosedXML.Excel.Drawings.IXLPicture picture) { Picture = picture; }
        /// <summary>
        /// ScaleHeight and ScaleWidth ignore RelativeToOriginalSize and Scale and always scale from
        /// the picture's original size; Excel scales from the current size when
        /// RelativeToOriginalSize is msoFalse.
        /// </summary>
        public void ScaleHeight(float Factor, MsoTriState RelativeToOriginalSize, object Scale) { Picture.Height = (int)(Picture.OriginalHeight * Factor); }
        public void ScaleWidth(float Factor, MsoTriState RelativeToOriginalSize, object Scale) { Picture.Width = (int)(Picture.OriginalWidth * Factor); }
        public MsoTriState LockAspectRatio { get; set; }
        public float Width
        {
            get { return Picture.Width * 72f / 96; }
            set
            {
                float ratio = Picture.Height / (float)Picture.Width;
                Picture.Width = (int)(value * 96 / 72);
                if (LockAspectRatio != MsoTriState.msoFalse) Picture.Height = (int)(Picture.Width * ratio);
            }
        }
    }

    public class Range : Excel.Range, Excel.Interior
    {
        public readonly Worksheet Sheet;
        public readonly IXLRange Cells;
        public Range(Worksheet sheet, IXLRange cells) { Sheet = sheet; Cells = cells; }

        private IXLCell First { get { return Cells.FirstCell(); } }
        public dynamic Parent { get { return Sheet; } }
        public Excel.Worksheet Worksheet { get { return Sheet; } }
        public int Count { get { return Cells.RowCount() * Cells.ColumnCount(); } }
        public int Row { get { return Cells.RangeAddress.FirstAddress.RowNumber; } }
        public int Column { get { return Cells.RangeAddress.FirstAddress.ColumnNumber; } }
        /// <summary>
        /// Gives a relative address with the quoted sheet name, such as 'Sheet1'!A1 or
        /// 'Sheet1'!A1:B2; Excel's Address with no arguments gives an absolute address without the
        /// sheet, such as $A$1.
        /// </summary>
        public string Address { get { return "'" + Sheet.Name + "'!" + (Count == 1 ? Cells.RangeAddress.FirstAddress.ToStringRelative() : Cells.RangeAddress.ToStringRelative()); } }
        public double Left { get { return Enumerable.Range(1, Column - 1).Sum(c => Sheet.Sheet.Column(c).Width * 5.25 + 3.75); } }
        public double Top { get { return Enumerable.Range(1, Row - 1).Sum(r => Sheet.Sheet.Row(r).Height); } }

        private static object CellValue(IXLCell cell, bool value2)
        {
            if (cell.IsEmpty()) return null;
            object v = cell.Value;
            if (v is string && ((string)v).Length == 0) return null;
            if (v is DateTime) return value2 ? (object)((DateTime)v).ToOADate() : v;
            if (v is TimeSpan) return ((TimeSpan)v).TotalDays;
            if (v is int || v is long || v is decimal || v is float) return Convert.ToDouble(v);
            return v;
        }

        private object Values(bool value2)
        {
            if (Count == 1) return CellValue(First, value2);
            var array = (object[,])Array.CreateInstance(typeof(object), new[] { Cells.RowCount(), Cells.ColumnCount() }, new[] { 1, 1 });
            foreach (IXLCell c in Cells.Cells()) array[c.Address.RowNumber - Row + 1, c.Address.ColumnNumber - Column + 1] = CellValue(c, value2);
            return array;
        }

        /// <summary>
        /// Every cell gets the same value here, so a two-dimensional array is not spread over the
        /// range cell by cell as Excel spreads it.
        /// </summary>
        private void SetValues(object value)
        {
            foreach (IXLCell c in Cells.Cells())
            {
                if (value == null) c.Clear(XLClearOptions.Contents);
                else if (value is string && ((string)value).StartsWith("=")) c.FormulaA1 = (string)value;
                else if (value is string && c.Style.NumberFormat.Format == "@") c.SetValue((string)value);
                else c.Value = value;
            }
        }

        public dynamic Value { get { return Values(false); } set { SetValues(value); } }
        public dynamic Value2 { get { return Values(true); } set { SetValues(value); } }
        /// <summary>A cell's value as Excel shows it with its number format.</summary>
        public static string Format(IXLCell cell)
        {
            object v = CellValue(cell, true);
            string format = cell.Style.NumberFormat.Format;
            if (v is double && format != "" && format != "General" && format != "@")
            {
                return new ExcelNumberFormat.NumberFormat(format).Format(v, System.Globalization.CultureInfo.InvariantCulture);
            }
            return v is double ? ((double)v).ToString(System.Globalization.CultureInfo.InvariantCulture) : cell.GetFormattedString();
        }
        /// <summary>
        /// The getter reads only the first cell, and a General cell reads back as an empty string
        /// because the setter stores "" for General; Excel gives "General", and null for a range
        /// with mixed formats.
        /// </summary>
        public dynamic NumberFormat
        {
            get { return First.Style.NumberFormat.Format; }
            set { Cells.Style.NumberFormat.Format = value == "General" ? "" : (string)value; }
        }
        public Excel.Interior Interior { get { return this; } }
        object Excel.Interior.Color
        {
            get { XLColor c = First.Style.Fill.PatternType == XLFillPatternValues.None ? XLColor.White : First.Style.Fill.BackgroundColor; return c.ColorType == XLColorType.Color ? (double)(c.Color.R | c.Color.G << 8 | c.Color.B << 16) : 16777215.0; }
            set { int bgr = Convert.ToInt32(value); Cells.Style.Fill.BackgroundColor = XLColor.FromArgb(bgr & 0xff, (bgr >> 8) & 0xff, (bgr >> 16) & 0xff); }
        }
        /// <summary>
        /// A filled cell reads back as 0, and any value other than -4142 is ignored when set; Excel
        /// reads and writes a real palette index here.
        /// </summary>
        object Excel.Interior.ColorIndex
        {
            get { return First.Style.Fill.PatternType == XLFillPatternValues.None ? -4142 : 0; }
            set { if (Convert.ToInt32(value) == -4142) Cells.Style.Fill.PatternType = XLFillPatternValues.None; }
        }

        public object ClearContents()
        {
            if (First.IsMerged() && First.MergedRange().RangeAddress.ToString() != Cells.RangeAddress.ToString()) throw new COMException("Cannot change part of a merged cell.", unchecked((int)0x800A03EC));
            Cells.Clear(XLClearOptions.Contents);
            return true;
        }

        public Excel.Range MergeArea { get { return First.IsMerged() ? new Range(Sheet, First.MergedRange()) : new Range(Sheet, First.AsRange()); } }

        public Excel.Range get_Offset(object RowOffset, object ColumnOffset)
        {
            int r = Row + Convert.ToInt32(RowOffset), c = Column + Convert.ToInt32(ColumnOffset);
            int lastRow = r + Cells.RowCount() - 1, lastColumn = c + Cells.ColumnCount() - 1;
            if (r < 1 || c < 1 || lastRow > XLHelper.MaxRowNumber || lastColumn > XLHelper.MaxColumnNumber) throw new COMException("Exception from HRESULT: 0x800A03EC", unchecked((int)0x800A03EC));
            return new Range(Sheet, Sheet.Sheet.Range(r, c, lastRow, lastColumn));
        }



        /// <summary>Whole-value search in row order from the cell after After, wrapping round, as Excel's Find does.</summary>
        public Excel.Range Find(object What, object After, object LookIn, object LookAt, object SearchOrder, Excel.XlSearchDirection SearchDirection, object MatchCase, object MatchByte, object SearchFormat)
        {
            string what = What.ToString();
            // LookIn, SearchOrder, SearchDirection, MatchCase and MatchByte are ignored, so
            // matching is always case-insensitive and runs forward by rows, whereas Excel honours
            // them; a LookAt that is missing or is not an XlLookAt counts as whole, where Excel
            // reuses the setting of the last search.
            bool whole = !(LookAt is Excel.XlLookAt) || (Excel.XlLookAt)LookAt == Excel.XlLookAt.xlWhole;
            var found = Cells.CellsUsed().Where(c =>
            {
                object v = CellValue(c, false);
                string text = v == null ? "" : (v is double ? Format(c) : v.ToString());
                return whole ? string.Equals(text, what, StringComparison.OrdinalIgnoreCase) : text.IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0;
            }).OrderBy(c => c.Address.RowNumber).ThenBy(c => c.Address.ColumnNumber).ToList();
            if (found.Count == 0) return null;
            Range after = After as Range ?? new Range(Sheet, First.AsRange());
            IXLCell next = found.FirstOrDefault(c => c.Address.RowNumber > after.Row || (c.Address.RowNumber == after.Row && c.Address.ColumnNumber > after.Column)) ?? found[0];
            return new Range(Sheet, next.AsRange());
        }
    }
}
