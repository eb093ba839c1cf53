using System;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Lorbenix.GenericLib
{
	/// <summary>
	/// Breaks a comma-delimited string into a table.
	/// Optionally can take the first line as labels (column headers)
	/// </summary>
	public class CSVToDataSet
	{
		private static	StreamReader stream;
		private static	string val;

		public static DataSet Convert(string inFileName, bool inFirstLabels)
		{
			if (!File.Exists(inFileName))
				return null;

			StreamReader stream = new StreamReader(inFileName, Encoding.UTF8);
			try
			{

			DataSet ds = new DataSet("File");
			DataTable dt = ds.Tables.Add("Data");

			// Pattern to split CSV lines. This splits on each comma, but not if it is inside quotes.
			Regex rx = new Regex(",(?=([^\"]*\"[^\"]*\")*(?![^\"]*\"))");

			string val = NextLine(stream);
			bool first = true;
			while (val != null)
			{
				if (val == "")
				{
					val = NextLine(stream);
					continue;
				}

				int start = 0;
				int col = 0;

				DataRow newRow = dt.NewRow();

				foreach(Match m in rx.Matches(val))
				{
					string item = val.Substring(start, m.Index - start);
					item = item.Trim('"');
					item = item.Trim();

					if (first)
					{
						if (inFirstLabels)
							dt.Columns.Add(item);
						else
							dt.Columns.Add("Field_"+col);
					}

					if (!first || !inFirstLabels)
						newRow[col]=item; 

					start = m.Index + 1;
					col++;
				}

				// process the last value
				{
					string item = val.Substring(start, val.Length - start);
					item = item.Trim('"'); // get rid of the quotes

					if ( first )
						if ( inFirstLabels )
							dt.Columns.Add(item);
						else
							dt.Columns.Add("Field_"+col);

					if (!first || !inFirstLabels)
					{
						newRow[col]=item; 
						dt.Rows.Add(newRow);
					}

					val = NextLine(stream);
					first = false;
				}
			}

			return ds;
			}
			finally
			{
				stream.Close();
			}
		}

		private static	string NextLine(StreamReader stream)
		{
			return stream.ReadLine();
			
		}
	}
}
