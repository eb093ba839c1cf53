/*
 * One row whose DVar cells are read by column index or name.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface ITableRow
    {
        DVar this[int inIdx] { get; }
        DVar this[string inName] { get; }
    }
}
