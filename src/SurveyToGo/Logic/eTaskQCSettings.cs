/*
 * Sequential QC choices from 0 to 3, not flags, so only one applies at a time.
 */
namespace SurveyToGo.Logic
{
    /// <summary>
    /// task QC settings
    /// </summary>
    public enum eTaskQCSettings
    {
        [System.ComponentModel.Description("Do nothing")]
        None = 0,
        [System.ComponentModel.Description("Flag about out-of-boundary violation")]
        Flag = 1,
        [System.ComponentModel.Description("Prevent from starting")]
        Prevent = 2,
        /// <summary>
        /// Unlike the other three members, Inherit carries no Description attribute.
        /// </summary>
        Inherit = 3,
    }
}
