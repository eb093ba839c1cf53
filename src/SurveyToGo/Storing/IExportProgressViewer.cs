/*
 * Defines the callbacks an export reports to: progress percentages, status text, warnings, errors,
 * cancellation polling, attachment batch progress tagged with eProgress stages, and trace output.
 * ISurveyStoreSurvey passes it to GetXmlResultsToFile and CreateDataRetriever.
 */
namespace SurveyToGo.Storing
{
    /// <summary>
    /// The members take the implicit values 0 to 5 in declaration order, so inserting or reordering
    /// members changes any number cast from them.
    /// </summary>
    public enum eProgress
    {
        Start,
        FileStart,
        FileProgress,
        FileEnd,
        Canceling,
        ThreadEnd
    }
    public interface IExportProgressViewer
    {
        void Init(object exportInfo);

        void ProgressMade(int newProgressPercent);

        bool CancelClicked();

        void StatusChanged(string newStatus);

        void Warning(string newStatus);

        void Error(string newStatus);

        void End();

        void ShowMessage(string message);

        bool ShouldContinueToDownloadData(int inDataCount);

        void AttachmentsBatches(int inBatches, int inAttachmentsCount);

        void UpdateAttachmentProgress(int inIndex, eProgress inProgress, string inName, int inNumber);

        void InitHisotry(int inHistoryPrecent, int inTotalProgress, int inHistoryCount);
        int ExtrasTotalProgress { get; set; }

        void Trace(string inMessage);
    }

}
