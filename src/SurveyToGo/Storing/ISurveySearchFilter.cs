/*
 * Holds the criteria for ISurveyStore.FindSurveys, created through CreateSurveySearchFilter: name,
 * client data, flag masks, external system, access rights, survey and folder IDs, location store
 * and survey modes.
 */
using System;

using SurveyToGo.ServerClientEnums;
using SurveyToGo.Logic;

namespace SurveyToGo.Storing
{
    public interface ISurveySearchFilter
    {
        string Name { get; set; }
        string ClientData { get; set; }
        string[] ClientDatas { get; set; }

        /// <summary>
        /// Flags and SurveyIDs each have a Not counterpart of the same type.
        /// </summary>
        uint Flags { get; set; }
        uint NotFlags { get; set; }

        eExternalSystems ExternalSystem { get; set; }
        eAccessType AccessRights { get; set; }

        Guid[] SurveyIDs { get; set; }
        Guid[] NotSurveyIDs { get; set; }
        int[] FolderIDs { get; set; }
        int LocationStoreID { get; set; }

        eSurveyMode[] Modes { get; set; }
    }
}
