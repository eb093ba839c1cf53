/*
 * Builds the ordered list of export column headers for a survey by walking its chapters and their
 * iterations and emitting one or more named columns per question, chosen by question type and
 * export options. GetSurveyChapterQuestions first maps each chapter to its exportable questions;
 * RenderChaptersHeadersRecursive or its GDPR variant then walks the chapter tree, builds a title
 * format for each iteration and hands each question to RenderQuestionTitle. That method reports
 * every column through DoQuestionAddColumnName and ColumnAdded, which do nothing here and are
 * meant to be overridden to collect the columns. Titles are made with string.Format over the fixed
 * argument list in DoGetTitle, so braces are doubled wherever a result is used again as a format.
 * Question lookups are cached on the instance, and resolved title formats in a static cache
 * guarded by a mutex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;


namespace SurveyToGo.Logic
{
	/// <summary>
	/// Base for header generators: subclasses supply TextType and override the virtual hooks to
	/// record columns, while this class decides which columns exist, in what order and under what
	/// titles.
	/// </summary>
	public abstract class QuestionVariableCreator
	{
		public QuestionVariableCreator()
		{
		}

		/// <summary>
		/// Passed to every Question.GetQuestionText, GetAnswerText and GetTopicText call below, so
		/// it sets which text fills the {1}, {4} and {6} placeholders of a title.
		/// </summary>
		protected abstract eTextType TextType { get; }

		private bool mUseSimpleIterationNames;
		/// <summary>
		/// When set, GetIterationNameForVariable builds iteration prefixes from iteration indexes
		/// (GetSimpleVarPrefix) instead of iteration names, unless the chapter asks for coding
		/// format, which wins.
		/// </summary>
		public bool UseSimpleIterationNames
		{
			get { return mUseSimpleIterationNames; }
			set { mUseSimpleIterationNames = value; }
		}

		#region fields

		/// <summary>
		/// Master switch read by RenderQuestionTitle and AddAnswerDetailsTitle; the three flags
		/// below only take effect while it is true.
		/// </summary>
		protected bool mShouldExportAnyAnswerDetails;
		protected bool mShouldExportAnswerTimeStamp;
		protected bool mShouldExportDuration;
		protected bool mShouldExportAnswerVisits;
		/// <summary>
		/// Adds a second timestamp column with the _TS_InterviewTime suffix, only when answer
		/// timestamps are exported as well.
		/// </summary>
		protected bool mIncludeInterviewTimeZoneCols;
		/// <summary>
		/// Combined with SupportsExportSeparateOtherSpecify in EffectiveSeparateOtherSpecify; on
		/// its own it changes nothing.
		/// </summary>
		protected bool mSeparateOS;
		/// <summary>
		/// Variable list built on demand by GetQuestionsByVar through a
		/// SimpleQuestionVariableCreator run; null until the first lookup that the survey itself
		/// cannot answer.
		/// </summary>
		private QuestionExportInfo[] mAllQuestions;

		/// <summary>
		/// Column suffixes for image-position questions; index i here pairs with index i of the
		/// matching type array below, so the names and types arrays must keep the same length and
		/// order (5 without regions, 8 with regions).
		/// </summary>
		public static string[] sPositionTopicOnImageColumnNames = new string[]{
			"Ord", "X", "Y", "Clr", "Tm" };
		public static string[] sPositionTopicOnImageWithRegionsColumnNames = new string[]{
			"Ord", "X", "Y", "Clr", "Tm", "RIdx", "RTit", "Code"};
		/// <summary>
		/// Column kinds for the five plain position columns, all answer details, read by index
		/// alongside sPositionTopicOnImageColumnNames.
		/// </summary>
		public static eExportColumnType[] sPositionTopicOnImageColumnTypes = new eExportColumnType[]{
			eExportColumnType.AnswerDetail, eExportColumnType.AnswerDetail, eExportColumnType.AnswerDetail, eExportColumnType.AnswerDetail, 
			eExportColumnType.AnswerDetail
		};
		/// <summary>
		/// The first five entries match the plain layout; the last three mark the region index,
		/// region title and code columns as region info.
		/// </summary>
		public static eExportColumnType[] sPositionTopicOnImageWithRegionsColumnTypes = new eExportColumnType[]{
			eExportColumnType.AnswerDetail, eExportColumnType.AnswerDetail, eExportColumnType.AnswerDetail, eExportColumnType.AnswerDetail, 
			eExportColumnType.AnswerDetail, eExportColumnType.PostionTopicOnImageRegionInfo, eExportColumnType.PostionTopicOnImageRegionInfo, eExportColumnType.PostionTopicOnImageRegionInfo
		};

		// gps question will have the _LA or _LO appended to the title.
		// or other questions will have some title.

		protected const string kDefColTitle = "$V";
		/// <summary>
		/// Used by DoRenderQuestionTitle when a question replaces multi-topic variables with
		/// dimensions variables; it is resolved through ResolveColTitleFormat before use.
		/// </summary>
		protected const string kTopicDimensionsVarFormat = "$QV$V_$QV";
		/// <summary>
		/// The formats from here down to kQuestionTimeStampFormat take an already rendered column
		/// title as {0}, so a question column "Q1" gets "Q1_A", "Q1_T", "Q1_D", "Q1_V" or "Q1_TS".
		/// </summary>
		protected const string kCommentTitleFormat = "{0}_A";
		protected const string kIntervalsTitleFormat = "{0}_T";
		protected const string kQuestionDurationFormat = "{0}_D";
		protected const string kQuestionVistisFromat = "{0}_V";
		protected const string kQuestionTimeStampFormat = "{0}_TS";
		/// <summary>
		/// The GDPR formats wrap a whole title format: with "{2}" as the inner format, the PII one
		/// gives "GDPR-PII-{2}", which DoGetTitle then fills in; the single forms carry no
		/// placeholder and give a fixed title.
		/// </summary>
		protected const string kGDPRPIIFormat = "GDPR-PII-{0}";
		protected const string kGDPRConsentMulti = "GDPR-CONSENT-{0}";
		protected const string kGDPRConsentSingle = "GDPR-CONSENT";
		protected const string kGDPRUniqueMulti = "GDPR-UNIQUE-{0}";
		protected const string kGDPRUniqueSingle = "GDPR-UNIQUE";
		protected const string kQuestionTimeStampInterviewTimeFormat = "{0}_TS_InterviewTime";

		/// <summary>
		/// Joins a topic title and an answer title into one checked-flag column title for
		/// multi-topic questions, for example topic "T1" and answer "A1" give "T1|A1".
		/// </summary>
		public const string kTopicAnswerSeperator = "|";
		#endregion

		#region Overridables
		/// <summary>
		/// Return true if others spec methodologies should be enabled.
		/// </summary>
		public virtual bool CanBreakCheckedFlags
		{
			// When false, multi-select topic questions never place a separate other-specify column
			// next to each answer flag and fall back to the single other-specify layout.
			get { return true; }
		}

		public virtual bool SupportsExportSeparateOtherSpecify
		{
			// Off in the base class, which keeps EffectiveSeparateOtherSpecify false and makes
			// every ShouldExport... check below return true.
			get { return false; }
		}

		/// <summary>
		/// Return true if OS should be exported in different variables than their questions.
		/// </summary>
		public bool EffectiveSeparateOtherSpecify
		{
			// True only when the subclass supports separate other-specify export and mSeparateOS
			// is set; it switches the column filters to split question values and other-specify
			// text into different AdvancedExportColumn entries.
			get { return (SupportsExportSeparateOtherSpecify && mSeparateOS); }
		}

		/// <summary>
		/// Classifies a column kind as other-specify text, whether it is attached to the question
		/// or to a topic.
		/// </summary>
		public static bool IsOtherSpec(eExportColumnType inCol)
		{
			return inCol == eExportColumnType.OtherSpecify || inCol == eExportColumnType.OtherSpecifyTopic;
		}

		/// <summary>
		/// Returns the title to use for the GDPR PII columns
		/// </summary>
		protected virtual string GDPRPIITitle { get { return kGDPRPIIFormat; } }

		/// <summary>
		/// Returns the single title to use for the GDPR Consent columns
		/// </summary>
		protected virtual string GDPRConsentTitle { get { return kGDPRConsentSingle; } }

		/// <summary>
		/// Returns the single title to use for the Unique GDPR columns
		/// </summary>
		protected virtual string GDPRUniqueRespTitle { get { return kGDPRUniqueSingle; } }

		/// <summary>
		/// Returns the multi title to use for the GDPR Consent column
		/// </summary>
		protected virtual string GDPRConsentMoreThanOneTitle { get { return kGDPRConsentMulti; } }

		/// <summary>
		/// Returns the multi title to use for the Unique GDPR column
		/// </summary>
		protected virtual string GDPRUniqueRespMoreThanOneTitle { get { return kGDPRUniqueMulti; } }

		/// <summary>
		/// Hook for the number of _O option columns; it receives the count from RangeMax or the
		/// active answers and the total answer count, and the base keeps the first value unchanged.
		/// </summary>
		protected virtual int GetEffectiveOCount(int inCurrCount, int inAnsCount)
		{
			return inCurrCount;
		}

		/// <summary>
		/// Called once per chapter before its questions are rendered; a true result makes
		/// RenderChaptersHeadersRecursive call EndChapterHeader afterwards, so the two stay paired.
		/// </summary>
		protected virtual bool StartChapterHeader(Chapter chapter, string iterationName, int inIterationIndex)
		{
			return true;
		}

		protected virtual void EndChapterHeader(Chapter chapter, string iterationName, int inIterationIndex) { }

		/// <summary>
		/// Every column funnels through here; the base forwards only the title and type to
		/// QuestionAddColumnName, so an override that needs the answer, topic, column kind or
		/// detail name must replace this method.
		/// </summary>
		protected virtual void DoQuestionAddColumnName(string inColTitle, eQuestionType? inQType, Question inQuestion, Answer inAnswer, Topic inTopic, eExportColumnType inColType, string inAnswerDetail, Type inDetailType, int inIterationID, string inIterationValue)
		{
			QuestionAddColumnName(inColTitle, inQType);

		}

		/// <summary>
		/// The Start/Add/End checked-flag hooks bracket the per-answer flag columns of one question
		/// or topic, letting a subclass group them.
		/// </summary>
		protected virtual void StartCheckedFlagsHeaders(string inColTitle, Question inQuestion, Topic inTopic, string inIterationValue) { }

		/// <summary>
		/// Base version adds each flag as an ordinary full-answer column; the answer and topic
		/// identify which flag it is.
		/// </summary>
		protected virtual void AddCheckedFlagsHeader(string inColTitle, eQuestionType? inQType, Question inQuestion, Answer inAnswer, Topic inTopic, int inIterationIndex, string inIterationValue)
		{
			DoQuestionAddColumnName(inColTitle, inQType, inQuestion, inAnswer, inTopic, eExportColumnType.FullAnswer, null, null, inIterationIndex, inIterationValue);

		}

		protected virtual void EndCheckedFlagsHeaders(string inColTitle, Question inQuestion, Topic inTopic, int inIterationIndex, string inIterationValue) { }

		/// <summary>
		/// The Start/Add/End option hooks bracket the numbered _O1.._On columns of one multi-select
		/// question or topic.
		/// </summary>
		protected virtual void StartOptionsHeaders(string inColTitle, Question inQuestion, Topic inTopic, string inIterationValue)
		{
		}

		protected virtual void AddOptionHeader(string inColTitle, eQuestionType? inQType, Question inQuestion, Answer inAnswer, Topic inTopic, int inIterationIndex, string inIterationValue)
		{
			DoQuestionAddColumnName(inColTitle, inQType, inQuestion, inAnswer, inTopic, eExportColumnType.FullAnswer, null, null, inIterationIndex, inIterationValue);

		}

		protected virtual void EndOptionsHeaders(string inColTitle, Question inQuestion, Topic inTopic, string inIterationValue)
		{
		}

		protected virtual void QuestionAddColumnName(string inColTitle, eQuestionType? inQType)
		{
		}

		protected virtual void ColumnAdded()
		{
		}

		/// <summary>
		/// Hook deciding whether a topic of a multi-topic question gets one checked flag per answer
		/// instead of a single column; base says single column.
		/// </summary>
		protected virtual bool CodeMultiTopicsSeperatly(Topic inTopic, int inIteration, string inIterationValue)
		{
			return false;
		}

		/// <summary>
		/// Defaults to the multi-topic decision, so a subclass overriding only
		/// CodeMultiTopicsSeperatly changes both question types.
		/// </summary>
		protected virtual bool CodeMultiTopicsSelectSeperatly(Topic inTopic, int inIteration, string inIterationValue)
		{
			return CodeMultiTopicsSeperatly(inTopic, inIteration, inIterationValue);
		}

		/// <summary>
		/// Extra trigger for coding a single-choice question as checked/unchecked flags; it is also
		/// one of the triggers in ShouldExportMultSelectCheckedUnchecked.
		/// </summary>
		protected virtual bool CodeAmericanSeperatly(Question inQuestion, int inIteration, string inIterationValue)
		{
			return false;
		}

		#region Properties
		bool mNeverSeperateAmericans;
		/// <summary>
		/// Vetoes every reason to split a single-choice question into flags, checked first in
		/// ShouldCodeAmericaSeperatley.
		/// </summary>
		public bool NeverSeperateAmericans
		{
			get { return mNeverSeperateAmericans; }
			set { mNeverSeperateAmericans = value; }
		}
		#endregion

		protected virtual bool GetNeverSeperateAmericans()
		{
			return mNeverSeperateAmericans;
		}

		bool mAlwaysSeperateMultiSelect;
		/// <summary>
		/// Forces checked/unchecked layout for multi-selects and switches off the single-variable
		/// layout; the category layout then remains only where the question asks for it explicitly.
		/// </summary>
		public bool AlwaysSeperateMultiSelect
		{
			get { return mAlwaysSeperateMultiSelect; }
			set { mAlwaysSeperateMultiSelect = value; }
		}

		bool mAlwaysUseMultiSelectDefaultValues;
		/// <summary>
		/// Copied onto the helper creator in GetQuestionsByVar so that fallback lookup uses the
		/// same settings.
		/// </summary>
		public bool AlwaysUseMultiSelectDefaultValues
		{
			get { return mAlwaysUseMultiSelectDefaultValues; }
			set { mAlwaysUseMultiSelectDefaultValues = value; }
		}

		protected virtual bool GetAlwaysSeperateMultiSelect()
		{
			return mAlwaysSeperateMultiSelect;
		}

		protected virtual bool GetAlwaysUseMultiSelectDefaultValues()
		{
			return mAlwaysUseMultiSelectDefaultValues;
		}

		/// <summary>
		/// Split into flags when not vetoed and either the question asks for it or the subclass
		/// hook does; for example NeverSeperateAmericans true gives false even when CodeAnsSepartly
		/// is set.
		/// </summary>
		protected virtual bool ShouldCodeAmericaSeperatley(Question inQuestion, int inIteration, string inIterationValue)
		{
			return !GetNeverSeperateAmericans() && (inQuestion.CodeAnsSepartly || CodeAmericanSeperatly(inQuestion, inIteration, inIterationValue));
		}

		/// <summary>
		/// IE: only question and its comment
		/// </summary>
		protected virtual bool ShouldExportQuestionValue(AdvancedExportColumn inAEC)
		{
			// Without separate other-specify export this is always true; with it, only a plain
			// question-level column (question ID set, no topic, no answer, not a single-variable
			// entry) carries the value columns.
			return !EffectiveSeparateOtherSpecify || (
				inAEC.QuesID >= 0 &&
				inAEC.TopicID == -1 &&
				inAEC.AnswerID == -1 &&
				!inAEC.AsSingleVariable);
		}

		/// <summary>
		/// Single variable, or a specific thing...
		/// </summary>
		protected virtual bool ShouldExportQuestionOS(AdvancedExportColumn inAEC)
		{
			// The counterpart of ShouldExportQuestionValue: with separate other-specify export,
			// only entries pointing at a topic, an answer or a single variable produce
			// other-specify columns.
			return !EffectiveSeparateOtherSpecify || (
				inAEC.QuesID >= 0 &&
				(inAEC.TopicID != -1 ||
				inAEC.AnswerID != -1 ||
				inAEC.AsSingleVariable));
		}

		/// <summary>
		/// With separate export and a topic, the entry must name exactly this topic and this
		/// answer; without a topic it falls to the IAnswer overload, which is given the answer
		/// alone.
		/// </summary>
		protected virtual bool ShouldExportQuestionOSIAnswer(AdvancedExportColumn inAEC, Topic inTopic, Answer inIAnswer)
		{
			if (EffectiveSeparateOtherSpecify && inTopic != null)
			{
				return inAEC.QuesID >= 0 &&
				!inAEC.AsSingleVariable &&
				inTopic != null &&
				inTopic.ID == inAEC.TopicID &&
				inIAnswer != null &&
				inIAnswer.ID == inAEC.AnswerID;
			}
			else
			{
				// Overload resolution sends the Answer as an IAnswer with inAsSingleVariable
				// false, so the topic is ignored on this path.
				return ShouldExportQuestionOSIAnswer(inAEC, inIAnswer, false);
			}
		}

		/// <param name="inAsSingleVariable">Force detecting this is a single visible variable (for topic).</param>
		protected virtual bool ShouldExportQuestionOSIAnswer(AdvancedExportColumn inAEC, IAnswer inIAnswer = null, bool inAsSingleVariable = false)
		{
			if (EffectiveSeparateOtherSpecify)
			{
				if (inAEC.QuesID >= 0)
				{
					// A question-level other-specify column matches only an entry flagged as
					// single variable with no topic or answer.
					if (inIAnswer == null)
					{
						return inAEC.TopicID == -1 &&
						inAEC.AnswerID == -1 &&
						inAEC.AsSingleVariable;
					}
					else
					{
						// The && pairs bind before ||: a topic matches by topic ID with no answer
						// and the same single-variable flag, while an answer matches by answer ID
						// alone.
						return
							inIAnswer is Topic && inAEC.TopicID == inIAnswer.ID &&
							inAEC.AnswerID == -1 && inAEC.AsSingleVariable == inAsSingleVariable ||
							inIAnswer is Answer && inAEC.AnswerID == inIAnswer.ID;
					}
				}
				else
				{
					return false;
				}
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Per-topic and per-answer filter used throughout RenderQuestionTitle; the survey decides,
		/// and a false result drops every column for that item.
		/// </summary>
		protected virtual bool ShouldExportAnswerResult(Survey inSurvey, IAnswer inAnswer)
		{
			return inSurvey.ShouldExportAnswerResult(inAnswer);
		}

		/// <summary>
		/// Multimedia questions get no columns unless a subclass turns this on, checked in
		/// DoRenderQuestionTitle.
		/// </summary>
		protected virtual bool ExportMultimedia
		{
			get { return false; }
		}

		public bool TabulationExport { get; set; }

		#endregion

		#region Question Chapter Render
		/// <summary>
		/// Returns an empty prefix outside an iteration (ID below zero) or without a chapter;
		/// otherwise the chapter's iteration indexes prefixed with "I_".
		/// </summary>
		private string GetSimpleVarPrefix(Chapter inChapter, int inIterationId, string inIterationValue)
		{
			string result = string.Empty;
			if (inIterationId >= 0 && inChapter != null)
			{
				result = inChapter.GetIterationIndexes(inIterationId, inIterationValue, "I_");
			}
			return result;
		}

		/// <summary>
		/// Chooses the iteration prefix in priority order: chapter coding format, then simple index
		/// names, then iteration names. Any exception while reading the chapter's coding flag is
		/// swallowed and leaves it false.
		/// </summary>
		protected virtual string GetIterationNameForVariable(Chapter inChapter, int inIterationId, string inIterationValue)
		{
			bool useCodingForIterationExport = false;
			string iterationName = null;
			try
			{
				if (inChapter != null)
				{
					useCodingForIterationExport = inChapter.EffectiveUseCodingFormatForIterationExport;
				}
			}
			catch { }

			if (useCodingForIterationExport)
			{
				iterationName = inChapter.GetIterationCoding(inIterationId, inIterationValue, "I_");
			}
			else if (mUseSimpleIterationNames)
			{
				iterationName = GetSimpleVarPrefix(inChapter, inIterationId, inIterationValue);
			}
			else
			{
				iterationName = inChapter.GetIterationName(inIterationId, inIterationValue, "I_");
			}
			return iterationName;
		}

		/// <summary>
		/// Static form that does not consult UseSimpleIterationNames and reads names from the
		/// chapter that owns the iteration.
		/// </summary>
		public static string GetIterationNameForVariableGeneral(Chapter inChapter, int inIterationId, string inIterationValue)
		{
			bool useCodingForIterationExport = false;
			string iterationName = null;
			try
			{
				useCodingForIterationExport = inChapter.EffectiveUseCodingFormatForIterationExport;
			}
			catch { }
			// Uses the chapter itself when it iterates, its iterating ancestor when it only sits
			// under one, and otherwise the chapter itself.
			Chapter parentChapter = inChapter.HasIteration ? inChapter : inChapter.HasIterativeParent ? inChapter.GetIterationChapter() : inChapter;
			if (useCodingForIterationExport)
			{
				iterationName = parentChapter.GetIterationCoding(inIterationId, inIterationValue, "I_");
			}
			else
			{
				iterationName = parentChapter.GetIterationName(inIterationId, inIterationValue, "I_");
			}
			return iterationName;
		}

		/// <summary>
		/// Chapter titles always use the iteration name, never coding or simple indexes.
		/// </summary>
		protected virtual string GetIterationNameForChapterTitle(Chapter inChapter, int inIterationId, string inIterationValue)
		{
			return inChapter.GetIterationName(inIterationId, inIterationValue, "I_");
		}

		/// <summary>
		/// Doubles braces in the iteration prefix so string.Format treats them as text, then
		/// prepends it: prefix "I_1" and format "{2}" give "I_1_{2}", while prefix "A{x}" becomes
		/// "A{{x}}".
		/// </summary>
		protected string CreateIterationColFormat(Chapter inChapter, int inIterationID, string inIterationValue, string inColTitleFormat)
		{
			return GetIterationNameForVariable(inChapter, inIterationID, inIterationValue).Replace("{", "{{").Replace("}", "}}") + "_" + inColTitleFormat;
		}

		/// <summary>
		/// PII is hidden only when the question carries it and the subclass does not allow showing
		/// it.
		/// </summary>
		protected bool ShouldHidePII(Question inQues)
		{
			return inQues.ContainsPersonallyIdentifiableInformation && !GetShowPII();
		}

		protected bool ShouldHidePIILocation(Survey inSurvey, Subject inSubject)
		{
			return (inSurvey.GDPRSubjectLocationIsPII || (inSubject != null && inSubject.LocationIsPII)) && !GetShowPII();
		}

		/// <summary>
		/// Removal is stronger than hiding: the question is dropped from the export entirely by
		/// GetIsToExport. A GPS question counts when it is the interview location and the survey
		/// treats subject location as PII.
		/// </summary>
		protected bool ShouldRemovePII(Question inQues)
		{
			//For the export algs
			return GetDoNotExportPIIVariables() && (inQues.ContainsPersonallyIdentifiableInformation || (inQues.QuestionType == eQuestionType.eqtGPSQuestion && inQues.SetAsInterviewLocation && inQues.Survey.GDPRSubjectLocationIsPII));
		}

		/// <summary>
		/// The Get... hooks from here to GetExportOnlyQAChapters all return false in the base
		/// class, so every related option is off unless a subclass overrides it.
		/// </summary>
		protected virtual bool GetDoNotExportPIIVariables()
		{
			return false;
		}

		protected virtual bool GetShowPII()
		{
			return false;
		}

		protected virtual bool GetIsDoNotAnswerData()
		{
			return false;
		}

		protected virtual bool GetIsDoNotExportText()
		{
			return false;
		}

		protected virtual bool GetReplaceCodingsWithValue()
		{
			return false;
		}

		protected virtual bool GetIsDoNotExpOtherSpec()
		{
			return false;
		}

		protected virtual bool GetIsExportAsText()
		{
			return false;
		}

		protected virtual bool GetNeverExportAsText()
		{
			return false;
		}

		protected virtual bool GetOverrideChapterMaxExportLimit()
		{
			return false;
		}

		protected virtual bool GetExportOnlyQAChapters()
		{
			return false;
		}

		/// <summary>
		/// Wraps RenderQuestionTitle: multimedia questions are skipped unless exported, and any
		/// exception is rethrown with the question's name for context while the original is kept as
		/// the inner exception.
		/// </summary>
		protected void DoRenderQuestionTitle(AdvancedExportColumn inAEC, Question inQues, string inColTitleFormat, int inIterationIndex, string inIterationValue, bool inIsGDPR = false)
		{
			if (inQues.QuestionType != eQuestionType.eqtMultimedia || this.ExportMultimedia)
			{
				try
				{
					string colTitleFormat = inColTitleFormat;
					// The dimensions format replaces the supplied one entirely, iteration prefix
					// included.
					if (inQues.EffectiveReplaceMultiTopicVarsWithDimensionsVarsInExport)
					{
						colTitleFormat = ResolveColTitleFormat(kTopicDimensionsVarFormat, true);
					}

					// The GDPR title is built from the supplied format rather than from the
					// dimensions one, so it takes precedence over the step above.
					if (inIsGDPR)
					{
						colTitleFormat = ResolveColTileFormatGDPR(inQues, inColTitleFormat);
					}


					RenderQuestionTitle(inAEC, inQues, colTitleFormat, inIterationIndex, inIterationValue);

				}
				catch (Exception exUnknown)
				{
					// Fallback message for when building the detailed one also throws.
					string sText = "RenderQuestionTitle - unknown";
					try
					{
						sText = "RenderQuestionTitle: " + inQues.GetEMUName(inIterationValue) + " failed " + exUnknown.ToString();
					}
					catch { }
					throw new Exception(sText, exUnknown);
				}
			}
		}

		/// <summary>
		/// Maps each chapter to one AdvancedExportColumn per exportable question, in depth-first
		/// chapter order; this map is the inChapterQuestions argument of both render walks.
		/// </summary>
		public Dictionary<Chapter, List<AdvancedExportColumn>> GetSurveyChapterQuestions(Survey inSurvey)
		{
			Dictionary<Chapter, List<AdvancedExportColumn>> ques = new Dictionary<Chapter, List<AdvancedExportColumn>>();
			DoGetSurveyChapterQuestions(inSurvey.RootChapter, ques);
			return ques;
		}

		private void DoGetSurveyChapterQuestions(Chapter inChapter, Dictionary<Chapter, List<AdvancedExportColumn>> ioList)
		{
			List<AdvancedExportColumn> newColumns = new List<AdvancedExportColumn>();
			// Chapters with no exportable question get no entry at all, which is why the render
			// methods test ContainsKey before indexing. DoNotExport chapters are still visited
			// here; the render walks are what skip them.
			foreach (Question ques in inChapter.Questions)
			{
				if (this.GetIsToExport(ques))
				{
					newColumns.Add(new AdvancedExportColumn(ques.ID));
				}
			}
			if (newColumns.Count > 0)
				ioList.Add(inChapter, newColumns);
			foreach (Chapter childChapter in inChapter.Chapters)
			{
				DoGetSurveyChapterQuestions(childChapter, ioList);
			}
		}



		/// <summary>
		/// Depth-first header walk carrying the current iteration. An iterating chapter repeats its
		/// questions and all children once per exportable iteration; a plain chapter inside an
		/// iteration reuses the inherited iteration; a chapter outside any iteration renders once
		/// with ID -1.
		/// </summary>
		protected void RenderChaptersHeadersRecursive(Chapter inChapter, Dictionary<Chapter, List<AdvancedExportColumn>> inChapterQuestions,
			Survey inSurvey, int inCurIteration, string inCurIterationValue,
			string inColTitleFormat)
		{
			bool chapterHasColumns = inChapterQuestions.ContainsKey(inChapter);
			// Sets mFixVarForFormat from the survey on every call, before any title is built in
			// this chapter.
			Init(inSurvey);

			bool shouldEndHeader = StartChapterHeader(inChapter, null, -1);

			if (inChapter.HasIteration)
			{
				foreach (int curIteration in inChapter.GetIterations())
				{
					if (inChapter.IsIterationExportable(curIteration, this.GetOverrideChapterMaxExportLimit()))
					{
						// Extends the inherited iteration value with this chapter's iteration, so
						// nested iterating chapters build up a compound value that is passed down
						// to children.
						string curIterationsValue = ChapterIterationValueBase.AddIterationToIterationValue(inCurIterationValue, inChapter.ID, curIteration);

						if (chapterHasColumns)
						{
							// The prefix goes onto the format for this chapter's own questions
							// only; children receive the unprefixed inColTitleFormat and build
							// their own prefix from the compound value.
							string colTitleFormat = CreateIterationColFormat(inChapter, curIteration, curIterationsValue, inColTitleFormat);
							foreach (AdvancedExportColumn curCol in inChapterQuestions[inChapter])
							{
								Question curQuestion = GetQuestionById(inSurvey, curCol.QuesID);
								// Rechecked because the map was built earlier, and GetQuestionById
								// can return null for an unknown ID, which GetIsToExport rejects.
								if (GetIsToExport(curQuestion))
								{
									DoRenderQuestionTitle(curCol, curQuestion, colTitleFormat, curIteration, curIterationsValue);
								}
							}
						}

						foreach (Chapter childChapter in inChapter.Chapters)
						{
							if (!childChapter.DoNotExport)
							{
								RenderChaptersHeadersRecursive(childChapter, inChapterQuestions, inSurvey,
								curIteration, curIterationsValue,
								inColTitleFormat);
							}
						}
					}
				}
			}
			else if (!string.IsNullOrEmpty(inCurIterationValue))
			{
				// A non-iterating chapter takes its prefix from the chapter that owns the
				// iteration, using the inherited iteration ID and value.
				string prefixForIteration = GetIterationNameForVariable(inChapter.GetIterationChapter(), inCurIteration, inCurIterationValue);
				prefixForIteration = prefixForIteration.Replace("{", "{{").Replace("}", "}}");
				if (chapterHasColumns)
				{
					foreach (AdvancedExportColumn curCol in inChapterQuestions[inChapter])
					{
						Question curQuestion = GetQuestionById(inSurvey, curCol.QuesID);
						if (GetIsToExport(curQuestion))
						{
							string origTitle = inColTitleFormat;
							// The format is prefixed only for this call and restored straight
							// after, so the prefix is not added twice and children receive the
							// plain format.
							inColTitleFormat = prefixForIteration + "_" + inColTitleFormat;
							DoRenderQuestionTitle(curCol, curQuestion, inColTitleFormat, inCurIteration, inCurIterationValue);
							inColTitleFormat = origTitle;
						}
					}
				}
				foreach (Chapter childChapter in inChapter.Chapters)
				{
					if (!childChapter.DoNotExport)
					{
						RenderChaptersHeadersRecursive(childChapter, inChapterQuestions, inSurvey,
							inCurIteration, inCurIterationValue,
							inColTitleFormat);
					}
				}
			}
			else
			{
				if (chapterHasColumns)
				{
					foreach (AdvancedExportColumn curCol in inChapterQuestions[inChapter])
					{
						Question curQuestion = GetQuestionById(inSurvey, curCol.QuesID);
						if (GetIsToExport(curQuestion))
						{
							// -1 and an empty value mark the question as outside any iteration,
							// which also sends its children down this same branch.
							DoRenderQuestionTitle(curCol, curQuestion, inColTitleFormat, -1, string.Empty);
						}
					}
				}
				foreach (Chapter childChapter in inChapter.Chapters)
				{
					if (!childChapter.DoNotExport)
					{
						RenderChaptersHeadersRecursive(childChapter, inChapterQuestions, inSurvey,
							-1, string.Empty,
							inColTitleFormat);
					}
				}
			}
			// Closes the header only if StartChapterHeader asked for it, so subclasses can skip
			// the pairing.
			if (shouldEndHeader)
			{
				EndChapterHeader(inChapter, null, -1);
			}
		}

		/// <summary>
		/// Mirrors RenderChaptersHeadersRecursive for GDPR respondent-detail questions only,
		/// rendered with GDPR titles. It does not call Init or the chapter header hooks, and it
		/// renders every iteration that GetIterations returns.
		/// </summary>
		protected void RenderChaptersHeadersGDPRRecursive(Chapter inChapter, Dictionary<Chapter, List<AdvancedExportColumn>> inChapterQuestions,
			Survey inSurvey, int inCurIteration, string inCurIterationValue, string inColTitleFormat)
		{
			bool chapterHasColumns = inChapterQuestions.ContainsKey(inChapter);

			if (inChapter.HasIteration)
			{
				foreach (int curIteration in inChapter.GetIterations())
				{

					string curIterationsValue = ChapterIterationValueBase.AddIterationToIterationValue(inCurIterationValue, inChapter.ID, curIteration);

					if (chapterHasColumns)
					{
						string colTitleFormat = CreateIterationColFormat(inChapter, curIteration, curIterationsValue, inColTitleFormat);
						foreach (AdvancedExportColumn curCol in inChapterQuestions[inChapter])
						{
							Question curQuestion = GetQuestionById(inSurvey, curCol.QuesID);
							if (curQuestion.IsGDPRRespondentDetails)
							{
								DoRenderQuestionTitle(curCol, curQuestion, colTitleFormat, curIteration, curIterationsValue, true);
							}
						}
					}

					foreach (Chapter childChapter in inChapter.Chapters)
					{
						if (!childChapter.DoNotExport)
						{
							RenderChaptersHeadersGDPRRecursive(childChapter, inChapterQuestions, inSurvey,
							curIteration, curIterationsValue, inColTitleFormat);
						}
					}
				}
			}
			else if (!string.IsNullOrEmpty(inCurIterationValue))
			{
				string prefixForIteration = GetIterationNameForVariable(inChapter.GetIterationChapter(), inCurIteration, inCurIterationValue);
				prefixForIteration = prefixForIteration.Replace("{", "{{").Replace("}", "}}");
				if (chapterHasColumns)
				{
					foreach (AdvancedExportColumn curCol in inChapterQuestions[inChapter])
					{
						Question curQuestion = GetQuestionById(inSurvey, curCol.QuesID);
						if (curQuestion.IsGDPRRespondentDetails)
						{
							string origTitle = inColTitleFormat;
							inColTitleFormat = prefixForIteration + "_" + inColTitleFormat;
							DoRenderQuestionTitle(curCol, curQuestion, inColTitleFormat, inCurIteration, inCurIterationValue, true);
							inColTitleFormat = origTitle;
						}
					}
				}
				// Children in this branch are visited whatever their DoNotExport flag.
				foreach (Chapter childChapter in inChapter.Chapters)
				{
					RenderChaptersHeadersGDPRRecursive(childChapter, inChapterQuestions, inSurvey,
						inCurIteration, inCurIterationValue, inColTitleFormat);
				}
			}
			else
			{
				if (chapterHasColumns)
				{
					foreach (AdvancedExportColumn curCol in inChapterQuestions[inChapter])
					{
						Question curQuestion = GetQuestionById(inSurvey, curCol.QuesID);

						if (curQuestion.IsGDPRRespondentDetails)
						{
							DoRenderQuestionTitle(curCol, curQuestion, inColTitleFormat, -1, string.Empty, true);
						}
					}
				}
				foreach (Chapter childChapter in inChapter.Chapters)
				{
					if (!childChapter.DoNotExport)
					{
						RenderChaptersHeadersGDPRRecursive(childChapter, inChapterQuestions, inSurvey,
							-1, string.Empty, inColTitleFormat);
					}
				}
			}
		}

		/// <summary>
		/// Per-instance cache of questions by ID; a failed lookup is stored as well, so each ID
		/// reaches the survey only once.
		/// </summary>
		private Dictionary<int, Question> mQuestions = new Dictionary<int, Question>();

		private Dictionary<string, List<Question>> mQuestionsByVars = new Dictionary<string, List<Question>>();

		protected Question GetQuestionById(Survey inSurvey, int inQuestionId)
		{
			Question result;
			if (!mQuestions.TryGetValue(inQuestionId, out result))
			{
				result = inSurvey.Questions.GetQuestionByID(inQuestionId);
				mQuestions.Add(inQuestionId, result);
			}
			return result;
		}

		/// <summary>
		/// Looks up questions by variable name with caching; when the survey finds none, it falls
		/// back to the variable names this creator logic itself would generate.
		/// </summary>
		protected List<Question> GetQuestionsByVar(Survey inSurvey, string inVarName)
		{
			List<Question> result;
			if (!mQuestionsByVars.TryGetValue(inVarName, out result))
			{
				result = inSurvey.Questions.GetQuestionsByVarName(inVarName);
				if (result == null)
				{
					// The fallback run happens once per instance; its settings are copied so that
					// generated variable names match this creator's options.
					if (mAllQuestions == null)
					{
						var qvc = new SimpleQuestionVariableCreator();
						qvc.AlwaysSeperateMultiSelect = this.AlwaysSeperateMultiSelect;
						qvc.AlwaysUseMultiSelectDefaultValues = this.AlwaysUseMultiSelectDefaultValues;
						qvc.NeverSeperateAmericans = this.NeverSeperateAmericans;
						qvc.UseSimpleIterationNames = this.UseSimpleIterationNames;
						qvc.TabulationExport = this.TabulationExport;
						mAllQuestions = qvc.Run(inSurvey, null, false);
					}
					foreach (QuestionExportInfo curExportInfo in mAllQuestions)
					{
						// Only the first matching variable is used, so the fallback list holds at
						// most one question; a null result is cached too.
						if (curExportInfo.VarName == inVarName)
						{
							result = new List<Question>();
							result.Add(curExportInfo.Question);
							break;
						}
					}
				}
				mQuestionsByVars.Add(inVarName, result);
			}
			return result;
		}

		#endregion

		#region QuestionRenderTitle



		/// <summary>
		/// True when the survey runs as dimensions; GetTitleWithPrep then doubles braces in IDs and
		/// variable names so its output can serve as a format again.
		/// </summary>
		bool mFixVarForFormat;
		private void Init(Survey inSurvey)
		{
			mFixVarForFormat = inSurvey.RunAsDimensions;
		}

		/// <summary>
		/// Emits every column for one question in export order: the main value columns for its
		/// type, then any other-specify, comment and answer-detail columns. exportQuestionValue and
		/// exportQuestionOS come from the entry's filters, so under separate other-specify export
		/// one call produces either the value columns or the other-specify columns, not both.
		/// </summary>
		protected virtual void RenderQuestionTitle(AdvancedExportColumn inAEC, Question inQues, string inColTitleFormat, int inIterationIndex, string inIterationValue)
		{
			string colTitle;

			bool exportQuestionOS = ShouldExportQuestionOS(inAEC);
			bool exportQuestionValue = ShouldExportQuestionValue(inAEC);

			Type columnType;

			switch (inQues.QuestionType)
			{
				case eQuestionType.eqtMultimedia:
					colTitle = GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue);
					DoQuestionAddColumnName(colTitle, inQues.QuestionType, inQues, null,
						null, eExportColumnType.FullAnswer, null, null, inIterationIndex, inIterationValue);
					ColumnAdded();
					break;

				case eQuestionType.eqtFreeText:
					colTitle = GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue);

					// The question-level column appears when there are no topics or topics are
					// exported unsplit; with topics and unsplit export, both this column and the
					// per-topic columns below are produced.
					if ((inQues.Topics.Count == 0) || (inQues.ExportTopicsUnSplited))
					{													  
						DoQuestionAddColumnName(colTitle, inQues.QuestionType, inQues, null,
							null, eExportColumnType.FullAnswer, null, null, inIterationIndex, inIterationValue);
						ColumnAdded();
						if (inQues.ExportBothWays)
						{
							// Second form of the same answer as text, with the "Text" answer
							// detail; for "Q1" it is "Q1_T".
							string nextTitle = colTitle + "_T";
							DoQuestionAddColumnName(nextTitle, inQues.QuestionType, inQues, null,
								null, eExportColumnType.AnswerDetail, "Text", typeof(string), inIterationIndex, inIterationValue);
							ColumnAdded();
						}

						AddCommentTitle(inQues, colTitle, inIterationIndex, inIterationValue);
					}
					//added check for all free text questions which have topics (tags) and must be exported as per tags
					if (inQues.Topics.Count > 0)
					{
						foreach (Topic topic in inQues.Topics)
						{
							if (ShouldExportAnswerResult(inQues.Survey, topic))
							{
								string topicTitle = GetTitle(topic, inColTitleFormat, inIterationIndex, inIterationValue);
								DoQuestionAddColumnName(topicTitle, inQues.QuestionType, inQues, null, topic,
									eExportColumnType.FullAnswer, null, null, inIterationIndex, inIterationValue);
								ColumnAdded();
								AddCommentTitle(inQues, topicTitle, inIterationIndex, inIterationValue);
							}
						}
					}

					if (mShouldExportAnyAnswerDetails)
					{
						AddAnswerDetailsTitle(inQues, colTitle, inIterationIndex, inIterationValue);
					}
					break;

				case eQuestionType.eqtAmerican:
					colTitle = GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue);
					// Split layout: one flag per answer with no topic, all three format arguments
					// being the plain format.
					if (ShouldCodeAmericaSeperatley(inQues, inIterationIndex, inIterationValue))
					{
						RenderCheckedUncheckedTitle(inAEC, inQues, inColTitleFormat, inColTitleFormat, inColTitleFormat, inIterationIndex, inIterationValue, null, true);
					}
					else
					{
						if (exportQuestionValue)
						{
							colTitle = GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue);
							DoQuestionAddColumnName(colTitle, inQues.QuestionType, inQues, null, null, eExportColumnType.FullAnswer, null, null, inIterationIndex, inIterationValue);
							ColumnAdded();
						}

						if (inQues.HasOtherSpecify && !GetIsDoNotExpOtherSpec() && exportQuestionOS)
						{
							AddOtherSpecCols(inAEC, inQues, inColTitleFormat, inIterationIndex, inIterationValue, null);
						}
					}
					// colTitle was set before the branch, so the comment and detail columns carry
					// the question title in either layout.
					if (exportQuestionValue)
					{
						AddCommentTitle(inQues, colTitle, inIterationIndex, inIterationValue);

						if (mShouldExportAnyAnswerDetails)
						{
							AddAnswerDetailsTitle(inQues, colTitle, inIterationIndex, inIterationValue);
						}
					}
					break;
				case eQuestionType.eqtYesNo:
				case eQuestionType.eqtNumeric:
				case eQuestionType.eqtScale:
				case eQuestionType.eqtDateTime:
				case eQuestionType.eqtExpression:
					// Expression answers are typed as string, the other types in this group as
					// double.
					columnType = inQues.QuestionType == eQuestionType.eqtExpression ? typeof(string) : typeof(double);
					colTitle = GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue);
					DoQuestionAddColumnName(colTitle, inQues.QuestionType, inQues, null,
						null, eExportColumnType.FullAnswer, null, columnType, inIterationIndex, inIterationValue);
					ColumnAdded();
					AddCommentTitle(inQues, colTitle, inIterationIndex, inIterationValue);

					if (mShouldExportAnyAnswerDetails)
					{
						AddAnswerDetailsTitle(inQues, colTitle, inIterationIndex, inIterationValue);
					}
					break;
				case eQuestionType.eqtMultiTopics:
					// Each exported topic gets either one flag per answer or a single value
					// column, then its other-specify columns, then a comment column named from the
					// topic title.
					foreach (Topic curTopic in inQues.Topics)
					{
						if (ShouldExportAnswerResult(inQues.Survey, curTopic))
						{
							colTitle = GetTitle(curTopic, inColTitleFormat, inIterationIndex, inIterationValue);
							if (exportQuestionValue)
							{
								if (CodeMultiTopicsSeperatly(curTopic, inIterationIndex, inIterationValue))
								{
									StartCheckedFlagsHeaders(colTitle, inQues, curTopic, inIterationValue);
									foreach (Answer curAnswer in inQues.Answers)
									{
										if (ShouldExportAnswerResult(inQues.Survey, curAnswer))
										{
											string aCATitle = GetTitle(curAnswer, inColTitleFormat, inIterationIndex, inIterationValue);
											AddCheckedFlagsHeader(colTitle + kTopicAnswerSeperator + aCATitle, inQues.QuestionType, inQues, curAnswer,
												curTopic, inIterationIndex, inIterationValue);
										}
									}
									EndCheckedFlagsHeaders(colTitle, inQues, curTopic, inIterationIndex, inIterationValue);
								}
								else
								{
									DoQuestionAddColumnName(colTitle, inQues.QuestionType, inQues, null, curTopic, eExportColumnType.FullAnswer, null, null, inIterationIndex, inIterationValue);
									ColumnAdded();
								}
							}

							if (inQues.HasOtherSpecify && !GetIsDoNotExpOtherSpec() && exportQuestionOS)
							{
								AddOtherSpecCols(inAEC, inQues, inColTitleFormat, inIterationIndex, inIterationValue, curTopic);
							}

							// The topic itself being an other-specify item adds one topic-level
							// text column, independent of the question's own other-specify setting
							// above.
							if (curTopic.IsOtherSpecify && !GetIsDoNotExpOtherSpec() && ShouldExportQuestionOSIAnswer(inAEC, curTopic, false))
							{
								DoQuestionAddColumnName(GetAnswerOSTitle(curTopic, inColTitleFormat, inIterationIndex, inIterationValue), inQues.QuestionType, inQues, null, curTopic, eExportColumnType.OtherSpecifyTopic, null, null, inIterationIndex, inIterationValue);
								ColumnAdded();
							}
							if (exportQuestionValue)
							{
								AddCommentTitle(inQues, colTitle, inIterationIndex, inIterationValue);
							}
						}
					}

					if (mShouldExportAnyAnswerDetails && exportQuestionValue)
					{
						AddAnswerDetailsTitle(inQues, GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue), inIterationIndex, inIterationValue);
					}
					break;
				case eQuestionType.eqtMultiTopicsSelect:
					bool wasOSCalculated = false;
					bool exportOtherSpec = !GetIsDoNotExpOtherSpec();
					// Per-answer other-specify columns sit beside each flag only when
					// other-specify is exported, not placed at the end, allowed by
					// CanBreakCheckedFlags and the question, and separate export is off; otherwise
					// exportSingleOSAnswers takes over.
					bool exportMultipleOSAnswers = exportOtherSpec && !inQues.OtherSpecAtEnd && CanBreakCheckedFlags && inQues.EffectiveExportMultipleOtherSpecify && !EffectiveSeparateOtherSpecify;
					bool exportSingleOSAnswers = exportOtherSpec && !exportMultipleOSAnswers;
					bool anySelectCatagory = false;
					// First pass: topics coded as flags either by the hook or by the
					// checked/unchecked setting. wasOSCalculated stays false throughout this loop,
					// so each such topic can add its own other-specify columns.
					foreach (Topic curTopic in inQues.Topics)
					{
						if (ShouldExportAnswerResult(inQues.Survey, curTopic))
						{
							if (CodeMultiTopicsSelectSeperatly(curTopic, inIterationIndex, inIterationValue))
							{
								if (exportQuestionValue)
								{
									anySelectCatagory = true;
									colTitle = GetTitle(curTopic, inColTitleFormat, inIterationIndex, inIterationValue);

									StartCheckedFlagsHeaders(colTitle, inQues, curTopic, inIterationValue);
									foreach (Answer curAnswer in inQues.Answers)
									{
										if (ShouldExportAnswerResult(inQues.Survey, curAnswer))
										{
											string aCATitle = GetTitle(curAnswer, inColTitleFormat, inIterationIndex, inIterationValue);
											AddCheckedFlagsHeader(colTitle + kTopicAnswerSeperator + aCATitle, inQues.QuestionType, inQues, curAnswer, curTopic, inIterationIndex, inIterationValue);

											if (curAnswer.IsOtherSpecify & exportMultipleOSAnswers && ShouldExportQuestionOSIAnswer(inAEC, curTopic, curAnswer))
											{
												HandleOtherSpecAnswer(inQues, curTopic, curAnswer, inColTitleFormat, inIterationIndex, inIterationValue);
											}
										}
									}
									EndCheckedFlagsHeaders(colTitle, inQues, curTopic, inIterationIndex, inIterationValue);
								}

								//we force that the summed up topics os will only exist in the first topic if no other
								//variable option exsit.
								if (!wasOSCalculated && inQues.HasOtherSpecify && exportSingleOSAnswers && exportQuestionOS)
								{
									AddOtherSpecCols(inAEC, inQues, inColTitleFormat, inIterationIndex, inIterationValue, curTopic);
								}
								if (!wasOSCalculated && curTopic.IsOtherSpecify && !GetIsDoNotExpOtherSpec() && ShouldExportQuestionOSIAnswer(inAEC, curTopic, false))
								{
									DoQuestionAddColumnName(GetAnswerOSTitle(curTopic, inColTitleFormat, inIterationIndex, inIterationValue), inQues.QuestionType, inQues, null, curTopic, eExportColumnType.OtherSpecifyTopic, null, null, inIterationIndex, inIterationValue);
									ColumnAdded();
								}
							}
							else if (ShouldExportMultSelectCheckedUnchecked(inQues, inIterationIndex, inIterationValue))
							{
								string curColTitleFormat = GetTitle(curTopic, inColTitleFormat, inIterationIndex, inIterationValue);
								string curReadyColTitle = GetTitleWithPrep(curTopic, inColTitleFormat, inIterationIndex, inIterationValue);
								RenderCheckedUncheckedTitle(inAEC, inQues, inColTitleFormat, curColTitleFormat, curReadyColTitle, inIterationIndex, inIterationValue, curTopic, !wasOSCalculated);
								anySelectCatagory = true;
							}
						}
					}

					// If the first pass produced any flag columns, the category and
					// single-variable passes below add no other-specify columns.
					wasOSCalculated = anySelectCatagory;

					if (ShouldExportMultiSelectCatagory(inQues, inIterationIndex, inIterationValue))
					{
						//not controlling multi export, just exporting as many columns that are set in the Question
						//0's are just added a null.
						foreach (Topic curTopic in inQues.Topics)
						{
							if (ShouldExportAnswerResult(inQues.Survey, curTopic))
							{
								if (exportQuestionValue)
								{
									string sO;
									// Option count: RangeMax when positive, else the active answer
									// count, then GetEffectiveOCount. RangeMax 3 gives T1_O1,
									// T1_O2 and T1_O3 for a topic titled "T1".
									int iHowMany = (int)inQues.RangeMax;
									if (inQues.RangeMax <= 0)
									{
										iHowMany = inQues.Answers.GetActiveAnswersCount();
									}
									iHowMany = GetEffectiveOCount(iHowMany, inQues.Answers.Count);
									string sFormat = "_O{0}";
									colTitle = GetTitle(curTopic, inColTitleFormat, inIterationIndex, inIterationValue);
									StartOptionsHeaders(colTitle, inQues, curTopic, inIterationValue);
									for (int j = 0; j < iHowMany; j++)
									{
										sO = string.Format(sFormat, j + 1);
										AddOptionHeader(colTitle + sO, inQues.QuestionType, inQues, null, curTopic, inIterationIndex, inIterationValue);
										ColumnAdded();
									}
									EndOptionsHeaders(colTitle, inQues, curTopic, inIterationValue);
								}

								if (!wasOSCalculated && inQues.HasOtherSpecify && !GetIsDoNotExpOtherSpec() && exportQuestionOS)
								{
									AddOtherSpecCols(inAEC, inQues, inColTitleFormat, inIterationIndex, inIterationValue, curTopic);
								}

								if (curTopic.IsOtherSpecify && !wasOSCalculated && !GetIsDoNotExpOtherSpec() && ShouldExportQuestionOSIAnswer(inAEC, curTopic, false))
								{
									DoQuestionAddColumnName(GetAnswerOSTitle(curTopic, inColTitleFormat, inIterationIndex, inIterationValue), inQues.QuestionType, inQues, null, curTopic, eExportColumnType.OtherSpecifyTopic, null, null, inIterationIndex, inIterationValue);
									ColumnAdded();
								}
							}
						}
						// After the category pass the single-variable pass adds no other-specify
						// columns, so those columns come from one pass only.
						wasOSCalculated = true;
					}

					if (ShouldExportMultiSelectAsSingleCategory(inQues, inIterationIndex, inIterationValue))
					{
						foreach (Topic curTopic in inQues.Topics)
						{
							if (ShouldExportAnswerResult(inQues.Survey, curTopic))
							{
								if (exportQuestionValue)
								{
									colTitle = GetTitle(curTopic, inColTitleFormat, inIterationIndex, inIterationValue);
									DoQuestionAddColumnName(colTitle, inQues.QuestionType, inQues, null, curTopic, eExportColumnType.FullAnswer, null, typeof(string), inIterationIndex, inIterationValue);
									ColumnAdded();
								}

								if (inQues.HasOtherSpecify && !wasOSCalculated && !GetIsDoNotExpOtherSpec() && exportQuestionOS)
								{
									AddOtherSpecCols(inAEC, inQues, inColTitleFormat, inIterationIndex, inIterationValue, curTopic);
								}

								if (curTopic.IsOtherSpecify && !wasOSCalculated && !GetIsDoNotExpOtherSpec() && ShouldExportQuestionOSIAnswer(inAEC, curTopic, false))
								{
									DoQuestionAddColumnName(GetAnswerOSTitle(curTopic, inColTitleFormat, inIterationIndex, inIterationValue), inQues.QuestionType, inQues, null, curTopic, eExportColumnType.OtherSpecifyTopic, null, null, inIterationIndex, inIterationValue);
									ColumnAdded();
								}
							}
						}
						wasOSCalculated = true;
					}
					// Non-short-circuit & on two bools; both are read and the result matches &&.
					if (mShouldExportAnyAnswerDetails & exportQuestionValue)
					{
						AddAnswerDetailsTitle(inQues, GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue), inIterationIndex, inIterationValue);
					}
					break;
				case eQuestionType.eqtMatrix:
				case eQuestionType.eqtStopper:
				case eQuestionType.eqtMassiveMultiSelect:
				case eQuestionType.eqtMultiText:
				case eQuestionType.eqtMultiNumeric:
					// One full-answer column per exported topic, each followed by its comment
					// column.
					foreach (Topic curTopic in inQues.Topics)
					{
						if (ShouldExportAnswerResult(inQues.Survey, curTopic))
						{
							colTitle = GetTitle(curTopic, inColTitleFormat, inIterationIndex, inIterationValue);
							DoQuestionAddColumnName(colTitle, inQues.QuestionType, inQues, null,
								curTopic, eExportColumnType.FullAnswer, null, null, inIterationIndex, inIterationValue);
							ColumnAdded();
							AddCommentTitle(inQues, colTitle, inIterationIndex, inIterationValue);
						}
					}

					if (mShouldExportAnyAnswerDetails)
					{
						AddAnswerDetailsTitle(inQues, GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue), inIterationIndex, inIterationValue);
					}
					break;
				case eQuestionType.eqtCounters:
					foreach (Topic curTopic in inQues.Topics)
					{
						if (ShouldExportAnswerResult(inQues.Survey, curTopic))
						{
							colTitle = GetTitle(curTopic, inColTitleFormat, inIterationIndex, inIterationValue);
							DoQuestionAddColumnName(colTitle, inQues.QuestionType, inQues, null, curTopic,
								eExportColumnType.FullAnswer, null, null, inIterationIndex, inIterationValue);
							ColumnAdded();

							// With unsplit export the comment column is named once from the
							// question title, after the loop, instead of once per topic.
							if (!inQues.ExportTopicsUnSplited)
								AddCommentTitle(inQues, colTitle, inIterationIndex, inIterationValue);
						}
					}
					//added export question in one coloumn 
					if (inQues.ExportTopicsUnSplited)
					{
						colTitle = GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue);
						AddCommentTitle(inQues, colTitle, inIterationIndex, inIterationValue);
					}
					if (mShouldExportAnyAnswerDetails)
					{
						AddAnswerDetailsTitle(inQues, GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue), inIterationIndex, inIterationValue);
					}
					break;
				case eQuestionType.eqtGPSQuestion:
					// One location by default; with multiple locations allowed, RangeMax sets the
					// count, and zero or less gives no location columns.
					int iMaxGPS = 1;
					if (inQues.AllowMultipleGpsLocations)
						iMaxGPS = (int)inQues.RangeMax;

					for (int x = 0; x < iMaxGPS; x++)
					{
						// With multiple locations the number goes after the title and before the
						// detail name: location 2 of "Q" gives "Q_2_LA" with answer detail "2_LA";
						// otherwise "Q_LA" with detail "LA".
						string sIterationPrefix = inQues.AllowMultipleGpsLocations ? ((x + 1).ToString() + "_") : string.Empty;
						string sIterationSuffix = inQues.AllowMultipleGpsLocations ? ("_" + ((x + 1).ToString())) : string.Empty;
						colTitle = GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue) + sIterationSuffix;

						if (inQues.ExportAsSingleColumn)
						{
							DoQuestionAddColumnName(colTitle, inQues.QuestionType, inQues, null, null, eExportColumnType.FullAnswer, null, null, inIterationIndex, inIterationValue);
							ColumnAdded();
						}
						else
						{
							DoQuestionAddColumnName(colTitle + "_LA", inQues.QuestionType, inQues, null, null, eExportColumnType.GPSLatLong, sIterationPrefix + "LA", typeof(double), inIterationIndex, inIterationValue);
							ColumnAdded();
							DoQuestionAddColumnName(colTitle + "_LO", inQues.QuestionType, inQues, null, null, eExportColumnType.GPSLatLong, sIterationPrefix + "LO", typeof(double), inIterationIndex, inIterationValue);
							ColumnAdded();

							if (inQues.ExportGPSAdditionalData)
							{
								DoQuestionAddColumnName(colTitle + "_ALT", inQues.QuestionType, inQues, null, null, eExportColumnType.AnswerDetail, sIterationPrefix + "ALT", typeof(double), inIterationIndex, inIterationValue);
								ColumnAdded();
								DoQuestionAddColumnName(colTitle + "_BEAR", inQues.QuestionType, inQues, null, null, eExportColumnType.AnswerDetail, sIterationPrefix + "BEAR", typeof(double), inIterationIndex, inIterationValue);
								ColumnAdded();
								DoQuestionAddColumnName(colTitle + "_SPEED", inQues.QuestionType, inQues, null, null, eExportColumnType.AnswerDetail, sIterationPrefix + "SPEED", typeof(double), inIterationIndex, inIterationValue);
								ColumnAdded();
								DoQuestionAddColumnName(colTitle + "_DATE", inQues.QuestionType, inQues, null, null, eExportColumnType.AnswerDetail, sIterationPrefix + "DATE", typeof(string), inIterationIndex, inIterationValue);
								ColumnAdded();
							}
							if (inQues.SelectFromMap)
							{
								DoQuestionAddColumnName(colTitle + "_AD", inQues.QuestionType, inQues, null, null, eExportColumnType.AnswerDetail, sIterationPrefix + "AdditionalText", typeof(string), inIterationIndex, inIterationValue);
								ColumnAdded();
							}
						}

					}
					if (mShouldExportAnyAnswerDetails)
					{
						AddAnswerDetailsTitle(inQues, GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue), inIterationIndex, inIterationValue);
					}
					break;
				case eQuestionType.eqtMultiSelect:
				case eQuestionType.eqtRating:
					bool isRating = inQues.QuestionType == eQuestionType.eqtRating;
					bool wasOSCalc = false;
					// Ratings skip checked/unchecked columns unless this is a tabulation export;
					// wasOSCalc then lets only the first layout that runs add the other-specify
					// columns.
					if (!isRating || TabulationExport)
					{
						if (ShouldExportMultSelectCheckedUnchecked(inQues, inIterationIndex, inIterationValue))
						{
							RenderCheckedUncheckedTitle(inAEC, inQues, inColTitleFormat, inColTitleFormat, inColTitleFormat, inIterationIndex, inIterationValue, null, !wasOSCalc);
							wasOSCalc = true;
						}
					}

					// A rating outside tabulation always gets the numbered option layout, whatever
					// the multi-select settings.
					if ((isRating && !TabulationExport) || ShouldExportMultiSelectCatagory(inQues, inIterationIndex, inIterationValue))
					{
						if (exportQuestionValue)
						{
							string sO;
							int iHowMany = (int)inQues.RangeMax;
							if (inQues.RangeMax <= 0)
							{
								iHowMany = inQues.Answers.GetActiveAnswersCount();
							}
							iHowMany = GetEffectiveOCount(iHowMany, inQues.Answers.Count);
							string sFormat = "_O{0}";
							colTitle = GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue);
							StartOptionsHeaders(colTitle, inQues, null, inIterationValue);
							for (int j = 0; j < iHowMany; j++)
							{
								sO = string.Format(sFormat, j + 1);
								AddOptionHeader(colTitle + sO, inQues.QuestionType, inQues, null, null, inIterationIndex, inIterationValue);
								ColumnAdded();
							}
							EndOptionsHeaders(colTitle, inQues, null, inIterationValue);
						}

						if (!wasOSCalc && inQues.HasOtherSpecify && !GetIsDoNotExpOtherSpec() && exportQuestionOS)
						{
							wasOSCalc = true;
							AddOtherSpecCols(inAEC, inQues, inColTitleFormat, inIterationIndex, inIterationValue, null);
						}
					}

					if (!isRating && ShouldExportMultiSelectAsSingleCategory(inQues, inIterationIndex, inIterationValue))
					{
						if (exportQuestionValue)
						{
							colTitle = GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue);
							DoQuestionAddColumnName(colTitle, inQues.QuestionType, inQues, null, null, eExportColumnType.FullAnswer, null, typeof(string), inIterationIndex, inIterationValue);
							ColumnAdded();
						}

						if (!wasOSCalc && inQues.HasOtherSpecify && !GetIsDoNotExpOtherSpec() && exportQuestionOS)
						{
							wasOSCalc = true;
							AddOtherSpecCols(inAEC, inQues, inColTitleFormat, inIterationIndex, inIterationValue, null);
						}
					}

					if (exportQuestionValue)
					{
						colTitle = GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue);
						AddCommentTitle(inQues, colTitle, inIterationIndex, inIterationValue);

						if (mShouldExportAnyAnswerDetails)
						{
							AddAnswerDetailsTitle(inQues, colTitle, inIterationIndex, inIterationValue);
						}
					}

					break;
				case eQuestionType.eqtListSource:
					bool wasListOSCalculated = false;
					string sColFormat;
					// RangeMax 1 gives one column with no suffix, 3 gives _O1.._O3, and zero or
					// less gives none. The _T text columns use detail names "1_T", "2_T" and so
					// on.
					int iMaxO = (int)inQues.RangeMax;
					string sO2 = "_O{0}";

					if (exportQuestionValue)
					{
						for (int i = 0; i < iMaxO; i++)
						{
							sColFormat = (iMaxO > 1) ? string.Format(sO2, i + 1) : string.Empty;

							string sColTitle = GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue);

							DoQuestionAddColumnName(sColTitle + sColFormat, inQues.QuestionType, inQues, null, null, eExportColumnType.FullAnswer, null, null, inIterationIndex, inIterationValue);
							ColumnAdded();


							if (inQues.ExportBothWays)
							{

								string sColTitle2 = sColTitle + sColFormat + "_T";

								DoQuestionAddColumnName(sColTitle2, inQues.QuestionType, inQues, null, null, eExportColumnType.AnswerDetail, (i + 1).ToString() + "_T", typeof(string), inIterationIndex, inIterationValue);
								ColumnAdded();
							}
						}
					}
					// wasListOSCalculated is never set above, so this reduces to the other-specify
					// and filter checks; a single question-level column is added.
					if (!wasListOSCalculated && inQues.HasOtherSpecify && !GetIsDoNotExpOtherSpec() && exportQuestionOS)
					{
						DoQuestionAddColumnName(GetOSTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue), inQues.QuestionType, inQues, null, null, eExportColumnType.OtherSpecify, null, null, inIterationIndex, inIterationValue);
						ColumnAdded();
					}

					if (exportQuestionValue)
					{
						colTitle = GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue);
						AddCommentTitle(inQues, colTitle, inIterationIndex, inIterationValue);

						if (mShouldExportAnyAnswerDetails)
						{
							AddAnswerDetailsTitle(inQues, colTitle, inIterationIndex, inIterationValue);
						}
					}

					break;
				case eQuestionType.eqtPositionTopicsOnImage:
					// Region columns exist only when the question defines image areas; the names
					// array picked here also sets the type array used below.
					bool hasRegions = !string.IsNullOrEmpty(inQues.PositionTopicsOnImageAreas);
					string[] colTitles = hasRegions ? sPositionTopicOnImageWithRegionsColumnNames : sPositionTopicOnImageColumnNames;
					foreach (Topic curTopic in inQues.Topics)
					{
						if (ShouldExportAnswerResult(inQues.Survey, curTopic))
						{
							for (int i = 0; i < colTitles.Length; i++)
							{
								string colPostFix = colTitles[i];
								// Each exported topic gets every suffix in order, e.g. "T1_Ord",
								// "T1_X", "T1_Y"; the suffix is also the answer detail name.
								string colName = GetTitle(curTopic, inColTitleFormat, inIterationIndex, inIterationValue) + "_" + colPostFix;
								DoQuestionAddColumnName(colName, inQues.QuestionType, inQues, null, curTopic,
									hasRegions ? sPositionTopicOnImageWithRegionsColumnTypes[i] : sPositionTopicOnImageColumnTypes[i],
									colPostFix, typeof(double), inIterationIndex, inIterationValue);
								ColumnAdded();
							}
						}
					}

					if (mShouldExportAnyAnswerDetails)
					{
						AddAnswerDetailsTitle(inQues, GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue), inIterationIndex, inIterationValue);
					}
					break;
				case eQuestionType.eqtMultiPositionTopicsOnImage:
					hasRegions = !string.IsNullOrEmpty(inQues.PositionTopicsOnImageAreas);
					// The region count sets how many numbered groups each topic gets: two regions
					// with the plain layout give T1_O1_Ord..T1_O1_Tm and then T1_O2_Ord..T1_O2_Tm.
					int numberOfRegions = PositionTopicsOnImageRegions.Parse(inQues.PositionTopicsOnImageAreas).Regions.Count;
					colTitles = hasRegions ? sPositionTopicOnImageWithRegionsColumnNames : sPositionTopicOnImageColumnNames;
					foreach (Topic curTopic in inQues.Topics)
					{
						if (ShouldExportAnswerResult(inQues.Survey, curTopic))
						{
							string colPostFix;
							string sFormat = "_O{0}";
							colTitle = GetTitle(curTopic, inColTitleFormat, inIterationIndex, inIterationValue);
							StartOptionsHeaders(colTitle, inQues, curTopic, inIterationValue);
							for (int j = 0; j < numberOfRegions; j++)
							{
								for (int i = 0; i < colTitles.Length; i++)
								{
									colPostFix = string.Format(sFormat, j + 1) + "_" + colTitles[i];
									DoQuestionAddColumnName(colTitle + colPostFix, inQues.QuestionType, inQues,
										null, curTopic, hasRegions ?
											sPositionTopicOnImageWithRegionsColumnTypes[i] : sPositionTopicOnImageColumnTypes[i],
										colTitles[i], typeof(double), inIterationIndex, inIterationValue);
									ColumnAdded();
								}
							}
							EndOptionsHeaders(colTitle, inQues, curTopic, inIterationValue);
						}
					}

					if (mShouldExportAnyAnswerDetails)
					{
						AddAnswerDetailsTitle(inQues, GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue), inIterationIndex, inIterationValue);
					}
					break;
				// Questions with no answer value get only answer-detail columns.
				case eQuestionType.eqtNoQuestion:

					if (mShouldExportAnyAnswerDetails)
					{
						AddAnswerDetailsTitle(inQues, GetTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue), inIterationIndex, inIterationValue);
					}
					break;
			}
		}

		/// <summary>
		/// Numbered option columns are used when the question asks for them, or as the default when
		/// neither other layout applies and separation is not forced.
		/// </summary>
		protected virtual bool ShouldExportMultiSelectCatagory(Question inQues, int inIterationIndex, string inIterationValue)
		{
			return inQues.ExportMSAsMultiVariable ||
				(!ShouldExportMultSelectCheckedUnchecked(inQues, inIterationIndex, inIterationValue) &&
				 !ShouldExportMultiSelectAsSingleCategory(inQues, inIterationIndex, inIterationValue) &&
				 !GetAlwaysSeperateMultiSelect());
		}

		/// <summary>
		/// Checked/unchecked layout when the question asks for it, the single-choice hook says so,
		/// or separation is forced for all multi-selects.
		/// </summary>
		protected virtual bool ShouldExportMultSelectCheckedUnchecked(Question inQues, int inIterationIndex, string inIterationValue)
		{
			return inQues.ExportMSAsCheckedUnchecked || CodeAmericanSeperatly(inQues, inIterationIndex, inIterationValue) || GetAlwaysSeperateMultiSelect();
		}

		/// <summary>
		/// Forced separation overrides the question's single-variable setting.
		/// </summary>
		protected virtual bool ShouldExportMultiSelectAsSingleCategory(Question inQues, int inIterationIndex, string inIterationValue)
		{
			return inQues.ExportMSAsSingleVariable && !GetAlwaysSeperateMultiSelect();
		}

		/// <summary>
		/// Emits one flag column per exported answer, optionally with per-answer other-specify
		/// columns, then the question-level and topic-level other-specify columns.
		/// inColTitleReadyForFormat is the base of the flag titles; inOriginalColTitleFormat names
		/// the topic other-specify column; inExportOtherSpec lets the caller suppress the trailing
		/// other-specify columns.
		/// </summary>
		private void RenderCheckedUncheckedTitle(AdvancedExportColumn inAEC, Question inQues, string inOriginalColTitleFormat, string inColTitleFormat, string inColTitleReadyForFormat, int inIterationIndex, string inIterationValue, Topic inTopic, bool inExportOtherSpec)
		{
			bool exportOtherSpec = !GetIsDoNotExpOtherSpec();
			bool exportQuestionValue = ShouldExportQuestionValue(inAEC);
			bool exportQuestionOS = ShouldExportQuestionOS(inAEC);

			bool exportMultipleOSAnswers = exportOtherSpec && !inQues.OtherSpecAtEnd && CanBreakCheckedFlags && inQues.EffectiveExportMultipleOtherSpecify && !EffectiveSeparateOtherSpecify;
			bool exportSingleOSAnswers = exportOtherSpec && !exportMultipleOSAnswers;
			// A format without the {2} slot is a resolved topic or question title, so "_{2}" is
			// appended to put the answer's variable name on it, e.g. "T1" gives "T1_{2}" and then
			// "T1_A1" for an answer variable "A1".
			bool isPerTopicFixOnVarFormat = !inColTitleFormat.Contains("{2}");

			if (exportQuestionValue)
			{
				StartCheckedFlagsHeaders(inColTitleFormat, inQues, inTopic, inIterationValue);
			}
			foreach (Answer curAnswer in inQues.Answers)
			{
				if (ShouldExportAnswerResult(inQues.Survey, curAnswer))
				{
					if (exportQuestionValue)
					{

						string aCTitle = GetTitle(curAnswer, inColTitleReadyForFormat + (isPerTopicFixOnVarFormat ? "_{2}" : ""), inIterationIndex, inIterationValue);
						AddCheckedFlagsHeader(aCTitle, inQues.QuestionType, inQues, curAnswer,
							inTopic, inIterationIndex, inIterationValue);
						ColumnAdded();
					}
					// Per-answer other-specify columns follow their flag directly, before the next
					// answer's flag.
					if (curAnswer.IsOtherSpecify & exportMultipleOSAnswers && ShouldExportQuestionOSIAnswer(inAEC, inTopic, curAnswer))
					{
						HandleOtherSpecAnswer(inQues, inTopic, curAnswer, inColTitleReadyForFormat, inIterationIndex, inIterationValue);
					}
				}
			}
			if (exportQuestionValue)
			{
				EndCheckedFlagsHeaders(inColTitleFormat, inQues, inTopic, inIterationIndex, inIterationValue);
			}
			if (inExportOtherSpec && inQues.HasOtherSpecify && exportSingleOSAnswers && exportQuestionOS)
			{
				AddOtherSpecCols(inAEC, inQues, inColTitleFormat, inIterationIndex, inIterationValue, inTopic);
			}

			// The two-argument call resolves to the IAnswer overload with the topic and
			// inAsSingleVariable false.
			if (inExportOtherSpec && inTopic != null && inTopic.IsOtherSpecify && !GetIsDoNotExpOtherSpec() && ShouldExportQuestionOSIAnswer(inAEC, inTopic))
			{
				DoQuestionAddColumnName(GetAnswerOSTitle(inTopic, inOriginalColTitleFormat, inIterationIndex, inIterationValue), inQues.QuestionType, inQues, null, inTopic, eExportColumnType.OtherSpecifyTopic, null, null, inIterationIndex, inIterationValue);
				ColumnAdded();
			}
		}

		/// <summary>
		/// With multiple other-specify enabled, a topic's answer column is named from the topic
		/// title plus the answer's other-specify variable name; braces in the topic title are
		/// doubled first so it survives the second string.Format. Otherwise the question's single
		/// other-specify variable name is used.
		/// </summary>
		private void HandleOtherSpecAnswer(Question inQues, Topic inTopic, Answer inAnswer, string inColTitleFormat, int inIterationIndex, string inIterationValue)
		{
			if (inQues.EffectiveExportMultipleOtherSpecify)
			{
				string copyColFormat = inTopic != null ? PrepVarForFormat(GetTitle(inTopic, inColTitleFormat, inIterationIndex, inIterationValue)) + "_{2}" : inColTitleFormat;
				DoQuestionAddColumnName(GetAnswerOSTitle(inAnswer, copyColFormat, inIterationIndex, inIterationValue), inQues.QuestionType,
					inQues, inAnswer, inTopic, eExportColumnType.OtherSpecify, null, null, inIterationIndex, inIterationValue);
			}
			else
			{
				DoQuestionAddColumnName(GetOSTitle(inQues, inColTitleFormat, inIterationIndex, inIterationValue), inQues.QuestionType,
					inQues, inAnswer, inTopic, eExportColumnType.OtherSpecify, null, null, inIterationIndex, inIterationValue);
			}
			ColumnAdded();
		}

		private void AddOtherSpecCols(AdvancedExportColumn inAEC, Question inQues, string inColTitleFormat, int inIterationIndex, string inIterationValue, Topic inTopic)
		{
			// Same topic-title-plus-{2} format as HandleOtherSpecAnswer; without a topic the
			// caller's format is used as it stands.
			string copyColFormat = inTopic != null ? PrepVarForFormat(GetTitle(inTopic, inColTitleFormat, inIterationIndex, inIterationValue)) + "_{2}" : inColTitleFormat;
			if (!inQues.EffectiveExportMultipleOtherSpecify)
			{
				// Single layout: one column named from the question's other-specify variable,
				// matched against the entry as a single variable.
				if (ShouldExportQuestionOSIAnswer(inAEC, inTopic, true))
				{
					DoQuestionAddColumnName(GetOSTitle(inQues, copyColFormat, inIterationIndex, inIterationValue), inQues.QuestionType,
						inQues, null, inTopic, eExportColumnType.OtherSpecify, null, null, inIterationIndex, inIterationValue);
					ColumnAdded();
				}
			}
			else
			{
				// Multiple layout: one column per exported answer flagged as other-specify, in
				// answer order.
				foreach (Answer curAnswer in inQues.Answers)
				{
					if (ShouldExportAnswerResult(inQues.Survey, curAnswer))
					{
						if (curAnswer.IsOtherSpecify && ShouldExportQuestionOSIAnswer(inAEC, inTopic, curAnswer))
						{
							{
								DoQuestionAddColumnName(GetAnswerOSTitle(curAnswer, copyColFormat, inIterationIndex, inIterationValue), inQues.QuestionType,
									inQues, curAnswer, inTopic, eExportColumnType.OtherSpecify, null, null, inIterationIndex, inIterationValue);
								ColumnAdded();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds timestamp, interview-time timestamp, duration and visit columns in that order, each
		/// named by suffixing the given title, e.g. "Q1_TS", "Q1_TS_InterviewTime", "Q1_D", "Q1_V".
		/// An exception stops the sequence, and the columns already added stay.
		/// </summary>
		protected void AddAnswerDetailsTitle(Question inQues, string inColTitle, int inIterID, string inIterationValue)
		{
			string sColTitle = string.Empty;
			if (mShouldExportAnyAnswerDetails)
			{
				try
				{
					if (mShouldExportAnswerTimeStamp)
					{
						sColTitle = string.Format(kQuestionTimeStampFormat, inColTitle);
						DoQuestionAddColumnName(sColTitle, null, inQues, null,
							null, eExportColumnType.AnswerDetail, "TimeStamp", typeof(string), inIterID, inIterationValue);
						ColumnAdded();

						if (mIncludeInterviewTimeZoneCols)
						{
							sColTitle = string.Format(kQuestionTimeStampInterviewTimeFormat, inColTitle);
							DoQuestionAddColumnName(sColTitle, null, inQues, null,
								null, eExportColumnType.AnswerDetail, "TimeStamp", typeof(string), inIterID, inIterationValue);
							ColumnAdded();
						}
					}

					if (mShouldExportDuration)
					{
						sColTitle = string.Format(kQuestionDurationFormat, inColTitle);
						DoQuestionAddColumnName(sColTitle, null, inQues, null,
							null, eExportColumnType.AnswerDetail, "Duration", typeof(string), inIterID, inIterationValue);
						ColumnAdded();
					}

					if (mShouldExportAnswerVisits)
					{
						sColTitle = string.Format(kQuestionVistisFromat, inColTitle);
						DoQuestionAddColumnName(sColTitle, null, inQues, null,
							null, eExportColumnType.AnswerDetail, "Visits", typeof(string), inIterID, inIterationValue);
						ColumnAdded();
					}
				}
				catch { }
			}
		}

		/// <summary>
		/// Adds at most one extra column: a comment column when comments are shown, otherwise a
		/// counter-times column when those are kept. Exceptions are swallowed, leaving no column.
		/// </summary>
		private void AddCommentTitle(Question inQues, string inColTitle, int inIterID, string inIterationValue)
		{
			string sColTitle = string.Empty;
			try
			{
				if (inQues.ShowAddComment)
				{
					sColTitle = string.Format(kCommentTitleFormat, inColTitle);
					DoQuestionAddColumnName(sColTitle, null, inQues, null,
						null, eExportColumnType.AnswerDetail, "Comment", typeof(string), inIterID, inIterationValue);
					ColumnAdded();
				}
				else if (inQues.KeepCounterTimes)
				{
					sColTitle = string.Format(kIntervalsTitleFormat, inColTitle);
					DoQuestionAddColumnName(sColTitle, null, inQues, null,
						null, eExportColumnType.AnswerDetail, "CounterTimes", typeof(string), inIterID, inIterationValue);
					ColumnAdded();
				}
			}

			catch { }
		}

		/// <summary>
		/// A question is exported when it exists, is marked for export and is not removed as PII,
		/// and is not free or multi text while text export is off. With the Q&amp;A-only option it
		/// must also have a Q&amp;A parent; a null question is already false there, so the
		/// &amp;&amp; never dereferences it.
		/// </summary>
		protected bool GetIsToExport(Question inQuestion)
		{
			bool isToExport = true;

			isToExport = inQuestion != null && inQuestion.EffectiveShouldExport && !ShouldRemovePII(inQuestion);
			var isFreeText = inQuestion != null && ((inQuestion.QuestionType == eQuestionType.eqtFreeText) || (inQuestion.QuestionType == eQuestionType.eqtMultiText));
			var doNotExportText = GetIsDoNotExportText();

			isToExport = isToExport && !(isFreeText && doNotExportText);

			if (GetExportOnlyQAChapters())
			{
				isToExport = isToExport && inQuestion.GetHasQAParent();
			}

			return isToExport;
		}

		//these are called whenever string is fixed
		protected virtual string GetTitle(Answer inAnswer, string inColTitleFormat, int inIterationID, string inIterationValue)
		{
			// The combined "question - answer" text fills {4}; if building it throws, it stays
			// null and DoGetTitle uses the answer text alone.
			string sQCTitle = null;
			string sQText = Question.GetQuestionText(TextType, inAnswer.Question, inIterationID);
			try
			{
				sQCTitle = string.Format("{0} - {1}", sQText, Question.GetAnswerText(TextType, inAnswer, string.Empty, false, inIterationID));
			}
			catch { }

			return DoGetTitle(inAnswer.ShortID, Question.GetAnswerText(TextType, inAnswer, string.Empty, false, inIterationID), inAnswer.VariableName, inAnswer.Question.Chapter.Name,
				sQCTitle, inColTitleFormat, inAnswer.Question.VariableName, sQText);
		}

		/// <summary>
		/// Same as GetTitle for answers, but in dimensions mode the short ID and variable name have
		/// their braces doubled so the result can be used as a format again.
		/// </summary>
		protected string GetTitleWithPrep(Answer inAnswer, string inColTitleFormat, int inIterationID, string inIterationValue, bool inPrepVars)
		{
			string sQCTitle = null;
			string sQText = Question.GetQuestionText(TextType, inAnswer.Question, inIterationID);
			try
			{
				sQCTitle = string.Format("{0} - {1}", sQText, Question.GetAnswerText(TextType, inAnswer, string.Empty, false, inIterationID));
			}
			catch { }
			return DoGetTitle(mFixVarForFormat ? PrepVarForFormat(inAnswer.ShortID) : inAnswer.ShortID,
				Question.GetAnswerText(TextType, inAnswer, string.Empty, false, inIterationID),
				mFixVarForFormat ? PrepVarForFormat(inAnswer.VariableName) : inAnswer.VariableName,
				inAnswer.Question.Chapter.Name, sQCTitle, inColTitleFormat, inAnswer.Question.VariableName, sQText);
		}

		/// <summary>
		/// Doubles every brace so string.Format emits it literally: "a{b}" becomes "a{{b}}".
		/// </summary>
		private string PrepVarForFormat(string inString)
		{
			return inString.Replace("{", "{{").Replace("}", "}}");
		}

		protected virtual string GetTitle(Topic inTopic, string inColTitleFormat, int inIterationID, string inIterationValue)
		{
			string sQCTitle = null;
			string sQText = Question.GetQuestionText(TextType, inTopic.Question, inIterationID);
			try
			{
				sQCTitle = string.Format("{0} - {1}", sQText, Question.GetTopicText(TextType, inTopic, inIterationID));
			}
			catch { }
			return DoGetTitle(inTopic.ShortID, Question.GetTopicText(TextType, inTopic, inIterationID), inTopic.VariableName, inTopic.Question.Chapter.Name,
				sQCTitle, inColTitleFormat, inTopic.Question.VariableName, sQText);
		}

		/// <summary>
		/// Topic version of the brace-doubling title, used for the per-topic base format in the
		/// checked/unchecked pass.
		/// </summary>
		protected string GetTitleWithPrep(Topic inTopic, string inColTitleFormat, int inIterationID, string inIterationValue)
		{
			string sQCTitle = null;
			string sQText = Question.GetQuestionText(TextType, inTopic.Question, inIterationID);
			try
			{
				sQCTitle = string.Format("{0} - {1}", sQText, Question.GetTopicText(TextType, inTopic, inIterationID));
			}
			catch { }
			return DoGetTitle(mFixVarForFormat ? PrepVarForFormat(inTopic.ShortID) : inTopic.ShortID,
				Question.GetTopicText(TextType, inTopic, inIterationID),
				mFixVarForFormat ? PrepVarForFormat(inTopic.VariableName) : inTopic.VariableName,
				inTopic.Question.Chapter.Name, sQCTitle, inColTitleFormat, inTopic.Question.VariableName, sQText);
		}

		protected virtual string GetTitle(Question inQuestion, string inColTitleFormat, int inIterationID, string inIterationValue)
		{
			string sQText = Question.GetQuestionText(TextType, inQuestion, inIterationID);
			return DoGetTitle(inQuestion.ShortID, sQText, inQuestion.VariableName, inQuestion.Chapter.Name, null, inColTitleFormat, inQuestion.VariableName, sQText);
		}

		/// <summary>
		/// Like the question title, but the {2} slot holds the question's other-specify variable
		/// name.
		/// </summary>
		protected string GetOSTitle(Question inQuestion, string inColTitleFormat, int inIterationID, string inIterationValue)
		{
			string sQText = Question.GetQuestionText(TextType, inQuestion, inIterationID);
			return DoGetTitle(inQuestion.ShortID, sQText, inQuestion.OtherSpecVarName, inQuestion.Chapter.Name, null, inColTitleFormat, inQuestion.VariableName, sQText);
		}

		/// <summary>
		/// Uses the item's other-specify variable name for {2}, with the question's ID, text and
		/// chapter in the other slots.
		/// </summary>
		protected string GetAnswerOSTitle(IAnswer inAnswer, string inColTitleFormat, int inIterationID, string inIterationValue)
		{
			Question question = inAnswer.Question;
			string sQText = Question.GetQuestionText(TextType, question, inIterationID);
			return DoGetTitle(question.ShortID, sQText, inAnswer.OtherSpecVarName, question.Chapter.Name, null, inColTitleFormat, question.VariableName, sQText);
		}

		/// <summary>
		/// The single place titles are formatted; the slots are {0} short ID, {1} item text, {2}
		/// variable name, {3} chapter name, {4} combined text (or the item text when there is
		/// none), {5} question variable name and {6} question text. A format that uses a slot above
		/// {6} throws a FormatException.
		/// </summary>
		private string DoGetTitle(string inShortID, string inText, string inVariableName, string inChapterName, string inQuestionCombinedText, string inColTitleFormat, string inQuestionVariableName, string inQuestionText)
		{
			return string.Format(inColTitleFormat, new object[]{
				inShortID, inText, inVariableName, inChapterName, inQuestionCombinedText == null ?
					inText : inQuestionCombinedText, inQuestionVariableName, inQuestionText});
		}

		/// <summary>
		/// Shared by all instances, so access to the static cache is serialized across threads.
		/// </summary>
		private static Mutex mLockColTitleCache = new Mutex();
		private static Dictionary<string, string> sColTitleResolveCache = new Dictionary<string, string>();

		/// <summary>
		/// Resolves a named title format to positional placeholders through Utils.ResolveFormat
		/// with eColTitleParts, caching each result by format string. Any exception inside the
		/// guarded block, including adding a format already in the cache when inUseCache is false,
		/// falls back to resolving again without the cache.
		/// </summary>
		public static string ResolveColTitleFormat(string inFormat, bool inUseCache)
		{
			string output = string.Empty;
			try
			{
				mLockColTitleCache.WaitOne();
				if (inUseCache && sColTitleResolveCache.ContainsKey(inFormat))
				{
					output = sColTitleResolveCache[inFormat];
				}
				else
				{
					string resolved = Utils.ResolveFormat(typeof(eColTitleParts), inFormat);
					sColTitleResolveCache.Add(inFormat, resolved);
					output = resolved;
				}
			}
			catch
			{
				output = Utils.ResolveFormat(typeof(eColTitleParts), inFormat);
			}
			finally { mLockColTitleCache.ReleaseMutex(); }
			return output;
		}

		/// <summary>
		/// Free text, numeric and scale questions use the single GDPR titles; every other type uses
		/// the multi form, which keeps the given format inside.
		/// </summary>
		public string ResolveColTileFormatGDPR(Question inQuestion, string inFormat)
		{
			bool userMoreThanOne = true;
			switch (inQuestion.QuestionType)
			{
				case eQuestionType.eqtFreeText:
				case eQuestionType.eqtNumeric:
				case eQuestionType.eqtScale:
					userMoreThanOne = false;
					break;
			}
			return this.ResolveColTileFormatGDPR(inQuestion, inFormat, userMoreThanOne);
		}

		/// <summary>
		/// Consent is checked before unique identity and unique identity before PII, so a question
		/// flagged as more than one gets the first matching title; none of the three gives an empty
		/// title. For example, a consent question with inFormat "{2}" and inMoreThanOne true gives
		/// "GDPR-CONSENT-{2}".
		/// </summary>
		public string ResolveColTileFormatGDPR(Question inQuestion, string inFormat, bool inMoreThanOne)
		{
			string newTitle = string.Empty;

			if (inQuestion.GDPRConsent)
			{
				if (inMoreThanOne)
				{
					newTitle = string.Format(GDPRConsentMoreThanOneTitle, inFormat);
				}
				else
				{
					newTitle = GDPRConsentTitle;
				}
			}
			else if (inQuestion.GDPRUniqueIdentityKey)
			{
				if (inMoreThanOne)
				{
					newTitle = string.Format(GDPRUniqueRespMoreThanOneTitle, inFormat);
				}
				else
				{
					newTitle = GDPRUniqueRespTitle;
				}
			}
			else if (inQuestion.ContainsPersonallyIdentifiableInformation)
			{
				newTitle = string.Format(GDPRPIITitle, inFormat);
			}

			return newTitle;
		}
		#endregion
	}
}
