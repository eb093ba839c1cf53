/*
 * One list entry with settable Text and Value strings.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IListSourceItem
    {
        string Text { get; set; }
        string Value { get; set; }
    }
}
