/*
 * Moves data between spreadsheet workbooks and ADO.NET DataSets and DataTables using
 * SpreadsheetGear. Reading opens a workbook, can reformat date columns, converts it with
 * GetDataSet and drops all-empty rows. ReadAsTypedDataTable then passes the first table to
 * MakeTypedDataSet, which matches columns by name, caption or a normalized header and imports the
 * rows one by one into a typed table the caller supplies. The writers build a new workbook, copy
 * tables in without header rows, can apply date formats, and save to a path, a stream or a byte
 * array in .xlsx or .xls format. ExcelBook keeps one workbook open for callers that edit sheets,
 * cells and formatting over several calls before saving.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SpreadsheetGear;
using SpreadsheetGear.Data;
using System.Data;
using System.IO;
using System.Globalization;
using System.Threading;

namespace SPSGWrap {
	/// <summary>
	/// Static helpers only; each call opens or creates its own workbook, so no state carries over
	/// between calls.
	/// </summary>
	public class WorkbookWrap {

		/// <summary>
		/// Reads typed values, takes the first row as headers, removes all-empty rows and leaves
		/// date formats as stored.
		/// </summary>
		public static DataSet ReadAsDataSet(String inPath) {
			return ReadAsDataSet(inPath, false, false, false, false);
		}

		/// <summary>
		/// Same defaults as the overload above, with the option to read every cell as text.
		/// </summary>
		public static DataSet ReadAsDataSet(String inPath, bool inAllText) {
			return ReadAsDataSet(inPath, inAllText, false, false, false);
		}

		/// <summary>
		/// inNoClearNulls keeps all-empty rows, and inFixDates reformats date columns before
		/// conversion. Exceptions from opening the file are not caught here.
		/// </summary>
		public static DataSet ReadAsDataSet(string inPath, bool inAllText, bool inNoColumnHeaders, bool inNoClearNulls, bool inFixDates) {
			DataSet rc;
			IWorkbook book = Factory.GetWorkbook(inPath);

			if (inFixDates) {
				// fix dates
				foreach (IWorksheet iWorksheet in book.Worksheets) {
					// Index of the first data row: row 0 is a header row unless inNoColumnHeaders
					// is set.
					int offset = inNoColumnHeaders ? 0 : 1;
					// Only sheets with a data row below the header are touched; for example, a
					// sheet with only a header row has RowCount 1, which is not greater than
					// offset 1.
					if (iWorksheet.UsedRange.RowCount > offset) {
						foreach (IRange col in iWorksheet.UsedRange.Columns) {
							// A failure on one column is swallowed, so the remaining columns are
							// still processed.
							try {
								// The column's type is judged from its first data cell alone, and
								// the new format is then applied to the whole column before
								// GetDataSet reads it.
								IRange cell = col.Rows[offset, 0];
								if (cell.NumberFormatType == NumberFormatType.Date || cell.NumberFormatType == NumberFormatType.DateTime) {
									// A fixed pattern that does not depend on the current culture.
									col.NumberFormat = @"yyyy-MM-dd HH:mm:ss";
								}
							} catch {
							}
						}
					}
				}
			}
			// A flag is ORed in only when it is requested; for example, inAllText true and
			// inNoColumnHeaders false gives AllText alone, and both false gives None.
			rc = book.GetDataSet((inAllText | inNoColumnHeaders) ? ((inAllText ? GetDataFlags.AllText : GetDataFlags.None) | (inNoColumnHeaders ? GetDataFlags.NoColumnHeaders : GetDataFlags.None)) : GetDataFlags.None);
			// A null result from GetDataSet is returned to the caller unchanged.
			if (rc != null && !inNoClearNulls) {
				ClearNulls(rc);
			}

			return rc;
		}

		/// <summary>
		/// Removes, in place, every row whose values are all null or DBNull; empty strings count as
		/// content, so a row of "" values stays.
		/// </summary>
		public static void ClearNulls(DataSet ds) {
			foreach (DataTable dt in ds.Tables) {
				// Walks backwards so that RemoveAt(i) only shifts rows that have already been
				// checked.
				for (int i = dt.Rows.Count - 1; i >= 0; i--) {
					bool allEmpty = true;
					object itm = System.DBNull.Value;
					object[] arr = dt.Rows[i].ItemArray;
					// Stops at the first non-empty value. A row with no columns keeps allEmpty
					// true and is removed.
					for (int j = 0; allEmpty && j < arr.Length; j++) {
						allEmpty = arr[j] == null || arr[j] == itm;
					}
					if (allEmpty) {
						dt.Rows.RemoveAt(i);
					}
				}
			}
		}

		/// <summary>
		/// Returns false on any failure, including an exception thrown while reading the file. On
		/// success outError ends up null, because MakeTypedDataSet resets it.
		/// </summary>
		public static bool ReadAsTypedDataTable(DataTable ioDataTable, String inPath, bool inAllText, bool inNoColumnHeaders, bool inNoClearNulls, bool inWithDBNull, out String outError) {
			bool rc;

			outError = String.Empty;
			int outRowIdx = -1;
			try {
				// Dates are never fixed on this path. outError and outRowIdx are out arguments, so
				// the values MakeTypedDataSet wrote before an exception can still be read in the
				// catch block.
				rc = MakeTypedDataSet(ReadAsDataSet(inPath, inAllText, inNoColumnHeaders, inNoClearNulls, false), ioDataTable, inWithDBNull, out outError, out outRowIdx);
			} catch (Exception ex) {
				// outRowIdx counts the rows already imported, so it is the zero-based index of the
				// failing data row; adding 2 gives the sheet row number below a header. For
				// example, a failure on the third data row gives 2 and reports "Row: 4". The index
				// stays -1 when the failure comes before matching finishes, and then no row is
				// named.
				outError += (outRowIdx == -1 ? string.Empty : ("Row: " + (outRowIdx + 2))) + " " + ex.ToString();
				rc = false;
			}
			return rc;
		}

		/// <summary>
		/// Copy a data set into a typed data table. The table column names need to match the field
		/// names in the Spreadsheet GEAR data set tables. If not, a best guess is made, though once
		/// the best guess means one column remains unmatched, the next one forces a fail.
		/// </summary>
		/// <param name="ioDs">Data set from Spreadsheet gear.</param>
		/// <param name="ioDataTable">Typed table, whose column names need to match the field names in the data set.</param>
		/// <param name="inWithDBNull">Indicates whether import should put in db.Null or the default data type value.</param>
		/// <param name="outError">Error text</param>
		/// <param name="outBadRowCount">Row number where failure occured.</param>
		/// <returns>True on success, false on failure.</returns>
		public static bool MakeTypedDataSet(DataSet ioDs, DataTable ioDataTable, bool inWithDBNull, out String outError, out int outBadRowCount) {
			// outError is built by appending, so it collects one line for each missing column.
			outError = null;
			outBadRowCount = -1;
			bool rc = false;
			if (ioDs != null && ioDs.Tables.Count > 0) {
				// Only the first table of the data set is used; any further sheets are ignored.
				DataTable sourceTable = ioDs.Tables[0];
				bool success = true;
				// Every wanted column is checked even after a miss, so outError lists every
				// missing column and not just the first.
				for (int wantedIdx = 0; wantedIdx < ioDataTable.Columns.Count; wantedIdx++) {
					string wantedName = ioDataTable.Columns[wantedIdx].ColumnName;
					string wantedCaption = ioDataTable.Columns[wantedIdx].Caption;

					bool hasWantedName = sourceTable.Columns.Contains(wantedName);
					// The caption is tried only when the name is absent.
					bool hasWantedCaption = !hasWantedName && sourceTable.Columns.Contains(wantedCaption);

					if (hasWantedName || hasWantedCaption) {
						if (hasWantedCaption) {
							// Renaming the source column to the wanted name lets the ordinal
							// lookups and ImportRow below find it by ColumnName.
							sourceTable.Columns[wantedCaption].ColumnName = wantedName;
						}
					} else {
						bool done = false;
						try {
							System.Data.DataColumn found = null;
							foreach (System.Data.DataColumn col in sourceTable.Columns) {
								// Each source header is normalized and compared case-sensitively
								// with the wanted name, and the first match wins. For example, a
								// header "First Name!" becomes "First_Name" and matches a column
								// named First_Name.
								if (string.Compare(GuessFieldName(-1, col.ColumnName), wantedName) == 0) {
									found = col;
									break;
								}
							}
							if (found != null) {
								// A rename that clashes with another source column's name throws;
								// the catch below leaves done false, so the column is reported as
								// missing.
								found.ColumnName = wantedName;

								done = true;
							}
						} catch {
						}
						if (!done) {
							outError += string.Format("Column Missing: Column [{0}] does not exist!\r\n", wantedName);
						}
						success &= done;
					}
				}

				if (success) {
					// From here on outBadRowCount counts imported rows; it stays -1 if column
					// matching failed.
					outBadRowCount = 0;
					List<int> numericFields = new List<int>();
					List<int> dateTimeFields = new List<int>();
					List<int> stringFields = new List<int>();
					// Builds lists of source ordinals grouped by target type, with int and decimal
					// both counted as numeric. Columns of other types get no preprocessing.
					foreach (DataColumn foundCol in ioDataTable.Columns) {
						if (foundCol.DataType == typeof(int) || foundCol.DataType == typeof(decimal)) {
							// The sourceTable.Columns indexer returns null when a matched name is
							// absent, so .Ordinal throws. ReadAsTypedDataTable catches that and
							// reports it as the error.
							numericFields.Add(sourceTable.Columns[foundCol.ColumnName].Ordinal);
						} else if (foundCol.DataType == typeof(DateTime)) {
							dateTimeFields.Add(sourceTable.Columns[foundCol.ColumnName].Ordinal);
						} else if (foundCol.DataType == typeof(string)) {
							stringFields.Add(sourceTable.Columns[foundCol.ColumnName].Ordinal);
						}
					}
					CultureInfo originalLocale = ioDataTable.Locale;
					// The same test on the current culture decides, in the finally block, whether
					// to restore the Locale, so the swap and the restore stay paired.
					if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") {
						// So that Excel's decimal to .Net's decimal conversion works as intended
						ioDataTable.Locale = CultureInfo.GetCultureInfo("en-US");
					}

					// Spreadsheet gear has a bug (that we didn't verify that is 100% reproducible), where 
					// old values from the single cell previous to the first column are being carried over
					// into the missing columns (for a row). To counter this, we first check if we're getting
					// empty values for what should be number values, and if we are, force set them to DBNull.
					try {
					// Each source row is cleaned in place and then imported; a row that fails to
					// convert throws out of this loop while outBadRowCount still holds its index.
					foreach (DataRow row in sourceTable.Rows) {
						if (inWithDBNull) {
							foreach (int fieldIdx in numericFields) {
								// If inWithDBNull, then "" should go into DBNull
								if (row[fieldIdx].ToString().Trim() == string.Empty) {
									row[fieldIdx] = System.DBNull.Value;
								}
							}
						} else {
							// On this path numeric blanks are left as they are.
							foreach (int fieldIdx in stringFields) {
								// If not inWithDBNull, then DBNull should go into ""
								if (row[fieldIdx] == System.DBNull.Value) {
									row[fieldIdx] = string.Empty;
								}
							}
						}
						// Do the import now that the bug is counteracted.
						ioDataTable.ImportRow(row);
						// Incremented only after ImportRow succeeds.
						outBadRowCount++;
					}
					} finally {
						// Restores the Locale only under the same test that triggered the swap, so
						// a table whose Locale was never changed is left alone.
						if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") {
							ioDataTable.Locale = originalLocale;
						}
					}

					// Reached only when every column matched and every row was imported.
					rc = true;
				}
			} else {
				// Covers a null data set as well as one with no tables.
				outError = "No Data Found";
			}

			return rc;
		}

		/// <summary>
		/// Create a field name out of a random column header, which ideally also has 
		/// a random index. For example, the column with index 0 may be named 
		/// wfjsdh(&amp;^%)  &amp;*%^%* #$@$@. By using a default field name, calculated 
		/// from the index, and by then processing inWantedName to include only 
		/// valid characters, a decent guess can be made.
		/// </summary>
		/// <param name="inFieldIdx">Field index</param>
		/// <param name="inWantedName">Field name wanted by MakeTypedDataSet</param>
		/// <returns>Field name guess</returns>
		static string GuessFieldName(int inFieldIdx, string inWantedName) {
			// This fallback is returned only if normalizing throws, for example when inWantedName
			// is null. MakeTypedDataSet passes -1, which gives "Field_0".
			string rc = string.Format("Field_{0}", inFieldIdx + 1);
			try {
				// Trims the text, turns spaces into underscores, then removes every character that
				// is not a letter, digit or underscore; for example, " Unit Price ($) " gives
				// "Unit_Price_".
				StringBuilder sbTemp = new StringBuilder(inWantedName.Trim());
				sbTemp.Replace(' ', '_');
				// Iterates backwards so that Remove(i, 1) does not shift characters not yet
				// checked.
				for (int i = sbTemp.Length - 1; i >= 0; i--) {
					if (!Char.IsLetterOrDigit(sbTemp[i]) && sbTemp[i] != '_') {
						sbTemp.Remove(i, 1);
					}
				}
				rc = sbTemp.ToString();
			} catch {
			}
			return rc;
		}

		/// <summary>
		/// Convenience overload that discards the error text.
		/// </summary>
		public static bool WriteFromTable(string inPath, DataTable inTable, bool inAllText = false, bool inFixDates = false, bool inTruncateCells = false) {
			string outError;
			return WriteFromTable(inPath, inTable, inAllText, inFixDates, inTruncateCells, out outError);
		}

		public static bool WriteFromTable(String inPath, DataTable inTable, bool inAllText, bool inFixDates, out String outError) {
			return WriteFromTable(inPath, inTable, inAllText, inFixDates, false, out outError);
		}

		/// <summary>
		/// Returns true with outError empty on success, or false with the exception text in
		/// outError. Truncation changes the caller's table in place.
		/// </summary>
		public static bool WriteFromTable(String inPath, DataTable inTable, bool inAllText, bool inFixDates, bool inTruncateCells, out String outError) {
			bool rc = false;

			outError = string.Empty;
			try {
				if (inTruncateCells) {
					TruncateTable(inTable);
				}
				IWorkbook book = Factory.GetWorkbook();
				// NoColumnHeaders leaves out the column names, so the sheet's columns line up
				// one-to-one with inTable's columns, which FixSheetDates pairs by position.
				book.Worksheets[0].Range.CopyFromDataTable(inTable, SetDataFlags.NoColumnHeaders | (inAllText ? SetDataFlags.AllText : SetDataFlags.None));
				if (inFixDates) {
					FixSheetDates(inTable, book.Worksheets[0]);
				}
				// The extension test ignores case: ".XLSX" saves as Open XML, and any other
				// extension, or none, saves in the Excel8 binary format.
				book.SaveAs(inPath, string.Compare(Path.GetExtension(inPath), ".xlsx", true) == 0 ? FileFormat.OpenXMLWorkbook : FileFormat.Excel8);
				rc = true;
			} catch (Exception ex) {
				outError = ex.ToString();
			}
			return rc;
		}

		private static void FixSheetScores(DataTable inTable, IWorksheet iWorksheet, string inFormat) {
			int colIdx = 0;
			foreach (IRange col in iWorksheet.UsedRange.Columns) {
				if (inTable.Columns[colIdx++].DataType == typeof(double)) {
					try {
						col.NumberFormat = inFormat;
						String dummyFormat = col.NumberFormat;
					} catch {
					}
				}
			}
		}

		/// <summary>
		/// Gives each sheet column whose matching table column is DateTime the current culture's
		/// full date-time pattern, for example "dddd, MMMM d, yyyy h:mm:ss tt" under en-US.
		/// </summary>
		private static void FixSheetDates(DataTable inTable, IWorksheet iWorksheet) {
			int colIdx = 0;
			CultureInfo currCulture = CultureInfo.CurrentCulture;
			foreach (IRange col in iWorksheet.UsedRange.Columns) {
				// colIdx pairs the n-th used column with the n-th table column. The indexer sits
				// outside the try, so a sheet with more used columns than the table throws to the
				// caller's catch.
				if (inTable.Columns[colIdx++].DataType == typeof(DateTime)) {
					try {
						col.NumberFormat = currCulture.DateTimeFormat.FullDateTimePattern;
						String dummyFormat = col.NumberFormat;
					} catch {
					}
				}
			}
		}

		/// <summary>
		/// Cuts, in place, every string value longer than Int16.MaxValue (32767 characters, the
		/// most an Excel cell holds) down to that length. Values that are not strings, including
		/// DBNull, are skipped.
		/// </summary>
		private static void TruncateTable(DataTable inTable) {
			foreach (DataRow drow in inTable.Rows) {
				for (int dc = 0; dc < inTable.Columns.Count; dc++) {
					if (drow[dc] is string) {
						if (((string)drow[dc]).Length > Int16.MaxValue)
							drow[dc] = ((string)drow[dc]).Substring(0, Int16.MaxValue);
					}
				}
			}
		}

		public static bool WriteFromTable(Stream ioStream, DataTable inTable, bool inAllText = false, bool inUseXLSX = false, bool inFixDates = false, bool inTruncateCells = false) {
			string outError;
			return WriteFromTable(ioStream, inTable, inAllText, inUseXLSX, inFixDates, inTruncateCells, out outError);
		}

		/// <summary>
		/// Same steps as the path overload, but inUseXLSX picks the format, and outError is null
		/// rather than empty on success.
		/// </summary>
		public static bool WriteFromTable(Stream ioStream, DataTable inTable, bool inAllText, bool inUseXLSX, bool inFixDates, bool inTruncateCells, out string outError) {
			bool rc = false;

			outError = null;
			try {
				if (inTruncateCells) {
					TruncateTable(inTable);
				}
				IWorkbook book = Factory.GetWorkbook();
				book.Worksheets[0].Range.CopyFromDataTable(inTable, SetDataFlags.NoColumnHeaders | (inAllText ? SetDataFlags.AllText : SetDataFlags.None));
				if (inFixDates) {
					FixSheetDates(inTable, book.Worksheets[0]);
				}
				book.SaveToStream(ioStream, inUseXLSX ? FileFormat.OpenXMLWorkbook : FileFormat.Excel8);
				rc = true;
			} catch (Exception ex) {
				outError = ex.ToString();
			}
			return rc;
		}

		public static bool WriteFromTable(DataTable inTable, bool inUseXLSX, out byte[] outData) {
			return WriteFromTable(inTable, false, inUseXLSX, false, out outData);
		}

		/// <summary>
		/// This path has no truncation option. Any exception is swallowed, leaving outData null and
		/// returning false.
		/// </summary>
		public static bool WriteFromTable(DataTable inTable, bool inAllText, bool inUseXLSX, bool inFixDates, out byte[] outData) {
			bool rc = false;
			outData = null;

			try {
				IWorkbook book = Factory.GetWorkbook();
				book.Worksheets[0].Range.CopyFromDataTable(inTable, SetDataFlags.NoColumnHeaders | (inAllText ? SetDataFlags.AllText : SetDataFlags.None));
				if (inFixDates) {
					FixSheetDates(inTable, book.Worksheets[0]);
				}
				outData = book.SaveToMemory(inUseXLSX ? FileFormat.OpenXMLWorkbook : FileFormat.Excel8);
				rc = true;
			} catch {
			}
			return rc;
		}

		public static bool WriteFromDataSet(String inPath, DataSet inDataSet) {
			return WriteFromDataSet(inPath, inDataSet, false, false);
		}

		/// <summary>
		/// Writes each table to its own sheet named after the table. Exceptions are swallowed, and
		/// only false is returned.
		/// </summary>
		public static bool WriteFromDataSet(String inPath, DataSet inDataSet, bool inAllText, bool inFixDates) {
			bool rc = false;

			try {
				IWorkbook book = Factory.GetWorkbook();
				foreach (DataTable dt in inDataSet.Tables) {
					// Added sheets come after the sheet that a new workbook starts with.
					IWorksheet sheet = book.Worksheets.Add();
					sheet.Name = FixSheetName(dt.TableName);
					sheet.Range.CopyFromDataTable(dt, SetDataFlags.NoColumnHeaders | (inAllText ? SetDataFlags.AllText : SetDataFlags.None));
					if (inFixDates) {
						FixSheetDates(dt, sheet);
					}
				}
				// Deleting the starting sheet after the loop leaves only the added sheets, so the
				// first table's sheet becomes sheet 0.
				book.Sheets[0].Delete();
				book.SaveAs(inPath, string.Compare(Path.GetExtension(inPath), ".xlsx", true) == 0 ? FileFormat.OpenXMLWorkbook : FileFormat.Excel8);
				rc = true;
			} catch {
			}
			return rc;
		}

		/// <summary>
		/// Sheet names cannot contain these characters
		/// </summary>
		private static string FixSheetName(string p) {
			p = p.Replace(':', '_');
			p = p.Replace('\\', '_');
			p = p.Replace('/', '_');
			p = p.Replace('?', '_');
			p = p.Replace('*', '_');
			p = p.Replace('[', '_');
			p = p.Replace(']', '_');
			return p;
		}

		public static bool WriteFromDataSet(Stream ioStream, DataSet inDataSet) {
			return WriteFromDataSet(ioStream, inDataSet, false, false, false);
		}

		/// <summary>
		/// Stream version of the path overload; inUseXLSX sets the format instead of a file
		/// extension.
		/// </summary>
		public static bool WriteFromDataSet(Stream ioStream, DataSet inDataSet, bool inAllText, bool inUseXLSX, bool inFixDates) {
			bool rc = false;

			try {
				IWorkbook book = Factory.GetWorkbook();
				foreach (DataTable dt in inDataSet.Tables) {
					IWorksheet sheet = book.Worksheets.Add();
					sheet.Name = FixSheetName(dt.TableName);
					sheet.Range.CopyFromDataTable(dt, SetDataFlags.NoColumnHeaders | (inAllText ? SetDataFlags.AllText : SetDataFlags.None));
					if (inFixDates) {
						FixSheetDates(dt, sheet);
					}
				}
				book.Sheets[0].Delete();
				book.SaveToStream(ioStream, inUseXLSX ? FileFormat.OpenXMLWorkbook : FileFormat.Excel8);
				rc = true;
			} catch {
			}
			return rc;
		}

		public static bool WriteFromDataSet(DataSet inDataSet, out byte[] outData) {
			return WriteFromDataSet(inDataSet, false, false, false, out outData);
		}

		/// <summary>
		/// Byte-array version; outData stays null on failure.
		/// </summary>
		public static bool WriteFromDataSet(DataSet inDataSet, bool inAllText, bool inUseXLSX, bool inFixDates, out byte[] outData) {
			bool rc = false;
			outData = null;

			try {
				IWorkbook book = Factory.GetWorkbook();
				foreach (DataTable dt in inDataSet.Tables) {
					IWorksheet sheet = book.Worksheets.Add();
					sheet.Name = FixSheetName(dt.TableName);
					sheet.Range.CopyFromDataTable(dt, SetDataFlags.NoColumnHeaders | (inAllText ? SetDataFlags.AllText : SetDataFlags.None));
					if (inFixDates) {
						FixSheetDates(dt, sheet);
					}
				}
				book.Sheets[0].Delete();
				outData = book.SaveToMemory(inUseXLSX ? FileFormat.OpenXMLWorkbook : FileFormat.Excel8);
				rc = true;
			} catch {
			}

			return rc;
		}

		/// <summary>
		/// Keeps one workbook open across calls, so a caller can add sheets, write tables, format
		/// and lock cells, and then save. Sheet, row and column arguments are zero-based indexes
		/// passed straight to SpreadsheetGear.
		/// </summary>
		public class ExcelBook {
			IWorkbook mBook;
			/// <summary>
			/// Set by the path constructor and by Save(string); null for a workbook created empty.
			/// </summary>
			String mFileName;

			public ExcelBook() {
				mBook = SpreadsheetGear.Factory.GetWorkbook();
			}

			public ExcelBook(String inFileName) {
				mFileName = inFileName;
				mBook = SpreadsheetGear.Factory.GetWorkbook(inFileName);
			}

			/// <summary>
			/// Returns the new sheet's index, which the other methods take as inSheet.
			/// </summary>
			public int AddSheet(String inName) {
				IWorksheet newSheet = mBook.Worksheets.Add();
				newSheet.Name = inName;
				return newSheet.Index;
			}

			/// <summary>
			/// Unlike the static writers, this passes no NoColumnHeaders flag, so the table's
			/// column names are written as a header row at (inRow, inColumn) with the data below.
			/// </summary>
			public void WriteTable(int inSheet, int inRow, int inColumn, DataTable inTable, bool inAllText) {
				this.mBook.Worksheets[inSheet].Cells[inRow, inColumn].Range.CopyFromDataTable(inTable, inAllText ? SetDataFlags.AllText : SetDataFlags.None);
			}

			/// <summary>
			/// Returns -1 when no sheet has that name or the lookup throws.
			/// </summary>
			public int GetSheetByName(string inName) {
				int rc = -1;
				try {
					IWorksheet sheet = mBook.Worksheets[inName];
					if (sheet != null) {
						rc = sheet.Index;
					}
				} catch {
				}
				return rc;
			}

			/// <summary>
			/// Returns null when the lookup fails; exceptions are swallowed.
			/// </summary>
			public String GetSheetName(int inIdx) {
				String rc = null;
				try {
					IWorksheet sheet = mBook.Worksheets[inIdx];
					if (sheet != null) {
						rc = sheet.Name;
					}
				} catch {
				}
				return rc;
			}

			/// <summary>
			/// Failures are ignored without notice.
			/// </summary>
			public void SetSheetName(int inIdx, String inName) {
				try {
					IWorksheet sheet = mBook.Worksheets[inIdx];
					if (sheet != null) {
						sheet.Name = inName;
					}
				} catch {
				}
			}

			/// <summary>
			/// The end values point one past the range. For example, "B2:D5" gives row1 1 and
			/// column1 1, then row2 5 from Row 1 + RowCount 4 and column2 4 from Column 1 +
			/// ColumnCount 3.
			/// </summary>
			public void GetRangeInfo(int inIdx, string inRange, out int row1Offset, out int column1Offset, out int row2Offset, out int column2Offset) {
				IRange range = mBook.Worksheets[inIdx].Range[inRange];
				row1Offset = range.Row;
				column1Offset = range.Column;
				row2Offset = range.RowCount + range.Row;
				column2Offset = range.ColumnCount + range.Column;
			}
			/// <summary>
			/// Takes the last row and column included, not one past them, so values from
			/// GetRangeInfo need one subtracted from each end to give back the same address.
			/// </summary>
			public String GetRangeName(int inIdx, int row1Offset, int column1Offset, int row2Offset, int column2Offset) {
				return mBook.Worksheets[inIdx].Range[row1Offset, column1Offset, row2Offset, column2Offset].Address;
			}

			public void SetSheetStandardWidth(int inIdx, double inWidth) {
				try {
					IWorksheet sheet = mBook.Worksheets[inIdx];
					if (sheet != null) {
						sheet.StandardWidth = inWidth;
					}
				} catch {
				}
			}


			/// <summary>
			/// Scrolling is reset to the top-left first, so the split counts rows and columns from
			/// the start of the sheet; for example, (0, 1, 0) freezes only the first row.
			/// </summary>
			public void FreezePanes(int inSheet, int inRow, int inCol) {
				IWorksheet sheet = mBook.Worksheets[inSheet];

				sheet.WindowInfo.ScrollColumn = 0;
				sheet.WindowInfo.SplitColumns = inCol;
				sheet.WindowInfo.ScrollRow = 0;
				sheet.WindowInfo.SplitRows = inRow;
				sheet.WindowInfo.FreezePanes = true;
			}

			public void SetColumnVisible(int inSheet, int inCol, bool inVisible) {
				mBook.Worksheets[inSheet].Range[0, inCol].Columns.Hidden = !inVisible;
			}

			public void SetColumnNumericFormat(int inSheet, int inCol, string inFormat) {
				mBook.Worksheets[inSheet].Range[0, inCol].Columns.NumberFormat = inFormat;
			}

			public void SetColumnNumericFormat(int inSheet, int inRow, int inCol, string inFormat) {
				mBook.Worksheets[inSheet].Range[inRow, inCol].NumberFormat = inFormat;
			}

			public void SetColumnNumericFormat(int inSheet, int inRow1Offset, int inCol1Offset, int inRow2offset, int inCol2Offset, string inFormat) {
				mBook.Worksheets[inSheet].Cells[inRow1Offset, inCol1Offset, inRow2offset, inCol2Offset].NumberFormat = inFormat;
			}

			public void SetColumnWidth(int inSheet, string inRange, double inWidth) {
				mBook.Worksheets[inSheet].Cells[inRange].ColumnWidth = inWidth;
			}

			public void SetColumnWidth(int inSheet, int inRow1Offset, int inCol1Offset, int inRow2offset, int inCol2Offset, double inWidth) {
				mBook.Worksheets[inSheet].Cells[inRow1Offset, inCol1Offset, inRow2offset, inCol2Offset].ColumnWidth = inWidth;
			}

			/// <summary>
			/// Later columns shift left, so every column index greater than inCol drops by one
			/// after the call.
			/// </summary>
			public void DeleteColumn(int inSheet, int inCol) {
				mBook.Worksheets[inSheet].Range[0, inCol].EntireColumn.Delete();
			}

			/// <summary>
			/// Locked flags take effect only while the sheet is protected; see Protect.
			/// </summary>
			public void LockSheet(int inSheet, bool inLock) {
				mBook.Worksheets[inSheet].Range.Locked = inLock;
			}

			public void Lock(int inSheet, int inRow, int inColumn, bool inLock) {
				mBook.Worksheets[inSheet].Cells[inRow, inColumn].Locked = inLock;
			}

			/// <summary>
			/// Reads a range such as "A1:C10" into a new table, with the first row as column names
			/// unless inNoColumnHeaders is set.
			/// </summary>
			public DataTable ReadRangeAsTable(int inSheet, string inRange, bool inAllText, bool inNoColumnHeaders) {
				return mBook.Worksheets[inSheet].Cells[inRange].Range.GetDataTable((inAllText ? GetDataFlags.AllText : GetDataFlags.None) | (inNoColumnHeaders ? GetDataFlags.NoColumnHeaders : GetDataFlags.None));
			}

			public void LocRange(int inSheet, string inRange, bool inLock) {
				mBook.Worksheets[inSheet].Cells[inRange].Locked = inLock;
			}

			public void LocRange(int inSheet, int inRow1Offset, int inCol1Offset, int inRow2offset, int inCol2Offset, bool inLock) {
				mBook.Worksheets[inSheet].Cells[inRow1Offset, inCol1Offset, inRow2offset, inCol2Offset].Locked = inLock;
			}

			public void Protect(int inSheet, bool inProtect) {
				mBook.Worksheets[inSheet].ProtectContents = inProtect;
			}

			public void SetFontBold(int inSheet, string inRange, bool inBold) {
				mBook.Worksheets[inSheet].Cells[inRange].Font.Bold = inBold;
			}

			public void SetFontBold(int inSheet, int inRowIdx, int inColIdx, bool inBold) {
				mBook.Worksheets[inSheet].Cells[inRowIdx, inColIdx].Font.Bold = inBold;
			}

			public void SetFontColor(int inSheet, string inRange, System.Drawing.Color inColor) {
				mBook.Worksheets[inSheet].Cells[inRange].Font.Color = inColor;
			}

			public void SetFontColor(int inSheet, int inRowIdx, int inColIdx, System.Drawing.Color inColor) {
				mBook.Worksheets[inSheet].Cells[inRowIdx, inColIdx].Font.Color = inColor;
			}

			public void SetFontItalic(int inSheet, string inRange, bool inItalic) {
				mBook.Worksheets[inSheet].Cells[inRange].Font.Italic = inItalic;
			}

			public void SetFontItalic(int inSheet, int inRowIdx, int inColIdx, bool inItalic) {
				mBook.Worksheets[inSheet].Cells[inRowIdx, inColIdx].Font.Italic = inItalic;
			}

			public void SetWarpText(int inSheet, string inRange, bool inWrapText) {
				mBook.Worksheets[inSheet].Cells[inRange].WrapText = inWrapText;
			}

			public void SetWarpText(int inSheet, int inRow1Offset, int inCol1Offset, int inRow2offset, int inCol2Offset, bool inWrapText) {
				mBook.Worksheets[inSheet].Cells[inRow1Offset, inCol1Offset, inRow2offset, inCol2Offset].WrapText = inWrapText;
			}

			/// <summary>
			/// The cast maps by number, so each eVAlign value must equal the VAlign member of the
			/// same name.
			/// </summary>
			public void SetVerticalAlign(int inSheet, string inRange, eVAlign inVerticalAlign) {
				mBook.Worksheets[inSheet].Cells[inRange].VerticalAlignment = (VAlign)inVerticalAlign;
			}

			public void SetVerticalAlign(int inSheet, int inRow1Offset, int inCol1Offset, int inRow2offset, int inCol2Offset, eVAlign inVerticalAlign) {
				mBook.Worksheets[inSheet].Cells[inRow1Offset, inCol1Offset, inRow2offset, inCol2Offset].VerticalAlignment = (VAlign)inVerticalAlign;
			}

			/// <summary>
			/// Gets or sets a cell's raw value object; Get below returns its string form.
			/// </summary>
			public object this[int inSheet, int inRow, int inColumn] {
				get {
					return mBook.Worksheets[inSheet].Cells[inRow, inColumn].Value;
				}
				set {
					mBook.Worksheets[inSheet].Cells[inRow, inColumn].Value = value;
				}
			}

			/// <summary>
			/// Returns null for an empty cell rather than an empty string.
			/// </summary>
			public String Get(int inSheet, int inRow, int inColumn) {
				object val = this.mBook.Worksheets[inSheet].Cells[inRow, inColumn].Value;
				return val == null ? null : val.ToString();
			}

			public void Close() {
				mBook.Close();
			}

			/// <summary>
			/// Saves through the workbook itself; FileName is not consulted.
			/// </summary>
			public void Save() {
				this.mBook.Save();
			}

			public string FileName {
				get {
					return mFileName;
				}
			}

			/// <summary>
			/// Records the name so that FileName shows the latest save target; the format comes
			/// from the extension, as in the static writers.
			/// </summary>
			public void Save(String inFileName) {
				mFileName = inFileName;
				this.mBook.SaveAs(inFileName, string.Compare(Path.GetExtension(inFileName), ".xlsx", true) == 0 ? FileFormat.OpenXMLWorkbook : FileFormat.Excel8);
			}

			/// <summary>
			/// inUseXLSX picks Open XML; otherwise the Excel8 binary format is used.
			/// </summary>
			public byte[] SaveToMemory(bool inUseXLSX) {
				return this.mBook.SaveToMemory(inUseXLSX ? FileFormat.OpenXMLWorkbook : FileFormat.Excel8);
			}
			public void SaveToStream(Stream ioStream, bool inUseXLSX) {
				this.mBook.SaveToStream(ioStream, inUseXLSX ? FileFormat.OpenXMLWorkbook : FileFormat.Excel8);
			}
		}
	}

	/// <summary>
	/// Vertical alignment choices for ExcelBook.SetVerticalAlign, which converts them by numeric
	/// cast.
	/// </summary>
	public enum eVAlign {
		Top = 0,
		Center = 1,
		Bottom = 2,
		Justify = 3,
		Distributed = 4,
	}
}
