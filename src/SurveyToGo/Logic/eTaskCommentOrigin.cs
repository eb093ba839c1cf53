namespace SurveyToGo.Logic
{
    /// <summary>
    /// where a task comment was written
    /// </summary>
    public enum eTaskCommentOrigin
    {
        /// <summary>
        /// Unknown is 0, so an origin that was never set reads as Unknown. The other values are
        /// fixed explicitly.
        /// </summary>
        Unknown = 0,
        PCClient = 1,
        PPCClient = 2,
        Studio = 3,
        Android = 4,
        XamarinUWP = 5,
        XamarinAndroid = 6,
        XamarinIOS = 7,
        MAUIPC = 8,
        MAUIAndroid = 9,
        MAUIIOS = 10,
    }
}
