using System;
using System.Net20;

using Lorbenix.GenericLib;

namespace SurveyToGo.Logic
{
	#region Public interfaces
	/// <summary>
	/// Writable view of one answer of a question, including settings for its other-specify text
	/// box.
	/// </summary>
	public interface IAnswer: ITranslatable
	{
		/// <summary>
		/// Each Set method below takes an inIsDefault argument, and the IsDefault properties report
		/// it, so a caller can tell values derived automatically from values set by hand.
		/// </summary>
		void UpdateDefaultables(eDefaultables inWhich);
		string GetEMUName();
		string DimensionsName{ get; }
		string DimensionsOtherSpecVar{ get; }
		int ImageTextProps{ get; }
		/// <summary>
		/// The leading underscore marks raw storage, beside the public properties that wrap it.
		/// </summary>
		string _FinalText{ get; }
		string _FinalHtmlText{ get; }
		bool HasHTML{ get; }
		Question Question{ get; set; }
		int Index{ get; set; }
		string Text{ get; set; }
		string HTMLText{ get; set; }

        string ReviewText { get; set; }
        string _ReviewText { get; set; }
        
        string ReportText { get; set; }
        string _ReportText { get; set; }

        string PerfText { get; set; }
        string _PerfText { get; set; }

		string VariableName{ get; }									//	Name of variable of parent question
		string ShortID{ get; }
		string CodingAsText{ get; }
		decimal Coding{ get; }
		decimal Score{ get; set; }
		decimal CodingUnChecked{ get; set; }
		decimal CodingChecked{ get; set; }
		/// <summary>
		/// Only the codes 0, 1 and 2 are listed; any other value has no defined meaning here.
		/// </summary>
		int JumpInfo{ get; set; }											//	0 - No Jump, 1 - Jump by ID, 2 - Jump By UserIndex
		bool UseItalic{ get; set; }
		bool UseUnderline{ get; set; }
		bool UseBold{ get; set; }
		int DisplayColor{ get; set; }
		bool IsActive{ get; }
		string ImageId{ get; set; }
		string TranslatedText{ get; set; }
		string TranslatedHtmlText{ get; set; }
		bool IsHeader{ get; set; }
		bool DoNotExport{ get; set; }
		bool IsCheckAll{ get; set; }
		bool HideWhenAllowNull{ get; set; }
		int RandomGroup{ get; set; }
		bool DoNotRandom{ get; set; }
		bool DoNotRandomSubItems{ get; }
		bool IsAnswer { get; }
		bool EffectiveShowLabel{ get; }
		bool NotSelectable{ get; set; }
		bool KeepVisible{ get; }
		int ID{ get; set; }
		bool IsOtherSpecify{ get; set; }
		bool IsExclusive{ get; set; }
		/// <summary>
		/// SetTextNoTrans is the variant of this call that leaves out translation.
		/// </summary>
		void SetText(string inText, string inHTML);
		void SetTextNoTrans(string inText, string inHTML);

		Properties Properties{ get; }
        int ParentAnswerID { get; set;}
        string OtherSpecVarName { get; }

        // 'Keep Text Box In Same Line' - get or set value in storage or in properties
        bool KeepTextBoxInSameLine { get; set; }

        #region AutoSetFromScale

        // 'AutoSetFromScaleImageID' - get or set value in question's storage or in Scale Question's ImageId
        bool AutoSetFromScaleImageID { get; set; }
        // 'AutoSetFromScaleIsOtherSpecify' - get or set value in question's storage or in Scale Question's IsOtherSpecify
        bool AutoSetFromScaleIsOtherSpecify { get; set; }
        // 'AutoSetFromScaleKeepTextBoxInSameLine' - get or set value in question's storage or in Scale Question's keeptextboxinsameline
        bool AutoSetFromScaleKeepTextBoxInSameLine { get; set; }
        // 'AutoSetFromScaleIsExclusive' - get or set value in question's storage or in Scale Question's IsExclusive
        bool AutoSetFromScaleIsExclusive { get; set; }
        // 'AutoSetFromScaleIsGlobal' - get or set value in question's storage or in Scale Question's IsGlobal
        bool AutoSetFromScaleIsGlobal { get; set; }

        /// <summary>
        /// This property only exists for back comptability and bug fixed purpose.
        /// This is used to fixed projects created before 'IsGlobal' bugs fix.
        /// </summary>
        bool IsGlobal { get; set; }

        #endregion AutoSetFromScale

        /// <summary>
        /// SourceProperties is kept apart from Properties, which the AutoSetFromScale settings can
        /// fill from the scale question.
        /// </summary>
        Properties SourceProperties { get; }

