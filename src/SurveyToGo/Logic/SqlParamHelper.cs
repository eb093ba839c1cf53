/*
 * Copies a SurveyObject's column values, in column order, into a SQL parameter collection,
 * skipping the first parameter by default and writing DBNull wherever a column value is null.
 */
using System;
using System.Data.SqlClient;

namespace SurveyToGo.Logic
{
	public class SqlParamHelper
	{
		private SqlParamHelper()
		{
		}
		public static void SetSqlParameters(SqlParameterCollection sqlParams, SurveyObject sourceObject, bool inSkipFirstParam = true)
		{
			int paramOffset = inSkipFirstParam ? 1 : 0;

			// Copies only as many values as both sides allow: with 5 parameters, an offset of 1
			// and 6 object columns, columns 0 to 3 go into parameters 1 to 4.
			int numOfCols = Math.Min(sourceObject.GetNumOfCols(), sqlParams.Count - paramOffset);

			for ( int i = 0; i < numOfCols; i++ )
			{
				sqlParams[i + paramOffset].Value = sourceObject.GetColumnData(i) ?? System.DBNull.Value;
			}
		}
	}
}
