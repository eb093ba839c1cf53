// Stand-in for SpreadsheetGear's IRange (cells, values, formats, DataTable copy in and out): only the
// members that SPSGWrap calls. Font and fill colours and borders are kept on the cells but not
// written to the files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using NPOI.SS.UserModel;
using SpreadsheetGear.Data;

namespace SpreadsheetGear {
	public interface IFont {
		bool Bold { get; set; }
		bool Italic { get; set; }
		Drawing.Color Color { get; set; }
	}

	public interface IInterior {
		Drawing.Color Color { get; set; }
	}

	public interface IBorders {
		LineStyle LineStyle { get; set; }
		Drawing.Color Color { get; set; }
	}

	public interface IRange : IEnumerable {
		IRange this[int inRow, int inCol] { get; }
		IRange this[int inRow1, int inCol1, int inRow2, int inCol2] { get; }
		IRange this[string inAddress] { get; }
		IRange Range { get; }
		IRange Columns { get; }
		IRange Rows { get; }
		IRange EntireColumn { get; }
		int Row { get; }
		int Column { get; }
		int RowCount { get; }
		int ColumnCount { get; }
		string Address { get; }
		object Value { get; set; }
		string NumberFormat { get; set; }
		NumberFormatType NumberFormatType { get; }
		bool Hidden { get; set; }
		bool Locked { get; set; }
		bool WrapText { get; set; }
		VAlign VerticalAlignment { get; set; }
		double ColumnWidth { get; set; }
		double RowHeight { get; set; }
		IFont Font { get; }
		IInterior Interior { get; }
		IBorders Borders { get; }
		void Delete();
		void AutoFit();
		void CopyFromDataTable(DataTable inTable, SetDataFlags inFlags);
		DataTable GetDataTable(GetDataFlags inFlags);
	}

	internal class Cell {
		public int Row, Col;
		public object Value;
		public string NumberFormat;
		public bool Bold, Italic, WrapText, Locked = true;
		public VAlign VerticalAlignment = VAlign.Bottom;
		public Drawing.Color FontColor, FillColor, BorderColor;
		public LineStyle BorderStyle;

		internal static NumberFormatType FormatType(string inFormat) {
			if (string.IsNullOrEmpty(inFormat) || inFormat == "General") {
				return NumberFormatType.General;
			}
			if (inFormat == "@") {
				return NumberFormatType.Text;
			}
			string f = System.Text.RegularExpressions.Regex.Replace(inFormat.ToLowerInvariant(), "\"[^\"]*\"|\\[[^\\]]*\\]", "");
			bool hasDate = f.IndexOfAny(new[] { 'd', 'y' }) >= 0;
			bool hasTime = f.IndexOfAny(new[] { 'h', 's' }) >= 0;
			return hasDate ? (hasTime ? NumberFormatType.DateTime : NumberFormatType.Date) : (hasTime ? NumberFormatType.Time : NumberFormatType.Number);
		}

		internal bool IsDate {
			get { return Value is double && (FormatType(NumberFormat) == NumberFormatType.Date || FormatType(NumberFormat) == NumberFormatType.DateTime); }
		}

		internal string Text {
			get { return IsDate ? DateTime.FromOADate((double)Value).ToString() : Convert.ToString(Value); }
		}

		internal void SetValue(object inValue, bool inAsText) {
			if (inValue == null || inValue == DBNull.Value) {
				Value = null;
			} else if (inAsText) {
				Value = Convert.ToString(inValue);
				NumberFormat = "@";
			} else if (inValue is DateTime) {
				Value = ((DateTime)inValue).ToOADate();
				if (!IsDate) {
					NumberFormat = "m/d/yyyy h:mm";
				}
			} else if (inValue is bool || inValue is string) {
				Value = inValue;
			} else if (Type.GetTypeCode(inValue.GetType()) >= TypeCode.SByte && Type.GetTypeCode(inValue.GetType()) <= TypeCode.Decimal) {
				Value = Convert.ToDouble(inValue);
			} else {
				Value = inValue.ToString();
			}
		}

