/*
 * Holds one language of a survey as a row of 11 indexed columns. GetColumnData and SetColumnData
 * map indices 0–10 to fields, and sTypes and sNames give each column's type and name in the same
 * order. Font options are bits of mFlags, defined by eFlags and toggled through Utils. A LangID of
 * -1 marks the default language, whose IsRTL value is read from and written to the owning Survey.
 * Clone copies a language's fields onto a new or given instance while keeping that instance's
 * LangID and SurveyID.
 */
using System;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Summary description for SurveyLanguage.
    /// </summary>
    public class SurveyLanguage : SurveyObject, ISurveyLanguageRO
    {
        #region Vars

        /// <summary>
        /// Set from the Survey in the constructor when one is given; otherwise it is Guid.Empty
        /// until assigned.
        /// </summary>
        private Guid mSurveyID = Guid.Empty;
        /// <summary>
        /// -1 makes IsDefault true, so a newly built language counts as the default until a real
        /// LangID is set.
        /// </summary>
        private int mLangID = -1;
        private int mLangCode = -1;
        private string mLangNetCode = string.Empty;
        private string mName = string.Empty;
        /// <summary>
        /// null until column 5 stores a byte array; the array reference is kept, not copied.
        /// </summary>
        private byte[] mImage;
        /// <summary>
        /// Bit set of eFlags values, also exposed raw as Flags and as column 6.
        /// </summary>
        private int mFlags;
        /// <summary>
        /// Stored RTL value. IsRTL bypasses it for the default language.
        /// </summary>
        private bool mIsRTL;
        private bool mIsActive = true;
        private string mDimName = string.Empty;
        private string mCustomFontData = string.Empty;
        /// <summary>
        /// Power-of-two values, so several can be set in mFlags at once; 0 means none.
        /// </summary>
        [Flags]
        public enum eFlags
        {
            None = 0,
            UseCustomFont = 1,
            CustomFontPath = 2,
            CustomFontAttachment = 4,
	    }
        
        [CodeGenDefaultValue("")]
        public string CustomFontData
        {
            get { return mCustomFontData; }
            set { mCustomFontData = value; }
        }

        [CodeGenDefaultValue(0)]
        public int Flags
        {
            get { return mFlags; }
            set { mFlags = value; }
        }
      
        [CodeGenDefaultValue("")]
        public string DimName
        {
            get { return mDimName; }
            set { mDimName = value; }
        }
        
        [CodeGenDefaultValue(true)]
        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }
        
        [CodeGenSurveyID]
        public Guid SurveyID
        {
            get { return mSurveyID; }
            set { mSurveyID = value; }
        }
       
        public int LangID
        {
            get { return mLangID; }
            set { mLangID = value; }
        }
       
        public int LangCode
        {
            get { return mLangCode; }
            set { mLangCode = value; }
        }
    
        public string LangNetCode
        {
            get { return mLangNetCode; }
            set { mLangNetCode = value; }
        }
       
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }
      
        /// <summary>
        /// Raw access to mIsRTL that skips the default-language redirect in IsRTL.
        /// </summary>
        public bool IsRTLCodeGen
        {
            get { return mIsRTL; }
            set { mIsRTL = value; }
        }
        #endregion Vars

        #region Properties
       
        /// <summary>
        /// The three font properties each test or write one eFlags bit in mFlags through Utils.
        /// </summary>
        [CodeGen]
        public bool UseCustomFont
        {
            get
            {
                return Utils.IsFlagSet(mFlags, (int)eFlags.UseCustomFont);
            }
            set
            {
                Utils.UpdateFlags(ref mFlags, (int)eFlags.UseCustomFont, value);
            }
        }
       
        [CodeGen]
        public bool CustomFontAttachment
        {
            get
            {
                return Utils.IsFlagSet(mFlags, (int)eFlags.CustomFontAttachment);
            }
            set
            {
                Utils.UpdateFlags(ref mFlags, (int)eFlags.CustomFontAttachment, value);
            }
        }
     
        [CodeGen]
        public bool CustomFontPath
        {
            get
            {
                return Utils.IsFlagSet(mFlags, (int)eFlags.CustomFontPath);
            }
            set
            {
                Utils.UpdateFlags(ref mFlags, (int)eFlags.CustomFontPath, value);
            }
        }
     
        /// <summary>
        /// For the default language (LangID -1) the value comes from the Survey's IsSurveyRTL, and
        /// setting it writes there too, so mSurvey must be set in that case. Other languages use
        /// mIsRTL.
        /// </summary>
        [CodeGen]
        public bool IsRTL
        {
            get
            {
                if (IsDefault)
                {
                    return mSurvey.IsSurveyRTL;
                }
                else
                {
                    return mIsRTL;
                }
            }
            set
            {
                if (IsDefault)
                {
                    mSurvey.IsSurveyRTL = value;
                }
                // Written in both cases, so column 7 follows the latest assignment even for the
                // default language.
                mIsRTL = value;
            }
        }

        public bool IsDefault // the form (not the real database)
        {
            get
            {
                return mLangID == -1;
            }
        }
        
        #endregion

        #region C/Tor section

        /// <summary>
        /// Owning survey, set only by the constructor when a non-null Survey is given. Clone passes
        /// it to a new copy.
        /// </summary>
        protected Survey mSurvey;

        public SurveyLanguage() :
            this((Survey)null)
        {
        }

        /// <summary>
        /// A null inSurvey leaves mSurvey null and SurveyID at Guid.Empty.
        /// </summary>
        public SurveyLanguage(Survey inSurvey)
        {
            if (inSurvey != null)
            {
                mSurvey = inSurvey;
                mSurveyID = inSurvey.ID;
            }
        }

        #endregion
        #region Methods
       
        /// <summary>
        /// Clones into a new instance for the same survey.
        /// </summary>
        public SurveyLanguage Clone()
        {
            return Clone(null, true);
        }
       
        public SurveyLanguage Clone(SurveyLanguage myCopy)
        {
            return Clone(myCopy, true);
        }
        
        /// <summary>
        /// Copies every field into myCopy, or into a new instance when myCopy is null, but keeps
        /// the copy's own LangID and SurveyID. A fresh copy is made for the same survey with this
        /// language's LangID and SurveyID. inWithNested is not used here.
        /// </summary>
        public SurveyLanguage Clone(SurveyLanguage myCopy, bool inWithNested)
        {
            // A fresh copy takes this language's LangID and SurveyID, so the restore below keeps
            // them equal to the source's.
            if (myCopy == null)
            {
                myCopy = new SurveyLanguage(mSurvey);
                myCopy.mLangID = mLangID;
                myCopy.mSurveyID = mSurveyID;
            }

            // Saved so that, whatever CopyFields writes, the copy ends with its own LangID and
            // SurveyID. For example, cloning LangID 3 into an existing copy with LangID 5 leaves
            // it at 5.
            int origLangID = myCopy.LangID;
            Guid origSurveyID = myCopy.SurveyID;

            CopyFields(myCopy);

            myCopy.SurveyID = origSurveyID;
            myCopy.LangID = origLangID;

            return myCopy;
        }
        #endregion Methods

        #region Piccolo methods
        /// <summary>
        /// Column types by position, aligned with sNames and both switches.
        /// </summary>
        private static Type[] sTypes = new Type[]{
													 typeof(Guid), //0
													 typeof(int),
													 typeof(int),
													 typeof(string),
													 typeof(string),
													 typeof(byte[]), //5
													 typeof(int),
													 typeof(bool),
													 typeof(bool),
													 typeof(string),
													 typeof(string) //10
												 };
        private static string[] sNames = new string[]{
														 "SurveyID",
														 "LangID",
														 "LangCode",
														 "LangNetCode",
														 "Name",
														 "Image", //5
														 "Flags",
														 "IsRTL",
														 "IsActive",
														 "DimName",
														 "CustomFontData"
													 };

        /// <summary>
        /// Returns column inIdx boxed, or null for an index outside 0–10. Column 7 is the stored
        /// mIsRTL, not the IsRTL property, so for the default language it can differ from the
        /// Survey's setting.
        /// </summary>
        internal override object GetColumnData(int inIdx)
        {
            object retObj = null;
            switch (inIdx)
            {
                case 0:
                    retObj = this.mSurveyID;
                    break;
                case 1:
                    retObj = this.mLangID;
                    break;
                case 2:
                    retObj = this.mLangCode;
                    break;
                case 3:
                    retObj = this.mLangNetCode;
                    break;
                case 4:
                    retObj = this.mName;
                    break;
                case 5:
                    retObj = this.mImage;
                    break;
                case 6:
                    retObj = this.mFlags;
                    break;
                case 7:
                    retObj = this.mIsRTL;
                    break;
                case 8:
                    retObj = this.mIsActive;
                    break;
                case 9:
                    retObj = this.mDimName;
                    break;
                case 10:
                    retObj = this.mCustomFontData;
                    break;
            }
            return retObj;
        }

        /// <summary>
        /// Applies inData only when its type matches the column. Indices outside 0–10 return false.
        /// A known index returns true even when a mismatched type left the field unchanged.
        /// </summary>
        internal override bool SetColumnData(int inIdx, object inData)
        {
            bool retVal = true;
            switch (inIdx)
            {
                case 0:
                    if (inData is Guid)
                    {
                        this.mSurveyID = (Guid)inData;
                    }
                    break;
                case 1:
                    if (inData is int)
                    {
                        this.mLangID = (int)inData;
                    }
                    break;
                case 2:
                    if (inData is int)
                    {
                        this.mLangCode = (int)inData;
                    }
                    break;
                case 3:
                    if (inData is string)
                    {
                        this.mLangNetCode = (string)inData;
                    }
                    break;
                case 4:
                    if (inData is string)
                    {
                        this.mName = (string)inData;
                    }
                    break;
                case 5:
                    if (inData is byte[])
                    {
                        this.mImage = (byte[])inData;
                    }
                    break;
                case 6:
                    if (inData is int)
                    {
                        this.mFlags = (int)inData;
                    }
                    break;
                case 7:
                    if (inData is bool)
                    {
                        this.mIsRTL = (bool)inData;
                    }
                    break;
                case 8:
                    if (inData is bool)
                    {
                        this.mIsActive = (bool)inData;
                    }
                    break;
                case 9:
                    if (inData is string)
                    {
                        this.mDimName = (string)inData;
                    }
                    break;
                case 10:
                    if (inData is string)
                    {
                        this.mCustomFontData = (string)inData;
                    }
                    break;
                default:
                    retVal = false;
                    break;
            }
            return retVal;
        }
        internal override int GetNumOfCols()
        {
            return sTypes.Length;
        }
        /// <summary>
        /// An index outside 0–10 throws IndexOutOfRangeException.
        /// </summary>
        internal override string GetColumnName(int inIdx)
        {
            return sNames[inIdx];
        }
        internal override Type GetColumnType(int inIdx)
        {
            return sTypes[inIdx];
        }
        #endregion

        #region Others

        /// <summary>
        /// Shows the language's name, which is an empty string until one is set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
        #endregion
    }//end SurveyLanguage
}
