/*
 * Wraps a DateTime as a DVar of type eVT.DaTi that converts only to Str and DaTi; every other
 * target becomes DVarEmpty. Add and Subtract combine the raw tick counts of two DVarDateTime
 * values, and any other action returns an unchanged copy. The parameterless ToString follows the
 * shared sULInvariantLocaleNewMode flag. The formatted overload passes both format and provider
 * straight through.
 */
using System;
using System.Globalization;
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DVarDateTime : DVar
    {
        private DateTime mValue;
        public DVarDateTime(DateTime inValue)
            : base(eVT.DaTi)
        {
            mValue = inValue;
        }

        #region Overridden Methods
        public override String ToString(string inFormat, IFormatProvider formatProvider)
        {
            return mValue.ToString(inFormat, formatProvider);
        }

        protected internal override DVar AsType(eVT inNewType)
        {
            DVar retval = null;

            switch (inNewType)
            {
                case eVT.Str:
                    retval = Create(this.ToString());
                    break;
                case eVT.DaTi:
                    retval = Create(mValue);
                    break;
                default:
                    retval = new DVarEmpty();
                    break;
            }

            return retval;
        }

        protected internal override bool SupportType(eVT inNewType, bool inExact)
        {
            bool retval = false;

            switch (inNewType)
            {
                case eVT.Str: retval = true; break;
                case eVT.DaTi: retval = true; break;
            }

            return retval;
        }

        protected override DVar DoAction(DVar inDVar, eAction inAction)
        {
            DVar retval = null;

            switch (inAction)
            {
                case eAction.Add:
                    // The operand must be a DVarDateTime or the cast throws InvalidCastException.
                    // The summed ticks must stay within DateTime's range, or the DateTime
                    // constructor throws ArgumentOutOfRangeException.
                    retval = new DVarDateTime(new DateTime(mValue.Ticks + ((DVarDateTime)inDVar).mValue.Ticks));
                    break;
                case eAction.Subtract:
                    // Subtracting a later date gives negative ticks, which the DateTime
                    // constructor rejects with ArgumentOutOfRangeException.
                    retval = new DVarDateTime(new DateTime(mValue.Ticks - ((DVarDateTime)inDVar).mValue.Ticks));
                    break;
                default:
                    retval = new DVarDateTime(mValue);
                    break;
            }

            return retval;
        }

        internal override Object Value
        {
            get { return mValue; }
        }

        /// <summary>
        /// Typed access to the wrapped value, without the boxing that Value performs.
        /// </summary>
        internal DateTime DateTimeValue
        {
            get { return mValue; }
        }

        public override String ToString()
        {
            // When the shared flag is set, the date is formatted with the invariant culture;
            // otherwise the current culture decides the layout.
            if (sULInvariantLocaleNewMode)
                return mValue.ToString(CultureInfo.InvariantCulture);
            else
                return mValue.ToString();
        }
        #endregion
    }
}
