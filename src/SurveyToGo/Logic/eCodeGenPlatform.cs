/*
 * Target platform bits; General is zero, and All sets the eight low bits.
 */
using System;

namespace SurveyToGo.Logic
{
    [Flags()]
    public enum eCodeGenPlatform
    {
        General = 0,
        Web = 1,
        PC = 2,
        PocketPC = 4,
        All = 255,
    }
}
