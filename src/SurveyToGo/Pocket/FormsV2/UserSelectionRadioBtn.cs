using System.Windows.Forms;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Pocket.FormsV2
{
    /// <summary>
    /// A radio button of the user selection form that carries the list item it offers.
    /// </summary>
    public class UserSelectionRadioBtn : RadioButton
    {
        #region Members
        private STGListItem mItem;
        #endregion

        #region Properties
        public STGListItem Item
        {
            get { return mItem; }
            set { mItem = value; }
        }
        #endregion
    }
}
