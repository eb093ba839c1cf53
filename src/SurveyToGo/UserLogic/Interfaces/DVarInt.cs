/*
 * Wraps a 32-bit integer as a DVar of type eVT.Int that converts to Str, Deci and Bool and
 * supports integer arithmetic. SupportType accepts all four targets unconditionally, since an int
 * fits a decimal exactly and any int maps to a boolean by comparison with zero. Binary actions
 * expect the operand to already be a DVarInt and return a new instance, leaving this one
 * unchanged.
 */
using System;
using SurveyToGo.UserLogic.Impl;
using System.Globalization;

namespace SurveyToGo.UserLogic.Interfaces
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DVarInt : DVar
    {
        private int mValue;
        public DVarInt(Int32 inValue)
            : base(eVT.Int)
        {
            mValue = inValue;
        }

        #region Overridden Methods
        protected internal override DVar AsType(eVT inNewType)
        {
            DVar retval = null;

            switch (inNewType)
            {
                case eVT.Str:
                    retval = Create(this.ToString());
                    break;
                case eVT.Deci:
                    retval = Create((decimal)mValue);
                    break;
                case eVT.Int:
                    retval = Create(mValue);
                    break;
                case eVT.Bool:
                    // Zero becomes false; any other value, including negatives, becomes true.
                    retval = Create(mValue != 0);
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
                case eVT.Str:
                    retval = true;
                    break;
                case eVT.Deci:
                    retval = true;
                    break;
                case eVT.Int:
                    retval = true;
                    break;
                case eVT.Bool:
                    retval = true;
                    break;
            }

            return retval;
        }

        /// <summary>
        /// Formatting is delegated to the base InternalToString with the boxed int.
        /// </summary>
        public override String ToString(string inFormat, IFormatProvider formatProvider)
        {
            return InternalToString((IFormattable)mValue, inFormat, formatProvider);
        }

        protected override DVar DoAction(DVar inDVar, eAction inAction)
        {
            DVar retval = null;

            switch (inAction)
            {
                case eAction.Add:
                    // Casting the operand throws InvalidCastException unless it is a DVarInt.
                    retval = new DVarInt(mValue + ((DVarInt)inDVar).mValue);
                    break;
                case eAction.Subtract:
                    retval = new DVarInt(mValue - ((DVarInt)inDVar).mValue);
                    break;
                case eAction.Multiply:
                    retval = new DVarInt(mValue * ((DVarInt)inDVar).mValue);
                    break;
                case eAction.Divide:
                    // Integer division truncates toward zero, so 7 / 2 gives 3 and -7 / 2 gives
                    // -3. A zero divisor throws DivideByZeroException.
                    retval = new DVarInt(mValue / ((DVarInt)inDVar).mValue);
                    break;
                case eAction.Modulo:
                    // The remainder takes the sign of the left operand, so -7 % 2 gives -1.
                    retval = new DVarInt(mValue % ((DVarInt)inDVar).mValue);
                    break;
                case eAction.Incerment:
                    retval = new DVarInt(mValue + 1);
                    break;
                case eAction.Decrement:
                    retval = new DVarInt(mValue - 1);
                    break;
                case eAction.Negative:
                    retval = new DVarInt(-mValue);
                    break;
                // Actions not listed produce a DVarDec holding the same number rather than a
                // DVarInt.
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
            // When the shared sULInvariantLocaleNewMode flag is set, digits are formatted with the
            // invariant culture; otherwise the current culture is used.
            if (sULInvariantLocaleNewMode)
                return mValue.ToString(CultureInfo.InvariantCulture);
            else
                return mValue.ToString();
        }
        #endregion
    }
}
