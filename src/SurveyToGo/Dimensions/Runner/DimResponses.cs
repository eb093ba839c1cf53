using System.Collections.Generic;
using SurveyToGo.Logic;
using SurveyToGo.UserLogic.Interfaces;
using DimRunner.Interfaces;
namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Response view of a question: items are looked up through the parent's categories.
    /// </summary>
    public class DimResponses : DimQuestion, IResponses, IEnumerable<IResponse>
    {
        public DimResponses(DimQuestion inQuestion)
            : base(inQuestion.Runner, inQuestion, string.Empty, null)
        { 
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Item";
        }

        public object this[object inIndex]
        {
            get
            {
                return base[mParentQuestion.Categories[inIndex]];
            }

            set
            {
                ((DimQuestionOtherSpecify)base[mParentQuestion.Categories[inIndex]]).Value = value;
            }
        }

        #region IEnumerable<IResponse> Members

        public new IEnumerator<IResponse> GetEnumerator()
        {

            // Yields each child question's response, not the question itself.
            IEnumerator<object> iter = base.GetEnumerator();
            while (iter.MoveNext())
            {
                yield return ((DimQuestion)iter.Current).Response;
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
