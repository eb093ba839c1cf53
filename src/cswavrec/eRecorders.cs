namespace cswavrec
{
    /// <summary>
    /// Names which screen owns a recorder; None is zero, so an unset value means no owner.
    /// </summary>
    public enum eRecorders
    {
        None = 0,
        /// <summary>
        /// Later members take implicit values counting up from 1, so inserting one in the middle
        /// shifts every value after it.
        /// </summary>
        MultimediaQuestionPlayer,
        MultimediaQuestionRecorder,
        AddAttachmentPlayer,
        AddAttachmentRecorder,
        QuestionControl,
        QuestionFormSoundBarAndULSilentRecording,    // Silent Recording for Numeric Slider and Upload Image Question Forms
        QuestionFormSilentRecording,     // Silent Recording for Drawing, Signature, and Signature Verification Question Forms
        QuestionFormSilentVideoRecording  // Silent Video Recording for Drawing, Signature, and Signature Verification Question Forms
    }
}
