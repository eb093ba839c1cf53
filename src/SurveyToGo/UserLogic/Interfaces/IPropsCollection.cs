/*
 * Read-only bag of DVar properties, reachable by name or index, with a count, the names and a
 * HasData flag.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IPropsCollection
    {
        bool HasData { get; }
        int PropCount { get; }
        string[] PropNames { get; }
        DVar this[string inPropName] { get; }
        DVar this[int inIdx] { get; }
    }
}
