using System;
using System.Net20;

namespace SurveyToGo.Logic
{
	#region Public interfaces
    /// <summary>
    /// Read-only counterpart of IAnswer; it gives a question through QuestionRO and properties
    /// through PropertiesRO, where IAnswer gives writable types.
    /// </summary>
    public interface IAnswerRO
    {
		string GetEMUName();
		string DimensionsName{ get; }
		string DimensionsOtherSpecVar{ get; }
		int ImageTextProps{ get; }
		string _FinalText{ get; }
		string _FinalHtmlText{ get; }
		bool HasHTML{ get; }
		IQuestionRO QuestionRO { get; }
		int Index{ get; }
		string Text{ get; }
		string HTMLText{ get; }
		string VariableName{ get; }									//	Name of variable of parent question
		string CodingAsText{ get; }
		decimal Coding{ get; }
		decimal Score{ get; }
		decimal CodingUnChecked{ get; }
		decimal CodingChecked{ get; }
		/// <summary>
		/// Same codes as IAnswer.JumpInfo: 0 no jump, 1 by ID, 2 by user index.
		/// </summary>
		int JumpInfo{ get; }												//	0 - No Jump, 1 - Jump by ID, 2 - Jump By UserIndex
		bool UseItalic{ get; }
		bool UseUnderline{ get; }
		bool UseBold{ get; }
		int DisplayColor{ get; }
		bool IsActive{ get; }
		string ImageId{ get; }
		string TranslatedText{ get; }
		string TranslatedHtmlText{ get; }
		bool IsHeader{ get; }
		bool DoNotExport{ get; }
		int RandomGroup{ get; }
		bool DoNotRandom{ get; }
		bool DoNotRandomSubItems{ get; }
		bool IsAnswer { get; }
		bool EffectiveShowLabel{ get; }
		bool NotSelectable{ get; }
		bool KeepVisible{ get; }
		int ID{ get; }
		bool IsOtherSpecify{ get; }
		bool IsExclusive{ get; }

        IPropertiesRO PropertiesRO { get; }
        int ParentAnswerID { get; }
        string OtherSpecVarName { get; }

        // 'Keep Text Box In Same Line' - in properties
        bool KeepTextBoxInSameLine { get; }

        // 'AutoSetFromScaleImageID' - in Scale Question's ImageId
        bool AutoSetFromScaleImageID { get; }
        // 'AutoSetFromScaleIsOtherSpecify' - in Scale Question's IsOtherSpecify
        bool AutoSetFromScaleIsOtherSpecify { get; }
        // 'AutoSetFromScaleKeepTextBoxInSameLine' - in Scale Question's keeptextboxinsameline
        bool AutoSetFromScaleKeepTextBoxInSameLine { get; }
        // 'AutoSetFromScaleIsExclusive' - in Scale Question's IsExclusive
        bool AutoSetFromScaleIsExclusive { get; }
        // 'AutoSetFromScaleIsGlobal' - in Scale Question's IsGlobal
        bool AutoSetFromScaleIsGlobal { get; }
        /// <summary>
        /// This property only exists for back comptability and bug fixed purpose.
        /// This is used to fixed projects created before 'IsGlobal' bugs fix.
        /// </summary>
        bool IsGlobal{ get; }

        IPropertiesRO SourcePropertiesRO { get; }

        IAnswerExecutionProvider ExecutionProvider { get; }
        /// <summary>
        /// Even this read-only view returns the writable provider, so a holder of IAnswerRO can
        /// still change execution text props.
        /// </summary>
        IAnswerExecutionProviderWritable ExecutionProviderWritable { get; }
        #region OtherSpec
        /// <summary>
        /// Gets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        bool OtherSpecAllowNull{ get; }
        /// <summary>
        /// Gets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        bool OtherSpecTypeOverride{ get; }
        /// <summary>
        /// Gets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        bool OtherSpecTypeNumeric{ get; }
        /// <summary>
        /// Gets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        bool OtherSpecTypeInteger{ get; }
        /// <summary>
        /// Gets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        bool OtherSpecTypeMediumSizeTextBox{ get; }
        /// <summary>
        /// Gets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        bool OtherSpecRangeMinEnable{ get; }
        /// <summary>
        /// Gets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        bool OtherSpecRangeMaxEnable{ get; }
        /// <summary>
        /// Gets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        decimal OtherSpecRangeMin{ get; }
        /// <summary>
        /// Gets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        decimal OtherSpecRangeMax{ get; }
        /// <summary>
        /// Gets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        int OtherSpecNumericPrecision{ get; }
        /// <summary>
        /// Gets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        int OtherSpecNumericScale{ get; }
        #endregion OtherSpec
        bool ReadOnly{ get; }
		bool IsDefaultVariableName{ get; }
		bool IsDefaultOtherSpecVarName{ get; }
		bool IsDefaultShortID{ get; }
		bool IsDefaultCoding{ get; }
        string BeforeText { get; }
        string AfterText { get;  }

    }
    #endregion
}
