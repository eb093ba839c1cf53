/*
 * Read access to survey attachments, looked up by type, type plus flag, ID, name or position.
 * FindAttachment returns an int, while the GetAttachmentRO overloads return the attachment itself.
 */
using System;

namespace SurveyToGo.Logic
{
    #region Public interfaces

    public interface IAttachmentsRO
    {
        IAttachmnetRO GetAttachmentRO(eSurveyAttachmentType inAtcType);
        IAttachmnetRO GetAttachmentRO(Guid inAtcID);
        IAttachmnetRO GetAttachmentRO(string inAtcName);
        IAttachmnetRO[] GetByTypeRO(eSurveyAttachmentType inType);
        int FindAttachment(eSurveyAttachmentType inType);
        int FindAttachment(eSurveyAttachmentType inType, eAttachmentFlags inFlag);
        int FindAttachment(Guid inAtcID);
        int FindAttachment(string inName);

        IAttachmnetRO GetAttachmentRO(int index);
    }
    /// <summary>
    /// Read-only view of one attachment: Flags is a raw int while Type is typed, and it carries
    /// both the survey ID and its own attachment ID.
    /// </summary>
    public interface IAttachmnetRO
    {
        System.Guid SurveyID{ get; }
		System.Guid AttachID{ get; } 
        bool Hide{ get; }
        bool IsLeftLogo{ get; }
        bool IsRightLogo{ get; }
        string Name{ get; }
		bool Deleted{ get; }
		int Flags{ get; }
		eSurveyAttachmentType Type{ get; }
		int ExtRefKey{ get; }
		string Description { get; }

		string ToString();
    }
	#endregion
}