		internal ICellStyle GetStyle(NPOI.SS.UserModel.IWorkbook inBook, Dictionary<string, ICellStyle> ioStyles) {
			string key = string.Join("|", NumberFormat, Bold, Italic, WrapText, Locked, VerticalAlignment);
			ICellStyle rc;
			if (!ioStyles.TryGetValue(key, out rc)) {
				rc = inBook.CreateCellStyle();
				if (NumberFormat != null) {
					rc.DataFormat = inBook.CreateDataFormat().GetFormat(NumberFormat);
				}
				rc.WrapText = WrapText;
				rc.IsLocked = Locked;
				rc.VerticalAlignment = (VerticalAlignment)(int)VerticalAlignment;
				if (Bold || Italic) {
					NPOI.SS.UserModel.IFont font = inBook.CreateFont();
					font.IsBold = Bold;
					font.IsItalic = Italic;
					rc.SetFont(font);
				}
				ioStyles[key] = rc;
			}
			return rc;
		}
	}

	internal class CellRange : IRange, IFont, IInterior, IBorders {
		internal const int MaxRow = 1048575, MaxCol = 16383;
		private enum eEnumBy { Cells, Columns, Rows }

		private readonly Worksheet mSheet;
		private readonly int mRow1, mCol1, mRow2, mCol2;
		private readonly eEnumBy mEnumBy;

		internal CellRange(Worksheet inSheet, int inRow1, int inCol1, int inRow2, int inCol2) : this(inSheet, inRow1, inCol1, inRow2, inCol2, eEnumBy.Cells) {
		}

		private CellRange(Worksheet inSheet, int inRow1, int inCol1, int inRow2, int inCol2, eEnumBy inEnumBy) {
			mSheet = inSheet;
			mRow1 = inRow1;
			mCol1 = inCol1;
			mRow2 = inRow2;
			mCol2 = inCol2;
			mEnumBy = inEnumBy;
		}

		#region Cells
		private Cell First(bool inCreate) {
			return mSheet.GetCell(mRow1, mCol1, inCreate);
		}

		/// <summary>
		/// The cells of the range: all of them, made where missing, for a range of up to 65536
		/// cells; only the cells that exist for a larger one.
		/// </summary>
		private IEnumerable<Cell> CellsOf() {
			if ((long)RowCount * ColumnCount <= 65536) {
				for (int r = mRow1; r <= mRow2; r++) {
					for (int c = mCol1; c <= mCol2; c++) {
						yield return mSheet.GetCell(r, c, true);
					}
				}
			} else {
				foreach (Cell cell in mSheet.mCells.Values.Where(c => c.Row >= mRow1 && c.Row <= mRow2 && c.Col >= mCol1 && c.Col <= mCol2).ToList()) {
					yield return cell;
				}
			}
		}

		private static string ColumnName(int inCol) {
			string rc = string.Empty;
			for (int c = inCol + 1; c > 0; c = (c - 1) / 26) {
				rc = (char)('A' + (c - 1) % 26) + rc;
			}
			return rc;
		}

		private static void ParseCell(string inText, out int outRow, out int outCol) {
			outRow = 0;
			outCol = 0;
			foreach (char ch in inText.ToUpperInvariant().Replace("$", "")) {
				if (char.IsLetter(ch)) {
					outCol = outCol * 26 + (ch - 'A' + 1);
				} else {
					outRow = outRow * 10 + (ch - '0');
				}
			}
			outRow--;
			outCol--;
		}
		#endregion

		#region IRange
		public IRange this[int inRow, int inCol] {
			get { return this[inRow, inCol, inRow, inCol]; }
		}

		public IRange this[int inRow1, int inCol1, int inRow2, int inCol2] {
			get { return new CellRange(mSheet, mRow1 + inRow1, mCol1 + inCol1, mRow1 + inRow2, mCol1 + inCol2); }
		}

		public IRange this[string inAddress] {
			get {
				string[] parts = inAddress.Split(':');
				int r1, c1, r2, c2;
				ParseCell(parts[0], out r1, out c1);
				ParseCell(parts[parts.Length - 1], out r2, out c2);
				return this[r1, c1, r2, c2];
			}
		}

