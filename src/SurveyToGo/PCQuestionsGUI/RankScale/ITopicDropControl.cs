/*
 * Lets a rank-scale drop area accept or give up topic buttons for its answer.
 */
using System.Windows.Forms;
using SurveyToGo.Logic;


namespace SurveyToGo.PCQuestionsGUI.RankScale
{
    public interface ITopicDropControl
    {
        bool RemoveTopic(ExtendedWrappingButton inButton);
        bool AddTopic(ref ExtendedWrappingButton inButton);
        IAnswer Answer { get; }
    }
}
