/*
 * Declares the contract between a survey engine and script-driven survey logic.
 * IUserLogicCallbacks lists the event hooks the logic receives, covering form, page, quota, timer,
 * file, GPS, recording, network, web-service and messaging events. IUserLogic inherits all of
 * these hooks and adds the calls for questions, chapters, iterations, buckets, list and attachment
 * sources, custom actions and ad-hoc scripts. Many of those calls hand back an error text through
 * an out string next to their result.
 */
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IUserLogicCallbacks
    {
        void OnLoadForm();
        void OnCancel();
        void OnSave();
        void OnSubmit();
        void OnFilter();
        void OnPageRendered();
        /// <summary>
        /// The handler's answer comes back as an eQuotaFilledResult for the named quota and bucket.
        /// The question is identified by a user index rather than a plain question index.
        /// </summary>
        eQuotaFilledResult OnQuotaFilled(string inQuotaName, int inBucketID, eQuotaExceedActionType inActionType, eQuotaExceedType inExceedType, int inQuestionUserIndex);
        /// <summary>
        /// The chapter's current iteration order is passed in, and an int array is returned. A
        /// handler can therefore hand back a reordered order or the same one.
        /// </summary>
        int[] OnCreateIterationOrder(int inChapterIndex, int[] inIterationOrder);
        void OnTimer(string inKey);
        void OnDownloadComplete(string inCookie, string[] inLocalPathsArray, string[] inURLsArray, bool inSuccess, string inError);
        void OnGPSUpdated(ICoordinates inCords);
        void OnFileMonitor(string inKey, string inFilePath, string inName, string inOldPath, string inOldName, FileChangeTypes inChangeType);
        /// <summary>
        /// The method returns nothing, so any result reaches the caller only through the
        /// io-prefixed list and options objects.
        /// </summary>
        void OnGetUserSelectionItems(IListSource ioList, string inTag, IListSourceItem inCurrSelection, UserSelectionOptions ioParams);
        void OnChildEnded(string inChildName, int inChildID, bool inComplete, IVariables inOutputParams);
        void OnChildCanceled(string inChildName, IVariables inOutputParams);
        void OnAskResult(string inTicket, eAskResult inResult);
        bool OnMapShowing(IMapCallback inCallback, int inQuestionIndex, int inIteration);
        /// <summary>
        /// Two stopped-recording hooks share one signature under different names, and only this one
        /// carries HideMe.
        /// </summary>
        [HideMe]
        void OnRecrodingStopped(bool inStoppedByLimit, string inAttach);
        void OnRecordingStopped(bool inStoppedByLimit, string inAttach);
        /// <summary>
        /// The attachment-name and watermark hooks come in pairs. The HideMe forms take the
        /// question index as their first argument and the others omit it. OnGetAttachmentName also
        /// drops the attachment type.
        /// </summary>
        [HideMe]
        string OnGetAttachmentNameEx(int inQuesIdx, string inFilePath, string inName, int inQuestionAttachmentCount, int inGlobalAttachmentCount, eAttachmentType inType);
        [HideMe]
        string OnGetImageWatermark(int inQuesIdx, string inFilePath, string inName);
        string OnGetAttachmentNameEx(string inFilePath, string inName, int inQuestionAttachmentCount, int inGlobalAttachmentCount, eAttachmentType inType);
        string OnGetAttachmentName(string inFilePath, string inName, int inQuestionAttachmentCount, int inGlobalAttachmentCount);
        string OnGetImageWatermark(string inFilePath, string inName);

        /// <summary>
        /// Returns an int for an attachment taken at the given question index. The flag tells
        /// whether the file came from a silent recording.
        /// </summary>
        int OnGetAttachmentSinkQuestion(int inQuesIdx, string inFilePath, string inName, bool inIsSilentRecording);
        void OnWebServiceResult(string inTicket, string inOriginalUrl, string inResult, bool inIsError,
            int inHttpStatusCode, string inContentType);

        /// <summary>
        /// Each file hook reports its outcome with an inSuccess flag beside the file name. The read
        /// hooks also carry the content as text, lines or bytes.
        /// </summary>
        void OnWriteFileTextResult(string inFileName, bool inSuccess, bool inAppended);
        void OnReadFileTextResult(string inFileName, bool inSuccess, string inFileText);
        void OnReadFileLinesResult(string inFileName, bool inSuccess, string[] inFileLines);
        void OnReadFileBytesResult(string inFileName, bool inSuccess, byte[] inFileLines);
        bool OnGetDummyGeneratorValue(int inQuestionIndex, int inIteration);
        /// <summary>
        /// The weight array is passed as ioWeightArray, so a handler can change its entries in
        /// place and also return a bool.
        /// </summary>
        bool OnSetDummyGeneratorWeights(int inQuestionIndex, int inIteration, int[] ioWeightArray);
        void OnDummyGeneratorInit(DummyGeneratorInitParams ioParams);
        bool OnSilentRecordingShouldRun(bool inIsRecordingQuestion, int inIndex, int inIteration);
        void OnNFCTagRead(string[] inRecords);
        void OnIntentDone(string inTicket, int inCode, IIntentInfo inInfo);
        void OnRenderGridInit(int inChapterIndex, RenderGridParams ioParams);
        void OnNetworkStateChanged(string inNetworkName, bool inInternetReachable);
        bool OnMultiTopicDynamicContentRefresh(int inQuesIndex, DVar[] ioTopicValues);
        /// <summary>
        /// The HideMe form answers only yes or no. OnUploadOfStoppedInterview returns an
        /// eUploadOfStoppedInterviewStatus instead.
        /// </summary>
        [HideMe]
        bool OnAllowUploadOfStoppedInterview();
        eUploadOfStoppedInterviewStatus OnUploadOfStoppedInterview();
        void OnPreparePage(OnPreparePageParams ioOnPreparePageParams);
        void OnAnswerChanged(int inQuesIndex, int inIterationIndex, OnAnswerChangedParams ioOnAnswerChangedParams);
        string OnValidationTextRequired(int inQuestionIndex, int inValidationID, string inMessage);
        bool OnVideoSkipped(int inQuestionIndex, int inIteration, int inAttachmentIndex, string inAttachmentName);
        void OnSendEmailResult(string inTicket, bool inResult, string inError);
        void OnQuestionsQCCalculated(IQCQuestionsCounts inCounts);
        void OnSurveyQCFlagChanged(IQCSurveyFlags inFlags);
        void OnSMSMessageResult(bool inSuccess, string inPhoneNumber, string inError);
        bool OnSignalStrengthChanged(OnSignalStrengthChangedParams inParams);
    }

    /// <summary>
    /// Marked HideMe. Every callback above is inherited, so an implementation must supply both the
    /// engine calls and all hooks.
    /// </summary>
    [HideMe]
    public interface IUserLogic : IUserLogicCallbacks
    {
        bool Init(IUserLogicSurveyInterface inSurvey);
        IUserAccessiable GetUA();

        void StartSurvey();


        /// <summary>
        /// Entering and jumping return result enums. JumpQuestion also gives the target index
        /// through outIdx.
        /// </summary>
        eEnterQuestionResult EnterQuestion(int inQuestionIdx, out string outError);

        /// <summary>
        /// Each computed item (question, bucket, text replacement, chapter, list source, attachment
        /// source, custom action) has a matching Get…Dependencies call returning IDependencies.
        /// </summary>
        IDependencies GetQuestionDependencies(int inQuestionIdx, eQuestionDependencyType inType);

        eJumpQuestionResult JumpQuestion(int inQuestionIdx, out int outIdx, out string outError);
        IDestinationOptions GetJumpOptions(int inQuestionIdx);

        /// <summary>
        /// The soft validations already seen arrive as an int array. The failing validation's ID,
        /// its message and its warning level come back through out parameters.
        /// </summary>
        bool ValidateQuestion(int inQuestionIdx, int[] inSeenSoft, out int outID, out string outMessage, out eValidationWarning outWarning);
        DVar CalcQuestionExpression(int inQuestionIdx, out bool outSuccessful, out string outError);

        void StartQuestion(int inQuestionIdx, out string outError);

        void EndQuestion(int inQuestionIdx, out string outError);

        /// <summary>
        /// CalcBucket maps a bucket ID to an int result, and GetBuckets lists the bucket IDs.
        /// </summary>
        int CalcBucket(int inBucketID);
        int[] GetBuckets();
        IDependencies GetBucketDependencies(int inBucketID);

        IDependencies GetTextReplacementDependencies(string inTextReplacemnetID);
        string GetTextReplacement(string inTextReplacemnetID, int inIteratorIdx);

        IDependencies GetChapterDependencies(int inChapterID, eChapterDependencyType inType);
        eEnterChapterResult EnterChapter(int inChapterID, out string outError);

        void StartChapter(int inChapterID, int inIterationID, out string outError);

        void EndChapter(int inChapterID, int inIterationID, out string outError);

        /// <summary>
        /// Iteration scripts take both the chapter ID and the iteration index. BreakIteration and
        /// EnterIteration return a bool and an error text.
        /// </summary>
        void IterationStartScript(int inChapterID, int inIterationIndex, out string outError);
        void IterationEndScript(int inChapterID, int inIterationIndex, out string outError);

        bool BreakIteration(int inChapterID, int inIterationIndex, out string outError);
        bool EnterIteration(int inChapterID, int inIterationIndex, out string outError);

        IDependencies GetAttachmentSourceDependencies(int inListSourceID);
        STGAttachmentItem[] GetAttachmentSource(int inListSourceID, int inQuestionIdx, AttachmentSourceParams ioParams,
            int inIterationID, int inChapterID);
        AttachmentSourceHeader[] GetAttachmentSources();

        IDependencies GetListSourceDependencies(int inListSourceID);
        STGListItem[] GetListSource(int inListSourceID, int inQuestionIdx);
        STGListItem[] GetLocationList();
        STGListItem[] GetSubjectStoreList();
        STGListItem[] GetStoreList(int inExtRefNum);
        ListSourceHeader[] GetListSources();

        IDependencies GetCustomActionDependencies(int inCustomActionID);
        CustomActionHeader[] GetCustomActions();
        bool CheckCustomAction(int inID);
        void DoCustomAction(int inID);

        /// <summary>
        /// CreateAdHocHandler returns an int handler ID, and CallAdHocHandler takes that ID and
        /// returns the script's result as an object.
        /// </summary>
        int CreateAdHocHandler(string inScript);
        object CallAdHocHandler(int inHanderID);

        /// <summary>
        /// These take more than the matching callbacks. CallOnAnswerChanged adds chapter and
        /// iteration IDs, and CallOnGetUserSelectionItems returns the items as an array, whereas
        /// OnGetUserSelectionItems returns nothing.
        /// </summary>
        void CallOnAnswerChanged(int inChapterID, int inIterationID, int inQuesIndex, OnAnswerChangedParams ioOnAnswerChangedParams);
        STGListItem[] CallOnGetUserSelectionItems(string inTag, IListSourceItem inCurrSelection, UserSelectionOptions ioParams);
    }
}
