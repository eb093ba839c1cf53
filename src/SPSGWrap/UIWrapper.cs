using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SpreadsheetGear;

namespace SPSGWrap
{
	public class UIWrapper : UserControl
	{
		private SpreadsheetGear.Windows.Forms.WorkbookView mView;
		private System.ComponentModel.IContainer components;

		public UIWrapper()
		{
			InitializeComponent();

			// The workbook view is only created at run time, not in the designer
			if (!this.DesignMode)
			{
				this.mView = new SpreadsheetGear.Windows.Forms.WorkbookView();
				this.Controls.Add(this.mView);
				this.mView.Location = new System.Drawing.Point(0, 0);
				this.mView.Dock = System.Windows.Forms.DockStyle.Fill;
			}
		}

		#region Public Methods

		/// <summary>
		/// Clears everything and creates a new, empty workbook
		/// </summary>
		public void ClearAll()
		{
			IWorkbook wb = Factory.GetWorkbook();
			mView.ActiveWorkbook = wb;
		}


		/// <summary>
		/// Save the current SpreadsheetGear workbook
		/// </summary>
		/// <param name="inFilePath">Path to the destination file</param>
		public void Save(string inFilePath)
		{
			IWorkbook wb = mView.ActiveWorkbook;

			// Get the lock on the workbook - just in case
			mView.GetLock();
			try
			{
				// This has been put here on order to be able to save .xls as .xlsx
				if (String.Compare(Path.GetExtension(inFilePath), ".xlsx", true) == 0)
					wb.SaveAs(inFilePath, FileFormat.OpenXMLWorkbook);
				else
					wb.SaveAs(inFilePath, FileFormat.Excel8);
			}
			finally
			{
				// Release the lock
				mView.ReleaseLock();
			}
		}

		/// <summary>
		/// Load any "official" excel format - doesn't load the old format CSV files
		/// </summary>
		/// <param name="inFilePath"></param>
		public void LoadFile(string inFilePath)
		{
			// Load the file from the disk
			IWorkbook wb = Factory.GetWorkbook(inFilePath);

			// Copy the loaded workbook to the display view
			mView.ActiveWorkbook = wb;
		}

		/// <summary>
		/// This method freezes given amount of columns and rows
		/// </summary>
		/// <param name="inCol">Number of columnts to freeze</param>
		/// <param name="inRow">Number of rows to freeze</param>
		public void Freeze(int inCol, int inRow)
		{
			// Get lock to be threadsafe
			mView.GetLock();

			// Freeze each sheet
			foreach (IWorksheet ws in mView.ActiveWorkbook.Worksheets)
			{
				ws.WindowInfo.ScrollColumn = 0;
				ws.WindowInfo.SplitColumns = inCol;
				ws.WindowInfo.ScrollRow = 0;
				ws.WindowInfo.SplitRows = inRow;
				ws.WindowInfo.FreezePanes = true;
			}

			mView.ReleaseLock();
		}

		/// <summary>
		/// Hides row and column headings on every worksheet
		/// </summary>
		public void HideHeadings()
		{
			mView.GetLock();

			foreach (IWorksheet ws in mView.ActiveWorkbook.Worksheets)
			{
				ws.WindowInfo.DisplayHeadings = false;
			}

			mView.ReleaseLock();
		}

		/// <summary>
		/// This method protects the spreadsheet from edit and table modifications (deleting, adding columns, ...)
		/// </summary>
		public void Protect()
		{
			mView.CellBeginEdit += new SpreadsheetGear.Windows.Forms.CellBeginEditEventHandler(mView_CellBeginEdit);
			mView.KeyDown += new KeyEventHandler(mView_KeyDown);
		}

		/// <summary>
		/// Handles KeyDown event - stops delete key processing
		/// </summary>
		void mView_KeyDown(object sender, KeyEventArgs e)
		{
			e.Handled = e.KeyCode == System.Windows.Forms.Keys.Delete;
		}

		/// <summary>
		/// Handles the CellBeginEdit event - disables the edit
		/// </summary>
		void mView_CellBeginEdit(object sender, SpreadsheetGear.Windows.Forms.CellBeginEditEventArgs e)
		{
			e.Cancel = true;
		}

		/// <summary>
		/// Makes whole row bold. Doesn't affect any other part of the sheet. Number of columns is determined automatically.
		/// </summary>
		/// <param name="inSheet">Zero based index of the worksheet</param>
		/// <param name="inRow">Zero based index of the row in the worksheet</param>
		public void MakeRowBold(int inSheet, int inRow)
		{
			mView.GetLock();
			IWorksheet ws = mView.ActiveWorkbook.Worksheets[inSheet];
			ws.Range[inRow, 0, inRow, GetMaxUsableColumnCount(ws.UsedRange.ColumnCount)].Font.Bold = true;
			mView.ReleaseLock();
		}

