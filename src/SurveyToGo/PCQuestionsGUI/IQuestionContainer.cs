/*
 * Lets a question control ask its host for time on page, height limit and parent controls.
 */
using System;
using System.Windows.Forms;
using SurveyToGo.Logic;

namespace SurveyToGo.PCQuestionsGUI
{
    public interface IQuestionContainer
    {
        System.TimeSpan GetTimeOnPage();
        Control ContainerControl { get; }
        int GetMaxHeight();
        Panel ParentPanel { get; }
    }
}
