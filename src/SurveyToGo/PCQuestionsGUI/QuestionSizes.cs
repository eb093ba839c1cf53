/*
 * Holds shared pixel sizes for PC question layout; SetQuestionSize resets the maximum question
 * height and derives the text-panel height from it.
 */
using System.Drawing;

namespace SurveyToGo.PCQuestionsGUI
{
    class QuestionSizes
    {
        public static int kPCQuestionControlPanelsDelta = 2;
        public static int kPCQuestionControlDelta = 23;
        /// <summary>
        /// Set once when the class is first used, so later changes to the two deltas above leave it
        /// unchanged.
        /// </summary>
        public static int kPCQuestionControlLabelsDelta = QuestionSizes.kPCQuestionControlPanelsDelta + QuestionSizes.kPCQuestionControlDelta; //2 + 23 = 25

        public static int MaxQuestionHeight = 600;
        public static int MaxQuestionTextPanelHeight = 115;

        public const int kTopBannerHeight = 64;
        public const int kCheckBoxHeight = 18;
        public const int kDeltaFromLeft = 5;
        public const int kDeltaFromTop = 3;
        public const int kErrorLabelQuestionLabelDiff = 3;
        public const int kAnswerPanelErrorLabelOrQuestionLabelDiff = 3;
        public const int kQuestionLabelBottomDiff = 5;
        public const int kQuestionBottomDiff = 8;
        public const int kFlowMargin = 3;
        public const int kExtendScreenSpace = 16;

        public static void SetQuestionSize(System.Drawing.Size inNewSize)
        {
            // Caps at 600: a height of 800 gives 600, while 480 stays 480.
            QuestionSizes.MaxQuestionHeight = inNewSize.Height > 600 ? 600 : inNewSize.Height;
            // Uses integer division: 600 gives 600/4+15 = 165, and 482 gives 120+15 = 135.
            QuestionSizes.MaxQuestionTextPanelHeight = ((QuestionSizes.MaxQuestionHeight / 4) + 15);
        }


    }
}
