/*
 * Stores one named location for a subject as an eight-column row. GetColumnData and SetColumnData
 * map the fields by index, and sTypes and sNames give the matching type and column name for each
 * index. The typed properties read and write the same fields, and Clone produces a separate
 * instance filled through the base CopyFields.
 */
using System;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// represents a location of a subject
    /// </summary>
    public class SubjectLocation : SurveyObject
    {
        private int mSubjectID = -1;
        private string mName=string.Empty;
        private bool mDeleted = false;
        private byte mFlags = 0;
        private string mValueStr = string.Empty;
        /// <summary>
        /// An unset value column reads as -1 for ValueInt and ValueDec and as an empty string for
        /// the string columns.
        /// </summary>
        private int mValueInt = -1;
        private Decimal mValueDec = Decimal.MinusOne;
        private string mValueText = string.Empty;

        #region member properties
        public int SubjectID
        {
            get { return mSubjectID; }
            set { mSubjectID = value; }
        }

        public string LocationName
        {
            set { mName = value; }
            get { return mName; }
        }

        public bool Deleted
        {
            get { return mDeleted; }
            set { mDeleted = value; }
        }

        public byte Flags
        {
            get {return mFlags;}            
            set {mFlags = value;}
        }

        public string ValueStr
        {
            get { return mValueStr; }
            set { mValueStr = value; }
        }

        public int ValueInt
        {
            set { mValueInt = value; }
            get { return mValueInt; }
        }

        public decimal ValueDec
        {
            get { return mValueDec; }
            set { mValueDec = value; }      
        }

        public string ValueText
        {
            get { return mValueText; }
            set { mValueText = value; }
        }
        #endregion

        public SubjectLocation()
        {
        }

        public SubjectLocation Clone()
        {
            // The copy is made with the parameterless constructor and then filled by the base
            // CopyFields, so the result is a separate instance from this one.
            SubjectLocation newLoc= new SubjectLocation();
            CopyFields(newLoc);
            return newLoc;
        }

        /* required overrides from SurveyObject */
        internal override object GetColumnData(int inIdx)
        {
            // Index order must match sTypes and sNames; an index outside 0 to 7 returns null.
            object data = null;
            switch (inIdx)
            {
                case 0:
                    data = mSubjectID;
                    break;
                case 1:
                    data = mName;
                    break;
                case 2:
                    data = mDeleted;
                    break;
                case 3:
                    data = mFlags;
                    break;
                case 4:
                    data = mValueStr;
                    break;
                case 5:
                    data = mValueInt;
                    break;
                case 6:
                    data = mValueDec;
                    break;
                case 7:
                    data = mValueText;
                    break;
                default:
                    break;
            }
            return data;
        }

        internal override bool SetColumnData(int inIdx, object inData)
        {
            bool ret = true;
            // A value of the wrong runtime type, such as DBNull or an int for the byte Flags
            // column, is skipped and the field keeps its value. The method returns true for every
            // index, including one outside 0 to 7, so callers cannot tell a skipped value from a
            // stored one.
            switch (inIdx)
            {
                case 0:
                    if (inData is int)
                        mSubjectID = (int)inData;
                    break;
                case 1:
                    if (inData is string)
                        mName = (string)inData;
                    break;
                case 2:
                    if (inData is bool)
                        mDeleted = (bool)inData;
                    break;
                case 3:
                    if (inData is byte)
                        mFlags = (byte)inData;
                    break;
                case 4:
                    if (inData is string)
                        mValueStr = (string)inData;
                    break;
                case 5:
                    if (inData is int)
                        mValueInt = (int)inData;
                    break;
                case 6:
                    if (inData is decimal)
                        mValueDec = (decimal)inData; ;
                    break;
                case 7:
                    if (inData is string)
                        mValueText = (string)inData;
                    break;
                default:
                    break;
            }
            return ret;
        }
        internal override int GetNumOfCols()
        {
            // The count comes from sNames, so sTypes must keep the same length; an index past
            // either array throws IndexOutOfRangeException in GetColumnName and GetColumnType.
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

        /// <summary>
        /// Entry order must line up with sNames and with the switch cases, since all three are
        /// addressed by the same index.
        /// </summary>
        private static Type[] sTypes = new Type[] {typeof(int), //SubjectID
                                                  typeof(string), //Name
                                                  typeof(bool),   //Deleted
                                                  typeof(byte),   //Flags
                                                  typeof(string), //ValueStr
                                                  typeof(int),    //ValueInt
                                                  typeof(decimal),//ValueDec
                                                  typeof(string)  //ValueText
                                                 };

        private static string[] sNames = new string[] {"SubjectID",
                                                       "Name",      
                                                       "Deleted",
                                                       "Flags",
                                                       "ValueStr",
                                                       "ValueInt",
                                                       "ValueDec",
                                                       "ValueText",
                                                      };
    }
}
