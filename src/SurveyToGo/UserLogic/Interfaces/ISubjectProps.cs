/*
 * Adds a subject Name and a string ID to IPropsCollection.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface ISubjectProps : IPropsCollection
    {
        string Name { get; }
        string ID { get; }
    }
}
