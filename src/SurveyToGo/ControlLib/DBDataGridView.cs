/*
 * Data grid view that turns on double buffering when constructed, which cuts flicker while it
 * repaints.
 */
using System.Windows.Forms;

namespace SurveyToGo.ControlLib
{
    public class DBDataGridView : System.Windows.Forms.DataGridView
    {
        public DBDataGridView()
        {
            DoubleBuffered = true;

        }
    }
}
