/*
 * Holds the enum types for controls: a combinable bit-flag set of attachment options, plus small
 * value lists for sync operations, sync status and resource string keys.
 */
using System;

namespace SurveyToGo.Pocket.Controls
{
    [Flags]
    public enum eAttachFlags
    {
        None = 0,
        AutoAdvanceMedia = 1,
        HideMediaButtons = 2,
        HideNextBack = 4,
        AutoScale = 8,
        HideDetailsToolbar = 16,
        /// <summary>
        /// Default has the value 8, the same as AutoScale, so the two names are interchangeable
        /// when combined or tested.
        /// </summary>
        Default = 8,
        AllowEmpty = 32,
        OnlySilentAudio = 64,
        WhiteBackground = 128,
        DoNotAutoAdvance = 256,
        DoNotShowOnStartup = 512,
        CustomController = 1024,
        RefreshOnLoad = 2048,
        ShowSkipButton = 4096
    }

    public enum eResStrings
    {
        lbl_SynStatBar_Results,
        lbl_SynStatBar_Surveys,
        lbl_SynStatBar_Version
    }

    public enum eSyncOperations
    {
        Results,
        Surveys,
        SoftwareVersion,
        /// <summary>
        /// Takes the value 3, which is the count of the members before it.
        /// </summary>
        NumOfOperations
    }

    public enum eSyncStatus
    {
        AllSynced
    }
}
