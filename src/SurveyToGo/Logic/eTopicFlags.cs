using System;


namespace SurveyToGo.Logic
{
    /// <summary>
    /// Each member is one bit, combined with |. Bit 1024 is not used, which is why KeepVisible
    /// (512) is followed directly by ExtendScreenHidden (2048).
    /// </summary>
    [Flags]
    public enum eTopicFlags
    {
        None = 0,
        DoNotRandom = 1,        // Do not randomize ONLY if this specific entity should not be randomized.
        UseBold = 2,
        UseItalic = 4,
        UseUnderline = 8,
        Hidden = 16,
        CommentIsMandatory = 32,
        NotSelectable = 64,
        IsHeader = 128,
        DoNotRandomSubItems = 256,
        KeepVisible = 512,
        ExtendScreenHidden = 2048,
        IsOtherSpecify = 4096,
        DoNotAutoSetFromScaleIsOtherSpecify = 8192,       // Automatically sets topics linked to a list component as IsOtherSpecify
        /// <summary>
        /// The other-specify options take bits 14 through 20. Each one can be set on its own,
        /// together with IsOtherSpecify (4096).
        /// </summary>
        OtherSpecTypeOverride = 16384,
        OtherSpecTypeNumeric = 32768,
        OtherSpecTypeInteger = 65536,
        OtherSpecTypeMediumSizeTextBox = 131072,
        OtherSpecRangeMinEnable = 262144,
        OtherSpecRangeMaxEnable = 524288,
        OtherSpecAllowNull = 1048576,
        ReadOnly = 2097152,
        /// <summary>
        /// The NotIsDefault flags run from bit 22 through bit 24 and again at bit 26. Bit 25
        /// between them is AutoSetFromScaleImageID.
        /// </summary>
        NotIsDefaultVariableName = 4194304,
        NotIsDefaultOtherSpecVarName = 8388608,
        NotIsDefaultShortID = 16777216,
        AutoSetFromScaleImageID = 33554432,
        NotIsDefaultCoding = 67108864,
        DoNotExport = 134217728,
    }
}
