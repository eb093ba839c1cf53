/*
 * Declares the calls that script code can make into the host: tracing, reporting answers, reading
 * question text, ranges, orientation and variables, and hiding the forward button. Multi-value
 * answers pass as opaque object handles. A Create call builds the handle, Append calls take it
 * with a string and return an object, and the result goes to AnswerChangedArray or
 * SetAnswerWithAdditionalTextsArray.
 */
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Pocket.Questions
{
    internal interface IJavaScriptInterface {
        void Trace(string inMsg);
        void AnswerChanged(object inValue);
        object CreateArgsArray();
        object AppendArgs(object inObject, string inValue);
        void AnswerChangedArray(object inValue);
        object CreateAnswerWithAdditionalArray();
        object AppendAnswerWithAdditional(object inObject, string inAnswerIdentifier, string inValue);
        void SetAnswerWithAdditionalTextsArray(int inQuestionIndex, object inObject);
        /// <summary>
        /// CreateDVar wraps a string into an object, and GetDString and GetDInt read such an object
        /// back as text or as an integer.
        /// </summary>
        object CreateDVar(string inValue);
        string GetDString(object inDVAR);
        int GetDInt(object inDVAR);
        int getCurrQues();
        bool getIsLandscape();
        bool getIsPortrait();
        string getLowText();
        int getMaxRange();
        int getMinRange();
        string GetQImageUrl(string inName);
        string getQText();
        bool getShowQText();
        IUserAccessiable getUL();
        string getUpText();
        bool WasAnswered();
        IVariables getVars();
        string getQuestionType(int inQuestion);
        IVariables getGlobalVars();
        void setHideForwardButton(bool inValue);
    }
}
