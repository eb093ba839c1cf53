/*
 * Footer option bits with no zero member; the values 1, 2 and 4 combine.
 */
using System;

namespace SurveyToGo.Logic
{
    [Flags()]
    public enum eFooterOptions
    {
        ShowHelp = 1,
        DoNotShowVersion = 2,
        DoNotShowFooter = 4,
    }
}
