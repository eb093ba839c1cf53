/*
 * Recursive-descent parser that turns JSON text whose top level is an object into a JObject tree.
 * Every method shares one cursor, mIndex, over mText. Each Parse method consumes its part from the
 * cursor onward, leaves the cursor just past it, and throws Exception on unexpected input. Parse
 * reads one object and then requires only whitespace until the end. Inside, ParseObject calls
 * ParseProperties, which calls ParseToken for each value, and ParseToken picks ParseArray,
 * ParseObject, ParseString or ParseBooleanNumberOrNull from the first character. String names and
 * values are unescaped, so parsed JString values hold decoded text.
 */
using System;
using System.Collections.Generic;

namespace SurveyToGo.Json
{

    /// <summary>
    /// To max-out performance used Recursive Descent Parsing / Top Down Recursive Parsing. Please review http://en.wikipedia.org/wiki/Recursive_descent_parser
    /// </summary>
    public class JsonParser
    {
        String mText;
        /// <summary>
        /// Set only when the instance is created and never reset by Parse, so a second Parse on the
        /// same instance starts from where the previous one stopped.
        /// </summary>
        Int32 mIndex = 0;

        /// <summary>
        /// True only when the cursor sits exactly at the end of the text.
        /// </summary>
        bool EOF { get { return mIndex == mText.Length; } }
        
        public JObject Parse( String inJson )
        {
            mText = inJson;
            JObject Result = ParseObject();
            ParseWhitespace();
            // Trailing whitespace is accepted. Any other character after the closing brace throws
            // "Expecting EOF".
            ParseEOF();
            return Result;
        }

        void ParseEOF()
        {
            if ( !EOF )
                throw new Exception( "Expecting EOF" );
        }

        JObject ParseObject()
        {
            JObject Result = new JObject();
            ParseWhitespace();
            ParseChars( "{" );
            ParseWhitespace();
            Result.Properties.AddRange( ParseProperties() );
            ParseWhitespace();
            ParseChars( "}" );
            return Result;
        }

        List<JProperty> ParseProperties()
        {
            List<JProperty> Result = new List<JProperty>();
            ParseWhitespace();
            bool HasComma = false;
            // The loop runs while the next character opens a name, so "{}" gives an empty list.
            while ( !EOF && mText[ mIndex ] == kQuotesChar )
            {
                mIndex += 1;
                // Names are read like string values, so an escaped quote stays inside the name and
                // escapes are decoded.
                string Name = DesanitizeString( ParseTill( kQuotesChar, true ) );
                // ParseTill leaves the cursor on the closing quote, and this consumes it.
                ParseChars( kQuotesStr );
                ParseWhitespace();
                ParseChars( ":" );
                
                JToken Value = ParseToken();
                JProperty Prop = new JProperty( Name, Value );
                Result.Add( Prop );

                ParseWhitespace();
                if ( !EOF && mText[ mIndex ] == ',' )
                {
                    HasComma = true;
                    mIndex += 1;
                }
                else
                    HasComma = false;
                ParseWhitespace();
            }
            // A comma followed by no further property throws here. In {"a":1,} the comma sets
            // HasComma, the loop then finds '}' instead of a quote, and the parser throws.
            if ( HasComma )
                throw new Exception( "Expecting a property" );
            return Result;
        }

        JToken ParseToken()
        {
            ParseWhitespace();

            if ( EOF )
                throw new Exception( "Unexpected EOF" );
            
            JToken Result;
            // The first non-whitespace character picks the parser. Anything other than '[', '{' or
            // a quote is read as a bare word.
            if ( mText[ mIndex ] == '[' )
                Result = ParseArray();
            else if ( mText[ mIndex ] == '{' )
                Result = ParseObject();
            else if ( mText[ mIndex ] == kQuotesChar)
                Result = ParseString();
            else
                Result = ParseBooleanNumberOrNull();
            
            return Result;
        }

        /// <summary>
        /// Reads everything up to the next ',', '}', ']' or end of text, trims it, then classifies
        /// it. In {"n": 12.5 } the scan takes "12.5 ", trimming gives "12.5", and the result is
        /// JNumber 12.5. Any word other than true, false or null goes to Double.Parse, which throws
        /// FormatException when it is not a number.
        /// </summary>
        JToken ParseBooleanNumberOrNull()
        {
            ParseWhitespace();
            int StartIndex = mIndex;
            while ( !EOF )
            {
                switch ( mText[ mIndex ] )
                {
                case ',':
                case '}':
                case ']':
                    goto EndLoop;
                default:
                    mIndex += 1;
                    break;
                }
            }
        EndLoop:
            
            string Token = mText.Substring( StartIndex, mIndex - StartIndex ).Trim();


            

            JToken Result;
            if ( Token == "true" || Token == "false" )
                Result = new JBoolean( Boolean.Parse( Token ) );
            else if ( Token == "null" )
                Result = new JNull();
            else if ( Token.StartsWith(kQuotesStr)) {
                Result = new JString( DesanitizeString(Token.Substring(1, Token.Length-2))); 
            } else
                Result = new JNumber( Double.Parse( Token, System.Globalization.CultureInfo.InvariantCulture ) );
                
            return Result;
        }

