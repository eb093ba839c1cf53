/*
 * Answer data for placing topics on an image: the displayed topic order, total time on the
 * question, and a settable list of ITopicOnImagePositioning entries.
 */
using System.Collections.Generic;

namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IPositionTopicsOnImageAnswer
    {
        List<int> DisplayedTopicOrder
        {
            get;
            set;
        }

        long TotalTimeOnQuestion
        {
            get;
            set;
        }

        List<ITopicOnImagePositioning> Topics
        {
            get;
            set;
        }
    }
}
