/*
 * Stateless static helpers for the survey logic. They pack image and text layout settings into bit
 * fields of one int, format sizes, arrays, colors and quoted delimited values, strip characters
 * that are illegal in XML or in variable names, do flag arithmetic, split and replace strings,
 * check decimal precision and scale, handle file extensions and write lists under numbered
 * serialization keys. Each Get/Set pair for the image-text properties works on its own bit field
 * of the same int, so a setter can change one field without disturbing the others. EmptyArray<T>
 * provides one shared zero-length array per element type.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using System.Globalization;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using System.Drawing;
using System.Reflection;
using System.Resources;

namespace SurveyToGo.Logic
{
    public class Utils
    {
        #region Public Const
        /// <summary>
        /// Arguments are {0} for the required minutes, then {1} and {2} for the actual duration;
        /// {2} is padded to two digits, so (5, 3, 7) prints "Required: 5 min, Actual: 3:07 min".
        /// </summary>
        public const String kDurationShortCommentFmt = "Interview duration too short. Required: {0} min, Actual: {1}:{2:00} min";
        public const String kDurationLongCommentFmt = "Interview duration too long. Allowed: {0} min, Actual: {1}:{2:00} min";
        public const String kNoGPSComment = "No GPS was captured in this interview";
        public const String kGPSServicesOff = "Location Services were off when starting this interview";
        public const string kNoSilentRecordings = "No Silent Recordings";
        /// <summary>
        /// Both odd-hours formats take four arguments, required hour and minute then actual hour
        /// and minute, with each minute padded to two digits, e.g. (8, 0, 7, 5) gives "8:00" and
        /// "7:05".
        /// </summary>
        public const String kOddHoursEarlyCommentFmt = "Interview start time too early. Required: {0}:{1:00}, Actual {2}:{3:00}";
        public const String kOddHourLatesCommentFmt = "Interview end time too late. Required: {0}:{1:00}, Actual {2}:{3:00}";
        public const String kTooManySessionsComment = "Interview conducted in too many sessions. Required not more than {0}, Actual {1}";
        public const String kFlaggedByAnswerCodeComment = "Answer code {0} was coded in more than {1}% of the relevant questions";
        public const String kFlaggedByAnswerCodeCommentAlt = "An answer code was selected in {0}% of the relevant questions";
        public const String kAttachemntURLPrefix = "dblstgatc://";
        public const String kAttachemntURLPlaceHolderPrefix = "dblstgatcph://";
        #endregion // Public Const

        #region Private Const
        /// <summary>
        /// The 1024L literal makes the product a long; 2^40 would overflow int arithmetic. The
        /// smaller constants fit in int because 2^30 is below int.MaxValue.
        /// </summary>
        private const long kTerra = 1024L * 1024 * 1024 * 1024;
        private const long kGiga = 1024 * 1024 * 1024;
        private const long kMega = 1024 * 1024;
        private const long kKilo = 1024;
        /// <summary>
        /// The masks split one int into fields: 2047 is bits 0-10, 4192256 is 2047 &lt;&lt; 11
        /// (bits 11-21), 62914560 is 15 &lt;&lt; 22 (bits 22-25), then bit 26 for inherit behavior
        /// and bit 27 for image-only.
        /// </summary>
        private const int kMaskImageAlign = 2047;
        private const int kMaskTextAlign = 4192256; 
        private const int kMaskTextImageRelation = 62914560;
        private const int kMaskInheritBehavior = 0x4000000;
        private const int kMaskTextImageRelationImageOnly = 0x8000000;
        #endregion // Private Const

        #region Image Text Props
        /// <summary>
        /// Image alignment, kept in the low 11 bits of ImageTextProps; the values are
        /// System.Drawing.ContentAlignment's.
        /// </summary>
        public enum eImageAlign
        {
            eHCenter = (int)ContentAlignment.MiddleCenter
        }

        /// <summary>
        /// Text alignment, kept in bits 11-21 of ImageTextProps; the values are
        /// System.Drawing.ContentAlignment's.
        /// </summary>
        public enum eTextAlign
        {
            eTALeft = (int)ContentAlignment.MiddleLeft
        }

        /// <summary>
        /// Placement of image and text, kept in bits 22-25 of ImageTextProps (ImageAboveText has
        /// the value of System.Windows.Forms.TextImageRelation.ImageAboveText); image-only has a bit
        /// of its own and lies outside those four bits.
        /// </summary>
        public enum eTextImageRelation
        {
            eTIRImageAboveText = 1,
            eTIRImageOnly = 16
        }
        #endregion // Image Text Props

        public static readonly DateTime MinSQLTime = new DateTime(1800, 1, 1);

        #region Public static
        /// <summary>
        /// In multiline mode the first alternative removes each line that holds only whitespace,
        /// together with its line feed, and the second removes every carriage return. For example
        /// "a\r\n\r\nb" becomes "a\nb". TrimEnd with an empty array then strips trailing
        /// whitespace.
        /// </summary>
        public static string RemoveEmptyLines(string inValue)
        {
            return Regex.Replace(inValue, @"^\s*$\n|\r", String.Empty, RegexOptions.Multiline).TrimEnd(new char[] {});
        }

        /// <summary>
        /// Turns "$Name" tokens into composite-format placeholders, numbered by each name's
        /// position in Enum.GetNames. Braces are doubled first so the placeholders inserted later
        /// are not escaped. Example with names {A, B}: "x{y} $B" becomes "x{{y}} {1}".
        /// </summary>
        public static string ResolveFormat (Type e, string inFormat)
        {
            String[] names = Enum.GetNames(e);
            inFormat = inFormat.Replace("{", "{{");
            inFormat = inFormat.Replace("}", "}}");
            for (int i = 0; i < names.Length; i++)
            {
                inFormat = inFormat.Replace("$" + names[i], @"{" + i + @"}");
            }
            return inFormat;
        }

        /// <summary>
        /// Builds a preview carrying only theme data, with no survey, question, interview or
        /// dataset. It then serializes it to XML, gzip-compresses it to base64 text and returns
        /// that text's UTF-8 bytes.
        /// </summary>
        public static byte[] GetThemePreviewURLData(WebInstanceProp inProps, Theme inTheme, byte[] inLogoData, byte[] inCSSData, byte[] inJSData, byte[] inBackgroundImage, byte[] inInnerBackgroundImage)
        {
            WebPreviewInfo vPreview = new WebPreviewInfo(null /*survey*/, null /*question*/,inProps, inTheme, Guid.Empty /*interview id*/,Guid.Empty /*dataset id*/, String.Empty /*log file*/, inLogoData, inCSSData, inJSData, inBackgroundImage, inInnerBackgroundImage);
            return System.Text.UTF8Encoding.UTF8.GetBytes(GZipHelper.CompressToBase64(vPreview.SerialzeToXML()));
        }

        // ensure locale used for DataTable is not Turkish
        public static void FixDataTableTurkishLocal (DataTable ioDataTable)
        {
            try
            {
                // Under Turkish casing, 'i' and 'I' do not map to each other the same way as in
                // other cultures, which changes the case-insensitive comparisons the table makes
                // under its Locale. Any exception from the check or the assignment is swallowed,
                // leaving the table unchanged.
                if ((ioDataTable != null) && (ioDataTable.Locale != null) && (ioDataTable.Locale.TwoLetterISOLanguageName == "tr"))
                {
                    ioDataTable.Locale = CultureInfo.InvariantCulture;
                }
            }
            catch {}
        }

        /// <summary>
        /// The enum member's name is the resource key in the Messages resources. A new
        /// ResourceManager is created on every call, and a key that is absent yields null.
        /// </summary>
        public static string GetString(eUIPartsSubType inMessage)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            ResourceManager rm = new ResourceManager("SurveyToGo.Logic.Messages", assembly);
            return rm.GetString(inMessage.ToString());
        }

        /// <summary>
        /// Picks the largest 1024-based unit the size reaches and prints two decimals in the
        /// current culture, e.g. 1536 gives "1.50 KB". Sizes below 1024 print as whole bytes.
        /// </summary>
        public static string GetFileSizeString (long inSizeInBytes)
        {
            string vRetVal = String.Empty;

            if (inSizeInBytes >= kTerra)
            {
                vRetVal = String.Format("{0:F2} TB", inSizeInBytes / (float)kTerra);
            }
            else if (inSizeInBytes >= kGiga)
            {
                vRetVal = String.Format("{0:F2} GB", inSizeInBytes / (float)kGiga);
            }
            else if (inSizeInBytes >= kMega)
            {
                vRetVal = String.Format("{0:F2} MB", inSizeInBytes / (float)kMega);
            }
            else if (inSizeInBytes >= kKilo)
            {
                vRetVal = String.Format("{0:F2} KB", inSizeInBytes / (float)kKilo);
            }
            else
            {
                vRetVal = String.Format("{0} B", inSizeInBytes);
            }
            
            return vRetVal;

        }
        /// <summary>
        /// Unlike GetFileSizeString, the "#.##" format drops trailing zeros, so 1572864 gives
        /// "1.5MB" (or "1.5 MB" with inWithSpace). Kilobytes get no decimals at all, e.g. 2048
        /// gives "2KB".
        /// </summary>
        public static string GetFileSizeStringNoTrailing(long inSizeInBytes, bool inWithSpace)
        {
            string vRetVal = String.Empty;
            string space = inWithSpace == true ? " " : "";

            if (inSizeInBytes >= kTerra)
            {
                vRetVal = String.Format("{0:#.##}" + space + "TB", inSizeInBytes / (float)kTerra);
            }
            else if (inSizeInBytes >= kGiga)
            {
                vRetVal = String.Format("{0:#.##}" + space + "GB", inSizeInBytes / (float)kGiga);
            }
            else if (inSizeInBytes >= kMega)
            {
                vRetVal = String.Format("{0:#.##}" + space + "MB", inSizeInBytes / (float)kMega);
            }
            else if (inSizeInBytes >= kKilo)
            {
                vRetVal = String.Format("{0:#}" + space + "KB", inSizeInBytes / (float)kKilo);
            }
            else
            {
                vRetVal = String.Format("{0}" + space + "B", inSizeInBytes);
            }
            
            return vRetVal;
        }

        /// <summary>
        /// XmlConvert parses culture-invariant text with a period as the decimal point. If that
        /// fails, Decimal.Parse retries under the current culture, which accepts forms like group
        /// separators. A failure there is not caught and reaches the caller.
        /// </summary>
        public static Decimal MultiParseDec(String inString)
        {
            try
            {
                return XmlConvert.ToDecimal(inString);
            }
            catch { }

            return Decimal.Parse(inString);
        }

        /// <summary>
        /// Returns the alignment stored in bits 0-10. A zero field means nothing was stored, and
        /// MiddleCenter is returned instead.
        /// </summary>
        public static int GetImageAlign(int inValue)
        {
            int vRetVal = (int)eImageAlign.eHCenter;
            try
            {
                int vImageAlign = (inValue & kMaskImageAlign);
                if (vImageAlign != 0)
                {
                    vRetVal = vImageAlign;
                }
            }
            catch { }
            return vRetVal;
        }

        public static int SetImageAlign(int inValue, int inAlign)
        {
            // Clears bits 0-10 and ORs in inAlign without masking it, so inAlign must fit in
            // 0-2047 or it will spill into the text-align field.
            return (inValue & ~kMaskImageAlign) | inAlign;
        }

        /// <summary>
        /// Newlines are replaced before the quoting test, so a value whose only special characters
        /// were line breaks may end up unquoted. Embedded quotes are doubled, e.g. He said "hi" is
        /// written as "He said ""hi""".
        /// </summary>
        public static void WriteValueWithQuote(StringBuilder inBuilder, object inValue, bool inReplaceNewLine)
        {
            String vValue = inValue == null ? "" : inValue.ToString();

            if (inReplaceNewLine)
                vValue = vValue.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");

            if (ShouldQuoteString(vValue))
            {
                inBuilder.Append('\"');
                inBuilder.Append(vValue.Replace("\"", "\"\""));
                inBuilder.Append('\"');
            }
            else
                inBuilder.Append(vValue);
        }

        /// <summary>
        /// Quotes values with a leading or trailing space, a tab, CR, LF or a double quote. A
        /// leading '0' forces quoting only when the original object is a string, so the integer 0
        /// stays bare while the text "007" is quoted. Null and empty values are never quoted.
        /// </summary>
        public static bool ShouldQuoteString(object inValue)
        {
            String vValue = inValue == null ? "" : inValue.ToString();
            bool vShouldQuote = false;

            if (!String.IsNullOrEmpty(vValue))
            {
                if (vValue[0] == ' ' || vValue[vValue.Length - 1] == ' ' || vValue.IndexOfAny(new char[] { '\t', '\r', '\n', '\"' }, 0) > -1)
                {
                    vShouldQuote = true;
                }
                else if ((vValue[0] == '0') && (inValue is string))
                {
                    vShouldQuote = true;
                }
            }
            return vShouldQuote;
        }

        public static string SplitCamelCase(string inInput)
        {
            // Three zero-width split points: before an uppercase letter that starts a capitalized
            // word after a capital run ("XMLFile" to "XML File"), before an uppercase letter that
            // follows a non-uppercase character ("camelCase" to "camel Case"), and between a
            // letter and a non-letter ("File2" to "File 2").
            Regex vRegEx = new Regex(@"
                (?<=[A-Z])(?=[A-Z][a-z]) |
                 (?<=[^A-Z])(?=[A-Z]) |
                 (?<=[A-Za-z])(?=[^A-Za-z])", RegexOptions.IgnorePatternWhitespace);
            return vRegEx.Replace(inInput, " ");
        }

        public static int GetTextAlign(int inValue)
        {
            int vRetVal = (int)eTextAlign.eTALeft;
            try
            {
                // Bits 11-21 are shifted down to get the raw alignment value. Zero means unset and
                // falls back to MiddleLeft.
                int vTextAlign = (inValue & kMaskTextAlign);
                vTextAlign >>= 11;
                if (vTextAlign != 0)
                {
                    vRetVal = vTextAlign;
                }
            }
            catch { }
            return vRetVal;
        }
        public static int SetTextAlign(int inValue, int inTextAlign)
        {
            // inTextAlign is shifted left 11 places but not masked, so it must fit in 11 bits to
            // stay inside bits 11-21.
            return ((inValue & ~kMaskTextAlign) | (inTextAlign << 11));
        }

        public static bool GetAnswerImageInheritProps(int inValue)
        {
            bool vInherit = true;
            try
            {
                // The sense of the bit is inverted: inherit is true when bit 26 is clear, so a
                // value of 0 means inherit.
                vInherit = ((inValue & kMaskInheritBehavior) == 0);
            }
            catch { }
            return vInherit;
        }
        public static int SetAnswerImageInheritProps(int inValue, bool inInherit)
        {
            int vRetVal = inValue;
            if (inInherit)
            {
                vRetVal &= ~kMaskInheritBehavior;
            }
            else
            {
                vRetVal |= kMaskInheritBehavior;
            }
            return vRetVal;
        }

        public static int GetTextImageRelation(int inValue)
        {
            int vRetVal = (int)eTextImageRelation.eTIRImageAboveText;
            try
            {
                // The image-only bit takes precedence over bits 22-25. If it is clear, the 4-bit
                // field is returned as stored, so an empty field yields 0 rather than the
                // ImageAboveText starting value.
                if ((inValue & kMaskTextImageRelationImageOnly) != 0)
                {
                    vRetVal = (int)eTextImageRelation.eTIRImageOnly;
                }
                else
                {
                    vRetVal = (inValue & kMaskTextImageRelation) >> 22;
                }
            }
            catch { }
            return vRetVal;
        }
        public static int SetTextImageRelation(int inValue, int inRelation)
        {
            // Both the image-only bit and the 4-bit field are cleared first, so switching between
            // image-only and another relation leaves no stale bits. For example, relation 1 on 0
            // gives 1 << 22 = 0x400000, and relation 16 sets only bit 27.
            inValue &= ~kMaskTextImageRelationImageOnly;
            inValue &= ~kMaskTextImageRelation;
            if (inRelation == (int)eTextImageRelation.eTIRImageOnly)
            {
                inValue |= kMaskTextImageRelationImageOnly;
            }
            else
            {
                inValue |= inRelation << 22;
            }
            return inValue;
        }
        #endregion // Public static

        /// <summary>
        /// Private so the class cannot be instantiated; every member is static.
        /// </summary>
        private Utils() {}

        #region Array Print Utils
        /// <summary>
        /// Rows are joined with ";" and the elements within a row with ",". A null row prints as
        /// NULL, but inArray itself must not be null.
        /// </summary>
        public static string ToStringPrintArray<T>(T[][] inArray)
        {
            StringBuilder vBuilder = new StringBuilder();
            bool vFirst = true;
            foreach (T[] vSubArray in inArray)
            {
                if (vFirst)
                    vFirst = false;
                else
                    vBuilder.Append(";");

                vBuilder.Append(ToStringPrintArray<T>(vSubArray));
            }

            return vBuilder.ToString();
        }

        public static string ToStringPrintArray<T>(T[] inArray)
        {
            return ToStringPrintArray<T>(inArray, ",");
        }

        /// <summary>
        /// A null array prints as "NULL". Null elements become null strings, which String.Join
        /// writes as empty, so [1, null, 3] with "," gives "1,,3".
        /// </summary>
        public static string ToStringPrintArray<T>(T[] inArray, String inSeperator)
        {
            String vString = "NULL";

            if (inArray != null)
            {
                String[] vStr = new String[inArray.Length];
                for (int i = 0; i < vStr.Length; i++)
                {
                    vStr[i] = inArray[i] != null ?  inArray[i].ToString(): null;
                }
                vString = String.Join(inSeperator, vStr);
            }

            return vString;
        }

        /// <summary>
        /// Cleans each row separately and keeps the rows in place; a null row stays null, and a
        /// null outer array returns null.
        /// </summary>
        public static int[][] RemoveEmptyAndOrDuplicateChoicesIDs(int[][] inChoices)
        {
            int[][] vChoices = null;
            if (inChoices != null)
            {
                vChoices = new int[inChoices.Length][];
                for (int i = 0; i < inChoices.Length; i++)
                {
                    vChoices[i] = Utils.RemoveEmptyAndOrDuplicateChoicesIDs(inChoices[i]);
                }
            }

            return vChoices;
        }

        /// <summary>
        /// -1 marks an empty choice and is dropped. Only the first occurrence of each ID is kept,
        /// in its original order, so [3, -1, 5, 3] gives [3, 5]. The List.Contains check makes this
        /// quadratic in the row length.
        /// </summary>
        public static int[] RemoveEmptyAndOrDuplicateChoicesIDs(int[] inChoices)
        {
            int[] vChoices = null;
            if (inChoices != null)
            {
                List<int> vChoicesList = new List<int>();
                foreach (int iChoice in inChoices)
                {
                    if ((iChoice !=  -1) && (!vChoicesList.Contains(iChoice)))
                    {
                        vChoicesList.Add(iChoice);
                    }
                }
                vChoices = vChoicesList.ToArray();
            }

            return vChoices;
        }

        public static string IntArrayToString(int[][] inArray)
        {
            return IntArrayToString(inArray, false /*inToUserIndex*/);
        }

        public static string IntArrayToString(int[][] inArray, bool inToUserIndex)
        {
            String vString = "NULL";

            if (inArray != null)
            {
                StringBuilder vBuilder = new StringBuilder();
                bool vFirst = true;
                foreach (int[] vSubArray in inArray)
                {
                    if (vFirst)
                        vFirst = false;
                    else
                        vBuilder.Append(";");

                    vBuilder.Append(Utils.IntArrayToString(vSubArray, inToUserIndex));
                }

                vString = vBuilder.ToString();
            }

            return vString;
        }

        public static string IntArrayToString(int[] inArray)
        {
            return IntArrayToString(inArray, false /*inToUserIndex*/);
        }

        /// <summary>
        /// inToUserIndex adds 1 to every value to turn zero-based indexes into one-based ones. With
        /// the jagged overload, [[0, 2], [1]] gives "1,3;2"; an empty array gives an empty string.
        /// </summary>
        public static string IntArrayToString(int[] inArray, bool inToUserIndex)
        {
            String vString = "NULL";
            int vAdd = inToUserIndex ? 1 : 0;

            if (inArray != null)
            {
                String[] vStr = new String[inArray.Length];
                for (int i = 0; i < vStr.Length; i++)
                {
                    vStr[i] = (inArray[i] + vAdd).ToString();
                }
                vString = String.Join(",", vStr);
            }

            return vString;
        }

        /// <summary>
        /// Null input gives null and "" gives an empty array. Any piece that int.Parse rejects is
        /// silently left as 0, so "1,x,3" gives [1, 0, 3].
        /// </summary>
        public static int[] StringToIntArray(string inString)
        {
            int[] vArray = null;
            if (inString != null)
            {
                if (inString != String.Empty)
                {
                    String[] vStrArray = inString.Split(new Char[] { ',' });
                    vArray = new int[vStrArray.Length];
                    for (int i=0 ; i < vStrArray.Length; i++)
                    {
                        try
                        {
                            vArray[i] = int.Parse(vStrArray[i]);
                        }
                        catch { }
                    }
                }
                else
                {
                    vArray = new int[0];
                }
            }

            return vArray;
        }
        #endregion // Array Print Utils

        #region XML|SPSS|String Sanitize Methods
        public static string SanitizeSPSSVarName(String inText, bool inRemoveIllegalChars)
        {
            StringBuilder vSb = new StringBuilder(inText.Length);

            foreach (char vChar in inText)
            {
                // Characters in the first group, and any character not listed at all, are appended
                // unchanged. The second group is dropped only when inRemoveIllegalChars is true.
                // Parentheses and square brackets always become '_' and curly braces are always
                // dropped. With removal on, "Q1 (a){b}" gives "Q1_a_b"; with removal off it gives
                // "Q1 _a_b".
                switch (vChar)
                {
                    case '#':
                    case '$':
                    case '\'':
                    case '.':
                    case '0':
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                    case '8':
                    case '9':
                    case ';':
                    case '_':
                    case '|':
                        break;
                    case ' ':
                    case '!':
                    case '\"':
                    case '%':
                    case '&':
                    case '*':
                    case '+':
                    case ',':
                    case '-':
                    case '/':
                    case ':':
                    case '<':
                    case '=':
                    case '>':
                    case '?':
                    case '\\':
                    case '^':
                    case '`':
                    case '~':
                        if (inRemoveIllegalChars)
                            continue;
                        break;
                    case '(':
                    case ')':
                    case '[':
                    case ']':
                        vSb.Append('_');
                        continue;
                    case '{':
                    case '}':
                        continue;
                }

                vSb.Append(vChar);
            }
            return vSb.ToString();
        }


        /// <summary>
        /// Works on UTF-16 code units, so each surrogate half fails IsLegalXmlChar and is dropped,
        /// which removes any character above U+FFFF. The 0x10000-0x10FFFF range is never reached
        /// for a single char.
        /// </summary>
        public static string SanitizeXmlString(String inText)
        {
            if (inText == null)
                throw new ArgumentNullException("xml");

            StringBuilder vSb = new StringBuilder(inText.Length);

            foreach (char vChar in inText)
            {
                if (Utils.IsLegalXmlChar(vChar))
                    vSb.Append(vChar);
            }

            return vSb.ToString();
        }

        public static bool IsLegalXmlString(string inText)
        {
            int tmpP;
            char tmpC;
            return IsLegalXmlString(inText, out tmpP, out tmpC);
        }
        /// <summary>
        /// Stops at the first illegal character and reports its index and value. When the text is
        /// null, empty or fully legal, it returns true with outIdx -1 and outChar set to a space.
        /// </summary>
        public static bool IsLegalXmlString(string inText, out int outIdx, out char outChar)
        {
            bool vRetVal = true;
            outChar = ' ';
            outIdx = -1;
            if (!String.IsNullOrEmpty(inText))
            {
                for (int i = 0; i < inText.Length; i++)
                {
                    if (!IsLegalXmlChar(inText[i]))
                    {
                        vRetVal = false;
                        outChar = inText[i];
                        outIdx = i;
                        break;
                    }
                }
            }
            return vRetVal;
        }

        public static bool IsNullOrWhiteSpace (string inValue)
        {
            // Trim removes all leading and trailing whitespace, so a string made only of spaces or
            // tabs counts as blank.
            return (String.IsNullOrEmpty(inValue) || String.IsNullOrEmpty(inValue.Trim()));
        }

        public static bool IsLegalXmlChar(int character)
        {
            // These are the XML 1.0 Char ranges; other control characters, surrogates and
            // 0xFFFE-0xFFFF are rejected.
            return (character == 0x9 || /*tab == 0x9 */
                                character == 0xA || /*new line == 0xA */
                                character == 0xD || /*cr == 0xD */
                                (character >= 0x20 && character <= 0xD7FF) || /*if it's normal == 0x20 - 0xD7FF */
                                (character >= 0xE000 && character <= 0xFFFD) || /*if it's in compatibility area == 0xE000 - # 0xFFFD */
                                (character >= 0x10000 && character <= 0x10FFFF));
        }
        #endregion // XML|SPSS|String Sanitize Methods

        #region Valid Data & Time Methods
        /// <summary>
        /// Only a boxed DateTime that is neither DateTime.MinValue nor DateTime.MaxValue counts as
        /// valid; other types and null give false.
        /// </summary>
        public static bool IsValidDateTime(Object inObject)
        {
            bool vIsValid = false;
            if ((inObject != null) && (inObject is DateTime))
            {
                DateTime vTime = (DateTime)inObject;
                vIsValid = ((vTime != DateTime.MinValue) && (vTime != DateTime.MaxValue));
            }
            return vIsValid;
        }
        #endregion // Valid Data & Time Methods

        #region Split|Flags|ToShort Methods
        /// <summary>
        /// Unlike String.Split, a trailing empty piece is not returned, while leading and middle
        /// empty pieces are: "a,,b," gives ["a", "", "b"] and ",a" gives ["", "a"]. An empty
        /// inString yields an empty array.
        /// </summary>
        public static string[] SplitString(string inString, string inSepartor)
        {
            ArrayList vArray = new ArrayList();
            int vLast = 0;
            int vIdx = 0;
            vIdx = inString.IndexOf(inSepartor, vLast);
            while (vIdx != -1)
            {
                String vStr = inString.Substring(vLast, vIdx - vLast);
                vArray.Add(vStr);
                vLast = vIdx + inSepartor.Length;
                vIdx = inString.IndexOf(inSepartor, vLast);
            }
            if (vLast < inString.Length)
            {
                vArray.Add(inString.Substring(vLast));
            }
            return (string[])vArray.ToArray(typeof(string));
        }

        public static void UpdateFlags(ref uint ioFlags, uint inFlag, bool inAdd)
        {
            // Clearing before the optional OR lets inFlag be a mask of several bits that ends up
            // wholly set or wholly cleared. For example, 0b0101 with flag 0b0110 becomes 0b0111
            // when adding and 0b0001 when removing.
            ioFlags = ioFlags & ~inFlag;
            if (inAdd)
            {
                ioFlags = ioFlags | inFlag;
            }
        }

        public static void UpdateFlags(ref long ioFlags, long inFlag, bool inAdd)
        {
            ioFlags = ioFlags & ~inFlag;
            if (inAdd)
            {
                ioFlags = ioFlags | inFlag;
            }
        }

        public static long UpdateFlags(long inFlags, long inFlag, bool inAdd)
        {
            inFlags = inFlags & ~inFlag;
            if (inAdd)
            {
                inFlags = inFlags | inFlag;
            }
            return inFlags;
        }

        /// <summary>
        /// Both values are widened to long through Convert, which lets enums and other integral
        /// types be passed. The result is true if any bit of the mask is set, not all of them, e.g.
        /// 0b0100 against 0b0110 is true.
        /// </summary>
        public static bool IsFlagSet<T> (T inValue, T inMask) where T : struct
        {
            long vValue = Convert.ToInt64(inValue);
            long vMask = Convert.ToInt64(inMask);
            return ((vValue & vMask) != 0);
        }

        public static bool IsFlagSet (int inFlags, int inFlag)
        {
            return ((inFlags & inFlag) != 0);
        }

        public static void UpdateFlags (ref int ioFlags, int inFlag, bool inAdd)
        {
            ioFlags = ioFlags & ~inFlag;
            if (inAdd)
            {
                ioFlags = ioFlags | inFlag;
            }
        }

        public static int UpdateFlags(int inFlags, int inFlag, bool inAdd)
        {
            inFlags = inFlags & ~inFlag;
            if (inAdd)
            {
                inFlags = inFlags | inFlag;
            }
            return inFlags;
        }

        public static bool IsFlagSet(uint inFlags, uint inFlag)
        {
            return ((inFlags & inFlag) != 0);
        }

        public static bool IsFlagSet(long inFlags, long inFlag)
        {
            return ((inFlags & inFlag) != 0);
        }

        public static bool IsFlagSet(ulong inFlags, ulong inFlag)
        {
            return ((inFlags & inFlag) != 0);
        }

        /// <summary>
        /// The result is exactly inMaxLen characters long, with the last three being "...", e.g.
        /// "abcdefghij" at 8 gives "abcde...".
        /// </summary>
        public static string GetShortString(string inString, int inMaxLen)
        {
            if (inString.Length > inMaxLen)
            {
                return inString.Substring(0, inMaxLen - 3) + "...";
            }
            return inString;
        }
        #endregion // Split|Flags|ToShort Methods

        #region Version Property Methods
        public static string Version
        {
            get
            {
                // Reads the version of the assembly that contains this code, formatted as
                // major.minor.build.revision.
                Version vVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

                return vVersion.ToString(); 
            }
        }

        public static string VersionNoRevision
        {
            get
            {
                string version = Version;
                // Cuts at the last '.', so "a.b.c.d" becomes "a.b.c".
                version = version.Substring(0, version.LastIndexOf("."));
                return version;
            }
        }
        #endregion // Version Property Methods

        /// <summary>
        /// Linear scan that returns the first answer with a matching QuestionID; a null collection
        /// or no match gives null.
        /// </summary>
        public static SubjectAnswer FindByQuesID (SubjectAnswers inSubjectAnswers, int inQuesId)
        {
            SubjectAnswer vRetVal = null;
            if (inSubjectAnswers != null)
            {
                foreach (SubjectAnswer vSubAns in inSubjectAnswers)
                {
                    if (vSubAns.QuestionID == inQuesId)
                    {
                        vRetVal = vSubAns;
                        break;
                    }
                }
            }
            return vRetVal;
        }

        /// <summary>
        /// Built once per process. The check below is true when any character of inString is in
        /// this set.
        /// </summary>
        private static char[] sHebrewLetters = @"אבגדהוזחטיכלמנסעפצקרשת".ToCharArray();
        public static bool StringContainsHebrew(string inString)
        {
            return (inString.IndexOfAny(sHebrewLetters) != -1);
        }

        /// <summary>
        /// Taken from - http://stackoverflow.com/questions/273313/randomize-a-listt-in-c-sharp
        /// </summary>
        public static void Randomize<T>(T[] inArray)
        {
            Randomize<T>(inArray, null);
        }
        
        /// <summary>
        /// Fisher-Yates shuffle in place. At step i, r is drawn from [i, n-1] and those two slots
        /// are swapped; for n = 3, step 0 picks from {0, 1, 2} and step 1 from {1, 2}. Passing a
        /// seeded Random makes the order repeatable, while null uses a fresh Random each call.
        /// Arrays of fewer than two elements are left unchanged.
        /// </summary>
        public static void Randomize<T>(T[] inArray, Random inRand)
        {
            Random vRand = inRand != null ? inRand : new Random();
            int n = inArray.Length;
            for (int i = 0; i < n - 1; ++i)
            {
                int r = i + vRand.Next(n - i);
                T t = inArray[r];
                inArray[r] = inArray[i];
                inArray[i] = t;
            }
        }

        public static string ReplaceString(string inString, string inOldValue, string inNewValue, StringComparison inComparison)
        {
            return ReplaceString(inString, inOldValue, inNewValue, inComparison, 0, int.MaxValue);
        }

        public static string ReplaceString(string inString, string inOldValue, string inNewValue, StringComparison inComparison, int inStart, int inCountTarget)
        {
            // Taken from String.Replace implementation
            if (string.IsNullOrEmpty(inOldValue))
            {
                // Do not assert in this case. We will just return the original
                // string, which is what Whidbey does, but we have added a warning to
                // the documentation since this could be undesired in most cases.
                return inString;
            }
            StringBuilder vBuilder = new StringBuilder();
            int vLast = 0;
            // Text before inStart is still copied, because vLast starts at 0 while the search
            // starts at inStart. inCountTarget limits how many matches are replaced. Example:
            // "aXbXcX" with "x" to "-", OrdinalIgnoreCase, start 2, count 1 finds index 3 and
            // gives "aXb-cX".
            int vIdx = inString.IndexOf(inOldValue, inStart, inComparison);
            int vReplaceCount = 0;
            while ((vIdx != -1) && (vReplaceCount < inCountTarget))
            {
                vReplaceCount++;
                vBuilder.Append(inString.Substring(vLast, vIdx - vLast));
                vBuilder.Append(inNewValue);
                // Searching resumes after the replaced occurrence, so matches never overlap and
                // inserted text is never searched again.
                vIdx += inOldValue.Length;
                vLast = vIdx;
                vIdx = inString.IndexOf(inOldValue, vIdx, inComparison);
            }
            vBuilder.Append(inString.Substring(vLast));

            return vBuilder.ToString();
        }

        public static bool ListsEqual<T>(List<T> list1, List<T> list2)
        {
            // The same reference, including two nulls, is equal. Otherwise both lists must have
            // the same count and pairwise Equals elements in the same order.
            if (object.ReferenceEquals(list1, list2)) return true;
            if (list1 != null && list2 != null && list1.Count == list2.Count)
            {
                for (int index = 0; index < list1.Count; ++index)
                {
                    if (!(list1[index].Equals(list2[index])))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each element is cast directly to T, so an element of another type throws
        /// InvalidCastException.
        /// </summary>
        public static List<T> ToList<T>(ArrayList inArrayList)
        {
            List<T> vList = new List<T>();

            foreach (object iEntry in inArrayList)
            {
                vList.Add((T)iEntry);
            }

            return vList;
        }

        /// <summary>
        /// Writes inName_Count followed by inName_0, inName_1 and so on. Null and empty lists write
        /// nothing, so BackwardsCompatibleListDeserialize reads them back as null rather than as an
        /// empty list.
        /// </summary>
        public static void BackwardsCompatibleListSerialize<T>(SerializationInfo info, String inName, List<T> inList)
        {
            if (inList != null && inList.Count > 0)
            {
                info.AddValue(inName + "_Count", inList.Count);
                for (int i = 0; i < inList.Count; ++i)
                {
                    info.AddValue(inName + "_" + i.ToString(), inList[i]);
                }
            }
        }

        /// <summary>
        /// DebuggerHidden keeps the debugger from stopping in this method, where a missing key
        /// throws routinely.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public static List<T> BackwardsCompatibleListDeserialize<T>(SerializationInfo info, String inName)
        {
            List<T> vList = null;
            try
            {
                // A missing count entry throws and is caught, giving null. If a later element
                // fails, the list built so far is returned with fewer than vCount items.
                int vCount = info.GetInt32(inName + "_Count");
                vList = new List<T>(vCount);
                for (int i = 0; i < vCount; ++i) 
                {
                    vList.Add((T)info.GetValue(inName + "_" + i.ToString(), typeof(T)));
                }
            }
            catch { }

            return vList;
        }

        public static void FillAnswerTopicCodesInMap(DataTable ioMap, Survey inSurvey)
        {
            // The enum names serve as column names both in the Select filter and in the row
            // indexers. Select returns an array, so rows can be edited while looping.
            foreach (DataRow vRow in ioMap.Select(String.Format("{0} is not null or {1} is not null", FixedFileMapMetaData.eMapColumns.AnswerID, FixedFileMapMetaData.eMapColumns.TopicID)))
            {
                Question vQues = inSurvey.Questions.GetQuestionByID((int)vRow[FixedFileMapMetaData.eMapColumns.QuestionID.ToString()]);
                String vAnsIDStr = vRow[FixedFileMapMetaData.eMapColumns.AnswerID.ToString()].ToString();
                String vTopicIDStr = vRow[FixedFileMapMetaData.eMapColumns.TopicID.ToString()].ToString();

                if (!String.IsNullOrEmpty(vAnsIDStr))
                {
                    int vAnsID;
                    // An unparsable ID or -1 writes a code of -1. A valid ID with no matching
                    // answer or topic leaves the code column unchanged.
                    if (Int32.TryParse(vAnsIDStr, out vAnsID) && (vAnsID != -1))
                    {
                        Answer vAnswer = vQues.Answers.FindByID(vAnsID);
                        if (vAnswer != null)
                        {
                            vRow[FixedFileMapMetaData.eMapColumns.AnswerCode.ToString()] = vAnswer.Coding;
                        }
                    }
                    else
                    {
                        vRow[FixedFileMapMetaData.eMapColumns.AnswerCode.ToString()] = -1;
                    }
                }
                
                if (!String.IsNullOrEmpty(vTopicIDStr))
                {
                    int vTopicID;
                    if (Int32.TryParse(vTopicIDStr, out vTopicID) && (vTopicID != -1))
                    {
                        Topic vTopic = vQues.Topics.GetTopicByID(vTopicID);
                        if (vTopic != null)
                        {
                            vRow[FixedFileMapMetaData.eMapColumns.TopicCode.ToString()] = vTopic.Coding;
                        }
                    }
                    else
                    {
                        vRow[FixedFileMapMetaData.eMapColumns.TopicCode.ToString()] = -1;
                    }
                }
            }

            // Commits the edits so every row ends up Unchanged and the filled codes do not show as
            // pending modifications.
            ioMap.AcceptChanges();
        }


        /// <summary>
        /// Counts digits in the invariant string form. Leading zeros and the minus sign are
        /// skipped, and every digit after the point counts toward both precision and scale,
        /// trailing zeros included because decimal keeps its scale. Example: 0.0500 gives precision
        /// 4 and scale 4, and -12.5 gives precision 3 and scale 1. A limit of -1 disables that
        /// check.
        /// </summary>
        public static bool ValidateDecimal(decimal dec, int inPrecision, int inScale, out bool outIsPrecisionValid, out bool outIsScaleValid)
        {
            outIsPrecisionValid = true;
            outIsScaleValid = true;

            string vDecimalStr = dec.ToString(CultureInfo.InvariantCulture);

            int vPrecision = 0;
            int vScale = 0;
            int vTrailZeroNum = 0;

            bool vIsAfterPoint = false;
            bool vIsNumberStarted = false;
            foreach (char vChar in vDecimalStr)
            {
                if (vIsAfterPoint)
                {
                    // count scale and not exclude zero at the end
                    if (vChar == '0')
                    {
                        vTrailZeroNum++;
                    }
                    else
                    {
                        vTrailZeroNum = 0;
                        vIsNumberStarted = true;
                    }
                    vPrecision++;
                    vScale++;
                }
                else if (vChar == '.')
                {
                    vIsAfterPoint = true;
                }
                else if ((vChar != '-') && ((vChar != '0') || (vIsNumberStarted == true)))
                {
                    vIsNumberStarted = true;
                    vPrecision++;
                }
            }

            // A value with no nonzero digit, such as 0, still needs one digit of precision.
            if (!vIsNumberStarted)
            {
                ++vPrecision;
            }

            outIsPrecisionValid = ((inPrecision == -1) || (inPrecision >= vPrecision));
            outIsScaleValid = ((inScale == -1) || (inScale >= vScale));

            return (outIsPrecisionValid && outIsScaleValid);
        }

        #region Colors Methods
        public static string ColorToHex(Color inColor)
        {
            // Alpha comes first, giving #AARRGGBB; ARGB (255, 16, 32, 48) gives "#FF102030".
            return "#" + inColor.A.ToString("X2") + inColor.R.ToString("X2") + inColor.G.ToString("X2") + inColor.B.ToString("X2");
        }

        public static string ColorToCSSHex(Color inColor)
        {
            // Alpha is scaled to 0-1 and printed under invariant culture, so the decimal separator
            // stays '.' whatever the current culture; A = 255 prints as 1.
            return String.Format(CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3})", inColor.R, inColor.G, inColor.B, ((double)inColor.A / 255));
        }

        public static Color HexToColor(String inValue)
        {
            return ColorTranslatorCompat.FromHtml(inValue);
        }
        #endregion // Colors Methods

        #region Copy Stream
        /// <summary>
        /// Copies from the reader's current position in 1024-byte chunks until Read returns 0, then
        /// flushes the writer. Neither stream is closed or repositioned.
        /// </summary>
        public static void CopyStream(Stream inReader, Stream inWriter)
        {
            int vLen;
            Byte[] vBuffer = new Byte[1024];
            while ((vLen = inReader.Read(vBuffer, 0, 1024)) > 0)
            {
                inWriter.Write(vBuffer, 0, vLen);
            }
            inWriter.Flush();
        }
        #endregion // Copy Stream

        #region Round
        public static Double Round(Double inValue, int inAccuracy)
        {
            Double vResult = inValue;

            try
            {
                // The "N" format rounds to inAccuracy decimals but adds group separators, e.g.
                // 1234.567 with 2 gives "1,234.57". Double.Parse accepts those separators by
                // default. If formatting or parsing throws, Math.Round is used instead.
                vResult = Double.Parse((inValue.ToString("N" + inAccuracy.ToString(), CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
            }
            catch
            {
                vResult = Math.Round(inValue, inAccuracy);
            }

            return vResult;
        }
        #endregion // Round

        #region Get/Change Extension
        /// <summary>
        /// Looks back at most five characters, so only an extension of up to four letters after the
        /// dot is found: "report.docx" gives ".docx" while "a.jsonld" gives "". It returns "" for a
        /// trailing dot, or when a directory or volume separator comes before any dot.
        /// </summary>
        public static string GetExtensionSafe(string inFileName)
        {
            if (inFileName == null)
            {
                return null;
            }
            int vLastIdx = inFileName.Length;
            int vIdx = vLastIdx;
            while (--vIdx >= 0 && (vLastIdx - vIdx <= 5))
            {
                char ch = inFileName[vIdx];
                if (ch == '.')
                {
                    if (vIdx != (vLastIdx - 1))
                    {
                        return inFileName.Substring(vIdx, vLastIdx - vIdx);
                    }
                    return string.Empty;
                }
                if ((ch == Path.DirectorySeparatorChar) || (ch == Path.AltDirectorySeparatorChar) || (ch == Path.VolumeSeparatorChar))
                {
                    break;
                }
            }
            return string.Empty;
        }

        public static string ChangeExtensionSafe(string inFileName, string inNewExtension)
        {
            if (inFileName != null)
            {
                string vNewName = inFileName;
                int vIdx = inFileName.Length;
                // Uses the same five-character window as GetExtensionSafe. Only a dot found there
                // is stripped, so longer extensions stay in place.
                while (--vIdx >= 0 && ((inFileName.Length - vIdx) <= 5))
                {
                    char ch = inFileName[vIdx];
                    if (ch == '.')
                    {
                        vNewName = inFileName.Substring(0, vIdx);
                        break;
                    }

                    if ((ch == Path.DirectorySeparatorChar) || (ch == Path.AltDirectorySeparatorChar) || (ch == Path.VolumeSeparatorChar))
                        break;
                }
                // A null inNewExtension just strips the extension and an empty file name is
                // returned as is. Otherwise a dot is added when the new extension lacks one, so
                // "photo.jpeg" with "png" gives "photo.png" and an empty extension gives "photo.".
                if ((inNewExtension != null) && (inFileName.Length != 0))
                {
                    if ((inNewExtension.Length == 0) || (inNewExtension[0] != '.'))
                    {
                        vNewName += ".";
                    }

                    vNewName += inNewExtension;
                }
                return vNewName;
            }

            return null;
        }
        #endregion // Get/Change Extension

        #region Create Metadata
        /// <summary>
        /// The fallback name is one-based: index 3 gives "Field_4". Spaces become underscores and
        /// any other character that is not a letter, digit or '_' is removed. The scan runs
        /// backwards so removals do not shift characters still to be checked. " Age (yrs) " gives
        /// "Age_yrs", while "!!!" or a null name, which throws and is caught, gives the fallback.
        /// </summary>
        public static string CreateFieldName(int inFieldIdx, string inWantedName)
        {
            string vRetVal = string.Format("Field_{0}", inFieldIdx + 1);
            try
            {
                StringBuilder vFieldNameBuilder = new StringBuilder(inWantedName.Trim());
                vFieldNameBuilder.Replace(' ', '_');
                for (int i = vFieldNameBuilder.Length - 1; i >= 0; i--)
                {
                    if (!char.IsLetterOrDigit(vFieldNameBuilder[i]) && (vFieldNameBuilder[i] != '_'))
                    {
                        vFieldNameBuilder.Remove(i, 1);
                    }
                }
                if (vFieldNameBuilder.Length > 0)
                    vRetVal = vFieldNameBuilder.ToString();
            }
            catch { }
            return vRetVal;
        }
        #endregion // Create Metadata
    }

    #region EmptyArray Class
    /// <summary>
    /// A zero-length array has no elements to change, so one instance per T serves every caller
    /// instead of allocating a new empty array each time.
    /// </summary>
    public class EmptyArray<T>
    {
        private static readonly T[] sInstance = new T[0];

        public static T[] Instance
        {
            get
            {
                return sInstance;
            }
        }

        /// <summary>
        /// Returns inArray itself when it is not null, otherwise the shared empty array, so callers
        /// can iterate without a null check.
        /// </summary>
        public static T[] Init(T[] inArray)
        {
            if (inArray != null)
                return inArray;

            return sInstance;
        }
    }
    #endregion // Empty Array
}
