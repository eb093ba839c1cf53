/*
 * Script-facing accessors on the partial UserLogicImpl take 1-based question, answer, topic and
 * chapter indexes, decrement them to 0-based, and forward them to mSurvey; the chapter text calls
 * swallow exceptions and fall back to an empty string. Nested helper classes wrap a DataRow or
 * DataTable so scripts can read values by index or name and get an empty DVar instead of an
 * exception when a read fails. Other nested classes collect list and attachment items in order,
 * and each Add returns the new item's index. TableImpl, TableRowImpl and AttachmentSourceImpl all
 * keep the same survey interface, which they use to report row errors and to look up attachments.
 * A second namespace holds small data carriers for headers, attachment parameters, answers and
 * display metrics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SurveyToGo.UserLogic.Interfaces;
using System.Data;
using SurveyToGo.ExecuteEngines;

namespace SurveyToGo.UserLogic.Impl
{
    #region - class UserLogicImpl ---------------------------------

    public partial class UserLogicImpl : IUserLogic, IUserLogicCallbacks, IUserAccessiable, IExecutionMgr, ILanguageMgr, IChildMgr
    {
        private const decimal kMissingDecimal = -99999;

        #region Logic - IUserAccessible (internal IUserLogicSurveyInterface accessors)

        [QRef(QRefAttribute.eType.Question)]
        public void SetAnswerUnderline(int inQuesIndex, int inAnswerIndex, bool inValue)
        {
            // Callers count from 1, so both indexes are decremented before forwarding: question 3,
            // answer 2 reaches mSurvey as 2, 1. Nothing is range-checked here, so an index of 0 is
            // passed on as -1 and mSurvey decides what happens.
            inQuesIndex--;
            inAnswerIndex--;
            mSurvey.SetAnswerUnderline(inQuesIndex, inAnswerIndex, inValue);
        }

        [QRef(QRefAttribute.eType.Question)]
        public void SetAnswerItalic(int inQuesIndex, int inAnswerIndex, bool inValue)
        {
            inQuesIndex--;
            inAnswerIndex--;
            mSurvey.SetAnswerItalic(inQuesIndex, inAnswerIndex, inValue);
        }

        [QRef(QRefAttribute.eType.Question)]
        public void SetTopicColor(int inQuesIndex, int inTopicIndex, string inHtmlColor)
        {
            // Same 1-to-0 conversion as the answer setters. The colour string is forwarded
            // unparsed, so its format is checked, if at all, inside mSurvey.
            inQuesIndex--;
            inTopicIndex--;
            mSurvey.SetTopicColor(inQuesIndex, inTopicIndex, inHtmlColor);
        }

        [QRef(QRefAttribute.eType.Question)]
        public void SetTopicBold(int inQuesIndex, int inTopicIndex, bool inValue)
        {
            inQuesIndex--;
            inTopicIndex--;
            mSurvey.SetTopicBold(inQuesIndex, inTopicIndex, inValue);
        }

        [QRef(QRefAttribute.eType.Question)]
        public void SetTopicUnderline(int inQuesIndex, int inTopicIndex, bool inValue)
        {
            inQuesIndex--;
            inTopicIndex--;
            mSurvey.SetTopicUnderline(inQuesIndex, inTopicIndex, inValue);
        }

        [QRef(QRefAttribute.eType.Question)]
        public void SetTopicItalic(int inQuesIndex, int inTopicIndex, bool inValue)
        {
            inQuesIndex--;
            inTopicIndex--;
            mSurvey.SetTopicItalic(inQuesIndex, inTopicIndex, inValue);
        }


        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int[] GetQuestionsRandomOrder(int inQuesIndex)
        {
            // Only the input index is shifted. The returned array comes from mSurvey untouched, so
            // whether its entries are 0- or 1-based depends on mSurvey, not on this method.
            inQuesIndex--;
            return mSurvey.GetQuestionsRandomOrder(inQuesIndex);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int[] GetQuestionAnswersRandomOrder(int inQuesIndex)
        {
            inQuesIndex--;
            return mSurvey.GetQuestionAnswersRandomOrder(inQuesIndex);
        }

        [QRef(QRefAttribute.eType.Question | QRefAttribute.eType.QuestionExpression)]
        public int[] GetQuestionTopicsRandomOrder(int inQuesIndex)
        {
            inQuesIndex--;
            return mSurvey.GetQuestionTopicsRandomOrder(inQuesIndex);
        }

        [QRef(QRefAttribute.eType.Question)]
        public void SetQuestionReadOnly(int inQuesIndex, bool inValue)
        {
            // Unlike the chapter text methods below, the read-only and formatting setters have no
            // try/catch, so an exception from mSurvey reaches the script caller.
            inQuesIndex--;
            mSurvey.SetQuestionReadOnly(inQuesIndex, inValue);
        }

        [QRef(QRefAttribute.eType.Chapter)]
        public void SetChapterReadOnly(int inChapterIndex, bool inValue)
        {
            inChapterIndex--;
            mSurvey.SetChapterReadOnly(inChapterIndex, inValue);
        }

        [QRef(QRefAttribute.eType.Chapter)]
        public int[] GetChaptersRandomOrder(int inChapterIndex)
        {
            inChapterIndex--;
            return mSurvey.GetChaptersRandomOrder(inChapterIndex);
        }

        [QRef(QRefAttribute.eType.Chapter)]
        public void SetChapterTextFormat(int inChapterIndex, params DVar[] inValues)
        {
            // Any exception is discarded, including one from a bad chapter index or a bad format
            // value. A failed call therefore leaves the chapter text unchanged and gives no
            // signal.
            try
            {
                inChapterIndex--;
                mSurvey.SetChapterDisplayTextFormat(inChapterIndex, inValues);
            }
            catch (Exception)
            {
            }
        }

        [QRef(QRefAttribute.eType.Chapter)]
        public void SetChapterText(int inChapterIndex, string inText)
        {
            try
            {
                inChapterIndex--;
                mSurvey.SetChapterDisplayText(inChapterIndex, inText);
            }
            catch
            {
            }
        }

        [QRef(QRefAttribute.eType.Chapter)]
        public string GetChapterText(int inChapterIndex)
        {
            // Starts as empty so that a chapter lookup that throws yields "" rather than null.
            // Callers cannot tell a failed lookup from a chapter whose text really is empty.
            string retval = string.Empty;

            try
            {
                inChapterIndex--;
                retval = mSurvey.GetChapterDisplayText(inChapterIndex);
            }
            catch
            {
            }
            return retval;
        }

        /* Same as GetChapterText,  but enables getting the original text or the text as shown in the language specified.  If 
         * No language specified, it's the current language.  If PlainText is specified,  Formats will be striped off */

        [QRef(QRefAttribute.eType.Chapter)]
        public string GetChapterOriginalText(int inChapterIndex)
        {
            return DoGetChapterOriginalText(inChapterIndex);
        }

        [QRef(QRefAttribute.eType.Chapter)]
        public string GetChapterOriginalText(int inChapterIndex, bool inPlainText)
        {
            return DoGetChapterOriginalText(inChapterIndex, inPlainText);
        }

        [QRef(QRefAttribute.eType.Chapter)]
        public string GetChapterOriginalText(int inChapterIndex, bool inPlainText, int inLanguageID)
        {
            return DoGetChapterOriginalText(inChapterIndex, inPlainText, inLanguageID);
        }

        /// <summary>
        /// The public overloads pass null for any option they omit, so mSurvey can tell "not given"
        /// apart from an explicit false or language ID. Like GetChapterText, it shifts the index to
        /// 0-based and returns "" on any exception.
        /// </summary>
        private string DoGetChapterOriginalText(int inChapterIndex, bool? inPlainText = null, int? inLanguageID = null)
        {
            string retval = string.Empty;

            try
            {
                inChapterIndex--;
                retval = mSurvey.GetChapterText(inChapterIndex, inPlainText, inLanguageID);
            }
            catch
            {
            }

            return retval;

        }

        /// <summary>
        /// Forwarded with no index conversion and no exception handling.
        /// </summary>
        public IQCSurveyFlags GetSurveyQCFlags()
        {
            return mSurvey.GetSurveyQCFlags();
        }

        #endregion Logic - IUserAccessible

        #region Logic - Implementation Building Helpers

        /// <summary>
        /// Reads the reserved columns __STG_ID, __STG_NUM and __STG_NAME from the wrapped row. Each
        /// getter falls back to -1 or "" when there is no row, when the column is missing, or when
        /// the read throws.
        /// </summary>
        internal class LocationPropImpl : PropCollectionImpl, ILocationProps
        {
            public LocationPropImpl(DataRow inRow) : base(inRow) { }

            public int LocationID
            {
                get
                {
                    int retval = -1;
                    try
                    {
                        // The (int) cast unboxes the cell, so it succeeds only when the cell holds
                        // a boxed int. DBNull or a long value throws InvalidCastException, and the
                        // empty catch turns that into -1.
                        retval = HasData ? ((int)mRow["__STG_ID"]) : (-1);
                    }
                    catch { }
                    return retval;
                }
            }

            public int LocationNum
            {
                get
                {
                    int retval = -1;

                    try
                    {
                        retval = HasData ? ((int)mRow["__STG_NUM"]) : (-1);
                    }
                    catch { }
                    return retval;
                }
            }

            public string LocationName
            {
                get
                {
                    string retval = string.Empty;

                    try
                    {
                        // ToString accepts any column type, and a DBNull cell becomes "" because
                        // DBNull's string form is empty.
                        retval = HasData ? mRow["__STG_NAME"].ToString() : string.Empty;
                    }
                    catch { }

                    return retval;
                }
            }
        }

        /// <summary>
        /// Adds nothing to PropCollectionImpl; it exists so the row can be handed out as
        /// IBaseSubjectProps.
        /// </summary>
        internal class BaseSubjectPropImpl : PropCollectionImpl, IBaseSubjectProps
        {
            public BaseSubjectPropImpl(DataRow inRow) : base(inRow) { }
        }

        internal class SubjectPropImpl : PropCollectionImpl, ISubjectProps
        {
            public SubjectPropImpl(DataRow inRow) : base(inRow) { }

            /// <summary>
            /// ID is returned as a string, unlike LocationID, so a non-int __STG_ID still reads
            /// correctly instead of falling back.
            /// </summary>
            public string ID
            {
                get
                {
                    string retval = string.Empty;
                    try
                    {
                        retval = HasData ? mRow["__STG_ID"].ToString() : string.Empty;
                    }
                    catch { }
                    return retval;
                }
            }

            public string Name
            {
                get
                {
                    string retval = string.Empty;

                    try
                    {
                        retval = HasData ? mRow["__STG_NAME"].ToString() : string.Empty;
                    }
                    catch { }

                    return retval;
                }
            }
        }

        /// <summary>
        /// Base wrapper for an optional DataRow. mRow may be null, and every member checks for that
        /// rather than throwing. HasData is the only way callers can distinguish "no row" from "row
        /// with empty values".
        /// </summary>
        internal class PropCollectionImpl : IPropsCollection
        {
            protected DataRow mRow;

            public PropCollectionImpl(DataRow inRow)
            {
                mRow = inRow;
            }

            public bool HasData { get { return (mRow != null); } }

            /// <summary>
            /// Never returns null. A null row, an out-of-range index or any exception from the cell
            /// read all fall through to DVar.Create() with no arguments.
            /// </summary>
            public DVar this[int inIdx]
            {
                get
                {
                    DVar retval = null;

                    try
                    {
                        if (mRow != null)
                            retval = DVar.Create(mRow[inIdx]);
                    }
                    catch { }

                    if (retval == null)
                        retval = DVar.Create();

                    return retval;
                }
            }

            /// <summary>
            /// Name lookup behaves the same way: an unknown column name throws inside the try, and
            /// the caller gets the argument-less DVar instead.
            /// </summary>
            public DVar this[string inPropName]
            {
                get
                {
                    DVar retval = null;

                    try
                    {
                        if (mRow != null)
                            retval = DVar.Create(mRow[inPropName]);
                    }
                    catch { }

                    if (retval == null)
                        retval = DVar.Create();

                    return retval;
                }
            }

            /// <summary>
            /// Reports the column count of the row's table, or 0 when there is no row, so PropCount
            /// and PropNames.Length always agree.
            /// </summary>
            public int PropCount
            {
                get
                {
                    if ((mRow != null) && (mRow.Table != null))
                        return mRow.Table.Columns.Count;
                    else
                        return 0;
                }
            }

            /// <summary>
            /// Names come back in column ordinal order, so PropNames[i] is the name this[i] reads.
            /// With no row the result is an empty array, never null.
            /// </summary>
            public string[] PropNames
            {
                get
                {
                    string[] retval = null;
                    if ((mRow != null) && (mRow.Table != null))
                    {
                        retval = new string[mRow.Table.Columns.Count];
                        for (int i = 0; i < mRow.Table.Columns.Count; i++)
                            retval[i] = mRow.Table.Columns[i].ColumnName;
                    }
                    else
                        retval = new string[0];

                    return retval;

                }
            }
        }


        /// <summary>
        /// Holds the survey interface only to hand it to each TableRowImpl, so that failed cell
        /// reads can be reported through it.
        /// </summary>
        internal class TableImpl : ITable
        {
            DataTable mTable;
            IUserLogicSurveyInterface mSurvey;

            public TableImpl(DataTable inTable, IUserLogicSurveyInterface inSurvey)
            {
                mTable = inTable;
                mSurvey = inSurvey;
            }

            public int RowCount { get { return mTable.Rows.Count; } }

            public int ColumnCount { get { return mTable.Columns.Count; } }

            public string GetColumnName(int inColumnIdx)
            {
                var column = mTable.Columns[inColumnIdx];
                if (column == null)
                    return null;
                return column.ColumnName;
            }

            public int GetColumnIndex(string inColumnName)
            {
                // The name indexer of DataColumnCollection returns null for an unknown name, which
                // this method maps to -1. Otherwise it returns the column's zero-based Ordinal.
                var column = mTable.Columns[inColumnName];
                if (column == null)
                    return -1;
                return column.Ordinal;
            }

            /// <summary>
            /// Each access builds a new TableRowImpl around the DataRow. Two reads of the same
            /// index give different wrapper objects over the same underlying row.
            /// </summary>
            public ITableRow this[int idx]
            {
                get
                {
                    TableRowImpl retval = null;

                    DataRow row = mTable.Rows[idx];
                    if (row != null)
                        retval = new TableRowImpl(row, mSurvey);

                    return retval;

                }
            }
        }

        /// <summary>
        /// Unlike PropCollectionImpl, a failed cell read is not silent. It calls
        /// mSurvey.ReportScriptError with the index or name and the exception text, then still
        /// returns an argument-less DVar so the script can continue.
        /// </summary>
        internal class TableRowImpl : ITableRow
        {
            private DataRow mRow;
            private IUserLogicSurveyInterface mSurvey;

            public TableRowImpl(DataRow inRow, IUserLogicSurveyInterface inSurvey)
            {
                mRow = inRow;
                mSurvey = inSurvey;
            }

            public DVar this[int inIdx]
            {
                get
                {
                    DVar retval = null;

                    try
                    {
                        retval = DVar.Create(mRow[inIdx]);
                    }
                    catch (Exception ex)
                    {
                        // mSurvey may be null, and the report is skipped in that case. The empty
                        // DVar is still returned below.
                        if (mSurvey != null)
                            mSurvey.ReportScriptError(string.Format("Error accessing row[{0}]", inIdx), ex.ToString());
                    }

                    if (retval != null)
                        return retval;
                    else
                        return DVar.Create();

                }

            }

            public DVar this[string inName]
            {
                get
                {
                    DVar retval = null;

                    try
                    {
                        retval = DVar.Create(mRow[inName]);
                    }
                    catch (Exception ex)
                    {
                        if (mSurvey != null)
                            mSurvey.ReportScriptError(string.Format("Error accessing row[{0}]", inName), ex.ToString());
                    }

                    if (retval != null)
                        return retval;
                    else
                        return DVar.Create();
                }
            }
        }

        /// <summary>
        /// Keeps items in insertion order. Add returns the index the new item occupies, which is
        /// the count before adding: on an empty list the first Add returns 0 and the second returns
        /// 1. RemoveAt shifts later items down, so indexes returned earlier can go stale.
        /// </summary>
        public class ListSourceImpl : IListSource, IEnumerable
        {
            List<STGListItem> mList = new List<STGListItem>();

            public class ListSourceItemImpl : STGListItem, IListSourceItem
            {
                public ListSourceItemImpl()
                {
                    Value = Text = string.Empty;
                }

                public ListSourceItemImpl(STGListItem inItem)
                {
                    Value = inItem.Value;
                    Text = inItem.Text;
                }

                public ListSourceItemImpl(string inText, string inValue)
                {
                    Text = inText;
                    Value = inValue;
                }

                /// <summary>
                /// Redeclared with new so this class exposes Text and Value for IListSourceItem,
                /// while the storage stays in STGListItem.
                /// </summary>
                public new string Text { get { return base.Text; } set { base.Text = value; } }
                public new string Value { get { return base.Value; } set { base.Value = value; } }

            }

            public STGListItem[] GetListItems()
            {
                return mList.ToArray();
            }

            public int Count
            {
                get
                {
                    return mList.Count;
                }
            }

            public int Add(string inText, string inValue)
            {
                return Add(new ListSourceItemImpl(inText, inValue));
            }

            public int Add(IListSourceItem inItem)
            {
                int retval = mList.Count;

                // The as-cast stores null when the item is not an STGListItem, and the null still
                // takes up an index and counts toward Count.
                mList.Add(inItem as STGListItem);
                return retval;
            }

            public IListSourceItem CreateItem()
            {
                return new ListSourceItemImpl();
            }

            public void Clear()
            {
                mList.Clear();
            }

            public void RemoveAt(int inIdx)
            {
                mList.RemoveAt(inIdx);
            }


            /// <summary>
            /// Items are stored as STGListItem, so an entry that does not also implement
            /// IListSourceItem, or a stored null, comes back as null here.
            /// </summary>
            public IListSourceItem this[int inIdx] { get { return mList[inIdx] as IListSourceItem; } }

            /// <summary>
            /// Enumerates the stored STGListItem objects directly, not interface wrappers.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return mList.GetEnumerator();
            }
        }

        /// <summary>
        /// Same ordered-list and return-index scheme as ListSourceImpl. It additionally needs the
        /// survey interface so AddFromAttachment can turn an attachment name into its ID.
        /// </summary>
        public class AttachmentSourceImpl : IAttachmentSource, IEnumerable
        {
            IUserLogicSurveyInterface mSurvey;

            #region - implementation of item and item collection to provide to client -

            private class AttachmentSourceItemImpl : STGAttachmentItem, IAttachmentSourceItem
            {
                public AttachmentSourceItemImpl()
                {
                    Name = LocalPath = string.Empty;
                    AttachmentID = string.Empty;
                }

                public AttachmentSourceItemImpl(string inPath, string inName, int inContentAlignment)
                {
                    Name = inName;
                    LocalPath = inPath;
                    ContentAlignment = inContentAlignment;
                }

                public new int ContentAlignment { get { return base.ContentAlignment; } set { base.ContentAlignment = value; } }
                public new string LocalPath { get { return base.LocalPath; } set { base.LocalPath = value; } }
                public new string Name { get { return base.Name; } set { base.Name = value; } }
                public new string AttachmentID { get { return base.AttachmentID; } set { base.AttachmentID = value; } }

                /// <summary>
                /// True when AttachmentID is non-empty and differs from Guid.Empty.ToString(), or
                /// when LocalPath is non-empty. For example, an item from AddFromAttachment whose
                /// name was not found gets the Guid.Empty string and no path, so it reports false.
                /// </summary>
                public bool HasAttachment
                {
                    get
                    {
                        if (!string.IsNullOrEmpty(AttachmentID))
                        {
                            if (Guid.Empty.ToString() != AttachmentID)
                                return true;
                        }

                        if (!string.IsNullOrEmpty(LocalPath))
                            return true;

                        return false;

                    }
                }

                public new bool PlaySoundNoUI { get { return base.PlaySoundNoUI; } set { base.PlaySoundNoUI = value; } }
                public new eAttachmentType TypeOverride { get { return base.TypeOverride; } set { base.TypeOverride = value; } }
            }
            #endregion

            public AttachmentSourceImpl(IUserLogicSurveyInterface inSurvey)
            {
                mSurvey = inSurvey;
            }

            List<STGAttachmentItem> mList = new List<STGAttachmentItem>();

            public STGAttachmentItem[] GetListItems()
            {
                return mList.ToArray();
            }

            public int Count
            {
                get
                {
                    return mList.Count;
                }
            }

            public int Add(IAttachmentSourceItem inItem)
            {
                int retval = mList.Count;
                mList.Add(inItem as STGAttachmentItem);
                return retval;
            }

            public int Add(string inText, string inValue)
            {
                return Add(inText, inValue, 0);
            }

            public int Add(string inText, string inValue, int inConentAlignment)
            {
                // Arguments are forwarded in position: inText becomes LocalPath and inValue
                // becomes Name, and AttachmentID is not set by this constructor.
                return Add(new AttachmentSourceItemImpl(inText, inValue, inConentAlignment));
            }

            public int AddFromAttachment(string inName)
            {
                return AddFromAttachment(inName, 0);
            }

            /// <summary>
            /// Asks mSurvey for the ID of the named attachment. A null or empty result is stored as
            /// the Guid.Empty string so that HasAttachment reports false for it. The returned index
            /// is the count before the item is appended.
            /// </summary>
            public int AddFromAttachment(string inName, int inConentAlignment)
            {
                string attachmentID = mSurvey.GetAttachmentID(inName);
                AttachmentSourceItemImpl item = new AttachmentSourceItemImpl();
                int retval = mList.Count;

                if (!string.IsNullOrEmpty(attachmentID))
                    item.AttachmentID = attachmentID;
                else
                    item.AttachmentID = Guid.Empty.ToString();

                item.Name = inName;
                item.ContentAlignment = inConentAlignment;
                mList.Add(item);

                return retval;
            }

            /// <summary>
            /// Returns an item with empty Name, LocalPath and AttachmentID, which reports
            /// HasAttachment false until one of those is filled in.
            /// </summary>
            public IAttachmentSourceItem CreateItem()
            {
                return new AttachmentSourceItemImpl();
            }

            public void Clear()
            {
                mList.Clear();
            }

            public void RemoveAt(int inIdx)
            {
                mList.RemoveAt(inIdx);
            }

            public IAttachmentSourceItem this[int inIdx] { get { return mList[inIdx] as IAttachmentSourceItem; } }

            public IEnumerator GetEnumerator()
            {
                return mList.GetEnumerator();
            }
        }

        /// <summary>
        /// An IIntentInfo whose fields start empty or zero and are simply stored when set. Extras
        /// is backed by a VariableInfo built with a null IDirty.
        /// </summary>
        public class FakeIntentInfo : IIntentInfo
        {
            VariableInfo mVarInfo = new VariableInfo((IDirty)null);
            string mPackgeName = "";
            string mAction = "";
            string mClassName = "";
            int mFlags = 0;

            public int Flags { get { return mFlags; } set { mFlags = value; } }
            public IVariables Extras { get { return mVarInfo; } }
            public string PackageName { get { return mPackgeName; } set { mPackgeName = value; } }
            public string Action { get { return mAction; } set { mAction = value; } }
            public string ClassName { get { return mClassName; } set { mClassName = value; } }

            /// <summary>
            /// Always returns false and changes none of the fields.
            /// </summary>
            public bool SetLaunchIntentForPackage(string inName)//NOOP on iOS
            {
                return false;
            }
        }
        #endregion Logic - Implementation Building Helpers

        #region Logic - Handler Delegates

        /// <summary>
        /// Signatures for handlers that the class invokes. Results flow back through the return
        /// value and, where present, out parameters such as a jump target index or a validation
        /// message and ID.
        /// </summary>
        protected delegate void ActionHandler();
        protected delegate void AttachmentSourceHandler(IAttachmentSource ioTarget, AttachmentSourceParams ioParams);
        protected delegate int BucketCalcHandler();
        protected delegate bool ChapterEnterEvalHandler();
        protected delegate bool ChapterLoopConditionHandler(int Iteration);
        protected delegate bool CustomActionHandler(bool inDo);
        protected delegate bool IterationBreakHandler();
        protected delegate bool IterationEnterHandler();
        protected delegate void ListSourceHandler(IListSource ioTarget);
        protected delegate bool QuestionEnterEvalHandler();
        protected delegate DVar QuestionExpressionEvalHandler();
        protected delegate eJumpQuestionResult QuestionJumpEvalHandler(out int outIdx);
        protected delegate bool QuestionValidateEvalHandler(out string outMessage);
        protected delegate bool QuestionValidateEvalHandler2(out int outID, out string outMessage);
        /// <summary>
        /// The third validation form also receives the inSeenSoft array and reports an
        /// eValidationWarning through an extra out parameter.
        /// </summary>
        protected delegate bool QuestionValidateEvalHandler3(int[] inSeenSoft, out int outID, out string outMessage, out eValidationWarning outWarning);
        protected delegate string TextReplacementHandler(int Iteration);

        /// <summary>
        /// Explicit values run 0 to 6 from the finest unit to the coarsest.
        /// </summary>
        [HideMe]
        private enum eDiffType
        {
            MilliSeconds = 0,
            Seconds = 1,
            Minutes = 2,
            Hours = 3,
            Days = 4,
            Months = 5,
            Years = 6,
        }

        #endregion Logic - Handler Delegates
    }

    #endregion - class UserLogicImpl ---------------------------------
}

