/*
 * Holds one export column choice: a question ID, a topic ID and an answer ID (topic and answer
 * start at -1), plus a single-variable flag. Choices round-trip through a DataTable. CreateTable
 * builds the QID/TID/AID/ASV schema, AddToTable appends a row, and the DataRow constructor reads
 * back whichever of those columns the row's table has. GetEffectiveAdvancedExportColumns picks
 * between an explicit column list and plain columns built from default question IDs. Equals and
 * GetHashCode cover all four fields, so equal choices compare and hash alike.
 */
using System.Collections.Generic;
using System.Data;					//DataRow

namespace SurveyToGo.Logic
{
	public class AdvancedExportColumn
	{
		public const string kTableName = "AdvancedExportColumns";
		
		protected int mQuesID;
		protected int mTopicID = -1;
		protected int mAnswerID = -1;
		protected bool mAsSingleVariable;

		/// <summary>
		/// Explicit columns are used only when there is at least one and inAllowSeprateOS is true.
		/// Otherwise each default ID becomes a plain column. For example, two explicit columns with
		/// the flag false and defaults {5, 7} give columns for questions 5 and 7, with topic and
		/// answer -1. The result is null when neither list has entries.
		/// </summary>
		public static AdvancedExportColumn[] GetEffectiveAdvancedExportColumns(bool inAllowSeprateOS, AdvancedExportColumn[] inCols, int[] inDefaultCols)
		{
			if (inCols != null && inCols.Length > 0 && inAllowSeprateOS)
			{
				return inCols;
			}
			if (inDefaultCols != null && inDefaultCols.Length > 0)
			{
				List<AdvancedExportColumn> newCols = new List<AdvancedExportColumn>(inDefaultCols.Length);
				foreach (int id in inDefaultCols)
				{
					newCols.Add(new AdvancedExportColumn(id));
				}
				return newCols.ToArray();
			}
			return null;
		}

		public AdvancedExportColumn()
		{
		}

		public AdvancedExportColumn(int inQuesID)
		{
			mQuesID = inQuesID;
		}

		public AdvancedExportColumn(DataRow inDataRow)
		{
			InitFromDataRow(inDataRow);
		}

		//Properties:

		public int QuesID { get { return mQuesID; } set { mQuesID = value; } }
		public int TopicID { get { return mTopicID; } set { mTopicID = value; } }
		public int AnswerID { get { return mAnswerID; } set { mAnswerID = value; } }
		public bool AsSingleVariable { get { return mAsSingleVariable; } set { mAsSingleVariable = value; } }
		
		//Protected Methods:
		
		protected void InitFromDataRow(DataRow inDataRow)
		{
			// A column missing from the row leaves the field at its initial value. Unboxing a
			// DBNull or differently typed value throws InvalidCastException.
			if (inDataRow.Table.Columns.Contains("QID"))
			{
				QuesID = (int)inDataRow["QID"];
			}
			if (inDataRow.Table.Columns.Contains("TID"))
			{
				mTopicID = (int)inDataRow["TID"];
			}
			if (inDataRow.Table.Columns.Contains("AID"))
			{
				mAnswerID = (int)inDataRow["AID"];
			}
			if (inDataRow.Table.Columns.Contains("ASV"))
			{
				mAsSingleVariable = (bool)inDataRow["ASV"];
			}
		}

		public void AddToTable(DataTable inTbl)
		{
			// The table needs QID, TID, AID and ASV columns, as CreateTable makes; a missing
			// column makes the row indexer throw.
			DataRow newRow = inTbl.NewRow();
			newRow["QID"] = mQuesID;
			newRow["TID"] = mTopicID;
			newRow["AID"] = mAnswerID;
			newRow["ASV"] = mAsSingleVariable;
			inTbl.Rows.Add(newRow);
		}

		public static DataTable CreateTable()
		{
			return CreateTable(kTableName);
		}

		/// <summary>
		/// Every column rejects nulls and defaults to -1 or false, matching the initial topic and
		/// answer values.
		/// </summary>
		protected static DataTable CreateTable(string inTableName)
		{
			DataTable myDataTable = new DataTable(inTableName);
			DataColumn myDataColumn;

			myDataColumn = new DataColumn("QID", typeof(System.Int32));
			myDataColumn.AllowDBNull = false;
			myDataColumn.Caption = "QID";
			myDataColumn.DefaultValue = -1;
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("TID", typeof(System.Int32));
			myDataColumn.AllowDBNull = false;
			myDataColumn.Caption = "TID";
			myDataColumn.DefaultValue = -1;
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("AID", typeof(System.Int32));
			myDataColumn.AllowDBNull = false;
			myDataColumn.Caption = "AID";
			myDataColumn.DefaultValue = -1;
			myDataTable.Columns.Add(myDataColumn);

			myDataColumn = new DataColumn("ASV", typeof(System.Boolean));
			myDataColumn.AllowDBNull = false;
			myDataColumn.Caption = "ASV";
			myDataColumn.DefaultValue = false;
			myDataTable.Columns.Add(myDataColumn);

			return myDataTable;
		}

		public override int GetHashCode()
		{
			// Multiply-and-add combine, so swapping two field values usually changes the hash,
			// e.g. (1,2) versus (2,1).
			int hashCode = 17;
			hashCode = (hashCode * 23) + mQuesID.GetHashCode();
			hashCode = (hashCode * 23) + mTopicID.GetHashCode();
			hashCode = (hashCode * 23) + mAnswerID.GetHashCode();
			hashCode = (hashCode * 23) + mAsSingleVariable.GetHashCode();
		    return hashCode;
		}

		public override bool Equals(object obj)
		{
            AdvancedExportColumn other = obj as AdvancedExportColumn;
            return (other != null) && 
                (mQuesID == other.mQuesID) && 
                (mTopicID == other.mTopicID) && 
                (mAnswerID == other.mAnswerID) && 
                (mAsSingleVariable == other.mAsSingleVariable);
		}

		public override string ToString()
		{
			// IDs of -10 or below print as "Extra Column". Any set topic, answer or flag adds
			// "Other Spec", e.g. QuesID 12 with TopicID 3 gives "Question ID 12 Other Spec".
			if (mQuesID > -10)
			{
				if (mTopicID == -1 && mAnswerID == -1 && !mAsSingleVariable)
				{
					return "Question ID " + mQuesID.ToString();
				}
				else
				{
					return "Question ID " + mQuesID.ToString() + " Other Spec";
				}
			}
			else
			{
				return "Extra Column";
			}
		}
	}
}
