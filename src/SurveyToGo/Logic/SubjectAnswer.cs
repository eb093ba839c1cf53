/*
 * Holds one respondent's answer to one question and converts it between a single stored text form
 * and typed views: int, decimal and string lists, multi-topic int and decimal arrays, and
 * value-display pairs. Parsing is lazy: each typed getter splits the stored text on first read and
 * caches the array. Each typed setter stores an array, sets AnswerType, stamps the time and clears
 * the text, so the next read of the private mData property serialises that array back.
 * Other-specify text and answer comments use the same split-and-join scheme with a multi-character
 * delimiter. The SurveyObject overrides map the fields to a fixed, ordered list of named, typed
 * columns, and the static Fix methods normalise numeric Data columns in DataTables.
 */
using System;
using System.Text;
using System.Data;
using System.Globalization;
using System.Xml;
using System.Collections.Generic;
using System.Net20;
using System.Linq;
using System.Linq.Net20;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// A respondent's answer to one question. The stored form is always the single string _mData;
    /// the typed arrays (mChoices, mDecChoices, mStringChoices, mMultiChoicesIDs, mMultiDecChoices,
    /// mValueDisplay) are lazy views parsed from it on first read. A setter on a typed view clears
    /// _mData so that the next read of mData rebuilds the string from that view.
    /// </summary>
    public class SubjectAnswer : SurveyObject
    {
        #region Constructors

        /// <summary>
        /// In casef of text answer the data will be an object that will hold the string, otherwise its an handle of an semi colone sepaareted data and in order to get
        /// the string as an array you use the GetSemiColonColArray function.
        /// </summary>
        /// <param name="inInitValue"></param>
        /// <param name="inQuesID"></param>
        public SubjectAnswer(string inInitValue, int inQuesID)
        {
            // Passes false so that building an answer from a stored value does not stamp the time;
            // TimeStamp stays DateTime.MinValue, which GetColumnData writes out as NULL.
            setmData(inInitValue, false);
            mQuestionID = inQuesID;
        }

        /// <summary>
        /// Only the question is set; the data stays empty and IsNullAnswer keeps its initial true
        /// until something assigns an answer.
        /// </summary>
        public SubjectAnswer(int inQuesID)
        {
            mQuestionID = inQuesID;
        }

        /// <summary>
        /// Delegates to the question-ID constructor, so inQuestion must not be null because its ID
        /// is read here.
        /// </summary>
        public SubjectAnswer(Question inQuestion) : this(inQuestion.ID) { }

        /// <summary>
        /// Empty ctor is used when reading the data from DB
        /// </summary>
        public SubjectAnswer()
        {
        }

        #endregion

        #region Members

        /// <summary>
        /// Separates values in the single-level lists (ints, decimals, doubles) and separates
        /// choices within one topic in the multi-topic forms.
        /// </summary>
        protected const char kChoicesDelim = ',';
        /// <summary>
        /// Separates topics in the multi-topic forms, so "1,2;5" is two topics: the first holds 1
        /// and 2, the second holds 5.
        /// </summary>
        protected const char kChoicesMultiDelim = ';';
        /// <summary>
        /// Separates string choices, other-specify entries and comments. A multi-character token is
        /// used so that it is unlikely to appear inside free text.
        /// </summary>
        protected const string kAdditionalChoicesDelim = "_*%*_";
        protected const string kValueDisplayDelim = "_*^*_";

        public static readonly DateTime kMinAnswerDate = new DateTime(1602, 1, 1);
        /// <summary>
        /// Placeholder for a decimal topic that has no answer; IsEmptyTopics and AddPrevious rely
        /// on this value.
        /// </summary>
        public static readonly decimal kMissingDecimal = new decimal(-99999);

        /// <summary>
        /// Public and -1 until assigned; it is column 0 in the column list and is kept by both
        /// Reset overloads.
        /// </summary>
        public int mSubjectID = -1;
        /// <summary>
        /// -1 means unset; Reset(true) and ClearObject put it back to -1.
        /// </summary>
        protected int mAnswerIdx = -1;
        /// <summary>
        /// The stored form of the answer. An empty value means either that there is no answer or
        /// that a typed view holds values that the next mData read will serialise into it.
        /// </summary>
        protected string _mData = string.Empty;
        private int mQuestionID = -1;
        /// <summary>
        /// Starts true and is changed only through the property, Init, Clone or a column load;
        /// Reset(true) and ClearObject set it true again.
        /// </summary>
        private bool mIsNullAnswer = true;
        /// <summary>
        /// Kept as an int so that it maps directly to the int Deleted column; the Deleted property
        /// converts it to and from bool.
        /// </summary>
        private int mDeleted = 0;
        /// <summary>
        /// Despite its name, a positive value holds packed Duration and Visits (see Duration); -1
        /// means never set.
        /// </summary>
        private int mPrevQuesIdx = -1;
        private bool mVisited = false;
        /// <summary>
        /// Set by every typed setter. It decides which view AddPrevious and IsEmptyTopics read and
        /// which branch FixSubjectAnswerRow takes for a stored row.
        /// </summary>
        private eAnswerType mAnswerType = eAnswerType.None;
        /// <summary>
        /// Other-specify text. It is split lazily into mAdditionalChoices, and the
        /// AdditionalChoices setter empties it to mark that the array is the newer copy.
        /// </summary>
        private string mAdditionalText = string.Empty;

        //Members for data holding which will be occupied only when its used

        private int[] mChoices;
        /// <summary>
        /// These arrays are parse caches of _mData; null means either not parsed yet or already
        /// flushed back into the text.
        /// </summary>
        private decimal[] mDecChoices;
        private string[] mStringChoices;
        private int[][] mMultiChoicesIDs;
        private ValueDisplays mValueDisplay;
        private decimal[][] mMultiDecChoices;
        /// <summary>
        /// Lazy view of mAdditionalText, kept apart from the _mData views so that setmData leaves
        /// it alone.
        /// </summary>
        private string[] mAdditionalChoices;
        /// <summary>
        /// Lazy view of mAnswerComment, split and joined with the same delimiter as the additional
        /// choices.
        /// </summary>
        private string[] mAdditonalComments;
        /// <summary>
        /// Bit set of eAnswerFlags values; the public Flags property exposes it as an int with the
        /// same bits.
        /// </summary>
        private uint mFlags = 0;

        /// <summary>
        /// DateTime.MinValue means never stamped; typed setters and the mData setter stamp
        /// DateTime.Now.
        /// </summary>
        protected DateTime mTimeStamp = DateTime.MinValue;

        /// <summary>
        /// Optional earlier data; HasData counts a non-empty value here as data.
        /// </summary>
        protected string mOldData;

        /// <summary>
        /// Column types by position. Entry i must describe the value that GetColumnData(i) returns
        /// and SetColumnData(i) accepts, and the array must be the same length as sNames (21
        /// entries each).
        /// </summary>
        private static Type[] sTypes = new Type[] { typeof(int),        typeof(int),        typeof(string),          typeof(int),
													typeof(bool),       typeof(int),        typeof(int),             typeof(bool),
													typeof(int),        typeof(string),     typeof(int),             typeof(DateTime),
                                                    typeof(string),     typeof(int),        typeof(int),             typeof(string),
                                                    typeof(string),     typeof(string),     typeof(string),          typeof(int),
                                                    typeof(int)
													};
        /// <summary>
        /// Column names by position. GetNumOfCols returns this length, so a new column needs an
        /// entry here, in sTypes and in both column switches, all at the same index.
        /// </summary>
        private static string[] sNames = new string[] { "SubjectID",    "AnswerIdx",     "Data",                  "QuestionID",
														"IsNullAnswer", "Deleted",       "PrevQuesIdx",           "Visited",
														"AnswerType",   "AdditionalText","Flags",                 "TimeStamp",
                                                        "OldData",      "IterationIdx",  "IterationID",           "IterationValue",
                                                        "IterationName","AnswerComment", "TopicsOrder",           "ScaleID",
                                                        "TopicScaleID"
														};

        /// <summary>
        /// -1 means no iteration. After a reader load its text is copied into mIterationValue when
        /// that value is empty.
        /// </summary>
        protected int mIterationIdx = -1;
        /// <summary>
        /// -1 is written to the database as NULL in GetColumnData.
        /// </summary>
        protected int mIterationID = -1;
        protected string mIterationValue = string.Empty;
        protected string mIterationName = string.Empty;
        protected string mAnswerComment = string.Empty;
        protected string mTopicsOrder = string.Empty;
        /// <summary>
        /// -1 means no scale; Reset(true) and ClearObject restore -1 for both scale fields.
        /// </summary>
        protected int mScaleID = -1;
        protected int mTopicScaleID = -1;

        /// <summary>
        /// Runs FixSubjectAnswerRow on every row of the table and joins the per-row reports.
        /// Returns true when at least one row changed.
        /// </summary>
        public static bool FixSubjectAnswerTable(DataTable ioTable, out string outFixedInfo)
        {
            bool fixed_data = false;
            outFixedInfo = null;
            StringBuilder fixed_info = new StringBuilder();

            foreach (DataRow row in ioTable.Rows)
            {
                string row_info;
                // FixSubjectAnswerRow is called first so that every row gets fixed even after an
                // earlier row already set the flag.
                fixed_data = FixSubjectAnswerRow(row, out row_info) || fixed_data;
                if (row_info != null) { fixed_info.Append(row_info); }
            }

            // When no row reported anything, outFixedInfo stays null rather than becoming an empty
            // string.
            if (fixed_info.Length > 0) { outFixedInfo = fixed_info.ToString(); }
            return fixed_data;
        }

        /// <summary>
        /// Same loop as FixSubjectAnswerTable, but over a given set of rows instead of a whole
        /// table.
        /// </summary>
        public static bool FixSubjectAnswerRows(DataRow[] ioRows, out string outFixedInfo)
        {
            bool fixed_data = false;
            outFixedInfo = null;
            StringBuilder fixed_info = new StringBuilder();

            foreach (DataRow row in ioRows)
            {
                string row_info;
                // FixSubjectAnswerRow is called before the || test so that no row is skipped once
                // fixed_data is already true.
                fixed_data = FixSubjectAnswerRow(row, out row_info) || fixed_data;
                if (row_info != null) { fixed_info.Append(row_info); }
            }

            if (fixed_info.Length > 0) { outFixedInfo = fixed_info.ToString(); }
            return fixed_data;
        }

        /// <summary>
        /// Normalises a stored numeric answer in place. Int answers that are whole numbers are
        /// rewritten as plain integers (for example "5.0" becomes "5"), and a NaN becomes an empty
        /// string. MultiInt answers are re-serialised through decimals. Returns true only when the
        /// Data column changed. Parse errors are written to outFixedInfo rather than thrown.
        /// </summary>
        public static bool FixSubjectAnswerRow(DataRow ioRow, out string outFixedInfo)
        {
            bool fixed_data = false;
            outFixedInfo = null;
            StringBuilder fixed_info = new StringBuilder();

            // Both columns are read with casts before the try block, so only failures inside the
            // try are recorded in outFixedInfo.
            int ans_type = (int)ioRow["AnswerType"];
            int qid = (int)ioRow["QuestionID"];

            try
            {
                string old_ans = null;
                string new_ans = null;

                if (ans_type == (int)eAnswerType.Int)
                {
                    // DBNull.ToString gives an empty string, so a NULL Data cell is skipped by the
                    // next test.
                    old_ans = ioRow["Data"].ToString();
                    if (old_ans != string.Empty)
                    {
                        // Parsed as a double first, so that values written in exponent or
                        // fractional form still parse; the decimal conversion afterwards detects
                        // whether the value is integral.
                        double old_dbl = double.Parse(old_ans, CultureInfo.InvariantCulture);
                        // "NaN" is accepted by double.Parse under the invariant culture; such a
                        // value is replaced by an empty string instead of a number.
                        if (!double.IsNaN(old_dbl))
                        {
                            // Example: "5.0" parses to 5, the floor equals the value, and new_ans
                            // becomes "5". "5.5" fails the floor test, new_ans stays null, and the
                            // row is left as it is.
                            decimal old_val = Convert.ToDecimal(old_dbl);
                            // Non-integral values are left unchanged, because new_ans stays null.
                            if ((decimal.Floor(old_val) == old_val))
                            {
                                // Convert.ToInt64 can throw on magnitudes beyond long; the catch
                                // below then records the exception instead of changing the row.
                                new_ans = XmlConvert.ToString(Convert.ToInt64(old_val));
                            }
                        }
                        else
                            new_ans = "";
                    }
                }
                else if (ans_type == (int)eAnswerType.MultiInt)
                {
                    // MultiInt rows hold a comma list, which is rebuilt value by value.
                    old_ans = ioRow["Data"].ToString();

                    if (old_ans != string.Empty)
                    {
                        int num_of_choices;
                        // SplitChoicesDouble drops entries that do not parse, so "1,x,3" comes
                        // back as [1, 3] and is rewritten as "1,3,".
                        double[] old_choices = SplitChoicesDouble(old_ans, out num_of_choices);

                        // A list that yields no values leaves new_ans null, so the row is not
                        // touched.
                        if (old_choices != null && old_choices.Length > 0)
                        {
                            // Example: "2.0,3.5" becomes [2, 3.5] and serialises as "2,3.5,".
                            decimal[] new_choices = new decimal[old_choices.Length];

                            for (int i = 0; i < old_choices.Length; i++)
                            {
                                decimal old_val = Convert.ToDecimal(old_choices[i]);

                                // Floor of an integral decimal drops trailing scale, so for
                                // example 3.0 serialises as "3".
                                if (decimal.Floor(old_val) == old_val)
                                {
                                    old_val = decimal.Floor(old_val);
                                }

                                new_choices[i] = old_val;
                            }

                            // BuildString writes a trailing comma after every value, so "1,2" is
                            // compared against "1,2," and counts as changed.
                            new_ans = BuildString(new_choices);
                        }
                    }
                }

                // The row is written only when the text actually differs, so running the fix again
                // on the same data reports nothing.
                if (new_ans != null && new_ans != old_ans)
                {
                    ioRow["data"] = new_ans;
                    // Each change is reported with its question ID and the old and new text, one
                    // line per row.
                    fixed_info.AppendFormat("qid[{0}] was changed from: [{1}] to [{2}]\r\n", qid, old_ans, new_ans);
                    fixed_data = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure inside the try is written to the report instead of thrown, so the
                // loops in the table and array versions carry on with the next row.
                fixed_info.AppendFormat("qid[{0}] Exception: [{1}]\r\n", qid, ex);
            }

            if (fixed_info.Length > 0) { outFixedInfo = fixed_info.ToString(); }
            return fixed_data;
        }

        protected override string DisplayName
        {
            // Adds the subject, question and answer index to the base name, so messages can
            // identify which answer they refer to.
            get { return base.DisplayName + string.Format(" SubjectID[{0}] QID[{1}] AID[{2}]", mSubjectID, mQuestionID, mAnswerIdx); }
        }

        #endregion

        #region Clone

        /// <summary>
        /// Cloning first flushes any live typed view into the string (see the mData getter), then
        /// copies the string. Typed views are not shared with the copy.
        /// </summary>
        public SubjectAnswer Clone()
        {
            // Passing null makes the other overload build a new instance with the same question
            // ID.
            return Clone(null);
        }

        /// <summary>
        /// Clones the object and copies the internal data to the cloned one
        /// </summary>
        /// <returns></returns>
        public SubjectAnswer Clone(SubjectAnswer myCopy)
        {
            // A caller may pass an existing instance to be overwritten; fields that are not
            // assigned below keep the values that instance already had.
            if (myCopy == null)
            {
                myCopy = new SubjectAnswer(mQuestionID);
            }

            // The cached counters are copied as they are; they are caches of the data, so they can
            // also be recomputed from it.
            myCopy.mNumOfChoices = mNumOfChoices;
            myCopy.mHighestNumOfMultiChoices = mHighestNumOfMultiChoices;
            myCopy.mNumOfAdditionalChoices = mNumOfAdditionalChoices;
            myCopy.mNumOfAdditionalComments = mNumOfAdditionalComments;

            myCopy.mSubjectID = mSubjectID;
            myCopy.mAnswerIdx = mAnswerIdx;
            myCopy.mQuestionID = mQuestionID;
            myCopy.mIsNullAnswer = mIsNullAnswer;
            myCopy.mDeleted = mDeleted;
            myCopy.mPrevQuesIdx = mPrevQuesIdx;
            myCopy.mVisited = mVisited;
            myCopy.mAnswerType = mAnswerType;
            myCopy.mFlags = mFlags;
            myCopy.mTimeStamp = mTimeStamp;
            myCopy.mOldData = (mOldData == null) ? null : mOldData;

            myCopy.mIterationIdx = mIterationIdx;
            myCopy.mIterationID = mIterationID;
            myCopy.mIterationValue = mIterationValue;
            myCopy.mIterationName = mIterationName;
            myCopy.mTopicsOrder = mTopicsOrder;
            myCopy.mScaleID = mScaleID;
            myCopy.mTopicScaleID = mTopicScaleID;
            
            //copy the data from the members, in case that we created them. if the data is in the string we shall copy it

            if (_mData == string.Empty && mChoices != null)
            {
                GenerateDataFromChoices();
            }

            if (_mData == string.Empty && mMultiChoicesIDs != null)
            {
                GenerateDataFromMultiChoices();
            }

            if (_mData == string.Empty && mMultiDecChoices != null)
            {
                GenerateDataFromMultiChoicesDec();
            }

            if (_mData == string.Empty && mDecChoices != null)
            {
                GenerateDataFromDecChoices();
            }

            if (_mData == string.Empty && mStringChoices != null)
            {
                GenerateDataFromStringChoices();
            }

            if (_mData == string.Empty && mValueDisplay != null)
            {
                GenerateDataFromValueDisplay();
            }

            // This runs after the rebuild steps above so that the copy receives the latest choices
            // as text.
            myCopy._mData = string.Copy(_mData);

            // Additional text and comments are flushed in the same way, so the copy receives text
            // and no cached arrays.
            if (mAdditionalText == string.Empty && mAdditionalChoices != null)
            {
                GenerateAdditionalTextFromAdditionalChoices();
            }

            if (mAnswerComment == string.Empty && mAdditonalComments != null)
            {
                GenerateAnswerCommentFromAdditionalComments();
            }

            if (mAdditionalText != null)
            {
                myCopy.mAdditionalText = string.Copy(mAdditionalText);
            }

            if (mAnswerComment != null)
            {
                myCopy.mAnswerComment = mAnswerComment;
            }

            return myCopy;
        }

        #endregion

        #region Init

        /// <summary>
        /// Short form: iteration index -1, flags 0 and Visited true are passed on to the full Init.
        /// </summary>
        public void Init(int inQuestionID, int inSubjectID, string inData, string inAdditionalData, string inAnswerComment, bool inIsNullAns, int inScaleID, int inTopicScaleID, string inTopicsOrder, string inIterationValue)
        {
            Init(inQuestionID, inSubjectID, inData, inAdditionalData, inAnswerComment, inIsNullAns, inScaleID, inTopicScaleID, -1, 0, true, inTopicsOrder, inIterationValue);
        }

        /// <summary>
        /// Replaces the data, additional text and comment strings directly and drops every parsed
        /// view, so the views are rebuilt lazily from these strings. The timestamp is left
        /// unchanged.
        /// </summary>
        public void Init(int inQuestionID, int inSubjectID, string inData, string inAdditionalData, string inAnswerComment, bool inIsNullAns, int inScaleID, int inTopicScaleID, int iterationId, uint inFlags, bool inVisited, string inTopicsOrder, string inIterationValue)
        {
            mQuestionID = inQuestionID;
            mSubjectID = inSubjectID;
            Visited = inVisited;

            // Assigned directly rather than through setmData; the typed views are cleared
            // explicitly a few steps below.
            _mData = inData;

            mAdditionalText = inAdditionalData;

            mIsNullAnswer = inIsNullAns;

            mChoices = null;
            mMultiChoicesIDs = null;
            mMultiDecChoices = null;
            mDecChoices = null;
            mStringChoices = null;
            mAdditionalChoices = null;
            mAdditonalComments = null;
            mValueDisplay = null;

            mAnswerComment = inAnswerComment;

            ScaleID = inScaleID;
            TopicScaleID = inTopicScaleID;
            // The iterationId argument is stored as the iteration index, not as mIterationID,
            // which keeps its value.
            mIterationIdx = iterationId;
            mFlags = inFlags;
            mTopicsOrder = inTopicsOrder;
            // Drops the cached topic-position map so that it is rebuilt from the new order string
            // on next use.
            mTopicsOrderDic = null;
            mIterationValue = inIterationValue;
        }

        #endregion

        #region Properties

        public int AnswerIdx
        {
            get { return mAnswerIdx; }
            set { mAnswerIdx = value; }
        }

        /// <summary>
        /// Convert.ToInt16 maps true to 1 and false to 0, the form stored in the Deleted column.
        /// </summary>
        public bool Deleted
        {
            get { return Convert.ToBoolean(mDeleted); }
            set { mDeleted = Convert.ToInt16(value); }
        }

        public bool IsNullAnswer
        {
            get { return mIsNullAnswer; }
            set { mIsNullAnswer = value; }
        }

        public int PrevQuesIdx
        {
            get { return mPrevQuesIdx; }
            set { mPrevQuesIdx = value; }
        }

        public bool HasDuration
        {
            // -1 means never set, and Reset turns -1 into 0. Only a positive value is read as
            // packed duration and visits.
            get { return mPrevQuesIdx > 0; }
        }

        /// <summary>
        /// Returns only the low 16 bits of the packed value. For example, 196858 &amp; 0xFFFF =
        /// 250.
        /// </summary>
        public ushort Duration
        {
            get 
            {
                if (!HasDuration)
                {
                    return 0;
                }
                return (ushort)(mPrevQuesIdx & 0xFFFF); 
            }
            // mPrevQuesIdx packs two 16-bit fields: the low 16 bits hold Duration and the high 16
            // bits hold Visits. For example, Visits 3 and Duration 250 give 3*65536 + 250 =
            // 196858. The setter keeps the upper half, when packed data is present, and adds the
            // new low half.
            set { mPrevQuesIdx = (HasDuration ? (mPrevQuesIdx & (0xFFFF << 16)) : 0) + value; }
        }

        /// <summary>
        /// Returns the high 16 bits of the packed value. For example, 196858 &gt;&gt; 16 = 3.
        /// </summary>
        public ushort Visits
        {
            get
            {
                if (!HasDuration)
                {
                    return 0;
                }
                return (ushort)(mPrevQuesIdx >> 16);
            }
            // Rebuilds the packed value from the current Duration. HasDuration treats any value of
            // 0 or less as "no data", so when Visits is set first on a fresh answer Duration reads
            // 0.
            set { mPrevQuesIdx = Duration + (value << 16); }
        }

        public int QuestionID
        {
            get { return mQuestionID; }
            set { mQuestionID = value; }
        }

        public bool Visited
        {
            get { return mVisited; }
            set { mVisited = value; }
        }

        public DateTime TimeStamp
        {
            get { return mTimeStamp; }
            set { mTimeStamp = value; }
        }

        public string OldData
        {
            get { return mOldData; }
            set { mOldData = value; }
        }

        /// <summary>
        /// The cast keeps the bit pattern, so a flag set through the uint field reads back with the
        /// same bits here.
        /// </summary>
        public int Flags
        {
            get { return (int)mFlags; }
            set { mFlags = (uint)value; }
        }

        public int IterationIdx
        {
            get { return mIterationIdx; }
            set { mIterationIdx = value; }
        }

        public int IterationID
        {
            get { return mIterationID; }
            set { mIterationID = value; }
        }

        public string IterationValue
        {
            get { return mIterationValue; }
            set { mIterationValue = value; }
        }

        public string IterationName
        {
            get { return mIterationName; }
            set { mIterationName = value; }
        }

        protected override bool SanitizeRTL { get { return true; } }

        protected override void AfterLoadFromNestedReader()
        {
            // Older rows may carry only an iteration index, so the index text stands in as the
            // iteration value.
            if (string.IsNullOrEmpty(mIterationValue) && mIterationIdx != -1)
            {
                mIterationValue = mIterationIdx.ToString();
            }
        }

        /// <summary>
        /// Same rule as after a nested load: when there is no iteration value but there is an
        /// index, the index text is used.
        /// </summary>
        protected override void AfterLoadFromReader()
        {
            if (string.IsNullOrEmpty(mIterationValue) && mIterationIdx != -1)
            {
                mIterationValue = mIterationIdx.ToString();
            }
        }

        /// <summary>
        /// Cache for TopicsProperOrder; null means not built yet or invalidated by a change to
        /// mTopicsOrder.
        /// </summary>
        private Dictionary<int, int> mTopicsOrderDic;
        /// <summary>
        /// Maps a topic ID to its position in mTopicsOrder. For example, "7,3,9" gives {7:0, 3:1,
        /// 9:2}. Built once and cached; the TopicsOrder setter and the Init* methods reset the
        /// cache. A duplicate ID keeps its last position.
        /// </summary>
        private Dictionary<int, int> TopicsProperOrder
        {
            get
            {
                // When mTopicsOrder is empty and nothing is cached, the property returns null, and
                // GetTopicProperIndex falls back to topic indexes.
                if (mTopicsOrderDic == null && !string.IsNullOrEmpty(mTopicsOrder))
                {
                    int numOfChoices;

                    int[] topicsProperOrder = SubjectAnswer.SplitChoices(mTopicsOrder, out numOfChoices);
                    // SplitChoices drops entries that are not integers, so positions count only
                    // parsed IDs; for example, "7,x,9" gives {7:0, 9:1}.
                    mTopicsOrderDic = new Dictionary<int, int>(numOfChoices);

                    for (int answerIndex = 0; answerIndex < numOfChoices; answerIndex++)
                    {
                        mTopicsOrderDic[topicsProperOrder[answerIndex]] = answerIndex;
                    }
                }

                return mTopicsOrderDic;
            }
        }

        /// <summary>
        /// Uses the stored order only when it covers at least inCountOfAnswers topics; otherwise it
        /// falls back to the topic's own Index. A topic missing from the stored order is placed
        /// after all listed topics.
        /// </summary>
        public int GetTopicProperIndex(Topic inTopic, int inCountOfAnswers)
        {
            // Example with stored order "7,3,9" and inCountOfAnswers 3: topic 3 gives 1, and topic
            // 5 gives 3 (after the last listed). With inCountOfAnswers 4 the map is too short and
            // topic.Index is returned.
            int result;

            Dictionary<int, int> dic = TopicsProperOrder;

            if (dic != null && dic.Count >= inCountOfAnswers)
            {
                if (!dic.TryGetValue(inTopic.ID, out result))
                {
                    result = TopicsProperOrder.Count;
                }
            }
            else
            {
                result = inTopic.Index;
            }

            return result;
        }

        public string TopicsOrder
        {
            get
            {
                return mTopicsOrder;
            }
            set
            {
                // The setter always drops the cached map, even if the new text is the same as the
                // old one.
                mTopicsOrder = value;
                mTopicsOrderDic = null;
            }
        }

        public int ScaleID
        {
            get { return mScaleID; }
            set { mScaleID = value; }
        }

        public int TopicScaleID
        {
            get { return mTopicScaleID; }
            set { mTopicScaleID = value; }
        }

        /// <summary>
        /// Bit values that combine into mFlags; each has its own bool property below.
        /// </summary>
        [Flags]
        public enum eAnswerFlags { 
            None=0, 
            DoNotUseForScore=1, 
            DoNotReportComment=2, 
            DoNotReportOtherSpec=4, 
            SetOnVersionChange=8,
            HasCode=16,
            IsCatchProp=32,
        }

        // type = elocType.ei_bool
        [CodeGen]
        public bool DoNotUseForScore
        {
            // Each flag property reads or writes its single eAnswerFlags bit of mFlags through
            // Utils.IsFlagSet and Utils.UpdateFlags.
            get { return Utils.IsFlagSet(mFlags, (uint)eAnswerFlags.DoNotUseForScore); }
            set { Utils.UpdateFlags(ref mFlags, (uint)eAnswerFlags.DoNotUseForScore, value); }
        }

        // type = elocType.ei_bool
        [CodeGen]
        public bool DoNotReportComment
        {
            get { return Utils.IsFlagSet(mFlags, (uint)eAnswerFlags.DoNotReportComment); }
            set { Utils.UpdateFlags(ref mFlags, (uint)eAnswerFlags.DoNotReportComment, value); }
        }

        // type = elocType.ei_bool
        [CodeGen]
        public bool DoNotReportOtherSpec
        {
            get { return Utils.IsFlagSet(mFlags, (uint)eAnswerFlags.DoNotReportOtherSpec); }
            set { Utils.UpdateFlags(ref mFlags, (uint)eAnswerFlags.DoNotReportOtherSpec, value); }
        }

        // type = elocType.ei_bool
        [CodeGen]
        public bool HasCode
        {
            // HasCode is the only flag that a partial Reset clears; the other bits survive until a
            // full reset.
            get { return Utils.IsFlagSet(mFlags, (uint)eAnswerFlags.HasCode); }
            set { Utils.UpdateFlags(ref mFlags, (uint)eAnswerFlags.HasCode, value); }
        }

        // type = elocType.ei_bool
        [CodeGen]
        public bool IsCatchProp
        {
            get { return Utils.IsFlagSet(mFlags, (uint)eAnswerFlags.IsCatchProp); }
            set { Utils.UpdateFlags(ref mFlags, (uint)eAnswerFlags.IsCatchProp, value); }
        }

        // type = elocType.ei_bool
        [CodeGen]
        public bool SetOnVersionChange
        {
            get { return Utils.IsFlagSet(mFlags, (uint)eAnswerFlags.SetOnVersionChange); }
            set { Utils.UpdateFlags(ref mFlags, (uint)eAnswerFlags.SetOnVersionChange, value); }
        }

        #endregion

        #region Data

        /// <summary>
        /// Rebuild order matters: the first non-null view whose rebuild fills _mData wins, and each
        /// Generate call also nulls its own view. Only one view is expected to be live at a time,
        /// because each typed setter empties _mData and setmData nulls all of them.
        /// </summary>
        private string mData
        {
            get
            {
                //assuming that after we used the data member we cleared all the others and generated the string with everything

                if (_mData == string.Empty && mChoices != null)
                {
                    GenerateDataFromChoices();
                }

                if (_mData == string.Empty && mMultiChoicesIDs != null)
                {
                    GenerateDataFromMultiChoices();
                }

                if (_mData == string.Empty && mMultiDecChoices != null)
                {
                    GenerateDataFromMultiChoicesDec();
                }

                if (_mData == string.Empty && mDecChoices != null)
                {
                    GenerateDataFromDecChoices();
                }

                if (_mData == string.Empty && mStringChoices != null)
                {
                    GenerateDataFromStringChoices();
                }

                if (_mData == string.Empty && mValueDisplay != null)
                {
                    GenerateDataFromValueDisplay();
                }

                // Example: after ChoicesNums = [4, 7], the first read turns _mData into "4,7," and
                // drops mChoices; the next ChoicesNums read parses "4,7," again.
                return _mData;
            }
            set
            {
                // Writing through mData stamps the time; the column loader calls setmData with
                // false instead.
                setmData(value, true);
            }
        }

        /// <summary>
        /// Assigning the string makes every parsed view stale, so all of them are dropped and
        /// parsed again from the new string on demand. The additional-choices and comment views are
        /// kept because they derive from other fields.
        /// </summary>
        private void setmData(string value, bool inSetTimestamp)
        {
            _mData = value;

            if (inSetTimestamp)
            {
                // DateTime.Now is local time, while DateTimeAnswer stores its value as UTC
                // file-time ticks.
                mTimeStamp = DateTime.Now;
            }

            mChoices = null;
            mMultiChoicesIDs = null;
            mMultiDecChoices = null;
            mDecChoices = null;
            mStringChoices = null;
            mValueDisplay = null;
        }

        /// <summary>
        /// Returns the text without flushing views, so it can read empty while a typed view still
        /// holds values that mData would return.
        /// </summary>
        public string DataRaw
        {
            get
            {
                return _mData;
            }
        }

        /// <summary>
        /// True when any of the data, old data, additional text or comment holds text. IsEmpty
        /// reads mData, so pending typed views count as data.
        /// </summary>
        public bool HasData
        {
            get
            {
                return !(IsEmpty() && (mOldData == null || mOldData == string.Empty) &&
                       (mAdditionalText == null || mAdditionalText == string.Empty) &&
                       (mAnswerComment == null || mAnswerComment == string.Empty));
            }
        }

        public string AnsForCodeGen
        {
            // A plain pass-through to mData that leaves AnswerType unchanged; the setter still
            // stamps the time.
            get { return mData; }
            set { mData = value; }
        }

        [CodeGen]
        public string TextAnswer
        {
            get { return mData; }
            set
            {
                // AnswerType is set before the data; this setter and the other typed setters below
                // all follow that order.
                AnswerType = eAnswerType.String;
                mData = value;
            }
        }

        [CodeGen]
        public string PositionTopicsOnImageAnswer
        {
            get { return mData; }
            set
            {
                AnswerType = eAnswerType.PositionTopicsOnImage;
                mData = value;
            }
        }

        /// <summary>
        /// Reading mData flushes any pending typed view first, so choices set through a setter
        /// still count as data.
        /// </summary>
        public bool IsEmpty()
        {
            // Null also counts as empty; a null can reach _mData through Init or the string
            // constructor.
            return mData == string.Empty || mData == null;
        }

        [CodeGen]
        public DateTime DateTimeAnswer
        {
            get { return GetDateTime(); }
            set
            {
                // Setting the type first means that even the MinValue date is stored as a tick
                // count with type DateTime.
                AnswerType = eAnswerType.DateTime;
                // Dates are stored as a UTC file-time tick count in text form. GetDateTime reads
                // this format last, after checking for legacy formats.
                mData = value.ToFileTimeUtc().ToString();
            }
        }

        [CodeGen]
        public decimal DecAnswer
        {
            // XmlConvert.ToDecimal throws a FormatException on empty or non-numeric text; there is
            // no fallback in this getter.
            get { return XmlConvert.ToDecimal(mData); }
            set
            {
                AnswerType = eAnswerType.Decimal;
                // XmlConvert writes the invariant form, so 1.5 is stored as "1.5" under every
                // culture.
                mData = XmlConvert.ToString(value);
            }
        }

        [CodeGen]
        public int NumAnswer
        {
            // int.Parse throws on empty text and on "5.0"; FixSubjectAnswerRow rewrites
            // whole-number Int data such as "5.0" to "5", a form this parse accepts.
            get { return int.Parse(mData); }
            set
            {
                AnswerType = eAnswerType.Int;
                mData = value.ToString();
            }
        }

        [CodeGen]
        public int IDAnswer
        {
            get { return NumAnswer; }
            set
            {
                NumAnswer = value;
                // NumAnswer sets AnswerType to Int first, so this assignment has to come after it
                // to leave the type as Answer.
                AnswerType = eAnswerType.Answer;
            }
        }

        public eAnswerType AnswerType
        {
            get { return mAnswerType; }
            set { mAnswerType = value; }
        }

        public MultiTopicOtherSpecifyData GetOtherSpecAnswersTopicChoices(Question inQuestion)
        {
            // Reads mAdditionalText directly, without flushing the mAdditionalChoices array into
            // it.
            return MultiTopicOtherSpecifyData.CreateFromString(inQuestion, mAdditionalText);
        }

        public void SetOtherSpecAnswersTopicChoices(MultiTopicOtherSpecifyData inOtherSpecify)
        {
            // Goes through the private AdditionalText setter, which also drops the cached
            // mAdditionalChoices.
            AdditionalText = inOtherSpecify.ToString();
        }

        public MultiOtherSpecifyDataChoices GetOtherSpecAnswersChoices(Question inQuestion)
        {
            return GetOtherSpecAnswersChoices(inQuestion, null);
        }

        public MultiOtherSpecifyDataChoices GetOtherSpecAnswersChoices(Question inQuestion, bool? inConvertToLocal)
        {
            // The current choice IDs are passed along with the text; reading them parses the data
            // if needed.
            return MultiOtherSpecifyData.CreateFromString(inQuestion, mAdditionalText,
                inConvertToLocal, ChoicesIDs);
        }

        public MultiOtherSpecifyDataChoices GetOtherSpecAnswersChoicesOverrideChoicesIDs(Question inQuestion, bool? inConvertToLocal, int[] inAnswerIDs)
        {
            if (!string.IsNullOrEmpty(mAdditionalText))
            {
                return MultiOtherSpecifyData.CreateFromString(inQuestion, mAdditionalText, inConvertToLocal, inAnswerIDs);
            }

            // Without other-specify text, each supplied ID maps to an empty string. Dictionary.Add
            // throws if inAnswerIDs holds the same ID twice.
            Dictionary<int, string> choicesIDs = new Dictionary<int, string>();
            foreach (int choiceID in inAnswerIDs)
            {
                choicesIDs.Add(choiceID, "");
            }

            return new MultiOtherSpecifyDataChoices(inQuestion, choicesIDs, "");
        }

        public void SetOtherSpecAnswersChoices(MultiOtherSpecifyDataChoices inOtherSpecify)
        {
            // The answer itself is passed to ToString, so the serialised form can depend on this
            // answer's data.
            AdditionalText = inOtherSpecify.ToString(this);
        }

        public void SetOtherSpecAnswersChoicesOverrideChoicesIDs(MultiOtherSpecifyDataChoices inOtherSpecify, int[] inAnswerIDs)
        {
            AdditionalText = inOtherSpecify.InnerToString(this, inAnswerIDs, false);
        }

        public MultiOtherSpecifyDataValueDisplay GetOtherSpecAnswersValueDisplay(Question inQuestion)
        {
            return GetOtherSpecAnswersValueDisplay(inQuestion, false);
        }

        public MultiOtherSpecifyDataValueDisplay GetOtherSpecAnswersValueDisplay(Question inQuestion, bool inConvertToLocal)
        {
            // Reading ValueDisplay parses the data into value-display pairs when they are not
            // cached yet.
            return MultiOtherSpecifyData.CreateFromString(inQuestion, mAdditionalText,
                inConvertToLocal, ValueDisplay);
        }

        public void SetOtherSpecAnswersValueDisplay(MultiOtherSpecifyDataValueDisplay inOtherSpecify)
        {
            AdditionalText = inOtherSpecify.ToString(this);
        }

        public void SetAdditionalText(string inText, bool inConvertToLocal)
        {
            // With inConvertToLocal, a number written in the current culture is stored in
            // invariant form; otherwise the text is stored as given.
            AdditionalText = HandleAdditionalText_ConvertToInvariant(inText, inConvertToLocal);
        }

        public string AdditionalTextRaw
        {
            get
            {
                return mAdditionalText;
            }
            set
            {
                mAdditionalText = value;
            }
        }

        public string GetAdditionalText(Question inQuestion)
        {
            return GetAdditionalText(inQuestion, null);
        }

        public string GetAdditionalText(Question inQuestion, bool? inConvertToLocalOverride)
        {
            // result starts as the raw text; if the text is still empty after the flush below,
            // that value is what is returned.
            string result = mAdditionalText;
            if (mAdditionalText == string.Empty && mAdditionalChoices != null)
            {
                GenerateAdditionalTextFromAdditionalChoices();
            }

            if (!string.IsNullOrEmpty(mAdditionalText))
            {
                // For list-source questions the text is resolved against ValueDisplay; for all
                // other question types it is resolved against the choice IDs.
                if (inQuestion.QuestionType == eQuestionType.eqtListSource)
                {
                    // A null override means false here, while the choices branch below passes a
                    // null override on as null.
                    result = GetOtherSpecAnswersValueDisplay(inQuestion, inConvertToLocalOverride.HasValue ? inConvertToLocalOverride.Value : false).GetPlainText(this);
                }
                else
                {
                    result = GetOtherSpecAnswersChoices(inQuestion, inConvertToLocalOverride).GetPlainText(this);
                }
            }

            return result;
        }

        #endregion

        #region AdditionalText

        /// <summary>
        /// Write-only, so every internal write also invalidates the cached additional choices;
        /// reads use mAdditionalText or AdditionalTextRaw.
        /// </summary>
        private string AdditionalText
        {
            set
            {
                mAdditionalText = value;
                mAdditionalChoices = null;
            }
        }

        /// <summary>
        /// given a string (numeric) of "123.456" to output "123,456" (or "123.456" if not in a decimal culture)
        /// </summary>
        /// <param name="inText"></param>
        /// <returns></returns>
        [System.Diagnostics.DebuggerHidden]
        internal static string HandleAdditionalText_ConvertToLocal(string inText, bool inConvertToLocal)
        {
            string newText = inText;
            // Empty text or a false flag returns the input as it is.
            if (inConvertToLocal && !string.IsNullOrEmpty(inText))
            {
                try
                {
                    newText = XmlConvert.ToDouble(inText).ToString();
                }
                catch
                {
                }
            }
            return newText;
        }

        /// <summary>
        /// given a numeric string value "123,456" to output "123.456" (or variations on local culture)
        /// </summary>
        /// <param name="inText"></param>
        /// <returns></returns>
        [System.Diagnostics.DebuggerHidden]
        internal static string HandleAdditionalText_ConvertToInvariant(string inText, bool inConvertToLocal)
        {
            string newText = inText;
            if (inConvertToLocal && !string.IsNullOrEmpty(inText))
            {
                try
                {
                    // double.Parse reads the current culture and XmlConvert writes the invariant
                    // form; the reverse of the local conversion above. A failed parse leaves the
                    // text unchanged.
                    newText = XmlConvert.ToString(double.Parse(inText));
                }
                catch
                {
                }
            }
            return newText;
        }

        #endregion

        #region AnswerComment

        public string AnswerComment
        {
            // The getter flushes a pending comments array into mAnswerComment first, the same way
            // mData flushes the typed views.
            get
            {
                //assuming that after we used the data member we cleared all the others and generated the string with everything
                if ((this.mAnswerComment == string.Empty) && (this.mAdditonalComments != null))
                {
                    this.GenerateAnswerCommentFromAdditionalComments();
                }

                return this.mAnswerComment;
            }
            set
            {
                mAnswerComment = value;
                // Setting the text drops the comments array, so that AdditionalComments splits the
                // new text on its next read.
                mAdditonalComments = null;
            }
        }

        #endregion AnswerComment

        #region For multi_choice

        /// <summary>
        /// 0 means unknown; the getter below recomputes it when there is data.
        /// </summary>
        protected int mHighestNumOfMultiChoices;

        protected int mLowestNumOfMultiChoices = int.MaxValue;

        public int HighestNumOfMultiChoices
        {
            get
            {
                if ((mHighestNumOfMultiChoices == 0) && (mData != string.Empty))
                {
                    // The self-assignment parses the data, and the setter then recomputes the
                    // highest count and clears _mData for rebuilding. As side effects AnswerType
                    // becomes MultiMultiAnswer and TimeStamp is updated.
                    ChoicesMultiIDs = ChoicesMultiIDs;   // Generate data from members
                }

                return mHighestNumOfMultiChoices;
            }
        }

        protected int mNumOfChoices;
        public int NumOfChoices
        {
            get
            {
                // Zero is treated as "not computed", so an answer whose text parses to no values
                // is parsed again on every call.
                if (mNumOfChoices == 0 && mData != string.Empty)
                {
                    // The getter also writes mNumOfChoices through its out parameter on a first
                    // parse; this assignment then stores the same length.
                    mNumOfChoices = ChoicesNums.Length;     //calling property causes to recalculate
                }
                return mNumOfChoices;
            }
        }

        protected int mNumOfStringChoices;

        public int NumOfStringChoices
        {
            get
            {
                // String choices keep their own counter, separate from mNumOfChoices.
                if (mNumOfStringChoices == 0 && mData != string.Empty)
                {
                    mNumOfStringChoices = StringChoices.Length;     //calling property causes to recalculate
                }
                return mNumOfStringChoices;
            }
        }

        protected int mNumOfAdditionalChoices;

        public int NumOfAdditonalChoices
        {
            get
            {
                // Tests the raw text, so an additional-choices array that was set but not flushed
                // yet does not trigger a recount here.
                if (mNumOfAdditionalChoices == 0 && mAdditionalText != string.Empty)
                {
                    mNumOfAdditionalChoices = AdditionalChoices.Length;     //calling property causes to recalculate
                }
                return mNumOfAdditionalChoices;
            }
        }

        protected int mNumOfAdditionalComments;

        public int NumOfAdditionalComments
        {
            get
            {
                // Tests the raw comment text in the same way as the additional-choices count.
                if (mNumOfAdditionalComments == 0 && mAnswerComment != string.Empty)
                {
                    mNumOfAdditionalComments = AdditionalComments.Length;     //calling property causes to recalculate
                }
                return mNumOfAdditionalComments;
            }
        }

        #endregion

        public void Reset()
        {
            // A partial reset: the answer content is cleared, and flags, scales, type and
            // iteration data are kept.
            Reset(false);
        }

        public void Reset(bool inFullReset)
        {
            // All cached counters go back to 0 so that they are recomputed from the new, empty
            // data.
            mNumOfChoices = 0;
            mHighestNumOfMultiChoices = 0;
            mNumOfStringChoices = 0;
            mNumOfAdditionalChoices = 0;
            mNumOfAdditionalComments = 0;

            // Passes false, so clearing the answer does not stamp the time; setmData also drops
            // the six data views.
            setmData(string.Empty, false);
            // Assigned directly, so the additional-choices array is dropped separately below; the
            // comment text is cleared only on a full reset.
            mAdditionalText = string.Empty;

            mChoices = null;
            mMultiChoicesIDs = null;
            mMultiDecChoices = null;
            mDecChoices = null;
            mStringChoices = null;
            mAdditionalChoices = null;
            mValueDisplay = null;

            HasCode = false;

            // A packed duration and visits value that is already present survives a partial reset
            // unchanged.
            if (mPrevQuesIdx == -1)
            {
                mPrevQuesIdx = 0;
            }

            if (inFullReset)
            {
                mFlags = 0;
                mScaleID = -1;
                mTopicScaleID = -1;

                mTimeStamp = DateTime.MinValue;
                // Assigned through the property so that the cached topic-position map is dropped
                // as well.
                TopicsOrder = string.Empty;
                mAnswerIdx = -1;
                mAnswerType = eAnswerType.None;

                // The chained assignment sets both the iteration index and the iteration ID to -1;
                // mIterationValue is not touched.
                IterationIdx = mIterationID = -1;
                IterationName = string.Empty;

                IsNullAnswer = true;
                Visited = false;
                mAnswerComment = string.Empty;
                mOldData = null;

                mAdditonalComments = null;
            }
        }

        public bool ExistChoiceMultiID(int inChoiceID)
        {
            // Parsing never yields null (empty text gives an empty array), so the loop needs no
            // null check on the outer array.
            int[][] data = ChoicesMultiIDs;

            foreach (int[] ids in data)
            {
                // Null topics are skipped; the search stops at the first topic that holds the ID.
                if (ids != null && Array.IndexOf(ids, inChoiceID, 0, ids.Length) != -1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The topic is chosen by its position in the stored array, not by topic ID; an index past
        /// the end returns false.
        /// </summary>
        public bool ExistChoiceMultiIDForTopicIndex(int inTopicIndex, int inChoiceID)
        {
            int[][] data = ChoicesMultiIDs;

            if (data.Length > inTopicIndex)
            {
                int[] ids = data[inTopicIndex];

                if (ids != null && Array.IndexOf(ids, inChoiceID, 0, ids.Length) != -1)
                {
                    return true;
                }
            }

            return false;
        }

        public bool ExistChoiceMultiIDForTopic(Topic inTopic, int inChoiceID)
        {
            // The Choices wrapper picks this topic's entry; a null entry returns false.
            int[] data = GetChoicesMultiIDs().GetProperChoice(inTopic, null);

            if (data != null)
            {
                if (Array.IndexOf(data, inChoiceID, 0, data.Length) != -1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Works only on the given array and reads nothing from this answer.
        /// </summary>
        public bool ExistChoiceInChoices(int[] inChoices, int inChoiceID)
        {
            if (inChoices != null)
            {
                if (Array.IndexOf(inChoices, inChoiceID, 0, inChoices.Length) != -1)
                {
                    return true;
                }
            }

            return false;
        }

        public bool ExistChoiceID(int inChoiceID)
        {
            // Never null: after a setter assigns null, the getter parses the emptied text and
            // returns an empty array.
            int[] data = ChoicesIDs;
            return Array.IndexOf(data, inChoiceID, 0, data.Length) != -1;
        }

        public bool ExistChoiceDec(decimal inChoice)
        {
            // Decimal equality ignores scale, so 3.0 matches 3.
            decimal[] data = ChoicesDec;
            return Array.IndexOf(data, inChoice, 0, data.Length) != -1;
        }

        public bool ExistChoiceString(string inChoice)
        {
            string[] data = StringChoices;
            // Array.IndexOf on strings uses ordinal, case-sensitive equality.
            return Array.IndexOf(data, inChoice, 0, data.Length) != -1;
        }

        public bool ExistChoiceNum(int inChoice)
        {
            int[] data = ChoicesNums;
            return Array.IndexOf(data, inChoice, 0, data.Length) != -1;
        }

        public bool ExistAdditionalChoice(string inChoice)
        {
            // Only the first read can split the text; the second read returns the same cached
            // array.
            return Array.IndexOf(AdditionalChoices, inChoice, 0, AdditionalChoices.Length) != -1;
        }

        #region Choices

        /// <summary>
        /// The original choices function could not handle negative numbers.
        /// the new ChoicesNums function handle negative numbers (and zero)
        /// 
        /// issue - when a user wants to use 0 as their numbers (within a scale), there is no way to distinguish
        /// between when the app chooses 0 vs. the user chooses 0
        /// 
        /// see ChoicesIDs (used?) for a ChoicesNums function that throws out 0s and negatives
        /// </summary>
        public decimal[] ChoicesDec
        {
            // The getter is private because writing into the returned array does not mark the data
            // dirty; callers must assign through the setter, as SetChoiceDec does.
            private get
            {
                // Parses only when mDecChoices is null; otherwise the cached array, including any
                // in-place edits, is returned.
                GenerateDecChoicesFromData();

                return mDecChoices;
            }
            set
            {
                AnswerType = eAnswerType.MultiDecimal;
                mDecChoices = value;
                if (value != null)
                {
                    // mNumOfChoices is shared by the int, decimal and multi-decimal views, so it
                    // describes whichever view was set last.
                    mNumOfChoices = value.Length;
                }
                else
                {
                    mNumOfChoices = 0;
                }

                // Clearing _mData is what makes the mData getter serialise mDecChoices on its next
                // read.
                mTimeStamp = DateTime.Now;
                _mData = string.Empty;
            }
        }

        /// <summary>
        /// Only the multi-topic answer types merge; any other AnswerType leaves the answer
        /// unchanged.
        /// </summary>
        public void AddPrevious(Topics inTopics, SubjectAnswer inPrevious)
        {
            // Each branch reads the previous and current values, merges them and assigns the
            // result back through a setter, which sets the type, stamps the time and clears the
            // text. Reading inPrevious's views parses its data as a side effect.
            switch (AnswerType)
            {
                case eAnswerType.MultiString:
                    StringChoices = AddPrevious(inTopics, inPrevious.GetChoicesString(), GetChoicesString(), string.Empty);
                    break;
                case eAnswerType.MultiDecimal:
                    // kMissingDecimal marks an empty decimal topic, just as -1 does for ints and
                    // IDs below.
                    ChoicesDec = AddPrevious(inTopics, inPrevious.GetChoicesDec(), GetChoicesDec(), SubjectAnswer.kMissingDecimal);
                    break;
                case eAnswerType.MultiInt:
                    ChoicesNums = AddPrevious(inTopics, inPrevious.GetChoicesNums(), GetChoicesNums(), -1);
                    break;
                case eAnswerType.MultiAnswer:
                    ChoicesIDs = AddPrevious(inTopics, inPrevious.GetChoicesIDs(), GetChoicesIDs(), -1);
                    break;
                case eAnswerType.MultiMultiAnswer:
                    // For multi-topic IDs the placeholder is null, so only topics without any
                    // array take the previous value.
                    ChoicesMultiIDs = AddPrevious(inTopics, inPrevious.GetChoicesMultiIDs(), GetChoicesMultiIDs(), null);
                    break;
            }
        }

        /// <summary>
        /// Topic-aligned merge: wherever the new answer holds the default, or null, at a position,
        /// the previous answer's value at that position is used. Both arrays come back sorted by
        /// topic from GetSortedData, so the indexes line up.
        /// </summary>
        private T[] AddPrevious<T>(Topics inTopics, Choices<T> inOld, Choices<T> inNew, T inDefault)
        {
            T[] oldChoices = inOld.GetSortedData(inTopics, inDefault);
            T[] newChoices = inNew.GetSortedData(inTopics, inDefault);

            // oldChoices is read at the new array's positions, so it must be at least as long as
            // newChoices.
            for (int index = 0; index < newChoices.Length; index++)
            {
                // The null test covers strings and arrays, and Equals covers value placeholders;
                // the short-circuit keeps Equals from being called on null. Example: new [5, -1,
                // 7] and old [1, 2, 3] give [5, 2, 7].
                if (newChoices[index] == null || newChoices[index].Equals(inDefault))
                {
                    newChoices[index] = oldChoices[index];
                }
            }

            return newChoices;
        }

        public Choices<int> GetChoicesNums()
        {
            // Each Get* wrapper pairs this answer with the current view; reading the view parses
            // the data if needed.
            return new Choices<int>(this, ChoicesNums);
        }

        public Choices<int> GetChoicesIDs()
        {
            return new Choices<int>(this, ChoicesIDs);
        }

        public Choices<decimal> GetChoicesDec()
        {
            return new Choices<decimal>(this, ChoicesDec);
        }

        public Choices<string> GetChoicesString()
        {
            return new Choices<string>(this, StringChoices);
        }

        public Choices<string> GetAdditionalChoices()
        {
            return new Choices<string>(this, AdditionalChoices);
        }

        public Choices<string> GetAdditionalComments()
        {
            return new Choices<string>(this, AdditionalComments);
        }

        public Choices<int[]> GetChoicesMultiIDs()
        {
            return new Choices<int[]>(this, ChoicesMultiIDs);
        }

        public Choices<decimal[]> GetChoicesMultiDecimals()
        {
            return new Choices<decimal[]>(this, ChoicesMultiDec);
        }

        /// <summary>
        /// Needed for scales compaitbility
        /// 
        /// Yes, ChoicesNums and ChoicesIDs are essentially the same function. The difference is that
        /// ChoicesNums handles negatives, and ChoicesIDs throws out 0s and negatives.
        /// </summary>
        public int[] ChoicesNums
        {
            private get
            {
                // Returns the cached array itself, so in-place edits change the view until the
                // next reassignment or text flush.
                GenerateChoicesFromData();
                return mChoices;
            }
            set
            {
                // The ChoicesIDs setter calls this setter and then replaces MultiInt with
                // MultiAnswer.
                AnswerType = eAnswerType.MultiInt;
                mChoices = value;
                if (value != null)
                {
                    mNumOfChoices = value.Length;
                }
                else
                {
                    mNumOfChoices = 0;
                }

                mTimeStamp = DateTime.Now;
                _mData = string.Empty;
            }
        }

        /// <summary>
        /// added for multi-topic support
        /// 
        /// multi-topic is not supported by the scales (nor should it need to)
        /// </summary>
        public int[][] ChoicesMultiIDs
        {
            private get
            {
                GenerateMultiChoicesFromData();

                return mMultiChoicesIDs;
            }
            set
            {
                // Any assignment, including a self-assignment, makes this a MultiMultiAnswer
                // answer.
                AnswerType = eAnswerType.MultiMultiAnswer;
                mMultiChoicesIDs = value;
                // The largest per-topic choice count is recomputed here from the new arrays; null
                // topics do not count.
                mHighestNumOfMultiChoices = 0;
                if (value != null)
                {
                    foreach (int[] intarr in value)
                    {
                        if (intarr != null)
                        {
                            mHighestNumOfMultiChoices = Math.Max(mHighestNumOfMultiChoices, intarr.Length);
                        }
                    }
                }

                mTimeStamp = DateTime.Now;
                _mData = string.Empty;
            }
        }

        public decimal[][] ChoicesMultiDec
        {
            private get
            {
                // Parses ';'-separated topics of decimals when not cached; empty topic segments
                // become null.
                GenerateMultiChoicesDecFromData();
                return mMultiDecChoices;
            }
            set
            {
                AnswerType = eAnswerType.MultiMultiDecimal;
                mMultiDecChoices = value;

                // For this view mNumOfChoices counts topics, not the values inside them.
                mNumOfChoices = 0;
                if (value != null)
                {
                    mNumOfChoices = value.Length;
                }

                mTimeStamp = DateTime.Now;
                _mData = string.Empty;
            }
        }

        public ValueDisplays ValueDisplay
        {
            get
            {
                GenerateValueDisplayFromData();
                return mValueDisplay;
            }
            set
            {
                // Makes the answer a value-display answer before the data is replaced.
                AnswerType = eAnswerType.ValueDisplay;
                // The value is cloned, so later changes to the caller's object do not reach this
                // answer. The setter does not accept null.
                mValueDisplay = value.Clone();
                mTimeStamp = DateTime.Now;
                _mData = string.Empty;
            }
        }

        /// <summary>
        /// Removes duplicate IDs and keeps first-seen order. Returns null when there are no
        /// choices.
        /// </summary>
        public int[] GetClearedChoiceIDsMSONLY()
        {
            int[] clearedChoices = null;

            int[] ids = ChoicesIDs;
            if (ids != null)
            {
                // Keeps the first occurrence of each ID. Example: [3, 1, 3, 2] gives [3, 1, 2].
                List<int> choice = new List<int>();

                foreach (int id in ids)
                {
                    if (!choice.Contains(id))
                    {
                        choice.Add(id);
                    }
                }

                clearedChoices = choice.ToArray();
            }

            return clearedChoices;
        }

        /// <summary>
        /// Orders the choice IDs by their answer index within inScaleID. The translation done by
        /// Answers decides which IDs survive.
        /// </summary>
        public int[] GetClearedChoicedIDsMSONLYSortedByIdx(int inScaleID, Answers inAnswers, bool inWithCache = false)
        {
            int[] clearedChoices = null;

            int[] ids = ChoicesIDs;
            if (ids != null)
            {
                // inWithCache only chooses which Answers method does the translation; both take
                // the same scale and IDs.
                List<Tuple20<int, int>> clearedChoicesWithIdxs = (!inWithCache) ? inAnswers.TranslateAnswerIDsToAnswerIndicesList(inScaleID, ids) : inAnswers.TranslateAnswerIDsToAnswerIndicesListWithCache(inScaleID, ids);
                // List.Sort is not stable, so IDs that share an answer index can come out in
                // either order.
                clearedChoicesWithIdxs.Sort(delegate(Tuple20<int, int> a, Tuple20<int, int> b) {
                    return a.Item2.CompareTo(b.Item2);
                });

                // Example: translated pairs (12, 2) and (8, 0) sort to [8, 12].
                clearedChoices = new int[clearedChoicesWithIdxs.Count];

                int cur_idx = 0;
                foreach (Tuple20<int, int> choiceWithIdx in clearedChoicesWithIdxs)
                {
                    clearedChoices[cur_idx] = choiceWithIdx.Item1;
                    cur_idx++;
                }
            }

            return clearedChoices;
        }

        /// <summary>
        /// Needed for scales compaitbility
        /// 
        /// I Believe that this function is redundant and inferior to ChoicesNums.
        /// I am just leaving it for now.
        /// </summary>
        public int[] ChoicesIDs
        {
            // Same storage as ChoicesNums. Only the AnswerType set by the setter differs.
            internal get
            {
                return ChoicesNums;
            }
            set
            {
                // The order matters: ChoicesNums sets MultiInt, and the next line replaces it with
                // MultiAnswer.
                ChoicesNums = value;
                AnswerType = eAnswerType.MultiAnswer;
            }
        }

        public string[] StringChoices
        {
            private get
            {
                // Splits the text on the additional-choices delimiter on the first read; empty
                // text gives an empty array.
                GenerateStringChoicesFromData();
                return mStringChoices;
            }

            set
            {
                AnswerType = eAnswerType.MultiString;
                // mNumOfStringChoices is not updated here; GenerateDataFromStringChoices sets it
                // when the array is flushed into text.
                mStringChoices = value;
                mTimeStamp = DateTime.Now;
                _mData = string.Empty;
            }
        }

        /// <summary>
        /// The setter copies the array and empties mAdditionalText. The getter returns the cached
        /// array itself, so in-place writes (as in SetAdditionalChoice) are kept only while that
        /// cache lives.
        /// </summary>
        public string[] AdditionalChoices
        {
            get
            {
                GenerateAdditionalChoicesFromAdditionalText();

                return mAdditionalChoices;
            }
            set
            {
                // The array is copied, so later writes to the caller's array do not reach this
                // answer.
                if (value != null)
                {
                    mAdditionalChoices = new string[value.Length];
                    for (int i = 0; i < value.Length; i++)
                    {
                        mAdditionalChoices[i] = value[i];
                    }
                }
                else
                {
                    mAdditionalChoices = value;
                }

                // Emptying the text marks the array as the newer copy; the next flush joins it
                // back into mAdditionalText.
                mAdditionalText = string.Empty;
            }
        }

        public string[] AdditionalComments
        {
            private get
            {
                // Splits mAnswerComment on the additional-choices delimiter when no comments array
                // is cached.
                this.GenerateAdditionalCommetsFromAnswerComment();

                return this.mAdditonalComments;
            }
            set
            {
                if (value != null)
                {
                    mAdditonalComments = new string[value.Length];
                    for (int i = 0; i < value.Length; i++)
                    {
                        mAdditonalComments[i] = value[i];
                    }
                }
                else
                {
                    mAdditonalComments = value;
                }

                // Emptying the comment text marks the array as the newer copy, flushed by the
                // AnswerComment getter or Clone.
                this.mAnswerComment = string.Empty;
            }
        }

        #endregion

        #region Sting, Parser Functions

        /// <summary>
        /// Empty entries are skipped. An entry that XmlConvert rejects is retried with
        /// invariant-culture parsing, and if that also fails a 0 is recorded, so the array can hold
        /// fewer entries than there are commas but never loses an unparseable one.
        /// </summary>
        public static decimal[] SplitDecChoices(string inData, out int outNumOfChoices)
        {
            decimal[] result = null;
            if (inData == null || inData == string.Empty)
            {
                outNumOfChoices = 0;
                result = new decimal[0];
            }
            else
            {
                // Example: "1.5,,2," splits into "1.5", "", "2" and ""; the empty entries are
                // skipped, giving [1.5, 2].
                char[] delim = { kChoicesDelim };
                string[] strChoices = inData.Split(delim);
                List<decimal> choices = new List<decimal>();

                foreach (string str in strChoices)
                {
                    try
                    {
                        if (str != string.Empty)
                        {
                            decimal val = XmlConvert.ToDecimal(str);
                            choices.Add(val);
                        }
                    }
                    catch
                    {
                        //last try
                        try
                        {
                            if (str != string.Empty)
                            {
                                decimal val;
                                // NumberStyles.Any also accepts currency symbols, surrounding
                                // spaces and parentheses, so "(3)" parses as -3.
                                if (decimal.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                                {
                                    choices.Add(val);
                                }
                                else
                                {
                                    choices.Add(decimal.Zero);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                result = choices.ToArray();
                outNumOfChoices = result.Length;
            }
            return result;
        }

        public static string[] SplitStrChoices(string inData, out int outNumOfChoices)
        {
            string[] result = null;
            if (inData == null || inData == string.Empty)
            {
                outNumOfChoices = 0;
                // Null or empty input gives an empty array, never null.
                result = new string[0];
            }
            else
            {
                //we will not use the regular split cause we might have bad input
                result = Utils.SplitString(inData, kAdditionalChoicesDelim);
                // The split is done by Utils.SplitString on the multi-character delimiter rather
                // than by string.Split.
                outNumOfChoices = result.Length;
            }
            return result;
        }

        /// <summary>
        /// Topics are separated by ';' and choices within a topic by ','. An empty topic segment
        /// becomes null, which keeps topic positions. For example, "1,2;;5" gives [[1,2], null,
        /// [5]]. outLowestAmount starts at 0, so it stays 0 for non-negative counts.
        /// </summary>
        public static int[][] SplitChoicesMulti(string inData, out int outHighestAmount, out int outLowestAmount)
        {
            //IDs can only be positive integers greater than 0. 
            //skip, for now Supports negative integers, including zero.
            int[][] result = null;
            // Both out values are set before any work, so they are assigned on every path,
            // including empty input.
            outHighestAmount = 0;
            outLowestAmount = 0;
            if (inData == null || inData == string.Empty)
            {
                result = new int[0][];
            }
            else
            {
                char[] delim = { kChoicesMultiDelim };
                string[] strChoices = inData.Split(delim);
                List<int[]> choices = new List<int[]>(strChoices.Length);
                int numOfChoices;

                foreach (string str in strChoices)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(str))
                        {
                            // Choices within one topic go through SplitChoices, so non-integer
                            // entries inside a topic are dropped.
                            choices.Add(SubjectAnswer.SplitChoices(str, out numOfChoices));
                            outHighestAmount = Math.Max(outHighestAmount, numOfChoices);
                            outLowestAmount = Math.Min(outLowestAmount, numOfChoices);
                        }
                        else
                        {
                            // An empty segment keeps its slot as null; the trailing empty segment
                            // of text that ends in ';' also becomes a null topic.
                            choices.Add(null);
                        }
                    }
                    catch
                    {
                    }
                }

                // A topic whose parse threw was never added, so the topics after it move up one
                // position.
                result = choices.ToArray();
            }
            return result;
        }

        public static decimal[][] SplitChoicesMultiDec(string inData)
        {
            //IDs can only be positive integers greater than 0. 
            //skip, for now Supports negative integers, including zero.
            decimal[][] result = null;
            if (inData == null || inData == string.Empty)
            {
                // Null or empty input gives an empty outer array. Example: "1.5;;2" gives [[1.5],
                // null, [2]].
                result = new decimal[0][];
            }
            else
            {
                char[] delim = { kChoicesMultiDelim };
                string[] strChoices = inData.Split(delim);
                List<decimal[]> choices = new List<decimal[]>(strChoices.Length);
                int numOfChoices;

                foreach (string str in strChoices)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(str))
                        {
                            // Each topic goes through SplitChoicesDec, so an unparseable value
                            // inside a topic becomes 0 rather than being dropped.
                            choices.Add(SubjectAnswer.SplitChoicesDec(str, out numOfChoices));
                        }
                        else
                        {
                            choices.Add(null);
                        }
                    }
                    catch
                    {
                    }
                }

                result = choices.ToArray();
            }
            return result;
        }

        public static double[] SplitChoicesDouble(string inData, out int outNumOfChoices)
        {
            double[] result = null;
            if (inData == null || inData == string.Empty)
            {
                outNumOfChoices = 0;
                result = new double[0];
            }
            else
            {
                char[] delim = { kChoicesDelim };
                string[] strChoices = inData.Split(delim);
                List<double> choices = new List<double>();

                foreach (string str in strChoices)
                {
                    try
                    {
                        if (str != string.Empty)
                        {
                            // Unlike the decimal splitters, an entry that fails to parse is
                            // dropped here, not recorded as 0. Example: "1,x,2.5" gives [1, 2.5].
                            double num = double.Parse(str, CultureInfo.InvariantCulture);
                            choices.Add(num);
                        }
                    }
                    catch
                    {
                    }
                }

                result = choices.ToArray();
                outNumOfChoices = result.Length;
            }
            return result;
        }

        /// <summary>
        /// Needed for scales compatibility
        /// </summary>
        /// <param name="inData">"1, 2, 3"</param>
        /// <param name="outNumOfChoices">3</param>
        /// <returns>1,2,3</returns>
        public static decimal[] SplitChoicesDec(string inData, out int outNumOfChoices)
        {
            decimal[] result = null;
            if (inData == null || inData == string.Empty)
            {
                outNumOfChoices = 0;
                result = new decimal[0];
            }
            else
            {
                char[] delim = { kChoicesDelim };
                string[] strChoices = inData.Split(delim);
                List<decimal> choices = new List<decimal>();

                foreach (string str in strChoices)
                {
                    try
                    {
                        if (str != string.Empty)
                        {
                            // Same two-step parsing as SplitDecChoices: XmlConvert first, then the
                            // invariant retry, then 0 for text that neither accepts.
                            decimal val = XmlConvert.ToDecimal(str);
                            choices.Add(val);
                        }
                    }
                    catch
                    {
                        //last try
                        try
                        {
                            if (str != string.Empty)
                            {
                                decimal val;
                                if (decimal.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out val))
                                {
                                    choices.Add(val);
                                }
                                else
                                {
                                    choices.Add(decimal.Zero);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                result = choices.ToArray();
                outNumOfChoices = result.Length;
            }
            return result;
        }

        /// <summary>
        /// Needed for scales compatibility
        /// </summary>
        /// <param name="inData">"1, 2, 3"</param>
        /// <param name="outNumOfChoices">3</param>
        /// <returns>1,2,3</returns>
        public static int[] SplitChoices(string inData, out int outNumOfChoices)
        {
            int[] result = null;
            if (inData == null || inData == string.Empty)
            {
                outNumOfChoices = 0;
                result = new int[0];
            }
            else
            {
                char[] delim = { kChoicesDelim };
                string[] strChoices = inData.Split(delim);
                List<int> choices = new List<int>();
                int val;
                foreach (string str in strChoices)
                {
                    try
                    {
                        // int.TryParse uses the current culture and allows leading and trailing
                        // spaces, so " 4, 7," (the form AddChoiceNum writes) gives [4, 7]; "2.5"
                        // is dropped.
                        if (str != string.Empty && int.TryParse(str, out val))
                        {
                            choices.Add(val);
                        }
                    }
                    catch
                    {
                    }
                }

                result = choices.ToArray();
                outNumOfChoices = result.Length;
            }
            return result;
        }

        protected void GenerateDecChoicesFromData()
        {
            if (mDecChoices == null)
            {
                // The out parameter writes the count straight into the shared mNumOfChoices.
                mDecChoices = SplitDecChoices(_mData, out mNumOfChoices);
            }
        }

        protected void GenerateChoicesFromData()
        {
            if (mChoices == null)
            {
                // Parsing sets mNumOfChoices as well, overwriting a count left by another view.
                mChoices = SplitChoices(_mData, out mNumOfChoices);
            }
        }

        private void GenerateMultiChoicesFromData()
        {
            if (mMultiChoicesIDs == null)
            {
                int lowestNumOfChoices;
                // The highest count goes into the cached field that HighestNumOfMultiChoices
                // returns; the lowest is discarded.
                mMultiChoicesIDs = SplitChoicesMulti(_mData, out mHighestNumOfMultiChoices, out lowestNumOfChoices);
            }
        }

        private void GenerateMultiChoicesDecFromData()
        {
            if (mMultiDecChoices == null)
            {
                mMultiDecChoices = SplitChoicesMultiDec(_mData);
            }
        }

        private void GenerateValueDisplayFromData()
        {
            if (mValueDisplay == null)
            {
                // ValueDisplays parses the text itself; empty text is passed on as it is.
                mValueDisplay = new ValueDisplays(_mData);
            }
        }

        protected void GenerateStringChoicesFromData()
        {
            if (mStringChoices == null)
            {
                // Empty text short-circuits to an empty array with count 0, without calling the
                // splitter.
                if (_mData == string.Empty)
                {
                    mNumOfStringChoices = 0;
                    mStringChoices = new string[0];
                    return;
                }
                mStringChoices = Utils.SplitString(_mData, kAdditionalChoicesDelim); ;
                mNumOfStringChoices = mStringChoices.Length;
            }
        }

        protected void GenerateAdditionalChoicesFromAdditionalText()
        {
            if (mAdditionalChoices == null)
            {
                if (mAdditionalText == string.Empty)
                {
                    mNumOfAdditionalChoices = 0;
                    mAdditionalChoices = new string[0];
                    return;
                }
                // Each split of the additional text refreshes the cached count from the resulting
                // array.
                mAdditionalChoices = Utils.SplitString(mAdditionalText, kAdditionalChoicesDelim); ;
                mNumOfAdditionalChoices = mAdditionalChoices.Length;
            }
        }

        protected void GenerateAdditionalCommetsFromAnswerComment()
        {
            if (null == this.mAdditonalComments)
            {
                if (string.Empty == this.mAnswerComment)
                {
                    this.mNumOfAdditionalComments = 0;
                    this.mAdditonalComments = new string[0];

                    return;
                }

                // Comments are split with the same delimiter and counted in the same way as
                // additional choices.
                this.mAdditonalComments = Utils.SplitString(this.mAnswerComment, kAdditionalChoicesDelim); ;
                this.mNumOfAdditionalComments = this.mAdditonalComments.Length;
            }
        }

        private void GenerateDataFromMultiChoices()
        {
            // Runs only while _mData is empty, so existing text is never overwritten by a stale
            // view.
            if (_mData == string.Empty)
            {
                mHighestNumOfMultiChoices = 0;
                if (mMultiChoicesIDs != null)
                {
                    // Building the string also refreshes the highest and lowest per-topic counts.
                    _mData = BuildString(mMultiChoicesIDs, out mHighestNumOfMultiChoices, out mLowestNumOfMultiChoices);
                }

                // The view is dropped after the flush, so the next ChoicesMultiIDs read parses the
                // new text.
                mMultiChoicesIDs = null;
            }
        }

        private void GenerateDataFromMultiChoicesDec()
        {
            if (_mData == string.Empty)
            {
                mNumOfChoices = 0;
                if (mMultiDecChoices != null)
                {
                    // The decimal topics are written in invariant form with ';' between topics.
                    _mData = BuildString(mMultiDecChoices);
                }

                mMultiDecChoices = null;
            }
        }

        protected void GenerateDataFromChoices()
        {
            if (_mData == string.Empty)
            {
                mNumOfChoices = 0;
                if (mChoices != null)
                {
                    // After the flush, the count comes from the array that was just written.
                    _mData = BuildString(mChoices);
                    mNumOfChoices = mChoices.Length;
                }

                mChoices = null;
            }
        }

        protected void GenerateDataFromDecChoices()
        {
            if (_mData == string.Empty)
            {
                mNumOfChoices = 0;
                if (mDecChoices != null)
                {
                    // XmlConvert writes each decimal in invariant form, so the text reads back the
                    // same under every culture.
                    _mData = BuildString(mDecChoices);
                    mNumOfChoices = mDecChoices.Length;
                }

                mDecChoices = null;
            }
        }

        /// <summary>
        /// Every value is followed by a comma, including the last one; the split functions skip the
        /// empty tail this leaves.
        /// </summary>
        public static string BuildString(decimal[] inData)
        {
            // The capacity is only an estimate. Example: [1.5, 2] gives "1.5,2,".
            StringBuilder sb = new StringBuilder(inData.Length * 3);
            foreach (decimal choice in inData)
            {
                sb.Append(XmlConvert.ToString(choice));
                sb.Append(kChoicesDelim);
            }

            return sb.ToString();
        }

        public static string BuildString(int[] inData)
        {
            StringBuilder sb = new StringBuilder(inData.Length * 3);

            foreach (int choice in inData)
            {
                // Example: [4, -1] gives "4,-1,".
                sb.Append(choice);
                sb.Append(kChoicesDelim);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Topics are joined with ';'. A null topic writes an empty segment so that its position
        /// survives a round trip through SplitChoicesMulti.
        /// </summary>
        public static string BuildString(int[][] inData, out int outHighNumOfChoices, out int outLowNumOfChoices)
        {
            // Example: [[1, 2], null, [5]] gives "1,2;;5" with highest 2 and lowest 0.
            StringBuilder sb = new StringBuilder(inData.Length * 3);
            outHighNumOfChoices = 0;
            outLowNumOfChoices = 0;

            bool first = true;
            foreach (int[] choices in inData)
            {
                bool firstChoice = true;

                if (!first)
                {
                    // A separator goes before every topic except the first, so n topics write n -
                    // 1 separators.
                    sb.Append(kChoicesMultiDelim);
                }
                else
                {
                    first = false;
                }

                if (choices != null)
                {
                    foreach (int choice in choices)
                    {
                        if (!firstChoice)
                        {
                            sb.Append(kChoicesDelim);
                        }
                        else
                        {
                            firstChoice = false;
                        }

                        sb.Append(choice);
                    }

                    outHighNumOfChoices = Math.Max(outHighNumOfChoices, choices.Length);
                    outLowNumOfChoices = Math.Min(outLowNumOfChoices, choices.Length);
                }
            }

            return sb.ToString();
        }

        public static string BuildString(decimal[][] inData)
        {
            // No counts are returned here. Example: [[1.5], [2, 3]] gives "1.5;2,3".
            StringBuilder sb = new StringBuilder(inData.Length * 3);

            bool first = true;
            foreach (decimal[] choices in inData)
            {
                bool firstChoice = true;

                if (!first)
                {
                    sb.Append(kChoicesMultiDelim);
                }
                else
                {
                    first = false;
                }

                if (choices != null)
                {
                    foreach (decimal choice in choices)
                    {
                        if (!firstChoice)
                        {
                            sb.Append(kChoicesDelim);
                        }
                        else
                        {
                            firstChoice = false;
                        }

                        sb.Append(XmlConvert.ToString(choice));
                    }
                }
            }

            return sb.ToString();
        }


        protected void GenerateDataFromStringChoices()
        {
            if (_mData == string.Empty)
            {
                mNumOfStringChoices = 0;

                if (mStringChoices != null)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string choice in mStringChoices)
                    {
                        // Every entry, including the last, is followed by the delimiter, so ["a",
                        // "b"] gives "a", delimiter, "b", delimiter.
                        sb.AppendFormat("{0}{1}", choice, kAdditionalChoicesDelim);
                    }

                    _mData = sb.ToString();
                    mNumOfStringChoices = mStringChoices.Length;
                }

                mStringChoices = null;
            }
        }

        protected void GenerateDataFromValueDisplay()
        {
            if (_mData == string.Empty)
            {
                if (mValueDisplay != null)
                {
                    // The value-display object builds its own text; a null view leaves _mData
                    // empty.
                    _mData = mValueDisplay.GenerateData();
                }

                mValueDisplay = null;
            }
        }

        /// <summary>
        /// A single entry is stored without a trailing delimiter; two or more entries get one. The
        /// splitter is expected to handle both forms.
        /// </summary>
        protected void GenerateAdditionalTextFromAdditionalChoices()
        {
            if (mAdditionalText == string.Empty)
            {
                mAdditionalText = string.Empty;
                mNumOfAdditionalChoices = 0;

                if (mAdditionalChoices != null && mAdditionalChoices.Length > 0)
                {
                    mNumOfAdditionalChoices = mAdditionalChoices.Length;
                    mAdditionalText = string.Join(kAdditionalChoicesDelim, mAdditionalChoices, 0, mNumOfAdditionalChoices);
                    if (mNumOfAdditionalChoices > 1)
                    {
                        mAdditionalText += kAdditionalChoicesDelim;
                    }
                }

                mAdditionalChoices = null;
            }
        }

        protected void GenerateAnswerCommentFromAdditionalComments()
        {
            if (string.Empty == this.mAnswerComment)
            {
                this.mNumOfAdditionalComments = 0;

                if ((null != this.mAdditonalComments) && (0 != this.mAdditonalComments.Length))
                {
                    this.mNumOfAdditionalComments = this.mAdditonalComments.Length;
                    // Comments follow the same rule: one entry has no trailing delimiter, and two
                    // or more have one.
                    this.mAnswerComment = string.Join(kAdditionalChoicesDelim, this.mAdditonalComments, 0, this.mNumOfAdditionalComments);
                    if (1 < mNumOfAdditionalComments)
                    {
                        this.mAnswerComment += kAdditionalChoicesDelim;
                    }
                }

                this.mAdditonalComments = null;
            }
        }

        #endregion

        #region OLD

        /// <summary>
        /// Legacy parser: the count is the number of commas, so "1,2," gives 2, while text without
        /// a trailing comma loses its last value.
        /// </summary>
        public int[] ChoicesOld
        {
            get
            {
                int[] result;

                if (mData == string.Empty)
                {
                    mNumOfChoices = 0;
                    result = new int[0];
                }
                else
                {
                    char[] delim = { kChoicesDelim };
                    // Each count matches the number of commas. Example: " 4, 7," splits into three
                    // pieces, so two slots are allocated.
                    mNumOfChoices = mData.Split(delim).Length - 1;
                    result = new int[mNumOfChoices];
                    if (mNumOfChoices > 0)
                    {
                        string[] tempArray = mData.Split(delim);
                        int i = 0;
                        foreach (string str in tempArray)
                        {
                            try
                            {
                                if (str != string.Empty)
                                {
                                    result[i] = int.Parse(str);
                                }

                                // The index advances only after a successful parse or an empty
                                // piece, so a failed parse does not leave a gap.
                                i++;
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                return result;
            }
            set
            {
                // The first assignment clears all typed views; the setter does not change
                // AnswerType.
                mData = string.Empty;
                StringBuilder sb = new StringBuilder(value.Length * 3);
                foreach (int choice in value)
                {
                    sb.AppendFormat(" {0}{1}", choice, kChoicesDelim);
                }
                // Values are written as " n," with a leading space, the same form AddChoiceNum
                // uses.
                mData = sb.ToString();
                mNumOfChoices = value.Length;
            }
        }

        #endregion

        #region Helper functions

        public double GetStopperTime(int inStopperIndex)
        {
            // Divides the stored integer by 1000.0, so 2500 gives 2.5; an index past the end
            // throws.
            return ChoicesNums[inStopperIndex] / 1000.0;
        }

        /// <summary>
        /// The getter returns the cached array, so it is changed in place and then reassigned to
        /// clear _mData and force reserialisation. An out-of-range index is ignored.
        /// </summary>
        public void SetChoiceNum(int inChoiceIdx, int inChoice)
        {
            if (ChoicesNums.Length > inChoiceIdx)
            {
                ChoicesNums[inChoiceIdx] = inChoice;
                ChoicesNums = ChoicesNums;
            }
        }

        public void SetChoiceDec(int inChoiceIdx, decimal inChoice)
        {
            if (ChoicesDec.Length > inChoiceIdx)
            {
                // Same pattern as SetChoiceNum: edit in place, then reassign to make the decimal
                // array the newer copy.
                ChoicesDec[inChoiceIdx] = inChoice;
                ChoicesDec = ChoicesDec;
            }
        }

        public void SetChoiceMultiID(int inChoiceIdx, int[] inChoicesIDs)
        {
            // Replaces one topic's whole array; the reassignment recomputes the highest per-topic
            // count.
            if (ChoicesMultiIDs.Length > inChoiceIdx)
            {
                ChoicesMultiIDs[inChoiceIdx] = inChoicesIDs;
                ChoicesMultiIDs = ChoicesMultiIDs;
            }
        }

        /// <summary>
        /// Assumes the topic slot is not null; a null topic throws here.
        /// </summary>
        public void SetChoiceMultiID(int inTopicIndex, int inChoiceIdx, int inChoiceID)
        {
            int[][] topicChoices = ChoicesMultiIDs;
            if (topicChoices.Length > inTopicIndex)
            {
                // An out-of-range choice index skips the write, but the reassignment still runs,
                // stamping the time and clearing the text.
                if (topicChoices[inTopicIndex].Length > inChoiceIdx)
                {
                    topicChoices[inTopicIndex][inChoiceIdx] = inChoiceID;
                }

                ChoicesMultiIDs = topicChoices;
            }
        }

        public void SetChoiceID(int inChoiceIdx, int inChoiceID)
        {
            // Reassigning through ChoicesIDs sets AnswerType to MultiAnswer, even if the data had
            // been MultiInt.
            if (ChoicesIDs.Length > inChoiceIdx)
            {
                ChoicesIDs[inChoiceIdx] = inChoiceID;
                ChoicesIDs = ChoicesIDs;
            }
        }

        public void SetStringChoice(int inChoiceIdx, string inStringChoice)
        {
            if (StringChoices.Length > inChoiceIdx)
            {
                // Same edit-then-reassign pattern; the reassignment clears _mData so that the
                // string list is serialised again.
                StringChoices[inChoiceIdx] = inStringChoice;
                StringChoices = StringChoices;
            }
        }

        public void SetAdditionalChoice(int inChoiceIdx, string inChoice)
        {
            if (AdditionalChoices.Length > inChoiceIdx)
            {
                // Only the cached array is edited; mAdditionalText is not emptied here.
                AdditionalChoices[inChoiceIdx] = inChoice;
            }
        }

        public void AddStringChoice(string inStringChoice)
        {
            AnswerType = eAnswerType.MultiString;
            // Appending through mData first flushes any typed view into the string and then resets
            // all views via setmData.
            mData += string.Format("{0}{1}", inStringChoice, kAdditionalChoicesDelim);
            // The counter is incremented directly rather than recounted.
            mNumOfStringChoices++;
        }

        public void AddChoiceNum(int inChoice)
        {
            AnswerType = eAnswerType.MultiInt;
            // The appended " n," fragment parses back through SplitChoices, because int.TryParse
            // allows the leading space.
            mData += string.Format(" {0}{1}", inChoice, kChoicesDelim);
            mNumOfChoices++;
        }

        /// <summary>
        /// generate a value display string and add to data
        /// </summary>
        public void AddValueDisplay(string inValue, string inDisplay)
        {
            AnswerType = eAnswerType.ValueDisplay;
            // The fragment is appended to the current text, so pairs build up one call at a time.
            mData += ValueDisplays.GenerateValueDisplayString(inValue, inDisplay);
        }

        /// <summary>
        /// generate a other specify value display string and add to data
        /// </summary>
        public void AddValueDisplayOtherSpecify(int inValue, string inDisplay)
        {
            AnswerType = eAnswerType.ValueDisplay;
            mData += ValueDisplays.GenerateOtherSpecifyString(inValue.ToString(), inDisplay);
        }

        /// <summary>
        /// generate a other specify value display string and add to data using keys
        /// </summary>
        public void AddValueDisplayOtherSpecifyKey(string inValue, string inDisplay)
        {
            AnswerType = eAnswerType.ValueDisplay;
            mData += ValueDisplays.GenerateOtherSpecifyKeyString(inValue, inDisplay);
        }

        public void AddChoiceID(int inChoice)
        {
            AnswerType = eAnswerType.MultiAnswer;
            // Same text form as AddChoiceNum; only the answer type differs.
            mData += string.Format(" {0}{1}", inChoice, kChoicesDelim);
            mNumOfChoices++;
        }

        public void InitChoicesMultiIDs(int inNumOfChoices, string inTopicsOrder)
        {
            // An empty inTopicsOrder keeps the current order and its cached map.
            if (!string.IsNullOrEmpty(inTopicsOrder))
            {
                mTopicsOrder = inTopicsOrder;
                mTopicsOrderDic = null;
            }

            // All topics start null, which IsEmptyTopics treats as unanswered. Three topics
            // serialise as ";;".
            int[][] initChoices = new int[inNumOfChoices][];
            for (int i = 0; i < inNumOfChoices; i++)
            {
                initChoices[i] = null;
            }

            ChoicesMultiIDs = initChoices;
        }

        public void InitChoicesIds(int inNumOfChoices, string inTopicsOrder)
        {
            if (!string.IsNullOrEmpty(inTopicsOrder))
            {
                mTopicsOrder = inTopicsOrder;
                mTopicsOrderDic = null;
            }

            int[] initChoices = new int[inNumOfChoices];
            for (int i = 0; i < inNumOfChoices; i++)
            {
                // -1 is the empty marker that IsEmptyTopics and AddPrevious look for in ID lists.
                initChoices[i] = -1;
            }

            ChoicesIDs = initChoices;
        }

        public void InitChoicesNums(int inNumOfChoices, int inValue, string inTopicsOrder)
        {
            if (!string.IsNullOrEmpty(inTopicsOrder))
            {
                mTopicsOrder = inTopicsOrder;
                mTopicsOrderDic = null;
            }

            int[] initChoices = new int[inNumOfChoices];
            for (int i = 0; i < inNumOfChoices; i++)
            {
                // Every slot gets inValue; -1 matches the empty marker that IsEmptyTopics uses for
                // MultiInt.
                initChoices[i] = inValue;
            }

            ChoicesNums = initChoices;
        }

        public void InitChoicesDec(int inNumOfChoices, decimal inValue, string inTopicsOrder)
        {
            if (!string.IsNullOrEmpty(inTopicsOrder))
            {
                mTopicsOrder = inTopicsOrder;
                mTopicsOrderDic = null;
            }

            decimal[] initChoices = new decimal[inNumOfChoices];
            for (int i = 0; i < inNumOfChoices; i++)
            {
                // Passing kMissingDecimal as inValue makes every slot count as empty for
                // IsEmptyTopics and AddPrevious.
                initChoices[i] = inValue;
            }

            ChoicesDec = initChoices;
        }

        public void InitStringChoices(int inNumOfChoices, string inValue, string inTopicsOrder)
        {
            if (!string.IsNullOrEmpty(inTopicsOrder))
            {
                mTopicsOrder = inTopicsOrder;
                mTopicsOrderDic = null;
            }

            // Each StringChoices read returns the same cached array, so these writes land in the
            // array that was just set.
            StringChoices = new string[inNumOfChoices];
            for (int i = 0; i < inNumOfChoices; i++)
            {
                StringChoices[i] = inValue;
            }
            // The count is set directly, since the StringChoices setter does not update it.
            mNumOfStringChoices = inNumOfChoices;
            AnswerType = eAnswerType.MultiString;
        }

        public void InitAdditionalChoices(int inNumOfChoices, string inValue)
        {
            // The setter copies the new array and empties mAdditionalText. Each getter call then
            // returns that copy, because the cache is not null, so the writes below land in it.
            AdditionalChoices = new string[inNumOfChoices];
            for (int i = 0; i < inNumOfChoices; i++)
            {
                AdditionalChoices[i] = inValue;
            }
            mNumOfAdditionalChoices = inNumOfChoices;
        }

        public override string ToString()
        {
            // Reading mData flushes any pending typed view, so the text matches the current
            // choices.
            return mData;
        }

        public string ToFormatedString()
        {
            return mData;
        }

        public string GetDateTime(eDateTimeFormat inFormat)
        {
            DateTime dt = GetDateTime();

            string answer = string.Empty;

            // An empty or unparseable answer gives an empty string; the formats use the current
            // culture.
            if (dt != DateTime.MinValue)
            {
                switch (inFormat)
                {
                    case eDateTimeFormat.OnlyDate:
                        answer = dt.ToShortDateString();
                        break;

                    case eDateTimeFormat.OnlyTime:
                        answer = dt.ToLongTimeString();
                        break;

                    case eDateTimeFormat.DateAndTime:
                        answer = dt.ToString();
                        break;
                }
            }

            return answer;
        }

        /// <summary>
        /// Returns DateTime.MinValue when the answer is empty or cannot be parsed. Text containing
        /// '/' is read as day/month/year, except that a leading 07 or 7 is taken as the month. Text
        /// containing ':' goes to DateTime.Parse. Anything else is read as a file-time tick count.
        /// </summary>
        internal DateTime GetDateTime()
        {
            DateTime answer = DateTime.MinValue;
            if (!IsEmpty())
            {
                try
                {
                    //only because we fucked up the data the first day we released SurveyToGo, sorry...
                    if (mData.IndexOf('/') != -1)
                    {
                        // Each part goes through int.Parse; fewer than three parts or non-numeric
                        // parts throw and fall through to MinValue.
                        string[] d = mData.Split(new char[] { '/' });
                        if (d[0] == "07" || d[0] == "7")
                        {
                            //hebrew culture
                            answer = new DateTime(int.Parse(d[2]),
                                                                int.Parse(d[0]),
                                                                int.Parse(d[1]));
                        }
                        else
                        {
                            //English culture
                            answer = new DateTime(int.Parse(d[2]),
                                                                int.Parse(d[1]),
                                                                int.Parse(d[0]));
                        }
                    }
                    else if (mData.IndexOf(':') != -1)
                    {
                        // DateTime.Parse uses the current culture.
                        answer = DateTime.Parse(mData);
                    }
                    else
                    {
                        // long.Parse followed by FromFileTimeUtc reverses the DateTimeAnswer
                        // setter and gives a UTC DateTime.
                        answer = DateTime.FromFileTimeUtc(long.Parse(mData));
                    }
                }
                catch(Exception ex)
                {
                    // Failures are swallowed, and the answer stays DateTime.MinValue.
                    ex.ToString();
                }
            }
            return answer;
        }

        internal override string GetXMLObjectName()
        {
            // The element name used for one answer; the collection name below is its plural.
            return "Answer";
        }

        internal override string GetXMLObjectCollectionName()
        {
            return "Answers";
        }

        #endregion

        #region SurveyObject Implementation

        public override void ClearObject()
        {
            // Unlike Reset, this clears identity fields as well, such as subject, question and
            // deleted state.
            mNumOfChoices = 0;
            mNumOfAdditionalChoices = 0;
            mNumOfAdditionalComments = 0;
            mNumOfStringChoices = 0;

            mSubjectID = -1;
            mAnswerIdx = -1;
            _mData = string.Empty;
            mQuestionID = -1;
            mIsNullAnswer = true;
            mDeleted = 0;
            // 0, not -1, so HasDuration reads false.
            mPrevQuesIdx = 0;
            mVisited = false;
            mAnswerType = eAnswerType.None;
            mAdditionalText = string.Empty;

            mChoices = null;
            mDecChoices = null;
            mStringChoices = null;
            mAdditionalChoices = null;
            mAdditonalComments = null;
            mMultiChoicesIDs = null;
            mMultiDecChoices = null;
            mValueDisplay = null;
            mFlags = 0;

            // Utils.MinSQLTime is used here, whereas Reset(true) uses DateTime.MinValue;
            // GetColumnData writes NULL only for DateTime.MinValue.
            mTimeStamp = Utils.MinSQLTime;

            mOldData = null;
            mIterationIdx = -1;
            mIterationID = -1;
            mIterationValue = string.Empty;
            mIterationName = string.Empty;
            this.mAnswerComment = string.Empty;
            mTopicsOrder = string.Empty;
            mScaleID = -1;
            mTopicScaleID = -1;
            mTopicsOrderDic = null;

            mHighestNumOfMultiChoices = 0;
        }

        /// <summary>
        /// The case numbers follow the order of sNames and sTypes; the three arrays must stay in
        /// step. Empty or unset optional values are returned as null so that the column stores
        /// NULL.
        /// </summary>
        internal override object GetColumnData(int inIdx)
        {
            object answer = null;
            switch (inIdx)
            {
                case 0:
                    answer = mSubjectID;
                    break;
                case 1:
                    answer = AnswerIdx;
                    break;
                case 2:
                    // Reading mData flushes pending typed views, so values set through a typed
                    // setter are the ones saved.
                    answer = mData;
                    break;
                case 3:
                    answer = mQuestionID;
                    break;
                case 4:  //IsNull?
                    answer = IsNullAnswer;
                    break;
                case 5: //is deleted?
                    // The raw int is written, matching the int type declared for this column.
                    answer = mDeleted;
                    break;
                case 6:
                    // The packed duration and visits value is stored as it is.
                    answer = mPrevQuesIdx;
                    break;
                case 7:
                    answer = Visited;
                    break;
                case 8:
                    answer = (int)AnswerType;
                    break;
                case 9:
                    answer = mAdditionalText;
                    break;
                case 10:
                    answer = mFlags;
                    break;
                case 11:
                    if (mTimeStamp == DateTime.MinValue)
                    {
                        answer = null;
                    }
                    else
                    {
                        answer = mTimeStamp;
                    }
                    break;
                case 12:
                    answer = mOldData;
                    break;

                case 13:
                    answer = IterationIdx;
                    break;

                case 14:
                    if (mIterationID == -1)
                    {
                        answer = null;
                    }
                    else
                    {
                        answer = mIterationID;
                    }
                    break;

                case 15:
                    if (IterationValue == string.Empty)
                    {
                        answer = null;
                    }
                    else
                    {
                        answer = IterationValue;
                    }
                    break;

                case 16:
                    if (IterationName == string.Empty)
                    {
                        answer = null;
                    }
                    else
                    {
                        answer = IterationName;
                    }
                    break;

                case 17:
                    // The AnswerComment getter flushes a pending comments array before the empty
                    // test.
                    if (this.AnswerComment == string.Empty)
                    {
                        answer = null;
                    }
                    else
                    {
                        answer = this.AnswerComment;
                    }
                    break;

                case 18:
                    if (TopicsOrder == string.Empty)
                    {
                        answer = null;
                    }
                    else
                    {
                        answer = TopicsOrder;
                    }
                    break;

                case 19:
                    answer = ScaleID;
                    break;

                case 20:
                    answer = TopicScaleID;
                    break;
            }

            return answer;
        }

        /// <summary>
        /// Optional columns are type-checked because a NULL column arrives as a non-matching value
        /// and must leave the default in place.
        /// </summary>
        internal override bool SetColumnData(int inIdx, object inData)
        {
            bool answer = true;
            switch (inIdx)
            {
                case 0:
                    // The direct casts expect exactly these boxed types; any other type, including
                    // DBNull, throws InvalidCastException.
                    mSubjectID = (int)inData;
                    break;
                case 1:
                    AnswerIdx = (int)inData;
                    break;
                case 2:
                    // The DB load path passes false so that loading a row keeps the stored
                    // TimeStamp column instead of stamping the load time.
                    setmData((string)inData, false); //don't set timestamp
                    break;
                case 3:
                    mQuestionID = (int)inData;
                    break;
                case 4:
                    IsNullAnswer = (bool)inData;
                    break;
                case 5:
                    mDeleted = (int)inData;
                    break;
                case 6:
                    mPrevQuesIdx = (int)inData;
                    break;
                case 7:
                    Visited = (bool)inData;
                    break;
                case 8:
                    // A boxed int can be unboxed straight to the enum, because the enum has int as
                    // its underlying type.
                    AnswerType = (eAnswerType)inData;
                    break;
                case 9:
                    // Goes through the private setter so that the cached additional choices are
                    // discarded as well.
                    AdditionalText = (string)inData;
                    break;
                case 10:
                    // Convert.ToUInt32 accepts any numeric type, and throws OverflowException for
                    // negative values.
                    mFlags = Convert.ToUInt32(inData);
                    break;
                case 11:
                    if (inData is DateTime)
                    {
                        mTimeStamp = (DateTime)inData;
                    }

                    break;
                case 12:
                    if (inData is string)
                    {
                        mOldData = (string)inData;
                    }

                    break;

                case 13:
                    if (inData is int)
                    {
                        mIterationIdx = (int)inData;
                    }

                    break;

                case 14:
                    if (inData is int)
                    {
                        mIterationID = (int)inData;
                    }

                    break;

                case 15:
                    if (inData is string)
                    {
                        // Set through the property; AfterLoadFromReader later fills an empty value
                        // from the index.
                        IterationValue = (string)inData;
                    }

                    break;

                case 16:
                    if (inData is string)
                    {
                        IterationName = (string)inData;
                    }

                    break;

                case 17:
                    if (inData is string)
                    {
                        // The property setter also drops a cached comments array.
                        this.AnswerComment = (string)inData;
                    }

                    break;

                case 18:
                    if (inData is string)
                    {
                        // The property setter also drops the cached topic-position map.
                        TopicsOrder = (string)inData;
                    }

                    break;

                case 19:
                    if (inData is int)
                    {
                        ScaleID = (int)inData;
                    }

                    break;

                case 20:
                    if (inData is int)
                    {
                        TopicScaleID = (int)inData;
                    }

                    break;

                default:
                    // An index outside the column list returns false instead of throwing.
                    answer = false;
                    break;
            }

            return answer;
        }

        internal override int GetNumOfCols()
        {
            // The column count comes from sNames alone, so sTypes and both switches must match its
            // length.
            return sNames.Length;
        }

        internal override string GetColumnName(int inIdx)
        {
            return sNames[inIdx];
        }

        internal override Type GetColumnType(int inIdx)
        {
            return sTypes[inIdx];
        }

        #endregion

        #region region Validation property

        public bool AnswerHasNoAnswer
        {
            get
            {
                // The checks are short-circuited: the JSON and topic checks run only when the text
                // is not empty.
                return this.IsEmpty() || this.IsEmptyJSON() || this.IsEmptyTopics();
            }
        }

        /// <summary>
        /// Multi-topic answers count as empty when every slot still holds its placeholder (-1,
        /// kMissingDecimal, null or an empty string). Parse errors count as not empty.
        /// </summary>
        private bool IsEmptyTopics()
        {
            bool result = false;

            try
            {
                // Reading the views below parses the data, and may flush a pending view into text
                // first.
                if (null != this.mTopicsOrder)
                {
                    switch (this.AnswerType)
                    {
                        case eAnswerType.MultiString:
                            result = !this.StringChoices.Any(choice => !string.IsNullOrEmpty(choice));
                            break;

                        case eAnswerType.MultiDecimal:
                            result = !this.ChoicesDec.Any(choice => choice != SubjectAnswer.kMissingDecimal);
                            break;

                        case eAnswerType.MultiInt:
                            result = !this.ChoicesNums.Any(choice => choice != -1);
                            break;

                        case eAnswerType.MultiAnswer:
                            result = !this.ChoicesIDs.Any(choice => choice != -1);
                            break;

                        case eAnswerType.MultiMultiAnswer:
                            // Only null topics count as empty, so a topic holding an empty array
                            // counts as answered.
                            result = !this.ChoicesMultiIDs.Any(choice => choice != null);
                            break;
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// An image-position answer is empty when it cannot be loaded or has no topics; if loading
        /// throws, the result stays true.
        /// </summary>
        private bool IsEmptyJSON()
        {
            bool result = false;

            try
            {
                if (this.AnswerType == eAnswerType.PositionTopicsOnImage)
                {
                    result = true;

                    // LoadFromSubjectAnswer reads this answer; a null result keeps result true.
                    QuestionAnswer.PositionTopicsOnImageAnswer json_answer = SurveyToGo.Logic.QuestionAnswer.PositionTopicsOnImageAnswer.LoadFromSubjectAnswer(this);
                    if (json_answer != null)
                    {
                        // A loaded answer is empty when it has no topic list or the list has no
                        // entries.
                        result = (json_answer.Topics == null || json_answer.Topics.Count == 0);
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        #endregion
    }
}
