/*
 * Pairs display text with a value. ToString shows both, so Text "Yes" with Value "1" gives "Yes
 * [1]".
 */
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic.Interfaces
{
    [HideMe]
    public class STGListItem
    {
        public string Text;
        public string Value;

        public override string ToString()
        {
            return string.Format("{0} [{1}]", Text, Value);
        }
    }
}
