/*
 * Read-only table of ITableRow rows, with column names mapped to and from indices.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface ITable
    {
        int RowCount { get; }
        int ColumnCount { get; }
        string GetColumnName(int inColumnIdx);
        int GetColumnIndex(string inColumnName);
        ITableRow this[int idx] { get; }
    }
}
