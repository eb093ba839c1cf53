/*
 * Holds the criteria for selecting survey results. ISurveyStoreSurvey.CreateResultSearchFilter
 * creates it, and GetFilterResults and GetXmlResultsToFile consume it. Most criteria are settable
 * properties: date ranges as Start/End pairs, arrays of IDs and strings, and boolean switches.
 * Location values are the exception and go through an add/clear method pair.
 */
using System;

using SurveyToGo.ServerClientEnums;

namespace SurveyToGo.Storing
{
    public interface IResultSearchFilter
    {
        /// <summary>
        /// DateTime is a value type, so these bounds can never be null; a bound left untouched
        /// holds default(DateTime), which is DateTime.MinValue.
        /// </summary>
        DateTime UploadDateStart { get; set; }
        DateTime UploadDateEnd { get; set; }


        DateTime SubmitDateStart { get; set; }
        DateTime SubmitDateEnd { get; set; }


        /// <summary>
        /// Arrays are reference types, so any array criterion here may be null as well as empty,
        /// and the two are distinct values.
        /// </summary>
        string[] SubjectData { get; set; }

        string[] NotSubjectData { get; set; }

        Guid SurveyorID { get; set; }

        int[] SubjectIDs { get; set; }

        /// <summary>
        /// Takes an int array keyed by a string item ID, and ClearLocationValues is its counterpart
        /// for resetting them; no property exposes these values.
        /// </summary>
        void AddLocationValue(string inItemID, int[] inValues);

        void ClearLocationValues();

        int[] QuestionsToRetrieve { get; set; }

        int[] SubjectStatus { get; set; }

        DateTime ReviewDateStart { get; set; }
        DateTime ReviewDateEnd { get; set; }

        bool WithSurveyorComments { get; set; }

        bool WithReviewerComments { get; set; }
        bool WithFiltered { get; set; }
        bool WithNotCompleted { get; set; }

        bool IgnoreSubjectsWithIncompleteAttachments { get; set; }

        string[] UsersIDs { get; set; }

        int[] RoundIDs { get; set; }


        int[] ParentSubjectIDs { get; set; }

        bool TestMode { get; set; }

        DateTime VisitEndEnd { get; set; }
        DateTime VisitEndStart { get; set; }


        DateTime VisitStartEnd { get; set; }
        DateTime VisitStartStart { get; set; }

        DateTime LastModifiedStart { get; set; }
        DateTime LastModifiedEnd { get; set; }
        DateTime LastMediaModifiedStart { get; set; }
        DateTime LastMediaModifiedEnd { get; set; }

        DateTime MediaUploadedStart { get; set; }
        DateTime MediaUploadedEnd { get; set; }

        string[] ExtRefNums { get; set; }

        int[] GroupIDs { get; set; }

        bool IsCompleted { get; set; }
        bool IsFiltered { get; set; }

        string SubjStoreID { get; set; }
        string SubSubjStoreID { get; set; }
        string UserUnique { get; set; }
        int[] LocationIDs { get; set; }
        int LocationStoreID { get; set; }

        bool HasQAScore { get; set; }
        bool HasExtRefNum { get; set; }
        bool SubjectDataEqualsStatus { get; set; }

        bool CheckQAResponsibleList { get; set; }
        bool DoNotCheckSubjectStatusList { get; set; }

        /// <summary>
        /// Seven independent platform switches, one for each named client platform.
        /// </summary>
        bool PlatformAndroid { get; set; }
        bool PlatformIOS { get; set; }
        bool PlatformWeb { get; set; }
        bool PlatformPC { get; set; }
        bool PlatformEmulator { get; set; }

        bool PlatformXamarin { get; set; }
        bool PlatformMAUI { get; set; }
    }
}
