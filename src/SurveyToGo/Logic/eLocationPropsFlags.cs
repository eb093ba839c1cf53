/*
 * Location property bits; HideFromSurveyor is the only nonzero flag.
 */
using System;

namespace SurveyToGo.Logic
{
    [Flags()]
    public enum eLocationPropsFlags
    {
        None = 0,
        HideFromSurveyor = 1,
    } 
   
}
