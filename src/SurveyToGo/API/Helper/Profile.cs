using System;
using System.Reflection;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using Lorbenix.GenericLib;

namespace SurveyToGo.API.Helper
{
    /// <summary>
    /// This is the profile engine base class. 
    /// </summary>
    public abstract class ProfileBase
    {
        protected Dictionary<int, string> mValues;
        protected bool mReadOnly;

        public delegate Type GetTypeHandler(string inTypeName);
        public event GetTypeHandler ResolveType;

        protected readonly Dictionary<int, ProfileItemData> mProfileData = new Dictionary<int, ProfileItemData>();
        private Dictionary<int, object> mObjects = new Dictionary<int, object>();
        private bool mKeepDefaultValuesMode = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileBase"/> class.
        /// </summary>
        /// <param name="inProfileData">inProfileData - array of the item data. One per enumerator item.</param>
        /// <param name="inValues">inValues - the profile dictionaty/values to use.</param>
        /// <param name="inKeepMode">IF true - the first time the 'get' methods will encounter No value for a given ID, the default value (the mandatory parameter supplied with the 'get'), will be kept in the
        /// profile, and not re-evaluated for each 'get'</param>
        public ProfileBase(ProfileItemData[] inProfileData, Dictionary<int, string> inValues, bool inKeepMode)
        {
            mValues = inValues;
            foreach (var aProfileItem in inProfileData)
            {
                mProfileData[aProfileItem.ID] = aProfileItem;
            }
            mKeepDefaultValuesMode = inKeepMode;		       
            mReadOnly = true;
        }

        public bool IsReadOnly { get { return mReadOnly; } }

        protected virtual string GetValue(int inID)
        {
            string res;
            mValues.TryGetValue(inID, out res);
            return res;
        }

        protected virtual void SetValue(int inID, string inValue)
        {
            if (mValues.ContainsKey(inID))
            {
                mValues[inID] = inValue;
            }
            else
            {
                mValues.Add(inID, inValue);
            }
        }

        /// <summary>
        /// Will set the value.
        /// </summary>
        /// <param name="inID">The item ID.</param>
        /// <param name="inStrValue">The string value.</param>
        /// <param name="inValue">The actual value to keep in the mObjects dictionary.</param>
        protected void DoSetValue(int inID, string inStrValue, object inValue)
        {
            if (!mReadOnly)
            {
                SetValue(inID, inStrValue);                
                if (mObjects.ContainsKey(inID))
                {
                    mObjects[inID] = inValue;
                }
                else
                {
                    mObjects.Add(inID, inValue);
                }
            }
        }

        /// <summary>
        /// Clears value. Will remove that value from the list of stored values,
        /// </summary>
        /// <param name="inID">The item ID to clear.</param>
        protected virtual void ClearValue(int inID)
        {
            if (mValues.ContainsKey(inID))
            {
                mValues.Remove(inID);
            }
        }