namespace SurveyToGo.UserLogic.Interfaces
{
    using SurveyToGo.UserLogic.Impl;

    #region - Useful Data Structures --------------------------------
    /// <summary>
    /// An immutable ID and name pair. Its constructor is internal, so only code in this assembly
    /// can create one.
    /// </summary>
    [HideMe]
    public class AttachmentSourceHeader
    {
        int mID;
        string mName;

        internal AttachmentSourceHeader(int inID, string inName)
        {
            mID = inID;
            mName = inName;
        }

        public int ID { get { return mID; } }
        public string Name { get { return mName; } }
    }

    /// <summary>
    /// DefaultSource is a public mutable field, so a handler can read or change it in place.
    /// </summary>
    public class AttachmentSourceParams
    {
        public eAttachmentSource DefaultSource;
    }

    /// <summary>
    /// Same immutable ID and name shape as AttachmentSourceHeader, with an internal constructor.
    /// </summary>
    [HideMe]
    public class CustomActionHeader
    {
        int mID;
        string mName;

        internal CustomActionHeader(int inID, string inName)
        {
            mID = inID;
            mName = inName;
        }

        public int ID { get { return mID; } }
        public string Name { get { return mName; } }
    }


    /// <summary>
    /// Two public string fields with no checks, so either may be null.
    /// </summary>
    public class AnswerWithAdditionalText
    {
        public string AnswerIdentifier;
        public string AdditionalText;
    }

    /// <summary>
    /// Public fields with no validation; they default to zero until assigned.
    /// </summary>
    public class DisplayInfo
    {
        public int WidthPixels;
        public int HeightPixels;
        public float DiagonalInches;
        public float Density;
    }

    #endregion - Useful Data Structures -----------------------------------
}
