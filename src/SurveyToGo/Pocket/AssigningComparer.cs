/*
 * Sorts Assigning objects by their SubjectName through a non-generic IComparer, for APIs that take
 * the object-based comparer.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using SurveyToGo.Logic;



namespace SurveyToGo.Pocket
{
    public class AssigningComparer : IComparer
    {
        public AssigningComparer()
        { }

        #region IComparer Members

        /// <summary>
        /// Returns 0, meaning "equal", when either argument is null or not an Assigning, or when
        /// the comparison throws. Otherwise it returns the sign from CompareTo, so "Adams" against
        /// "Baker" gives a negative value.
        /// </summary>
        public int Compare(object x, object y)
        {
            int result = 0;
            try
            {
                Assigning assigningX = x as Assigning;
                Assigning assigningY = y as Assigning;
                if (assigningX != null && assigningY != null)
                {
                    result = assigningX.SubjectName.CompareTo(assigningY.SubjectName);
                }
            }
            catch(Exception ex)
            {
                ex.ToString();
            }

            return result;
        }

        #endregion
    }
}
