/*
 * One attachment entry: local path, attachment ID, name, alignment, type override and a flag for
 * playing sound without UI.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IAttachmentSourceItem
    {
        int ContentAlignment { get; set; }
        string LocalPath { get; set; }
        string AttachmentID { get; set; }
        bool PlaySoundNoUI { get; set; }
        eAttachmentType TypeOverride { get; set; }
        string Name { get; set; }
        bool HasAttachment { get; }
    }
}
