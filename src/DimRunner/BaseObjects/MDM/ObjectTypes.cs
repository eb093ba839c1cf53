/*
 * Defines integer enums for the metadata object model: object kinds, row/column orientation,
 * routing item kinds and expansion flags, data source kinds, variable usage bits, document join
 * options and types, and open modes. Some enums are bit sets that can be combined with OR, and the
 * rest are exclusive codes where one value is chosen.
 */
using DimRunner;

namespace DimRunner.BaseObjects.MDM
{
	/// <summary>
	/// Codes run from 0 to 52 with no member at 28, and mtUnknown sits at 65535 (0xFFFF), far above
	/// the rest. Casting 28 to this enum gives a value that has no name.
	/// </summary>
	public enum ObjectTypesConstants
	{
		mtVariable = 0,
		mtArray = 1,
		mtGrid = 2,
		mtClass = 3,
		mtElement = 4,
		mtElements = 5,
		mtLabel = 6,
		mtField = 7,
		mtHelperFields = 8,
		mtFields = 9,
		mtTypes = 10,
		mtProperties = 11,
		mtRouting = 12,
		mtContexts = 13,
		mtLanguages = 14,
		mtLevelObject = 15,
		mtVariableInstance = 16,
		mtRoutingItem = 17,
		mtCompound = 18,
		mtElementInstance = 19,
		mtElementInstances = 20,
		mtLanguage = 21,
		mtRoutingItems = 22,
		mtRanges = 23,
		mtCategories = 24,
		mtCategoryMap = 25,
		mtDataSources = 26,
		mtDocument = 27,
		mtVersion = 29,
		mtVersions = 30,
		mtVariables = 31,
		mtDataSource = 32,
		mtAliasMap = 33,
		mtIndexElement = 34,
		mtIndicesElements = 35,
		mtPages = 36,
		mtParameters = 37,
		mtPage = 38,
		mtItems = 39,
		mtContext = 40,
		mtContextAlternatives = 41,
		mtElementList = 42,
		mtGoto = 43,
		mtTemplate = 44,
		mtTemplates = 45,
		mtStyle = 46,
		mtNote = 47,
		mtNotes = 48,
		mtIfBlock = 49,
		mtConditionalRouting = 50,
		mtDBElements = 51,
		mtDBQuestionDataProvider = 52,
		mtUnknown = 65535
	}

	public enum OrientationConstants
	{
		oRow = 0,
		oCol = 1
	}

	/// <summary>
	/// Each member is a single distinct bit, so several can be OR-ed into one value and tested with
	/// AND. The enum has no Flags attribute, so ToString on a combination such as 0x0003 prints the
	/// number, not the names.
	/// </summary>
	public enum RoutingItemsFlags
	{
		riArray = 0x0001,
		riExpandedArray = 0x0002,
		riExpandedClass = 0x0004,
		riExpandedGrid = 0x0008,
		riExpandedCompound = 0x0010,
		riEmpty = 0x0020,
		riExpandedPage = 0x0040,
		riExcludeHidden = 0x0080
	}

	public enum RoutingScriptOptions
	{
		rsDefault = 0x0000,
		rsExitWithItem = 0x0001
	}

	/// <summary>
	/// Members fall into negative codes from -26 to -1 and codes from 0 to 6, and the two groups
	/// never overlap. rEmpty is the zero value, which a new field of this type holds.
	/// </summary>
	public enum RoutingTypeConstants
	{
		rSetResponse = -26,
		rIfBlock = -25,
		rObject = -24,
		rScriptLabel = -23,
		rExit = -22,
		rConditionalGoto = -21,
		rGoto = -20,
		rScriptBasicItem = -6,
		rQCItem = -5,
		rComment = -1,
		rEmpty = 0x0000,
		rVariable = 0x0001,
		rGrid = 0x0002,
		rArray = 0x0003,
		rClass = 0x0004,
		rCompound = 0x0005,
		rPage = 0x0006
	}

	public enum SourceTypeConstants
	{
		sDataField = 1,
		sExpression = 2,
		sExpressions = 4,
		sNoCaseData = 8,
		sNone = 4096
	}

	/// <summary>
	/// Several members carry the 0x0010 bit: vtSourceFile is 0x0110, vtCoding 0x0210,
	/// vtOtherSpecify 0x0410 and vtMultiplier 0x0810, so (usage &amp; vtHelperField) != 0 is true
	/// for all four. vtVariable is 0, so it can only be matched with ==, never with an AND test.
	/// </summary>
	public enum VariableUsageConstants
	{
		vtVariable = 0x0000,
		vtGrid = 0x0001,
		vtCompound = 0x0002,
		vtClass = 0x0004,
		vtArray = 0x0008,
		vtHelperField = 0x0010,
		vtSourceFile = 0x0010 | 0x0100,
		vtCoding = 0x0200 | 0x0010,
		vtOtherSpecify = 0x0400 | 0x0010,
		vtMultiplier = 0x0800 | 0x0010,
		vtFilter = 0x1000,
		vtWeight = 0x2000
	}

	public enum joinOptionConstants
	{
		joExcludeDataSources = 0x0001,
		joExcludeSystemVariables = 0x0002,
		joExcludeBaseLanguage = 0x0004,
		joExcludeRouting = 0x0008,
		joFullDataSources = 0x0010,
		joFullLCL = 0x0020,
		joDataSourcesAppendOnly = 0x0040,
		joUpdateSecondDoc = 0x0080,
		joNamespace = 0x0100,
		joFullUnversioned = 0x0200,
		joRenameConflicts = 0x0400,
		joExcludeProperties = 0x0800,
		joExcludeLabels = 0x1000,
		joIgnoreConflicts = 0x2000,
		joSkipUndoOnFail = 0x4000,
		joLeftAlternatives = 0x8000,
		joRightLabels = 0x10000,
		joRightQuestions = 0x20000
	}

	public enum joinTypeConstants
	{
		jtFull = 1,
		jtLeft = 2,
		jtRight = 3
	}

	/// <summary>
	/// These are sequential codes 1 to 3, not bits, so only one can be chosen.
	/// </summary>
	public enum openConstants
	{
		oREAD = 1,
		oREADWRITE = 2,
		oNOSAVE = 3
	}
}
