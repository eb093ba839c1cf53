/*
 * Defines a location property definition record and a typed collection of them. LocationProp
 * exposes its nine backing fields as indexed columns through SetColumnData and GetColumnData, with
 * sNames and sTypes giving each column's name and type. The column index, the array entries and
 * the switch cases must stay aligned. It also derives a CLR type from the stored property type and
 * a hide flag from the flag bits. LocationProps supplies the table name and the factory method its
 * base collection uses, plus typed add, remove and indexer access.
 */
using System;

namespace SurveyToGo.Logic
{
    public class LocationProp : SurveyObject
    {
        /// <summary>
        /// Column 7 is listed as int while its backing field is short; SetColumnData accepts either
        /// type, and GetColumnData returns the boxed short.
        /// </summary>
        private static Type[] sTypes = {    typeof(int),       
                                            typeof(string),    
                                            typeof(string),
                                            typeof(string),
                                            typeof(int),
                                            typeof(int), 
                                            typeof(int),
                                            typeof(int),
                                            typeof(bool)
                                            };
        /// <summary>
        /// Order must match sTypes and the case numbers in SetColumnData and GetColumnData, e.g.
        /// index 4 is "Flags" in all three.
        /// </summary>
        private static string[] sNames = {"ID", 
                                            "OrgID",
                                            "PropName",
                                            "CodeName",
                                            "Flags",
                                            "PropType",
                                            "ValueListID",
                                            "KnownType",
                                            "Active"
                                            };

        private int         mID;
        private string      mOrgID;
        private string      mPropName;
        private string      mCodeName;
        /// <summary>
        /// Bit field loaded and saved whole through column 4; HideFromSurveyor reads and writes bit
        /// value 1 of it.
        /// </summary>
        private int         mFlags;
        private int         mPropType;
        private int         mValueListID;
        private short       mKnownType;
        private bool        mActive;

        public int ID 
        {
            get { return mID; }
            set { mID = value; }
        }
        public string OrgID 
        {
            get { return mOrgID; }
            set { mOrgID = value; }
        }
        public string CodeName 
        {
            get { return mCodeName; }
        }

        public string PropName
        {
            get { return mPropName; }
        }

        /// <summary>
        /// Casts the stored short straight to the enum, so any loaded value comes back, even one
        /// that names no enum member.
        /// </summary>
        public ePropKnownType KnownType
        {
            get { return (ePropKnownType)mKnownType; }
        }

        /// <summary>
        /// Maps the stored mPropType to the CLR type of values for this property. String and Text
        /// both map to string, and a value with no matching case returns null.
        /// </summary>
        public Type GetColumnType()
        {
            Type retVal = null;
            switch ((Logic.ePropFieldType)mPropType)
            {
                case Logic.ePropFieldType.String:
                    retVal = typeof(string);
                    break;
                case Logic.ePropFieldType.Number:
                    retVal = typeof(int);
                    break;
                case Logic.ePropFieldType.Bool:
                    retVal = typeof(bool);
                    break;
                case Logic.ePropFieldType.Date:
                    retVal = typeof(DateTime);
                    break;
                case Logic.ePropFieldType.Text:
                    retVal = typeof(string);
                    break;

                case Logic.ePropFieldType.Decimal:
                    retVal = typeof(decimal);
                    break;
            }

            return retVal;
        }

        public bool IsActive
        {
            get { return mActive; }
        }

        [CodeGen]
        public bool HideFromSurveyor 
        {
            get { return Utils.IsFlagSet(mFlags, 1); }
            set { Utils.UpdateFlags(ref mFlags, 1, value); } 
        }

        #region " Column accessors "
        /// <summary>
        /// Data of the wrong type is ignored and leaves the field unchanged, and an unknown index
        /// does nothing; the method returns true in every case.
        /// </summary>
        internal override bool SetColumnData(int inIdx, object inData)
        {
            bool retVal = true;
            switch (inIdx)
            {
                case 0:
                    if (inData is int)
                        mID = (int)inData;
                    break;
                case 1:
                    if (inData is string)
                        mOrgID = (string)inData;
                    break;
                case 2:
                    if (inData is string)
                        mPropName = (string)inData;
                    break;
                case 3:
                    if (inData is string)
                        mCodeName = (string)inData;
                    break;
                case 4:
                    if (inData is int)
                        mFlags = (int)inData;
                    break;
                case 5:
                    if (inData is int)
                        mPropType = (int)inData;
                    break;
                case 6:
                    if (inData is int)
                        mValueListID = (int)inData;
                    break;
                case 7:
                    // Accepts an int as well as a short and narrows it with a cast, e.g. an int 3
                    // becomes mKnownType 3.
                    if (inData is short)
                        mKnownType = (short)inData;
                    else if (inData is int)
                        mKnownType = (short)(int)inData;
                    break;
                case 8:
                    if (inData is bool)
                        mActive = (bool)inData;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// An index outside 0-8 returns null rather than throwing, unlike GetColumnName and
        /// GetColumnType.
        /// </summary>
        internal override object GetColumnData(int inIdx)
        {
            object retVal = null;
            switch (inIdx)
            {
                case 0:
                    retVal = mID;
                    break;
                case 1:
                    retVal = mOrgID;
                    break;
                case 2:
                    retVal = mPropName;
                    break;
                case 3:
                    retVal = mCodeName;
                    break;
                case 4:
                    retVal = mFlags;
                    break;
                case 5:
                    retVal = mPropType;
                    break;
                case 6:
                    retVal = mValueListID;
                    break;
                case 7:
                    retVal = mKnownType;
                    break;
                case 8:
                    retVal = mActive;
                    break;
            }
            return retVal;
        }

        internal override int GetNumOfCols()
        {
            // Column count comes from sTypes, currently 9, so adding a column means extending both
            // arrays and both switches.
            return sTypes.Length;
        }

        internal override string GetColumnName(int inIdx)
        {
            // Indexes the array directly, so an index outside 0-8 throws IndexOutOfRangeException.
            return sNames[inIdx];
        }

        internal override Type GetColumnType(int inIdx)
        {
            return sTypes[inIdx];
        }
        #endregion
    }

    public class LocationProps : SurveyObjectCollection
    {
        public const string     kTableName = "LocationProps";

        protected override string GetTableName()
        {
            return kTableName;
        }

        /// <summary>
        /// The base collection calls this factory to get empty LocationProp instances of the right
        /// type.
        /// </summary>
        protected override SurveyObject CreateNewObject()
        {
            return new LocationProp();
        }
        
        public void Add(LocationProp inAssigning)
        {
            List.Add(inAssigning);
        }

        /// <summary>
        /// Valid indexes run from 0 to Count - 1. For example, with Count 3, index 3 or -1 throws
        /// before List.RemoveAt is reached.
        /// </summary>
        public void Remove(int index)
        {
            // Check to see if index is valid.
            if (index > Count - 1 || index < 0)
            {
                throw new System.IndexOutOfRangeException("Assigning does not exist");
            }

            List.RemoveAt(index);
        }  
    
        public LocationProp this[int index]  
        {
            // Casts the stored item to LocationProp, so it throws InvalidCastException if anything
            // else was put in the list.
            get{ return ((LocationProp)List[index]); }
        }
    }
}