        /// <summary>
        /// Will save the local values to the profile dictionary
        /// </summary>
        public void SaveValues(int? inID)
        {
            // Iterate over all items
            foreach (var aItem in mProfileData.Values)
            {
                if (!inID.HasValue || aItem.ID == inID.Value)
                {
                    // only for custom types, enums, bools etc are stored as needed
                    if (aItem.ItemType == eProfileItemType.Class)
                    {
                        // Retrieve value from local cache of values
                        var aValue = GetItemValue(aItem, true);
                        if (aValue != null)
                        {
                            var aStoreValue = true;
                            try
                            {
                                var aType = aValue.GetType();
                                if (aType.IsArray)
                                {
                                    // Don't save empty array
                                    aStoreValue = ((Array)aValue).Length > 0;
                                }
                                else
                                {
                                    // Store only if not empty
                                    var aProp = aType.GetProperty("IsEmpty");
                                    if (aProp != null)
                                    {
                                        aStoreValue = !(bool)aProp.GetValue(aValue, null);
                                    }
                                }
                            }
                            catch (Exception) { }
                            if (aStoreValue)
                            {
                                SetItemValue(aItem, aValue); // comit locally cached change.
                            }
                            else
                            {
                                ClearItemValue(aItem);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Clear the value from the in-memory collection
        /// </summary>
        /// <param name="inID">The in id.</param>
        protected void DoClearValue(int inID)
        {
            ClearValue(inID);
            if (mObjects.ContainsKey(inID))
            {
                mObjects.Remove(inID);
            }
        }

        private ProfileItemData FindByID(int inID)
        {
            ProfileItemData res;
            mProfileData.TryGetValue(inID, out res);
            return res;
        }

        /// <summary>
        /// Retrieves a value as string.
        /// </summary>
        /// <param name="inProfileItemID">The in profile item ID.</param>
        /// <param name="inDefaultValue">The default value to use if no value was found / or error occured.</param>
        public string GetString(int inProfileItemID, string inDefaultValue)
        {
            string retVal = inDefaultValue;
            try
            {
                if (!mObjects.ContainsKey(inProfileItemID))
                {
                    {
                        string aValue = GetValue(inProfileItemID);
                        if (aValue != null)
                        {
                            retVal = aValue;
                        }
                        else
                        {
                            if (mKeepDefaultValuesMode)
                            {
                                mObjects.Add(inProfileItemID, retVal);
                            }
                        }
                    }
                }
                else
                {
                    retVal = (string)mObjects[inProfileItemID];
                }
            }
            catch (Exception)
            {
            }
            return retVal;
        }

        /// <summary>
        /// Retrieves a value as int.
        /// </summary>
        /// <param name="inProfileItemID">The in profile item ID.</param>
        /// <param name="inDefaultValue">The default value to use if no value was found / or error occured.</param>
        public int GetInt(int inProfileItemID, int inDefaultValue)
        {
            int retVal = inDefaultValue;
            try
            {
                if (!mObjects.ContainsKey(inProfileItemID))
                {
                    {
                        string aValue = GetValue(inProfileItemID);
                        if (!string.IsNullOrEmpty(aValue))
                        {
                            retVal = int.Parse(aValue);
                        }
                        else
                        {
                            if (mKeepDefaultValuesMode)
                            {
                                mObjects.Add(inProfileItemID, retVal);
                            }
                        }
                    }
                }
                else
                {
                    retVal = (int)mObjects[inProfileItemID];
                }
            }
            catch (Exception)
            {
            }
            return retVal;
        }
        /// <summary>
        /// Retrieves a value as decimal.
        /// </summary>
        /// <param name="inProfileItemID">The in profile item ID.</param>
        /// <param name="inDefaultValue">The default value to use if no value was found / or error occured.</param>
        public decimal GetDecimal(int inProfileItemID, decimal inDefaultValue)
        {
            decimal retVal = inDefaultValue;
            try
            {
                if (!mObjects.ContainsKey(inProfileItemID))
                {
                    {
                        string aValue = GetValue(inProfileItemID);
                        if (!string.IsNullOrEmpty(aValue))
                        {
                            retVal = XmlConvert.ToDecimal(aValue);
                        }
                        else
                        {
                            if (mKeepDefaultValuesMode)
                            {
                                mObjects.Add(inProfileItemID, retVal);
                            }
                        }
                    }
                }
                else
                {
                    retVal = (decimal)mObjects[inProfileItemID];
                }
            }
            catch (Exception)
            {
            }
            return retVal;
        }

        public double GetDouble(int inProfileItemID, double inDefaultValue)
        {
            double retVal = inDefaultValue;
            try
            {
                if (!mObjects.ContainsKey(inProfileItemID))
                {
                    {
                        string aValue = GetValue(inProfileItemID);
                        if (!string.IsNullOrEmpty(aValue))
                        {
                            retVal = XmlConvert.ToDouble(aValue);
                        }
                        else
                        {
                            if (mKeepDefaultValuesMode)
                            {
                                mObjects.Add(inProfileItemID, retVal);
                            }
                        }
                    }
                }
                else
                {
                    retVal = (double)mObjects[inProfileItemID];
                }
            }
            catch (Exception)
            {
            }
            return retVal;
        }

        /// <summary>
        /// Retrieves a value as Color.
        /// </summary>
        /// <param name="inProfileItemID">The in profile item ID.</param>
        /// <param name="inDefaultValue">The default value to use if no value was found / or error occured.</param>
        public Color GetColor(int inProfileItemID, Color inDefaultValue)
        {
            Color retVal = inDefaultValue;
            try
            {
                if (!mObjects.ContainsKey(inProfileItemID))
                {
                    {
                        string aValue = GetValue(inProfileItemID);
                        if (!string.IsNullOrEmpty(aValue))
                        {
                            retVal = Color.FromName(aValue);
                        }
                        else
                        {
                            if (mKeepDefaultValuesMode)
                            {
                                mObjects.Add(inProfileItemID, retVal);
                            }
                        }
                    }
                }
                else
                {
                    retVal = (Color)mObjects[inProfileItemID];
                }
            }
            catch (Exception)
            {
            }
            return retVal;
        }

        /// <summary>
        /// Retrieves a value as bool.
        /// </summary>
        /// <param name="inProfileItemID">The in profile item ID.</param>
        /// <param name="inDefaultValue">The default value to use if no value was found / or error occured.</param>
        public bool GetBool(int inProfileItemID, bool inDefaultValue)
        {
            bool retVal = inDefaultValue;
            try
            {
                if (!mObjects.ContainsKey(inProfileItemID))
                {
                    {
                        string aValue = GetValue(inProfileItemID);
                        if (!string.IsNullOrEmpty(aValue))
                        {
                            aValue = aValue.Trim().ToUpper();
                            retVal = aValue == "TRUE" || aValue == "1";
                        }
                        else
                        {
                            if (mKeepDefaultValuesMode)
                            {
                                mObjects.Add(inProfileItemID, retVal);
                            }
                        }
                    }
                }
                else
                {
                    retVal = (bool)mObjects[inProfileItemID];
                }
            }
            catch (Exception)
            {
            }
            return retVal;
        }


        /// <summary>
        /// Retrieves a value as Enum.
        /// </summary>
        /// <typeparam name="TT">The type of enumtor.</typeparam>
        /// <param name="inProfileItemID">The in profile item ID.</param>
        /// <param name="inDefaultValue">The default value to use if no value was found / or error occured.</param>
        public TT GetEnum<TT>(int inProfileItemID, TT inDefaultValue)
        {
            TT retVal = inDefaultValue;
            try
            {
                if (!mObjects.ContainsKey(inProfileItemID))
                {
                    {
                        string aValue = GetValue(inProfileItemID);
                        if (aValue != null)
                        {
                            retVal = (TT)Enum.Parse(typeof(TT), aValue, true);
                        }
                        else
                        {
                            if (mKeepDefaultValuesMode)
                            {
                                mObjects.Add(inProfileItemID, retVal);
                            }
                        }
                    }
                }
                else
                {
                    retVal = (TT)mObjects[inProfileItemID];
                }
            }
            catch
            {
                
            }
            return retVal;
        }


        public object GetEnum(Type inType, int inProfileItemID, object inDefaultValue)
        {
            object retVal = inDefaultValue;
            try
            {
                if (!mObjects.ContainsKey(inProfileItemID))
                {
                    {
                        string aValue = GetValue(inProfileItemID);
                        if (aValue != null)
                        {
                            retVal = Enum.Parse(inType, aValue, true);
                        }
                        else
                        {
                            if (mKeepDefaultValuesMode)
                            {
                                mObjects.Add(inProfileItemID, retVal);
                            }
                        }
                    }
                }
                else
                {
                    retVal = mObjects[inProfileItemID];
                }
            }
            catch
            {

            }
            return retVal;
        }

        /// <summary>
        /// Retrieves a value as Class that implements GetXML(), LoadXML().
        /// </summary>
        /// <typeparam name="TT">The type of enumtor.</typeparam>
        /// <param name="inProfileItemID">The in profile item ID.</param>
        /// <param name="inDefaultValue">The default value to use if no value was found / or error occured.</param>
        public TT GetClass<TT>(int inProfileItemID, TT inDefaultValue) where TT : class
        {
            TT retVal = inDefaultValue;
            try
            {
                if (!mObjects.ContainsKey(inProfileItemID))
                {
                    {
                        string aValue = GetValue(inProfileItemID);

                        if (aValue != null)
                        {
                            if (!GenSerializer.DeSerializeObjectFromString<TT>(aValue, out retVal))
                            {
                                retVal = inDefaultValue;
                            }
                        }
                        else
                        {
                            if (mKeepDefaultValuesMode)
                            {
                                mObjects.Add(inProfileItemID, retVal);
                            }
                        }
                    }
                }
                else
                {
                    retVal = (TT)mObjects[inProfileItemID];
                }
            }
            catch
            {
                
            }
            return retVal;
        }

        public object GetClass(Type inType, int inProfileItemID, object inDefaultValue)
        {
            object retVal = inDefaultValue;
            try
            {
                if (!mObjects.ContainsKey(inProfileItemID))
                {
                    {
                        string aValue = GetValue(inProfileItemID);
                        if (aValue != null)
                        {
                            if (!GenSerializer.DeSerializeObjectFromString(inType, aValue, out retVal))
                            {
                                retVal = inDefaultValue;
                            }
                        }
                        else
                        {
                            if (mKeepDefaultValuesMode)
                            {
                                mObjects.Add(inProfileItemID, retVal);
                            }
                        }
                    }
                }
                else
                {
                    retVal = mObjects[inProfileItemID];
                }
            }
            catch
            {

            }
            return retVal;
        }

        /// <summary>
        /// Stores a value as Class that implements GetXML(), LoadXML().
        /// </summary>
        /// <param name="inType">The type of the value.</param>
        /// <param name="inProfileItemID">The in profile item ID.</param>
        /// <param name="inValue">The value to set.</param>
        public void SetClass(Type inType, int inProfileItemID, object inValue)
        {
            try
            {
                string aValue;
                if (GenSerializer.SerializeObjectToString(inType, inValue, out aValue))
                {
                    DoSetValue(inProfileItemID, aValue, inValue);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Retrieves a value as Class that implements GetXML(), LoadXML().
        /// </summary>
        /// <typeparam name="TT">The type of enumtor.</typeparam>
        /// <param name="inProfileItemID">The in profile item ID.</param>
        /// <param name="inDefaultValue">The default value to use if no value was found / or error occured.</param>
        public TT[] GetArray<TT>(int inProfileItemID, TT[] inDefaultValue) where TT : class
        {
            TT[] retVal = inDefaultValue;
            try
            {
                if (!mObjects.ContainsKey(inProfileItemID))
                {
                    {
                        string aValue = GetValue(inProfileItemID);

                        if (aValue != null)
                        {
                            if (!GenSerializer.DeSerializeObjectFromString<TT[]>(aValue, out retVal))
                            {
                                retVal = inDefaultValue;
                            }
                        }
                        else
                        {
                            if (mKeepDefaultValuesMode)
                            {
                                mObjects.Add(inProfileItemID, retVal);
                            }
                        }
                    }
                }
                else
                {
                    retVal = (TT[])mObjects[inProfileItemID];
                }
            }
            catch
            {
            }
            return retVal;
        }

        public object GetArray(Type inType, int inProfileItemID, object inDefaultValue)
        {
            object retVal = inDefaultValue;
            try
            {
                if (!mObjects.ContainsKey(inProfileItemID))
                {
                    {
                        string aValue = GetValue(inProfileItemID);
                        if (aValue != null)
                        {
                            if (!GenSerializer.DeSerializeObjectFromString(inType, aValue, out retVal))
                            {
                                retVal = inDefaultValue;
                            }
                        }
                        else
                        {
                            if (mKeepDefaultValuesMode)
                            {
                                mObjects.Add(inProfileItemID, retVal);
                            }
                        }
                    }
                }
                else
                {
                    retVal = mObjects[inProfileItemID];
                }
            }
            catch
            {

            }
            return retVal;
        }

        /// <summary>
        /// Stores a value as an array of Class that implements GetXML(), LoadXML().
        /// </summary>
        /// <typeparam name="TT">The type of the array items.</typeparam>
        /// <param name="inProfileItemID">The in profile item ID.</param>
        /// <param name="inValue">The value to set.</param>
        public void SetArray<TT>(int inProfileItemID, TT[] inValue) where TT : class
        {
            try
            {
                string aValue;
                if (GenSerializer.SerializeObjectToString<TT[]>(inValue, out aValue))
                {
                    DoSetValue(inProfileItemID, aValue, inValue);
                }
            }
            catch (Exception)
            {

            }
        }

        public void SetArray(Type inType, int inProfileItemID, object inValue)
        {
            try
            {
                string aValue;
                if (GenSerializer.SerializeObjectToString(inType, inValue, out aValue))
                {
                    DoSetValue(inProfileItemID, aValue, inValue);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Virtual METHOD used to retrieve the Type of the profile item.
        /// This is used to avoid the case where the plug in implementer didn't specify the type.
        /// </summary>
        public virtual Type MyGetItemType(string inItemClass)
        {
            return null;
        }

        /// <summary>
        /// Get the item Type - if needed - may fetch from MyGetItemType
        /// </summary>
        /// <param name="inItem">The item of which we wish iot get the Type.</param>
        public Type GetItemType(ProfileItemData inItem)
        {
            Type objType = inItem.GetItemType();
            if (objType == null)
            {
                if (ResolveType != null)
                {
                    objType = inItem.SetItemType(ResolveType(inItem.ClassName));
                }
            }
            if (objType == null)
            {
                objType = MyGetItemType(inItem.ClassName);
                if (objType != null)
                {
                    objType = inItem.SetItemType(objType);
                }
            }
            return objType;
        }

        public void SetItemValue(ProfileItemData inItem, object inValue)
        {
            if (inItem != null)
            {
                if (inItem.IsArray)
                {
                    SetArray(GetItemType(inItem), inItem.ID, inValue);
                }
                else
                {
                    string aValue = ValueToString(inItem, inValue);
                    DoSetValue(inItem.ID, aValue, inValue);
                }
            }
        }

        public string ValueToString(ProfileItemData inDef, object inValue)
        {
            string str;
            switch (inDef.ItemType)
            {
                case eProfileItemType.Class:
                    GenSerializer.SerializeObjectToString(GetItemType(inDef), inValue, out str);
                    break;
                case eProfileItemType.Color:
                    if (inValue != null)
                    {
                        str = SColor.GetColorString((Color)inValue);
                    }
                    else
                    {
                        str = (inValue == null) ? null : inValue.ToString();
                    }
                    break;
                default:
                    str = (inValue == null) ? null : inValue.ToString();
                    break;
            }
            return str;
        }

        public void ResetItem(int inID)
        {
            DoClearValue(inID);
        }

        public void ClearItemValue(ProfileItemData inItem)
        {
            DoClearValue(inItem.ID);
        }

        public bool HasItemValue(ProfileItemData inItem)
        {
            return GetValue(inItem.ID) != null || inItem.ItemType == eProfileItemType.Class;
        }

        public object GetItemValue(ProfileItemData inItem)
        {
            return GetItemValue(inItem, false);
        }

        public object GetItemValue(ProfileItemData inItem, bool inDoNotCreate)
        {
            object aValue = null;
            if (inItem != null)
            {
                if (inItem.IsArray)
                {
                    Type aType = GetItemType(inItem);
                    aValue = GetArray(aType, inItem.ID, null);
                    if (aValue == null)
                    {
                        aValue = Array.CreateInstance(aType.GetElementType(), 0);
                        this.mObjects[inItem.ID] = aValue;
                    }
                }
                else
                {
                    switch (inItem.ItemType)
                    {
                        case eProfileItemType.String:
                            aValue = GetString(inItem.ID, null);
                            break;

                        case eProfileItemType.Int:
                            aValue = GetInt(inItem.ID, -1);
                            break;

                        case eProfileItemType.Decimal:
                            aValue = GetDecimal(inItem.ID, -1M);
                            break;

                        case eProfileItemType.Enum:
                        case eProfileItemType.FlagEnum:
                            {
                                Type aEnumType = GetItemType(inItem);
                                aValue = GetEnum(aEnumType, inItem.ID, null);
                                if (aValue == null)
                                {
                                    aValue = Activator.CreateInstance(aEnumType);
                                    this.mObjects[inItem.ID] = aValue;
                                }
                                break;
                            }
                        case eProfileItemType.Bool:
                            aValue = GetBool(inItem.ID, false);
                            break;

                        case eProfileItemType.Class:
                            {
                                Type aClassType = GetItemType(inItem);
                                aValue = GetClass(aClassType, inItem.ID, null);
                                if ((aValue == null) && !inDoNotCreate)
                                {
                                    aValue = Activator.CreateInstance(aClassType);
                                    SetClass(aClassType, inItem.ID, aValue);
                                }
                                break;
                            }
                        case eProfileItemType.Color:
                            aValue = SColor.ToColor(GetString(inItem.ID, string.Empty));
                            break;

                        case eProfileItemType.InlineOptions:
                            aValue = GetString(inItem.ID, string.Empty);
                            break;
                    }
                }
            }
            return aValue;
        }

        public object GetDefaultValue(ProfileItemData inItem)
        {
            if (!string.IsNullOrEmpty(inItem.DefaultValue))
            {
                if (inItem.ItemType == eProfileItemType.Enum || inItem.ItemType == eProfileItemType.FlagEnum)
                {
                    return Enum.Parse(GetItemType(inItem), inItem.DefaultValue, true);
                }
                if (inItem.ItemType == eProfileItemType.Color)
                {
                    return SColor.ToColor(inItem.DefaultValue);
                }
                return Convert.ChangeType(inItem.DefaultValue, GetItemType(inItem));
            }
            return null;
        }
    }

    /// <summary>
    /// This is the profile engine class. 
    /// </summary>
    /// <typeparam name="T">Choose an enumerator (int based) where each item is a profile item. The item's value will be used for ID, make sure not to overlap IDs.</typeparam>
    public class Profile<T> : ProfileBase where T : IConvertible
    {
        public Profile(ProfileItemData[] inProfileData, Dictionary<int, string> inValues, bool inKeepMode)
            : base(inProfileData, inValues, inKeepMode)
        {
        }

        /// <summary>
        /// Retrieves a value as string.
        /// </summary>
        /// <param name="inProfileItemID">The in profile item ID.</param>
        /// <param name="inDefaultValue">The default value to use if no value was found / or error occured.</param>
        public string GetString(T inProfileItemID, string inDefaultValue) { return base.GetString(inProfileItemID.ToInt32(null), inDefaultValue); }

        /// <summary>
        /// Retrieves a value as int.
        /// </summary>
        /// <param name="inProfileItemID">The in profile item ID.</param>
        /// <param name="inDefaultValue">The default value to use if no value was found / or error occured.</param>
        public int GetInt(T inProfileItemID, int inDefaultValue) { return base.GetInt(inProfileItemID.ToInt32(null), inDefaultValue); }

        /// <summary>
        /// Retrieves a value as decimal.
        /// </summary>
        /// <param name="inProfileItemID">The in profile item ID.</param>
        /// <param name="inDefaultValue">The default value to use if no value was found / or error occured.</param>
        public decimal GetDecimal(T inProfileItemID, decimal inDefaultValue) { return base.GetDecimal(inProfileItemID.ToInt32(null), inDefaultValue); }

        /// <summary>
        /// Retrieves a value as double.
        /// </summary>
        /// <param name="inProfileItemID">The in profile item ID.</param>
        /// <param name="inDefaultValue">The default value to use if no value was found / or error occured.</param>
        public double GetDouble(T inProfileItemID, double inDefaultValue) { return base.GetDouble(inProfileItemID.ToInt32(null), inDefaultValue); }

        /// <summary>
        /// Retrieves a value as bool.
        /// </summary>
        /// <param name="inProfileItemID">The in profile item ID.</param>
        /// <param name="inDefaultValue">The default value to use if no value was found / or error occured.</param>
        public bool GetBool(T inProfileItemID, bool inDefaultValue) { return base.GetBool(inProfileItemID.ToInt32(null), inDefaultValue); }
        /// <summary>
        /// Retrieves a value as Color.
        /// </summary>
        /// <param name="inProfileItemID">The in profile item ID.</param>
        /// <param name="inDefaultValue">The default value to use if no value was found / or error occured.</param>
        public Color GetColor(T inProfileItemID, Color inDefaultValue) { return base.GetColor(inProfileItemID.ToInt32(null), inDefaultValue); }

        /// <summary>
        /// Retrieves a value as Enum. 
        /// </summary>
        /// <typeparam name="TT">The TYPE of the Enum</typeparam>
        /// <param name="inProfileItemID">The in profile item ID.</param>
        /// <param name="inDefaultValue">The default value to use if no value was found / or error occured.</param>
        public TT GetEnum<TT>(T inProfileItemID, TT inDefaultValue) { return base.GetEnum(inProfileItemID.ToInt32(null), inDefaultValue); }
        
        #region IO ITEMS
        /// <summary>
        /// Retrieves a value as Class. 
        /// </summary>
        /// <typeparam name="TT">A TYPE that implement GetXML and LoadXML().</typeparam>
        /// <param name="inProfileItemID">The in profile item ID.</param>
        /// <param name="inDefaultValue">The default value to use if no value was found / or error occured.</param>
        public TT GetClass<TT>(T inProfileItemID, TT inDefaultValue) where TT : class { return base.GetClass(inProfileItemID.ToInt32(null), inDefaultValue); }
        
        /// <summary>
        /// Retrieves a value as Array. 
        /// </summary>
        /// <typeparam name="TT">A TYPE that implement GetXML and LoadXML().</typeparam>
        /// <param name="inProfileItemID">The in profile item ID.</param>
        /// <param name="inDefaultValue">The default value to use if no value was found / or error occured.</param>
        public TT[] GetArray<TT>(T inProfileItemID, TT[] inDefaultValue) where TT : class { return base.GetArray(inProfileItemID.ToInt32(null), inDefaultValue); }
        #endregion

    }
}
