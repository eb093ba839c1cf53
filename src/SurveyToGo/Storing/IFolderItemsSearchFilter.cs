/*
 * Holds the criteria for ISurveyStore.FindItems, which are created through CreateItemSearchFilter:
 * a folder ID plus selectors for item type, external type and external system.
 */
using SurveyToGo.ServerClientEnums;

namespace SurveyToGo.Storing
{
    public interface IFolderItemsSearchFilter
    {
        int FolderID { get; set; }
        eFolderItemType[] ItemTypes { get; set; }
        int[] ExternalTypes { get; set; }
        eExternalSystems ExternalSystem { get; set; }
    }
}
