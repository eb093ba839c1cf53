/*
 * Defines the integer enumerations shared by the runner and the quota and metadata interfaces,
 * nested in the DimEnums namespace. Most number their members from 0 upward. CategoryAttributes,
 * OffPathDataModes and FontEffects carry [Flags], so their members combine bitwise. Several enums,
 * such as QuotaStatus and InterviewStatus, have no member equal to 0.
 */
using System;
namespace SurveyToGo.Dimensions.Runner
{
	namespace DimEnums
	{
		public enum TerminateStatus
		{
			tsCompleted = 0,
			tsScriptStopped = 1,
		}
		public enum LoopIterations
		{
			/// <summary>
			/// Its single member is -1, so default(LoopIterations), which is 0, has no name.
			/// </summary>
			New = -1,
		}
		public enum AudioControlPositions
		{
			cpLeft = 0,
			cpRight = 1,
			cpTop = 2,
			cpBottom = 3,
		}
		public enum BorderStyles
		{
			bsNone = 0,
			bsSolid = 1,
			bsDouble = 2,
			bsGroove = 3,
			bsRidge = 4,
			bsInset = 5,
			bsOutset = 6,
		}
		/// <summary>
		/// Bits combine: caExclusive | caDK is 0x0009, and caNone (0) is the value with no
		/// attribute set.
		/// </summary>
		[System.Flags]
		public enum CategoryAttributes: int
		{
			caNone = 0,
			caExclusive = 0x0001,
			caOther = 0x0002,
			caFixed = 0x0004,
			caDK = 0x0008,
			caNA = 0x0010,
			/// <summary>
			/// Shares the 0x0010 bit with caNA, so once stored the two names cannot be told apart.
			/// </summary>
			caNR = caNA,
			caREF = 0x0020,
			caUser = 0x0040,
		}
		public enum CategoryStyleTypes
		{
			csSingle = 0,
			csMulti = 1,
			csExclusive = 2,
			csList = 3,
		}
		public enum CategoryTypes
		{
			ctCategory = 0,
			ctCategoryList = 1,
		}
		public enum CompletedTypeConstants
		{
			ctCount = 0,
			ctPercent = 1,
		}
		public enum ControlTypes
		{
			ctStatic = 0,
			ctEdit = 1,
			ctSingleLineEdit = 2,
			ctMultiLineEdit = 3,
			ctDropList = 4,
			ctComboList = 5,
			ctRadioButton = 6,
			ctCheckButton = 7,
			ctListBox = 8,
			ctListControl = 9,

			ctButton = 10,
			ctDate = 11,
			ctTime = 12,
			ctDateTime = 13,
			ctPassword = 14,
			ctXML = 15,
			ctRange = 16,
			ctNumber = 17,
			ctEmail = 18,
			ctUrl = 19,
			ctPhoneNumber = 20,
			ctDateTimeLocal = 21,
			ctColor = 22,
		}
		public enum CursorTypes
		{
			crAuto = 0,
			crCrossHair = 1,
			crDefault = 2,
			crPointer = 3,
			crMove = 4,
			crEResize = 5,
			crNEResize = 6,
			crNResize = 7,
			crNWResize = 8,
			crWResize = 9,
			crSWResize = 10,
			crSResize = 11,
			crSEResize = 12,
			crText = 13,
			crWait = 14,
			crHelp = 15,			
		}
		/// <summary>
		/// Values 1 to 7 line up with the like-named QuestionStyleTypes members (mtLong and qsLong
		/// are both 1, mtBoolean and qsBoolean both 7); at 8 the two enums diverge.
		/// </summary>
		public enum DataTypeConstants
		{
			mtNone = 0,
			mtLong = 1,
			mtText = 2,
			mtCategorical = 3,
			mtObject = 4,
			mtDate = 5,
			mtDouble = 6,
			mtBoolean = 7,
			/// <summary>
			/// TypeLibVar with FHidden marks mtLevel as hidden when the enum is exported to a COM
			/// type library; it stays usable from C#.
			/// </summary>
			[System.Runtime.InteropServices.TypeLibVar(System.Runtime.InteropServices.TypeLibVarFlags.FHidden)]
			mtLevel = 8,
		}
		public enum ElementAlignments
		{

