/*
 * Defines the status codes for archived-survey processing and the supported email provider kinds,
 * with Description text on the members that have display labels.
 */
using System.ComponentModel;

namespace SurveyToGo.ServerClientEnums
{
    public enum eArchivedSurveysStatus
    {
        /// <summary>
        /// Negative values are abort and reset states, New is 0, and the processing, uploading,
        /// removing and retiring stages follow in increasing order.
        /// </summary>
        [Description("Abort Failed")]
        AbortFailed = -4,
        Aborted = -3,
        Abort = -2,
        /// <summary>
        /// Reset displays as "New", while New itself and members such as Aborted, Processing and
        /// Retired carry no Description.
        /// </summary>
        [Description("New")]
        Reset = -1,
        New = 0,
        Processing = 1,
        [Description("Processing Failed")]
        ProcessingFail = 2,
        [Description("Processing Completed")]
        ProcessingSuccess = 3,
        [Description("Uploading Archive")]
        Uploading = 4,
        [Description("Uploading Failed")]
        UploadingFail = 5,
        [Description("Pending Survey Removal")]
        UploadingSuccess = 6,
        [Description("Pending Instant Removal")]
        RemoveInstantly = 7,
        [Description("Processing Removal")]
        Removing = 8,
        [Description("Removing Failed")]
        RemovingFail = 9,
        [Description("Pending Archive Removal")]
        RemovingSuccess = 10,
        Retired = 11,
        /// <summary>
        /// RetiredFail has the same display text as RemovingFail, so the two cannot be told apart
        /// by their labels alone.
        /// </summary>
        [Description("Removing Failed")]
        RetiredFail = 12
    };

    public enum eEmailProviderType
    {
        None,
        SendGrid,
        SMTPServer
    };
}
