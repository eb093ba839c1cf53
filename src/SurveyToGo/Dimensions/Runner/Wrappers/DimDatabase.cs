/*
 * Exposes database store queries to scripts. GetValue fetches a single cell and GetRows wraps a
 * whole result table, and both call Runner.Engine.GetDBStore with the caller's arguments. The
 * nested types are views over the returned DataTable that build a fresh wrapper on each index or
 * enumeration step, so nothing is cached and each view reads the table it was given. DimDataRows
 * leads to DimDataRow cells and to DimDataColumns, whose entries are DimDataColumn descriptions.
 * Indexers accept an Int32 or a numeric string as a position, and the column and cell indexers
 * also accept a name.
 */
using System;
using System.Collections.Generic;
using System.Data;
namespace SurveyToGo.Dimensions.Runner.Wrappers
{
    /// <summary>
    /// Script-facing entry point for store queries; it declares no fields and works only through
    /// the runner passed to the base.
    /// </summary>
    public class DimDatabase : DimWrapper
    {
        public DimDatabase(DimScriptRunner inRunner) : base(inRunner) { }

        /// <summary>
        /// Returns the one value a query yields, or null when the store returns no table or a table
        /// with no rows or no columns. The where clause is sent with "@@" prepended, while the
        /// column name is sent as given.
        /// </summary>
        public object GetValue(string inStoreName, string inColumnName, string inWhereClause)
        {
            object retVal = null;

            // The order and group-by arguments are passed as null here, unlike GetRows, which
            // prefixes them.
            DataTable results = Runner.Engine.GetDBStore(inStoreName, inColumnName, "@@"+inWhereClause, null, null);
            if (results != null)
            {
                if (results.Rows.Count > 0 && results.Columns.Count > 0)
                {
                    // The result must be exactly one row by one column. For example, 2 rows by 1
                    // column reaches the throw below, while 1 by 1 returns that cell.
                    if (results.Rows.Count > 1 || results.Columns.Count > 1)
                    {
                        throw new Exception("Cannot return a non singular value");
                    }
                    // The raw cell object is returned, so a database null comes back as
                    // DBNull.Value rather than null.
                    retVal = results.Rows[0][0];
                }
            }
            
            return retVal;
        }

        /// <summary>
        /// Wraps all rows of the query result, or returns null when there is no table or it has no
        /// rows or no columns, so callers must test for null rather than for an empty collection.
        /// </summary>
        public DimDataRows GetRows(string inStoreName, string inColumnNames, string inWhereClause, string inOrder = null, string inGroupBy = null)
        {
            DimDataRows retVal = null;
            // Every text argument except the store name gets "@@" prepended. A null order or
            // group-by becomes just "@@", because concatenating null adds nothing to the prefix.
            DataTable results = Runner.Engine.GetDBStore(inStoreName, "@@" + inColumnNames, "@@"+inWhereClause, "@@" + inOrder, "@@" + inGroupBy);
            if (results != null)
            {
                if (results.Rows.Count > 0 && results.Columns.Count > 0)
                {
                    retVal = new DimDataRows(Runner,results);
                }
            }

            return retVal;
        }


        /// <summary>
        /// Row collection over the result table. Indexing and enumeration each create a new
        /// DimDataRow around the underlying DataRow.
        /// </summary>
        public class DimDataRows : DimBaseObject, IEnumerable<DimDataRow>
        {
            private DataTable mTable;

            public DimDataRows(DimScriptRunner inRunner, DataTable inDataTable) : base(inRunner) { mTable = inDataTable; }

            /// <summary>
            /// Arguments select the "Item" member, and no arguments select "Value".
            /// </summary>
            protected override string GetDefaultMember(RunnerOperand[] inArgs)
            {
                if (inArgs != null && inArgs.Length > 0)
                {
                    return "Item";
                }
                return "Value";
            }

            /// <summary>
            /// Only the first script argument is used as the key; any further arguments are
            /// ignored.
            /// </summary>
            protected override object CallGetIndexer(RunnerOperand[] args)
            {
                return this[HandleArg(args[0])];
            }


            /// <summary>
            /// Rows are reached by position only. An Int32 is used directly and anything else goes
            /// through ToString and Int32.Parse, so "2" selects the third row and a non-numeric key
            /// throws a FormatException.
            /// </summary>
            public DimDataRow this[object inIndex]
            {
                get
                {
                    if (inIndex is Int32)
                    {
                        return new DimDataRow(Runner, mTable.Rows[(Int32)inIndex]);
                    }
                    else
                    {
                        return new DimDataRow(Runner,mTable.Rows[Int32.Parse(inIndex.ToString())]);
                    }
                }
            }

            #region IEnumerable<DimDataRow> Members

            /// <summary>
            /// Yields rows in table order, creating each wrapper only as that row is reached.
            /// </summary>
            public IEnumerator<DimDataRow> GetEnumerator()
            {
                foreach (DataRow row in mTable.Rows)
                {
                                yield return new DimDataRow(Runner,row);
                }
            }

            #endregion

            #region IEnumerable Members

