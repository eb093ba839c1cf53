/*
 * Names what started a recording, from user logic and quality control to attachments and
 * multimedia questions.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public enum eRecordingSource
    {
        None,
        UserLogic,
        QualityControl,
        SoundBar,
        AddAttachment,
        MultimediaQuestion
    }
}
