/*
 * Holds one file attached to a survey as a row of eight columns. The parallel sTypes and sNames
 * arrays give each column's type and name by index, and SetColumnData and GetColumnData map the
 * same indexes onto the member fields, so loading and saving share one numbering. Several yes/no
 * options, such as Hide and the logo positions, are packed into the single mFlags integer.
 * GetExtension picks a default extension from the attachment type when the name carries none.
 */
using System;
using SurveyToGo.Logic;
using System.IO;

namespace SurveyToGo.Logic
{
    public class Attachment : SurveyObject, IAttachmnetRO
    {
        /// <summary>
        /// Index i here, sNames[i] and case i in SetColumnData and GetColumnData all describe the
        /// same column. GetNumOfCols reports sTypes.Length, so adding a column means changing all
        /// four places together.
        /// </summary>
        private static Type[] sTypes = { typeof( System.Guid ), typeof( System.Guid ), typeof( String ),
        typeof( Int32 ), typeof( Int32 ),typeof( Int32 ),
        typeof( Int32 ), typeof( String ) };
        private static String[] sNames = { "AttachmentID", "SurveyID", "Name", "Deleted", "Flags", "ExtRefKey", "Type", "Description" };

        //Member libraries
        protected Survey mSurvey;

        //Member data
        protected System.Guid mSurveyID = System.Guid.Empty;
        protected System.Guid mAttachID = System.Guid.Empty;
        protected string mName = String.Empty;
        protected bool mDeleted;
        protected int mFlags;
        /// <summary>
        /// Starts at -1 until the header constructor or column 5 supplies a key.
        /// </summary>
        protected int mExtRefKey = -1;
        protected string mDescription = String.Empty;
        protected eSurveyAttachmentType mType;

        public Attachment(Survey inSurvey)
            : this(inSurvey, false)
        {
        }

        public Attachment(Survey inSurvey, bool inIsNew)
        {
            mSurvey = inSurvey;
            // The survey's ID is copied once here. A later change to the survey's ID is not seen
            // until SurveyID is set again.
            mSurveyID = mSurvey.ID;
            IsNew = inIsNew;
        }

        /// <summary>
        /// Chains to the constructor above first, so mSurvey and mSurveyID are set before the
        /// header fields are copied in.
        /// </summary>
        public Attachment(Survey inSurvey, SrvAttachHeader inHeader, string inName, string inDesc, bool inIsNew = false)
            : this(inSurvey, inIsNew)
        {
            mName = inName;
            mType = inHeader.Type;
            mDescription = inDesc;
            mExtRefKey = inHeader.ExtRefKey;
            // Hide writes into mFlags, which starts at zero here, so only that option is set after
            // construction.
            Hide = inHeader.NotVisible;
            mAttachID = inHeader.AttachID;
        }

        [CodeGen]
        public bool IsNew { get; set; }

        #region IAttachmnetRO Members

        [CodeGenSurveyID]
        public Guid SurveyID
        {
            get
            {
                return mSurveyID;
            }
            set
            {
                mSurveyID = value;
            }
        }

        public Guid AttachID
        {
            get
            {
                return mAttachID;
            }
            set
            {
                mAttachID = value;
            }
        }

        [CodeGen]
        public bool Hide
        {
            get
            {
                // Hide tests mask value 1 of mFlags. IsLeftLogo, IsRightLogo and CustomTheme use
                // 2, 4 and 16, so each option can change without touching the others.
                return Utils.IsFlagSet(mFlags, 1);
            }
            set
            {
                Utils.UpdateFlags(ref mFlags, 1, value);
            }
        }

        [CodeGen]
        public bool IsLeftLogo
        {
            get
            {
                return Utils.IsFlagSet(mFlags, 2);
            }
            set
            {
                Utils.UpdateFlags(ref mFlags, 2, value);
            }
        }

        [CodeGen]
        public bool IsRightLogo
        {
            get
            {
                return Utils.IsFlagSet(mFlags, 4);
            }
            set
            {
                Utils.UpdateFlags(ref mFlags, 4, value);
            }
        }

        [CodeGen]
        public bool CustomTheme
        {
            get
            {
                return Utils.IsFlagSet(mFlags, 16);
            }
            set
            {
                Utils.UpdateFlags(ref mFlags, 16, value);
            }
        }

        public String Name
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

        public bool Deleted
        {
            get
            {
                return this.mDeleted;
            }
            set
            {
                mDeleted = value;
            }
        }

