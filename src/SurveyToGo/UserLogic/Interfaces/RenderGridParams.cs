/*
 * Describes a grid to render: one Column per question and one Row per iteration, plus alignment
 * for cells and for the column and row headers. The constructor only sizes the two arrays. Their
 * slots start null and are filled through the array references that Columns and Rows return. Both
 * lookups scan those arrays linearly, so every slot must be filled before they are called.
 */
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    #region RenderGrid Event Details
    public class RenderGridParams
    {

        public class Column
        {
            /// <summary>
            /// The question index
            /// </summary>
            public int QuestionIndex { get; set; }

            /// <summary>
            /// The width of the column as percentage of the total width
            /// </summary>
            public int WidthPercentage { get; set; }

            /// <summary>
            /// The name of the question.
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Whether or not the VisibleWhen condition is satisfied on a column
            /// </summary>
            public bool Visible { get; set; } = true;

            /// <summary>
            /// The Visible value passed here replaces the property initializer's default of true.
            /// </summary>
            public Column(int inQuestionIndex, int inWidthPercentage, string inName, bool inVisible)
            {
                QuestionIndex = inQuestionIndex;
                WidthPercentage = inWidthPercentage;
                Visible = inVisible;
                Name = inName;
            }
        }

        public class Row
        {
            /// <summary>
            /// The iteration index
            /// </summary>
            public int IterationIndex { get; set; }

            /// <summary>
            /// The name of the iteration
            /// </summary>
            public string Name { get; set; }

            public Row(int inIterationIndex, string inName)
            {
                IterationIndex = inIterationIndex;
                Name = inName;
            }
        }

        private Column[] mColumns;
        /// <summary>
        /// The array itself is returned, so callers assign columns into its slots directly.
        /// </summary>
        public Column[] Columns
        {
            get { return mColumns; }
        }

        private Row[] mRows;
        public Row[] Rows
        {
            get { return mRows; }
        }

        //All the Align members are initialized to Center for backwards compat
        private eRenderGridAlignment mCellAlignment = eRenderGridAlignment.Center;

        public eRenderGridAlignment CellAlignment
        {
            get { return mCellAlignment; }
            set { mCellAlignment = value; }
        }

        private eRenderGridAlignment mColumnHeaderAlignment = eRenderGridAlignment.Center;
        public eRenderGridAlignment ColumnHeaderAlignment
        {
            get { return mColumnHeaderAlignment; }
            set { mColumnHeaderAlignment = value; }
        }

        private eRenderGridAlignment mRowHeaderAlignment = eRenderGridAlignment.Center;

        public eRenderGridAlignment RowHeaderAlignment
        {
            get { return mRowHeaderAlignment; }
            set { mRowHeaderAlignment = value; }
        }
        #region Constructor
        /// <summary>
        /// The counts fix the array lengths for the object's lifetime. A negative count makes the
        /// allocation throw OverflowException.
        /// </summary>
        public RenderGridParams(int inColumnCount, int inRowCount)
        {
            mColumns = new Column[inColumnCount];
            mRows = new Row[inRowCount];
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the first column whose QuestionIndex matches, so any later duplicates are never
        /// returned, or null when none matches. A slot that was never filled makes x null, and
        /// reading its QuestionIndex throws NullReferenceException.
        /// </summary>
        public Column GetColumnByQuestionIndex(int inQuestionIndex)
        {
            Column retval = null;

            foreach (Column x in mColumns)
            {
                if (x.QuestionIndex == inQuestionIndex)
                {
                    retval = x;
                    break;
                }

            }

            return retval;
        }

        /// <summary>
        /// Same first-match search over the rows by IterationIndex, returning null when no row
        /// matches.
        /// </summary>
        public Row GetRowByIterationIndex(int inIterationIndex)
        {
            Row retval = null;

            foreach (Row x in mRows)
            {
                if (x.IterationIndex == inIterationIndex)
                {
                    retval = x;
                    break;
                }

            }

            return retval;
        }
        #endregion
    }
    #endregion
}
