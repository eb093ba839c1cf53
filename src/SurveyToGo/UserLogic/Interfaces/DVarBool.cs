/*
 * Wraps a Boolean as a DVar of type eVT.Bool and converts it to the other eVT kinds. SupportType
 * and AsType agree on the supported targets: Str, Deci, Int and Bool. Any other target becomes a
 * DVarEmpty. Arithmetic through DoAction has no effect on a boolean and returns a copy.
 */
using System;
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DVarBool : DVar
    {
        private Boolean mValue;
        public DVarBool(Boolean inValue)
            : base(eVT.Bool)
        {
            mValue = inValue;
        }

        #region Overridden Methods
        /// <summary>
        /// Boolean.ToString ignores the provider, so the result is True or False whatever the
        /// culture. inFormat is not used.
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
                    retval = Create(this.ToString());
                    break;
                case eVT.Deci:
                    // True maps to 1 and false to 0, the same numbers the Int branch below
                    // produces.
                    retval = Create((Decimal)(mValue ? 1 : 0));
                    break;
                case eVT.Int:
                    retval = Create(mValue ? 1 : 0);
                    break;
                case eVT.Bool:
                    retval = new DVarBool(mValue);
                    break;
                default:
                    // A target outside the four supported kinds, such as DaTi, yields an empty
                    // value rather than throwing.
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
        /// Every action yields a new DVarBool with the same value, whatever the operand.
        /// </summary>
        protected override DVar DoAction(DVar inDVar, eAction inAction)
        {
            return new DVarBool(mValue);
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
