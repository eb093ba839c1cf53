/*
 * Static helpers for SQL Server Compact data access. AttachTrans binds one transaction to
 * whichever of a data adapter's four commands exist, and DetachTrans clears them again.
 * DisposeAdapter tears an adapter down without letting any error escape. Two string helpers build
 * text for SQL, and GetDatabaseVersion reads a database file's header to tell which engine version
 * wrote it.
 */
using System;
using System.IO;
using System.Data.SqlServerCe;

namespace SurveyToGo.Pocket
{
    public static class DBUtils
    {
        /// <summary>
        /// Commands left null on the adapter are skipped, so an adapter with only a SelectCommand
        /// works. All commands that are present end up sharing inTrans.
        /// </summary>
        public static void AttachTrans(SqlCeDataAdapter inAdapter, SqlCeTransaction inTrans)
        {
            if (inAdapter.SelectCommand != null)
            {
                inAdapter.SelectCommand.Transaction = inTrans;
            }
            if (inAdapter.InsertCommand != null)
            {
                inAdapter.InsertCommand.Transaction = inTrans;
            }
            if (inAdapter.UpdateCommand != null)
            {
                inAdapter.UpdateCommand.Transaction = inTrans;
            }
            if (inAdapter.DeleteCommand != null)
            {
                inAdapter.DeleteCommand.Transaction = inTrans;
            }
        }
        /// <summary>
        /// Disposes each existing command before the adapter itself. Each Dispose has its own empty
        /// catch so one failing command does not stop the rest. The outer catch also absorbs a null
        /// inAdapter, whose first property access throws.
        /// </summary>
        public static void DisposeAdapter(SqlCeDataAdapter inAdapter)
        {
            try
            {
                SqlCeCommand c = null;

                c = inAdapter.SelectCommand;
                if (c != null)
                {
                    try
                    {
                        c.Dispose();
                    }
                    catch { }
                }

                c = inAdapter.InsertCommand;
                if (c != null)
                {
                    try
                    {
                        c.Dispose();
                    }
                    catch { }
                }

                c = inAdapter.UpdateCommand;
                if (c != null)
                {
                    try
                    {
                        c.Dispose();
                    }
                    catch { }
                }

                c = inAdapter.DeleteCommand;
                if (c != null)
                {
                    try
                    {
                        c.Dispose();
                    }
                    catch { }
                }

                inAdapter.Dispose();
            }
            catch { }
        }
        /// <summary>
        /// Reverses AttachTrans by setting Transaction to null on each command that exists.
        /// </summary>
        public static void DetachTrans(SqlCeDataAdapter inAdapter)
        {
            if (inAdapter.SelectCommand != null)
            {
                inAdapter.SelectCommand.Transaction = null;
            }
            if (inAdapter.InsertCommand != null)
            {
                inAdapter.InsertCommand.Transaction = null;
            }
            if (inAdapter.UpdateCommand != null)
            {
                inAdapter.UpdateCommand.Transaction = null;
            }
            if (inAdapter.DeleteCommand != null)
            {
                inAdapter.DeleteCommand.Transaction = null;
            }
        }
        /// <summary>
        /// Joins values with ", " and adds no trailing separator: {4, 7, 9} gives "4, 7, 9". A null
        /// or empty array gives an empty string. The first flag suppresses the separator before the
        /// first item.
        /// </summary>
        public static string GetIntArrAsString(int[] inInts)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            bool first = true;

            if (inInts != null)
            {
                foreach (int i in inInts)
                {
                    if (!first)
                    {
                        sb.Append(", ");
                    }
                    else
                    {
                        first = false;
                    }
                    sb.Append(i);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Doubles every single quote so the text can sit inside a SQL string literal, e.g. it's
        /// becomes it''s; null passes through as null.
        /// </summary>
        public static string SimpleSecureString(string inString)
        {
            if (inString == null)
            {
                return null;
            }
            return inString.Replace("'", "''");
        }

        /// <summary>
        /// Values are implicitly numbered: Unknown is 0, v3_1 is 1 and v3_5 is 2.
        /// </summary>
        internal enum SSCEVersion
        {
            Unknown = 0,
            v3_1,
            v3_5
        };

        /// <summary>
        /// (3004180) - SQL 3.1
        /// (3505053) - SQL 3.5
        /// </summary>
        internal static SSCEVersion GetDatabaseVersion(string inPath)
        {
            uint versionID = 0;

            // FileShare.ReadWrite lets the header be read while another handle has the file open
            // for writing.
            using (FileStream fs = new FileStream(inPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (BinaryReader reader = new BinaryReader(fs))
                {
                    // Reads the four bytes at offset 16 as a little-endian unsigned int. A file
                    // shorter than 20 bytes makes ReadUInt32 throw EndOfStreamException, which is
                    // not caught here.
                    fs.Seek(16, SeekOrigin.Begin);
                    versionID = reader.ReadUInt32();
                }
            }

            // Any ID other than the two known ones maps to Unknown rather than throwing.
            switch (versionID)
            {
            case 3004180:
                return SSCEVersion.v3_1;

            case 3505053:
                return SSCEVersion.v3_5;

            default:
                return SSCEVersion.Unknown;
            }
        }
    }
}
