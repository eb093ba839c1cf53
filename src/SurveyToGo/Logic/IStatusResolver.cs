/*
 * Declares a contract that turns eSubjectStatus values into display text, chosen by a Hebrew
 * switch or by an explicit CultureInfo. It also reports which statuses are ever shown, moved to or
 * moved from.
 */
using System.Globalization;

namespace SurveyToGo.Logic
{
    // provides dynamic translation candability for any number of languages

    public interface IStatusResolver
    {
        string GetStatusString(eSubjectStatus inStatus, bool inUseHebrew);
        /// <summary>
        /// This overload takes the culture explicitly; the two-argument overload leaves the culture
        /// choice to the implementation.
        /// </summary>
        string GetStatusString(eSubjectStatus inStatus, bool inUseHebrew, CultureInfo inInfo);
        CultureInfo[] GetStatusLangs();
        bool IsStatusTranslatedInCurrLang(eSubjectStatus inStatus, bool inUseHebreew);
        eSubjectStatus[] GetStatusesFilterCustom(bool inUseHebrew);

        bool IsStatusEverShown(eSubjectStatus inStatus);
        bool IsStatusEverMovedTo(eSubjectStatus inStatus);
        bool IsStatusEverMovedFrom(eSubjectStatus inStatus);

        eSubjectStatus[] StatusesThatAreNeverMovedTo { get; }
        eSubjectStatus[] StatusesThatAreNeverMovedFrom { get; }
        eSubjectStatus[] StatusesThatAreNeverShown { get; }
    }

}
