/*
 * A bit-flag set of options for a Dimensions import, each with a Description attribute giving a
 * readable label. Each base value is a single bit, so options combine with bitwise OR, and two
 * names reuse existing bits.
 */
using System;
using System.ComponentModel;

namespace SurveyToGo.DimensionsImport
{
	#region Public enums
	/// <summary>
	/// With Flags, ToString of a combined value lists the member names joined by commas instead of
	/// printing a number.
	/// </summary>
	[Flags]
	public enum eImportFlags
	{
		None = 0x000,
	    [Description("No Script Items")]            
		NoScriptItems = 0x0001,
	    [Description("Load Only Main Language")]    
		LoadOnlyMainLanguage = 0x0002,
	    [Description("Allow Nested Loops")]         
		AllowNestedLoops = 0x0004,
	    [Description("Run As Dimensions")]          
		RunAsDimensions = 0x0008,
		[Description("MDD Has HTML")]               
		MddHasHTML = 0x0010,
		/// <summary>
		/// AllowHTML has no bit of its own: it equals MddHasHTML, so setting or testing either name
		/// touches the same 0x0010 bit.
		/// </summary>
		AllowHTML = MddHasHTML,
	    [Description("From Metadata")]              
		FromMetadata = 0x0020,
		[Description("Import Images")]              
		ImportImages = 0x0040,
	    [Description("Import Images - Replace Existing Images")]
		ImportImagesReplaceExisting = 0x0080,
	    [Description("Allow Multiple Questions Grid Import")]
		AllowMultipleQuestionsGridImport = 0x0100,
		[Description("Strip HTML")]
		StripHTML = 0x0200,											//	if MddHasHTML is not provided - means HTML is overriden
		[Description("Allow HTML As Plain Text")]					
		AllowHTMLAsPlainText = StripHTML,	   						//	same as above - just here to meet everyones needs
		[Description("Force Single Grids")]							
		ForceSingleGrids = 0x0400,									//	force single grids - important for good merge result
		[Description("Use Slim Format")]
		UseSlimFormat = 0x0800,
		[Description("Non Categorical Loops As Grids")]
		NonCategoricalLoopsAsGrids = 0x1000,
		[Description("Limit Properties Import")]
		LimitPropertiesImport = 0x2000,
		[Description("Limit Properties Import Black List")]
		LimitPropertiesImportBlackList = 0x4000,
		[Description("Auto Advance")]
		AutoAdvance = 0x8000,
		/// <summary>
		/// From StripMrRef on, values pass 0xFFFF, so the enum needs its default int backing; a
		/// 16-bit backing type would not compile.
		/// </summary>
		[Description("Strip mrRef")]
		StripMrRef = 0x10000,
		[Description("Replace Codings With Value")]
		ReplaceCodingsWithValue = 0x20000,
		[Description("Import Survey Texts As Questions")]
		ImportSurveyTextsAsQuestions = 0x40000,
		[Description("Quick Routing Sync")]
		QuickRoutingSync = 0x80000,
	}
	#endregion
}
