using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    /// <summary>
    /// Attachment description handed to the platform renderer. Its fields are public and mutable.
    /// </summary>
    [HideMe]
    public class STGAttachmentItem
    {
        /// <summary>
        /// Set this to false to render the attachment manually instead of starting it
        /// automatically.
        /// </summary>
        public bool AutoStart = true; // usually true, unless we want to render the attachment manually
        public bool PlaySoundNoUI;

        public string Name;
        public string LocalPath;
        public string AttachmentID;
        public int ContentAlignment; // GDIContentAlignment | AndroidGravity

        /// <summary>
        /// MultiPlatform variable, UserLogic can use this variable to 
        /// manually specify how this attachment should be rendered. 
        /// Usually used with attachments that have an Unknown type
        /// </summary>
        public eAttachmentType TypeOverride;

        public override string ToString()
        {
            // Used for debugging and display, in the form "Name [LocalPath]".
            return string.Format("{0} [{1}]", Name, LocalPath);
        }
    }
}
