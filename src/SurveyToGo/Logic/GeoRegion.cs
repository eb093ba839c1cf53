/*
 * Stores one region row of seven columns (ID, OrgID, ProjectID, Name, Flags, Version, Props) and
 * exposes them by column index. The sTypes and sNames arrays and both switch statements share one
 * index order. So column i is named sNames[i], typed sTypes[i], and read and written by case i.
 * Clone makes a new instance and fills it through the inherited CopyFields.
 */
using System;

namespace SurveyToGo.Logic
{
    public class GeoRegion : SurveyObject
    {
        /// <summary>
        /// Bit flags stored in the Flags column; bit 0 marks a region as deleted.
        /// </summary>
        [Flags]
        public enum eFlags : long
        {
            None = 0,
            Deleted = (1 << 0),
        }

        /// <summary>
        /// Must keep the same length and order as sNames and the switch cases, since the column
        /// count and lookups index all of them together.
        /// </summary>
        private static Type[] sTypes = new Type[]{
            typeof(int), typeof(string),			typeof(Guid),			typeof(string),			typeof(long),	 typeof(int),	  typeof(string)	};
        private static string[] sNames = new string[]{
            "ID", "OrgID", "ProjectID", "Name", 		"Flags", "Version", "Props"};

        private int mID;
        private string mName;
        private string mOrgID = "";
        public Guid mProjectID;
        private long mFlags;
        private int mVersion;
        private string mProps;

        // Properties
        public int ID { get { return mID; } set { mID = value; } }
        public long Flags { get { return mFlags; } set { mFlags = value; } }
        public int Version { get { return mVersion; } set { mVersion = value; } }
        public string Name { get { return mName; } set { mName = value; } }
        public string OrgID { get { return mOrgID; } set { mOrgID = value; } }
        public Guid ProjectID { get { return mProjectID; } set { mProjectID = value; } }
        public string Props { get { return mProps; } set { mProps = value; } }

        internal override object GetColumnData(int inIdx)
        {
            object ret = null;

            switch (inIdx)
            {
                case 0:
                    ret = mID;
                    break;
                case 1:
                    ret = mOrgID;
                    break;
                case 2:
                    ret = mProjectID;
                    break;
                case 3:
                    ret = mName;
                    break;
                case 4:
                    ret = mFlags;
                    break;
                case 5:
                    ret = mVersion;
                    break;
                case 6:
                    ret = mProps;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Cases 0 to 3 cast directly, so a wrong type throws. Cases 4 to 6 skip values of another
        /// type and keep the old one. The method returns true for every index, including unknown
        /// ones.
        /// </summary>
        internal override bool SetColumnData(int inIdx, object inData)
        {
            bool ret = true;

            switch (inIdx)
            {
                case 0:
                    mID = (int)inData;
                    break;
                case 1:
                    mOrgID = (string)inData;
                    break;
                case 2:
                    mProjectID = (Guid)inData;
                    break;
                case 3:
                    mName = (string)inData;
                    break;
                case 4:
                    if ((inData is long) || (inData is ulong))
                    {
                        // A stored -1 is read as no flags. A ulong above long.MaxValue makes
                        // Convert.ToInt64 throw OverflowException.
                        if (Convert.ToInt64(inData) == -1)
                        {
                            mFlags = 0;
                        }
                        else
                        {
                            mFlags = Convert.ToInt64(inData);
                        }
                    }
                    break;
                case 5:
                    if (inData is int)
                    {
                        mVersion = (int)inData;
                    }
                    break;
                case 6:
                    if (inData is string)
                    {
                        mProps = (string)inData;
                    }
                    break;
            }
            return ret;
        }

        internal override int GetNumOfCols()
        {
            return sNames.Length;
        }

        /// <summary>
        /// Indexes outside 0 to 6 throw IndexOutOfRangeException from the array.
        /// </summary>
        internal override string GetColumnName(int inIdx)
        {
            return sNames[inIdx];
        }

        internal override Type GetColumnType(int inIdx)
        {
            return sTypes[inIdx];
        }

        public GeoRegion Clone()
        {
            GeoRegion ret = new GeoRegion();
            CopyFields(ret);
            return ret;
        }
    }
}
