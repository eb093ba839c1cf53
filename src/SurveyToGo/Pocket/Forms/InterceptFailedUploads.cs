/*
 * Tracks files whose upload failed and shows each one as a row in a list view. FailedSubjectInfo
 * holds a file's path, upload status, subject ID and details text, and ToLine renders them as one
 * tab-separated line. FailedSubjectListViewItem owns one FailedSubjectInfo and copies its fields
 * into its own columns. Update is the way to change a row: it writes the new status, ID and
 * details into the info object, then rebuilds the columns so the row shows them.
 */
using System.Windows.Forms;

using SurveyToGo.Pocket.Forms;
using SurveyToGo.Pocket.Properties;
using SurveyToGo.Storing;
using SurveyToGo.Storing.FileSystem;

namespace SurveyToGo.Pocket.Forms
{
    /// <summary>
    /// Status record for one failed file; a SubjectID of -1 means no subject ID is known yet.
    /// </summary>
    internal class FailedSubjectInfo
    {
        public enum eStatus
        {
            New,
            Uploaded,
            Error
        }

        private int mSubjectID;
        private eStatus mStatus;
        private string mDetails;
        private string mFilePath;

        public FailedSubjectInfo(string inFilePath)
        {
            mStatus = eStatus.New;
            mFilePath = inFilePath;
            Details = string.Empty;
            // The -1 marker is what ToLine prints as an empty ID and SetItem shows as "<NONE>".
            mSubjectID = -1;
        }

        public int SubjectID 
        {
            get { return mSubjectID; }
            set { mSubjectID = value; }
        }
        
        public eStatus Status
        {
            get { return mStatus; }
            set { mStatus = value; }
        }
        
        public string FilePath
        {
            get { return mFilePath; }
            set { mFilePath = value; }
        }

        public string Details
        {
            get { return mDetails; }
            set { mDetails = value; }
        }

        /// <summary>
        /// For example, status Error, ID -1, path a.xml and details "x" give: Status: Error, tab,
        /// "SubjectID:", tab, File:"a.xml", tab, "Details: x".
        /// </summary>
        public string ToLine()
        {
            return string.Format("Status: {0}\tSubjectID:{1}\tFile:\"{2}\"\tDetails: {3}", mStatus, mSubjectID == -1 ? string.Empty : mSubjectID.ToString(), mFilePath, mDetails); 
        }
    }

    internal class FailedSubjectListViewItem : ListViewItem
    {
        private FailedSubjectInfo mFailedSubjectInfo;

        public FailedSubjectListViewItem(string inFilePath)
        {
            mFailedSubjectInfo = new FailedSubjectInfo(inFilePath);
            mFailedSubjectInfo.Status = FailedSubjectInfo.eStatus.New;
            mFailedSubjectInfo.FilePath = inFilePath;
        
            SetItem();
        }

        public FailedSubjectInfo Item
        {
            get { return mFailedSubjectInfo; }
        }

        /// <summary>
        /// Overwrites all three changeable fields in one call, then redraws the row from the
        /// updated record.
        /// </summary>
        public void Update(FailedSubjectInfo.eStatus inStatus, int inSubjectID, string inDetails)
        {
            mFailedSubjectInfo.Status = inStatus;
            mFailedSubjectInfo.Details = inDetails;
            mFailedSubjectInfo.SubjectID = inSubjectID;            
           
            SetItem();
        }

        /// <summary>
        /// Clears the sub-items before adding them, so repeated calls from the constructor and
        /// Update always give the same three columns (status, subject ID, details) instead of
        /// appending more.
        /// </summary>
        private void SetItem()
        {
            //Clear the SubItems
            this.SubItems.Clear();
            //Set the Text of the item to the file path
            this.Text = mFailedSubjectInfo.FilePath;
            //Set the sub-item - status
            this.SubItems.Add(mFailedSubjectInfo.Status.ToString());
            //Set the second sub-item - Subject ID 
            this.SubItems.Add(mFailedSubjectInfo.SubjectID != -1 ? mFailedSubjectInfo.SubjectID.ToString() : "<NONE>");
            //Set the third sub-item - details
            this.SubItems.Add(mFailedSubjectInfo.Details);
        }
    }
}