		public IRange Range { get { return this; } }
		public IRange Columns { get { return new CellRange(mSheet, mRow1, mCol1, mRow2, mCol2, eEnumBy.Columns); } }
		public IRange Rows { get { return new CellRange(mSheet, mRow1, mCol1, mRow2, mCol2, eEnumBy.Rows); } }
		public IRange EntireColumn { get { return new CellRange(mSheet, 0, mCol1, MaxRow, mCol2); } }
		public int Row { get { return mRow1; } }
		public int Column { get { return mCol1; } }
		public int RowCount { get { return mRow2 - mRow1 + 1; } }
		public int ColumnCount { get { return mCol2 - mCol1 + 1; } }

		public string Address {
			get {
				string rc = "$" + ColumnName(mCol1) + "$" + (mRow1 + 1);
				return RowCount * ColumnCount == 1 ? rc : rc + ":$" + ColumnName(mCol2) + "$" + (mRow2 + 1);
			}
		}

		public object Value {
			get { Cell cell = First(false); return cell == null ? null : cell.Value; }
			set { First(true).SetValue(value, false); }
		}

		public string NumberFormat {
			get { Cell cell = First(false); return cell == null || cell.NumberFormat == null ? "General" : cell.NumberFormat; }
			set { foreach (Cell cell in CellsOf()) cell.NumberFormat = value; }
		}

		public NumberFormatType NumberFormatType {
			get { return Cell.FormatType(NumberFormat); }
		}

		public bool Hidden {
			get { return mSheet.mHiddenColumns.Contains(mCol1); }
			set {
				for (int c = mCol1; c <= mCol2; c++) {
					if (value) mSheet.mHiddenColumns.Add(c); else mSheet.mHiddenColumns.Remove(c);
				}
			}
		}

		public bool Locked {
			get { Cell cell = First(false); return cell == null || cell.Locked; }
			set { foreach (Cell cell in CellsOf()) cell.Locked = value; }
		}

		public bool WrapText {
			get { Cell cell = First(false); return cell != null && cell.WrapText; }
			set { foreach (Cell cell in CellsOf()) cell.WrapText = value; }
		}

		public VAlign VerticalAlignment {
			get { Cell cell = First(false); return cell == null ? VAlign.Bottom : cell.VerticalAlignment; }
			set { foreach (Cell cell in CellsOf()) cell.VerticalAlignment = value; }
		}

		public double ColumnWidth {
			get { double rc; return mSheet.mColumnWidths.TryGetValue(mCol1, out rc) ? rc : mSheet.StandardWidth; }
			set { for (int c = mCol1; c <= mCol2; c++) mSheet.mColumnWidths[c] = value; }
		}

		public double RowHeight {
			get { double rc; return mSheet.mRowHeights.TryGetValue(mRow1, out rc) ? rc : 15; }
			set { for (int r = mRow1; r <= mRow2; r++) mSheet.mRowHeights[r] = value; }
		}

		public IFont Font { get { return this; } }
		public IInterior Interior { get { return this; } }
		public IBorders Borders { get { return this; } }

		public void Delete() {
			// Deleting whole columns moves the columns to their right to the left.
			bool wholeColumns = mRow1 == 0 && mRow2 == MaxRow;
			foreach (Cell cell in mSheet.mCells.Values.Where(c => c.Row >= mRow1 && c.Row <= mRow2 && c.Col >= mCol1).ToList()) {
				mSheet.mCells.Remove(Worksheet.Key(cell.Row, cell.Col));
				if (cell.Col > mCol2) {
					cell.Col -= wholeColumns ? ColumnCount : 0;
					mSheet.mCells[Worksheet.Key(cell.Row, cell.Col)] = cell;
				}
			}
		}

		public void AutoFit() {
			for (int r = mRow1; r <= mRow2; r++) {
				mSheet.mRowHeights.Remove(r);
			}
		}

		public void CopyFromDataTable(DataTable inTable, SetDataFlags inFlags) {
			bool asText = (inFlags & SetDataFlags.AllText) != 0;
			int row = mRow1;
			if ((inFlags & SetDataFlags.NoColumnHeaders) == 0) {
				for (int c = 0; c < inTable.Columns.Count; c++) {
					mSheet.GetCell(row, mCol1 + c, true).SetValue(inTable.Columns[c].ColumnName, false);
				}
				row++;
			}
			foreach (DataRow dataRow in inTable.Rows) {
				for (int c = 0; c < inTable.Columns.Count; c++) {
					mSheet.GetCell(row, mCol1 + c, true).SetValue(dataRow[c], asText);
				}
				row++;
			}
		}

