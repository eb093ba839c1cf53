/*
 * Holds fixed platform flags and small DataTable helpers. GeneralInfo returns false from each of
 * its platform checks. DataTableUtils switches Turkish-locale tables to the invariant culture,
 * reads a row value by column index and row version with a fallback for nulls, and returns an
 * object's text with surrounding whitespace removed.
 */
using System;
using System.Data;

namespace SurveyToGo.ControlLib
{
    public static class GeneralInfo
    {
        public static bool IsPPC
        {
            get { return false; }
        }
        public static bool IsWeb
        {
            get { return false; }
        }
        public static bool IsPPCOnly
        {
            get { return false; }
        }
        public static bool IsWebOnly
        {
            get { return false; }
        }
        
        public static bool IsINETInstall
        {
            get { return false; }
        }
    }

    public class DataTableUtils
    {
        // Workaround for the Turkish locale:
        // http://social.msdn.microsoft.com/Forums/en/adodotnetdataset/thread/337780e2-055b-40f0-b01d-bc7ea5b49476
        public static void FixDataTableTurkishLocal(DataTable ioDataTable)
        {
            try
            {
                // Under Turkish casing rules "I" and "i" are not upper and lower case of each
                // other, so case-insensitive matching can fail; the invariant culture avoids that.
                if (ioDataTable != null && ioDataTable.Locale.TwoLetterISOLanguageName == "tr")
                {
                    ioDataTable.Locale = System.Globalization.CultureInfo.InvariantCulture;
                }
            }
            catch { }
        }

        public static T GetDefaultRowValue<T>(DataRow inRow, DataRowVersion inVersion,int inCol,T inDefault)
        {
            T RetVal = inDefault;
            DataColumn col = inRow.Table.Columns[inCol];
            if (!inRow.IsNull(col, inVersion))
            {
                // This is a plain cast, so T must match the stored type: an int column read as
                // long throws InvalidCastException. A null cell returns inDefault, e.g. 0 for
                // GetDefaultRowValue(row, DataRowVersion.Current, 2, 0).
                RetVal = (T)inRow[col, inVersion];
            }
            return RetVal;
        }

        public static String GetTrimmed(object inObject)
        {
            String RetVal = null;
            if (inObject != null)
            {
                // A null object gives null; otherwise "  abc " becomes "abc", and DBNull gives an
                // empty string.
                RetVal = inObject.ToString().Trim();
            }
            return RetVal;
        }

    }
}
