/*
 * Declares the handler kinds for questions, chapters and snippets, the snippet types, and the
 * comparison operators, with every enum marked HideMe and DescriptionAttribute supplying display
 * text for most members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SurveyToGo.UserLogic.Impl
{
    [HideMe]
    public enum eQuestionHandlerType
    {
        [DescriptionAttribute("Entrance Rule")] eqhtEntranceRule,
        [DescriptionAttribute("Jump Rule")] eqhtJumpingRule,
        [DescriptionAttribute("Validation Rule")] eqhtValidationRule,
        [DescriptionAttribute("Expression")] eqhtExpression,
        [DescriptionAttribute("Start")] eqhtStart,
        [DescriptionAttribute("End")] eqhtEnd,
        /// <summary>
        /// eqhtLast has no description; as the final implicit value it is 6, the number of question
        /// handler kinds above it.
        /// </summary>
        eqhtLast
    }

    [HideMe]
    public enum eChapterHandlerType
    {
        [DescriptionAttribute("Loop Condition")] echtLoopCondition,
        [DescriptionAttribute("Entrance Rule")] echtEntranceRule,
        [DescriptionAttribute("Start")] echtStart,
        [DescriptionAttribute("End")] echtEnd,
        [DescriptionAttribute("Iteration Start")] echtStartIteration,
        [DescriptionAttribute("Iteration End")] echtEndIteration,
        [DescriptionAttribute("Iteration Break")] echtBreakIteration,
        [DescriptionAttribute("Iteration Enter")] echtEnterIteration,
        /// <summary>
        /// echtLast is 8, the number of chapter handler kinds above it.
        /// </summary>
        echtLast
    }

    [HideMe]
    public enum eHandlerType
    {
        ehtQuestion,
        ehtChapter,
        ehtSnippet,
        /// <summary>
        /// ehtLast is 3, the number of handler owners above it.
        /// </summary>
        ehtLast
    }

    [HideMe]
    public enum eSnippetType
    {
        [DescriptionAttribute("Quota Expression")] estBucket,
        [DescriptionAttribute("Text Replacement")] estTextReplacement,
        [DescriptionAttribute("List Source")] estListSource,
        [DescriptionAttribute("Custom Action")] estCustomAction,
        [DescriptionAttribute("Attachment Source")] estAttachmentSource,
        /// <summary>
        /// estLast is 5, the number of snippet types above it.
        /// </summary>
        estLast
    }

    [HideMe]
    public enum eComparisonOps
    {
        /// <summary>
        /// Values run from 0 for Lesser to 10 for Any, and unlike the other enums this one has no
        /// closing Last member.
        /// </summary>
        Lesser,             // <
		Greater,            // >
		EqualsLesser,       // <=
		EqualsGreater,      // >=
		Equals,             // =
        NotEquals,          // <>
        Contains,           // "abcdef" contains "cd"
        NotContains,        // "abcdef" NOT contains "cd"
        Answered,
        NotAnswered,
        Any
    }
}
