using System;

namespace SurveyToGo.UserLogic.Interfaces
{
    /// <summary>
    /// Constants to be used by the start up code
    /// </summary>
    public class ULConsts
    {
        /// <summary>
        /// This constant can be used to issue a general jump command!
        /// NOTE: UL supports this value switched to the Index member of AdvanceParams without
        /// any checks!!! The jump will be handled by the platform specific survey execution code!!!!!!
        /// NOTE: the new index should be calculated this formula determined by the task on the main branch :
        /// GeneralJumpIndex =(ANSWER_QUESTION_ID * 1000) + ANSWER_VALUE
        ///  So if you need to jump to answer value "asd" for question 12 then use THEN ADV(-13012000) in UL!
        /// Obviously you cant use more than 1000 responses here.. or where equal to 0 since they should be ints.
        /// 
        /// IMPORTANT!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!
        /// Note: ANSWER VALUE MUST BE AN INT VALUE or 0!!! NON NUMERIC ANSWERS OR NULL SHOULD
        /// BE MAPPED TO 0!!!!!!!!
        /// 
        /// NOTE: Need to add another -1 because CE does that automatically on execution.
        /// </summary>
        public const int kGeneralJumpIdx = -1977;
    }
}
