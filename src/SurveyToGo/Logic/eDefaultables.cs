/*
 * Defaultable field bits; All is 15, the union of all four.
 */
using System;

namespace SurveyToGo.Logic
{
    [Flags()]
    public enum eDefaultables
    {
        Coding = 1,
        ShortID = 2,
        VariableName = 4,
        OtherSpecVarName = 8,
        All = 15,
    }
}
