namespace SurveyToGo.UserLogic.Interfaces
{
    /// <summary>
    /// Members are numbered implicitly from 0. eqtNumOfTypes must stay last because its value is
    /// the count of real types.
    /// </summary>
    public enum eULQuestionType
    {
        eqtYesNo, // Choice Question, Answers are from UQ.CurrLang.AnswersArr[] ("Yes","No"), Messages ("%1", "%2")
        eqtAmerican, // Choice Question, Answers are from UQ.CurrLang.AnswersArr[] ("Accept", "Decline", "Need More Information" )
        eqtNumeric,
        eqtFreeText,
        eqtMultiSelect,
        eqtRating,
        eqtScale,
        eqtMatrix,
        eqtMultiTopics,
        eqtNoQuestion,
        eqtDateTime,
        eqtCounters,
        eqtStopper,
        eqtMassiveMultiSelect,
        eqtExpression,  //not for ui
        eqtMultiText,
        eqtMultiNumeric,
        eqtMultimedia,
        eqtMultiTopicsSelect,
        eqtGPSQuestion,
        eqtListSource,
        eqtPositionTopicsOnImage,
        eqtMultiPositionTopicsOnImage,
        /// <summary>
        /// This is a count, not a question type. Add new types above it so it stays equal to the
        /// number of types.
        /// </summary>
        eqtNumOfTypes
    }
}