        public int Flags
        {
            get
            {
                return mFlags;
            }
            set
            {
                // Setting Flags replaces Hide, both logo options and CustomTheme in one step.
                mFlags = value;
            }
        }

        public eSurveyAttachmentType Type
        {
            get
            {
                return mType;
            }
            set
            {
                mType = value;
            }
        }

        public int ExtRefKey
        {
            get
            {
                return mExtRefKey;
            }
            set
            {
                this.mExtRefKey = value;
            }
        }

        public string Description
        {
            get
            {
                return this.mDescription;
            }
            set
            {
                this.mDescription = value;
            }
        }
        #endregion

        public override String ToString()
        {
            // Joins the two IDs with an underscore, giving the survey ID, then "_", then the
            // attachment ID.
            return String.Format("{0}_{1}", SurveyID, AttachID);
        }

        #region SurveyObject
        /// <summary>
        /// Returns false only for an index outside 0 to 7. A value of the wrong type for a valid
        /// index is silently ignored, and the method still returns true.
        /// </summary>
        internal override bool SetColumnData(int inIdx, object inData)
        {
            bool result = true;
            switch (inIdx)
            {
                case 0:
                    if (inData is Guid)
                    {
                        mAttachID = (Guid)inData;
                    }
                    break;
                case 1:
                    if (inData is Guid)
                    {
                        mSurveyID = (Guid)inData;
                    }
                    break;
                case 2:
                    if (inData is String)
                    {
                        mName = (String)inData;
                    }
                    break;
                case 3:
                    if (inData is Int32)
                    {
                        // Only a stored 1 means deleted. Any other integer, such as 2, reads as
                        // false.
                        mDeleted = ((Int32)inData == 1);
                    }
                    break;
                case 4:
                    if (inData is Int32)
                    {
                        mFlags = (Int32)inData;
                    }
                    break;
                case 5:
                    if (inData is Int32)
                    {
                        mExtRefKey = (Int32)inData;
                    }
                    break;
                case 6:
                    if (inData is Int32)
                    {
                        // The cast accepts any integer, including one that matches no named
                        // attachment type.
                        mType = (eSurveyAttachmentType)(Int32)inData;
                    }
                    break;
                case 7:
                    if (inData is String)
                    {
                        mDescription = (String)inData;
                    }
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        internal override object GetColumnData(int inIdx)
        {
            // An index outside 0 to 7 falls through the switch and returns null.
            Object result = null;
            switch (inIdx)
            {
                case 0:
                    result = mAttachID;
                    break;
                case 1:
                    result = mSurveyID;
                    break;
                case 2:
                    result = mName;
                    break;
                case 3:
                    // Deleted is written back as 1 or 0. A row loaded with 2 is therefore saved as
                    // 0.
                    result = mDeleted ? 1 : 0;
                    break;
                case 4:
                    result = mFlags;
                    break;
                case 5:
                    result = mExtRefKey;
                    break;
                case 6:
                    result = mType;
                    break;
                case 7:
                    result = mDescription;
                    break;
            }
            return result;
        }

        internal override int GetNumOfCols()
        {
            return sTypes.Length;
        }

        internal override String GetColumnName(int inIdx)
        {
            // No range check is made, so an index outside 0 to 7 throws IndexOutOfRangeException
            // from the array access.
            return sNames[inIdx];
        }

        internal override System.Type GetColumnType(int inIdx)
        {
            return sTypes[inIdx];
        }
        #endregion

        public String GetExtension()
        {
            // Path.GetExtension keeps the leading dot, so "map.png" gives ".png". A name without
            // an extension gives an empty string.
            string lExt = Path.GetExtension(this.Name);
            if (string.IsNullOrEmpty(lExt))
            {
                // The type decides the extension only when the name has none. For example, a Video
                // named "intro" gives ".mpg". Sound maps to ".htm", the same as HTML. A type not
                // listed here falls through and returns lExt unchanged.
                switch (this.mType)
                {
                    case eSurveyAttachmentType.HTML: return ".htm";
                    case eSurveyAttachmentType.Logo: return ".jpg";
                    case eSurveyAttachmentType.Picture: return ".jpg";
                    case eSurveyAttachmentType.Sound: return ".htm";
                    case eSurveyAttachmentType.Video: return ".mpg";
                    case eSurveyAttachmentType.LogoBG: return ".jpg";
                    case eSurveyAttachmentType.PCLogo: return ".jpg";
                }
            }
            return lExt;
        }
    }
}
