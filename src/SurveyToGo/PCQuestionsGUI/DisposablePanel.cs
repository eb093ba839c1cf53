/*
 * A Windows Forms panel subclass that adds no behavior of its own.
 */
using System.Windows.Forms;


namespace SurveyToGo.PCQuestionsGUI
{
    public class DisposablePanel : Panel
    {
        public DisposablePanel()
        {
        }


    }
}
