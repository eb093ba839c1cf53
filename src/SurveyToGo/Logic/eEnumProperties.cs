/*
 * One multi-value option, tied to an eSurveyFlags5 flag with eCAWIFlipyFlip.Default.
 */
namespace SurveyToGo.Logic
{
    public enum eEnumProperties
    {
        [EnumPropertyCustomField(eSections.CAWI, "Flattern table on the same page", eSurveyFlags5.CAWIFlipyFlip_Enable, eCAWIFlipyFlip.Default, true)]
        CAWIFlipyFlip = 0,
    }
}
