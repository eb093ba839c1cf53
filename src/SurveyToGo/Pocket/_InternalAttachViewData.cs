/*
 * Views an attachment stored in the survey itself. An optional type override, converted from the
 * item's attachment type, replaces the attachment's own type when choosing the viewer and file
 * extension. The file is located through the engine by attachment id.
 */
using System;
using SurveyToGo.Logic;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Pocket
{
    class _InternalAttachViewData : AttachViewData
    {
        private string mName = string.Empty;
        private string mDescription = string.Empty;
        private Logic.Attachment mAttachment;
        private Guid mAttachID;
        private bool mAutoStart = true;
        private bool mPlaySoundNoUI;
        private bool mMustWatchFull;
        /// <summary>
        /// Unknown means no override; a None item type maps to Unknown through
        /// GetFromAttachmentType.
        /// </summary>
        private eSurveyAttachmentType mTypeOverride;

        /// <summary>
        /// For example, an item typed Text overrides to HTML and gets the HTML viewer, even if the
        /// stored attachment is a Word document.
        /// </summary>
        public override Pocket.eViewerType GetViewerType()
        {
            return GetViewerType((mTypeOverride != eSurveyAttachmentType.Unknown) ? mTypeOverride : mAttachment.Type);
        }

        /// <summary>
        /// Picture and unlisted types give an empty extension.
        /// </summary>
        public override string GetExtension()
        {
            string ext = string.Empty;
            switch ((mTypeOverride != eSurveyAttachmentType.Unknown) ? mTypeOverride : mAttachment.Type)
            {
                case eSurveyAttachmentType.ExcelFile:
                    ext = ".xls";
                    break;
                case eSurveyAttachmentType.HTML:
                    ext = ".html";
                    break;
                case eSurveyAttachmentType.Sound:
                    ext = ".wma";
                    break;
                case eSurveyAttachmentType.Video:
                    ext = ".wmv";
                    break;
                case eSurveyAttachmentType.WordDoc:
                    ext = ".doc";
                    break;
                default:
                    break;
            }
            return ext;
        }

        /// <summary>
        /// Looks the file up by the stored id through the engine's InnerGetAttachmentFileName. Any
        /// exception gives an empty name instead of propagating.
        /// </summary>
        public override string GetFileName()
        {
            string filename = string.Empty;
            try
            {
                filename = mSurvey.InnerGetAttachmentFileName(mAttachID);
            }
            catch (Exception)
            {
            }
            return filename;
        }

        /// <summary>
        /// Falls back to the attachment's own name when no name was given.
        /// </summary>
        public override string DisplayName
        {
            get { 
                string name = mName;
                if (string.IsNullOrEmpty(mName))
                    name = mAttachment.Name;
                
                return name; 
            }
        }

        public override bool AutoStart
        {
            get { return mAutoStart; }
        }

        private Guid GetAttachmentId()
        {
            return mAttachID;
        }

        /// <summary>
        /// inAttachment must not be null, since its id is read here. The autostart flag is stored
        /// inverted from inDoNotAutostart.
        /// </summary>
        public _InternalAttachViewData(ExecuteEngine inEngine, Logic.Attachment inAttachment, string inDescription, string inName, bool inDoNotAutostart, bool inPlayNoUI, bool inMustWatchFull, eAttachmentType inTypeOverride)
        {
            mSurvey = inEngine;
            mAttachment = inAttachment;
            mAttachID = inAttachment.AttachID;
            mDescription = inDescription;
            mName = inName;
            mAutoStart = !inDoNotAutostart;
            mPlaySoundNoUI = inPlayNoUI;
            mMustWatchFull = inMustWatchFull;
            mTypeOverride = GetFromAttachmentType(inTypeOverride);
        }

        public override bool PlaySoundNoUI
        {
            get { return mPlaySoundNoUI; }
        }

        public override bool MustWatchFull
        {
            get { return mMustWatchFull; }
        }

        public override bool IsSilentRecording
        {
            // True when the attachment's Flags have the bit 32 set.
            get { return Logic.Utils.IsFlagSet(mAttachment.Flags, 32); }
        }
    }
}
