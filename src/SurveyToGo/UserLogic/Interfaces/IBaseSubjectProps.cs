namespace SurveyToGo.UserLogic.Interfaces
{
    /// <summary>
    /// The base properties of the current subject (interview), read by name or by index.
    /// </summary>
    public interface IBaseSubjectProps : IPropsCollection
    {
    }
}
