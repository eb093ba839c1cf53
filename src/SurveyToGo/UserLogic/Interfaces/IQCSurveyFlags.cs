/*
 * Read-only quality-control state for a survey: a set of bool flags, most named By followed by a
 * cause, plus a question-count breakdown.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface IQCSurveyFlags
    {
        bool ByScript { get; }
        bool ByDuration { get; }
        bool ByReview { get; }
        bool ByNoGps { get; }
        bool ByFakeGPS { get; }
        bool TooManySessions { get; }
        bool OddHours { get; }
        bool ByRuntimeScriptError { get; }
        bool ByClockChange { get; }
        bool ByGPSTimeDifferenceDate { get; }
        bool ByGPSTimeDifferenceStale { get; }
        bool ByGPSServicesOff { get; }
        bool ByNoSilentRecordings { get; }
        bool ByDeviceRooted { get; }
        bool ByBacktracking { get; }
        bool ByGPSCapturedAtEnd { get; }
        bool FlaggedByPartialRacing { get; }
        bool ByQuestionTakingTooLong { get; }
        bool ByAnswerCode { get; }
        bool ShortOpenEnededAnswer { get; }
        bool StraightLining { get; }
        bool ByGPSAccuracy { get; }

        /// <summary>
        /// The only member that is not a bool, returning the counts as one IQCQuestionsCounts
        /// object.
        /// </summary>
        IQCQuestionsCounts QCQuestionsCounts { get; }
    }
}
