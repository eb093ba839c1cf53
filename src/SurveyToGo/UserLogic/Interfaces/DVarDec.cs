/*
 * Wraps a Decimal as a DVar of type eVT.Deci that handles conversion to Str, Int and Bool, full
 * arithmetic, and parsing of numeric text. SupportType decides whether the value fits an Int. In
 * exact mode the value must also have no fractional part; otherwise AsType truncates it.
 * MultiParse is used by DVarStr and tries the culture-independent XML number format before falling
 * back to the current culture.
 */
using System;
using SurveyToGo.UserLogic.Impl;
using System.Xml;
using System.Globalization;

namespace SurveyToGo.UserLogic.Interfaces
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DVarDec : DVar
    {
        private Decimal mValue;
        public DVarDec(Decimal inValue)
            : base(eVT.Deci)
        {
            mValue = inValue;
        }

        #region Overridden Methods
        public override String ToString(string inFormat, IFormatProvider formatProvider)
        {
            return InternalToString((IFormattable)mValue, inFormat, formatProvider);
        }

        protected internal override DVar AsType(eVT inNewType)
        {
            DVar retval = null;

            switch (inNewType)
            {
                case eVT.Str:
                    retval = Create(this.ToString());
                    break;
                case eVT.Int:
                    // decimal.ToInt32 truncates toward zero, so 3.9 becomes 3 and -3.9 becomes -3.
                    // Values outside the Int32 range throw OverflowException, which the
                    // SupportType check for Int guards against.
                    retval = Create(decimal.ToInt32(mValue));
                    break;
                case eVT.Bool:
                    // Any nonzero value, including 0.5 or -1, becomes true.
                    retval = Create(mValue != 0);
                    break;
                case eVT.Deci:
                    retval = Create(mValue);
                    break;
                default:
                    retval = new DVarEmpty();
                    break;
            }

            return retval;
        }

        /// <summary>
        /// True when the value lies outside Int32 or has a fractional part, for example 2.5 or
        /// 3000000000.
        /// </summary>
        public bool CannotCastToInt()
        {
            return TooBigForInt() || HasDecimalPlaces();
        }

        private bool HasDecimalPlaces()
        {
            // Truncate drops the fraction, so 4.0 equals its truncation and gives false, while 4.2
            // gives true.
            return mValue != decimal.Truncate(mValue);
        }

        private bool TooBigForInt()
        {
            return mValue > Int32.MaxValue || mValue < Int32.MinValue;
        }

        protected internal override bool SupportType(eVT inNewType, bool inExact)
        {
            bool retval = false;

            switch (inNewType)
            {
                case eVT.Str:
                    retval = true;
                    break;
                case eVT.Int:
                    // With inExact false, 7.8 is supported and would become 7. With inExact true
                    // it is rejected, while 7.0 passes both modes.
                    retval = !TooBigForInt() && (!inExact || !HasDecimalPlaces());
                    break;
                case eVT.Bool:
                    retval = true;
                    break;
                case eVT.Deci:
                    retval = true;
                    break;
            }

            return retval;
        }

        protected override DVar DoAction(DVar inDVar, eAction inAction)
        {
            DVar retval = null;

            switch (inAction)
            {
                case eAction.Add:
                    // Operands must already be DVarDec. Decimal arithmetic throws
                    // OverflowException when a result exceeds the decimal range.
                    retval = new DVarDec(mValue + ((DVarDec)inDVar).mValue);
                    break;
                case eAction.Subtract:
                    retval = new DVarDec(mValue - ((DVarDec)inDVar).mValue);
                    break;
                case eAction.Multiply:
                    retval = new DVarDec(mValue * ((DVarDec)inDVar).mValue);
                    break;
                case eAction.Divide:
                    // Division or modulo by zero throws DivideByZeroException.
                    retval = new DVarDec(mValue / ((DVarDec)inDVar).mValue);
                    break;
                case eAction.Modulo:
                    retval = new DVarDec(mValue % ((DVarDec)inDVar).mValue);
                    break;
                case eAction.Incerment:
                    retval = new DVarDec(mValue + Decimal.One);
                    break;
                case eAction.Decrement:
                    retval = new DVarDec(mValue - Decimal.One);
                    break;
                case eAction.Negative:
                    retval = new DVarDec(-mValue);
                    break;
                default:
                    retval = new DVarDec(mValue);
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
            if (sULInvariantLocaleNewMode)
                return mValue.ToString(CultureInfo.InvariantCulture);
            else
                return mValue.ToString();
        }
        #endregion

        /// <summary>
        /// XmlConvert accepts only the invariant XML number form, such as 3.25. If it throws,
        /// Decimal.Parse retries using the current culture, and any exception from that second
        /// attempt reaches the caller.
        /// </summary>
        internal static Decimal MultiParse(String inString)
        {
            try
            {
                return XmlConvert.ToDecimal(inString);
            }
            catch { }
            return Decimal.Parse(inString);
        }
    }
}
