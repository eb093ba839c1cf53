/*
 * Defines a node in the folder tree. It exposes child folders, surveys, external items and
 * results, a parent link and the owning ISurveyStore. It offers operations to create, copy, move,
 * delete and look up content. Surveys are located by Guid, and several overloads add a flag for
 * including deleted ones.
 */
using System;

namespace SurveyToGo.Storing
{
    public interface ISurveyStoreFolder
    {
        ISurveyStoreFolder[]    Folders  { get; }
        string                  Name     { get; set; }
        ISurveyStoreSurvey[]    Surveys  { get; }
        int                     ID       { get; }
        string                  Description { get; set; }

        ISurveyStoreFolder      ParentFolder  { get; }

        ISurveyStoreItem[]      ExternalItems  { get; }
        ISurveyStoreResult[]    Results        { get; }

        ISurveyStoreFolder      CreateNewFolder(string inName);
        ISurveyStoreFolder      LocateFolder(Guid inSurveyId);
        ISurveyStoreFolder      LocateFolder(Guid inSurveyId, bool inIncludeDeleted);

        bool                  IsNewNameOK(string inName);
        /// <summary>
        /// inSurveyID is optional and defaults to null, so a caller can omit it and pass only a
        /// name.
        /// </summary>
        ISurveyStoreSurvey    CreateNewSurvey(string inName, Guid? inSurveyID = null);
        ISurveyStoreSurvey    CreateNewSurvey(SurveyToGo.Logic.SurveyInfoRow inInfoRow);
        /// <summary>
        /// Takes a survey object and returns the new ISurveyStoreSurvey, reporting problems through
        /// outError. ISurveyStore.CreateCopy, by contrast, takes names and returns a folder.
        /// </summary>
        ISurveyStoreSurvey    CreateCopy(ISurveyStoreSurvey inSrcSurvey, string inDestName, bool inUnlinkAttachments, out string outError);

        void                  Delete();
        void                  Move(ISurveyStoreFolder inDestFolder);

        bool                  ExistSurvey(Guid inSurveyID);
        bool                  ExistSurvey(Guid inSurveyID, bool inIncludeDeleted);

        /// <summary>
        /// inIncludeAll defaults to false when omitted.
        /// </summary>
        void                  Reload(bool inIncludeAll = false);
        ISurveyStore          Store { get; }
        ISurveyStoreItem      AddItem(Guid inID, SurveyToGo.ServerClientEnums.eFolderItemType inType, SurveyToGo.ServerClientEnums.eExternalSystems inSystem, int inExternalType);
        ISurveyStoreItem      GetItemByID(Guid inItemID);
        ISurveyStoreFolder[]  FindFolder(string[] inPath);

        /// <summary>
        /// Returns its IDs through an out array rather than a return value.
        /// </summary>
        void GetAllSurveysFolder(out Guid[] outSurveyIds);
        ISurveyStoreSurvey GetSurveyByID(Guid inSurveyID);
        /// <summary>
        /// The longer overload adds two flags, one for deleted surveys and one for UDFs, to the
        /// single-Guid lookup.
        /// </summary>
        ISurveyStoreSurvey GetSurveyByID(Guid inSurveyID, bool inIncludeDeleted, bool inIncludeUDFs);
    }
}
