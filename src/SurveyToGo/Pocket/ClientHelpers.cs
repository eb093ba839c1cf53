using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace SurveyToGo.Pocket
{
    #region Enums
    /// <summary>
    /// Flags of a survey assignment (Assigning.Flags).
    /// </summary>
    public static class AssignmentFlags
    {
        /// <summary>The assigned survey is not to be offered for a new interview.</summary>
        public const int SKIP = 0x00000001;
    }

    /// <summary>
    /// Where a task comment comes from (TaskCommentElemt.Origin).
    /// </summary>
    public enum eTaskCommentType
    {
        server = 0,
        user = 1,
        adhoc = 2
    }
    #endregion

    #region HexEncoding
    /// <summary>
    /// Bytes to and from their hexadecimal text (two digits a byte).
    /// </summary>
    public static class HexEncoding
    {
        /// <summary>
        /// The bytes of a hex string; characters that are not hex digits are skipped, and an odd
        /// last digit is dropped.
        /// </summary>
        public static byte[] GetBytes(string inHexString)
        {
            StringBuilder digits = new StringBuilder(inHexString.Length);
            foreach (char c in inHexString)
            {
                if (Uri.IsHexDigit(c))
                {
                    digits.Append(c);
                }
            }
            byte[] result = new byte[digits.Length / 2];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = byte.Parse(digits.ToString(i * 2, 2), NumberStyles.HexNumber);
            }
            return result;
        }

        public static string ToString(byte[] inBytes)
        {
            StringBuilder result = new StringBuilder(inBytes.Length * 2);
            foreach (byte b in inBytes)
            {
                result.Append(b.ToString("X2"));
            }
            return result.ToString();
        }
    }
    #endregion

    #region ListView sorting
    /// <summary>
    /// A list view column that remembers its sort direction.
    /// </summary>
    public class ColHeader : ColumnHeader
    {
        public bool ascending;

        public ColHeader(string inText, int inWidth, HorizontalAlignment inAlign, bool inAscending)
        {
            this.Text = inText;
            this.Width = inWidth;
            this.TextAlign = inAlign;
            this.ascending = inAscending;
        }
    }

    /// <summary>
    /// A list view item with the column it is sorted by.
    /// </summary>
    public class SortWrapper
    {
        public ListViewItem sortItem;
        public int sortColumn;

        public SortWrapper(ListViewItem inItem, int inColumn)
        {
            sortItem = inItem;
            sortColumn = inColumn;
        }

        public string Text
        {
            get { return sortColumn < sortItem.SubItems.Count ? sortItem.SubItems[sortColumn].Text : string.Empty; }
        }

        /// <summary>
        /// Compares two wrappers by the text of their column.
        /// </summary>
        public class SortComparer : IComparer
        {
            bool mAscending;

            public SortComparer(bool inAscending)
            {
                mAscending = inAscending;
            }

            public int Compare(object inX, object inY)
            {
                int result = string.Compare(((SortWrapper)inX).Text, ((SortWrapper)inY).Text, StringComparison.CurrentCulture);
                return mAscending ? result : -result;
            }
        }
    }
    #endregion

    #region Shortcuts
    /// <summary>
    /// Shell shortcuts (.lnk) to the program, made through the Windows Script Host's object model.
    /// </summary>
    public static class Shortcuts
    {
        const string kShortcutName = "SurveyToGo";

        /// <summary>
        /// Puts a shortcut to the program in inFolder (desktop, start-up) or takes it away.
        /// </summary>
        public static void AddStartupShortcut(bool inAdd, Environment.SpecialFolder inFolder)
        {
            try
            {
                string folder = Environment.GetFolderPath(inFolder);
                if (folder.Length == 0)
                {
                    return; // the platform has no such folder (Mono: no start-up folder)
                }
                string link = Path.Combine(folder, kShortcutName + ".lnk");
                if (inAdd)
                {
                    if (!File.Exists(link))
                    {
                        CreateShortCut(folder, Application.ExecutablePath, kShortcutName, null, null);
                    }
                }
                else if (File.Exists(link))
                {
                    File.Delete(link);
                }
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("Shortcuts::AddStartupShortcut", ex);
            }
        }

        /// <summary>
        /// Makes the shortcut inName in inFolder (the desktop when null) to inTarget (a file of
        /// the program's folder when not rooted), with inIcon (the target's when null) and
        /// inArguments.
        /// </summary>
        public static bool CreateShortCut(string inFolder, string inTarget, string inName, string inIcon, string inArguments)
        {
            bool retVal = false;
            try
            {
                string folder = inFolder ?? Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                string target = Path.IsPathRooted(inTarget) ? inTarget : Path.Combine(GenInfo.AppDir, inTarget);
                IWshRuntimeLibrary.IWshShortcut link = (IWshRuntimeLibrary.IWshShortcut)new IWshRuntimeLibrary.WshShell().CreateShortcut(Path.Combine(folder, inName + ".lnk"));
                link.TargetPath = target;
                link.WorkingDirectory = Path.GetDirectoryName(target);
                link.IconLocation = inIcon ?? (target + ",0");
                if (inArguments != null)
                {
                    link.Arguments = inArguments;
                }
                link.Save();
                retVal = true;
            }
            catch (Exception ex)
            {
                Logger.AddExceptionTraceHard("Shortcuts::CreateShortCut", ex);
            }
            return retVal;
        }
    }
    #endregion
}

namespace SurveyToGo.ServerClientEnums
{
    /// <summary>
    /// Flags of a collected file; they travel to the server as its result-attachment flags
    /// (eResultAttachmentFlags, the Lorbenix bits masked off), so they keep those values.
    /// </summary>
    [System.Flags]
    public enum eFileFlags
    {
        None = 0,
        Link = eResultAttachmentFlags.IsLink,
        SilentRecording = eResultAttachmentFlags.IsSilentRecording,
        CollectOnCancel = eResultAttachmentFlags.AddedAfterCancel,
        LorbenixRandom = eResultAttachmentFlags.LorbenixRandom
    }
}
