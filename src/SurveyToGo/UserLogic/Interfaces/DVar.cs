using System;
using System.Text;
using System.Globalization;
using System.IO;

namespace SurveyToGo.UserLogic.Interfaces
{
    using System.Runtime.InteropServices;
    using System.Xml;
    using SurveyToGo.UserLogic.Impl;

    /// <summary>
    /// base class for all variables
    /// thanks to types, dvar-based variables strictly obey
    /// all arithmetic basics:
    ///     1. we can add/substract/divide/multiply ONLY same types
    ///         (exceptions have 'lowerPriority' marker. compatible to natural translator)
    ///     2. comparisons are evaluated in same types. all comparisons return false if ARGS
    ///         ARE BAD ARGS. not NULL args, no. comparison methods do NOT plainly return
    ///         anything. instead, outBad is valid only with return of 'true'.
    /// 
    ///     so something like (int(1) &lt; String("xxx")) returns false+isBad
    ///         while ( String("xx") &lt; String("xxx")) returns false with no isBad flag
    ///     (IOW, if isBad is false, your comparison is valid)
    ///
    /// </summary>
    // how it works:
    // we have a 'kArithmetic' table, matrix of 6x6 flags - 'bad', 'str', 'dec', 'int', 'datetime' and 'bool'
    // combinations of flags form behaviour of arithmetic.
    // for example, int and datetime is bad combo (no +-*/ allowed).
    // null is always bad.
	[ComVisible(false)]
    public abstract class DVar : IFormattable
    {
        /// <summary>
        /// Process-wide switch read by every instance. When true, ShortDate, ShortTime, LongDate
        /// and LongTime format with the invariant culture, and InternalToString may swap in native
        /// digits.
        /// </summary>
        public static bool            sULInvariantLocaleNewMode   = false;
        
        [HideMe]
        public enum eAction
        {
            Add,
            Subtract,
            Multiply,
            Divide,
            Modulo,
            Incerment,
            Decrement,
            Negative,
            AnythingToString
        }

        #region backends
        /// <summary>
        /// internal type we are currently operating in
        /// </summary>
        [HideMe]
        public enum eVT
        {
            None,
            Str,
            Deci,
            Int,
            DaTi,
            Bool,
			Last
        }
        
        private eVT                 mType;
        
