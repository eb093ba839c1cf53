/*
 * Typed collection of ReportGroup objects for one survey, backed by the "ReportGroup" table. Rows
 * are filtered to that survey's ID, and each new row becomes a ReportGroup tied to it. Read-only
 * lookups return the same objects through IReportGroupRO.
 */
using System;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
    public class ReportGroups : SurveyObjectCollection, IReportGroupsRO
    {
        public static string sTableName = "ReportGroup";

        private Survey mSurvey;

        protected override string GetTableName()
        {
            return sTableName;
        }

        protected override SurveyObject CreateNewObject()
        {
            return new ReportGroup(mSurvey);
        }

        /// <summary>
        /// Builds a row filter of the form SurveyID = '&lt;guid&gt;', limiting loaded rows to this
        /// survey.
        /// </summary>
        protected override string GetSelectStatment()
        {
            return String.Format("SurveyID = '{0}'", mSurvey.ID);
        }
       
        public ReportGroups(Survey inSurvey)
        {
            mSurvey = inSurvey;
        }

        // Access to Object in collection
        public ReportGroup this[int index]
        {
            get
            {
                return (ReportGroup)this.List[index];
            }
        }

        public void Add(ReportGroup inReportGroup)
        {
            List.Add(inReportGroup);
        }

        // Searching for Object in collection
        public ReportGroup GetReportGroupByOrder(int inOrder)
        {
            ReportGroup ret = null;
            foreach (ReportGroup rg in List)
            {
                if (rg.ReportOrder == inOrder)
                {
                    ret = rg;
                    break;
                }
            }
            return ret;
        }

        public IReportGroupRO GetReportGroupROByOrder(int inOrder)
        {
            return GetReportGroupByOrder(inOrder);
        }

        /// <summary>
        /// An out-of-range index throws from the underlying list.
        /// </summary>
        public IReportGroupRO GetReportGroup(int index)
        {
            return this[index];
        }
    }
}
