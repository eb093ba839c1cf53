using System;
using System.Data;
using System.IO;
using SPSGWrap;
using Xunit;

namespace SurveyToGo.Tests {
	public class WorkbookTests {
		private static DataTable MakeTable() {
			DataTable rc = new DataTable("Export");
			rc.Columns.Add("Name", typeof(string));
			rc.Columns.Add("Age", typeof(int));
			rc.Rows.Add("Dana", 31);
			rc.Rows.Add("Omer", 47);
			return rc;
		}

		[Theory]
		[InlineData(".xlsx")]
		[InlineData(".xls")]
		public void WriteFromTableThenReadGivesSameRowsAndColumns(string inExtension) {
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + inExtension);
			try {
				Assert.True(WorkbookWrap.WriteFromTable(path, MakeTable(), false, false, false));
				// The writer puts no header row, so the book is read without headers.
				DataTable read = WorkbookWrap.ReadAsDataSet(path, false, true, false, false).Tables[0];
				Assert.Equal(2, read.Columns.Count);
				Assert.Equal(2, read.Rows.Count);
				Assert.Equal("Dana", read.Rows[0][0]);
				Assert.Equal(31.0, read.Rows[0][1]);
				Assert.Equal("Omer", read.Rows[1][0]);
				Assert.Equal(47.0, read.Rows[1][1]);
			} finally {
				File.Delete(path);
			}
		}

		[Fact]
		public void MakeTypedDataSetMatchesCleanedHeaders() {
			DataSet ds = new DataSet();
			DataTable sheet = ds.Tables.Add("Sheet1");
			sheet.Columns.Add(" Unit Price ($) ", typeof(double));
			sheet.Rows.Add(12.5);
			DataTable typed = new DataTable();
			typed.Columns.Add("Unit_Price_", typeof(decimal));
			string error;
			int badRow;
			Assert.True(WorkbookWrap.MakeTypedDataSet(ds, typed, true, out error, out badRow));
			Assert.Null(error);
			Assert.Equal(12.5m, typed.Rows[0][0]);
		}

		[Fact]
		public void MakeTypedDataSetReportsEveryMissingColumn() {
			DataSet ds = new DataSet();
			ds.Tables.Add("Sheet1").Columns.Add("Name", typeof(string));
			DataTable typed = new DataTable();
			typed.Columns.Add("Age", typeof(int));
			typed.Columns.Add("City", typeof(string));
			string error;
			int badRow;
			Assert.False(WorkbookWrap.MakeTypedDataSet(ds, typed, true, out error, out badRow));
			Assert.Contains("[Age]", error);
			Assert.Contains("[City]", error);
		}
	}
}
