/*
 * Wraps a stored survey so that its text form is the survey's name and items sort by that name.
 */
using System;
using System.Windows.Forms;
using SurveyToGo.Pocket;
using SurveyToGo.Controls.Pocket;
using SurveyToGo.Logic;
using SurveyToGo.Resources;
using System.Drawing.Imaging;
using WMPLib;
using SurveyToGo.Storing.FileSystem;

namespace SurveyToGo.Pocket.Forms
{
    internal class SurveyComboItem : IComparable
    {
        private SurveyToGo.Storing.FileSystem.FSStoreSurvey mSurvey;
        public SurveyComboItem(FSStoreSurvey inSurvey)
        {
            this.mSurvey = inSurvey;
        }

        public override string ToString()
        {
            return mSurvey.Name;
        }

        public FSStoreSurvey Survey
        {
            get { return mSurvey; }
        }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            // The cast throws if obj is another type, and a null obj fails when other is read.
            SurveyComboItem other = (SurveyComboItem)obj;            
            // String.CompareTo compares culture-sensitively, so ordering follows the current
            // culture.
            return mSurvey.Name.CompareTo(other.mSurvey.Name);
        }

        #endregion
    }
}