		/// <summary>
		/// Colors a row of a worksheet. Doesn't affect any other part of the sheet.
		/// </summary>
		/// <param name="inSheet">Zero based index of the worksheet</param>
		/// <param name="inRow">Zero based index of the row in the worksheet</param>
		public void MakeRowColored(int inSheet, int inRow, Color inColor)
		{
			mView.GetLock();
			IWorksheet ws = mView.ActiveWorkbook.Worksheets[inSheet];
			IRange range = ws.Range[inRow, 0, inRow, GetMaxUsableColumnCount(ws.UsedRange.ColumnCount)];
			range.Interior.Color = inColor;
			range.Borders.LineStyle = SpreadsheetGear.LineStyle.Continuous;
			range.Borders.Color = Color.Black;
			mView.ReleaseLock();
		}

		/// <summary>
		/// Turns on WrapText and then calls the AutoFit for the given row
		/// </summary>
		/// <param name="inSheet">Zero based index of the worksheet</param>
		/// <param name="inRow">Zero based index of the row in the worksheet</param>
		public void AutoFit(int inSheet, int inRow)
		{
			mView.GetLock();
			IWorksheet ws = mView.ActiveWorkbook.Worksheets[inSheet];
			IRange range = ws.Range[inRow, 0, inRow, GetMaxUsableColumnCount(ws.UsedRange.ColumnCount)];
			range.WrapText = true;
			range.Rows.AutoFit();
			mView.ReleaseLock();
		}

		/// <summary>
		/// Sets row height in points for an entire range
		/// </summary>
		/// <param name="inSheet">Zero based index of the worksheet</param>
		/// <param name="inRow">Zero based index of the row in the worksheet</param>
		/// <param name="inHeight">Height of the row in points</param>
		public void SetRowHeight(int inSheet, int inRow, double inHeight)
		{
			mView.GetLock();
			IWorksheet ws = mView.ActiveWorkbook.Worksheets[inSheet];
			ws.Range[inRow, 0, inRow, GetMaxUsableColumnCount(ws.UsedRange.ColumnCount)].RowHeight = inHeight;
			mView.ReleaseLock();
		}

		/// <summary>
		/// Gets the last used column index that SpreadsheetGear can handle
		/// </summary>
		private int GetMaxUsableColumnCount(int count)
		{
			int retVal = count - 1;

			if (retVal >= MaxColumn)
			{
				retVal = MaxColumn - 1;
			}

			return retVal;
		}

		// Defines max column that SpreadsheetGear can handle
		private int MaxColumn
		{
			get { return 16384; }
		}

		/// <summary>
		/// Gets row height in points for an entire range
		/// </summary>
		/// <param name="inSheet">Zero based index of the worksheet</param>
		/// <param name="inRow">Zero based index of the row in the worksheet</param>
		public double GetRowHeight(int inSheet, int inRow)
		{
			mView.GetLock();
			IWorksheet ws = mView.ActiveWorkbook.Worksheets[inSheet];
			double height = ws.Range[inRow, 0, inRow, GetMaxUsableColumnCount(ws.UsedRange.ColumnCount)].RowHeight;
			mView.ReleaseLock();
			return height;
		}

		/// <summary>
		/// Turns WrapText on/off for the given row
		/// </summary>
		/// <param name="inSheet">Zero based index of the worksheet</param>
		/// <param name="inRow">Zero based index of the row in the worksheet</param>
		/// <param name="inWrap">True for wrapping, false for nowrap</param>
		public void WrapText(int inSheet, int inRow, bool inWrap)
		{
			mView.GetLock();
			IWorksheet ws = mView.ActiveWorkbook.Worksheets[inSheet];
			ws.Range[inRow, 0, inRow, GetMaxUsableColumnCount(ws.UsedRange.ColumnCount)].WrapText = inWrap;
			mView.ReleaseLock();
		}


		/// <summary>
		/// Load the .NET DataSet into a SpreadsheetGear.IWorkbook - the table names are transfered to the worksheet names.
		/// </summary>
		/// <param name="inDataSet">DataSet to be written to the IWorkbook</param>
		/// <param name="inAllText">Flag that determines whether the cells should be text or number - aviable only when all the types in the entire DataTable are text</param>
		public void LoadDataSet(DataSet inDataSet, bool inAllText)
		{
			// Create the workbook
			IWorkbook wb = SpreadsheetGear.Factory.GetWorkbook();
			wb.ReadOnlyRecommended = true;
			try
			{
				// Add a sheet for each table in the dataset
				foreach (DataTable dt in inDataSet.Tables)
				{
					IWorksheet ws = wb.Worksheets.Add();

					// Set the sheet name to the table name
					ws.Name = dt.TableName;

					ws.Range.CopyFromDataTable(dt, (inAllText) ? SpreadsheetGear.Data.SetDataFlags.AllText : SpreadsheetGear.Data.SetDataFlags.None);
				}

				// And finally - remove the first sheet
				wb.Sheets[0].Delete();

				// If there is only one table, don't display taskbars
				if (inDataSet.Tables.Count == 1)
				{
					wb.WindowInfo.DisplayWorkbookTabs = false;
				}
			}
			catch
			{
				throw;
			}

			// The workbook has to be loaded to the graphical component
			mView.ActiveWorkbook = wb;
		}

		#endregion Public Methods

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// UIWrapper
			//             
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "UIWrapper";
			this.Size = new System.Drawing.Size(379, 316);
			this.ResumeLayout(false);
		}
	}
}
