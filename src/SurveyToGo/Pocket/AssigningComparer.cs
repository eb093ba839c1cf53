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

        public int Compare(object x, object y)
        {
            int Rslt = 0;
            try
            {
                Assigning Assi1 = x as Assigning;
                Assigning Assi2 = y as Assigning;
                if (Assi1 != null && Assi2 != null)
                {
                    Rslt = Assi1.SubjectName.CompareTo(Assi2.SubjectName);
                }
            }
            catch(Exception ex)
            {
                ex.ToString();
            }

            return Rslt;
        }

        #endregion
    }
}
