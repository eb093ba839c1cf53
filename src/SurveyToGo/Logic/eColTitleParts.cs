/*
 * Seven column title part codes with explicit values 0 to 6.
 */
namespace SurveyToGo.Logic
{
    public enum eColTitleParts
    {

        SID = 0,
        T = 1,
        V = 2,
        C = 3,
        QTC = 4,
        QV = 5,
        QT = 6,
    }
}
