/*
 * Adds a location ID, number and name to IPropsCollection.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface ILocationProps : IPropsCollection
    {
        int LocationID { get; }
        int LocationNum { get; }
        string LocationName { get; }
    }
}
