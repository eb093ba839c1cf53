/*
 * Read access to attachments linked to a question: each entry carries its survey, question,
 * attachment ID and position, and the list finds entries by name, description or ID.
 */
using System;

namespace SurveyToGo.Logic
{
    #region Public interface
	public interface IQuestionAttachmentRO
	{
		bool PlaySoundNoUI { get;}
		bool PrivateQuestonAttachment { get;}
		bool Deleted { get;}
		int Flags { get;}
		string Description { get;}
		string Name { get;}
		Guid SurveyID { get;}
		int QuestionID { get;}
		Guid AttachmentID { get;}
		int Idx { get;}
		IQuestionRO QuestionRO { get;}
    }

	public interface IQuestionAttachmentsRO
	{
		IQuestionAttachmentRO GetQuestionAttachment(int index);
		bool HasVisible { get;}
		int FindByName(string inAttachID);
		int FindByDesc(string inAttachID);
		int FindByID(Guid inAttachID);
	}
	#endregion
}