            /// <summary>
            /// Non-generic enumeration repeats the same walk for callers that use plain
            /// IEnumerable.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                foreach (DataRow row in mTable.Rows)
                {
                    yield return new DimDataRow(Runner,row);
                }
            }

            #endregion

            public Int32 Count
            {
                get { return mTable.Rows.Count; }
            }

            public override bool SupportsIndexer
            {
                get
                {
                    return true;
                }
            }

            public override bool SupportsMultipleIndexers
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Builds a new column view over the same table on each access.
            /// </summary>
            public DimDataColumns Columns
            {
                get
                {
                    return new DimDataColumns(this.Runner,mTable);
                }
            }

        }
        /// <summary>
        /// Column collection over the result table. Unlike rows, columns can also be found by name.
        /// </summary>
        public class DimDataColumns : DimBaseObject, IEnumerable<DimDataColumn>
        {
            private DataTable mTable;

            public DimDataColumns(DimScriptRunner inRunner, DataTable inDataTable) : base(inRunner) { mTable = inDataTable; }

            protected override string GetDefaultMember(RunnerOperand[] inArgs)
            {
                if (inArgs != null && inArgs.Length > 0)
                {
                    return "Item";
                }
                return "Value";
            }


            protected override object CallGetIndexer(RunnerOperand[] args)
            {
                return this[HandleArg(args[0])];
            }


            /// <summary>
            /// An Int32 or a numeric string is taken as a zero-based ordinal, and any other text as
            /// a column name. Because numbers are tried first, a column literally named "3" is
            /// reached as ordinal 3, not by its name.
            /// </summary>
            public DimDataColumn this[object inIndex]
            {
                get
                {
                    if (inIndex is Int32)
                    {
                        return new DimDataColumn(Runner,mTable.Columns[(Int32)inIndex]);
                    }
                    else
                    {
                        int iv;
                        if (Int32.TryParse(inIndex.ToString(), out iv))
                        {
                            return new DimDataColumn(Runner, mTable.Columns[iv]);
                        }
                        else
                        {
                            return new DimDataColumn(Runner, mTable.Columns[inIndex.ToString()]);
                        }
                    }
                }
            }

            #region IEnumerable<DimDataColumn> Members

            public IEnumerator<DimDataColumn> GetEnumerator()
            {
                foreach (DataColumn col in mTable.Columns)
                {
                    yield return new DimDataColumn(Runner,col);
                }
            }

            #endregion

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                foreach (DataColumn col in mTable.Columns)
                {
                    yield return new DimDataColumn(Runner,col);
                }
            }

            #endregion

            public Int32 Count
            {
                get { return mTable.Columns.Count; }
            }
            
            public override bool SupportsIndexer
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Tests a column name against the table without building a wrapper.
            /// </summary>
            public bool Contains(string inName)
            {
                return mTable.Columns.Contains(inName);
            }

            /// <summary>
            /// Gives the zero-based ordinal of a named column, or -1 when no column has that name.
            /// </summary>
            public Int32 IndexOf(string inName)
            {
                return mTable.Columns.IndexOf(inName);
            }
        }

        /// <summary>
        /// A single result row whose default member is always "Item", so the row object is
        /// addressed by column.
        /// </summary>
        public class DimDataRow : DimBaseObject
        {
            private DataRow mRow;

            public DimDataRow(DimScriptRunner inRunner,DataRow inRow) : base(inRunner) { mRow = inRow; }
            
            protected override string GetDefaultMember(RunnerOperand[] inArgs)
            {
                return "Item";
            }

            public override bool SupportsIndexer
            {
                get
                {
                    return true;
                }
            }

            protected override object CallGetIndexer(RunnerOperand[] args)
            {
                return this[HandleArg(args[0])];
            }

            /// <summary>
            /// Uses the same key rules as DimDataColumns: an Int32 or numeric string is an ordinal,
            /// and other text is a column name. The raw cell object is returned, so a database null
            /// comes back as DBNull.Value.
            /// </summary>
            public object this[object inIndex]
            {
                get
                {
                    if (inIndex is Int32)
                    {
                        return mRow[(Int32)inIndex];
                    }
                    else
                    {
                        int iv;
                        if (Int32.TryParse(inIndex.ToString(),out iv))
                        {
                        return mRow[iv];
                        }
                        else
                        {
                            return mRow[inIndex.ToString()];
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Read-only description of one result column; its default member is Name.
        /// </summary>
        public class DimDataColumn : DimBaseObject
        {
            private DataColumn mColumn;

            public DimDataColumn(DimScriptRunner inRunner,DataColumn inCol) : base(inRunner) { mColumn = inCol; }

            protected override string GetDefaultMember(RunnerOperand[] inArgs)
            {
                return "Name";
            }

            public string Name
            {
                get
                {
                    return mColumn.ColumnName;
                }
            }

            /// <summary>
            /// Short CLR type name of the column's data, for example "Int32" for an integer column
            /// or "String" for a text column.
            /// </summary>
            public string Type
            {
                get
                {
                    return mColumn.DataType.Name;
                }
            }

            /// <summary>
            /// Zero-based position of the column within the result table.
            /// </summary>
            public Int32 Ordinal
            {
                get
                {
                    return mColumn.Ordinal;
                }
            }
        }
    }
}
