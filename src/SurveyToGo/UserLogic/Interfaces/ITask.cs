/*
 * Read-only task details: due date, titles and names, IDs, location data, batch, coordinates with
 * grace distance, and flags; TaskData is the only settable member.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface ITask
    {
        bool HasTask { get; }
        DVar DueDate { get; }
        string Title { get; }
        string Name { get; }
        string FreeScenarioName { get; }
        int ExtRefID { get; }
        int ID { get; }

        /// <summary>
        /// HasLocationID sits beside LocationID, and DueDate, LocationName and LocationUnique are
        /// DVar values rather than plain types.
        /// </summary>
        bool HasLocationID { get; }
        int LocationID { get; }
        DVar LocationName { get; }
        DVar LocationUnique { get; }
        string TaskData { get; set; }

        IBatch Batch { get; }

        int GraceMeters { get; }

        double Latitude { get; }

        double Longitude { get; }

        bool AssignedLocation { get; }

        bool HasLocationQCFlag { get; }

        bool GraceDistanceEnabled { get; }
    }
}
