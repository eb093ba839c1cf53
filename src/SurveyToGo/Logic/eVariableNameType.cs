/*
 * Packs three independent choices into one value, with gaps between the groups. The First_ members
 * use bits 0 to 2, Second_ bits 11 to 12, and Third_ bits 22 to 24, so one member from each group
 * can be ORed together. Example: First_QuestionShortID | Second_QID | Third_Coding = 2 + 4096 +
 * 16777216 = 16781314. The Description attributes hold display text.
 */
using System;


namespace SurveyToGo.Logic
{
    /// <summary>
    /// From where the variable name should be taken?
    /// </summary>
    [Flags]
    public enum eVariableNameType
    {
        Nothing = 0,
        
        // First
        [System.ComponentModel.Description("Question Index")]
        First_QuestionIndex        = 1,
        [System.ComponentModel.Description("Question Short ID")]
        First_QuestionShortID      = 2,
        [System.ComponentModel.Description("Question Variable Name")]
        First_QuestionVariable     = 4,

        // Second
        [System.ComponentModel.Description("Nothing")]
        Second_Nothing         = 1 << 11,
        [System.ComponentModel.Description("Question ID")]
        Second_QID             = 1 << 12,

        // Thired
        [System.ComponentModel.Description("Answer/Topic Index")]
        Third_Index            = 1 << 22,
        [System.ComponentModel.Description("Answer/Topic ID")]
        Third_ID               = 1 << 23,
        [System.ComponentModel.Description("Answer/Topic Coding")]
        Third_Coding           = 1 << 24,
    }
}