		public DataTable GetDataTable(GetDataFlags inFlags) {
			bool asText = (inFlags & GetDataFlags.AllText) != 0;
			bool headers = (inFlags & GetDataFlags.NoColumnHeaders) == 0;
			IRange used = mSheet.UsedRange;
			int lastRow = Math.Min(mRow2, used.Row + used.RowCount - 1), lastCol = Math.Min(mCol2, used.Column + used.ColumnCount - 1);
			int firstRow = headers ? mRow1 + 1 : mRow1;
			DataTable rc = new DataTable();
			for (int c = mCol1; c <= lastCol; c++) {
				List<Cell> cells = Enumerable.Range(firstRow, Math.Max(0, lastRow - firstRow + 1)).Select(r => mSheet.GetCell(r, c, false)).Where(cell => cell != null && cell.Value != null).ToList();
				Type type = typeof(string);
				if (!asText && cells.Count > 0) {
					type = cells.All(cell => cell.IsDate) ? typeof(DateTime) : cells.All(cell => cell.Value is double) ? typeof(double) : cells.All(cell => cell.Value is bool) ? typeof(bool) : typeof(string);
				}
				Cell header = headers ? mSheet.GetCell(mRow1, c, false) : null;
				string name = header == null || header.Value == null ? string.Empty : header.Text;
				if (name.Length == 0 || rc.Columns.Contains(name)) {
					name = "Column" + (c - mCol1 + 1);
				}
				rc.Columns.Add(name, type);
			}
			for (int r = firstRow; r <= lastRow; r++) {
				DataRow dataRow = rc.NewRow();
				for (int c = mCol1; c <= lastCol; c++) {
					Cell cell = mSheet.GetCell(r, c, false);
					if (cell != null && cell.Value != null) {
						Type type = rc.Columns[c - mCol1].DataType;
						dataRow[c - mCol1] = type == typeof(string) ? cell.Text : type == typeof(DateTime) ? DateTime.FromOADate((double)cell.Value) : cell.Value;
					}
				}
				rc.Rows.Add(dataRow);
			}
			return rc;
		}

		public IEnumerator GetEnumerator() {
			switch (mEnumBy) {
				case eEnumBy.Columns:
					return Enumerable.Range(mCol1, ColumnCount).Select(c => (IRange)new CellRange(mSheet, mRow1, c, mRow2, c)).GetEnumerator();
				case eEnumBy.Rows:
					return Enumerable.Range(mRow1, RowCount).Select(r => (IRange)new CellRange(mSheet, r, mCol1, r, mCol2)).GetEnumerator();
				default:
					return Enumerable.Range(mRow1, RowCount).SelectMany(r => Enumerable.Range(mCol1, ColumnCount).Select(c => (IRange)new CellRange(mSheet, r, c, r, c))).GetEnumerator();
			}
		}
		#endregion

		#region IFont, IInterior, IBorders
		bool IFont.Bold {
			get { Cell cell = First(false); return cell != null && cell.Bold; }
			set { foreach (Cell cell in CellsOf()) cell.Bold = value; }
		}

		bool IFont.Italic {
			get { Cell cell = First(false); return cell != null && cell.Italic; }
			set { foreach (Cell cell in CellsOf()) cell.Italic = value; }
		}

		Drawing.Color IFont.Color {
			get { Cell cell = First(false); return cell == null ? default(Drawing.Color) : cell.FontColor; }
			set { foreach (Cell cell in CellsOf()) cell.FontColor = value; }
		}

		Drawing.Color IInterior.Color {
			get { Cell cell = First(false); return cell == null ? default(Drawing.Color) : cell.FillColor; }
			set { foreach (Cell cell in CellsOf()) cell.FillColor = value; }
		}

		LineStyle IBorders.LineStyle {
			get { Cell cell = First(false); return cell == null ? LineStyle.None : cell.BorderStyle; }
			set { foreach (Cell cell in CellsOf()) cell.BorderStyle = value; }
		}

		Drawing.Color IBorders.Color {
			get { Cell cell = First(false); return cell == null ? default(Drawing.Color) : cell.BorderColor; }
			set { foreach (Cell cell in CellsOf()) cell.BorderColor = value; }
		}
		#endregion
	}
}
