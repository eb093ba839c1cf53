using System;
using System.Collections.Generic;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// This class is internal to Dimensions and is used to save the state of dimension automation objects, which can
    /// be restored at a later time. Users do not directly have access to instances of this object.
    /// </summary>
    public class DimSaveableData
    {
        /// <summary>
        /// Calls to Save() return DimSaveableData objects, which can safely be null. This function will treat a null DimSaveableData object as empty [DimSaveableData.Empty]
        /// </summary>
        public static DimSaveableData GetSafe(DimSaveableData inData)
        {
            // Maps null to the shared sEmpty instance. Callers must not write into it, or every
            // later null result would carry that data.
            return inData == null ? DimSaveableData.sEmpty : inData;
        }

        public static readonly DimSaveableData sEmpty = new DimSaveableData();

        public bool IsEmpty
        {
            get
            {
                // Empty when there are no keys and no object reference, so a holder with only
                // Object set is not empty.
                return (mData == null || mData.Count == 0) && mObject == null;
            }
        }

        private Dictionary<string, object> mData;
        private object mObject;

        public DimSaveableData()
        {
            
        }

        /// <summary>
        /// Special case for menu items, which need to maintain IResponses object references, not just values
        /// </summary>
        public object Object
        {
            set
            {
                mObject = value;
            }
            get
            {
                return mObject;
            }
        }

        /// <summary>
        /// Returns null if there is no existing Key
        /// </summary>
        public object this[string inIndex]
        {
            get
            {
                if (ContainsKey(inIndex))
                    return mData[inIndex];
                return null;
            }
            set
            {
                // Null values and empty nested data are dropped without a write, so a key is not
                // stored for them. They also never replace a value stored before.
                if (value != null &&
                    (!(value is DimSaveableData) || !((DimSaveableData)value).IsEmpty ))
                {
                    if (mData == null)
                        mData = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);

                    mData[inIndex] = value;
                }
            }
        }

        public void SaveWithDefault<T>(string inName, T inValue, T inDefault)
        {
            bool isNull = inValue == null, isNullDefault = inDefault == null;
            if (isNull && isNullDefault)
                return;
            // Stores the value only when it differs from the default; a null value with a non-null
            // default is written straight to the dictionary, since the indexer drops nulls.
            if (isNull)
            {
                if (mData == null)
                    mData = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
                mData[inName] = null;
            }
            else if (isNullDefault || !inDefault.Equals(inValue))
                this[inName] = inValue;
        }

        public T LoadWithDefault<T>(string inName, T inDefault)
        {
            T ret = inDefault;
            // A key that is present is cast directly to T, so a stored value of another type
            // throws.
            if (ContainsKey(inName))
                ret = (T)this[inName];
            return ret;
        }

        public bool ContainsKey(string inKey)
        {
            return mData==null ? false : mData.ContainsKey(inKey);
        }

        public string[] Keys
        {
            get
            {
                //Not necessarily efficient.
                List<string> outArray = new List<string>();
                if (mData != null)
                    foreach (string key in mData.Keys)
                        outArray.Add(key);
                return outArray.ToArray();
            }
        }
    }   
}
