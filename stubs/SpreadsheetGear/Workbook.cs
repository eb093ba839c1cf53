// Stand-in for SpreadsheetGear (Factory, IWorkbook, IWorksheet and the enums): only the members that
// SPSGWrap calls. A workbook is held in memory as sheets of cells and is read from and written to
// .xlsx (OpenXMLWorkbook) and .xls (Excel8) files through NPOI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using SpreadsheetGear.Data;

namespace SpreadsheetGear.Data {
	[Flags]
	public enum SetDataFlags { None = 0, AllText = 1, NoColumnHeaders = 2 }

	[Flags]
	public enum GetDataFlags { None = 0, AllText = 1, NoColumnHeaders = 2 }
}

namespace SpreadsheetGear.Drawing {
	public struct Color {
		public byte A, R, G, B;

		public static implicit operator Color(System.Drawing.Color inColor) {
			return new Color { A = inColor.A, R = inColor.R, G = inColor.G, B = inColor.B };
		}
	}
}

namespace SpreadsheetGear {
	public enum FileFormat { Excel8, OpenXMLWorkbook }
	public enum NumberFormatType { None, General, Number, Text, Date, Time, DateTime }
	public enum VAlign { Top = 0, Center = 1, Bottom = 2, Justify = 3, Distributed = 4 }
	public enum LineStyle { None, Continuous, Dash, Dot }

	public static class Factory {
		public static IWorkbook GetWorkbook() {
			Workbook rc = new Workbook(null);
			rc.Worksheets.Add();
			return rc;
		}

		public static IWorkbook GetWorkbook(string inPath) {
			Workbook rc = new Workbook(inPath);
			using (FileStream fs = File.OpenRead(inPath)) {
				rc.Read(fs);
			}
			return rc;
		}
	}

	public interface ISheet {
		void Delete();
	}

	public interface IWorkbookWindowInfo {
		bool DisplayWorkbookTabs { get; set; }
	}

	public interface IWorksheetWindowInfo {
		int ScrollColumn { get; set; }
		int ScrollRow { get; set; }
		int SplitColumns { get; set; }
		int SplitRows { get; set; }
		bool FreezePanes { get; set; }
		bool DisplayHeadings { get; set; }
	}

	public interface IWorkbook {
		IWorksheets Worksheets { get; }
		ISheets Sheets { get; }
		IWorkbookWindowInfo WindowInfo { get; }
		bool ReadOnlyRecommended { get; set; }
		DataSet GetDataSet(GetDataFlags inFlags);
		void Save();
		void SaveAs(string inPath, FileFormat inFormat);
		void SaveToStream(Stream ioStream, FileFormat inFormat);
		byte[] SaveToMemory(FileFormat inFormat);
		void Close();
	}

	public interface IWorksheets : IEnumerable {
		IWorksheet this[int inIdx] { get; }
		IWorksheet this[string inName] { get; }
		IWorksheet Add();
	}

	public interface ISheets {
		ISheet this[int inIdx] { get; }
	}

	public interface IWorksheet : ISheet {
		string Name { get; set; }
		int Index { get; }
		IRange Range { get; }
		IRange Cells { get; }
		IRange UsedRange { get; }
		double StandardWidth { get; set; }
		bool ProtectContents { get; set; }
		IWorksheetWindowInfo WindowInfo { get; }
	}

	internal class WindowInfo : IWorkbookWindowInfo, IWorksheetWindowInfo {
		public bool DisplayWorkbookTabs { get; set; } = true;
		public int ScrollColumn { get; set; }
		public int ScrollRow { get; set; }
		public int SplitColumns { get; set; }
		public int SplitRows { get; set; }
		public bool FreezePanes { get; set; }
		public bool DisplayHeadings { get; set; } = true;
	}

	internal class Workbook : IWorkbook, IWorksheets, ISheets {
		internal readonly List<Worksheet> mSheets = new List<Worksheet>();
		private readonly WindowInfo mWindowInfo = new WindowInfo();
		private string mPath;

