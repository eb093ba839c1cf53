/*
 * Stores typed settings as text in a Properties bag, addressing each one by a key built from an
 * enum value. The public getters and setters turn the enum into a key: by default
 * "TypeName_Value", or just the value's text when mWithFieldName is false. They then hand off to
 * private string-keyed methods that convert with XmlConvert, so numbers, booleans, dates and GUIDs
 * are held as culture-invariant text. GetValue picks which getter to use from the subclass's
 * GetColumnType. The OrClear setters remove a key instead of storing its default. All reads and
 * writes pass through the private indexer, which returns null for an absent key.
 */
namespace SurveyToGo.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Subclasses supply only GetColumnType, which GetValue uses to choose the parse; every other
    /// accessor is shared.
    /// </summary>
    public abstract class InternalPropsColumn : IInternalPropsRO
    {
        /// <summary>
        /// Each instance owns its own bag: the copying constructor and SetProps copy entries into
        /// it instead of sharing the source bag, though the copied values are the same object
        /// references.
        /// </summary>
        protected Properties mProperties;

        /// <summary>
        /// Tells GetValue which CLR type a column holds; a type outside the eight handled there
        /// makes GetValue return false.
        /// </summary>
        public abstract System.Type GetColumnType<TEnum>(TEnum inColumnEnum) where TEnum:struct ;

        /// <summary>
        /// When true, keys carry the enum type's name as a prefix, so eShape.Circle becomes
        /// "eShape_Circle", which keeps equal member names of different enums apart; when false the
        /// key is just "Circle".
        /// </summary>
        protected bool mWithFieldName = true;

        public InternalPropsColumn( string inValues )
        {
            // A null or empty string, or JSON that fails to parse, gives an empty bag rather than
            // an exception.
            mProperties = new Properties(inValues);
        }

        // A shallow clone
        public InternalPropsColumn( InternalPropsColumn inClone )
        {
            // Always builds a new bag, even when the source has none, so later writes on the copy
            // never reach the source's dictionary.
            mProperties = new Properties();
            if( inClone.mProperties != null )
            {
                foreach( KeyValuePair<string, object> kvp in inClone.mProperties )
                {
                    mProperties[ kvp.Key ] = kvp.Value;
                }
            }
        }

        ///<summary>Add or replace properties from another InternalPropsColumn</summary>
        public void SetProps( InternalPropsColumn inAdd )
        {
            // Keys already present here are overwritten and keys found only here are kept; because
            // the bag ignores case, "A_x" from inAdd replaces the value stored under "a_x".
            if( inAdd.mProperties != null )
            {
                foreach( KeyValuePair<string, object> kvp in inAdd.mProperties )
                {
                    mProperties[ kvp.Key ] = kvp.Value;
                }
            }
        }

        public bool GetValue<TEnum>( TEnum inFieldName, out object outValue ) where TEnum:struct
        {
            // Reset first so that an unhandled type or an absent key leaves null and the method
            // returns false.
            outValue = null;
            Type type = GetColumnType( inFieldName );
            if( type == typeof( Int32 ) )
            {
                outValue = GetInt( inFieldName );
            }
            else if( type == typeof( Double ) )
            {
                outValue = GetDouble( inFieldName );
            }
            else if( type == typeof( DateTime ) )
            {
                outValue = GetDateTime( inFieldName );
            }
            else if( type == typeof( bool ) || type == typeof( bool? ) )
            {
                // Both bool and bool? columns read through the same nullable getter.
                outValue = GetBool( inFieldName );
            }
            else if( type == typeof( string ) )
            {
                outValue = GetString( inFieldName );
            }
            else if( type == typeof( Guid ) )
            {
                outValue = GetGuid( inFieldName );
            }
            else if( type == typeof( Int64 ) )
            {
                outValue = GetLong( inFieldName );
            }
            else if( type == typeof( Single ) )
            {
                outValue = GetFloat( inFieldName );
            }
            
            // An absent key gives a null nullable, which boxes to null, so false means missing or
            // unhandled type; a stored 0 or false still returns true.
            return ( outValue != null );
        }

        // Getters
        public int? GetInt<TEnum>( TEnum inField ) where TEnum : struct 										 { return GetInt((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString()); }
        /// <summary>
        /// Each generic accessor here and in the setter block builds the key the same way and
        /// delegates to the private string overload; with mWithFieldName true, eSize.Large reads
        /// the key "eSize_Large".
        /// </summary>
        public double? GetDouble<TEnum>( TEnum inField ) where TEnum : struct 									 { return GetDouble((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString()); }
        public string GetString<TEnum>( TEnum inField ) where TEnum : struct  									 { return GetString((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString()); }
        public bool? GetBool<TEnum>( TEnum inField ) where TEnum : struct   									 { return GetBool((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString()); }
        public long? GetLong<TEnum>( TEnum inField ) where TEnum : struct   									 { return GetLong((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString()); }
        public float? GetFloat<TEnum>( TEnum inField ) where TEnum : struct  									 { return GetFloat((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString()); }
        public DateTime? GetDateTime<TEnum>( TEnum inField ) where TEnum : struct        						 { return GetDateTime((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString()); }
        public Guid? GetGuid<TEnum>( TEnum inField ) where TEnum : struct    									 { return GetGuid((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString()); }

        // Setters
        public void    SetInt<TEnum>( TEnum inField, int inValue ) where TEnum : struct                { SetInt((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString(), inValue); }
        public void    SetFloat<TEnum>( TEnum inField, float inValue ) where TEnum : struct                { SetFloat((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString(), inValue); }
        public void    SetDouble<TEnum>( TEnum inField, double inValue ) where TEnum : struct                { SetDouble((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString(), inValue); }
        public void    SetString<TEnum>( TEnum inField, string inValue ) where TEnum : struct                 { SetString((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString(), inValue); }
        public void    SetBool<TEnum>( TEnum inField, bool inValue ) where TEnum : struct                 { SetBool((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString(), inValue); }
        public void    SetDatetime<TEnum>( TEnum inField, DateTime inValue, XmlDateTimeSerializationMode inMode ) where TEnum : struct   { SetDatetime((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString(), inValue, inMode); }
        public void    SetGuid<TEnum>( TEnum inField, Guid inValue ) where TEnum : struct                  { SetGuid((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString(), inValue); }
        public void    SetLong<TEnum>( TEnum inField, long inValue ) where TEnum : struct                  { SetLong((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString(), inValue); }

        /// <summary>
        /// The Enum overloads box the value, and string concatenation calls its ToString, so they
        /// build the same key as the generic versions.
        /// </summary>
        public int? GetInt( Enum inField )                                    { return GetInt( (mWithFieldName? inField.GetType().Name + "_" : "") + inField ); }
        public double? GetDouble( Enum inField )                              { return GetDouble( (mWithFieldName? inField.GetType().Name + "_" : "") + inField ); }
        public string GetString( Enum inField )                               { return GetString( (mWithFieldName? inField.GetType().Name + "_" : "") + inField ); }
        public bool? GetBool( Enum inField )                                  { return GetBool( (mWithFieldName? inField.GetType().Name + "_" : "") + inField ); }
        public long? GetLong( Enum inField )                                  { return GetLong( (mWithFieldName? inField.GetType().Name + "_" : "") + inField ); }
        public float? GetFloat( Enum inField )                                { return GetFloat( (mWithFieldName? inField.GetType().Name + "_" : "") + inField ); }
        public DateTime? GetDateTime( Enum inField )                          { return GetDateTime( (mWithFieldName? inField.GetType().Name + "_" : "") + inField ); }
        public Guid? GetGuid( Enum inField )                                  { return GetGuid( (mWithFieldName? inField.GetType().Name + "_" : "") + inField ); }

        // Enum setters
        public void SetInt( Enum inField, int inValue )                       { SetInt( (mWithFieldName? inField.GetType().Name + "_" : "") + inField, inValue ); }
        public void SetDouble( Enum inField, double inValue )                 { SetDouble( (mWithFieldName? inField.GetType().Name + "_" : "") + inField, inValue ); }
        public void SetString( Enum inField, string inValue )                 { SetString( (mWithFieldName? inField.GetType().Name + "_" : "") + inField, inValue ); }
        public void SetBool( Enum inField, bool inValue )                     { SetBool( (mWithFieldName? inField.GetType().Name + "_" : "") + inField, inValue ); }
        public void SetDatetime( Enum inField, DateTime inValue, XmlDateTimeSerializationMode inMode )	{ SetDatetime( (mWithFieldName? inField.GetType().Name + "_" : "") + inField, inValue, inMode ); }
        public void SetGuid( Enum inField, Guid inValue )                     { SetGuid( (mWithFieldName? inField.GetType().Name + "_" : "") + inField, inValue ); }
        public void SetLong( Enum inField, long inValue )                     { SetLong( (mWithFieldName? inField.GetType().Name + "_" : "") + inField, inValue ); }

        // Setters that clear the prop if it's default
        public void SetDateTimeOrClear<TEnum>( TEnum inField, DateTime inValue, DateTime inDefault, XmlDateTimeSerializationMode inMode ) where TEnum : struct     { if( inValue == inDefault ) { Clear(inField); } else { SetDatetime( inField, inValue, inMode ); } }
        /// <summary>
        /// In these OrClear setters a value equal to the default removes the key, so a later read
        /// with that default gets it back; SetBoolOrClear(f, false, false) clears, and GetBool(f,
        /// false) then returns false.
        /// </summary>
        public void SetBoolOrClear<TEnum>( TEnum inField, bool inValue, bool inDefault ) where TEnum : struct                                                      { if( inValue == inDefault ) { Clear(inField); } else { SetBool( inField, inValue ); } }
        /// <summary>
        /// Null and empty count as equal when both value and default are empty, so "" against a
        /// null default clears the key.
        /// </summary>
        public void SetStringOrClear<TEnum>( TEnum inField, string inValue, string inDefault ) where TEnum : struct                                                { if( String.Equals( inValue,inDefault ) || ( String.IsNullOrEmpty( inValue ) && String.IsNullOrEmpty( inDefault ) ) ) { Clear(inField); } else { SetString( inField, inValue ); } }
        public void SetGuidOrClear<TEnum>( TEnum inField, Guid inValue ) where TEnum : struct                                                                      { if( Guid.Empty.Equals( inValue ) )    { Clear( inField ); } else { SetGuid( inField, inValue ); } }
        /// <summary>
        /// A null value clears the key whatever the default is.
        /// </summary>
        public void SetIntOrClear<TEnum>( TEnum inField, int? inValue, int? inDefault ) where TEnum : struct                                                       { if( inValue == null || inValue == inDefault ) { Clear(inField); } else { SetInt( inField, inValue.Value ); } }
        public void SetFloatOrClear<TEnum>( TEnum inField, float inValue, float inDefault ) where TEnum : struct                                                   { if( inValue == inDefault ) { Clear(inField); } else { SetFloat( inField, inValue ); } }
        public void SetDoubleOrClear<TEnum>( TEnum inField, double inValue, double inDefault ) where TEnum : struct                                                { if( inValue == inDefault ) { Clear(inField); } else { SetDouble( inField, inValue ); } }
        public void SetLongOrClear<TEnum>( TEnum inField, long inValue, long inDefault ) where TEnum : struct                                                { if( inValue == inDefault ) { Clear(inField); } else { SetLong( inField, inValue ); } }
        
        /// <summary>
        /// Reads the word with inDefault as fallback, edits one flag, then stores it or clears it
        /// if the result equals the default; with 5 stored, inFlag 4 and inAdd false, 5 &amp; ~4 =
        /// 1, and with inDefault 1 the key is removed.
        /// </summary>
        public void UpdateFlag<TEnum>( TEnum inFlags, long inFlag, bool inAdd, long inDefault ) where TEnum : struct                                                  { Int64 flags = GetLong( inFlags, inDefault ); UpdateFlags( ref flags, inFlag, inAdd ); SetLongOrClear( inFlags, flags, inDefault ); }
        /// <summary>
        /// Clears the bits of inFlag, then sets them again only when adding, so repeating a call
        /// changes nothing; with ioFlags 6, inFlag 3 and inAdd true, 6 &amp; ~3 = 4, then 4 | 3 =
        /// 7.
        /// </summary>
        static public void UpdateFlags( ref Int64 ioFlags, long inFlag, bool inAdd )                                                                                { ioFlags &= ~inFlag; if( inAdd == true ) { ioFlags |= inFlag; } }
        /// <summary>
        /// The flag word is read with inDefaultValue as its fallback, so an absent key reports the
        /// flags of the default. Any overlapping bit counts, so a multi-bit inFlag is true if at least one of its
        /// bits is set.
        /// </summary>
        public bool IsFlagSet<TEnum>( TEnum inField, long inFlag, long inDefaultValue ) where TEnum : struct                                                   { return ( GetLong( inField, inDefaultValue ) & inFlag ) != 0; }
        
        // Getters with default vals
        public float GetFloat<TEnum>( TEnum inField, float inDefaultValue ) where TEnum : struct                                            { return GetFloat((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString()) ?? inDefaultValue; }
        /// <summary>
        /// These overloads fall back on the default when the key is absent or empty; a present but
        /// malformed value still throws from the private parse, except for int and long, which
        /// return the default instead.
        /// </summary>
        public int GetInt<TEnum>( TEnum inField, int inDefaultValue ) where TEnum : struct                                                           { return GetInt((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString()) ?? inDefaultValue; }
        public long GetLong<TEnum>( TEnum inField, long inDefaultValue ) where TEnum : struct                                                  { return GetLong((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString()) ?? inDefaultValue; }
        public Double GetDouble<TEnum>( TEnum inField, double inDefaultValue ) where TEnum : struct                                                   { return GetDouble((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString()) ?? inDefaultValue; }
        /// <summary>
        /// A stored empty string is returned as it is; only an absent key yields inDefaultValue.
        /// </summary>
        public string GetString<TEnum>( TEnum inField, string inDefaultValue ) where TEnum : struct                                                         { return GetString((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString()) ?? inDefaultValue; }
        public Boolean GetBool<TEnum>( TEnum inField, bool inDefaultValue ) where TEnum : struct                                                       { return GetBool((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString()) ?? inDefaultValue; }
        public DateTime GetDateTime<TEnum>( TEnum inField, DateTime inDefaultValue ) where TEnum : struct             { return GetDateTime((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString()) ?? inDefaultValue; }
        public Guid GetGuid<TEnum>( TEnum inField, Guid inDefaultValue ) where TEnum : struct                                                { return GetGuid((mWithFieldName? inField.GetType().Name + "_" : "") + inField.ToString()) ?? inDefaultValue; }

        private float? GetFloat( string inField )
        {
            string value = this[ inField ];
            // Empty text is treated as absent here and in the other typed getters.
            if( !String.IsNullOrEmpty( value ) )
            {
                return ( float )XmlConvert.ToDouble( value );    // Stored as a double, needs to come back as a single.
            }
            
            return null;		
        }

        private int? GetInt( string inField )
        {
            // Null is kept when the key is absent, empty, or holds text that neither parse
            // accepts.
            int? ret = null;
            var value = this[ inField ];
            if( !String.IsNullOrEmpty( value ) )
            {
                // JSON likes floating pt numbers. First try to parse int, then try to parse a double.
                try
                {
                    // XmlConvert rejects "3.7" as an Int32, so the double parse handles it; "3.7"
                    // becomes 3.7 and then 3 by truncation toward zero, and "-3.7" gives -3.
                    ret = XmlConvert.ToInt32( value );
                }
                catch( Exception )
                {
                    try
                    {
                        double? val = XmlConvert.ToDouble( value );
                        if( val != null )
                        {
                            ret = (int)val.Value;
                        }
                    }
                    catch { }
                }				
            }

            return ret;
        }

        private double? GetDouble( string inField )
        {
            var value = this[ inField ];
            if( !String.IsNullOrEmpty( value ) )
            {
                // Malformed text throws a FormatException from XmlConvert with no fallback; the
                // same holds in GetBool, GetDateTime and GetGuid.
                return XmlConvert.ToDouble( value );
            }
            
            return null;
        }

        private string GetString( string inField )
        {
            // Unlike the typed getters, a stored empty string comes back as "" rather than null.
            return this[ inField ];
        }

        private bool? GetBool( string inField )
        {
            var value = this[ inField ];
            if( !String.IsNullOrEmpty( value ) )
            {
                // XmlConvert accepts "true", "false", "1" and "0".
                return XmlConvert.ToBoolean( value );
            }
            
            return null;
        }

		private long? GetLong( string inField )
		{
            long? ret = null;
			var value = this[ inField ];
			if( !String.IsNullOrEmpty( value ) )
			{
                // JSON likes floating pt numbers. First try to parse long, then try to parse a double.
                try
                {
                    // Same two-step parse as GetInt: "1.0E3" is not an Int64 literal, so the
                    // double path yields 1000.
                    ret = XmlConvert.ToInt64( value );
                }
                catch( Exception )
                {
                    try
                    {
                        double? val = XmlConvert.ToDouble( value );
                        if( val != null )
                        {
                            ret = (long)val.Value;
                        }
                    }
                    catch { }
                }			
			}

			return ret;
		}

        private DateTime? GetDateTime( string inField )
        {
            var value = this[ inField ];
            if( !String.IsNullOrEmpty( value ) )
            {
                return XmlConvert.ToDateTime( value );
            }

            return null;
        }

        private Guid? GetGuid( string inField )
        {
            var value = this[ inField ];
            if( !String.IsNullOrEmpty( value ) )
            {
                return XmlConvert.ToGuid( value );
            }
            
            return null;
        }

        //---------------
        // Setters...

        private void SetInt( string inField, int inValue )
        {
            // XmlConvert writes culture-invariant text, so a value written under one locale reads
            // back under another; 1.5 is stored as "1.5" even where the decimal mark is a comma.
            this[ inField ] = XmlConvert.ToString( inValue );
        }
        private void SetFloat( string inField, float inValue )
        {
            // Written from the float itself; GetFloat reads it back through a double parse and
            // narrows it.
            this[ inField ] = XmlConvert.ToString( inValue );
        }
        private void SetLong( string inField, long inValue )
        {
            this[ inField ] = XmlConvert.ToString( inValue );
        }
        private void SetDouble( string inField, double inValue )
        {
            this[ inField ] = XmlConvert.ToString( inValue );
        }
        private void SetString( string inField, string inValue )
        {
            // Null is stored as given, so the key stays present and GetString then returns null.
            this[ inField ] = inValue;
        }
        private void SetBool( string inField, bool inValue )
        {
            this[ inField ] = XmlConvert.ToString( inValue );
        }
        private void SetDatetime( string inField, DateTime inValue, XmlDateTimeSerializationMode inMode )
        {
            // inMode decides how the time zone is written; for example, Utc converts the value to
            // UTC and appends "Z".
            this[ inField ] = XmlConvert.ToString( inValue, inMode );
        }
        private void SetGuid( string inField, Guid inValue )
        {
            this[ inField ] = XmlConvert.ToString( inValue ); 
        }



        ///<summary>The properties JSON values</summary>
        string this[ string inField ]
        {
            get                  
            { 
                string value = null;
                // Checks Contains first because the bag's own indexer returns String.Empty for
                // absent keys; keeping absence as null lets the typed getters and the ?? defaults
                // tell missing from empty.
                if( mProperties.Contains( inField.ToString() ) )
                {
                    value = (string)mProperties[ inField ];
                }
                return value;
            }
            set
            {
                // The bag creates its dictionary on the first write, so this works on an empty
                // instance.
                mProperties[ inField ] = value;
            }
        }

        public override string ToString()
        {
            // Serializes to JSON text; an empty bag gives String.Empty, which the string
            // constructor turns back into an empty bag.
            return mProperties.ToString();
        }

        public string Print()
        {
            return mProperties.Print();
        }

        public int Count
        {
            get
            {
                return mProperties.Count;
            }
        }

        ///<summary>Clear the property at this location</summary>
        public void Clear<TEnum>( TEnum inVal )
        {
            // The key always carries the type-name prefix taken from TEnum, which matches the
            // getters' keys when mWithFieldName is true.
            string key = typeof( TEnum ).Name + "_" + inVal;
            if( mProperties.Contains( key ) )
            {
                mProperties.Remove( key );
            }
        }        
        ///<summary>Clear the properties at the locations specified in inValuesToClear</summary>
        public int Clear<TEnum>( List<TEnum> inValuesToClear )
        {
            // Duplicates are counted once, because the second lookup finds the key already gone;
            // for [A, A, B] with A and B stored, the result is 2.
            int count = 0;
            foreach( var enu in inValuesToClear )
            {
                string key = enu.GetType().Name + "_" + enu;
                if( mProperties.Contains( key ) && mProperties.Remove( key ) )
                {
                    count++;
                }
            }
            return count;
        }
    }
}
