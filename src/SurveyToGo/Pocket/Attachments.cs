/*
 * Maps a file extension to an attachment category, and maps that category to the viewer used to
 * show it. ShouldCollect is true exactly when the extension maps to a category other than None.
 */
using System;
using SurveyToGo.ServerClientEnums;

namespace SurveyToGo.Pocket
{
	public enum eViewerType
	{
		Picture,
		RunProccess,
		HTML,
		Video,
		Unknown,
		Flash,
		Sound
	}

	public class AttachmentTypeHandler
	{
        public static bool ShouldCollect(string inExtension)
        { return GetAttachemntType(inExtension) != eAttachmentType.None; }

        /// <summary>
        /// Document, Text, Custom and None all map to Unknown, and Signiture is shown as a Picture.
        /// No category maps to RunProccess, HTML or Flash.
        /// </summary>
        public static eViewerType GetViewerType(eAttachmentType inType)
        {
            eViewerType ret = eViewerType.Unknown;
            switch (inType)
            {
                case eAttachmentType.Document:
                case eAttachmentType.Text:  ret = eViewerType.Unknown; break;
                case eAttachmentType.Video: ret = eViewerType.Video; break;
                case eAttachmentType.Sound: ret = eViewerType.Sound; break;
                case eAttachmentType.Picture:
                case eAttachmentType.Signiture: ret = eViewerType.Picture; break;
                case eAttachmentType.Custom:
                case eAttachmentType.None:
                default: ret = eViewerType.Unknown; break;
            }
            return ret;
        }

        /// <summary>
        /// No extension maps to Signiture, Font or Custom.
        /// </summary>
        public static eAttachmentType GetAttachemntType(string inExtension)
        {
            eAttachmentType ret = eAttachmentType.None;
            // A null extension is treated as empty, and the match ignores case but needs the
            // leading dot: ".jpg" matches, while "jpg" and ".HTM" give None.
            switch ((inExtension ?? string.Empty).ToUpper())
            {
                case ".JPE":
				case ".JPG":
				case ".BMP":
				case ".PNG":
				case ".GIF":
				case ".TIF":
                case ".JPEG":
                case ".TIFF":
					ret = eAttachmentType.Picture;
					break;
				case ".MP3":
				case ".WMA":
				case ".AAC":
                case ".WAV":
                case ".M4A":
                case ".OGG":
                case ".FLAC":
                    ret = eAttachmentType.Sound;
					break;
				case ".MPG":
				case ".MP4":
				case ".WMV":
                case ".3GP":
                case ".AVI":
				case ".MOV":
                case ".MKV":
                case ".MPEG":
					ret = eAttachmentType.Video;
					break;
				case ".TXT":
					ret = eAttachmentType.Text;
					break;
				case ".DOC":
				case ".XLS":
                case ".CSV":
				case ".PDF":
				case ".RTF":
				case ".XLSX":
				case ".HTML":
				case ".DOCX":
					ret = eAttachmentType.Document;
					break;
				default:
					break;
			}
			return ret;
		}
	}
}