		internal Workbook(string inPath) {
			mPath = inPath;
		}

		#region IWorkbook
		public IWorksheets Worksheets { get { return this; } }
		public ISheets Sheets { get { return this; } }
		public IWorkbookWindowInfo WindowInfo { get { return mWindowInfo; } }
		public bool ReadOnlyRecommended { get; set; }

		public DataSet GetDataSet(GetDataFlags inFlags) {
			DataSet rc = new DataSet();
			foreach (Worksheet sheet in mSheets) {
				DataTable dt = sheet.UsedRange.GetDataTable(inFlags);
				dt.TableName = sheet.Name;
				rc.Tables.Add(dt);
			}
			return rc;
		}

		public void Save() {
			SaveAs(mPath, string.Compare(Path.GetExtension(mPath), ".xlsx", true) == 0 ? FileFormat.OpenXMLWorkbook : FileFormat.Excel8);
		}

		public void SaveAs(string inPath, FileFormat inFormat) {
			File.WriteAllBytes(inPath, SaveToMemory(inFormat));
			mPath = inPath;
		}

		public void SaveToStream(Stream ioStream, FileFormat inFormat) {
			byte[] data = SaveToMemory(inFormat);
			ioStream.Write(data, 0, data.Length);
		}

		public byte[] SaveToMemory(FileFormat inFormat) {
			NPOI.SS.UserModel.IWorkbook book = inFormat == FileFormat.OpenXMLWorkbook ? (NPOI.SS.UserModel.IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
			Dictionary<string, ICellStyle> styles = new Dictionary<string, ICellStyle>();
			foreach (Worksheet sheet in mSheets) {
				sheet.Write(book, styles);
			}
			using (MemoryStream ms = new MemoryStream()) {
				book.Write(ms);
				return ms.ToArray();
			}
		}

		public void Close() {
		}
		#endregion

		#region IWorksheets, ISheets
		public IWorksheet this[int inIdx] { get { return mSheets[inIdx]; } }
		public IWorksheet this[string inName] { get { return mSheets.FirstOrDefault(s => string.Compare(s.Name, inName, true) == 0); } }
		ISheet ISheets.this[int inIdx] { get { return mSheets[inIdx]; } }

		public IWorksheet Add() {
			int n = mSheets.Count + 1;
			while (this["Sheet" + n] != null) {
				n++;
			}
			Worksheet rc = new Worksheet(this, "Sheet" + n);
			mSheets.Add(rc);
			return rc;
		}

		public IEnumerator GetEnumerator() {
			return mSheets.ToList().GetEnumerator();
		}
		#endregion

		internal void Read(Stream inStream) {
			NPOI.SS.UserModel.IWorkbook book = WorkbookFactory.Create(inStream);
			for (int i = 0; i < book.NumberOfSheets; i++) {
				Worksheet sheet = new Worksheet(this, book.GetSheetName(i));
				sheet.Read(book.GetSheetAt(i));
				mSheets.Add(sheet);
			}
		}
	}

	internal class Worksheet : IWorksheet {
		internal readonly Workbook mBook;
		internal readonly Dictionary<long, Cell> mCells = new Dictionary<long, Cell>();
		internal readonly Dictionary<int, double> mColumnWidths = new Dictionary<int, double>();
		internal readonly Dictionary<int, double> mRowHeights = new Dictionary<int, double>();
		internal readonly HashSet<int> mHiddenColumns = new HashSet<int>();
		private readonly WindowInfo mWindowInfo = new WindowInfo();

		internal Worksheet(Workbook inBook, string inName) {
			mBook = inBook;
			Name = inName;
		}

		internal static long Key(int inRow, int inCol) {
			return ((long)inRow << 16) | (uint)inCol;
		}

		internal Cell GetCell(int inRow, int inCol, bool inCreate) {
			Cell rc;
			if (!mCells.TryGetValue(Key(inRow, inCol), out rc) && inCreate) {
				rc = new Cell { Row = inRow, Col = inCol };
				mCells[Key(inRow, inCol)] = rc;
			}
			return rc;
		}

