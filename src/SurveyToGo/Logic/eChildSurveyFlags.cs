/*
 * Child survey flags that combine by bitwise OR; None is zero.
 */
using System;

namespace SurveyToGo.Logic
{
    [Flags()]
    public enum eChildSurveyFlags
    {
        None = 0,
        DontAllowEdit = 1,
        IsFollowup = 2,
    }
}
