using System;
using System.Drawing;
using System.Reflection;
using static SurveyToGo.Controls.Pocket.TwoLineListControl;
using SurveyToGo.Storing.FileSystem;

namespace SurveyToGo.Pocket.ControlsV2
{
    /// <summary>
    /// Spezialisiertes TwoLineList ListItem fuer die Survey Seite.
    /// </summary>
    public class NewSurveyItem : ListItem, IComparable
    {

        #region Instance Variables.

        private int mAttachmentsCount;
        protected FSStoreSurvey mSurvey;
        private bool mOnlyAssignment = false;
        private bool mIsValid = false;

        private static Bitmap sBadIcon = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.Pocket.Graphics.survey_invalid.png"));
        private static Bitmap sGoodIcon = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.Pocket.Graphics.survey_valid.png"));

        #endregion

        #region Constructor.

        /// <summary>
        /// Erstellt eine SurveyItem.
        /// </summary>
        /// <param name="inSurvey">Eine Survey.</param>
        public NewSurveyItem(SurveyToGo.Storing.FileSystem.FSStoreSurvey inSurvey, int inAttachmentsCount)
        {
            mSurvey = inSurvey;
            mAttachmentsCount = inAttachmentsCount;
        }

        /// <summary>
        /// Erstellt eine SurveyItem.
        /// </summary>
        /// <param name="inSurvey">Eine Survey.</param>
        public NewSurveyItem(SurveyToGo.Storing.FileSystem.FSStoreSurvey inSurvey, int inAttachmentsCount, bool inOnlyAssignment)
            : this(inSurvey, inAttachmentsCount)
        {
            mOnlyAssignment = inOnlyAssignment;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Get/Set das Survey object.
        /// </summary>
        public FSStoreSurvey Survey
        {
            get { return mSurvey; }
            set { mSurvey = value; }
        }

        /// <summary>
        /// Get Eigenschaft fuer "nur SurveyAssignments" Anzeige.
        /// </summary>
        public Boolean OnlyAssignment
        {
            get
            {
                return mOnlyAssignment;
            }
        }

        /// <summary>
        /// Get den Namen des Survey.
        /// </summary>
        public string SurveyName
        {
            get
            {
                return mSurvey.Name;
            }
        }

        /// <summary>
        /// Get die Anzahl der Befragten, die zu dieser Survey gehoeren.
        /// </summary>
        public int SubjectsCount
        {
            get
            {
                if (mSurvey == null)
                {
                    return 0;
                }
                return UILogic.Instance.GetSurveyResultCount(mSurvey.ID);
            }
        }

        /// <summary>
        /// Get die Anzahl der Anlagen des Befragten.
        /// </summary>
        public int AttachmentsCount
        {
            get
            {
                return mAttachmentsCount;
            }
            set
            {
                mAttachmentsCount = value;
            }
        }

        /// <summary>
        /// Get die Version des Survey.
        /// </summary>
        public int SurveyVersion
        {
            get
            {
                if (mSurvey == null)
                {
                    return 0;
                }
                return mSurvey.Version;
            }
        }

        /// <summary>
        /// Get/Set die Gueltigkeit der Survey
        /// </summary>
        public bool IsValid
        {
            get
            {
                return mIsValid;
            }
            set
            {
                mIsValid = value;
            }
        }

        /// <summary>
        /// Get/Set das Icon.
        /// </summary>
        public Image Icon
        {
            get
            {
                if (!mIsValid) return sBadIcon;
                return sGoodIcon;
            }
            set
            {
            }
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// Vergleich 2 SurveyItems.
        /// </summary>
        /// <param name="obj">Das SurveyItem.</param>
        public int CompareTo(object obj)
        {
            NewSurveyItem ci = (NewSurveyItem)obj;

            //sort by name
            int res = this.mSurvey.Name.CompareTo(ci.mSurvey.Name);

            if (this.OnlyAssignment && ci.OnlyAssignment || (!this.OnlyAssignment && !ci.OnlyAssignment))
            {
                return res;
            }
            else
            {
                if (OnlyAssignment)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
        }

        #endregion
    }
}
