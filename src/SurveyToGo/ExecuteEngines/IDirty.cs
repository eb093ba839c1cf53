/*
 * Declares one call, SetDirty, with no arguments and no result.
 */
namespace SurveyToGo.ExecuteEngines
{
    public interface IDirty
    {
        void SetDirty();
    }
}
