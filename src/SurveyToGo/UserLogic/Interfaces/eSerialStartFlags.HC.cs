/*
 * Bit flags for a serial start; PauseFile (0x1) and AppendFile (0x2) can combine as 0x3.
 */
using System;

namespace SurveyToGo.UserLogic.Interfaces
{
    [Flags]
    public enum eSerialStartFlags
    {
        None = 0,
        PauseFile = 0x1,
        AppendFile = 0x2,
    }
}
