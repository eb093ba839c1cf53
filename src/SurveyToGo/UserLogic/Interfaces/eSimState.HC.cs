namespace SurveyToGo.UserLogic.Interfaces
{
    /// <summary>
    /// Unknown is 0, so an unset or uninitialised field reads as Unknown rather than as a real SIM
    /// state.
    /// </summary>
    public enum eSimState
    {
        Unknown = 0,
        Absent,
        PinRequired,     //locked part 1: requires pin,
        PukRequired,     //locked part 2, requires puk
        NetworkLocked,   //locked due to network issues
        Ready,
        NotReady,        //pin, network or oher reasons
        PermDisabled,    //locked by regulator
        CardIoError,     //failure
        CardRestricted   //network not access, service provides blocked
    }
}
