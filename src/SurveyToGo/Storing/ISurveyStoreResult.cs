/*
 * Defines a survey's result set, with two counts, delete and restore, and GetXMLData. GetXMLData
 * returns a string and also hands back an ISubjectAnswerDataRetriever and an error string.
 */
namespace SurveyToGo.Storing
{
    public interface ISurveyStoreResult
    {
        int         Count      { get; }
        int         RealCount  { get; }
        ISurveyStoreSurvey     Survey  { get; }

        void Delete();
        void Delete(bool inPermanently);
        void Restore();

        bool        HasFilteredResults { get; }

        string      GetXMLData(bool inNeverRedirect, int inRequestBlockSize, out ISubjectAnswerDataRetriever outDataRet, out string outError);
    }

}
