/*
 * Builds view descriptors for attachments shown with a survey question and maps attachment types
 * to the viewer that opens them. CreateFromQuestions is the main entry: it gathers a question's
 * own attachments, its attachment items and a semicolon-separated id list, and sends each through
 * one of the Create overloads. Item entries with a local path become _LocalFileFileAttachViewData,
 * and every other entry wraps a survey Attachment in _InternalAttachViewData. Subclasses supply
 * the file name, extension, viewer type and playback flags, while the base keeps the engine and
 * the question position.
 */
using System;
using System.Collections.Generic;
using SurveyToGo.Logic;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Pocket
{
    /// <summary>
    /// Base for one attachment prepared for viewing. QuestionIndex and IterationIdxUser can only be
    /// set inside this class, so instances built by the third Create overload keep both at 0.
    /// </summary>
    public abstract class AttachViewData
    {
        /// <summary>
        /// Engine the attachment belongs to; subclasses set it in their constructors and use it to
        /// resolve file names.
        /// </summary>
        protected ExecuteEngine mSurvey;

        public abstract bool AutoStart { get; }

        public abstract string GetExtension();

        public abstract Pocket.eViewerType GetViewerType();

        /// <summary>
        /// Converts an item's type override into a survey attachment type. Text becomes HTML and
        /// Document becomes WordDoc, while None or any unlisted value becomes Unknown, which
        /// _InternalAttachViewData treats as no override.
        /// </summary>
        public static eSurveyAttachmentType GetFromAttachmentType(eAttachmentType inType)
        {
            switch (inType)
            {
                case eAttachmentType.Picture:
                    return eSurveyAttachmentType.Picture;
                case eAttachmentType.Sound:
                    return eSurveyAttachmentType.Sound;
                case eAttachmentType.Video:
                    return eSurveyAttachmentType.Video;
                case eAttachmentType.Text:
                    return eSurveyAttachmentType.HTML;
                case eAttachmentType.Document:
                    return eSurveyAttachmentType.WordDoc;
                default:
                    return eSurveyAttachmentType.Unknown;
            }
        }
        

        public abstract string GetFileName();
        public abstract string DisplayName { get; }
        public int IterationIdxUser { get; private set; }
        public int QuestionIndex { get; private set; }

        public abstract bool PlaySoundNoUI { get; }
        public abstract bool MustWatchFull { get; }

        /// <summary>
        /// Builds a view for an attachment item, and a non-empty LocalPath wins over AttachmentID.
        /// Otherwise AttachmentID must parse as a Guid and name an attachment in the survey. A bad
        /// id or failed lookup is swallowed and yields null, as does a null item or one with
        /// neither field set.
        /// </summary>
        public static AttachViewData Create(ExecuteEngine inSurvey, ExecuteQuestion inQues, STGAttachmentItem inItem)
        {
            AttachViewData ret = null;
            if (inItem != null)
            {
                if (!string.IsNullOrEmpty(inItem.LocalPath))
                {
                    // The local-file view takes the item's AutoStart as is, but the internal view
                    // below gets its negation because that constructor expects a do-not-autostart
                    // flag.
                    ret = new _LocalFileFileAttachViewData(inSurvey, inSurvey.FixLocalPath(inItem.LocalPath), inItem.Name, inItem.PlaySoundNoUI, inQues.LogicQuestion.MustWatchFullVideo, inItem.AutoStart, inItem.TypeOverride);
                }
                else if (!string.IsNullOrEmpty(inItem.AttachmentID))
                {
                    try
                    {
                        Guid id = new Guid(inItem.AttachmentID);
                        Logic.Attachment att = inSurvey.Survey.Attachments.GetAttachment(id);
                        if (att != null)
                        {
                            ret = new _InternalAttachViewData(inSurvey, att, string.Empty, inItem.Name, !inItem.AutoStart, inItem.PlaySoundNoUI, inQues.LogicQuestion.MustWatchFullVideo, inItem.TypeOverride);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // Question position is copied only when a view was built; callers must expect null.
            if (ret != null)
            {
                ret.QuestionIndex = inQues.mIdx;
                ret.IterationIdxUser = inQues.IterationIdxUser;
            }

            return ret;
        }

        /// <summary>
        /// Builds a view for a question-level attachment and returns null when the attachment id is
        /// not in the survey. No type override is passed, so the attachment's own type decides the
        /// viewer.
        /// </summary>
        public static AttachViewData Create(ExecuteEngine inSurvey, ExecuteQuestion inQues, QuestionAttachment inQC, bool inDoNotAutoStartAttachment, bool inMustWatchFull)
        {
            AttachViewData ret = null;
            Logic.Attachment att = inSurvey.Survey.Attachments.GetAttachment(inQC.AttachmentID);
            if (att != null)
            {
                ret = new _InternalAttachViewData(inSurvey, att, inQC.Description, inQC.Name, inDoNotAutoStartAttachment, inQC.PlaySoundNoUI, inMustWatchFull, eAttachmentType.None);
                ret.IterationIdxUser = inQues.IterationIdxUser;
                ret.QuestionIndex = inQues.mIdx;
            }

            return ret;
        }

        /// <summary>
        /// Wraps an attachment that was already found, with no question position. inAttachment must
        /// not be null because the constructor reads its AttachID.
        /// </summary>
        public static AttachViewData Create(ExecuteEngine inSurvey, Logic.Attachment inAttachment, string inDescription, string inName, bool inDoNotAutostart, bool inPlaySoundNoUI, bool inMustWatchFull)
        {
            return new _InternalAttachViewData(inSurvey, inAttachment, inDescription, inName, inDoNotAutostart, inPlaySoundNoUI, inMustWatchFull, eAttachmentType.None);
        }

        /// <summary>
        /// Maps a survey attachment type to a viewer. Excel and Word files both run an external
        /// process, and unlisted types give Unknown.
        /// </summary>
        public static eViewerType GetViewerType(eSurveyAttachmentType inAttachType)
        {
            eViewerType type = eViewerType.Unknown;

            switch (inAttachType)
            {
                case eSurveyAttachmentType.Picture:
                    type = eViewerType.Picture;
                    break;
                case eSurveyAttachmentType.HTML:
                    type = eViewerType.HTML;
                    break;

                case eSurveyAttachmentType.Sound:
                    type = eViewerType.Sound;
                    break;

                case eSurveyAttachmentType.Video:
                    type = eViewerType.Video;
                    break;

                case eSurveyAttachmentType.ExcelFile:
                case eSurveyAttachmentType.WordDoc:
                    type = eViewerType.RunProccess;
                    break;
                
                default:
                    type = eViewerType.Unknown;
                    break;
            }
            return type;
        }

        public virtual bool IsSilentRecording
        {
            get { return false; }
        }
        public virtual bool IsAttachmentReady
        {
            get { return true; }
        }


        /// <summary>
        /// Collects views in a fixed order: non-private question attachments, then item attachments
        /// from the Question source, then ids listed in LogicQuestion.Attachments. Any exception
        /// stops collection but still returns what was gathered so far, and the result is never
        /// null.
        /// </summary>
        public static AttachViewData[] CreateFromQuestions(ExecuteEngine inSurvey, ExecuteQuestion inQuestion)
        {
            List<AttachViewData> list = new List<AttachViewData>();
            try
            {
                if (inQuestion.HasAttachments)
                {
                    foreach (QuestionAttachment qc in inQuestion.LogicQuestion.QuestionAttachments)
                    {
                        // Private attachments are left out of the list.
                        if (qc.PrivateQuestonAttachment)
                            continue;
                        
                        AttachViewData avdTemp = Create(inSurvey, inQuestion, qc, inQuestion.LogicQuestion.DoNotAutoStartAttachment, inQuestion.LogicQuestion.MustWatchFullVideo);
                        if(avdTemp != null)
                            list.Add(avdTemp);
                    }

                    STGAttachmentItem[] items = inQuestion.GetAttachmentItems(eQuestionAttachmentSourceType.Question);
                    if (items != null)
                    {
                        foreach (STGAttachmentItem item in items)
                        {

                            AttachViewData avdItem = Create(inSurvey, inQuestion, item);
                            if (avdItem != null)
                                list.Add(avdItem);
                        }
                    }

                }
                // For example, "a;b" splits into two ids, and if only "a" is found, one view is
                // added. These views get an empty name and description, and never play sound
                // without UI or require full viewing.
                if (!String.IsNullOrEmpty(inQuestion.LogicQuestion.Attachments))
                {
                    string[] splitted = inQuestion.LogicQuestion.Attachments.Split(new Char[] { ';' });

                    foreach (string attachid in splitted)
                    {
                        int idx = inSurvey.Survey.Attachments.FindAttachment(attachid);
                        if (idx != -1)
                        {
                            AttachViewData av = Create(inSurvey, inSurvey.Survey.Attachments[idx], string.Empty, string.Empty, inQuestion.LogicQuestion.DoNotAutoStartAttachment, false, false);

                            list.Add(av);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return list.ToArray();
        }
    }
}
