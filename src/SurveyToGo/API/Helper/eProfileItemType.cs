/*
 * Lists the value kinds a profile item can hold, numbered from 0 through 8.
 */
namespace SurveyToGo.API.Helper
{
    public enum eProfileItemType : int
    {
        String = 0,
        Enum = 1,
        FlagEnum = 2,
        Bool = 3,
        Int = 4,
        Decimal = 5,
        Class = 6,
        Color = 7,
        InlineOptions = 8,
    }
}
