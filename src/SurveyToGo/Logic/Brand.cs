/*
 * Holds one organisation's branding layout: four pane texts, two extra texts, two extra flags, two
 * extra integers, and the organisation's ID and name, next to a numeric BrandID. The row mapping
 * inherited from SurveyObject reaches these values only by column index. GetColumnName,
 * GetColumnType, GetColumnData and SetColumnData must agree on what each index means, and
 * GetNumOfCols reports how many indexes exist. The constructor fills every string with text, so
 * the string columns of a new brand read as non-null values until a caller assigns null through a
 * setter.
 */
using System;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Organisation branding layout, stored as one row whose column order is fixed by sTypes and
    /// sNames.
    /// </summary>
    public class Brand : SurveyObject
    {
        /// <summary>
        /// Entry i here must be the CLR type of column i in sNames and of case i in GetColumnData
        /// and SetColumnData; reordering one without the others breaks the mapping.
        /// </summary>
        private static Type[] sTypes = new Type[] {	typeof(int),
														typeof(string),
														typeof(string),
														typeof(string),
														typeof(string),
														typeof(string),
														typeof(string),
														typeof(string),
														typeof(string),
														typeof(bool),
														typeof(bool),
														typeof(int),
														typeof(int),
                                                        typeof(string)}; // For org name

        /// <summary>
        /// Entry i is the column name for index i, matched by sTypes and by case i of both
        /// switches. Index 1 is the organisation ID and index 13 is the organisation's display
        /// name.
        /// </summary>
        private static string[] sNames = new string[] {	"BrandID",
													"OrgId",
													"Name",
													"LeftPane",
													"RightPane",
													"TopPane",
													"BottomPane",
													"ExtraText1",
													"ExtraText2",
													"ExtraBool1",
													"ExtraBool2",
													"ExtraInt1",
													"ExtraInt2",
                                                    "OrgName"
                                                    };// For org name

        /// <summary>
        /// The constructor does not set BrandID, so a new brand has 0 here until a loaded row or a
        /// caller assigns a value.
        /// </summary>
        protected int mBrandID;
        protected string mOrgID;
        protected string mName;
        protected string mLeftPane;
        protected string mRightPane;
        protected string mTopPane;
        protected string mBottomPane;
        protected string mExtraText1;
        protected string mExtraText2;
        /// <summary>
        /// Neither extra flag is set by the constructor, so both start false.
        /// </summary>
        protected bool mExtraBool1;
        protected bool mExtraBool2;
        protected int mExtraInt1;
        protected int mExtraInt2;
        protected string mOrgName;

        /// <summary>
        /// Must equal the length of sTypes and sNames, 14 here; adding a column means raising it as
        /// well.
        /// </summary>
        private const int sNumOfCols = 14;

        public int BrandID
        {
            get
            {
                return mBrandID;
            }
            set
            {
                mBrandID = value;
            }
        }

        /// <summary>
        /// The setter accepts any string without parsing it as a Guid. Text that is not a Guid is
        /// stored and written to column 1 unchanged.
        /// </summary>
        public string OrgID
        {
            get
            {
                return mOrgID;
            }
            set
            {
                mOrgID = value;
            }
        }

        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        public string LeftPane
        {
            get
            {
                return mLeftPane;
            }
            set
            {
                mLeftPane = value;
            }
        }

        public string RightPane
        {
            get
            {
                return mRightPane;
            }
            set
            {
                mRightPane = value;
            }
        }

        public string TopPane
        {
            get
            {
                return mTopPane;
            }
            set
            {
                mTopPane = value;
            }
        }

        public string BottomPane
        {
            get
            {
                return mBottomPane;
            }
            set
            {
                mBottomPane = value;
            }
        }

        public string ExtraText1
        {
            get
            {
                return mExtraText1;
            }
            set
            {
                mExtraText1 = value;
            }
        }

        public string ExtraText2
        {
            get
            {
                return mExtraText2;
            }
            set
            {
                mExtraText2 = value;
            }
        }

        public bool ExtraBool1
        {
            get
            {
                return mExtraBool1;
            }
            set
            {
                mExtraBool1 = value;
            }
        }

        public bool ExtraBool2
        {
            get
            {
                return mExtraBool2;
            }
            set
            {
                mExtraBool2 = value;
            }
        }

        public int ExtraInt1
        {
            get
            {
                return mExtraInt1;
            }
            set
            {
                mExtraInt1 = value;
            }
        }

        public int ExtraInt2
        {
            get
            {
                return mExtraInt2;
            }
            set
            {
                mExtraInt2 = value;
            }
        }

        /// <summary>
        /// The organisation's name travels as the last column, index 13. Like every other property,
        /// it is stored with no check, null included.
        /// </summary>
        public string OrgName
        {
            get
            {
                return mOrgName;
            }
            set
            {
                mOrgName = value;
            }
        }

        public Brand()
            : base()
        {
            // OrgID is stored as a string, so a new brand starts with the text form of the empty
            // Guid rather than null.
            Guid ogid = Guid.Empty;
            mOrgID = ogid.ToString();
            // All string fields start as empty text rather than null. GetColumnData therefore
            // returns no null for a freshly built brand at any index from 0 to 13.
            mName = string.Empty;
            mLeftPane = string.Empty;
            mRightPane = string.Empty;
            mTopPane = string.Empty;
            mBottomPane = string.Empty;

            mExtraText1 = string.Empty;
            mExtraText2 = string.Empty;

            // The extra integers start at -1 rather than 0; a loaded row replaces both values.
            mExtraInt1 = -1;
            mExtraInt2 = -1;

            mOrgName = string.Empty;
        }

        /// <summary>
        /// Copies every field into a fresh Brand through CopyFields.
        /// </summary>
        public Brand Clone()
        {
            Brand retValue = new Brand();

            CopyFields(retValue);

            return retValue;
        }
        #region SurveyObject Members

        /// <summary>
        /// Returns the property for inIdx, boxed when it is a value type. For example, index 9
        /// yields a boxed bool from ExtraBool1 and index 11 yields a boxed int, -1 on a new brand.
        /// An index outside 0..13 matches no case and returns null instead of throwing.
        /// </summary>
        internal override object GetColumnData(int inIdx)
        {
            object colData = null;
            switch (inIdx)
            {
                case 0:
                    colData = this.BrandID;
                    break;
                case 1:
                    colData = this.OrgID;
                    break;
                case 2:
                    colData = this.Name;
                    break;
                case 3:
                    colData = this.LeftPane;
                    break;
                case 4:
                    colData = this.RightPane;
                    break;
                case 5:
                    colData = this.TopPane;
                    break;
                case 6:
                    colData = this.BottomPane;
                    break;
                case 7:
                    colData = this.ExtraText1;
                    break;
                case 8:
                    colData = this.ExtraText2;
                    break;
                case 9:
                    colData = this.ExtraBool1;
                    break;
                case 10:
                    colData = this.ExtraBool2;
                    break;
                case 11:
                    colData = this.ExtraInt1;
                    break;
                case 12:
                    colData = this.ExtraInt2;
                    break;
                case 13:
                    colData = this.OrgName;
                    break;
            }
            return colData;
        }

        /// <summary>
        /// Each cast throws InvalidCastException when the value has another type, a database null
        /// included; indexes outside 0..13 are ignored but still return true.
        /// </summary>
        internal override bool SetColumnData(int inIdx, object inData)
        {
            bool retBool = true;
            switch (inIdx)
            {
                case 0:
                    this.BrandID = (int)inData;
                    break;
                case 1:
                    // Casting a null reference to string succeeds and stores null. By contrast,
                    // the int and bool cases throw NullReferenceException when inData is a null
                    // reference.
                    this.OrgID = (string)inData;
                    break;
                case 2:
                    this.Name = (string)inData;
                    break;
                case 3:
                    this.LeftPane = (string)inData;
                    break;
                case 4:
                    this.RightPane = (string)inData;
                    break;
                case 5:
                    this.TopPane = (string)inData;
                    break;
                case 6:
                    this.BottomPane = (string)inData;
                    break;
                case 7:
                    this.ExtraText1 = (string)inData;
                    break;
                case 8:
                    this.ExtraText2 = (string)inData;
                    break;
                case 9:
                    this.ExtraBool1 = (bool)inData;
                    break;
                case 10:
                    this.ExtraBool2 = (bool)inData;
                    break;
                case 11:
                    this.ExtraInt1 = (int)inData;
                    break;
                case 12:
                    this.ExtraInt2 = (int)inData;
                    break;
                case 13:
                    this.OrgName = (string)inData;
                    break;
            }
            return retBool;
        }

        /// <summary>
        /// This returns the constant, not the length of either array. If sNames and sTypes grow,
        /// the count does not change until the constant is edited as well.
        /// </summary>
        internal override int GetNumOfCols()
        {
            return sNumOfCols;
        }

        /// <summary>
        /// Throws IndexOutOfRangeException for an index outside 0..13.
        /// </summary>
        internal override string GetColumnName(int inIdx)
        {
            return sNames[inIdx];
        }

        /// <summary>
        /// Entry i is the type that case i of SetColumnData casts to. Index 0 gives int, and
        /// indexes 9 and 10 give bool. An index outside 0..13 throws IndexOutOfRangeException.
        /// </summary>
        internal override Type GetColumnType(int inIdx)
        {
            return sTypes[inIdx];
        }

        #endregion
    }
}
