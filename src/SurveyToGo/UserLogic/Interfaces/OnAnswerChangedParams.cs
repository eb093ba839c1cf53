using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    /// <summary>
    /// Result flags that script logic returns after an answer changes. Both flags default to false.
    /// </summary>
    public class OnAnswerChangedParams
    {
        /// <summary>
        /// Whether or not the engine service should re-render the page with new visibility data.
        /// This pratically mean that Advance, JumpTo, Score, Visible can change. The default is false.
        /// </summary>
        public bool ReRenderPage { get; set; }

        /// <summary>
        /// When set to true, the engine should move forward to the next page.
        /// The default is false.
        /// </summary>
        public bool AutoAdvance { get; set; }
    }
}
