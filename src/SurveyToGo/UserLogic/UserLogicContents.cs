/*
 * Holds an array of HData handler entries together with a Source string.
 */
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.UserLogic
{
    public class UserLogicContents
    {
        public HData[] Items;
        public string Source;
    }
}
