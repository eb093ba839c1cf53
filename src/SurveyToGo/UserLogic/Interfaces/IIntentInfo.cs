/*
 * Intent settings: package, action, flags, class name, extras as IVariables, and a call that sets
 * a package's launch intent.
 */
using System;

namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IIntentInfo
    {
        IVariables Extras { get; }
        string PackageName { get; set; }
        string Action { get; set; }
        int Flags { get; set; }
        string ClassName { get; set; }
        bool SetLaunchIntentForPackage(string inName);
    }
}
