/*
 * Describes the settings in a profile and the value types they hold. Option is a name and value
 * pair stored as XML attributes, for a setting that lists its choices inline. ProfileItemData
 * holds one setting: its kind, name, ID, category, default value and options. GetItemType turns
 * the kind into a .NET Type once and caches it, wrapping it as an array type when IsArray is set.
 * SetItemType lets a caller supply the Type directly instead.
 */
using System;
using System.Xml.Serialization;

namespace SurveyToGo.API.Helper
{
    public class Option
    {
        private string mName;
        [XmlAttribute]
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        private string mValue;
        [XmlAttribute]
        public string Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        /// <summary>
        /// Only Name is used as display text; Value is not shown.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    public class ProfileItemData
    {
        #region Fields
        private eProfileItemType mItemType;
        private string mName;
        private int mID;
        private string mDescription;
        private string mCategory;
        private string mClassName;
        /// <summary>
        /// Cached resolved Type; it is private, so XmlSerializer does not write it. Once it is
        /// non-null, GetItemType returns it without looking at ItemType or ClassName again.
        /// </summary>
        private Type mType;
        /// <summary>
        /// Read only at the moment the type is resolved; changing it afterwards does not change a
        /// Type that is already cached.
        /// </summary>
        private bool mIsArray = false;
        private bool mHidden = false;
        private string mDefaultValue;
        private Option[] mOptions;
        private string mKey;
        private bool mShowInMinimalMode = true;
        #endregion

        #region Properties

        public bool ShowInMinimalMode
        {
            get { return mShowInMinimalMode; }
            set { mShowInMinimalMode = value; }
        }

        public bool Hidden
        {
            get { return mHidden; }
            set { mHidden = value; }
        }
        
        public bool IsArray
        {
            get { return mIsArray; }
            set { mIsArray = value; }
        }

        public eProfileItemType ItemType
        {
            get { return mItemType; }
            set { mItemType = value; }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public int ID
        {
            get { return mID; }
            set { mID = value; }
        }

        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        public string Category
        {
            get { return mCategory; }
            set { mCategory = value; }
        }

        public string ClassName
        {
            get { return mClassName; }
            set { mClassName = value; }
        }

        public string DefaultValue
        {
            get { return mDefaultValue; }
            set { mDefaultValue = value; }
        }

        public Option[] Options
        {
            get { return mOptions; }
            set { mOptions = value; }
        }
        public string Key
        {
            get { return mKey; }
            set { mKey = value; }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Overrides the lazy lookup. Example: inType typeof(int) with IsArray true stores and
        /// returns typeof(int[]).
        /// </summary>
        internal System.Type SetItemType(System.Type inType)
        {
            mType = inType;

            if (mIsArray)
            {
                // A zero-length array of the element type is built only so that its GetType gives
                // the one-dimensional array type.
                mType = Array.CreateInstance(mType, 0).GetType();
            }
            
            return mType;
        }

        /// <summary>
        /// Resolves the type on first call and caches it. An ItemType that no case handles leaves
        /// mType null.
        /// </summary>
        internal System.Type GetItemType()
        {
            if (mType == null)
            {
                switch (mItemType)
                {
                    case eProfileItemType.Decimal:
                        mType = typeof(decimal);
                        break;
                    case eProfileItemType.String:
                        mType = typeof(string);
                        break;
                    case eProfileItemType.Int:
                        mType = typeof(int);
                        break;
                    case eProfileItemType.Bool:
                        mType = typeof(bool);
                        break;
                    case eProfileItemType.Enum:
                    case eProfileItemType.FlagEnum:
                    case eProfileItemType.Class:
                        // throwOnError false and ignoreCase true make a failed lookup return null
                        // rather than throw; mType then stays null, so each later call tries the
                        // lookup again. A name without an assembly part is searched only in the
                        // calling assembly and the core library.
                        mType = Type.GetType(mClassName, false, true);
                        break;
                    case eProfileItemType.Color:
                        mType = typeof(System.Drawing.Color);
                        break;
                    case eProfileItemType.InlineOptions:
                        mType = typeof(object);
                        break;
                    
                }
                // The null check skips array wrapping when the class name could not be resolved,
                // since Array.CreateInstance does not accept a null type.
                if (mIsArray && mType != null)
                {
                    mType = Array.CreateInstance(mType, 0).GetType();
                }

            }
            return mType;
        }

        /// <summary>
        /// An int argument is compared with ID, so an item with ID 7 equals the boxed value 7. Any
        /// other argument falls back to reference equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is int)
            {
                return (int)obj == mID;
            }
            return base.Equals(obj);
        }
        #endregion
    }
}
