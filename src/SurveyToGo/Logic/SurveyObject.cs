/*
 * Base class for survey data objects that expose their fields as numbered columns. Subclasses
 * implement five primitives (column count, name, type, getter and setter), and the rest of the
 * class is built on them. Values load from a DataRow by position or from XML elements matched by
 * position or by name, and SetFieldData, ConvertColumnData and the two static conversion maps turn
 * each element's text into the column's type. Saving writes one element per column, with optional
 * exclusion, prefixed names and removal of characters XML cannot hold. The name-to-index cache and
 * the string-handling flags are static, so all instances share them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Generic.Net20;
using System.Net20;
using System.Resources;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Data;
using System.Xml;
using System.Text;
using System.Reflection;

namespace SurveyToGo.Logic
{
    #region SurveyObject Class

    public abstract class SurveyObject
    {
        #region Fields

        [CodeGenDefaultValue(false)]
        public bool mChanged;

        [CodeGenDefaultValue(false)]
        public bool mTempID;

        #endregion

        #region Static Consts and Fields

        /// <summary>
        /// Name-to-index map, built once per concrete type on the first lookup and reused by every
        /// instance of that type. Its keys compare without regard to case.
        /// </summary>
        private static Dictionary<Type, Dictionary<string, int>> sColumnIndex = new Dictionary<Type, Dictionary<string, int>>();

        /// <summary>
        /// When true, and the survey is not storing strings itself, non-empty string values read
        /// from XML are interned so that repeated texts share one instance.
        /// </summary>
        public static Boolean OptimizeDesrializedStrings { get; set; }  = false;
        public static Boolean SurveyStoredDesrializedStrings { get; set; } = false; // if true, then survey object will take care of storing the strings for the survey lifetime
        public static Boolean SurveyStoredEcmaScript { get; set; } = false;  // if true, then survey object will take care of storing the strings ecma scripts for the survey lifetime


        #endregion

        #region Abstract Methods

        #region Low Level Data Access

        /// <summary>
        /// Column primitives that every subclass implements. Indexes run from 0 to GetNumOfCols() -
        /// 1, and that order is both the positional XML order and the DataRow order.
        /// </summary>
        internal abstract object GetColumnData(int inIdx);
        internal abstract bool SetColumnData(int inIdx, Object inData);

        internal abstract int GetNumOfCols();

        internal abstract String GetColumnName(int inIdx);
        internal abstract Type GetColumnType(int inIdx);

        /// <summary>
        /// Hooks that bracket a field copy. CopyFields first calls BeforeSerialize on the source
        /// and BeforeDeSerialize on the target, and at the end calls AfterDeSerialize and then
        /// AfterSerialize.
        /// </summary>
        internal virtual void BeforeSerialize()
        {
        }

        internal virtual void AfterSerialize()
        {
        }

        internal virtual void BeforeDeSerialize()
        {
        }

        internal virtual void AfterDeSerialize()
        {
        }

        /// <summary>
        /// When true, SetFieldData strips U+061C from incoming text before converting it.
        /// </summary>
        protected virtual Boolean SanitizeRTL
        {
            get { return false;}
        }

        /// <summary>
        /// Within this class it is used only to label the exception raised when a column cannot be
        /// written.
        /// </summary>
        protected virtual String DisplayName
        {
            get
            {
                return GetType().Name;
            }
        }

        #endregion
        #region Nested Elements
        internal virtual String[] GetNestedElements()
        {
            return null;
        }

        #endregion
        #region Data Base Imlimentation
        /// <summary>
        /// Clears the current object and all collections
        /// does a BeginUpdate and EndUpdate
        /// </summary>
        public virtual void ClearObject()
        {
            throw new NotImplementedException("This object has not implemented ClearObject");
        }
        #endregion

        #endregion

        #region Abstract from xml

        /// <summary>
        /// The default handling steps past the nested element's start tag only. Its child elements
        /// are then met by the caller's loop as ordinary fields, so subclasses that own nested
        /// content override this to consume it.
        /// </summary>
        internal virtual void LoadNestedElementFromNestedXmlReader(XmlReader inReader, String inElementName)
        {
            inReader.Read();
        }

        #endregion
        #region XML Support

        /// <summary>
        /// Reads one object's fields, starting with the reader on the object's start element. The
        /// loop runs until EOF, so it consumes everything left in the reader, not just this
        /// element. Elements named in inNestedCollections go to
        /// LoadNestedElementFromNestedXmlReader, and every other element becomes a field value,
        /// matched by name when inUseNames is true and by order otherwise.
        /// AfterLoadFromNestedReader runs once at the end.
        /// </summary>
        public void LoadFromNestedXmlReader(XmlReader inReader, String[] inNestedCollections, Boolean inUseNames)
        {
            //# move past first element which is the element name we're looking for
            inReader.Read();
            //# the field index to start with, only used if not useing names
            int lFieldIndex = 0;
            //for each element inside this on
            while (!inReader.EOF)
            {
                // The else branch steps over text, whitespace, comments and end tags between
                // fields one node at a time.
                if (inReader.NodeType == XmlNodeType.Element)
                {
                    String lElementName = inReader.Name;
                    //see if we should pass it to nested collection
                    if (inNestedCollections != null && Array.IndexOf(inNestedCollections, lElementName) != -1)
                    {
                        LoadNestedElementFromNestedXmlReader(inReader, lElementName);
                    }
                    else
                    {
                        // If reading the element's text fails, for example because it has child
                        // elements, the catch reads forward to this element's end tag (or EOF) and
                        // the loop resumes from there. In that case lFieldIndex is not advanced,
                        // because the SetFieldData call is never reached.
                        try
                        {
                            //now read the value
                            String lValue = string.Empty;
                            // An empty element such as <Name/> has no content to read, so it is
                            // only stepped over. Its value stays the empty string, which the
                            // conversion maps turn into the type's empty default.
                            if (inReader.IsEmptyElement)
                            {
                                inReader.Read();
                            }
                            else
                            {
                                // Reads the text and moves past the end tag, which is why the loop
                                // must not call Read again for this element.
                                lValue = inReader.ReadElementContentAsString();
                            }
                            // In positional mode the index advances before the call. A field that
                            // fails to convert still uses up its slot, so the next element lands
                            // on the following column.
                            try
                            {
                                //set the value
                                SetFieldData(inUseNames ? (-1) : lFieldIndex++, lElementName, lValue);
                            }
                            catch (Exception)
                            {
                                //ignore errors inside elements
                            }
                        }
                        catch (Exception)
                        {
                            //cant read this element so move all the way thought the element
                            while ((inReader.NodeType != XmlNodeType.EndElement || inReader.Name != lElementName) && !inReader.EOF)
                            {
                                inReader.Read();
                            }
                        }
                    }
                }
                else
                {
                    //pass by the rest
                    inReader.Read();
                }
            }

            // Runs after the reader reaches EOF, so overrides see every field that was loaded.
            AfterLoadFromNestedReader();
        }

        /// <summary>
        /// Non-strict overload: a conversion error on any single field is swallowed.
        /// </summary>
        public void LoadFromXmlReader(XmlReader inReader, String objectNameToIgnore, Boolean inUseNames)
        {
            LoadFromXmlReader(inReader, objectNameToIgnore, inUseNames, false);
        }

        /// <summary>
        /// Reads this object's fields from its start element to the end of the reader. For an
        /// element named objectNameToIgnore only the start tag is consumed, and whatever follows
        /// inside it is handled by the same loop. Errors while reading element text are not caught
        /// here. Conversion errors are rethrown in strict mode as described below, and
        /// AfterLoadFromReader runs at the end.
        /// </summary>
        public void LoadFromXmlReader(XmlReader inReader, String objectNameToIgnore, Boolean inUseNames, Boolean inStrictMode)
        {
            //# move past first element which is the element name we're looking for
            inReader.Read();

            //# the field index to start with, only used if not useing names
            int lFieldIndex = 0;
            //# now for each element in this node
            while (!inReader.EOF)
            {
                if (inReader.NodeType == XmlNodeType.Element)
                {
                    String lElementName = inReader.Name;
                    //# ignore nested objects, there parsed by the main object
                    if (lElementName == objectNameToIgnore)
                    {
                        inReader.Read();
                        continue;
                    }
                    
                    //now read the value
                    String lValue = string.Empty;
                    // An empty element contributes an empty string, which conversion turns into
                    // the column type's empty default.
                    if (inReader.IsEmptyElement)
                    {
                        inReader.Read();
                    }
                    else
                    {
                        lValue = inReader.ReadElementContentAsString();
                    }
                    //regardless set the value
                    try
                    {
                        // just as we increment the field, not depending on names
                        // increment it even if we had an Exception in the previous
                        // row, otherwise we dont increment according to expication..
                        SetFieldData(inUseNames ? (-1) : lFieldIndex++, lElementName, lValue);
                    }
                    catch (Exception)
                    {
                        // lFieldIndex has already been incremented here, so in positional strict
                        // mode the comparison allows for it, while in name mode the index stays 0
                        // and every failure is rethrown.
                        if (inStrictMode == true && lFieldIndex <= GetNumOfCols())
                        {
                            // Worked example for positional strict mode with 10 columns. A failure
                            // on the 10th element (index 9) leaves lFieldIndex at 10, and since 10
                            // <= 10 it is rethrown. A failure on an 11th element leaves it at 11
                            // and is swallowed. When inStrictMode is false, nothing is rethrown.
                            throw;
                        }
                    }
                }
                else
                {
                    //pass by the rest
                    inReader.Read();
                }
            }
            AfterLoadFromReader();
        }

        protected virtual void AfterLoadFromNestedReader()
        {
        }

        protected virtual void AfterLoadFromReader()
        {
        }

        /// <summary>
        /// Stops at the first character IsWeirdChar flags; an empty string returns false.
        /// </summary>
        public static Boolean HasWeirdChars(string inString)
        {
            string lString = inString;

            for (int i = 0; i < lString.Length; i++)
            {
                if (IsWeirdChar(lString[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Flags U+001A, U+001D, U+001E, U+001F and U+061C. These are exactly the characters
        /// SaveToXmlWriter drops when inSantizeStrings is set.
        /// </summary>
        public static Boolean IsWeirdChar(Char inChar)
        {
            if (inChar == '\u001d' ||
                inChar == '\u001f' ||
                inChar == '\u001e' ||
                inChar == '\u001a' ||
                inChar == '\u061c')
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes one element per column in column order. The element name is the column name, or
        /// the prefix followed by the column index when inNamePrefix is given, so prefix "F" yields
        /// F0, F1 and so on. Exclusion is tested against that final name, prefixed or not. Values
        /// become text through XmlUtils.GetObjectStringValue.
        /// </summary>
        public void SaveToXmlWriter(XmlWriter inWriter, String inNamePrefix = null, HashSet20<String> inExcludedElements = null, bool inSantizeStrings = false, Boolean inReWrite = true, Boolean inEmptyExcluded = false)
        {
            int lNumOfCols = GetNumOfCols();
            for (int i = 0; i < lNumOfCols; i++)
            {
                String lElementName = String.IsNullOrEmpty(inNamePrefix) ? GetColumnName(i) : (inNamePrefix + i);
                if (inExcludedElements == null || inExcludedElements.Contains(lElementName) == false)
                {
                    Type lType = GetColumnType(i);

                    String lValue = XmlUtils.GetObjectStringValue(GetColumnData(i), lType);

                    try
                    {
                        // This pre-emptive pass applies only to string columns and removes only
                        // the IsWeirdChar set. Other characters the writer rejects still reach the
                        // catch below.
                        if (inSantizeStrings == true && lType == typeof(string) && lValue != null && HasWeirdChars(lValue))
                        {
                            // we have illegal XML characters, only getting rid of them
                            StringBuilder lSb = new StringBuilder();
                            foreach (char lChar in lValue)
                            {
                                if (IsWeirdChar(lChar))
                                {
                                    continue;
                                }
                                lSb.Append(lChar);
                            }
                            lValue = lSb.ToString();
                        }
                        inWriter.WriteElementString(lElementName, lValue);
                    }
                    catch (Exception ex)
                    {
                        // An ArgumentException from the writer is taken to mean invalid characters
                        // in the value. Any other exception, or a null value, goes straight to the
                        // wrapped throw at the end.
                        if (lValue != null && ex is ArgumentException)
                        {
                            // we have illegal XML characters, get rid of them
                            // Check for invalid characters in the given range
                            // it is surrogate block, excluding 0xD800-0xDFFF
                            // 000d 	021a0 	020b7 	00085 	2029 (deprecated control block ^M)	202e (deprecated control block)	02028 (deprecated control block)
                            // That is if we are unable to SanitizeStrings
                            if (inReWrite == false)
                            {
                                // With inReWrite false the value is not repaired. The thrown
                                // message instead carries the object type, the element name, the
                                // value as UTF-8 Base64 and the original exception. If building
                                // that message fails, the message describes only that failure.
                                string lErrString = "BAD WRITING";
                                try
                                {
                                    byte[] lBuffer = Encoding.UTF8.GetBytes(lValue);
                                    lErrString = $"bad write {GetType()}::Could not write {lElementName} to xml [{ Convert.ToBase64String(lBuffer) }] Exception[{ex.ToString()}]";
                                }
                                catch (Exception stringEx)
                                {
                                    lErrString = "bad write " + stringEx.ToString();
                                }
                                throw new Exception(lErrString);
                            }
                            StringBuilder lSb = new StringBuilder();
                            foreach (char lChar in lValue)
                            {
                                if ((lChar >= 0x0020 && lChar <= 0xD7FF) ||
                                    (lChar >= 0xE000 && lChar <= 0xFFFD) ||
                                    lChar == 0x0009 ||
                                    lChar == 0x000A ||
                                    lChar == 0x000D)
                                {
                                    lSb.Append(lChar);
                                }
                            }

                            try
                            {
                                inWriter.WriteElementString(lElementName, lSb.ToString());
                                // After a successful rewrite, continue skips the final throw. If
                                // the cleaned value still fails, the original exception is wrapped
                                // together with the display name and element name.
                                continue;
                            }
                            catch (Exception)
                            {
                                throw new Exception("SurveyObject[" + DisplayName + "], ElementName[" + lElementName + "]", ex);
                            }
                        }

                        throw new Exception("SurveyObject[" + DisplayName + "], ElementName[" + lElementName + "]", ex);
                    }
                }
                else
                {
                    // Excluded columns are normally left out. With inEmptyExcluded they are
                    // written as empty elements instead, which keeps the element count equal to
                    // the column count for positional reading.
                    if (inEmptyExcluded)
                    {
                        inWriter.WriteElementString(lElementName, string.Empty);
                    }
                }
            }
        }

        #endregion

        #region Data Field/Column Access

        /// <summary>
        /// Copies by index across all of this object's columns, so the target must use the same
        /// column order. The source's serialize hooks and the target's deserialize hooks wrap the
        /// loop, and they close in the reverse order of opening.
        /// </summary>
        protected void CopyFields(SurveyObject ioCopyTo)
        {
            int lNumOfColsInclChildren = this.GetNumOfCols();

            this.BeforeSerialize();
            ioCopyTo.BeforeDeSerialize();

            for (int i = 0; i < lNumOfColsInclChildren; i++)
            {
                ioCopyTo.SetColumnData(i, this.GetColumnData(i));
            }

            ioCopyTo.AfterDeSerialize();
            this.AfterSerialize();
        }

        /// <summary>
        /// Copies DataRow values by position into columns 0 to n-1, passing them unconverted,
        /// including DBNull.Value. It stops at the first column whose SetColumnData returns false,
        /// and later columns keep their previous values.
        /// </summary>
        public void FillFromRow(DataRow inRow)
        {
            bool bSuccess = true;
            int lLength = inRow.ItemArray.Length;
            for (int i = 0; bSuccess && i < lLength; ++i)
            {
                bSuccess = SetColumnData(i, inRow[i]);
            }
        }

        /// <summary>
        /// An index of -1 means the column is looked up by name, and an unknown name then leaves
        /// the object unchanged. Conversion errors propagate to the caller, which is where the XML
        /// loaders catch them.
        /// </summary>
        protected void SetFieldData(int inIdx, String inColumnName, String inValueAsString)
        {
            if (inIdx == -1)
            {
                inIdx = GetColumnIndex(inColumnName);
            }

            if (inIdx != -1)
            {
                if (SanitizeRTL == true)
                {
                    inValueAsString = inValueAsString.Replace(char.ConvertFromUtf32(0x061C), string.Empty);
                }
                object lColumn = ConvertColumnData(inIdx, inValueAsString);
                SetColumnData(inIdx, lColumn);
            }
        }

        /// <summary>
        /// The first call for a type builds the map from all its column names, and later calls
        /// reuse it. If two columns share a name, the later index wins. Lookups ignore case, so
        /// "surveyid" finds a column named "SurveyID"; an unknown name returns -1.
        /// </summary>
        internal int GetColumnIndex(String columnName)
        {
            int lIndex = -1;
            Dictionary<String, int> lMap;
            if (sColumnIndex.TryGetValue(GetType(), out lMap) == false)
            {
                int lNumOfCols = GetNumOfCols();

                lMap = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
                for (int i = 0; i < lNumOfCols; i++)
                {
                    lMap[GetColumnName(i)] = i;
                }
                sColumnIndex[GetType()] = lMap;
            }

            if(lMap.TryGetValue(columnName, out lIndex) == false)
            {
                lIndex = -1;
            }
            
            return lIndex;
        }

        /// <summary>
        /// For a Nullable column, an empty or null string gives null; otherwise the text is
        /// converted to the underlying type, so "5" for int? becomes 5. Non-nullable columns always
        /// go through DoConvertColumnData, where empty text gets a type default.
        /// </summary>
        protected object ConvertColumnData(int inColumnIndex, String inValueAsString)
        {
            Type lColumnType = GetColumnType(inColumnIndex);

            bool lIsNull = false;

            if (lColumnType.IsGenericType == true && lColumnType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                if (String.IsNullOrEmpty(inValueAsString) == true)
                {
                    lIsNull = true;
                }
                else
                {
                    lColumnType = lColumnType.GetGenericArguments()[0];
                }
            }

            if (lIsNull == false)
            {
                return DoConvertColumnData(lColumnType, inValueAsString);
            }

            return null;
        }

        /// <summary>
        /// Values used when the text is empty or null, keyed by Type.Name. Double maps to NaN, not
        /// zero. Types not listed here, other than enums, fall back to String.Empty.
        /// </summary>
        private static readonly Dictionary<String, object> conversionMapEmpty = new Dictionary<String, object>()
        {
            { "UInt32", 0 },
            { "UInt16", 0 },
            { "Int32", 0 },
            { "UInt64", 0 },
            { "Int64", 0 },
            { "Int16", 0 },
            
            { "Boolean", false },
            
            { "DateTime", DateTime.MinValue },
            
            { "Guid", Guid.Empty },
            
            { "Decimal", Decimal.Zero },
            { "Double", Double.NaN },
            
            { "String", string.Empty },
            
            { "Byte", (byte)0 },
            { "Byte[]", new byte[0] },
        };

        /// <summary>
        /// Parsers keyed by Type.Name. Each integer entry first tries the strict XmlConvert parse,
        /// and on failure parses the text as decimal and casts it, which truncates toward zero, so
        /// "3.7" for Int32 becomes 3. A value out of the target range still throws from the cast.
        /// </summary>
        private static readonly Dictionary<String, Func20<String, object>> conversionMap = new Dictionary<String, Func20<String, object>>()
        {
            { "UInt32",
              (inValueAsString) =>
              {
                  try
                  {
                      return System.Xml.XmlConvert.ToUInt32(inValueAsString);
                  }
                  catch
                  {
                      return (uint)System.Xml.XmlConvert.ToDecimal(inValueAsString);
                  }
              }
            },
            { "UInt16",
              (inValueAsString) =>
              {
                  try
                  {
                      return System.Xml.XmlConvert.ToUInt16(inValueAsString);
                  }
                  catch
                  {
                      return (ushort)System.Xml.XmlConvert.ToDecimal(inValueAsString);
                  }
              }
            },
            { "Int32",
                (inValueAsString) =>
                {
                    try
                    {
                        return System.Xml.XmlConvert.ToInt32(inValueAsString);
                    }
                    catch
                    {
                        return (int)System.Xml.XmlConvert.ToDecimal(inValueAsString);
                    }
                }
            },
            { "UInt64",
              (inValueAsString) =>
              {
                  try
                  {
                      return System.Xml.XmlConvert.ToInt64(inValueAsString);
                  }
                  catch
                  {
                      return (ulong)System.Xml.XmlConvert.ToDecimal(inValueAsString);
                  }
              }
            },
            { "Int64",
              (inValueAsString) =>
              {
                  try
                  {
                      return System.Xml.XmlConvert.ToUInt64(inValueAsString);
                  }
                  catch
                  {
                      return (long)System.Xml.XmlConvert.ToDecimal(inValueAsString);
                  }
              }
            },
            { "Int16",
              (inValueAsString) =>
              {
                  try
                  {
                      return System.Xml.XmlConvert.ToInt16(inValueAsString);
                  }
                  catch
                  {
                      return (short)System.Xml.XmlConvert.ToDecimal(inValueAsString);
                  }
              }
            },

            { "Boolean",
              (inValueAsString) =>
              {
                  return Convert.ToBoolean(inValueAsString);
              }
            },

            { "DateTime",
              (inValueAsString) =>
              {
                  DateTime inValue;
                  try
                  {
                      // Strings of at most 19 characters are read as a tick count. Longer strings
                      // are parsed as an XML date-time in UTC mode, then as ticks, and finally as
                      // a decimal tick count. Whichever path succeeds, the result is converted to
                      // local time.
                      if (inValueAsString.Length <= 19)
                      {
                          // used to be a integer for pocket
                          inValue = new DateTime(System.Xml.XmlConvert.ToInt64(inValueAsString));
                      }
                      else
                      {
                          try
                          {
                              inValue = System.Xml.XmlConvert.ToDateTime(inValueAsString, XmlDateTimeSerializationMode.Utc);
                          }
                          catch
                          {
                              inValue = new DateTime(System.Xml.XmlConvert.ToInt64(inValueAsString));
                          }
                      }
                  }
                  catch
                  {
                      inValue = new DateTime((long)System.Xml.XmlConvert.ToDecimal(inValueAsString));
                  }
                  return inValue.ToLocalTime();
              }
            },

            { "Guid",
              (inValueAsString) =>
              {
                  return new Guid(inValueAsString); 
              }
            },

            { "Decimal",
              (inValueAsString) =>
              {
                  return System.Xml.XmlConvert.ToDecimal(inValueAsString);
              }
            },
            { "Double",
              (inValueAsString) =>
              {
                  return System.Xml.XmlConvert.ToDouble(inValueAsString);
              }
            },
            { "String",
              (inValueAsString) =>
              {
                  // Interning happens only when OptimizeDesrializedStrings is on and
                  // SurveyStoredDesrializedStrings is off, and never for empty strings.
                  if (OptimizeDesrializedStrings == true && SurveyStoredDesrializedStrings == false && String.IsNullOrEmpty(inValueAsString) == false)
                  {
                      inValueAsString = string.Intern(inValueAsString);
                  }
                  return inValueAsString;
              }
            },
            { "Byte",
              (inValueAsString) =>
              {
                  return XmlConvert.ToByte(inValueAsString);
              }
            },
            { "Byte[]",
              (inValueAsString) =>
              {
                  // On OutOfMemoryException it forces a full collection and retries the decode
                  // once; a second failure propagates.
                  try
                  {
                      return Convert.FromBase64String(inValueAsString);
                  }
                  catch(OutOfMemoryException)
                  {
                      GC.Collect(2);
                      return Convert.FromBase64String(inValueAsString);
                  }
              }
            }
        };

        /// <summary>
        /// Enum text is parsed as UInt64 and converted to the enum's underlying type, so "3" for a
        /// byte-backed enum becomes (byte)3. Negative or empty text throws at that parse. For other
        /// types, empty text takes the conversionMapEmpty default, known type names use
        /// conversionMap, and anything else yields String.Empty.
        /// </summary>
        private object DoConvertColumnData(Type inColumnType, String inValueAsString)
        {
            Object lInValue = inValueAsString;
            if (inColumnType.IsEnum == true)
            {
                lInValue = Convert.ChangeType(UInt64.Parse(inValueAsString), Enum.GetUnderlyingType(inColumnType));
            }
            else
            {
                Func20<String, object> lConverter;
                if (String.IsNullOrEmpty(inValueAsString) == true)
                {
                    object lData = null;
                    if (conversionMapEmpty.TryGetValue(inColumnType.Name, out lData))
                    {
                        lInValue = lData;
                    }
                    else
                    {
                        lInValue = String.Empty;
                    }
                }
                else if (conversionMap.TryGetValue(inColumnType.Name, out lConverter) == true)
                {
                    lInValue = lConverter(inValueAsString);
                }
                else
                {
                    lInValue = String.Empty;
                }
            }

            return lInValue;
        }

        #endregion

        #region DataBase Access

        /// <summary>
        /// This will laod only nested collections, that is 
        /// collections inside this objects
        /// </summary>
        /// <param name="inSet">The set to load from</param>
        /// <param name="inFullLoad">if set to false, only 
        /// headers properties in nested collections will
        /// be load</param>
        /// <param name="inIgnoreInactives">Load items that where 
        /// not previously selected</param>
        public virtual bool LoadNestedCollections(DataSet inSet, Boolean inFullLoad, Boolean inIgnoreInactives)
        {
            // The base implementation loads nothing and returns false.
            return false;
        }

        public virtual bool SaveNestedCollections(ref DataSet ioSet)
        {
            return false;
        }

        #endregion

        #region LoadFromXml

        public virtual void SaveNestedCollectionsToXml(XmlWriter inWriter)
        {
        }

        public virtual void LoadNestedCollectionsFromXml(XmlReader inReader)
        {
        }

        #endregion

        #region Column type name methods

        /// <summary>
        /// returns the XML name of the object
        /// if a default of the object name will be used.
        /// </summary>
        /// <returns>name as appears in XML</returns>
        internal virtual String GetXMLObjectName()
        {
            return GetType().Name;
        }

        /// <summary>
        /// returns the XML name of the collection that this
        /// object should be in.
        /// if a default of the object name + 's' will be used.
        /// </summary>
        /// <returns>name as appears in XML</returns>
        internal virtual String GetXMLObjectCollectionName()
        {
            // For example, an object of type SurveyLanguage gets the collection name
            // SurveyLanguages.
            return GetType().Name + "s";
        }

        #endregion
    }

    #endregion

}
