// Stand-in for SQL Server Compact 3.5 (System.Data.SqlServerCe), which is not served and runs only on
// Windows. It offers only the members the client calls and hands the work on to SQLite through Debian's
// Mono.Data.Sqlite (over the system libsqlite3):
// - a database is a SQLite file at the connection string's "data source"; a password there is accepted
//   and not enforced; opening a missing file fails as in SQL Server Compact (SqlCeEngine.CreateDatabase
//   makes it);
// - `?` placeholders bind the parameters in order, `@name` ones by name;
// - values are stored as SQLite text/integer/real/blob (Guid as text, DateTime as "yyyy-MM-dd
//   HH:mm:ss.fff", bit as 0/1) and come back in the types of the declared columns (Guid, bool,
//   DateTime, int, string, byte[] from image/varbinary columns); 64-bit integers of columns not declared BIGINT come back as int;
// - the dialect constructs TOP n (or TOP (?)), GETDATE(), @@IDENTITY and "int IDENTITY(1,1)" columns are rewritten
//   to LIMIT n, the local time, last_insert_rowid() and INTEGER PRIMARY KEY AUTOINCREMENT;
// - SqlCeEngine.Compact is VACUUM (INTO the destination file), Upgrade a copy (SQLite files need none).
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public enum CommitMode { Deferred = 0, Immediate = 1 }

    public sealed class SqlCeConnection : DbConnection
    {
        internal SqliteConnection mInner;

        public SqlCeConnection() { }
        public SqlCeConnection(string inConnectionString) { ConnectionString = inConnectionString; }

        public override string ConnectionString { get; set; }
        public override string Database { get { return string.Empty; } }
        public override string DataSource { get { return GetFilePath(ConnectionString); } }
        public override string ServerVersion { get { return mInner != null ? mInner.ServerVersion : string.Empty; } }
        public override ConnectionState State { get { return mInner != null ? mInner.State : ConnectionState.Closed; } }

        // The file named by "data source" (or "datasource"); the other SQL Server Compact keys are dropped.
        internal static string GetFilePath(string inConnectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = inConnectionString ?? string.Empty };
            object path;
            if (builder.TryGetValue("data source", out path) || builder.TryGetValue("datasource", out path))
                return (string)path;
            throw new ArgumentException("The connection string names no data source.");
        }

        internal static SqliteConnection OpenFile(string inPath, bool inFailIfMissing)
        {
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder { DataSource = inPath };
            builder["FailIfMissing"] = inFailIfMissing;
            builder["BinaryGUID"] = false;
            SqliteConnection connection = new SqliteConnection(builder.ConnectionString);
            connection.Open();
            return connection;
        }

        public override void Open()
        {
            if (State == ConnectionState.Open)
                throw new InvalidOperationException("The connection is already open.");
            mInner = OpenFile(GetFilePath(ConnectionString), true);
        }

        public override void Close()
        {
            if (mInner != null)
                mInner.Dispose();
            mInner = null;
        }

        public override void ChangeDatabase(string inDatabaseName) { throw new NotSupportedException(); }

        public new SqlCeCommand CreateCommand() { return new SqlCeCommand(null, this); }
        protected override DbCommand CreateDbCommand() { return CreateCommand(); }

        public new SqlCeTransaction BeginTransaction() { return BeginTransaction(IsolationLevel.ReadCommitted); }
        public new SqlCeTransaction BeginTransaction(IsolationLevel inLevel) { return new SqlCeTransaction(this, inLevel); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel inLevel) { return BeginTransaction(inLevel); }

        protected override void Dispose(bool inDisposing)
        {
            if (inDisposing)
                Close();
            base.Dispose(inDisposing);
        }
    }

    public sealed class SqlCeTransaction : DbTransaction
    {
        readonly SqlCeConnection mConnection;
        internal readonly SqliteTransaction mInner;
        readonly IsolationLevel mLevel;

        internal SqlCeTransaction(SqlCeConnection inConnection, IsolationLevel inLevel)
        {
            mConnection = inConnection;
            mLevel = inLevel;
            mInner = inConnection.mInner.BeginTransaction();
        }

        public override IsolationLevel IsolationLevel { get { return mLevel; } }
        protected override DbConnection DbConnection { get { return mConnection; } }

        // SQLite writes a committed transaction to the file at once, which is what Immediate asks for.
        public void Commit(CommitMode inMode) { mInner.Commit(); }
        public override void Commit() { mInner.Commit(); }
        public override void Rollback() { mInner.Rollback(); }

        protected override void Dispose(bool inDisposing)
        {
            if (inDisposing)
                mInner.Dispose();
            base.Dispose(inDisposing);
        }
    }

    public sealed class SqlCeCommand : DbCommand
    {
        const string kDateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        readonly SqlCeParameterCollection mParameters = new SqlCeParameterCollection();

        public SqlCeCommand() { }
        public SqlCeCommand(string inCommandText) { CommandText = inCommandText; }
        public SqlCeCommand(string inCommandText, SqlCeConnection inConnection) { CommandText = inCommandText; Connection = inConnection; }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.None;
        public new SqlCeConnection Connection { get; set; }
        public new SqlCeParameterCollection Parameters { get { return mParameters; } }
        public new SqlCeTransaction Transaction { get; set; }

        protected override DbConnection DbConnection { get { return Connection; } set { Connection = (SqlCeConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return mParameters; } }
        protected override DbTransaction DbTransaction { get { return Transaction; } set { Transaction = (SqlCeTransaction)value; } }

        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new SqlCeParameter(); }

        public override int ExecuteNonQuery()
        {
            using (SqliteCommand command = BuildCommand())
                return command.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            using (SqlCeDataReader reader = ExecuteReader())
                return reader.Read() ? reader.GetValue(0) : null;
        }

        public new SqlCeDataReader ExecuteReader() { return ExecuteReader(CommandBehavior.Default); }
        public new SqlCeDataReader ExecuteReader(CommandBehavior inBehavior)
        {
            SqliteCommand command = BuildCommand();
            return new SqlCeDataReader(command, command.ExecuteReader(inBehavior));
        }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior inBehavior) { return ExecuteReader(inBehavior); }

        #region Translation to SQLite
        SqliteCommand BuildCommand()
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The command needs an open connection.");
            int positional;
            SqliteCommand command = new SqliteCommand(Translate(CommandText, out positional), Connection.mInner);
            if (Transaction != null)
                command.Transaction = Transaction.mInner;
            if (positional > mParameters.Count)
                throw new InvalidOperationException("The statement has more placeholders than the command has parameters.");
            for (int i = 0; i < mParameters.Count; i++)
            {
                SqlCeParameter parameter = (SqlCeParameter)mParameters[i];
                string name = positional > 0 ? "@__p" + i : (parameter.ParameterName.StartsWith("@") ? parameter.ParameterName : "@" + parameter.ParameterName);
                if (positional == 0 || i < positional)
                    command.Parameters.Add(new SqliteParameter(name, ToStored(parameter.Value)));
            }
            return command;
        }

        static object ToStored(object inValue)
        {
            if (inValue == null)
                return DBNull.Value;
            if (inValue is Enum)
                return Convert.ToInt64(inValue);
            if (inValue is DateTime)
                return ((DateTime)inValue).ToString(kDateFormat, Globalization.CultureInfo.InvariantCulture);
            if (inValue is Guid)
                return inValue.ToString();
            if (inValue is bool)
                return (bool)inValue ? 1L : 0L;
            return inValue;
        }

        static readonly Regex sLiterals = new Regex(@"'(?:[^']|'')*'|""[^""]*""|\[[^\]]*\]");
        static readonly Regex sTop = new Regex(@"\bSELECT(\s+DISTINCT)?\s+TOP\s*(?:\(\s*(\d+|@__p\d+)\s*\)|(\d+))", RegexOptions.IgnoreCase);
        static readonly Regex sIdentity = new Regex(@"\b(?:INT|INTEGER|BIGINT)(?:\s+NOT\s+NULL)?\s+IDENTITY\s*(?:\(\s*\d+\s*,\s*\d+\s*\))?(?:\s+NOT\s+NULL)?(?:\s+PRIMARY\s+KEY)?", RegexOptions.IgnoreCase);

        // Rewrites the statement for SQLite, leaving quoted text alone; counts the `?` placeholders.
        internal static string Translate(string inSql, out int outPositional)
        {
            List<string> literals = new List<string>();
            string sql = sLiterals.Replace(inSql ?? string.Empty, m => { literals.Add(m.Value); return "\u0001" + (literals.Count - 1) + "\u0001"; });

            int positional = 0;
            sql = Regex.Replace(sql, @"\?", m => "@__p" + positional++);
            outPositional = positional;
            sql = Regex.Replace(sql, @"\bGETDATE\s*\(\s*\)", "strftime('%Y-%m-%d %H:%M:%f','now','localtime')", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"@@IDENTITY\b", "last_insert_rowid()", RegexOptions.IgnoreCase);
            Match identity = sIdentity.Match(sql);
            if (identity.Success)
            {
                string column = Regex.Match(sql.Substring(0, identity.Index), @"([\w\u0001]+)\s*$").Groups[1].Value;
                sql = sIdentity.Replace(sql, "INTEGER PRIMARY KEY AUTOINCREMENT", 1);
                // A table-level key on the identity column alone would declare the key twice.
                sql = Regex.Replace(sql, @",\s*(?:CONSTRAINT\s+\S+\s+)?PRIMARY\s+KEY\s*\(\s*" + Regex.Escape(column) + @"\s*\)", string.Empty, RegexOptions.IgnoreCase);
            }
            for (Match top = sTop.Match(sql); top.Success; top = sTop.Match(sql))
            {
                string count = top.Groups[2].Success ? top.Groups[2].Value : top.Groups[3].Value;
                int end = top.Index + top.Length, depth = 0;
                for (; end < sql.Length; end++)
                {
                    char c = sql[end];
                    if (c == '(') depth++;
                    else if (c == ')' && depth-- == 0) break;
                    else if (c == ';' && depth == 0) break;
                }
                sql = sql.Substring(0, top.Index) + "SELECT" + top.Groups[1].Value + sql.Substring(top.Index + top.Length, end - top.Index - top.Length) + " LIMIT " + count + sql.Substring(end);
            }
            return Regex.Replace(sql, "\u0001(\\d+)\u0001", m => literals[int.Parse(m.Groups[1].Value)]);
        }
        #endregion
    }

    public sealed class SqlCeParameter : DbParameter
    {
        static readonly SqlDbType[] sSqlTypes = { SqlDbType.Int, SqlDbType.BigInt, SqlDbType.NVarChar, SqlDbType.UniqueIdentifier, SqlDbType.DateTime, SqlDbType.Bit, SqlDbType.Float, SqlDbType.Image, SqlDbType.Variant };
        static readonly DbType[] sDbTypes = { DbType.Int32, DbType.Int64, DbType.String, DbType.Guid, DbType.DateTime, DbType.Boolean, DbType.Double, DbType.Binary, DbType.Object };

        public SqlCeParameter() { }
        public SqlCeParameter(string inName, object inValue) { ParameterName = inName; Value = inValue; }
        public SqlCeParameter(string inName, SqlDbType inType) { ParameterName = inName; SqlDbType = inType; }
        public SqlCeParameter(string inName, SqlDbType inType, int inSize) : this(inName, inType) { Size = inSize; }
        public SqlCeParameter(string inName, SqlDbType inType, int inSize, string inSourceColumn) : this(inName, inType, inSize) { SourceColumn = inSourceColumn; }
        public SqlCeParameter(string inName, SqlDbType inType, int inSize, bool inIsNullable, byte inPrecision, byte inScale, string inSourceColumn, DataRowVersion inSourceVersion, object inValue)
            : this(inName, inType, inSize, inSourceColumn)
        {
            IsNullable = inIsNullable; Precision = inPrecision; Scale = inScale; SourceVersion = inSourceVersion; Value = inValue;
        }

        public SqlDbType SqlDbType { get; set; } = SqlDbType.NVarChar;
        public override DbType DbType
        {
            get { int i = Array.IndexOf(sSqlTypes, SqlDbType == SqlDbType.NText ? SqlDbType.NVarChar : SqlDbType); return i >= 0 ? sDbTypes[i] : DbType.Object; }
            set { int i = Array.IndexOf(sDbTypes, value); SqlDbType = i >= 0 ? sSqlTypes[i] : SqlDbType.Variant; }
        }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; } = string.Empty;
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = string.Empty;
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }
        public override byte Precision { get; set; }
        public override byte Scale { get; set; }
        public override void ResetDbType() { SqlDbType = SqlDbType.NVarChar; }
    }

    public sealed class SqlCeParameterCollection : DbParameterCollection
    {
        readonly List<SqlCeParameter> mItems = new List<SqlCeParameter>();

        public SqlCeParameter Add(SqlCeParameter inParameter) { mItems.Add(inParameter); return inParameter; }
        public new SqlCeParameter this[int inIndex] { get { return mItems[inIndex]; } set { mItems[inIndex] = value; } }

        public override int Count { get { return mItems.Count; } }
        public override object SyncRoot { get { return ((ICollection)mItems).SyncRoot; } }
        public override int Add(object inValue) { mItems.Add((SqlCeParameter)inValue); return mItems.Count - 1; }
        public override void AddRange(Array inValues) { foreach (object value in inValues) Add(value); }
        public override void Clear() { mItems.Clear(); }
        public override bool Contains(object inValue) { return mItems.Contains(inValue as SqlCeParameter); }
        public override bool Contains(string inName) { return IndexOf(inName) >= 0; }
        public override void CopyTo(Array inArray, int inIndex) { ((ICollection)mItems).CopyTo(inArray, inIndex); }
        public override IEnumerator GetEnumerator() { return mItems.GetEnumerator(); }
        public override int IndexOf(object inValue) { return mItems.IndexOf(inValue as SqlCeParameter); }
        public override int IndexOf(string inName) { return mItems.FindIndex(p => string.Equals(p.ParameterName, inName, StringComparison.OrdinalIgnoreCase)); }
        public override void Insert(int inIndex, object inValue) { mItems.Insert(inIndex, (SqlCeParameter)inValue); }
        public override void Remove(object inValue) { mItems.Remove(inValue as SqlCeParameter); }
        public override void RemoveAt(int inIndex) { mItems.RemoveAt(inIndex); }
        public override void RemoveAt(string inName) { mItems.RemoveAt(IndexOf(inName)); }
        protected override DbParameter GetParameter(int inIndex) { return mItems[inIndex]; }
        protected override DbParameter GetParameter(string inName) { return mItems[IndexOf(inName)]; }
        protected override void SetParameter(int inIndex, DbParameter inValue) { mItems[inIndex] = (SqlCeParameter)inValue; }
        protected override void SetParameter(string inName, DbParameter inValue) { mItems[IndexOf(inName)] = (SqlCeParameter)inValue; }
    }

    public sealed class SqlCeDataReader : DbDataReader
    {
        readonly SqliteCommand mCommand;
        readonly SqliteDataReader mInner;

        internal SqlCeDataReader(SqliteCommand inCommand, SqliteDataReader inInner)
        {
            mCommand = inCommand;
            mInner = inInner;
        }

        // Integers of columns not declared BIGINT (and of expressions) are int, as in SQL Server Compact.
        bool IsNarrowInteger(int inOrdinal)
        {
            return !string.Equals(mInner.GetDataTypeName(inOrdinal), "bigint", StringComparison.OrdinalIgnoreCase);
        }

        public override object GetValue(int inOrdinal)
        {
            object value = mInner.GetValue(inOrdinal);
            if (value is long && IsNarrowInteger(inOrdinal) && (long)value >= int.MinValue && (long)value <= int.MaxValue)
                return (int)(long)value;
            return value;
        }

        public override Type GetFieldType(int inOrdinal)
        {
            Type type = mInner.GetFieldType(inOrdinal);
            return type == typeof(long) && IsNarrowInteger(inOrdinal) ? typeof(int) : type;
        }

        public override int GetValues(object[] outValues)
        {
            int count = Math.Min(outValues.Length, FieldCount);
            for (int i = 0; i < count; i++)
                outValues[i] = GetValue(i);
            return count;
        }

        public override Guid GetGuid(int inOrdinal)
        {
            object value = mInner.GetValue(inOrdinal);
            return value is Guid ? (Guid)value : value is byte[] ? new Guid((byte[])value) : new Guid(Convert.ToString(value));
        }

        public override bool GetBoolean(int inOrdinal) { return Convert.ToBoolean(mInner.GetValue(inOrdinal)); }
        public override object this[int inOrdinal] { get { return GetValue(inOrdinal); } }
        public override object this[string inName] { get { return GetValue(GetOrdinal(inName)); } }
        public override int Depth { get { return mInner.Depth; } }
        public override int FieldCount { get { return mInner.FieldCount; } }
        public override bool HasRows { get { return mInner.HasRows; } }
        public override bool IsClosed { get { return mInner.IsClosed; } }
        public override int RecordsAffected { get { return mInner.RecordsAffected; } }
        public override byte GetByte(int inOrdinal) { return mInner.GetByte(inOrdinal); }
        public override long GetBytes(int inOrdinal, long inOffset, byte[] outBuffer, int inBufferOffset, int inLength) { return mInner.GetBytes(inOrdinal, inOffset, outBuffer, inBufferOffset, inLength); }
        public override char GetChar(int inOrdinal) { return mInner.GetChar(inOrdinal); }
        public override long GetChars(int inOrdinal, long inOffset, char[] outBuffer, int inBufferOffset, int inLength) { return mInner.GetChars(inOrdinal, inOffset, outBuffer, inBufferOffset, inLength); }
        public override string GetDataTypeName(int inOrdinal) { return mInner.GetDataTypeName(inOrdinal); }
        public override DateTime GetDateTime(int inOrdinal) { return mInner.GetDateTime(inOrdinal); }
        public override decimal GetDecimal(int inOrdinal) { return Convert.ToDecimal(mInner.GetValue(inOrdinal)); }
        public override double GetDouble(int inOrdinal) { return mInner.GetDouble(inOrdinal); }
        public override float GetFloat(int inOrdinal) { return mInner.GetFloat(inOrdinal); }
        public override short GetInt16(int inOrdinal) { return mInner.GetInt16(inOrdinal); }
        public override int GetInt32(int inOrdinal) { return mInner.GetInt32(inOrdinal); }
        public override long GetInt64(int inOrdinal) { return mInner.GetInt64(inOrdinal); }
        public override string GetName(int inOrdinal) { return mInner.GetName(inOrdinal); }
        public override int GetOrdinal(string inName)
        {
            int ordinal = mInner.GetOrdinal(inName);
            if (ordinal < 0)
                throw new IndexOutOfRangeException(inName);
            return ordinal;
        }
        public override string GetString(int inOrdinal) { return mInner.GetString(inOrdinal); }
        public override bool IsDBNull(int inOrdinal) { return mInner.IsDBNull(inOrdinal); }
        public override bool NextResult() { return mInner.NextResult(); }
        public override bool Read() { return mInner.Read(); }
        public override DataTable GetSchemaTable() { return mInner.GetSchemaTable(); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

        public override void Close()
        {
            mInner.Close();
            mCommand.Dispose();
        }
    }

    public sealed class SqlCeDataAdapter : DbDataAdapter
    {
        public SqlCeDataAdapter() { }
        public SqlCeDataAdapter(SqlCeCommand inSelectCommand) { SelectCommand = inSelectCommand; }
        public SqlCeDataAdapter(string inSelectText, SqlCeConnection inConnection) : this(new SqlCeCommand(inSelectText, inConnection)) { }

        public new SqlCeCommand SelectCommand { get { return (SqlCeCommand)base.SelectCommand; } set { base.SelectCommand = value; } }
        public new SqlCeCommand InsertCommand { get { return (SqlCeCommand)base.InsertCommand; } set { base.InsertCommand = value; } }
        public new SqlCeCommand UpdateCommand { get { return (SqlCeCommand)base.UpdateCommand; } set { base.UpdateCommand = value; } }
        public new SqlCeCommand DeleteCommand { get { return (SqlCeCommand)base.DeleteCommand; } set { base.DeleteCommand = value; } }
    }

    public sealed class SqlCeEngine : IDisposable
    {
        public SqlCeEngine() { }
        public SqlCeEngine(string inConnectionString) { LocalConnectionString = inConnectionString; }

        public string LocalConnectionString { get; set; }

        public void CreateDatabase()
        {
            string path = SqlCeConnection.GetFilePath(LocalConnectionString);
            if (File.Exists(path))
                throw new IOException("The database file already exists: " + path);
            SqlCeConnection.OpenFile(path, false).Dispose();
        }

        // Without a destination file the database is compacted in place.
        public void Compact(string inDestConnectionString)
        {
            using (SqliteConnection connection = SqlCeConnection.OpenFile(SqlCeConnection.GetFilePath(LocalConnectionString), true))
            using (SqliteCommand command = connection.CreateCommand())
            {
                string dest = DestinationPath(inDestConnectionString);
                command.CommandText = dest == null ? "VACUUM" : "VACUUM INTO @dest";
                if (dest != null)
                    command.Parameters.Add(new SqliteParameter("@dest", dest));
                command.ExecuteNonQuery();
            }
        }

        // A SQLite file has no older format to convert from: upgrading to another file copies it.
        public void Upgrade(string inDestConnectionString)
        {
            if (DestinationPath(inDestConnectionString) != null)
                Compact(inDestConnectionString);
        }

        string DestinationPath(string inDestConnectionString)
        {
            if (string.IsNullOrEmpty(inDestConnectionString) || !Regex.IsMatch(inDestConnectionString, @"data\s*source", RegexOptions.IgnoreCase))
                return null;
            string dest = SqlCeConnection.GetFilePath(inDestConnectionString);
            return Path.GetFullPath(dest) == Path.GetFullPath(SqlCeConnection.GetFilePath(LocalConnectionString)) ? null : dest;
        }

        public void Dispose() { }
    }
}
