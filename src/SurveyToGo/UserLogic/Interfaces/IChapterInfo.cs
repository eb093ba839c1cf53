/*
 * Read-only node in a chapter tree, giving its parent, children, question indices, iterations with
 * their names, and visibility and completion state; Visible is the only settable member.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IChapterInfo
    {
        bool IsRoot { get; }
        bool HasIterations { get; }
        int QuestionTick { get; }
        int SubChapterTick { get; }
        int [] GetIterations();
        string [] GetIterationsNames();
        string GetIterationName(int inIterationIdx);
        string Name { get; }
        int ID { get; }
        int Idx { get; }
        IChapterInfo Parent { get; }
        int [] Questions { get; }
        IChapterInfo [] Children { get; }
        bool Visible { get; set; }
        bool WillNeverBeShown { get; }
        bool Completed { get; }
    }
}