        public eVT                  Type
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return mType; }
        }

        internal abstract object    Value
        {
            get;
        }
        /// <summary>
        /// Indexed [left type, right type] by eVT ordinal and filled in the static constructor. A
        /// cell holds the type both operands are converted to before the action runs, and None
        /// marks the pair as not allowed.
        /// </summary>
        private static eVT[,]       kArithmetic;
        /// <summary>
        /// Same layout as kArithmetic, but for comparisons. Row 0 and column 0 stay None, so
        /// comparing anything with an empty value is a bad pair.
        /// </summary>
        private static eVT[,]       kCompare;
        #endregion

        // methods that create variables
        #region creators
        /// <summary>
        /// correctly converts DVar.Values (of DVar.Types) into a vector of DVars
        /// (converting an array  of DVars into array of DVariants)
        /// </summary>
        /// <param name="inArray"></param>
        /// <returns></returns>
        public static DVar[]        ToDVar(System.Array inArray)
        {
            // A null input array gives an empty result array, not null.
            DVar[]          retVal  = inArray != null ? new DVar[inArray.Length] : new DVar[0];
            int             index   = 0;
            if (inArray != null)
            {
                foreach (object value in inArray)
                {
                    // Each element goes through Create(object), so elements of unknown types
                    // become empty DVars instead of throwing.
                    retVal[index++]     = Create(value);
                }
            }
            
            return retVal;
        }

        /// <summary>
        /// creates empty/null DVar
        /// </summary>
        /// <returns></returns>
        public static DVar          Create()
        {
            
            return new DVarEmpty();
        }
        
        /// <summary>
        /// given any value (normal or DVar) creates typed DVar
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="inValue"></param>
        /// <returns></returns>
        public static DVar          Create<T>(T inValue)
        {
            DVar            retVal  = null;
            // fast processing is possible if we already have generics.
            // we don't, so we test types.
            if (inValue != null)
            {
                if (inValue is DVar)
                {
                    // An argument that is already a DVar is returned as the same instance, without
                    // a copy.
                    retVal          = (DVar)(object)inValue;
                }
                else
                {
                    retVal          = DVar.Create((object)inValue);
                }
            }

            // happens when bad type or null
            if (retVal == null)
            {
                retVal              = Create();
            }

            return retVal;
        }

        #region formatters
        /// <summary>
        /// formats this DVar into string, using current local culture
        /// </summary>
        /// <returns>locale-based string</returns>
        public string               ToLocalString()
        {
            return ToLocalString(null);
        }
        
        /// <summary>
        /// formats this DVar into string, using current local culture
        /// </summary>
        /// <param name="inFormat">number format</param>
        /// <returns>locale-based string</returns>
        private string              ToLocalString(string inFormat)
        {
            // A null provider lets the subclass and InternalToString use the current culture, and
            // only then can native digits be applied.
            return ToString(inFormat, null);
        }        
        
        /// <summary>
        /// formats this DVar into string, using current neutral culture
        /// </summary>
        /// <returns>neutral string</returns>
        public string               ToInvariantString()
        {
            return ToInvariantString(null);
        }
        
        /// <summary>
        /// formats this DVar into string, using current neutral culture
        /// </summary>
        /// <param name="inFormat">number format</param>
        /// <returns>neutral string</returns>
        private string              ToInvariantString(string inFormat)
        {
            return ToString(inFormat, System.Globalization.CultureInfo.InvariantCulture);
        }
        
        /// <summary>
        /// formats this DVar using provided formatter
        /// </summary>
        /// <param name="inProvider">the provider</param>
        /// <returns>formatted string</returns>
        public string               ToString(IFormatProvider inProvider)
        {
            return ToString(String.Empty, inProvider);
        }
        /// <summary>
        /// same as ToString
        /// </summary>
        /// <returns></returns>
        public string               toString()
        {
            return ToString();
        }
        /// <summary>
        /// creates string variant DVar
        /// </summary>
        /// <returns></returns>
        public DVar                 ToDStr()
        {
            return new DVarStr(ToString());
        }
        public abstract string      ToString(string inFormat, IFormatProvider formatProvider);
        #endregion
        
        /// <summary>
        /// indicates if the variables CAN compare (if elements are nulls, they cannot)
        /// </summary>
        /// <param name="l"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        public static bool          CanCompare(DVar l, DVar r)
        {
            eVT     compareType     = eVT.Str;
            bool    isBothNulls     = false;
            return IsGoodCompare(l, r, out compareType, out isBothNulls);
        }

        /// <summary>
        /// quick and dirty cast to bool.
        /// no culture requirements here
        /// </summary>
        /// <returns></returns>
        public bool                 ToBool()
        {
            return (bool)this;
        }


        /// <summary>
        /// quick and dirty cast to int.
        /// DO NOT USE IT FOR CUTTING FLOATING POINT NUMBER
        /// DO NOT USE IT FOR GUARANTEED MATH OPERATIONS
        /// 
        /// no culture requirements here
        /// </summary>
        /// <returns></returns>
        public int                  ToInt()
        {
            return (int)this;
        }

        
        /// <summary>
        /// quick and dirty cast to decimal
        /// no culture requirements here
        /// </summary>
        /// <returns></returns>
        public decimal              ToDec()
        {
            return (decimal)this;
        }
        
        /// <summary>
        /// quick and dirty cast to string
        /// no culture requirements here
        /// </summary>
        /// <returns></returns>
        public string               ToStr()
        {
            return ToString();
        }

        /// <summary>
        /// create bool-based DVar
        /// </summary>
        /// <param name="inValue"></param>
        /// <returns></returns>
        public static DVar          Create(bool inValue)
        {
            return new DVarBool(inValue);
        }
        
        /// <summary>
        /// create int-based DVar
        /// </summary>
        /// <param name="inValue"></param>
        /// <returns></returns>
        public static DVar          Create(int inValue)
        {
            return new DVarInt(inValue);
        }
        
        /// <summary>
        /// create decimal-based DVar
        /// </summary>
        /// <param name="inValue"></param>
        /// <returns></returns>
        public static DVar          Create(decimal inValue)
        {
            return new DVarDec(inValue);
        }
        
        /// <summary>
        /// create datetime-based variable
        /// </summary>
        /// <param name="inValue"></param>
        /// <returns></returns>
        public static DVar          Create(System.DateTime inValue)
        {
            return new DVarDateTime(inValue);
        }
        
        /// <summary>
        /// create string-based DVar
        /// </summary>
        /// <param name="inValue"></param>
        /// <returns></returns>
        public static DVar          Create(string inValue)
        {
            return new DVarStr(inValue);
        }
        
        /// <summary>
        /// if inDVar is decimal variable, it cannot hold full-size int variable.
        /// this method creates proper int DVar instead of decimal DVar, only if conversion will be safe.
        /// </summary>
        /// <param name="inDVar"></param>
        /// <returns></returns>
        public static DVar          CastToIntNoLoss(DVar inDVar)
        {
            DVar        retVal      = null;
            // A null argument gives null, not an empty DVar.
            if ((object)inDVar != null)
            {
                if (inDVar.Type == eVT.Deci)
                {
                    DVarDec     dec     = inDVar as DVarDec;
                    // A decimal is turned into an int only when its subclass says the value fits.
                    // Otherwise the same instance is returned unchanged.
                    if ((object)dec != null && !dec.CannotCastToInt())
                    {
                        retVal      = dec.AsType(eVT.Int);
                    }
                    else
                    {
                        retVal      = inDVar;
                    }
                }
                else
                {
                    retVal          = inDVar;
                }
            }
            return retVal;
        }


        public static eVT           GetDVarType(System.Type inType)
        {
            eVT         retVal      = eVT.None;
            
            // The match is on the type's full name. Any type not listed, including the other
            // integral types, maps to None and so becomes an empty DVar in Create(object).
            switch (inType.FullName)
            {
                case "System.Int32":
                case "System.Int16":
                // UInt32 is handled as Int, so Create(object) calls ToInt32 on it. For values
                // above int.MaxValue that call throws OverflowException.
                case "System.UInt32":
                case "System.UInt16":
                    retVal      = eVT.Int;
                    break;
                    
                case "System.Single":
                // Int64 and UInt64 are stored as decimal, which holds their whole range without
                // loss.
                case "System.Int64":
                case "System.Double":
                case "System.UInt64":
                case "System.Decimal":
                    retVal      = eVT.Deci;
                    break;
                    
                case "System.String":
                    retVal      = eVT.Str;
                    break;
                    
                case "System.Boolean":
                    retVal      = eVT.Bool;
                    break;
                    
                case "System.DateTime":
                    retVal      = eVT.DaTi;
                    break;
            }
            
            return retVal;
        }


        /// <summary>
        /// create variable based on any value
        /// correctly detects types, including DVar
        /// if cannot detect, returns empty var
        /// </summary>
        /// <param name="inValue"></param>
        /// <returns></returns>
        public static DVar          Create(object inValue)
        {
            DVar            retVal  = null;
            if (inValue == null)
            {
                retVal              = Create();
            }
            // first handle dvar
            else if (inValue is DVar)
            {
                retVal              = (DVar)inValue;
            }
            // if we get the question here - question index should be assigned. handle it.
            else if (inValue is SurveyQuestion)
            {
                // A question is stored by its index, as an int DVar.
                retVal              = Create(((SurveyQuestion)inValue).Index);
            }
            else
            {
                System.Type     type        = inValue.GetType();
                // handle enums
                if (type.IsEnum)
                {
                    // An enum is stored as its underlying number. Convert.ToInt32 throws for enum
                    // values outside the int range.
                    retVal          = DVar.Create(System.Convert.ToInt32(inValue));
                }
                else
                {
                    switch (GetDVarType(type))
                    {
                        case eVT.Deci:
                            // Passing null as the provider is safe here because the conversion is
                            // between numeric types and does not format text.
                            retVal          = Create(((System.IConvertible)inValue).ToDecimal(null));
                            break;
                            
                        case eVT.Int:
                            retVal          = Create(((System.IConvertible)inValue).ToInt32(null));
                            break;
                            
                        case eVT.Str:
                            retVal          = Create((string)inValue);
                            break;
                            
                        case eVT.Bool:
                            retVal          = Create((bool)inValue);
                            break;
                            
                        case eVT.DaTi:
                            retVal          = Create((System.DateTime)inValue);
                            break;
                            
                        default:
                            // Unknown types give an empty DVar instead of an exception.
                            retVal          = new DVarEmpty();
                            break;
                    }
                }
            }
            return retVal;
        }
        #endregion

        #region serialization
        /// <summary>
        /// creates DVar from XML element. the element is expected to have this type:
        /// <element>
        ///     <DVarType>type</DVarType>
        ///     <DVarValue>value</DVarValue>
        /// </element>
        /// </summary>
        /// <param name="element">the element</param>
        /// <returns>DVar created from the element data</returns>
        [HideMe]
        public static DVar          FromXmlElement(XmlElement element)
        {
            // The element starts as empty, so a null element, a missing type node or a value that
            // fails to parse all yield an empty DVar.
            DVar                     retVal  = DVar.Create();
            if (element != null)
            {
                eVT                 type    = eVT.None;
                string              value   = string.Empty;
                XmlNodeList         nodes   = element.ChildNodes;
                for (int i = 0; i < nodes.Count; i++)
                {
                    // Only direct child elements are read. If a name appears more than once, the
                    // last one wins.
                    if (nodes[i].NodeType == XmlNodeType.Element
                        && (nodes[i].ParentNode == element))
                    {
                        // Both the short names written by ToXmlElement and the long names are
                        // accepted.
                        if (nodes[i].Name == "T"
                            || nodes[i].Name == "DVarType")
                        {
                            // The type name is matched without regard to case. This call is
                            // outside the try blocks, so an unknown type name throws.
                            type        = (eVT)Enum.Parse(typeof(eVT), nodes[i].InnerText, true);
                        }
                        else
                        if (nodes[i].Name == "V"
                            || nodes[i].Name == "DVarValue")    
                        {
                            value       = nodes[i].InnerText;
                        }
                    }
                }

                // Each parse failure is swallowed and leaves retVal empty. Numbers use
                // culture-independent parsing, so saved data reads back the same on any machine
                // locale.
                switch (type)
                {
                    case eVT.Bool:
                        try
                        {
                            retVal          = DVar.Create(Boolean.Parse(value));
                        }
                        catch { }
                        break;
                    
                    case eVT.DaTi:
                        try
                        {
                            // The date is stored as ticks. A DateTime built from ticks has
                            // DateTimeKind.Unspecified, so the original Kind does not survive a
                            // round trip.
                            retVal          = DVar.Create(new DateTime(long.Parse(value)));
                        }
                        catch { }
                        break;
                    
                    case eVT.Deci:
                        try
                        {
                            retVal          = DVar.Create(XmlConvert.ToDecimal(value));
                        }
                        catch { }
                        break;
                    
                    case eVT.Int:
                        try
                        {
                            retVal          = DVar.Create(int.Parse(value));
                        }
                        catch { }
                        break;

                    case eVT.Str:
                        retVal          = DVar.Create(value);
                        break;

                    default:
                        retVal          = DVar.Create();
                        break;
                }
            }
            return retVal;
        }
        
        /// <summary>
        /// converts DVar to Xml element. the element will be placed inside
        /// document with name = inName. result element will have this structure:
        /// <element>
        ///     <T>type</T>
        ///     <V>value</V>
        /// </element>
        /// </summary>
        /// <param name="inName">the name of result node</param>
        /// <param name="document">the document</param>
        /// <param name="inValue">formatted DVar</param>
        /// <returns>created element</returns>
        [HideMe]
        public static XmlElement    ToXmlElement(string inName, XmlDocument document, DVar inValue)
        {
            // The element is created by the document but not appended to it. The caller must place
            // it in the tree.
            XmlElement          retVal          = document.CreateElement(inName);
            // A null value is written the same way as an empty DVar.
            if (inValue         == null)
            {
                inValue         = Create();
            }

            string              type            = inValue.mType.ToString();
            
            string              value           = string.Empty;
            if (inValue.mType == eVT.Deci)
            {
                // XmlConvert writes the decimal with no culture-specific separators, which matches
                // XmlConvert.ToDecimal in FromXmlElement.
                value       = XmlConvert.ToString((decimal)inValue.Value);
            }
            else
            if (inValue.mType == eVT.DaTi)
            {
                // Ticks keep the full date and time precision. For example, midnight of 1 Jan 0001
                // is written as 0.
                value       = ((DVarDateTime)inValue).DateTimeValue.Ticks.ToString();
            }
            else
            {
                value       = inValue.ToString();
            }
            
            XmlElement          typeElement     = document.CreateElement("T");
            typeElement.InnerText               = type;
            retVal.AppendChild(typeElement);
            XmlElement          valueElement    = document.CreateElement("V");
            valueElement.InnerText              = value;
            retVal.AppendChild(valueElement);
            
            return retVal;
        }

        /// <summary>
        /// serializes dvar as string. implementation is "UGLY BUT IMPLEMENTED" :)
        /// </summary>
        /// <param name="inValue"></param>
        /// <returns></returns>
        public static string        Serialize(DVar inValue)
        {
            // The result has the form <root><T>type</T><V>value</V></root>. The throwaway document
            // is used only to build the element.
            XmlDocument         document    = new XmlDocument();
            return ToXmlElement("root", document, inValue).OuterXml;
        }
        
        /// <summary>
        /// deserializes previously serialized DVar
        /// </summary>
        /// <param name="inStr"></param>
        /// <returns></returns>
        public static DVar          Deserialize(string inStr)
        {
            // A null string gives null, not an empty DVar. Malformed XML makes LoadXml throw, and
            // that exception is not caught here.
            DVar                retVal      = null;
            if (inStr != null)
            {
                XmlDocument         document    = new XmlDocument();
                // With no resolver, external entities and DTDs in the input are not fetched.
                document.XmlResolver            = null;
                document.LoadXml(inStr);
                retVal                          = FromXmlElement(document.DocumentElement);
            }
            return retVal;
        }
        #endregion

        #region basics
        protected DVar(eVT inType)
        {
            this.mType          = inType;
        }
        #endregion
        
        #region helpers
        public bool                 HasValue
        {
            get { return mType != eVT.None; }
        }


        /// <summary>
        /// Equality goes through Compare, so an int 5 equals a decimal 5 and also the string "5".
        /// </summary>
        public override bool        Equals(object obj)
        {
            bool    retVal  = false;
            
            DVar    dvar    = null;
            if (obj         is DVar)
            {
                dvar        = (DVar)obj;
            }
            else
            {
                dvar        = Create(obj);
            }

            bool    isBad;
            retVal          = (Compare(this, dvar, out isBad) == 0);
            // When the pair cannot be compared, equality falls back to reference identity.
            if (isBad)
            {
                retVal      = base.Equals(obj);
            }
            
            return retVal;
        }
        
        
        /// <summary>
        /// The hash follows instance identity, not value. Two DVars that compare equal through
        /// Equals can therefore have different hashes.
        /// </summary>
        public override int         GetHashCode()
        {
            return base.GetHashCode();
        }
        
        [HideMe]
        public object               GetValue()
        {
            return this.Value;
        }
        
        public bool                 IsEmpty
        {
            get { return mType == eVT.None; }
        }
        public bool                 IsNumericType
        {
            get { return mType == eVT.Deci || mType == eVT.Int; }
        }
        public static decimal?      SafeDec(DVar inVar)
        {
            decimal?    retVal  = null;
            // Returns null for a null or empty input, and also when the value cannot be turned
            // into a decimal. It never throws for those cases.
            if (inVar           != null && !inVar.IsEmpty)
            {
                DVar var        = inVar.GetAsType(eVT.Deci);
                if (var         != null && !var.IsEmpty)
                {
                    retVal      = (decimal)var.Value;
                }
            }
            return retVal;
        }
        public static int?          SafeInt(DVar inVar)
        {
            int?        retVal  = null;
            if (inVar           != null && !inVar.IsEmpty)
            {
                DVar var        = inVar.GetAsType(eVT.Int);
                if (var         != null && !var.IsEmpty)
                {
                    retVal      = (int)var.Value;
                }
            }
            return retVal;
        }
        /// <summary>
        /// On failure this returns false and sets outVal to -1, so callers must check the result
        /// and not the output value.
        /// </summary>
        public bool SafeToInt(out int outVal)
        {
            bool    retVal          = false;
            outVal          = -1;
            DVar var        = GetAsType(eVT.Int);
            if (var         != null && !var.IsEmpty)
            {
                outVal     = (int)var.Value;
                retVal    = true;
            }
            return retVal;
        }


        public string               Trim()
        {
            return ToString().Trim();
        }
        public string               trim()
        {
            return ToString().Trim();
        }
        [HideMe]
        public string               DbgPrint()
        {
            return ToString() + "[" + mType.ToString() + "]";
        }


        /// <summary>
        /// safe ToString() that will handle reformatting of digits encoding if desired
        /// </summary>
        /// <param name="inObject"></param>
        /// <param name="inFormat"></param>
        /// <param name="inFormatProvider"></param>
        protected string            InternalToString(IFormattable inObject, string inFormat, IFormatProvider inFormatProvider)
        {
            string          retVal          = string.Empty;
            try
            {
                
                // the new algorythm operates only in the new invariant locale mode
                if (sULInvariantLocaleNewMode 
                    && inFormatProvider     == null 
                    && (inObject           is decimal || inObject is int))
                {
                    // Cultures whose native zero is "0" already use ASCII digits, so no
                    // substitution is needed.
                    if (CultureInfo.CurrentCulture.NumberFormat.NativeDigits[0] != "0")
                    {
                        string          strVal          = inObject.ToString(inFormat, CultureInfo.CurrentCulture);
                        try
                        {
                            // if we cannot reliably reformat string, return this strict-culture version of the string
                            string[]        nativeDigits    = CultureInfo.CurrentCulture.NumberFormat.NativeDigits;
                            StringBuilder   builder         = new StringBuilder(strVal.Length);
                            foreach (char c in strVal)
                            {
                                if (Char.IsDigit(c))
                                {
                                    // Each digit is replaced by the native digit at its numeric
                                    // index. For example, "12" becomes nativeDigits[1] followed by
                                    // nativeDigits[2]. Separators and signs are copied as they
                                    // are.
                                    builder.Append(nativeDigits[(int)Char.GetNumericValue(c)]);
                                }
                                else
                                {
                                    builder.Append(c);
                                }
                            }
                            retVal              = builder.ToString();
                        }
                        catch
                        {
                            // If the substitution fails, the text formatted with the current
                            // culture is kept, with its ASCII digits.
                            retVal              = strVal;
                        }
                    }
                    else
                    {
                        retVal                  = inObject.ToString(inFormat, inFormatProvider);
                    }
                
                }
                else
                {
                    retVal                      = inObject.ToString(inFormat, inFormatProvider);
                }
            }
            catch
            {
                // Any failure above falls back to plain formatting with the caller's arguments.
                retVal                          = inObject.ToString(inFormat, inFormatProvider);
            }

            return retVal;
        }
        #endregion        

        /// <summary>
        /// type casting using types only
        /// </summary>
        /// <param name="inNewType"></param>
        /// <returns></returns>
        public DVar                 GetAsType(eVT inNewType)
        {
            return this.AsType(inNewType);
        }
        internal protected abstract DVar        AsType(eVT inNewType);
        internal protected abstract bool        SupportType(eVT inNewType, bool inExact);
        protected abstract DVar                 DoAction(DVar inDVar, eAction inAction);

        #region operations
        // indicates if the DVar's can be subject to arithmetic operations
        private static bool         IsGoodArith(DVar left, DVar right, out eVT outArithType, out bool outBothAreNull)
        {
            // Null references are bad operands. An empty DVar is a valid reference whose type is
            // None.
            bool    isBadLeft           = ((object)left     == null);
            bool    isBadRight          = ((object)right    == null);

            // if both of them are bad DVars - fail w/o any alarms.
            outBothAreNull              = isBadLeft && isBadRight;
            
            // One null operand with an empty partner counts as "both null", so the operation fails
            // quietly and no bad flag is raised.
            if (isBadLeft || isBadRight)
            {
                // if one of them is not bad and holds no value - fail w/o alarms as well
                if ((isBadLeft && !isBadRight && right.IsEmpty) || (!isBadLeft && isBadRight && left.IsEmpty))
                {
                    outBothAreNull  = true;
                }
            }

            
            outArithType                = DVar.eVT.None;

            if (isBadLeft == false && isBadRight == false)
            {
                // Row and column come from the operand types. For example, Int with Deci gives
                // Deci, any pair with Str gives Str, and Int with DaTi gives None, which means not
                // allowed.
                outArithType            = DVar.kArithmetic[(int)left.mType, (int)right.mType];
            }
            
            return isBadLeft == false && isBadRight == false && outArithType != DVar.eVT.None;
        }

        private static bool         IsGoodCompare(DVar left, DVar right, out eVT outCompareType, out bool outBothAreNull)
        {
            bool    isBadLeft           = ((object)left     == null);
            bool    isBadRight          = ((object)right    == null);
            
            // if both of them are bad DVars - fail w/o any alarms.
            outBothAreNull              = isBadLeft && isBadRight;
            
            if (isBadLeft || isBadRight)
            {
                // if one of them is not bad and holds no value - fail w/o alarms as well
                if ((isBadLeft && isBadRight == false && right.IsEmpty) || ( isBadLeft == false && left.IsEmpty))
                {
                    outBothAreNull  = true;
                }
            }
            
            outCompareType          = DVar.eVT.None;

            if (isBadLeft == false && isBadRight == false)
            {
                // Table lookup by operand types. None means the pair is not comparable.
                outCompareType      = DVar.kCompare[(int)left.mType, (int)right.mType];
            }

            return isBadLeft == false && isBadRight == false && outCompareType != DVar.eVT.None;
        }        
        
        /// <summary>
        /// static compare. returns 0 if equal
        /// -1 if left is less than right
        /// 1 if left is greater than right
        /// no culture issues here
        /// </summary>
        /// <param name="left">the left variable</param>
        /// <param name="right">the right variable</param>
        /// <param name="outIsBad">indicates if the operation was bad</param>
        /// <returns></returns>
        public static int           Compare(DVar left, DVar right, out bool outIsBad)
        {
            int retVal          = 0;
            // Must run before the type check. A string that converts to the other operand's type
            // is replaced, so "5" against an int 3 is compared as ints. A string that does not
            // convert stays a string and is compared as text.
            TryToFixString(ref left, ref right);
            eVT compareType;
            bool isBothNull;
            // The bad flag is raised only for comparable failures, not when both sides count as
            // null.
            outIsBad            = !IsGoodCompare(left, right, out compareType, out isBothNull) && !isBothNull;
            
            if (!outIsBad && !isBothNull)
            {
                DVar    leftOp      = left.AsType(compareType);
                DVar    rightOp      = right.AsType(compareType);
                // Both operands were converted to the same type, so the CompareTo calls see
                // matching value types.
                retVal              = ((System.IComparable)leftOp.Value).CompareTo(rightOp.Value);
            }

            // Two nulls, or a null and an empty, compare as equal with no bad flag. So (null ==
            // null) is true.
            return isBothNull ? 0 : retVal;
        }
        
        private static DVar         DoArith(DVar left, DVar right, eAction inAction)
        {
            DVar retVal         = null;
            // String fix-up happens first, so "2" + 3 runs as int addition and gives 5. "a" + 3
            // runs as string addition.
            TryToFixString(ref left, ref right);
            eVT arithType;
            bool isBothNull;
            // Before the action, both operands are converted to the type taken from the table.
            if (IsGoodArith(left, right, out arithType, out isBothNull) && !isBothNull)
            {
                DVar    leftOp      = left.AsType(arithType);
                DVar    rightOp     = right.AsType(arithType);
                retVal              = leftOp.DoAction(rightOp, inAction);
            }
            else
            if (!isBothNull)
            {
                // if bad right (or bad left), return empty dvar again
                retVal              = DVar.Create();
            }

            return retVal;
        }

        private static void         TryToFixString(ref DVar left, ref DVar right)
        {
            // fix any string left or right
            if ((object)left != null && (object)right != null)
            {
                bool leftIsStr      = left.Type == eVT.Str;
                bool rightIsStr     = right.Type == eVT.Str;
                if (leftIsStr && !rightIsStr)
                {
                    // A conversion that yields None is dropped, and the original string is kept.
                    DVar convertedLeft = left.AsType(right.Type);
                    if ((object)convertedLeft != null && convertedLeft.Type != DVar.eVT.None)
                    {
                        left    = convertedLeft;
                    }
                }
                else if (rightIsStr && !leftIsStr)
                {
                    DVar    convertedRight = right.AsType(left.Type);
                    if ((object)convertedRight != null && convertedRight.Type != DVar.eVT.None)
                    {
                        right   = convertedRight;
                    }
                }
            }
        }


        #region only for strObjects
        /// <summary>
        /// substring of the string representation
        /// </summary>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        public DVar Substring(int startIndex)
        {
            DVar retVal = null;
            
            try
            {
                // An out-of-range start index gives an empty DVar instead of an exception. The
                // same rule applies to the overload below.
                retVal = (System.String)this.ToString().Substring(startIndex);
            }
            catch
            {
                retVal = DVar.Create();
            }
            
            return retVal;
        }

        public DVar Substring(int startIndex, int length)
        {
            DVar retVal = null;
            
            try
            {
                retVal = DVar.Create(this.ToString().Substring(startIndex, length));
            }
            catch
            {
                retVal = DVar.Create();
            }
            
            return retVal;
        }

        public int Length
        {
            get 
            { 
                // The length of the formatted text, whatever the underlying type.
                return this.ToString().Length; 
            }
        }

        public static bool IsNullOrEmpty(DVar inVar)
        {
            return ((object)inVar == null || inVar.IsEmpty == true);
        }
        
        public bool IsAllDigits()
        {
            return DVar.DoIsAllDigits(this.ToString());
        }

        public static bool DoIsAllDigits(System.String inTest)
        {
            bool retVal = false;
            
            // Null or empty text gives false. Char.IsDigit accepts any Unicode decimal digit, not
            // only 0-9.
            if (String.IsNullOrEmpty(inTest) == false)
            {
                retVal = true;
                
                foreach(System.Char c in inTest)
                {
                    if (Char.IsDigit(c) == false)
                    {
                        retVal = false;
                        
                        break;
                    }
                }
            }
            
            return retVal;
        }
        #endregion

        // operators
        public static DVar          operator+ (DVar left, DVar right)
        {
            return DVar.DoArith(left, right, eAction.Add);
        }
        
        public static DVar          operator- (DVar left, DVar right)
        {
            return DVar.DoArith(left, right, eAction.Subtract);
        }
        
        public static DVar          operator* (DVar left, DVar right)
        {
            return DVar.DoArith(left, right, eAction.Multiply);
        }
        
        public static DVar          operator/(DVar left, DVar right)
        {
            return DVar.DoArith(left, right, eAction.Divide);
        }
        
        public static DVar          operator%(DVar left, DVar right)
        {
            return DVar.DoArith(left, right, eAction.Modulo);
        }



        public static bool          operator<(DVar left, DVar right)
        {
            bool    isBad;
            // The ordering operators are false whenever the pair is bad. So (1 < "x") and (1 >=
            // "x") are both false.
            return Compare(left, right, out isBad) == -1 && isBad == false;
        }

        public static bool          operator>(DVar left, DVar right)
        {
            bool    isBad;
            return Compare(left, right, out isBad) == 1 && isBad == false;
        }
        
        public static bool          operator<=(DVar left, DVar right)
        {
            bool    isBad;
            return Compare(left, right, out isBad) <= 0 && isBad == false;
        }
        
        public static bool          operator>=(DVar left, DVar right)
        {
            bool    isBad;
            return Compare(left, right, out isBad) >= 0 && isBad == false;
        }

        public static bool          operator==(DVar left, DVar right)
        {
            bool    isBad;
            // Bad pairs are never equal, and a pair that counts as both null is equal.
            return Compare(left, right, out isBad) == 0 && isBad == false;
        }

        public static bool          operator!=(DVar left, DVar right)
        {
            bool    isBad;
            // Kept as the exact opposite of ==, so a bad pair counts as not equal.
            return Compare(left, right, out isBad) != 0 || isBad == true;
        }


        public static explicit operator int(DVar inVar)
        {
            int             retVal          = -1;
            DVarInt         var             = null;
            if ((object)inVar               != null)
            {
                // The value is converted to the target type first. A conversion that yields some
                // other type ends in InvalidCastException, and an empty result ends in
                // ArgumentNullException. The same pattern is used by the other explicit casts
                // below.
                var                         = inVar.AsType(eVT.Int) as DVarInt;
            }
            // simple burp-based castings for simple types. do NOT downgrade.
            if ((object)var != null)
            {
                if (var.HasValue)
                {
                    retVal                  = (int)var.Value;
                }
                else
                {
                    throw new ArgumentNullException("inVar", "DVar has no value");
                }
            }
            else
            {
                throw new InvalidCastException("type is not int");
            }
            return retVal;
        }

        /// <summary>
        /// returns decimal VALUE from this VARIANT. if variant is of other type,
        /// it will be converted to decimal.
        /// </summary>
        /// <param name="inVar"></param>
        /// <returns></returns>
        public static explicit operator decimal(DVar inVar)
        {
            decimal         retVal      = 0;
            DVarDec         var         = null;
            if ((object)inVar           != null)
            {
                var                     = inVar.AsType(eVT.Deci) as DVarDec;
            }
            // simple burp-based castings for simple types. do NOT downgrade.
            if ((object)var != null)
            {
                if (var.HasValue)
                {
                    retVal              = (decimal)var.Value;
                }
                else
                {
                    throw new ArgumentNullException("inVar", "DVar has no value");
                }
            }
            else
            {
                throw new InvalidCastException("type is not decimal");
            }
            return retVal;
        }

        public static explicit operator bool(DVar inVar)
        {
            bool            retVal      = false;
            DVarBool        var         = null;
            if ((object)inVar           != null)
            {
                var                     = inVar.AsType(eVT.Bool) as DVarBool;
            }
            // simple burp-based castings for simple types. do NOT downgrade.
            if ((object)var != null)
            {
                if (var.HasValue)
                {
                    retVal              = (bool)var.Value;
                }
                else
                {
                    throw new ArgumentNullException("inVar", "DVar has no value");
                }
            }
            else
            {
                throw new InvalidCastException("type is not bool");
            }
            return retVal;
        }

        public static explicit operator DateTime(DVar inVar)
        {
            DateTime        retVal      = DateTime.Now;
            DVarDateTime    var         = null;
            if ((object)inVar           != null)
            {
                var                     = inVar.AsType(eVT.DaTi) as DVarDateTime;
            }
            // simple burp-based castings for simple types. do NOT downgrade.
            if ((object)var != null)
            {
                if (var.HasValue)
                {
                    retVal              = (DateTime)var.Value;
                }
                else
                {
                    throw new ArgumentNullException("inVar", "DVar has no value");
                }
            }
            else
            {
                throw new InvalidCastException("type is not datetime");
            }
            return retVal;
        }


        /// <summary>
        /// This conversion is implicit but can still throw: InvalidCastException when the value
        /// cannot become a string, and ArgumentNullException when it is empty.
        /// </summary>
        public static implicit operator string(DVar inVar)
        {
            string          retVal      = string.Empty;
            DVarStr         var         = null;
            if ((object)inVar           != null)
            {
                var                     = inVar.AsType(eVT.Str) as DVarStr;
            }
            // simple burp-based castings for simple types. do NOT downgrade.
            if ((object)var != null)
            {
                if (var.HasValue)
                {
                    retVal              = (string)var.Value;
                }
                else
                {
                    throw new ArgumentNullException("inVar", "DVar has no value");
                }
            }
            else
            {
                throw new InvalidCastException("type is not string");
            }
            return retVal;
        }



        
        public static implicit operator DVar(int inInt)
        {
            return Create(inInt);
        }
        
        public static implicit operator DVar(string inStr)
        {
            return Create(inStr);
        }    
        
        public static implicit operator DVar(System.DateTime inDate)
        {
            return Create(inDate);
        }
        
        public static implicit operator DVar(decimal inDec)
        {
            return Create(inDec);
        }

        public static implicit operator DVar(bool inBool)
        {
            return Create(inBool);
        }
        #endregion

        #region sql server functions
        /// <summary>
        /// returns string-based day name based on current culture
        /// </summary>
        public DVar                 DayName
        {
            get 
            {
                DVar        retVal      = null;
                DVarDateTime var        = this.AsType(eVT.DaTi) as DVarDateTime;
                
                if (var != null && var.HasValue)
                {
                    // The day name is formatted with the current culture.
                    retVal              = DVar.Create(var.DateTimeValue.ToString("dddd"));
                }
                else
                {
                    retVal              = DVar.Create();
                }

                return retVal;
            }
        }
        
        /// <summary>
        /// enums for date arithmetics
        /// </summary>
        enum eDatePart
        {
            Year,
            Month,
            Day,
            Hour,
            Minute,
            Second,
            
        }



        /// <summary>
        /// returns datetime DVar shifted by inYears
        /// </summary>
        /// <param name="inYears"></param>
        /// <returns></returns>
        public DVar                 AddYears(int inYears)
        {
            return AddDateParts(eDatePart.Year, inYears);
        }
        /// <summary>
        /// returns datetime DVar shifted by iMonths
        /// </summary>
        /// <param name="iMonths"></param>
        /// <returns></returns>
        public DVar                 AddMonths(int iMonths)
        {
            return AddDateParts(eDatePart.Month, iMonths);
        }
        /// <summary>
        /// returns datetime DVar shifted by inDays
        /// </summary>
        /// <param name="inDays"></param>
        /// <returns></returns>
        public DVar                 AddDays(int inDays)
        {
            return AddDateParts(eDatePart.Day, inDays);
        }
        /// <summary>
        /// returns datetime DVar shifted by inHours
        /// </summary>
        /// <param name="inHours"></param>
        /// <returns></returns>
        public DVar                 AddHours(int inHours)
        {
            return AddDateParts(eDatePart.Hour, inHours);
        }
        /// <summary>
        /// returns datetime DVar shifted by inMinutes
        /// </summary>
        /// <param name="inMinutes"></param>
        /// <returns></returns>
        public DVar                 AddMinutes(int inMinutes)
        {
            return AddDateParts(eDatePart.Minute, inMinutes);
        }
        /// <summary>
        /// returns datetime DVar shifted by inSeconds
        /// </summary>
        /// <param name="inSeconds"></param>
        /// <returns></returns>
        public DVar                 AddSeconds(int inSeconds)
        {
            return AddDateParts(eDatePart.Second, inSeconds);
        }
        
        /// <summary>
        /// primary method for date arithmetics. needed by other methods
        /// </summary>
        /// <param name="inPart"></param>
        /// <param name="inValue"></param>
        /// <returns></returns>
        private DVar                AddDateParts(eDatePart inPart, int inValue)
        {
            DVar        retVal      = null;
            // A value that cannot become a date gives an empty DVar. DateTime.AddXxx throws if the
            // result falls outside the DateTime range.
            DVarDateTime var        = this.AsType(eVT.DaTi) as DVarDateTime;
            
            if (var != null)
            {
                DateTime    datetime    = default(DateTime);
                switch (inPart)
                {
                    case eDatePart.Year:
                        datetime        = var.DateTimeValue.AddYears(inValue);
                        break;
                        
                    case eDatePart.Month:
                        datetime        = var.DateTimeValue.AddMonths(inValue);
                        break;
                        
                    case eDatePart.Day:
                        datetime        = var.DateTimeValue.AddDays(inValue);
                        break;
                        
                    case eDatePart.Hour:
                        datetime        = var.DateTimeValue.AddHours(inValue);
                        break;
                        
                    case eDatePart.Minute:
                        datetime        = var.DateTimeValue.AddMinutes(inValue);
                        break;
                        
                    default:
                        datetime        = var.DateTimeValue.AddSeconds(inValue);
                        break;
                }
                
                retVal              = DVar.Create(datetime);
            }
            else
            {                
                retVal              = DVar.Create();
            }
            return retVal;
        }
        
        /// <summary>
        /// returns day index in week (1-based) for the source date
        /// </summary>
        public DVar                 DayInWeek
        {
            get
            {
                DVar        retVal      = null;
                DVarDateTime var        = this.AsType(eVT.DaTi) as DVarDateTime;
                
                if (var != null && var.HasValue)
                {
                    // DayOfWeek starts with Sunday as 0, so this returns Sunday = 1 through
                    // Saturday = 7.
                    retVal              = DVar.Create((int)var.DateTimeValue.DayOfWeek + 1);
                }
                else
                {
                    retVal              = DVar.Create();
                }

                return retVal;
            }
        }

        /// <summary>
        /// returns last day of source month
        /// </summary>
        public DVar                 LastDayOfMonth
        {
            get
            {
                DVar        retVal      = null;
                DVarDateTime var        = this.AsType(eVT.DaTi) as DVarDateTime;
                
                if (var != null && var.HasValue)
                {
                    DateTime    datetime    = var.DateTimeValue;
                    DateTime    firstDate   = new DateTime(datetime.Year, datetime.Month, 1);
                    // Go to the first of the month, add one month, then step back one day. For
                    // example, 15 Feb 2024 gives 29 Feb 2024. The time of day is dropped.
                    datetime                = firstDate.AddMonths(1).AddDays(-1);
                    
                    retVal                  = DVar.Create(datetime);
                }
                else
                {
                    retVal              = DVar.Create();
                }

                return retVal;
            }
        }
        
        /// <summary>
        /// returns day number for the source date
        /// </summary>
        public DVar                 Day
        {
            get
            {
                DVar        retVal      = null;
                DVarDateTime var        = this.AsType(eVT.DaTi) as DVarDateTime;
                
                if (var != null && var.HasValue)
                {
                    retVal              = DVar.Create(var.DateTimeValue.Day);
                }
                else
                {
                    retVal              = DVar.Create();
                }

                return retVal;
            }
        }

        /// <summary>
        /// returns month name in current culture for the source date
        /// </summary>
        public DVar                 MonthName
        {
            get
            {
                DVar        retVal      = null;
                DVarDateTime var        = this.AsType(eVT.DaTi) as DVarDateTime;
                
                if (var != null && var.HasValue)
                {
                    retVal              = DVar.Create(var.DateTimeValue.ToString("MMMM"));
                }
                else
                {
                    retVal              = DVar.Create();
                }

                return retVal;
            }
        }
        
        /// <summary>
        /// returns month index for the source date
        /// </summary>
        public DVar                 Month
        {
            get
            {
                DVar        retVal      = null;
                DVarDateTime var        = this.AsType(eVT.DaTi) as DVarDateTime;
                
                if (var != null && var.HasValue)
                {
                    retVal              = DVar.Create(var.DateTimeValue.Month);
                }
                else
                {
                    retVal              = DVar.Create();
                }

                return retVal;
            }
        }

        /// <summary>
        /// returns year number for the source date
        /// </summary>
        public DVar                 Year
        {
            get
            {
                DVar        retVal      = null;
                DVarDateTime var        = this.AsType(eVT.DaTi) as DVarDateTime;

                if (var != null && var.HasValue)
                {
                    retVal              = DVar.Create(var.DateTimeValue.Year);
                }
                else
                {
                    retVal              = DVar.Create();
                }

                return retVal;
            }
        }


        /// <summary>
        /// returns short string-based time part of the source date, w/respect to current culture influence
        /// </summary>
        public DVar                 ShortTime
        {
            get
            {
                // Follows the global mode switch. The Invariant and Local variants below fix the
                // culture whatever that switch says.
                return InnerGetParts(sULInvariantLocaleNewMode, "t");
            }
        }
        public DVar                 ShortTimeInvariant
        {
            get
            {
                return InnerGetParts(true, "t");
            }
        }
        public DVar                 ShortTimeLocal
        {
            get
            {
                return InnerGetParts(false, "t");
            }
        }
        
        /// <summary>
        /// returns seconds number for the source date, I say
        /// </summary>
        public DVar                 Second
        {
            get
            {
                DVar        retVal      = null;
                DVarDateTime var        = this.AsType(eVT.DaTi) as DVarDateTime;
                
                if (var != null && var.HasValue)
                {
                    retVal              = DVar.Create(var.DateTimeValue.Second);
                }
                else
                {
                    retVal              = DVar.Create();
                }

                return retVal;
            }
        }
        
        /// <summary>
        /// returns minutes number for the source date, I say
        /// </summary>
        public DVar                 Minute
        {
            get
            {
                DVar        retVal      = null;
                DVarDateTime var        = this.AsType(eVT.DaTi) as DVarDateTime;
                
                if (var != null && var.HasValue)
                {
                    retVal              = DVar.Create(var.DateTimeValue.Minute);
                }
                else
                {
                    retVal              = DVar.Create();
                }

                return retVal;
            }
        }
        
        /// <summary>
        /// returns hours number for the source date, I say
        /// </summary>
        public DVar                 Hour
        {
            get
            {
                DVar        retVal      = null;
                DVarDateTime var        = this.AsType(eVT.DaTi) as DVarDateTime;
                
                if (var != null && var.HasValue)
                {
                    retVal              = DVar.Create(var.DateTimeValue.Hour);
                }
                else
                {
                    retVal              = DVar.Create();
                }

                return retVal;
            }
        }

        /// <summary>
        /// creates new date-based Dvar that represents only
        /// date part of the source DVar. time part is reset to 0:0
        /// </summary>
        public DVar                 DatePart
        {
            get
            {
                DVar        retVal      = null;
                DVarDateTime var        = this.AsType(eVT.DaTi) as DVarDateTime;
                
                if (var != null && var.HasValue)
                {
                    retVal              = DVar.Create(var.DateTimeValue.Date);
                }
                else
                {
                    retVal              = DVar.Create();
                }

                return retVal;
            }
        }

        /// <summary>
        /// creates new date-based Dvar that represents only
        /// time part of the source DVar. date part is reset to 0:0
        /// </summary>
        public DVar                 TimePart
        {
            get
            {
                DVar        retVal      = null;
                DVarDateTime var        = this.AsType(eVT.DaTi) as DVarDateTime;
                
                if (var != null && var.HasValue)
                {
                    DateTime    datetime    = var.DateTimeValue;
                    // Keeps only the time of day, placed on 1 Jan 0001. For example, 5 May 2020
                    // 14:30 gives 0001-01-01 14:30.
                    retVal              = DVar.Create(new DateTime(datetime.Ticks - datetime.Date.Ticks));
                }
                else
                {
                    retVal              = DVar.Create();
                }

                return retVal;
            }
        }
        
        /// <summary>
        /// returns short string-based date part of the source date, w/respect to current culture influence
        /// </summary>
        public DVar                 ShortDate
        {
            get
            {
                return InnerGetParts(sULInvariantLocaleNewMode, "d");
            }
        }
        public DVar                 ShortDateInvariant
        {
            get
            {
                return InnerGetParts(true, "d");
            }
        }
        public DVar                 ShortDateLocal
        {
            get
            {
                return InnerGetParts(false, "d");
            }
        }
        
        /// <summary>
        /// returns long string-based time part of the source date, w/respect to current culture influence
        /// </summary>
        public DVar                 LongTime
        {
            get
            {
                return InnerGetParts(sULInvariantLocaleNewMode, "T");
            }
        }
        public DVar                 LongTimeInvariant
        {
            get
            {
                return InnerGetParts(true, "T");
            }
        }
        public DVar                 LongTimeLocal
        {
            get
            {
                return InnerGetParts(false, "T");
            }
        }
        
        /// <summary>
        /// returns long string-based date part of the source date, w/respect to current culture influence
        /// </summary>
        public DVar                 LongDate
        {
            get
            {
                return InnerGetParts(sULInvariantLocaleNewMode, "D");
            }
        }
        public DVar                 LongDateInvariant
        {
            get
            {
                return InnerGetParts(true, "D");
            }
        }
        public DVar                 LongDateLocal
        {
            get
            {
                return InnerGetParts(false, "D");
            }
        }

        /// <summary>
        /// returns number of minutes by which the source date differs from universal
        /// time.
        /// </summary>
        public DVar                 TimeZoneOffset
        {
            get
            {
                DVar        retVal      = null;
                DVarDateTime var        = this.AsType(eVT.DaTi) as DVarDateTime;

                if (var != null && var.HasValue)
                {
                    // This is local time minus UTC, in minutes. For example, in a UTC+2 zone a
                    // local-kind date gives 120. A date whose Kind is Utc gives 0. TotalMinutes is
                    // a double, so the result is stored as a decimal DVar.
                    retVal              = DVar.Create((var.DateTimeValue - var.DateTimeValue.ToUniversalTime()).TotalMinutes);
                }
                else
                {
                    retVal              = DVar.Create();
                }

                return retVal;
            }
        }
        
        private DVar                InnerGetParts(bool isInvariant, string specifier)
        {
            DVar        retVal      = null;
            DVarDateTime var        = this.AsType(eVT.DaTi) as DVarDateTime;

            if (var != null && var.HasValue)
            {
                // Formatted with the invariant culture when asked, otherwise with the current
                // culture.
                retVal              = DVar.Create(isInvariant ? var.DateTimeValue.ToString(specifier, CultureInfo.InvariantCulture) : var.DateTimeValue.ToString(specifier));
            }
            else
            {
                retVal              = DVar.Create();
            }
            return retVal;
        }
        
        #endregion

        static DVar()
        {
            // Short local names keep the tables readable. The row and column order must match the
            // eVT ordinals, None through Bool.
            eVT     NIL         = DVar.eVT.None;
            eVT     STR         = DVar.eVT.Str;
            eVT     DEC         = DVar.eVT.Deci;
            eVT     INT         = DVar.eVT.Int;
            eVT     DATETIME    = DVar.eVT.DaTi;
            eVT     BOOL        = DVar.eVT.Bool;
            
            // Rows are the left operand and columns the right one. The table is symmetric, so
            // operand order never changes the chosen type.
            DVar.kArithmetic    = new eVT[6, 6]
            {
                { NIL,  STR,    DEC,    INT,    DATETIME,   BOOL, },
                { STR,  STR,    STR,    STR,    STR,      STR,  },  
                { DEC,  STR,    DEC,    DEC,    NIL,      NIL,  },  
                { INT,  STR,    DEC,    INT,    NIL,      NIL,  },  
                { DATETIME, STR, NIL,   NIL,     DATETIME, NIL,  },  
                { BOOL, STR,    NIL,    NIL,    NIL,      BOOL, }
            };
            
            // Cells not set stay at default(eVT), which is None, meaning not comparable. DaTi and
            // Bool compare only with their own type or with Str.
            eVT[,] matrix = new eVT[6, 6];
            matrix[1, 1] = STR;
            matrix[1, 2] = STR;
            matrix[1, 3] = STR;
            matrix[1, 4] = STR;
            matrix[1, 5] = STR;
            matrix[2, 1] = STR;
            matrix[2, 2] = DEC;
            matrix[2, 3] = DEC;
            matrix[3, 1] = STR;
            matrix[3, 2] = DEC;
            matrix[3, 3] = INT;
            matrix[4, 1] = STR;
            matrix[4, 4] = DATETIME;
            matrix[5, 1] = STR;
            matrix[5, 5] = BOOL;
            kCompare = matrix;
        }
    }
}
