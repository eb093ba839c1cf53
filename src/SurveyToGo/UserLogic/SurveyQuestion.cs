/*
 * Represents a question by index and variable name, both set once in the constructor, and converts
 * implicitly to its index as an int.
 */
using System;
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic
{
    public class SurveyQuestion
    {
        private int mIndex;
        private string mVariableName;

        public int Index
        {
            get { return mIndex; }
            private set { mIndex = value; }
        }

        public string VariableName
        {
            get { return mVariableName; }
            private set { mVariableName = value; }
        }

        public SurveyQuestion(int inIndex, string inVariableName)
        {
            Index = inIndex;
            VariableName = inVariableName;
        }

        [HideMe]
        public double doubleValue()
        {
            return Index;
        }

        /// <summary>
        /// Throws NullReferenceException for a null question.
        /// </summary>
        public static implicit operator int(SurveyQuestion inQ)
        {
            return inQ.Index;
        }

        /// <summary>
        /// Checks only the runtime type: true for a boxed double or int or a SurveyQuestion, false
        /// for null or a long.
        /// </summary>
        public bool CanCompare(object r)
        {
            return r is double || r is int || r is SurveyQuestion;
        }
    }
}
