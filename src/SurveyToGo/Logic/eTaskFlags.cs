/*
 * Task bit flags: None is zero and the other three use bits 0 to 2, so they combine freely.
 */
using System;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// task flags
    /// </summary>
    [Flags]
    public enum eTaskFlags
    {
        None = 0,
        DoNotAssignFilterSubjects = 1,
        CancelIfSubjectIsCanceled = 2,
        WasSetAsComplete = 4,
    }
}
