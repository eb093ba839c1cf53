/*
 * Code generation option bits; NoHTML is the only nonzero one.
 */
using System;

namespace SurveyToGo.Logic
{
    [Flags()] 
    public enum eCodeGenFlags
    {
        None = 0,
        NoHTML = 1,
    }
}