		#region IWorksheet
		public string Name { get; set; }
		public int Index { get { return mBook.mSheets.IndexOf(this); } }
		public IRange Range { get { return new CellRange(this, 0, 0, CellRange.MaxRow, CellRange.MaxCol); } }
		public IRange Cells { get { return Range; } }
		public double StandardWidth { get; set; } = 8.43;
		public bool ProtectContents { get; set; }
		public IWorksheetWindowInfo WindowInfo { get { return mWindowInfo; } }

		public IRange UsedRange {
			get {
				List<Cell> used = mCells.Values.Where(c => c.Value != null).ToList();
				if (used.Count == 0) {
					return new CellRange(this, 0, 0, 0, 0);
				}
				return new CellRange(this, used.Min(c => c.Row), used.Min(c => c.Col), used.Max(c => c.Row), used.Max(c => c.Col));
			}
		}

		public void Delete() {
			mBook.mSheets.Remove(this);
		}
		#endregion

		#region NPOI
		internal void Write(NPOI.SS.UserModel.IWorkbook inBook, Dictionary<string, ICellStyle> ioStyles) {
			NPOI.SS.UserModel.ISheet sheet = inBook.CreateSheet(Name);
			foreach (Cell cell in mCells.Values.OrderBy(c => c.Row).ThenBy(c => c.Col)) {
				IRow row = sheet.GetRow(cell.Row) ?? sheet.CreateRow(cell.Row);
				ICell npoiCell = row.CreateCell(cell.Col);
				if (cell.Value is string) {
					npoiCell.SetCellValue((string)cell.Value);
				} else if (cell.Value is bool) {
					npoiCell.SetCellValue((bool)cell.Value);
				} else if (cell.Value != null) {
					npoiCell.SetCellValue(Convert.ToDouble(cell.Value));
				}
				npoiCell.CellStyle = cell.GetStyle(inBook, ioStyles);
			}
			foreach (KeyValuePair<int, double> width in mColumnWidths) {
				sheet.SetColumnWidth(width.Key, (int)(width.Value * 256));
			}
			foreach (KeyValuePair<int, double> height in mRowHeights) {
				(sheet.GetRow(height.Key) ?? sheet.CreateRow(height.Key)).HeightInPoints = (float)height.Value;
			}
			foreach (int col in mHiddenColumns) {
				sheet.SetColumnHidden(col, true);
			}
			if (mWindowInfo.FreezePanes) {
				sheet.CreateFreezePane(mWindowInfo.SplitColumns, mWindowInfo.SplitRows);
			}
			sheet.DisplayRowColHeadings = mWindowInfo.DisplayHeadings;
			if (ProtectContents) {
				sheet.ProtectSheet("");
			}
		}

		internal void Read(NPOI.SS.UserModel.ISheet inSheet) {
			for (int r = inSheet.FirstRowNum; r <= inSheet.LastRowNum; r++) {
				IRow row = inSheet.GetRow(r);
				if (row == null) {
					continue;
				}
				foreach (ICell npoiCell in row.Cells) {
					CellType type = npoiCell.CellType == CellType.Formula ? npoiCell.CachedFormulaResultType : npoiCell.CellType;
					object value = type == CellType.Numeric ? npoiCell.NumericCellValue : type == CellType.String ? npoiCell.StringCellValue : type == CellType.Boolean ? (object)npoiCell.BooleanCellValue : null;
					string format = npoiCell.CellStyle == null ? null : npoiCell.CellStyle.GetDataFormatString();
					if (value == null && format == null) {
						continue;
					}
					Cell cell = GetCell(r, npoiCell.ColumnIndex, true);
					cell.Value = value;
					cell.NumberFormat = format == "General" ? null : format;
					if (npoiCell.CellStyle != null) {
						cell.WrapText = npoiCell.CellStyle.WrapText;
						cell.Locked = npoiCell.CellStyle.IsLocked;
					}
				}
			}
		}
		#endregion
	}
}
