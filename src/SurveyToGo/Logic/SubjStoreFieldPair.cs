/*
 * Pairs a stored field name with a display column name and moves the pair to and from a two-column
 * string DataTable. CreateTable builds that table, AddToTable appends one row per pair, and the
 * DataRow constructor reads a row back. Equality and the hash code use only StoreFieldName, so two
 * pairs with the same store field but different display names count as equal.
 */
using System;
using System.Data;

namespace SurveyToGo.Logic
{
	public class SubjStoreFieldPair
	{
		/// <summary>
		/// The column's name becomes the store field, and its caption becomes the display name.
		/// </summary>
		public SubjStoreFieldPair(DataColumn inCol)
			: this(inCol.ColumnName, inCol.Caption)
		{
		}
		
		public const string kTableName = "SubjStoreFieldPairs";
		
		public string StoreFieldName = string.Empty;
		public string DisplayColumnName = string.Empty;
		
		public SubjStoreFieldPair(string inStoreFieldName, string inDisplayColumnName)
		{
			StoreFieldName = inStoreFieldName;
			DisplayColumnName = inDisplayColumnName;
		}

		public SubjStoreFieldPair(DataRow inDataRow)
		{
			InitFromDataRow(inDataRow);
		}

		public override bool Equals(object obj)
		{
			return (((SubjStoreFieldPair)obj).StoreFieldName == this.StoreFieldName);
		}

		public override string ToString()
		{
			return this.StoreFieldName;
		}

		public override int GetHashCode()
		{
			return this.StoreFieldName.GetHashCode();
		}

		/// <summary>
		/// A column is read only if the row's table has it, so a missing column leaves that field
		/// at its empty-string default.
		/// </summary>
		protected void InitFromDataRow(DataRow inDataRow)
		{
			if (inDataRow.Table.Columns.Contains("StoreFieldName"))
				StoreFieldName = (string)inDataRow["StoreFieldName"];
			if (inDataRow.Table.Columns.Contains("DisplayColumnName"))
				DisplayColumnName = (string)inDataRow["DisplayColumnName"];
		}

		public void AddToTable(DataTable inTbl)
		{
			DataRow dr = inTbl.NewRow();
			dr["StoreFieldName"] = StoreFieldName;
			dr["DisplayColumnName"] = DisplayColumnName;
			inTbl.Rows.Add(dr);
		}

		public static DataTable CreateTable()
		{
			return CreateTable(kTableName);
		}
		
		/// <summary>
		/// Both columns reject DBNull and default to an empty string, so a row added without
		/// setting them still holds "" rather than null.
		/// </summary>
		protected static DataTable CreateTable(string inTableName)
		{
			DataTable tbl = new DataTable(inTableName);

			{
				DataColumn dc = new DataColumn("StoreFieldName", typeof(System.String));
				dc.AllowDBNull = false;
				dc.Caption = "StoreFieldName";
				dc.DefaultValue = string.Empty;
				tbl.Columns.Add(dc);
			}
			{
				DataColumn dc = new DataColumn("DisplayColumnName", typeof(System.String));
				dc.AllowDBNull = false;
				dc.Caption = "DisplayColumnName";
				dc.DefaultValue = string.Empty;
				tbl.Columns.Add(dc);
			}
			return tbl;
		}
	}
}
