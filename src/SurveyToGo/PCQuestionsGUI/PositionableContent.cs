/*
 * Holds one draggable card: its drawable content, its position (null until placed), and its
 * region.
 */
using SurveyToGo.ControlLib.Pocket;
using System.Drawing;
using SurveyToGo.Logic;

namespace SurveyToGo.PCQuestionsGUI
{
    public class PositionableContent
    {
        public IDrawable Content;
        public PointF? Position;
        public PositionTopicsOnImageRegion Region;
    }
}