			eaDefault = 0,
			eaRight = 1,
			eaNewLine = 2,
		}
		public enum GridStyleTypes
		{
			gsCell = 0,
			gsAltRow = 1,
			gsAltCol = 2,
			gsRowHeader = 3,
			gsColHeader = 4,
			gsAltRowHeader = 5,
			gsAltColHeader = 6,
		}
		public enum ImagePositions
		{
			ipLeft = 0,
			ipRight = 1,
			ipTop = 2,
			ipBottom = 3,
			ipImageOnly = 4,
			ipNone = 5,
		}
		public enum GlobalQuestionPositions
		{
			gqpTop = 1,
			gqpBottom = 2,
		}
		public enum InterviewModes
		{
			imWeb = 0,
			imPhone = 1,
			imLocal = 2,
			imDataEntry = 3,
		}
		public enum LabelStylesTypes
		{
			lsQuestion = 0,
			lsCategory = 1,
			lsBanner = 2,
			lsError = 3,
			lsNavigation = 4,
			lsTitle = 5,
		}
		/// <summary>
		/// Values are single bits but the enum lacks [Flags], so a mix such as lgError | lgFatal
		/// (0x000C) is legal yet prints as 12 from ToString.
		/// </summary>
		public enum LogLevels: int
		{
			lgNone = 0,
			lgInfo = 0x0001,
			lgWarning = 0x0002,
			lgError = 0x0004,
			lgFatal = 0x0008,
			lgTrace = 0x0010,
			lgMetric = 0x0020,
			lgScript = 0x0040,
		}
		public enum NavigationTypes
		{
			/// <summary>
			/// nvNone is 0xFFFF (65535), set apart from the 0 to 5 run of the other members.
			/// </summary>
			nvNone = 0xFFFF,
			nvNext = 0,
			nvPrev = 1,
			nvFirst = 2,
			nvLast = 3,
			nvGoto = 4,
			nvStop = 5,
		}
		/// <summary>
		/// dmClearOnExit is 0, so it is the value when no bit is set and HasFlag(dmClearOnExit) is
		/// true for every value; dmClearOnComplete | dmClearOnNavigateBack gives 5.
		/// </summary>
		[System.Flags]
		public enum OffPathDataModes
		{
			dmClearOnExit = 0,
			dmClearOnComplete = 1,
			dmKeep = 2,
			dmClearOnNavigateBack = 4,
		}
		public enum OrderConstants
		{
			oNormal = 0,
			oRandomize = 1,
			oRotate = 2,
			oReverse = 3,
			oAscending = 4,
			oDescending = 5,
			oCustom = 6,
		}
		public enum Orientations
		{
			orDefault = 0,
			orRow = 1,
			orColumn = 2,
		}
		public enum PostReturnTypes
		{
			mrInterviewReturnXMLDOM = 1,
			mrInterviewReturnXMLString = 2,
		}
		public enum PublishOptions
		{
			poUpdateExistingDefinitions = 1,
		}
		public enum QuestionStyleTypes
		{
			qsInfo = 0,
			qsLong = 1,
			qsText = 2,
			qsCategorical = 3,
			qsObject = 4,
			qsDate = 5,
			qsDouble = 6,
			qsBoolean = 7,
			qsLoopCategorical = 8,
			qsLoopNumeric = 9,
			qsCompound = 10,
			qsBlock = 11,
			qsOther = 12,
			qsPage = 13,
		}
		public enum QuestionTypes
		{
			qtSimple = 0,
			qtLoopCategorical = 1,
			qtLoopNumeric = 2,
			qtCompound = 3,
			qtBlock = 4,
			qtPage = 5,
			qtDerived = 6,
		}
		public enum QuotaFlags
		{  
			qfNone = 0,  
			qfAllowOverQuota = 1,  
			qfCounter = 2, 
		}
		/// <summary>
		/// Type of the Mode argument to IQuotaGroup.Pend2 and IQuotas.Pend, and of the PendMode and
		/// PendModeForAll properties.
		/// </summary>
		public enum QuotaPendModes
		{
			qpNormal = 0,
			qpPriority = 1,
			qpRandom = 2,
			qpLeastFull = 3,
			qpLeastFullCompletes = 4,
		}
		/// <summary>
		/// Members are distinct bits, so a combination such as qrOverTarget | qrWasPended (4097)
		/// can be split by masking, though the enum lacks [Flags] and 4097 has no name.
		/// </summary>
		public enum QuotaResultConstants
		{
			qrOverTarget = 1,
			qrBelowTarget = 2,

			qrPendingOverTarget = 4,

			qrWasPended = 4096
		}
		public enum QuotaStatus
		{
			qsActive = 1,
			qsCompleted = 2,
			qsTimedOut = 3,
			qsRolledBack = 4,
			qsReviewing = 5,
			qsRejected = 6,
			qsReset = 7,
		}
		public enum QuotaType
		{
			qtTableQuotas = 0,
			qtExpressionQuotas = 1,
		}
		public enum RecordModes
		{
			rmNone = 0,
			rmManual = 1,
			rmAuto = 2,
			rmProhibited = 3,
		}
		public enum Alignments
		{
			alDefault = 0,
			alLeft = 1,
			altCenter = 2,
			alRight = 3,
			alJustify = 4,
		}
		public enum InterviewStatus
		{
			isIdle = 1,
			isPost = 2,
			isTimedOut = 3,
			isStopping = 4,
			isComplete = 5,
			isStopped = 6,
			isShutdown = 7,
		}
		/// <summary>
		/// Each effect is its own bit, so feBold | feItalic is 0x06; there is no zero member, so a
		/// value with no effects has no name.
		/// </summary>
		[System.Flags]
		public enum FontEffects
		{
			feUnderline	    = 0x00000001,
			feItalic        = 0x00000002,
			feBold          = 0x00000004,
			feStrikethrough = 0x00000008,
			feOverline      = 0x00000010,
			feBlink         = 0x00000020,
			feSuperscript   = 0x00000040,
			feSubscript     = 0x00000080,
		}
		public enum ValidateActions
		{
			vaAssignDefault = 0,
			vaAssignInitial = 1,
			vaRaiseError = 2,
			vaUpdateErrors = 3,
		}
		public enum VerticalAlignments
		{
			vaDefault = 0,
			vaBaseline = 1,
			vaMiddle = 2,
			vaSub = 3,
			vaSuper = 4,
			vaTextTop = 5,
			vaTextBottom = 6,
			vaTop = 7,
			vaBottom = 8,
		}

			}
}
