using SurveyToGo.UserLogic.Interfaces;
using DimRunner.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Validation for the free-text "other, specify" box of one category; any limit not set by
    /// script falls back to the category's answer settings.
    /// </summary>
    public class DimValidationOtherSpecify : DimValidation, IValidation
    {
        private DimCategory mCategory;

        public DimValidationOtherSpecify(DimQuestion inQuestion, DimCategory inCategory) : base(inQuestion) 
        {
            mCategory = inCategory;
        }

        public override object MaxValue
        {
            get 
            {
                ScriptableDvar ret = null;
                // A max set by script wins; without one, the category's configured maximum is
                // wrapped so callers always get a ScriptableDvar.
                if (mMaxValue != null && mMaxValue is IDimScriptable)
                {
                    object value = (mMaxValue as IDimScriptable).BaseScriptable.Value;
                    if (value is RunnerOperand)
                    {
                        // A script may hand over an operand or a bare dvar; anything else leaves
                        // the result null.
                        ret = ((RunnerOperand)value).ToScriptable as ScriptableDvar;
                    }
                    else if (value is ScriptableDvar)
                    {
                        ret = value as ScriptableDvar;
                    }
                }
                else
                {
                    ret = new ScriptableDvar(this.Runner, mCategory.IAnswer.OtherSpecRangeMax);
                }
                return ret;
            }
        }

        public override object MinValue
        {
            get 
            {
                ScriptableDvar ret = null;
                // Same fallback order as MaxValue: a scripted minimum first, then the category's
                // configured minimum.
                if (mMinValue != null && mMinValue is IDimScriptable)
                {
                    object value = (mMinValue as IDimScriptable).BaseScriptable.Value;
                    if (value is RunnerOperand)
                    {
                        ret = ((RunnerOperand)value).ToScriptable as ScriptableDvar;
                    }
                    else if (value is ScriptableDvar)
                    {
                        ret = value as ScriptableDvar;
                    }
                }
                else
                {
                    ret = new ScriptableDvar(this.Runner, mCategory.IAnswer.OtherSpecRangeMin);
                }
                return ret;
            }
        }

        public bool LimitRangeMin
        {
            get
            {
                // The limit applies when the script set a minimum or the category enables one.
                return ((mMinValue != null) && (mMinValue is IDimScriptable)) || mCategory.IAnswer.OtherSpecRangeMinEnable;
            }
        }

        public bool LimitRangeMax
        {
            get
            {
                return ((mMaxValue != null) && (mMaxValue is IDimScriptable)) || mCategory.IAnswer.OtherSpecRangeMaxEnable;
            }
        }


        public override int Precision
        {
            get
            {
                // -1 marks a precision never set by script, so the category's numeric precision is
                // used.
                if (mPrecision == -1)
                {
                    return mCategory.IAnswer.OtherSpecNumericPrecision;
                }

                return mPrecision;
            }
        }

        public override int Scale
        {
            get
            {
                // -1 marks a scale never set by script, so the category's numeric scale is used.
                if (mScale == -1)
                {
                    return mCategory.IAnswer.OtherSpecNumericScale;
                }

                return mScale;
            }
        }
    }
}
