/*
 * Defines the root of the survey store. It extends ISurveyStoreFolder, so the store is itself a
 * folder. On top of that it adds store-wide lookups by instance ID, folder ID and item Guid,
 * filtered searches, and factories for the filters those searches take.
 */
using System;

namespace SurveyToGo.Storing
{
    public interface ISurveyStore : ISurveyStoreFolder
    {
        string  StoringPath  { get; set; }

        ISurveyStoreFolder CreateCopy(string inSrcName, string inName, bool inUnlinkAttachments);

        ISurveyStoreSurvey  GetSurveyByInstanceID(decimal inInstanceID);


        ISurveyStoreSurvey[] FindSurveys(ISurveySearchFilter inFilter, bool inDontJoinSurveyInfoRow = false, bool inIncludeModifyingUserID = false);
        ISurveyStoreFolder[] FindFolder(System.Guid inItemID);
        ISurveyStoreItem[]   FindItems(IFolderItemsSearchFilter inFilter);

        ISurveySearchFilter       CreateSurveySearchFilter();
        IFolderItemsSearchFilter  CreateItemSearchFilter();

        ISurveyStoreFolder  GetFolderByID(int inID);
    }

}
