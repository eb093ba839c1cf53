/*
 * Tags a method, at most once, with an eType value; since eType is a Flags enum of powers of two,
 * kinds combine, for example Question | Chapter is 5.
 */
using System;

namespace SurveyToGo.UserLogic.Impl
{
    [global::System.AttributeUsage(global::System.AttributeTargets.Method,
        AllowMultiple = false)]
    public class QRefAttribute : global::System.Attribute
    {
        public readonly eType Type;

        [Flags]
        public enum eType
        {
            Question = 1,
            QuestionExpression = 2,
            Chapter = 4,
            QuestionIndex = 8
        }

        public QRefAttribute(eType inType)
        {
            Type = inType;
        }
    }
}
