using System;
using System.Xml;
using SurveyToGo.Logic;
using SurveyToGo.UserLogic.Interfaces;
using DimRunner.Interfaces;
namespace SurveyToGo.Dimensions.Runner
{
    public class DimResponseOtherSpecify : DimResponse, IResponse
    {
        DimCategory mCategory;

        public DimResponseOtherSpecify(DimQuestion inQuestion, DimCategory inCategory)
            : base(inQuestion)
        {
            mCategory = inCategory;
        }

        /// <summary>
        /// Reads the text through the 1-based answer number and the current iteration; inside a
        /// topic the topic index is added.
        /// </summary>
        internal override RunnerOperand GetValue(bool inTakeNullIntoAccount, bool inAllowCode, DimCategories inFilterWith)
        {
            string ret;
            if (mQuestion.ParentQuestion is DimQuestionTopic)
            {
                ret = UL.ChoiceAdditionalAnswerTextIter(UserQIdx, ((DimQuestionTopic)mQuestion.ParentQuestion).UserTopicIndex, XmlConvert.ToString(mCategory.IAnswer.Index + 1), mQuestion.UserIterationValue);
            }
            else
            {
                ret = UL.AdditionalAnswerTextIter(UserQIdx, XmlConvert.ToString(mCategory.IAnswer.Index + 1), mQuestion.UserIterationValue);
            }
            return new RunnerOperand(this.Runner, ret);
        }

        internal override void SetValue(RunnerOperand inValue, DimCategories inFilterWith, bool inIsCodesValue, bool inIsCatchProp)
        {
            // Marked dirty before checking the value, so even a rejected set counts as a change.
            mIsDirty = true;
            if (inValue.ToScriptable != null)
            {
                IDimScriptable value = inValue.ToScriptable.BaseScriptable;
                if (value is ScriptableDvar)
                {
                    DVar dvar =  ((ScriptableDvar)value).DVar;
                    // A null or empty dvar is stored as an empty string, clearing the box.
                    string setValue = DVar.IsNullOrEmpty(dvar) ? string.Empty : dvar.ToString();

                    if (mQuestion.ParentQuestion is DimQuestionTopic)
                    {
                        UL.SetSelectedAnswerChoiceAdditionalTextOverrideIter(UserQIdx, ((DimQuestionTopic)mQuestion.ParentQuestion).UserTopicIndex, XmlConvert.ToString(mCategory.IAnswer.Index + 1), setValue, mQuestion.UserIterationValue);
                    }
                    else
                    {
                        UL.SetSelectedAnswerAdditionalTextOverrideIter(UserQIdx, XmlConvert.ToString(mCategory.IAnswer.Index + 1), setValue, mQuestion.UserIterationValue);
                    }
                }            
                else
                {
                    Runner.DoEmulatorMessage("Not supported value type - " + value);
                }
            }
            else
            {
                Runner.DoEmulatorMessage("scriptable value is null");                
            }
        }
    }
}
