/*
 * Converts a DataTable to and from JSON-like text by string splitting alone, using an array of
 * objects whose values are all quoted strings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

namespace SurveyToGo.Logic
{
	public static class JsonUtils
	{
		[Obsolete("Did not work well")]
		public static DataTable DeSerializeTableLEGACY(string inJson, Dictionary<string, Type> inColumnTypes)
		{
			DataTable lRetVal = null;
			// Keys and values must hold no brackets, braces or commas, since these drive the
			// splits; empty input or "[]" leaves no rows and returns null.
			string[] lRows = inJson.Replace("[", "").Replace("]", "").Split(new string[] { "},{" }, StringSplitOptions.RemoveEmptyEntries);
			if (lRows.Length > 0)
			{
				lRetVal = new DataTable();
				List<string> lAllColumns = new List<string>();
				// Columns come only from the first row's keys; indexOf - 1 drops the key's closing
				// quote, and Replace removes the opening one.
				foreach (var item in lRows[0].Replace("{", "").Replace("}", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					var indexOf = item.IndexOf(":");
					if (indexOf < 1)
						continue;
					var key = item.Substring(0, indexOf - 1);
					var value = item.Substring(indexOf + 1);
					if (!lAllColumns.Contains(key))
						lAllColumns.Add(key.Replace("\"", ""));
				}
				foreach (var item in lAllColumns)
				{
					if (inColumnTypes.ContainsKey(item))
						lRetVal.Columns.Add(item, inColumnTypes[item]);
					else
						lRetVal.Columns.Add(item);
				}

				foreach (var row in lRows)
				{
					var rowParts = row.Replace("{", "").Replace("}", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					var newRow = lRetVal.NewRow();
					foreach (var part in rowParts)
					{
						try
						{
							var indexOf = part.IndexOf(":");
							var key = part.Substring(0, indexOf - 1).Replace("\"", "");
							var value = part.Substring(indexOf + 1).Replace("\"", "");
							// Values are set as strings; a part that throws, such as a key with no
							// column or a value the column type rejects, is skipped and its cell
							// is left unset.
							newRow[key] = value;
						}
						catch
						{
						}
					}
					lRetVal.Rows.Add(newRow);
				}
				lRetVal.AcceptChanges();
			}
			return lRetVal;
		}

		[Obsolete("Did not work well")]
		public static string SerializeTableLEGACY(DataTable inTable)
		{
			StringBuilder builder = new StringBuilder();
			// An empty table gives an empty string, not "[]".
			if (inTable.Rows.Count > 0)
			{
				builder.Append("[");
				for (int i = 0; i < inTable.Rows.Count; i++)
				{
					builder.Append("{");
					for (int j = 0; j < inTable.Columns.Count; j++)
					{
						if (j < inTable.Columns.Count - 1)
						{
							// Cell text is quoted without escaping; for example, columns a,b with
							// one row 1,2 give [{"a":"1","b":"2"}].
							builder.Append("\"" + inTable.Columns[j].ColumnName.ToString() + "\":" + "\"" + inTable.Rows[i][j].ToString() + "\"" + ",");
						}
						else if (j == inTable.Columns.Count - 1)
						{
							builder.Append("\"" + inTable.Columns[j].ColumnName.ToString() + "\":" + "\"" + inTable.Rows[i][j].ToString() + "\"");
						}
					}
					if (i == inTable.Rows.Count - 1)
					{
						builder.Append("}");
					}
					else
					{
						builder.Append("},");
					}
				}
				builder.Append("]");
			}
			return builder.ToString();
		}
	}
}
