/*
 * Declares the resource string keys for the question form. In a second namespace, it declares the
 * interface through which question screens ask an execution provider to reset, stop, filter,
 * submit, navigate externally and finish.
 */
using SurveyToGo.ExecuteEngines;

namespace SurveyToGo.Pocket.Forms
{
    public enum eResStringsQuestionForm
    {
        msg_QuestionForm_SurveyCanceled,

        ques_QuestionForm_SureToCancel,

        msg_ttl_QuestionForm_SureToCancel,

        ques_QuestionForm_SureToStop,

        msg_ttl_QuestionForm_SureToStop,

        msg_QuestionForm_SurveyFiltered,

        msg_QuestionForm_Saved,

        msg_ttl_QuestionForm_Comments,

        ques_QuestionForm_SureToCancelNoSave,

        QuestionCannotExit,

        QuestionFormChapterMenu,

        QuestionFormPromptCollectMultimedia,

        QuestionFormAddChild,

        QuestionFormEditChild,

        QuestionFormFastSwitch,

        QuestionFormFastSwitchAddNew,

        msg_PleaseFillReason,
    }
}

namespace SurveyToGo.QuestionsGUI
{
    /// <summary>
    /// Every member returns void, so outcomes reach the caller only through side effects on the
    /// implementer.
    /// </summary>
    public interface IExecutionProvider
    {
        void DoResetSubject(bool inDoNotAsk);
        /// <summary>
        /// A single stop call carries three choices: whether to show a message, whether to cancel,
        /// and a reason string.
        /// </summary>
        void DoStop(bool inShowMessage, bool inCancel, string inReason);
        void DoFilter();
        void DoSubmit();
        void DoExternalNavigate(IdxChangeEventArgs inArgs);
        void OnFinish(eEndReason inReason);
    }
}