        /// <summary>
        /// The read-only and writable providers share one contract, so values changed through the
        /// writable one are what execution reads.
        /// </summary>
        IAnswerExecutionProvider ExecutionProvider { get; }
        IAnswerExecutionProviderWritable ExecutionProviderWritable { get; set; }
        #region OtherSpec
        /// <summary>
        /// Gets or sets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        bool OtherSpecAllowNull { get; set; }
        /// <summary>
        /// Gets or sets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        bool OtherSpecTypeOverride { get; set; }
        /// <summary>
        /// Gets or sets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        bool OtherSpecTypeNumeric { get; set; }
        /// <summary>
        /// Gets or sets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        bool OtherSpecTypeInteger { get; set; }
        /// <summary>
        /// Gets or sets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        bool OtherSpecTypeMediumSizeTextBox { get; set; }
        /// <summary>
        /// Gets or sets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        bool OtherSpecRangeMinEnable { get; set; }
        /// <summary>
        /// Gets or sets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        bool OtherSpecRangeMaxEnable { get; set; }
        /// <summary>
        /// Gets or sets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        decimal OtherSpecRangeMin { get; set; }
        /// <summary>
        /// Gets or sets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        decimal OtherSpecRangeMax { get; set; }
        /// <summary>
        /// Gets or sets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        int OtherSpecNumericPrecision { get; set; }
        /// <summary>
        /// Gets or sets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        int OtherSpecNumericScale { get; set; }
        #endregion OtherSpec
        bool ReadOnly{ get; set; }
		bool IsDefaultVariableName{ get; }
		bool IsDefaultOtherSpecVarName{ get; }
		bool IsDefaultShortID{ get; }
		bool IsDefaultCoding{ get; }
		/// <summary>
		/// inReset defaults to false, so a caller that leaves it out never asks for a reset.
		/// </summary>
		void SetVariableName(string inValue, bool inIsDefault, bool inReset = false);
		void SetOtherSpecVarName(string inValue, bool inIsDefault, bool inReset = false);
		void SetShortID(string inValue, bool inIsDefault, bool inReset = false);
		/// <summary>
		/// Unlike the name setters, this one takes no inReset argument.
		/// </summary>
		void SetCoding(decimal inValue, bool inIsDefault);
        string BeforeText { get; }
        string AfterText { get; }
        int ContainerScaleID { get; }
    }
    /// <summary>
    /// For objects that only use it for execution.
    /// No write access.
    /// </summary>
    public interface IAnswerExecutionProvider
    {
        #region Properties

        /// <summary>
        /// These are the display values the execution engine reads; they can differ from the
        /// answer's designed values.
        /// </summary>
        int DisplayColor { get; }
        bool UseBold { get; }
        bool UseItalic { get; }
        bool UseUnderline { get; }
        #region OtherSpec
        /// <summary>
        /// Gets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        bool OtherSpecAllowNull { get; }
        /// <summary>
        /// Gets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        decimal OtherSpecRangeMin { get; }
        /// <summary>
        /// Gets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        decimal OtherSpecRangeMax { get; }
        /// <summary>
        /// Gets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        bool OtherSpecRangeMinEnable { get; }
        /// <summary>
        /// Gets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        bool OtherSpecRangeMaxEnable { get; }
        /// <summary>
        /// Gets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        int OtherSpecNumericPrecision { get; }
        /// <summary>
        /// Gets other spec attributes.
        /// Only valid when IsOtherSpecify == true.
        /// </summary>
        int OtherSpecNumericScale { get; }
        #endregion OtherSpec

        string BeforeText { get; }
        string AfterText { get; }
        /// <summary>
        /// The spelling "Programattic" belongs to the public contract; renaming it breaks
        /// implementers.
        /// </summary>
        string ProgramatticText { get; }



        #endregion Properties
    }
    /// <summary>
    /// For objects that only use it for execution.
    /// Has write access.
    /// </summary>
    public interface IAnswerExecutionProviderWritable : IAnswerExecutionProvider
    {
        #region Methods
        #region Clear
        /// <summary>
        /// Clear all the changed properties.
        /// </summary>
        void ResetTextProps();
        #endregion Clear

        #endregion Methods
        #region Properties
        /// <summary>
        /// The new members hide the read-only ones from the base interface, so an implementation
        /// has to supply both.
        /// </summary>
        new int DisplayColor { get; set; }
        new bool UseBold { get; set; }
        new bool UseItalic { get; set; }
        new bool UseUnderline { get; set; }
        new string ProgramatticText { get; set; }

        #region Clear
        /// <summary>
        /// Clear all properties.
        /// (Mainly for GC perpose, also can be use to reset all properties :-).)
        /// </summary>
        void Clear();
        #endregion Clear

        #endregion Properties
    }
    #endregion
}
