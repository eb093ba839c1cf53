/*
 * Instance flags on a uint base: five single bits from 1 to 16.
 */
using System;

namespace SurveyToGo.Logic
{
    [Flags()] 
    public enum eInstanceFlags : uint
    {
        CATIMode = 1,
        CantStopContinue = 2,
        UseQuotas = 4,
        MustFillOneOfQuotas = 8,
        SavedInSurveyXML = 16,
    }
}
