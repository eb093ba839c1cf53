/*
 * Builds the display row for one survey task in a two-line list and defines the order in which
 * such rows sort. The constructor stores the task and survey details, then calls Update, which
 * picks an icon from the task status and builds the row text through FormatText. Update must be
 * called again after the task changes, because Text and ImageIndex are not refreshed on their own.
 * CompareTo sorts by a status rank table, then due date, day order and location text.
 */
using System;
using System.Globalization;
using SurveyToGo.Logic;

namespace SurveyToGo.Pocket.ExtraTools
{
    public class TaskListItem : SurveyToGo.Controls.Pocket.TwoLineListControl.ListItem, IComparable
    {
        /// <summary>
        /// Sort rank for each status, indexed by the integer value of Task.Status, so it covers
        /// values 0 through 7; a smaller rank sorts earlier, so the status with value 6 (rank 0)
        /// sorts before every other status.
        /// </summary>
        private static readonly int[] kStatusOrder = { 99, 1, 2, 3, 4, 99, 00, 7 };

        private Task mTask;
        private Guid mSurveyID;
        private string mSurveyName;

        private string FormatText(string inSurveyName,
            string inLocationName, DateTime inDateTime, int inTaskID, string inTaskName)
        {
            // Fallback pattern, kept if reading the culture's date pattern throws.
            string dateFormat = "dd/MM";
            try
            {
                // Upper-casing lets one search find both "d" and "D" (and "m" and "M"); for
                // example "M/d/yyyy" becomes "M/D/YYYY", so dayIndex is 2, monthIndex is 0, and
                // the result is "MM" + separator + "dd".
                string fmt = CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern.ToUpper();
                int dayIndex = fmt.IndexOf("D");
                int monthIndex = fmt.IndexOf("M");
                // A pattern with no "D" gives dayIndex -1, which also takes the day-first branch.
                if (dayIndex < monthIndex)
                {
                    dateFormat = "dd" + CultureInfo.CurrentUICulture.DateTimeFormat.DateSeparator + "MM";
                }
                else
                {
                    dateFormat = "MM" + CultureInfo.CurrentUICulture.DateTimeFormat.DateSeparator + "dd";
                }
            }
            catch
            { }
            // For name "Visit", due date 5 March, location "Park", task ID 12 and survey "S" under
            // a day-first culture, this gives "Visit-05/03:Park 12 S"; an empty name drops the
            // "Visit-" prefix.
            return
                string.Format("{0}{1}:{2} {3} {4}"
                    , (!string.IsNullOrEmpty(inTaskName)) ? inTaskName + "-" : string.Empty
                    , inDateTime.ToString(dateFormat), inLocationName, inTaskID, inSurveyName);
        }

        public TaskListItem(Task inTask, string inSurveyName, Guid inSurveyID)
        {
            mSurveyID = inSurveyID;
            mTask = inTask;
            mSurveyName = inSurveyName;
            Update();
        }

        public void Update()
        {
            // A status with no case here keeps the ImageIndex it already had.
            switch (mTask.Status)
            {
                case eTaskStatus.Assigned:
                    ImageIndex = 0;
                    break;
                case eTaskStatus.InProgress:
                    ImageIndex = 1;
                    break;
                case eTaskStatus.SubjectDetached:
                    ImageIndex = 2;
                    break;
                case eTaskStatus.Completed:
                    ImageIndex = 3;
                    break;
                case eTaskStatus.New:
                    ImageIndex = 4;
                    break;
                case eTaskStatus.Canceled:
                    ImageIndex = 2;//incomplete
                    break;
            }
            // A null task name is passed on as empty, so FormatText adds no name prefix.
            Text = FormatText(mSurveyName, mTask.LocationText, mTask.DueDate, mTask.TaskID, (!string.IsNullOrEmpty(mTask.Name) ? mTask.Name : string.Empty));
        }

        #region properties

        public string SurveyName
        {
            get { return mSurveyName; }
            set { mSurveyName = value; }
        }

        public Guid SurveyID
        {
            get { return mSurveyID; }
            set { mSurveyID = value; }
        }

        public Task Task
        {
            get { return mTask; }
            set { mTask = value; }
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// The argument is expected to be a TaskListItem; each key is used only when all earlier
        /// keys tie.
        /// </summary>
        public int CompareTo(object obj)
        {
            TaskListItem other = obj as TaskListItem;

            int rslt = kStatusOrder[(int)Task.Status].CompareTo(kStatusOrder[(int)other.Task.Status]);
            if (rslt == 0)
            {
                rslt = Task.DueDate.CompareTo(other.Task.DueDate);
                if (rslt == 0)
                {
                    rslt = Task.DayOrder.CompareTo(other.Task.DayOrder);
                    if (rslt == 0)
                    {
                        // Last tie-breaker is the ordinary string comparison of the location
                        // texts.
                        rslt = Task.LocationText.CompareTo(other.Task.LocationText);
                    }
                }
            }
            return rslt;
        }

        #endregion
    }
}
