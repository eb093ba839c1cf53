/*
 * A passcode login for a survey; Expiration is nullable and the only settable member.
 */
using System;

namespace SurveyToGo.Logic
{
    #region Public interfaces
    public interface IPasscodeLogin
    {
        string Passcode { get;}
        DateTime? Expiration {get; set;}
        bool Active { get;}
        Guid SurveyID { get;}
        string Name { get;}
    }	
    #endregion
}
