/*
 * Wraps text as a DVar of type eVT.Str and converts it to booleans, integers, decimals and dates
 * by parsing. Null input is stored as an empty string, so later members can trim and compare it.
 * Numeric conversions pass through DoToDec, which trims the text, parses it with
 * DVarDec.MultiParse, and yields null on empty or unparsable text. AsType turns any such null into
 * DVarEmpty, while SupportType reports false. Adding two strings concatenates them; other actions
 * return a copy.
 */
using System;
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DVarStr : DVar
    {
        private String mValue;
        public DVarStr(String inValue)
            : base(eVT.Str)
        {
            mValue = (inValue == null) ? String.Empty : inValue;  //Empty String instead of Null
        }

        #region Overridden Methods
        /// <summary>
        /// String.ToString with a provider returns the same text. inFormat is not used.
        /// </summary>
        public override String ToString(string inFormat, IFormatProvider formatProvider)
        {
            return mValue.ToString(formatProvider);
        }

        protected internal override DVar AsType(eVT inNewType)
        {
            DVar retval = null;

            switch (inNewType)
            {
                case eVT.Str:
                    retval = new DVarStr(this.ToString());
                    break;
                case eVT.Bool:
                    {
                        // Trimming and lower-casing let " TRUE " and "true" match the same literal
                        // forms below.
                        String value = (mValue == null) ? String.Empty : mValue.Trim().ToLower();
                        if (value == "false" || value == "0")
                        {
                            retval = new DVarBool(false);
                        }
                        else if (value == "true" || value == "1")
                        {
                            retval = new DVarBool(true);
                        }
                        else
                        {
                            // Other text is read as a number, so "2.5" becomes true and "0.0"
                            // becomes false. Unparsable text leaves retval null.
                            DVar dec = DoToDec(value);
                            if (dec != null)
                                retval = dec.AsType(eVT.Bool);

                        }
                    }
                    break;
                case eVT.Int:
                    {
                        // The text is parsed as a decimal first, so "3.7" is truncated to 3 by
                        // DVarDec's conversion.
                        DVar dec = DoToDec();
                        if (dec != null)
                            retval = dec.AsType(eVT.Int);
                    }
                    break;
                case eVT.Deci:
                    retval = DoToDec();
                    break;
                case eVT.DaTi:
                    {
                        // DateTime.Parse uses the current culture. Any parse failure is caught and
                        // leaves retval null.
                        try { retval = new DVarDateTime(DateTime.Parse(mValue.Trim())); }
                        catch { retval = null; }
                    }
                    break;
                default:
                    retval = new DVarEmpty();
                    break;
            }
            // Every failed conversion above ends here as a DVarEmpty, so callers receive an empty
            // value instead of null; for example, "abc" asked for as Int ends up here.
            return (retval == null) ? new DVarEmpty() : retval;
        }

        protected internal override bool SupportType(eVT inNewType, bool inExact)
        {
            bool retval = false;

            switch (inNewType)
            {
                case eVT.Str:
                    retval = true;
                    break;
                case eVT.Bool:
                    {
                        String value = (mValue == null) ? String.Empty : mValue.Trim().ToLower();
                        if (value == "false" || value == "0")
                        {
                            retval = true;
                        }
                        else if (value == "true" || value == "1")
                        {
                            retval = true;
                        }
                        else
                        {
                            // The numeric reading is checked with DVarDec's Int rule, so in exact
                            // mode "2.5" is not accepted.
                            DVarDec dec = DoToDec(value);
                            if (dec != null)
                                retval = dec.SupportType(eVT.Int, inExact);

                        }
                    }
                    break;
                case eVT.Int:
                    {
                        DVarDec dec = DoToDec();
                        if (dec != null)
                            retval = dec.SupportType(eVT.Int, inExact);
                    }
                    break;
                case eVT.Deci:
                    // Supported exactly when the trimmed text parses as a decimal.
                    retval = ((DVarDec)DoToDec() != null) ? true : false;
                    break;
                case eVT.DaTi:
                    try
                    {
                        DateTime.Parse(mValue.Trim());
                        retval = true;
                    }
                    catch { }
                    break;
            }
            return retval;
        }

        private DVarDec DoToDec()
        {
            return this.DoToDec(mValue == null ? String.Empty : mValue.Trim());
        }

        /// <summary>
        /// Returns null both for empty text and when MultiParse throws, swallowing the exception.
        /// </summary>
        private DVarDec DoToDec(String inString)
        {
            DVarDec retval = null;
            try
            {
                if (!String.IsNullOrEmpty(inString))
                {
                    retval = new DVarDec(DVarDec.MultiParse(inString));
                }
            }
            catch { }
            return retval;
        }

        protected override DVar DoAction(DVar inDVar, eAction inAction)
        {
            DVar retval = null;

            switch (inAction)
            {
                case eAction.Add:
                    // The operand must be a DVarStr. For example, "ab" and "cd" give "abcd".
                    retval = new DVarStr(mValue + ((DVarStr)inDVar).mValue);
                    break;
                default:
                    retval = new DVarStr(mValue);
                    break;
            }
            return retval;
        }

        internal override Object Value
        {
            get { return mValue; }
        }

        public override String ToString()
        {
            return mValue.ToString();
        }
        #endregion
    }
}
