/*
 * Contract for scaling question, answer and topic fonts per question, either to an eFontSize value
 * or to a percent, plus setting the language by ID or net code.
 */
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IExtendScreenMgr
    {
        /// <summary>
        /// Every method that takes a question parameter carries the same QRef attribute with
        /// eType.Question; the two language calls carry none.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        void SetQuestionFontScale(int inQuestion, eFontSize inFontSize);
        [QRef(QRefAttribute.eType.Question)]
        void SetAnswerFontScale(int inQuestion, eFontSize inFontSize);
        [QRef(QRefAttribute.eType.Question)]
        void SetTopicFontScale(int inQuestion, eFontSize inFontSize);
        [QRef(QRefAttribute.eType.Question)]
        void SetQuestionFontScalePercent(int inQuestion, int inValue);
        [QRef(QRefAttribute.eType.Question)]
        void SetQuestionAnswerFontScalePercent(int inQuestion, int inValue);
        [QRef(QRefAttribute.eType.Question)]
        void SetQuestionTopicFontScalePercent(int inQuestion, int inValue);
        /// <summary>
        /// Takes only the question parameter.
        /// </summary>
        [QRef(QRefAttribute.eType.Question)]
        void CopyAllQuestionFontScaleSettings(int inQuestion);
        /// <summary>
        /// These two match the signatures of the same calls in ILanguageMgr.
        /// </summary>
        bool SetLanguageByID(string inLangID);
        bool SetLanguageByNetCode(string inLangCode);
    }
}
