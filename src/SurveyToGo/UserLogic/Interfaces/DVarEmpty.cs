/*
 * Represents a DVar with no value, of type eVT.None. It reports no supported conversions, yet
 * AsType still produces the zero value of each known type. An empty value read as text, a number,
 * a date or a boolean therefore behaves as an empty string, 0, DateTime.MinValue or false.
 * Arithmetic on it always yields another empty value, and Value is null.
 */
using System;
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DVarEmpty : DVar
    {
        public DVarEmpty()
            : base(eVT.None)
        {
        }

        #region Overridden Methods
        public override String ToString(string inFormat, IFormatProvider formatProvider)
        {
            return String.Empty;
        }

        /// <summary>
        /// Returns false for every type, even though AsType below still produces defaults.
        /// </summary>
        protected internal override bool SupportType(eVT inNewType, bool inExact)
        {
            return false;
        }

        protected internal override DVar AsType(eVT inNewType)
        {
            DVar retval = null;

            switch (inNewType)
            {
                case eVT.Str:
                    retval = Create(String.Empty);
                    break;
                case eVT.Deci:
                    retval = Create(decimal.Zero);
                    break;
                case eVT.Int:
                    retval = Create(0);
                    break;
                case eVT.DaTi:
                    retval = Create(DateTime.MinValue);
                    break;
                case eVT.Bool:
                    retval = Create(false);
                    break;
                default:
                    retval = new DVarEmpty();
                    break;
            }

            return retval;
        }

        /// <summary>
        /// The operand and the action are both ignored.
        /// </summary>
        protected override DVar DoAction(DVar inDVar, eAction inAction)
        {
            return new DVarEmpty();
        }

        internal override Object Value
        {
            get { return null; }
        }

        public override String ToString()
        {
            return String.Empty;
        }
        #endregion
    }
}
