/*
 * Holds a case-insensitive map from property names to values, filled from a flat JSON object and
 * written back to JSON by ToString. The dictionary is created lazily: it stays null until the
 * first write or a non-empty parse, and every reader treats null as empty. Keys passed as objects,
 * such as enum values, are converted to their ToString text, with no type-name prefix.
 */
namespace SurveyToGo.Logic
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Linq.Net20;
	using System.Collections;

    public class Properties : IEnumerable<KeyValuePair<string, object>>, IPropertiesRO
	{
        /// <summary>
        /// Null means empty; the comparer makes "Size" and "size" the same key.
        /// </summary>
        private Dictionary<string, object>	    mProperties;

		///<summary>Internal range value properties</summary>
		public enum eLorbenixInternal
		{
			///<summary>Property used to designate that the value entered for a field is out of that field's defined range.</summary>
			DBL_RangeMin,
			///<summary>See DBL_RangeMin</summary>
			DBL_RangeMax,
			DBL_NumericPrecision,
			DBL_NumericScale,
		}

		public Properties()
		{
		}

		public Properties( string inJSON ) : this()
		{
			if( String.IsNullOrEmpty( inJSON ) == false )
			{
				try
				{
					// Created before parsing, so if the parser throws, the bag holds an empty
					// dictionary and Count reports 0.
					mProperties = new Dictionary<string, object>( StringComparer.InvariantCultureIgnoreCase );

					SurveyToGo.Json.JsonParser	parser = new SurveyToGo.Json.JsonParser();
					var	root = parser.Parse( inJSON );
					foreach( var prop in root.Properties )
					{
						if( prop.Value is SurveyToGo.Json.JNumber )
						{
							mProperties[ prop.Name ] = ((SurveyToGo.Json.JNumber)prop.Value).Value;
						}
						else if( prop.Value is SurveyToGo.Json.JBoolean )
						{
							mProperties[ prop.Name ] = ((SurveyToGo.Json.JBoolean)prop.Value).Value;
						}
						else if( prop.Value is SurveyToGo.Json.JString )
						{
							mProperties[ prop.Name ] = ((SurveyToGo.Json.JString)prop.Value).Value;
						}
						else
						{
							// Any other value kind is kept as its ToString text rather than as a
							// value.
							mProperties[ prop.Name ] = prop.Value.ToString();
						}
					}
                    // An empty object returns the bag to the null state that the other members
                    // treat as empty.
                    if(mProperties.Count == 0)
                    {
                        mProperties = null;
                    }
				}
				catch( Exception ) { /* Values are empty, JSON was invalid, don't crash */ }
			}
		}

        ///<summary>How many karable props</summary>
		public int Count
		{
			get
			{
                if( mProperties == null )
                    return 0;
				return mProperties.Count;
			}
		}

		///<summary>Gets the object stored at (converts enum to string)</summary>
		public object GetProperty( object index )
		{
			return this[ index ];
		}

		public object this[ object inIndex ]
		{
			get
			{
				object value;
                // An absent key yields String.Empty, not null, so this indexer cannot tell a
                // missing key from a stored empty string; Contains or TryGetValue can.
                if( mProperties == null || mProperties.TryGetValue( inIndex.ToString(), out value ) == false )
				{
					value = String.Empty;
				}
				return value;
			}
			set
			{
                if( mProperties == null )
                    mProperties = new Dictionary<string, object>( StringComparer.InvariantCultureIgnoreCase );
				mProperties[ inIndex.ToString() ] = value;
			}
		}
		

		///<summary>Gets value of inIndex ( converts enum to string), returning default if not a valid property</summary>
		public int GetIntValue( object inIndex, int inDefaultValue)
		{
			// Only a value whose runtime type is int counts; stored text such as "5" returns the
			// default.
			if( mProperties == null || !mProperties.ContainsKey( inIndex.ToString() ) || ( mProperties[ inIndex.ToString() ] is int ) == false )
			{
				return inDefaultValue;
			}
			return ( int )mProperties[ inIndex.ToString() ];
		}
		///<summary>Gets value of inIndex (converts enum to string), returning default if not a valid property</summary>
		public string GetStringValue( object inIndex, string inDefaultValue)
		{
			if( mProperties == null || !mProperties.ContainsKey( inIndex.ToString() ) || ( mProperties[ inIndex.ToString() ] is string ) == false )
			{
				return inDefaultValue;
			}
			return ( string )mProperties[ inIndex.ToString() ];
		}

        public bool TryGetValue( object inIndex, out object outValue )
        {
            outValue = null;
            // outValue stays null when the dictionary has not been created.
            return mProperties != null && mProperties.TryGetValue( inIndex.ToString(), out outValue );
        }

		///<summary>Does a property with the specified name exist?</summary>
		public bool Contains( string inName )
		{
		    return mProperties != null && mProperties.ContainsKey( inName );
		}

        ///<summary>Convert all values to JSON string</summary>
        public override string ToString()
        {
            if( mProperties != null && mProperties.Count > 0 )
            {
                SurveyToGo.Json.JObject root = new SurveyToGo.Json.JObject();

                foreach( KeyValuePair<string, object> kvp in mProperties )
                {
                    root.Set(kvp.Key, kvp.Value);
                }

                return root.ToString();
            }
            return String.Empty;
        }

        public string Print()
        {
            if( mProperties != null && mProperties.Count > 0 )
            {
                StringBuilder sb = new StringBuilder();
                foreach( KeyValuePair<string, object> kvp in mProperties )
                {
                    // Writes one line per entry, for example Key[Size] Value[3].
                    sb.AppendLine( String.Format( "Key[{0}] Value[{1}]", kvp.Key, kvp.Value ) );
                }
                return sb.ToString();
            }
            return String.Empty;
        }

        ///<summary>Remove the specified property. Returns true is something is removed.</summary>
        public bool Remove( string inName )
        {
            // Returns false for a missing key or a bag that was never filled.
            return ( mProperties != null && mProperties.ContainsKey( inName ) && mProperties.Remove( inName ) );
        }

        public System.Collections.Generic.IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            // A bag that was never filled enumerates as empty, so copy loops such as SetProps need
            // no null check.
            if( mProperties == null )
            {
                return Enumerable.Empty<KeyValuePair<string, object>>();
            }
            else
            {
                return mProperties.GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
