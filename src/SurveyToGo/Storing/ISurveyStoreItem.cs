/*
 * Defines what any item held in a folder has in common: a Guid identity and a type given by folder
 * item type, external system and external type. Move returns an ISurveyStoreItem, and the parent
 * is exposed both as an object and as an int ID.
 */
using System;
using SurveyToGo.ServerClientEnums;

namespace SurveyToGo.Storing
{
    public interface ISurveyStoreItem
    {
        Guid ID {get;}
        eFolderItemType FolderItemType { get; }
        eExternalSystems ExternalSystem { get; }
        int ExternalType {get;}

        ISurveyStoreItem      Move(ISurveyStoreFolder inDestFolder);
        void                  Delete();

        ISurveyStoreFolder    ParentFolder { get; }
        int                   ParentFolderID { get; }

        ISurveyStore Store { get; }
        string OrgID { get; }

    }
}
