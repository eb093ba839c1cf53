/*
 * Defines a stored survey, extending ISurveyStoreItem with content, instances, results and mode.
 * Export runs through GetXmlResultsToFile, which brings together an IExportProgressViewer, an
 * IResultSearchFilter from CreateResultSearchFilter and an ISubjectAnswerDataRetriever from
 * CreateDataRetriever. Instances are addressed by decimal ID.
 */
using System;

using SurveyToGo.Logic;

namespace SurveyToGo.Storing
{
    public interface ISurveyStoreSurvey : ISurveyStoreItem
    {
        bool GetUserIDToInfo(out IUserInfos outUserIDToInfo, out string outError);

        bool        HasInstanceUDFs { get; }

        bool        RemoveExtendedAnswerTopicTexts { get; set; }
        eSurveyParts SurveyParts { get; set; }

        string        UserComment { get; set; }

        string        Name { get; set; }

        Survey        SurveyData { get; set; }

        void RELOADCONTENTBAD();

        ISurveyStoreResult    Result { get; }
        ISurveyStoreResult    CachedResult { get; }

        DateTime      TimeCreated  { get; }
        DateTime      TimeModified { get; }

        int           SubjectsCount { get; set; }
        ISurveyStoreResult    EmptyResult { get; }

        /// <summary>
        /// Returns a bool and reports through three out values: the subject IDs, a flag for the
        /// answer format, and an error string. The retriever is passed in by the caller, not
        /// created here.
        /// </summary>
        bool GetXmlResultsToFile(IExportProgressViewer inProgressViewer, IResultSearchFilter inFilter, int inRequestBlockSize, bool inIgnoreNulls, string inFilePath, bool inDONOTIncludeSerBag, bool inIncludeScores, ISubjectAnswerDataRetriever ioSADataRet, bool inDONOTJoinUsers, bool inNoAnswerData, out int[] outSubjectIDs,  out bool outFullSubjectAnswerFormat, out string outError);

        bool HasParentFolder { get; }
        ISurveyStoreFolder GetSimpleParent();

        ISurveyStoreInstance[]  Instances { get; }
        string                  Description { get; }
        int                     Version { get; }


        ISubjectAnswerDataRetriever  CreateDataRetriever(IExportProgressViewer inEPV, bool inNeverRedirect, string inPath);

        bool          Deployed  { get; }
        bool          Deleted   { get; }

        eSurveyMode   SurveyMode          { get;}
        /// <summary>
        /// Nullable, and it is set together with the mode through SetSurveyMode.
        /// </summary>
        DateTime?     AutoCloseDateUTC    { get; }

        string        ClientData     { get;}

        bool          NoUserLogic       { get; set; }

        /// <summary>
        /// Nullable, so null is a value distinct from every version number.
        /// </summary>
        int?          SpecVersion       { get; set; }

        decimal       SelectedInstanceID { get; set; }
        ISurveyStoreInstance    GetInstance();
        ISurveyStoreInstance    GetInstanceByID(decimal inInstanceID);

        ISurveyStoreInstance    CreateNewInstance(string inName);
        ISurveyStoreInstance    CreateNewInstance(InstanceHeader inHeader);

        IResultSearchFilter     CreateResultSearchFilter();
        ISurveyStoreResult      GetFilterResults(IResultSearchFilter inFilter, bool inOnlyHeaders);


        ISurveyStoreSurvey    CreateCopyIn(string inCopyName, ISurveyStoreFolder inNewPlace, bool inUnlinkAttachments, out string outError);
        /// <summary>
        /// An overload that takes a folder ID; the inherited Move takes an ISurveyStoreFolder.
        /// Delete(bool) and Restore likewise sit beside the inherited Delete().
        /// </summary>
        ISurveyStoreItem      Move(int inDestFolderID);

        void SaveToFile(string inFullPath);

        void Delete(bool inPermanently);
        void Restore();

        bool SetSurveyMode(eSurveyMode inSurveyMode, DateTime? inAutoCloseDateUTC);
        /// <summary>
        /// Besides its bool result, it reports through two outs: whether the check involved a UDF,
        /// and an error string.
        /// </summary>
        bool IsSurveyModeAllowed(eSurveyMode inSurveyMode, out bool outIsUDF, out string outError);

        bool SetSurveyCreator(string inCreator);

    }
}
