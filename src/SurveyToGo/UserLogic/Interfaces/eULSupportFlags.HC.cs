/*
 * Bit flags naming supported features, from attachments and GPS to recording, prompts and asks.
 * Each member is one bit, so they combine freely; for example, GPS | Pictures is 0xC.
 */
using System;
using SurveyToGo.UserLogic.Impl;
namespace SurveyToGo.UserLogic.Interfaces
{
    [Flags]
    [HideMe]
    public enum eULSupportFlags
    {
        None = 0x0,
        Attachments = 0x1,
        Serial = 0x2,
        GPS = 0x4,
        Pictures = 0x8,
        Video = 0x10,
        Sound = 0x20,
        Recording = 0x40,
        ExternalProcess = 0x80,
        Prompt = 0x100,
        Ask = 0x200
    }
}