        private string DesanitizeString( string inValue )
        {
            System.Text.StringBuilder StrResult = new System.Text.StringBuilder();

            char Char = '\0';
            for ( int i = 0; i < inValue.Length; ++i )
            {
                Char = inValue[ i ];
                if ( Char == '\0' || Char == '\\' )
                {
                    Char = inValue[ ++i ];
                    switch ( Char )
                    {
                    case 'b': StrResult.Append( '\b' ); break; /* Backspace */ 
                    case 't': StrResult.Append( '\t' ); break; /* Horizontal Tab */ 
                    case 'n': StrResult.Append( '\n' ); break; /* New Line Feed */ 
                    case 'f': StrResult.Append( '\f' ); break; /* Formfeed Ctrl-L 0x0C */ 
                    case 'r': StrResult.Append( '\r' ); break; /* Carriage Return*/ 
                    case 'u': 
                        StrResult.Append( Convert.ToChar( Convert.ToInt32( inValue.Substring( i+1, 4 ), 16 ) ) ); 
                        // Skips the hex digits. The loop's own ++i then moves past the last one.
                        i += 4; 
                        break;
                                                                   
                    case 'x': 
                        StrResult.Append( Convert.ToChar( Convert.ToInt32( inValue.Substring( i+1, 2 ), 16) ) ); 
                        i += 2; 
                        break; 
                        
                    case '\\': 
                    default:
                        StrResult.Append( Char );
                        break;
                    }
                }
                else
                    StrResult.Append( Char );
            }

            return StrResult.ToString();
        }

        JToken ParseString()
        {
            ParseWhitespace();
            ParseChars( kQuotesStr );
            string Value = ParseTill( kQuotesChar, true );
            Value = DesanitizeString( Value );
            // Steps over the closing quote that ParseTill stopped on.
            mIndex += 1;
            return new JString( Value );
        }

        /// <summary>
        /// "[]" gives an empty array. "[1,]" throws "Expecting array element" because the comma
        /// sets HasComma just before the loop sees ']'. Input that ends inside the array fails in
        /// ParseToken or in the loop test, which indexes past the end.
        /// </summary>
        JToken ParseArray()
        {
            JArray Result = new JArray();
            ParseWhitespace();
            ParseChars( "[" );
            ParseWhitespace();
            if ( EOF )
                throw new Exception( "Expecting array elements" );
            Boolean HasComma = false;
            while ( mText[ mIndex ] != ']' )
            {
                JToken Token = ParseToken();
                ParseWhitespace();
                Result.Elements.Add( Token );
                if ( !EOF && mText[ mIndex ] == ',' )
                {
                    HasComma = true;
                    mIndex += 1;
                }
                else
                    HasComma = false;
            }
            if ( HasComma )
                throw new Exception( "Expecting array element" );
            ParseChars( "]" );
            return Result;
        }

        string ParseTill( char inTerminator, bool inIsSpecial)
        {
            int StartIndex = mIndex;
            bool PrevCharIsBackSlash = false;

            // With inIsSpecial set, a terminator preceded by an unescaped backslash does not stop
            // the scan. The flag is cleared after a backslash pair, so in a\\" the quote after the
            // pair ends the text, while in a\"b" the scan runs on to the last quote. The result
            // excludes the terminator, and the cursor is left on it. A missing terminator makes
            // mText[mIndex] throw IndexOutOfRangeException.
            while ( mText[ mIndex ] != inTerminator || ( inIsSpecial && mIndex > 0 && PrevCharIsBackSlash ) )
            {
                PrevCharIsBackSlash = mText[mIndex] == kBackSlash && !PrevCharIsBackSlash;

                mIndex += 1;
            }
            if ( EOF )
                throw new Exception( "expecting " + inTerminator );
            return mText.Substring( StartIndex, mIndex - StartIndex );
        }

        void ParseChars( String inExpected )
        {
            // Substring throws ArgumentOutOfRangeException when fewer than inExpected.Length chars are
            // left.
            if ( mText.Substring( mIndex, inExpected.Length ) != inExpected )
                throw new Exception( "expecting " + inExpected );
            // On a match, the cursor moves past the expected characters.
            mIndex += inExpected.Length;
        }

        void ParseWhitespace()
        {
            // Char.IsWhiteSpace accepts all Unicode whitespace, not only JSON's space, tab,
            // newline and carriage return.
            while ( mIndex < mText.Length && Char.IsWhiteSpace( mText[ mIndex ] ) )
                mIndex += 1;
        }

        const Char kQuotesChar = '\"'; /* double quote */
        const Char kBackSlash = '\\'; /* back slash */
        const String kQuotesStr = "\""; /* double quote */
    }
}
