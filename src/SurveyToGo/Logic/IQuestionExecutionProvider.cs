/*
 * Exposes a question's answers and topics for execution; the writable form re-declares both with
 * setters using new and adds Clear.
 */
namespace SurveyToGo.Logic
{
    #region Public interface
    public interface IQuestionExecutionProvider
    {
        Answers Answers { get;}
        Topics Topics { get;}
    }
    public interface IQuestionExecutionProviderWritable: IQuestionExecutionProvider
    {
        new Answers Answers { get; set;}
        new Topics Topics { get; set;}
        void Clear();
    }
    #endregion
}
