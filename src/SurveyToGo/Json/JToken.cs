/*
 * A small JSON value model in which JToken is the common base of JArray, JString, JBoolean,
 * JNumber, JNull and JObject, and JObject keeps an ordered list of JProperty name/value pairs.
 * Text is built by recursive ToString calls: JObject and JArray join their children's text with
 * commas, and JProperty writes its escaped name before its value's text. Strings are escaped when
 * JObject.Set stores them, not when a JString is written, so a JString's Value is written exactly
 * as held. Name lookups scan the list in order and follow the object's case-sensitivity flag. Set
 * only appends, so a repeated name keeps its first value for lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SurveyToGo.Json
{
    /// <summary>
    /// The protected constructor means only derived token types can be created.
    /// </summary>
    public abstract class JToken
    {
        protected JToken() { }
    }

    public class JArray : JToken
    {
        #region Members
        /// <summary>
        /// Elements are written in list order. The setter is private, but the list itself can still
        /// be changed by callers.
        /// </summary>
        private System.Collections.Generic.List<JToken> mElements;
        #endregion // Members

        #region Properties
        public System.Collections.Generic.List<JToken> Elements
        {
            get { return mElements; }
            private set { mElements = value; }
        }
        #endregion // Properties

        #region Constructor

        public JArray()
        {
            // Created here, so Elements is non-null for every instance.
            Elements = new List<JToken>();
        }

        #endregion // Constructor

        public override string ToString()
        {
            StringBuilder Result = new StringBuilder();
            Result.Append( "[" );
            // A comma goes between elements and never after the last, so an empty array gives
            // "[]". Elements JNumber 1 and JString "a" give [1,"a"].
            for ( int i = 0; i < Elements.Count; ++i )
            {
                JToken Element = Elements[ i ];
                Result.Append( Element.ToString() );
                if ( i < Elements.Count - 1 )
                    Result.Append( "," );
            }
            Result.Append( "]" );
            return Result.ToString();
        }
    }

    public class JString : JToken
    {
        #region Members
        #endregion // Members

        #region Properties

        private string mValue;
        public string Value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
            }
        }

        #endregion // Properties

        #region Constructor

        public JString(string value)
        {
            Value = value;
        }

        #endregion // Constructor

        public override string ToString()
        {
            // No escaping is done here, so Value is expected to be escaped already, as JObject.Set
            // does. A null Value concatenates as empty and gives "".
            return "\"" + Value + "\"";
        }
    }

    public class JBoolean : JToken
    {
        #region Members
        #endregion // Members

        #region Properties
        private bool mValue;
        public bool Value
        {
            get { return mValue; }
            set { mValue = value; }
        }
        #endregion // Properties

        #region Constructor

        public JBoolean(bool inValue)
        {
            Value = inValue;
        }

        #endregion // Constructor

        public override string ToString()
        {
            // bool.ToString gives "True" or "False", and lowering the case gives the JSON literals
            // true and false.
            return Value.ToString().ToLower();
        }
    }

    public class JNumber : JToken
    {
        #region Properties
        private double mValue;
        public double Value
        {
            get { return mValue; }
            set { mValue = value; }
        }
        #endregion // Properties

        #region Constructor

        public JNumber(double inValue)
        {
            Value = inValue;
        }

        #endregion // Constructor

        /// <summary>
        /// Written with the invariant culture, so the decimal point is always a dot.
        /// </summary>
        public override string ToString()
        {
            // "R" is the round-trip format, so parsing the text back gives the same double. For
            // example, 0.1 is written as "0.1".
            return Value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class JNull : JToken
    {
        #region Members
        #endregion // Members

        #region Properties
        #endregion // Properties

        #region Constructor
        #endregion // Constructor

        public override string ToString()
        {
            return "null";
        }
    }

    public class JProperty
    {
        #region Members
        private string mName;
        /// <summary>
        /// Value's ToString is called directly when this pair is written.
        /// </summary>
        private JToken mValue;
        #endregion // Members

        #region Properties

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public JToken Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        #endregion // Properties

        #region Constructor

        public JProperty(string inName, JToken inValue)
        {
            Name = inName;
            Value = inValue;
        }

        #endregion // Constructor

        public override string ToString()
        {
            // Name is escaped like a string value, so the parser reads it back unchanged.
            return String.Format( "\"{0}\":{1}", JObject.SanitizeStringValue( Name ), Value.ToString() );
        }
    }

    public class JObject : JToken
    {
        #region Members
        private List<JProperty> mProperties;
        /// <summary>
        /// Chooses between exact (ordinal ==) and invariant-culture case-insensitive name matching
        /// in HasPropertyValue and GetPropertyValue.
        /// </summary>
        private bool mIsCaseSensitive;
        #endregion // Members

        #region Properties
        internal bool CaseSensitive
        {
            get
            {
                return mIsCaseSensitive;
            }
            set
            {
                mIsCaseSensitive = value;
            }
        }

        /// <summary>
        /// The key is converted with ToString. The getter returns the value's JSON text, not its
        /// CLR value, or String.Empty when the name is missing. After Set("a", "x"), this["a"] is
        /// "\"x\"", with the quotes. The setter appends through Set.
        /// </summary>
        public object this[object inIndex]
        {
            get
            {
                object Result = String.Empty;
                if (HasPropertyValue(inIndex.ToString()))
                {
                    Result = GetPropertyValue(inIndex.ToString()).ToString();
                }
                return Result;
            }
            set
            {
                Set(inIndex.ToString(), value);
            }
        }

        public List<JProperty> Properties
        {
            get { return mProperties; }
            private set { mProperties = value; }
        }

        /// <summary>
        /// Entries with repeated names are each counted.
        /// </summary>
        public int Count { get { return mProperties.Count; } }

        #endregion // Properties

        #region Constructor
        /// <summary>
        /// Objects are case-sensitive by default. The parser uses this constructor.
        /// </summary>
        public JObject() : this( true ) { }

        public JObject(bool inIsCaseSensitive)
        {
            Properties = new List<JProperty>();
            mIsCaseSensitive = inIsCaseSensitive;
        }

        #endregion // Constructor

        public double GetNumber( string inPropertyName )
        {
            // The as-cast yields null when the name is missing or holds another token type, so
            // reading .Value then throws NullReferenceException. The same applies to GetString and
            // GetBoolean.
            return ( GetPropertyValue( inPropertyName ) as JNumber ).Value;
        }

        public string GetString( string inPropertyName )
        {
            return ( GetPropertyValue( inPropertyName ) as JString ).Value;
        }

        public bool GetBoolean( string inPropertyName )
        {
            return ( GetPropertyValue( inPropertyName ) as JBoolean ).Value;
        }

        /// <summary>
        /// Maps string, number and boolean tokens to string, double and bool. A missing name, a
        /// JNull, a JArray or a JObject all give null.
        /// </summary>
        public object GetPropertyValueAsObject(string inPropertyName)
        {
            object result = null;

            JToken token = GetPropertyValue(inPropertyName);

            if (token is JString)
            {
                result = (token as JString).Value;
            }
            else if (token is JNumber)
            {
                result = (token as JNumber).Value;
            }
            else if (token is JBoolean)
            {
                result = (token as JBoolean).Value;
            }

            return result;
        }

        /// <summary>
        /// Returns null when the name is missing or holds a non-array token. GetObject behaves the
        /// same way for objects.
        /// </summary>
        public JArray GetArray( string inPropertyName )
        {
            return GetPropertyValue( inPropertyName ) as JArray;
        }

        public JObject GetObject( string inPropertyName )
        {
            return GetPropertyValue( inPropertyName ) as JObject;
        }

        public bool HasPropertyValue( string inPropName )
        {
            bool Result = false;
            // A linear scan that stops at the first matching name.
            foreach ( JProperty Property in Properties )
            {
                if ( mIsCaseSensitive ? Property.Name == inPropName : Property.Name.Equals( inPropName, StringComparison.InvariantCultureIgnoreCase ) )
                {
                    Result = true;
                    break;
                }
            }
            return Result;
        }

        public JToken GetPropertyValue( string inPropName )
        {
            JToken Result = null;
            // The first match wins. After Set("a", 1) and then Set("a", 2), GetNumber("a") returns
            // 1 because the second entry is never reached.
            foreach ( JProperty Property in Properties )
            {
                if ( mIsCaseSensitive ? Property.Name == inPropName : Property.Name.Equals( inPropName, StringComparison.InvariantCultureIgnoreCase ) )
                {
                    Result = Property.Value;
                    break;
                }
            }
            return Result;
        }

        public void Set( string inPropName, object inValue )
        {
            JToken Value;
            if ( inValue is JToken )
                Value = inValue as JToken;
            else if ( inValue == null || inValue is DBNull )
                Value = new JNull();
            else if ( inValue is int || inValue is long || inValue is float || inValue is double || inValue is short || inValue is decimal ||
                inValue is uint || inValue is ulong || inValue is ushort || inValue is byte)
                Value = new JNumber( Convert.ToDouble( inValue ) );
            else if ( inValue is string )
                Value = new JString( SanitizeStringValue( inValue as string ) );
            else if ( inValue is bool )
                Value = new JBoolean( (bool) inValue );
            else
                throw new NotSupportedException();
            // An existing property of the same name is never replaced. A second entry is added
            // after it.
            JProperty Property = new JProperty( inPropName, Value );
            Properties.Add( Property );
        }

        public static string SanitizeStringValue( string inValue )
        {
            if ( inValue == null || inValue.Length == 0 )
                return String.Empty;

            char Char = '\0';
            // The extra 4 only sizes the first buffer, and the builder grows as escapes are added.
            StringBuilder StrResult = new StringBuilder( inValue.Length + 4 );

            for ( int i = 0; i < inValue.Length; ++i )
            {
                Char = inValue[ i ];
                switch ( Char )
                {
                    case '\"': case '\\':
                        StrResult.Append( '\\' );
                        StrResult.Append( Char );
                        break;
                    case '\u002F':
                        StrResult.Append( '\\' );
                        StrResult.Append( Char );
                        break;
                    case '\b':
                        StrResult.Append( "\\b" );
                        break;
                    case '\t':
                        StrResult.Append( "\\t" );
                        break;
                    case '\n':
                        StrResult.Append( "\\n" );
                        break;
                    case '\f':
                        StrResult.Append( "\\f" );
                        break;
                    case '\r':
                        StrResult.Append( "\\r" );
                        break;
                    default:
                        if ( Char < ' ' )
                        {
                            string t = "000" + ( (int) Char ).ToString( "X" );
                            StrResult.Append( "\\u" + t.Substring( t.Length - 4 ) );
                        }
                        else
                            StrResult.Append( Char );
                        break;
                }
            }

            return StrResult.ToString();
        }

        public override string ToString()
        {
            StringBuilder Result = new StringBuilder();
            Result.Append( "{" );
            // Same comma joining as JArray. An object with no properties gives "{}".
            for ( int i = 0; i < Properties.Count; ++i )
            {
                JProperty Property = Properties[ i ];
                Result.Append( Property.ToString() );
                if ( i < Properties.Count - 1 )
                    Result.Append( "," );
            }
            Result.Append( "}" );
            return Result.ToString();
        }
    }
}
