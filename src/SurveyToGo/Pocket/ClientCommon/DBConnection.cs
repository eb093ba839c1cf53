/*
 * Manages one process-wide SQL Server Compact connection that callers borrow with
 * OpenAndLockConnection and hand back with CloseAndUnlockConnection. A mutex keeps one thread at a
 * time between those two calls. Once opened, the connection stays open across borrows and is
 * closed only during a return, when it has been more than five minutes since it was created or
 * last closed, no transaction is counted and no borrow is outstanding. The remaining helpers pass
 * commands, adapters, parameters and transactions through to the SqlCe API, and BeginTransaction
 * and CloseTransaction keep the transaction count that the close rule reads.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Data.Common;
using System.Threading;

namespace SurveyToGo.Pocket.ClientCommon
{
    public static class DBConnection
    {
        /// <summary>
        /// Not referenced by any code shown here.
        /// </summary>
        const string kConnStr = "ConnStr";
        /// <summary>
        /// Minutes the connection must have stayed open, since creation or the last close, before
        /// CloseAndUnlockConnection may close it.
        /// </summary>
        const int CONNECTION_CLOSE_INTERVAL = 5;
        /// <summary>
        /// Only the first non-null string passed to Init is kept; later calls cannot replace it.
        /// </summary>
        static string sConnectionString = null;
        static object aLock = new object();
        /// <summary>
        /// Single connection shared by every caller; OpenAndLockConnection hands out this same
        /// instance each time.
        /// </summary>
        static SqlCeConnection mConnection = null;
        /// <summary>
        /// Time of the connection's creation or last close, in UTC; the five-minute close rule is
        /// measured from it.
        /// </summary>
        private static DateTime lastCloseDate = DateTime.MinValue;
        /// <summary>
        /// Owned by the thread inside an open/close pair. A mutex can only be released by the
        /// thread that acquired it, so both calls of a pair must run on the same thread.
        /// </summary>
        private static Mutex openCloseMutex = new Mutex();
        private static int lockerThreadId = 0;
        /// <summary>
        /// Number of borrows not yet returned. Because the mutex lets its owning thread re-enter,
        /// nested borrows on one thread push this above 1.
        /// </summary>
        private static int openCounter = 0;

        /// <summary>
        /// Returns true whether or not the string was stored. Only the first call with a non-null
        /// string stores it and calls ResultsDAL.CreateDatabaseIfMissing with it; every later call
        /// does nothing.
        /// </summary>
        public static bool Init(string inConnectionString)
        {
            if (sConnectionString == null && inConnectionString != null)
            {
                sConnectionString = inConnectionString;
                ResultsDAL.CreateDatabaseIfMissing(inConnectionString);
            }
            return true;
        }

        // Lock connection:
        // connection shouldn't be closed in other thread while working in this thread.
        // But doesn't compltely eliminate connection opening each time connection will be used.
        // for each thread. 
        public static SqlCeConnection OpenAndLockConnection()
        {
            // Wait while the mutex is not locked by other thread.
            openCloseMutex.WaitOne();
            // Set the mutex with current thread id.
            lockerThreadId = Thread.CurrentThread.ManagedThreadId;

            // Counted before the try block, so the catch below has to undo it if opening fails.
            openCounter++;

            try
            {
                // Checks, then checks again inside the lock, so that only one connection object is
                // ever created.
                if (mConnection == null)
                {
                    lock (aLock)
                    {
                        if (mConnection == null)
                        {
                            mConnection = new SqlCeConnection(sConnectionString);
                            lastCloseDate = DateTime.UtcNow;
                        }
                    }
                }

                // Reopens the connection after CloseAndUnlockConnection has closed it on an
                // earlier return.
                if (mConnection.State == ConnectionState.Closed)
                {
                    mConnection.Open();
                }
            }
            catch
            {
                // On failure, undoes the count and releases the mutex before rethrowing. The
                // caller therefore must not call CloseAndUnlockConnection after an exception from
                // this method.
                openCounter--;
                openCloseMutex.ReleaseMutex();
                throw;
            }
            
            return mConnection;
        }

        /// <summary>
        /// Must be called once for each successful OpenAndLockConnection, on the same thread. The
        /// connection is usually left open. Example: if it was last closed 3 minutes ago it stays
        /// open; after 6 minutes, with no transaction and no other borrow outstanding, it is closed
        /// here.
        /// </summary>
        public static void CloseAndUnlockConnection(SqlCeConnection connection)
        {
            openCounter--;

            // Close the connection only when there are no open transactions,
            // this is to allow transactions from a different thread to complete

            // close connection when it is opened longer then 5 min
            if (connection.State == ConnectionState.Open)
            {
                if (lastCloseDate < DateTime.UtcNow.AddMinutes(-CONNECTION_CLOSE_INTERVAL) &&
                    transactionCounter == 0 &&
                    openCounter == 0)
                {
                    // The timer restarts here, so the next close can happen at the earliest five
                    // minutes after the following reopen.
                    connection.Close();
                    lastCloseDate = DateTime.UtcNow;
                }
            }
            
            // Release the mutex.
            openCloseMutex.ReleaseMutex();
        }               
        /// <summary>
        /// The helpers from here to Fill only forward to the SqlCe call and return its result
        /// unchanged.
        /// </summary>
        public static SqlCeDataReader ExecuteReader(SqlCeCommand command)
        {
            return command.ExecuteReader();
        }

        public static object ExecuteScalar(SqlCeCommand command)
        {
            return command.ExecuteScalar();
        }

        public static int ExecuteNonQuery(SqlCeCommand command)
        {
            return command.ExecuteNonQuery();
        }

        public static int Fill(SqlCeDataAdapter adapter, DataTable retVal)
        {
            return adapter.Fill(retVal);
        }

        public static int Fill(SqlCeDataAdapter adapter, DataSet retVal)
        {
            return adapter.Fill(retVal);
        }
        public static SqlCeCommand GetSqlCommand(SqlCeConnection connection)
        {
            return connection.CreateCommand();
        }
        /// <summary>
        /// Picks the SqlDbType from the runtime type of value. A null, or any type not listed,
        /// keeps Variant. Example: 3.5 (a double) becomes Float, while a long or a decimal stays
        /// Variant.
        /// </summary>
        public static SqlCeParameter GetParameter(string paramName, object value)
        {
            SqlDbType dbType = SqlDbType.Variant; // Use Variant for NULL

            if (value is string)
            {
                dbType = SqlDbType.NVarChar;
            }
            else
                if (value is Guid)
                {
                    dbType = SqlDbType.UniqueIdentifier;
                }
                else
                    if (value is byte[])
                    {
                        dbType = SqlDbType.Image;
                    }
                    else
                        if (value is int)
                        {
                            dbType = SqlDbType.Int;
                        }
                        else
                            if (value is Boolean)
                            {
                                dbType = SqlDbType.Bit;
                            }
                            else
                                if (value is DateTime)
                                {
                                    dbType = SqlDbType.DateTime;
                                }
                                else
                                    if ((value is float) || (value is double))
                                    {
                                        dbType = SqlDbType.Float;
                                    }
            return GetParameter(paramName, dbType, value);
        }
        /// <summary>
        /// Replaces null with DBNull.Value, so an unset argument is sent as SQL NULL.
        /// </summary>
        public static SqlCeParameter GetParameter(string paramName, SqlDbType dbType, object value)
        {
            if (value == null)
            {
                value = DBNull.Value;
            }
            return new SqlCeParameter(paramName, dbType) { Value = value };
        }

        /// <summary>
        /// Count of open transactions. While it is above zero, CloseAndUnlockConnection leaves the
        /// connection open.
        /// </summary>
        static int transactionCounter = 0;
        public static SqlCeTransaction BeginTransaction(SqlCeConnection connection)
        {
            // Incremented before BeginTransaction is called, so if that call throws, the count
            // stays one too high.
            transactionCounter++;
            return connection.BeginTransaction();
        }
        /// <summary>
        /// Returns true only when the transaction was committed. A rollback or a null transaction
        /// returns false, and a null transaction leaves the count unchanged.
        /// </summary>
        public static bool CloseTransaction(SqlCeTransaction transaction, bool doCommit)
        {
            bool retVal = false;
            if (transaction != null)
            {
                transactionCounter--;
                if (doCommit)
                {
                    // Immediate mode writes the commit to the database file before the call
                    // returns.
                    transaction.Commit(CommitMode.Immediate);
                    retVal = true;
                }
                else
                {
                    transaction.Rollback();
                    Logger.AddTrace("+++++++ rolling back transaction +++++++");
                }
                // Disposed after either outcome, so the transaction object must not be used after
                // this call.
                transaction.Dispose();
            }
            else
            {
                Logger.AddTrace("+++++++ transaction IS NULL +++++++");
            }
            return retVal;
        }
    }
}
