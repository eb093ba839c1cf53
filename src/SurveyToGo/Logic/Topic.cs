/*
 * Represents one topic of a survey question: it holds source and HTML text, coding values, a bit
 * field of display and other-specify options, report and review overrides, and the short ID,
 * variable name and other-specify variable name. When ID, Index, QuestionID or QuestionIdx change,
 * UpdateDefaultables regenerates only the values still flagged as default, unless the survey is
 * loading or the topic is being fast-cloned. Translated texts and the execution provider come from
 * the owning Question's Survey, so most text members need a question that is attached to a survey.
 * A table storage layer reads and writes the topic column by column through GetColumnData and
 * SetColumnData, using the parallel eTABLES, sTypes and sNames lists.
 */
using System;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
	public class Topic : SurveyObject, IAnswer, ITranslatable, IAnswerExecutionProvider, IAnswerRO
	{
		//Code Gen Extra properties
		public bool IsAnswer { get { return false; } }
		/// <summary>
		/// Builds a label from the one-based position and the ID. For example, Index 2 and ID 57
		/// give "T[3]TID[57]", and an unset Index of -1 gives "T[0]".
		/// </summary>
		public string GetEMUName()
		{
			return "T[" + (Index + 1).ToString() + "]" + "TID[" + ID.ToString() + "]";
		}
		/// <summary>
		/// Reads the translated HTML through mQuestion.Survey, so it needs a question that is
		/// attached to a survey.
		/// </summary>
		public bool HasHTML { get { return !string.IsNullOrEmpty(TranslatedHtmlText); } }

		#region Fast Topic Text Settings

		/// <summary>
		/// Writes both translated texts through the survey's translation store. HTML that is null
		/// or equal to the plain text is stored as empty, so only a distinct HTML version counts,
		/// and HasHTML and _FinalHtmlText then fall back to the plain text.
		/// </summary>
		public void SetText(string inText, string inHTML)
		{
			TranslatedText = inText;
			// The branch below writes TranslatedHtmlText again, so the value stored last is the
			// one the branch picks.
			TranslatedHtmlText = inHTML;

			if (inHTML == null || inHTML == inText)
			{
				TranslatedHtmlText = String.Empty;
			}
			else
			{
				TranslatedHtmlText = inHTML;
			}
		}

		/// <summary>
		/// Sets the source texts directly instead of the translations. When the topic belongs to a
		/// survey, it marks the plain-text and HTML translations as outdated separately, each only
		/// if that text actually changed.
		/// </summary>
		public void SetTextNoTrans(string inText, string inHTML)
		{
			// The previous values are captured before assignment so the comparisons below can tell
			// which of the two texts changed.
			string oldText = mText;
			string oldHtml = mTextHTML;

			mText = inText;
			TextHTML = inHTML;

			// Same rule as SetText: for example, inText "Yes" with inHTML "Yes" leaves TextHTML as
			// "".
			if (inHTML == null || inHTML == inText)
			{
				TextHTML = String.Empty;
			}
			else
			{
				TextHTML = inHTML;
			}

			// With no question or survey there is no translation table to flag, so the new texts
			// are simply stored.
			if (mQuestion != null && mQuestion.Survey != null)
			{
				if (mText != oldText)
				{
					mQuestion.Survey.SetTranslatedTextOutDated(mID, mQuestion.ID, eSurveyTextItemType.Topic, (int)eSurveyTextSubType.PlainText);
				}
				if (mTextHTML != oldHtml)
				{
					mQuestion.Survey.SetTranslatedTextOutDated(mID, mQuestion.ID, eSurveyTextItemType.Topic, (int)eSurveyTextSubType.HTML);
				}
			}
		}
		#endregion

		#region Overrideables
		protected const int kIndexOffset = 10000;
		protected const string kCodingSeparator = " __===__ ";
		/// <summary>
		/// Puts the separator between two values: string.Format(kCodingFormat, "a", "b") gives "a
		/// __===__ b".
		/// </summary>
		protected const string kCodingFormat = "{0}" + kCodingSeparator + "{1}";

		//defaultvariable name
		public const string kVarNameHeader = "T";
		public const string kOtherSpecVarNameHeader = "TS";
		/// <summary>
		/// A composite format with four slots: slot 2, then slot 0, an underscore, slot 1, then
		/// slot 3. The survey's other-specify name builders fill these slots.
		/// </summary>
		protected const string kOtherSpecVarNameFormat = "{2}{0}_{1}{3}";

		public const string kDefTopicPrefix = "T_";
		protected const string kShortIdHeader = "tp";

		/// <summary>
		/// Uses the survey's configured prefix when there is a survey and its prefix is not null.
		/// Otherwise it uses the default prefix, treating a missing survey as if formatting
		/// applied. mQuestion itself must not be null.
		/// </summary>
		private string TopicOtherSpecPrefix { get { return mQuestion.Survey?.TopicOtherSpecVarPrefix ?? 
																DefTopicOtherSpecPrefix(mQuestion.Survey == null || mQuestion.Survey.ApplyFormatToOtherSpecifyVariable); } }

		/// <summary>
		/// Same fallback as the prefix: the survey's suffix when it is set, otherwise the default
		/// for the formatting mode.
		/// </summary>
		private string TopicOtherSpecSuffix { get { return mQuestion.Survey?.TopicOtherSpecVarSuffix ?? 
																DefTopicOtherSpecSuffix(mQuestion.Survey == null || mQuestion.Survey.ApplyFormatToOtherSpecifyVariable); } }

		/// <summary>
		/// Returns "TS_" when formatting applies to the other-specify variable and "T_" when it
		/// does not.
		/// </summary>
		public static string DefTopicOtherSpecPrefix(bool inApplyFormatToOtherSpecifyVariable)
		{
			return (inApplyFormatToOtherSpecifyVariable ? kOtherSpecVarNameHeader : kVarNameHeader) + "_";
		}

		/// <summary>
		/// Returns an empty suffix when formatting applies and "_S" when it does not. With
		/// formatting off, the prefix and suffix are therefore "T_" and "_S".
		/// </summary>
		public static string DefTopicOtherSpecSuffix(bool inApplyFormatToOtherSpecifyVariable)
		{
			return inApplyFormatToOtherSpecifyVariable ? "" : "_S";
		}

		#endregion

		#region Data Members & Properties
		/// <summary>
		/// -1 means no ID has been assigned yet. UpdateDefaultables generates no short ID or
		/// variable name while mID is -1.
		/// </summary>
		protected int mID = -1;
		protected System.Guid mSurveyID = System.Guid.Empty;
		protected int mQuestionID = -1;
		/// <summary>
		/// Copies the question's ID, index and survey ID. The QuestionID and QuestionIdx setters
		/// each call UpdateDefaultables, so assigning a question can regenerate default names.
		/// Assigning null throws, because mQuestion.ID is read right away.
		/// </summary>
		public Question Question { get { return mQuestion; } set { mQuestion = value; QuestionID = mQuestion.ID; QuestionIdx = mQuestion.mIdx; SurveyID = mQuestion.SurveyID; } } 
		protected Question mQuestion;
		protected int mQuestionIdx = -1;
		public  IQuestionRO  QuestionRO { get { return mQuestion; } } 
		/// <summary>
		/// Zero-based position within the question, where -1 means unset. Default coding, the
		/// variable name and the other-specify name are only generated once this is not -1.
		/// </summary>
		protected int mIndex = -1;
		protected string mText = String.Empty;
        /// <summary>
        /// -1 means no coding. UpdateDefaultables treats it as needing a generated value unless the
        /// question allows -1 as a coding.
        /// </summary>
        protected decimal mCoding = -1;
        protected decimal mCodingChecked = 1;
        protected int mJumpInfo = -1;
		protected string mExtraText1 = String.Empty;
		protected bool mExtraBool1 = false;
        protected int mExtraInt1 = 0;

        public string ExtraText1
        {
            get { return mExtraText1; }
            set { this.mExtraText1 = value; }
        }

        public bool ExtraBool1
        {
            get { return mExtraBool1; }
            set { this.mExtraBool1 = value; }
        }

        public int ExtraInt1
        {
            get { return mExtraInt1; }
            set { this.mExtraInt1 = value; }
        }

		protected String mTextHTML = String.Empty;
		private String mComment = String.Empty;
 		private int mWeight = 1;
		/// <summary>
		/// Bit field behind most of the boolean properties below. It is persisted as the Flags
		/// column.
		/// </summary>
		private uint mTopicFlags = 0;
		private decimal mScore = 0;
		/// <summary>
		/// This setter does not mark translations as outdated, unlike SetTextNoTrans.
		/// </summary>
		public string Text { get { return mText; } set { mText = value; } }
		/// <summary>
		/// DimensionsOtherSpecVar and DimensionsName both alias mShortID. Setting either one goes
		/// through SetShortID with inIsDefault false, so automatic short ID regeneration stops for
		/// this topic.
		/// </summary>
		[CodeGenAttribute] public string DimensionsOtherSpecVar { get { return DimensionsName; } set { DimensionsName = value; } }
		[CodeGenAttribute] public string DimensionsName { get { return mShortID; } set { SetShortID(value, false); } }
		/// <summary>
		/// Both the getter and the setter go through ExecutionProviderWritable, which allocates an
		/// execution provider on first use.
		/// </summary>
		[CodeGenAttribute] public string ProgramatticText { get { return ExecutionProviderWritable.ProgramatticText; } set { ExecutionProviderWritable.ProgramatticText = value; } }

		[CodeGenDefaultValueAttribute(-1)]	public int ParentAnswerID { get { return mParentAnswerID; } set { mParentAnswerID = value; } }
		[CodeGenDefaultValueAttribute("")]	[CodeGenAttribute(false , NotOnPlatform = eCodeGenPlatform.PocketPC)] public string HTMLText { get { return mTextHTML; } set { mTextHTML = value; } }
		[CodeGenDefaultValueAttribute("")]	public string ImageId { get { return mImageId; } set { mImageId = value; } }
		[CodeGenDefaultValueAttribute(0)]	    public int ImageTextProps { get { return mImageTextProps; } set { mImageTextProps = value; } }
		/// <summary>
		/// ImageAlign, TextAlign, TextImageRelation and AnswerImageInheritProps are all packed into
		/// the single ImageTextProps integer. Setting one of them rewrites the packed value through
		/// the Utils helpers.
		/// </summary>
		[CodeGenAttribute]								public int ImageAlign { get { return Utils.GetImageAlign(ImageTextProps); } set { ImageTextProps = Utils.SetImageAlign(ImageTextProps, value); } }
		[CodeGenAttribute]								public int TextAlign { get { return Utils.GetTextAlign(ImageTextProps); } set { ImageTextProps = Utils.SetTextAlign(ImageTextProps, value); } }
		[CodeGenAttribute]								public int TextImageRelation { get { return Utils.GetTextImageRelation(ImageTextProps); } set { ImageTextProps = Utils.SetTextImageRelation(ImageTextProps, value); } }
        [CodeGenAttribute]                              public bool AnswerImageInheritProps { get { return Utils.GetAnswerImageInheritProps(ImageTextProps); } set { ImageTextProps = Utils.SetAnswerImageInheritProps(ImageTextProps, value); } }
		[CodeGenAttribute]								public bool DoNotRandom { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.DoNotRandom); } set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.DoNotRandom, value); } }
		[CodeGenDefaultValueAttribute("")]	public string									Comment { get { return mComment; } set { mComment = value; } }
		[CodeGenDefaultValueAttribute(1)]		public int Weight { get { return mWeight; } set { mWeight = value; } }
		/// <summary>
		/// Returns the review override when it is set, otherwise Text. Setting a value equal to the
		/// current Text clears the override; for example, with Text "Yes", assigning "Yes" stores
		/// "", so later changes to Text show through. ReportText below follows the same rule.
		/// </summary>
		[CodeGenAttribute]								public string ReviewText { get { string retVal = mText; if(mReviewText != String.Empty)	retVal = mReviewText; return retVal; } set { if(mText != value) { mReviewText = value; } else { mReviewText = String.Empty; } } }
		/// <summary>
		/// Raw review override with no fallback to Text. This is the value the ReviewText column
		/// stores.
		/// </summary>
		[CodeGenAttribute]								public string _ReviewText { get { return mReviewText; } set { mReviewText = value; } }
        [CodeGenAttribute]                              public int ReportIndex { get { return mReportIndex; } set { mReportIndex = value; } }
        [CodeGenAttribute]								public string ReportText { get { string retVal = mText; if(mReportText != String.Empty)	retVal = mReportText; return retVal; } set { if(mText != value) { mReportText = value; } else { mReportText = String.Empty; } } }
		[CodeGenAttribute]								public string _ReportText { get { return mReportText; } set { mReportText = value; } }
		protected string mReportText = String.Empty;
		protected string mReviewText = String.Empty;
		protected int mReportIndex = -1;
		protected string mPerfText = String.Empty;
		protected int mReportColor = -1;
		protected int mDisplayColor = -1;
		protected bool mIsActive = true;
		protected int mOriginalScaleID = -1;
        protected int mPreservedScaleID = -1;
        protected bool mIsScale = false;
		protected int mImageTextProps = 0;
		protected string mImageId = String.Empty;
		protected string mULValue = String.Empty;
		protected int mULValueInt = 0;
		protected decimal mULValueDec = 0.0M;
		protected int mRandomGroup = -1;
		protected uint mReportFlags = 0;
		protected string mDimensionsUUID = String.Empty;
		protected Properties mProperties=new Properties();
		protected int mParentAnswerID=-1;

		protected string mShortID;
		private object mExecutionProviderLock=new object();
		private bool mFastCloning;
		public string ShortID
		{
			get
			{
				return mShortID;
			}
			set
			{
				mShortID = value;			
			}
		}

        /// <summary>
        /// Stored form of mIndex: Index 0 is saved as -1, Index 4 as -5, and an unset index of -1
        /// as 0. The setter inverts this, so -3 restores Index 2.
        /// </summary>
        private int NegativeIndex
        {
            get { return (mIndex + 1) * -1; }
            set { mIndex = (value * -1) - 1; }
        }

        /// <summary>
        /// Stored as an int for the Deleted column. Deleted reads any nonzero value as true.
        /// </summary>
        internal int mDeleted = 0;
		public bool Deleted
		{
			get { return Convert.ToBoolean(mDeleted); }
			set { mDeleted = Convert.ToInt16(value); }
		}

        [CodeGenAttribute]
		public string DimensionsUUID
		{
			get{return mDimensionsUUID ;}
			set{mDimensionsUUID=value;}
		}

        [CodeGenDefaultValueAttribute("")]
        public string PropertiesAsString
        {
            get { return mProperties.ToString(); }
            // Replaces the whole Properties object, so code holding the previous Properties
            // instance no longer sees this topic's values.
            set { mProperties = new Properties(value); }
        }

        [CodeGenAttribute]
        public Properties Properties
        {
            get { return mProperties; }
        }

        public IPropertiesRO PropertiesRO
        {
            get { return this.Properties; }
        }
        public IPropertiesRO SourcePropertiesRO
        {
            get { return SourceProperties; }
        }

        /// <summary>
        /// When the question has a topic scale, returns the properties of the scale answer with the
        /// same ID. If that lookup fails for any reason, such as a missing scale or answer, the
        /// exception is swallowed and the topic's own Properties are returned.
        /// </summary>
        [CodeGenAttribute]
        public Properties SourceProperties
        {
            get
            {
                Properties retVal = this.Properties;
                if (mQuestion != null && mQuestion.TopicScaleID != -1)
                {
                    try
                    {
                        retVal = mQuestion.Survey.SurveyScales.GetScaleByID(mQuestion.TopicScaleID).Answers.FindByID(this.ID).Properties;
                    }

                    catch
                    {
                    }
                }
                return retVal;

            }
        }

		/// <summary>
		/// Leaves mQuestion null. Members that read mQuestion or its Survey throw until Question is
		/// assigned.
		/// </summary>
		public Topic()
		{
		}

		/// <summary>
		/// mFastCloning is set before Question is assigned, so the UpdateDefaultables calls
		/// triggered by the Question setter skip name generation during a fast clone.
		/// </summary>
		public Topic(Question inQuestion, bool inFastCloning)
		{
			mFastCloning = inFastCloning;

			Question = inQuestion;
            QuestionID = inQuestion.ID;
			mSurveyID = inQuestion.SurveyID;
			mQuestionIdx = inQuestion.mIdx;
		}

		
        /// <summary>
        /// Creates a new topic on the same question that keeps this topic's ID. Because the clone
        /// is not fast, variable names are copied where the survey finds them unique.
        /// </summary>
        public Topic Clone()
        {
            return Clone(null, true, false, false);
        }
        /// <summary>
        /// CopyFields copies everything from this topic, and then the copy's own question ID,
        /// question index and survey ID are put back. When inKeepOrigID is true, the copy keeps the
        /// ID copied from this topic; when false, it gets back the ID it had before.
        /// </summary>
        public Topic Clone(Topic myCopy, bool inKeepOrigID , bool inFast , bool inSetTranslatedAsText = false)
		{
			// When no target is given, a new topic is built on this topic's question, using inFast
			// as the fast-cloning flag.
			if ( myCopy == null )
				myCopy = new Topic( mQuestion , inFast);//Wierd yes, but no real constructor exists
	
			//Keep Orig Data
			int origAID		= myCopy.ID;
			int origQID		= myCopy.QuestionID;
			int origQIdx	= myCopy.QuestionIdx;
			Guid origSID	= myCopy.SurveyID;

			//Copy all data, then carefully replace back the origin data
			CopyFields ( myCopy );

			if(!inKeepOrigID)
				myCopy.ID = origAID;

			myCopy.QuestionID	= origQID;
			myCopy.QuestionIdx	= origQIdx;
			myCopy.SurveyID		= origSID;

            // The restoring assignments above run while the copy's fast flag may still be set, so
            // they do not regenerate names. Clearing the flag afterwards lets later changes
            // regenerate defaults again.
            myCopy.mFastCloning = false;
            // In a full clone, each name is copied only if the survey reports it as unique,
            // ignoring the copy's question. Otherwise the copy keeps the name it already has.
            // Without a survey, both names are copied unconditionally.
            if (!inFast)
            {
                if (myCopy.Question != null && myCopy.Question.Survey != null)
                {
                    if (myCopy.Question.Survey.IsUniqueVarName(myCopy, this.mVariableName, origQID /*ignoreQuestionID*/))
                        myCopy.SetVariableName(this.mVariableName, this.IsDefaultVariableName);

                    if (myCopy.Question.Survey.IsUniqueVarName(myCopy, this.mOtherSpecVarName, origQID /*ignoreQuestionID*/))
                        myCopy.SetOtherSpecVarName(this.mOtherSpecVarName, this.IsDefaultOtherSpecVarName);
                }
                else
                {
                    myCopy.SetVariableName(this.mVariableName, this.IsDefaultVariableName);
                    myCopy.SetOtherSpecVarName(this.mOtherSpecVarName, this.IsDefaultOtherSpecVarName);
                }
            }

            // The copy's source text becomes this topic's final HTML text: the programmatic text
            // if one is set, otherwise the translated HTML, otherwise the translated plain text.
            if (inSetTranslatedAsText)
            {
                myCopy.mText = this._FinalHtmlText;
            }

            return myCopy;
		}
        [CodeGenAttribute]  							public bool					UseBold { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.UseBold); }  set {Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.UseBold, value);}}
        [CodeGenDefaultValueAttribute(DecVal="0")]    public Decimal								Score { get { return mScore; } set { mScore = value; } }

        [CodeGenAttribute]  							public bool					UseItalic { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.UseItalic); }  set {Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.UseItalic, value);}}
		[CodeGenAttribute]  							public bool					UseUnderline {get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.UseUnderline); }  set {Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.UseUnderline, value);}}
		[CodeGenAttribute]  							public bool					KeepVisible { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.KeepVisible); }  set {Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.KeepVisible, value);}}
        [CodeGenAttribute]  							public bool					Hidden {get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.Hidden); }  set {Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.Hidden, value);}}
		[CodeGenAttribute]  							public bool					CommentIsMandatory { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.CommentIsMandatory); }  set {Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.CommentIsMandatory, value);}}
		[CodeGenAttribute]  							public bool					DoNotReportTopic {	get { return Utils.IsFlagSet(mReportFlags, (uint)eTopicReportFlags.DoNotReportTopic); }  set {Utils.UpdateFlags(ref mReportFlags, (uint)eTopicReportFlags.DoNotReportTopic, value);}}
        [CodeGenAttribute]  							public bool					NotSelectable { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.NotSelectable); }  set {Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.NotSelectable, value);}}
		[CodeGenAttribute]  							public bool					DoNotRandomSubItems { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.DoNotRandomSubItems); } set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.DoNotRandomSubItems, value); } }
        [CodeGenAttribute]  							public bool					AutoSetFromScaleImageID { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.AutoSetFromScaleImageID); } set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.AutoSetFromScaleImageID, value); } }
        [CodeGenAttribute]  							public bool					DoNotExport { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.DoNotExport); } set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.DoNotExport, value); } }
        [CodeGenAttribute]  							public bool					IsHeader { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.IsHeader); } set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.IsHeader, value); } }
        [CodeGenAttribute]  							public bool					IsOtherSpecify { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.IsOtherSpecify); } set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.IsOtherSpecify, value); } }
        /// <summary>
        /// Stored inverted: the bit is set when auto-set is off. A topic whose flags are all zero
        /// therefore reads true here.
        /// </summary>
        [CodeGenAttribute]  							public bool					AutoSetFromScaleIsOtherSpecify { get { return !Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.DoNotAutoSetFromScaleIsOtherSpecify); } set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.DoNotAutoSetFromScaleIsOtherSpecify, !value); } }
        [CodeGenAttribute]  							public bool					OtherSpecTypeOverride { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.OtherSpecTypeOverride); } set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.OtherSpecTypeOverride, value); } }
        [CodeGenAttribute]  							public bool					OtherSpecTypeNumeric { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.OtherSpecTypeNumeric); } set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.OtherSpecTypeNumeric, value); } }
        [CodeGenAttribute]  							public bool					OtherSpecTypeInteger { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.OtherSpecTypeInteger); } set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.OtherSpecTypeInteger, value); } }
        [CodeGenAttribute]  							public bool					OtherSpecTypeMediumSizeTextBox { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.OtherSpecTypeMediumSizeTextBox); } set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.OtherSpecTypeMediumSizeTextBox, value); } }
        [CodeGenAttribute]  							public bool					OtherSpecRangeMinEnable { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.OtherSpecRangeMinEnable); } set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.OtherSpecRangeMinEnable, value); } }
        [CodeGenAttribute]  							public bool					OtherSpecRangeMaxEnable { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.OtherSpecRangeMaxEnable); } set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.OtherSpecRangeMaxEnable, value); } }
        [CodeGenAttribute]  							public bool					OtherSpecAllowNull { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.OtherSpecAllowNull); }  set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.OtherSpecAllowNull, value); } }
        [CodeGenAttribute]  							public bool					ReadOnly { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.ReadOnly); } set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.ReadOnly, value); } }
        /// <summary>
        /// The four IsDefault properties use inverted bits, so a flag word of zero means the
        /// coding, short ID, variable name and other-specify name are all still generated
        /// automatically.
        /// </summary>
        [CodeGenAttribute]                              public bool					IsDefaultVariableName { get { return !Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.NotIsDefaultVariableName); } set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.NotIsDefaultVariableName, !value); } }
        [CodeGenAttribute]                              public bool					IsDefaultOtherSpecVarName { get { return !Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.NotIsDefaultOtherSpecVarName); } set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.NotIsDefaultOtherSpecVarName, !value); } }
        [CodeGenAttribute]                              public bool					IsDefaultShortID { get { return !Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.NotIsDefaultShortID); } set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.NotIsDefaultShortID, !value); } }
        [CodeGenAttribute]                              public bool					IsDefaultCoding { get { return !Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.NotIsDefaultCoding); } set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.NotIsDefaultCoding, !value); } }
        /// <summary>
        /// These properties have constant getters and setters that ignore the value, so a topic
        /// always reports these fixed values.
        /// </summary>
        [CodeGenAttribute]                              public bool IsCheckAll { get { return false; } set { } }
        [CodeGenAttribute]                              public bool HideWhenAllowNull { get { return false; } set { } }
        [CodeGenAttribute]                              public bool KeepTextBoxInSameLine { get { return false; } set { } }
        [CodeGenAttribute]                              public bool AutoSetFromScaleKeepTextBoxInSameLine { get { return true; } set { } }
        [CodeGenAttribute]                              public bool AutoSetFromScaleIsExclusive { get { return true; } set { } }
        [CodeGenAttribute]                              public bool AutoSetFromScaleIsGlobal { get { return true; } set { } }
        [CodeGenAttribute]                              public bool ExtendScreenHidden { get { return Utils.IsFlagSet(mTopicFlags, (uint)eTopicFlags.ExtendScreenHidden); } set { Utils.UpdateFlags(ref mTopicFlags, (uint)eTopicFlags.ExtendScreenHidden, value); } }
        [CodeGenAttribute]                              public bool IsGlobal { get { return false; } set { } }
        
		#region IXMLWriteable Members


		/// <summary>
		/// Returns the source text, not the translated or final text.
		/// </summary>
		public override string ToString()
		{
			return mText;
		}

		#region Feature Multi-Dim
		[CodeGenAttribute]
		public Guid SurveyID
		{
			get { return mSurveyID; }
			set { mSurveyID = value; }
		}

		[CodeGenAttribute]
		public int QuestionID
		{
			get { return mQuestionID; }
			set 
			{ 
				// Changing the question ID can change the default short ID and both default names,
				// so all three are refreshed.
				mQuestionID = value;
				UpdateDefaultables(eDefaultables.ShortID | eDefaultables.VariableName | eDefaultables.OtherSpecVarName);
			}
		}

		/// <summary>
		/// Recomputes only the names still flagged as default, so custom names stay as they are. It
		/// needs mQuestion with a Survey, because the default name getters read them.
		/// </summary>
		internal void ResetVariableName()
		{
			if (IsDefaultVariableName)
				SetVariableName(DefaultVariableName, true);

			if (IsDefaultOtherSpecVarName)
				SetOtherSpecVarName(DefaultOtherSpecVarName, true);
		}

		/// <summary>
		/// Computed on every call from the survey's prefix and suffix, the question, its index,
		/// this topic's index, its ID and its coding. It throws when mQuestion or its Survey is
		/// null.
		/// </summary>
		public string DefaultVariableName
		{
			get { return Survey.CreateDefaultVariableName(mQuestion.Survey.TopicVarPrefix, mQuestion.Survey.TopicVarSuffix, 
															mQuestion, mQuestionIdx, mIndex, null, null, null, ID, Coding); }
		}

		public string DefaultOtherSpecVarName
		{
			// When the survey does not apply formatting to other-specify variables, the name is
			// built positionally with kOtherSpecVarNameFormat. Otherwise it uses the same builder
			// as the regular variable name, with the other-specify prefix and suffix, for example
			// "TS_" and "".
			get { return !mQuestion.Survey.ApplyFormatToOtherSpecifyVariable ? 
				Survey.CreateDefaultOtherSpecVarName(kOtherSpecVarNameFormat , mQuestionIdx, mIndex, TopicOtherSpecPrefix, TopicOtherSpecSuffix) 
				: Survey.CreateDefaultVariableName(TopicOtherSpecPrefix, TopicOtherSpecSuffix,
															mQuestion, mQuestionIdx, mIndex, null, null, null, ID, Coding); }
		}

		public string DefaultShortID
		{
			// Uses the "tp" header with the question ID, the topic ID and the coding.
			// AnswerAndTopicShortIDUseCoding decides whether the coding takes part.
			get { return Survey.CreateDefaultShortID(AnswerAndTopicShortIDUseCoding, kShortIdHeader, QuestionID, ID, Coding); }
		}

		private bool AnswerAndTopicShortIDUseCoding
		{
			get 
			{
				// With no question or survey, the coding is included by default.
				var _theSurvey = mQuestion != null ? mQuestion.Survey : null;
				return _theSurvey != null ? _theSurvey.AnswerAndTopicShortIDUseCoding : true; 
			}
		}

		[CodeGenAttribute]
		public int QuestionIdx
		{
			get { return mQuestionIdx; }
			set 
			{ 
				mQuestionIdx = value;
				// The short ID depends on QuestionID rather than the question index, so only the
				// two names are refreshed here.
				UpdateDefaultables(eDefaultables.VariableName | eDefaultables.OtherSpecVarName);
			}
		}

		[CodeGenDefaultValueAttribute(-1)]
		public int ID
		{
			get { return mID; }
			set 
			{
				mID = value; 
				// The ID is part of the short ID and both names, so all three are refreshed.
				UpdateDefaultables(eDefaultables.ShortID | eDefaultables.VariableName | eDefaultables.OtherSpecVarName);
			}
		}

		public int Index
		{
			get { return mIndex; }
			set 
			{ 
				mIndex = value; 
				// A new position can produce a new default coding. Inside UpdateDefaultables, a
				// regenerated coding also adds ShortID and VariableName to the refresh.
				UpdateDefaultables(eDefaultables.Coding | eDefaultables.VariableName | eDefaultables.OtherSpecVarName);
			}
		}

        public decimal DefaultCoding
        {
            // Depends only on the topic's index, not on the question or the survey.
            get { return Survey.CreateDefaultCoding(this.mIndex); }
        }

        private bool LockAnswerAutomaticCoding
        {
            // Reads from Question, so it throws when the topic has no question. UpdateDefaultables
            // and ClearDefaultVarAndCoding both rely on it.
            get { return Question.EffectiveLockAnswerAutomaticCoding(true); }
        }

        private bool AllowCodingToBeSetAsMinusOne
        {
            get { return Question.EffectiveAllowCodingToBeSetAsMinusOne(true); }
        }

        protected string mVariableName;

		public string VariableName
		{
			get{ return mVariableName; }
			set { mVariableName = value; }
        }

        public string CodingAsText
        {
            // Uses decimal.ToString with the current culture, so the decimal separator depends on
            // culture; for example, 1.5 may appear as "1,5".
            get { return mCoding.ToString(); }
        }
		   
        public decimal Coding
        {
            get { return mCoding; }
            set { mCoding = value; }
        }

        public decimal CodingChecked
        {
            get { return mCodingChecked; }
            set { mCodingChecked = value; }
        }

        protected decimal mCodingUnChecked;
        public decimal CodingUnChecked
        {
            get { return mCodingUnChecked; }
            set { mCodingUnChecked = value; }
        }

        public bool IsSameStructure(Topic inTopic)
		{
			// Compares only positions; a null argument throws.
			return (mIndex == inTopic.mIndex);
		}

		public int JumpInfo
		{
			get{return mJumpInfo;}
			set{mJumpInfo = value;}
		}

		[CodeGenDefaultValueAttribute("")]
		public String TextHTML
		{
			get { return mTextHTML; }
			set { mTextHTML = value; }
		}

		[CodeGenDefaultValueAttribute("")]
		public string ULValue
		{
			get { return mULValue; }
			set { mULValue = value; }
		}

		[CodeGenDefaultValueAttribute(0)]
		public int ULValueInt
		{
			get { return mULValueInt; }
			set { mULValueInt = value; }
		}

		[CodeGenDefaultValueAttribute(DecVal="0")]
		public decimal ULValueDec
		{
			get { return mULValueDec; }
			set { mULValueDec = value; }
		}

		[CodeGenDefaultValueAttribute(-1)]
		public int RandomGroup
		{
			get { return mRandomGroup; }
			set { mRandomGroup = value; }
		}

		[CodeGenAttribute]
		public uint ReportFlags
		{
			get { return mReportFlags; }
			set { mReportFlags = value; }
		}
		[CodeGenDefaultValueAttribute(0u)]
		public uint TopicFlags
		{
			get { return mTopicFlags; }
			set { mTopicFlags = value; }
		}

		[CodeGenAttribute]
		public string	_PerfText										
		{
			get{return mPerfText;}
			set{mPerfText=value;}
		}

		[CodeGenAttribute]
		public string	PerfText												
		{
			// Falls back to ReportText, which in turn falls back to Text. Setting a value equal to
			// the current ReportText clears the override; for example, with no report override and
			// Text "Yes", assigning "Yes" stores "".
			get{string retVal = ReportText;if(mPerfText!=String.Empty)	retVal = mPerfText;return retVal;}
			set{if(ReportText!=value){mPerfText=value;}else{mPerfText=String.Empty;}}
		}

		[CodeGenAttribute]
		public int	ReportColor										
		{
			get{return mReportColor;}
			set{mReportColor=value;}
		}

		[CodeGenDefaultValueAttribute(-1)]
		public int DisplayColor
		{
			get{return mDisplayColor;}
			set{mDisplayColor=value;}
		}
		
		/// <summary>
		/// Has no setter, so it can only be changed when SetColumnData loads the IsActive column.
		/// </summary>
		[CodeGenAttribute]
		public bool IsActive
		{
			get { return mIsActive; }
		}

		[CodeGenAttribute]
		public int OriginalScaleID
		{
			get { return mOriginalScaleID; }
			set { mOriginalScaleID = value; }

		} 
		[CodeGenAttribute]
		public int NmlExtraInt1
		{
			// The Nml properties return constants and ignore assignments.
			get{return 0;}
			set{}

		}
		[CodeGenAttribute]
		public int NmlExtraInt2
		{
			get{return 0;}
			set{}
		}

		[CodeGenAttribute]
		public string NmlExtraText1
		{
			get{return null;}
			set{}
		}
		[CodeGenAttribute]
		public string NmlExtraText2
		{
			get{return null;}
			set{}
		}

		[CodeGenAttribute]
		public uint NmlExtraFlags
		{
			get{return 0;}
			set{}
		}

		#endregion

		#region ICellEditor Members

		/// <summary>
		/// Column indices, in the order of sTypes and sNames.
		/// </summary>
		private enum eTABLES
		{
			/// <summary>
			/// GetColumnData and SetColumnData cast the column index to this enum, so an entry
			/// added out of step with sTypes and sNames would read or write the wrong field. New
			/// columns belong at the same position in all three lists.
			/// </summary>
			ID,
			QuestionID,
			Idx,
			Text,
			ShortID,
			QuestionIdx,
			VariableName,
			Coding,
			SurveyID,
			Deleted,
			JumpInfo,
			ExtraText1,
			ExtraBool1,
			ExtraInt1,
			CodingUnChecked,
			CodingChecked,
			HTMLText,
			Flags,
			OtherSpecVarName,
			Comment,
			Weight,
			Score,
			IsScale,
			ReportText,
			ReviewText,
			ReportIndex,
			PerfText,
			ReportColor,
			DisplayColor,
			IsActive,
			OriginalScaleID,
			/// <summary>
			/// Persisted under the name "PreservedScaleID" and backed by mPreservedScaleID.
			/// </summary>
			PrevServedScaleID,
			ImageTextProps,
			ImageId,
			ULValue,
			ULValueInt,
			ULValueDec,
			RandomGroup,
			ReportFlags,
			DimensionsUUID,
			PropertiesAsString,
			ParentAnswerID
		}


		/// <summary>
		/// The CLR type of each column, in enum order. There are 42 entries, matching the 42 enum
		/// members.
		/// </summary>
		private static System.Type[] sTypes = new System.Type[]{
																	typeof(int),
																	typeof(int),
																	typeof(int),
																	typeof(string),
																	typeof(string),
																	typeof(int),
																	typeof(string),
																	typeof(decimal),
																	typeof(System.Guid),
																	typeof(int),
																	typeof(int),
																	typeof(string),
																	typeof(bool),
																	typeof(int),																	
																	typeof(decimal),
																	typeof(decimal),
																	typeof(string),
																	typeof(int),
																	typeof(string),
																	typeof(string),
																	typeof(int),
																	typeof(decimal),
																	typeof(bool),
																	typeof(string),
																	typeof(string),
																	typeof(int),
																	typeof(string),
																	typeof(int),
																	typeof(int),
																	typeof(bool),
																	typeof(int),
																	typeof(int),
																	typeof(int),
																	typeof(string),
																	typeof(string),
																	typeof(int),
																	typeof(decimal),
																	typeof(int),
																	typeof(int),
																	typeof(string),
																	typeof(string),
																	typeof(int)
															};

		/// <summary>
		/// Column names as the table layer sees them. Some differ from the enum names: ID is stored
		/// as "AnswerID" and HTMLText as "TextHTML".
		/// </summary>
		private static string[] sNames = new string[]{
														"AnswerID",
														"QuestionID",
														"Idx",
														"Text",
														"ShortID",
														"QuestionIdx",
														"VariableName",
														"Coding",
														"SurveyID",
														"Deleted",
														"JumpInfo",
														"ExtraText1",
														"ExtraBool1",
														"ExtraInt1",
														"CodingUnChecked",
														"CodingChecked",
														"TextHTML",
														"Flags",
														"OtherSpecVarName",
														"Comment",
														"Weight",
														"Score",
														"IsScale",
														"ReportText",
														"ReviewText",
														"ReportIndex",
														"PerfText",
														"ReportColor",
														"DisplayColor",
														"IsActive",
														"OriginalScaleID",
														"PreservedScaleID",
														"ImageTextProps",
														"ImageId",
														"ULValue",
														"ULValueInt",											
														"ULValueDec",											
														"RandomGroup",
														"ReportFlags",
														"DimensionsUUID",
														"PropertiesAsString",
														"ParentAnswerID"
													};

		/// <summary>
		/// Most columns read backing fields directly, so ReportText, ReviewText and PerfText return
		/// the raw overrides rather than the fallback text. An index outside the enum returns null.
		/// </summary>
		internal override object GetColumnData(int inIdx)
		{
			object retVal = null;
			switch ( (eTABLES)inIdx )
			{
				case	 eTABLES.ID:												retVal	=	ID; break;
				case	 eTABLES.QuestionID:										retVal	=	QuestionID; break;
				// Index is stored negated and shifted: Index 0 gives -1 and Index 4 gives -5.
				case	 eTABLES.Idx:												retVal	=	NegativeIndex; break;
				case	 eTABLES.Text:												retVal	=	Text; break;
                case	eTABLES.ShortID:											retVal	=	ShortID; break;
                case	eTABLES.QuestionIdx:										retVal	=	QuestionIdx; break;
                case     eTABLES.VariableName:                                      retVal	= mVariableName; break;
                case	 eTABLES.Coding:											retVal	=	Coding; break;
                case	 eTABLES.SurveyID:											retVal	=	SurveyID; break;
                case	 eTABLES.Deleted:											retVal	=	mDeleted; break;
                case	 eTABLES.JumpInfo:											retVal	=	JumpInfo; break;
                case	 eTABLES.ExtraText1:										retVal	=	ExtraText1; break;
                case	 eTABLES.ExtraBool1:										retVal	=	ExtraBool1; break;
                case	 eTABLES.ExtraInt1:											retVal	=	ExtraInt1; break;
                case     eTABLES.CodingUnChecked:                                    retVal	= CodingUnChecked; break;
                case     eTABLES.CodingChecked:                                      retVal	= CodingChecked; break;
				case	 eTABLES.HTMLText:											retVal	=	TextHTML;  break;
				case	 eTABLES.Flags:												retVal	=	TopicFlags; break;
				case	 eTABLES.OtherSpecVarName:									retVal	=	OtherSpecVarName; break;
				case	 eTABLES.Comment:											retVal	=	Comment; break;
				case	 eTABLES.Weight:											retVal	=	mWeight; break;
                case	 eTABLES.Score:												retVal	=	mScore; break;
                case	 eTABLES.IsScale:											retVal	=	mIsScale; break;
                case	eTABLES.ReportText:											retVal	=	mReportText; break;
                case     eTABLES.ReviewText:                                        retVal	= mReviewText; break;
                case	 eTABLES.ReportIndex:										retVal	=	mReportIndex; break;
				case	 eTABLES.PerfText:											retVal	=	mPerfText; break;
				case	 eTABLES.ReportColor:										retVal	=	ReportColor; break;
				case	 eTABLES.DisplayColor:										retVal	=	DisplayColor; break;
				case	 eTABLES.IsActive:											retVal	=	mIsActive; break;
				case     eTABLES.OriginalScaleID:									retVal	= mOriginalScaleID; break;
                case     eTABLES.PrevServedScaleID:                                 retVal = mPreservedScaleID; break;
				case	 eTABLES.ImageTextProps:									retVal	=	mImageTextProps; break;
				case	 eTABLES.ImageId:											retVal	=	mImageId; break;
				case	 eTABLES.ULValue:											retVal	=	mULValue; break;
				case	 eTABLES.ULValueInt:										retVal	=	mULValueInt; break;
                case	 eTABLES.ULValueDec:										retVal	=	mULValueDec; break;
                case	 eTABLES.RandomGroup:										retVal	=	mRandomGroup; break;
                case	 eTABLES.ReportFlags:										retVal	=	mReportFlags; break;
                case	 eTABLES.DimensionsUUID:									retVal	=	mDimensionsUUID; break;
                case	 eTABLES.PropertiesAsString:								retVal	=	PropertiesAsString; break;
                case	 eTABLES.ParentAnswerID:									retVal	=	mParentAnswerID; break;
			}

			return retVal;
		}

		/// <summary>
		/// Writes mostly go to fields directly, bypassing the property setters, so loading does not
		/// trigger UpdateDefaultables and loaded names stay as stored. A value of the wrong type is
		/// ignored and the method still returns true; only an index outside the enum returns false.
		/// </summary>
		internal override bool SetColumnData(int inIdx, object inData)
		{
			bool retVal = true;
			try
			{
				switch ( (eTABLES)inIdx )
				{
					case	eTABLES.ID:
						if ( inData is int ) mID = (int)inData;
						break;

					case	eTABLES.QuestionID:
						if ( inData is int ) mQuestionID = (int)inData;
						break;

					case	eTABLES.Idx:
						// Reverses the stored form: -5 restores Index 4.
						if ( inData is int ) NegativeIndex = (int)inData;
						break;

					case	eTABLES.Text:
						if ( inData is string ) mText = (string)inData;
						break;
				  
					case	eTABLES.ShortID:
						if ( inData is string ) mShortID = (string) inData;
						break;

					case	eTABLES.QuestionIdx:
						if ( inData is int ) mQuestionIdx = (int)inData;
						break;

					case	eTABLES.VariableName:
						if ( inData is string ) mVariableName = (string)inData;
						break;
            
					case	eTABLES.Coding:
                        if (inData is decimal) mCoding = (decimal)inData;
						break;

					case	eTABLES.SurveyID:
						if ( inData is Guid ) SurveyID = (Guid)inData;
						break;
					
					case	eTABLES.Deleted:
						if ( inData is int ) mDeleted = (int)inData;
						break;
					
					case	eTABLES.JumpInfo:
						if ( inData is int ) JumpInfo = (int)inData;
						break;

					case	eTABLES.ExtraText1:
						if ( inData is string ) ExtraText1 = (string)inData;
						break;

					case	eTABLES.ExtraBool1:
						if ( inData is bool ) ExtraBool1 = (bool)inData;
						break;
					
					case	eTABLES.ExtraInt1:
						if ( inData is int ) ExtraInt1 = (int)inData;
						break;

                case eTABLES.CodingUnChecked:
                    if (inData is decimal) CodingUnChecked = (decimal)inData;
                    break;

                case eTABLES.CodingChecked:
                    if (inData is decimal) CodingChecked = (decimal)inData;
                    break;

					case	eTABLES.HTMLText:
						if ( inData is string ) mTextHTML = (string)inData;
						break;
					
					case	eTABLES.Flags:
						// Unlike the other columns, any convertible value is accepted here: null
						// gives 0, and a negative int throws OverflowException, which the catch
						// below absorbs.
						TopicFlags = Convert.ToUInt32(inData);
						break;
					
					case	eTABLES.OtherSpecVarName:
						if ( inData is string ) mOtherSpecVarName = (string)inData;
						break;
					
					case	eTABLES.Comment:
						if ( inData is string ) Comment = (string)inData;
						break;

					case	eTABLES.Weight:
						if ( inData is int ) mWeight = (int)inData;
						break;

                    case    eTABLES.Score:
                        if (inData is decimal) mScore = (decimal)inData;
                        break;

                    case    eTABLES.IsScale:
                        if (inData is bool) mIsScale = (bool)inData;
                        break;

                    case    eTABLES.ReportText:
						if ( inData is string ) mReportText = (string)inData;
						break;

                    case    eTABLES.ReviewText:
                        if (inData is string) mReviewText = (string)inData;
                        break;

                    case    eTABLES.ReportIndex:
                        if (inData is int) mReportIndex = (int)inData;
                        break;

                    case    eTABLES.PerfText:
						// Goes through the PerfText setter, so a value equal to the current
						// ReportText is stored as empty. The result therefore depends on
						// ReportText and Text already being loaded.
						if ( inData is string ) PerfText = (string)inData;
						break;

					case	eTABLES.ReportColor:
						if ( inData is int ) ReportColor = (int)inData;
						break;

					case	eTABLES.DisplayColor:
						if ( inData is int ) DisplayColor = (int)inData;
						break;
					
					case	eTABLES.IsActive:
						if ( inData is bool ) mIsActive = (bool)inData;
						break;

                    case    eTABLES.OriginalScaleID:
    					if ( inData is int ) mOriginalScaleID = (int)inData;
						break;

                    case eTABLES.PrevServedScaleID:
                        if (inData is int) mPreservedScaleID = (int)inData;
                        break;

					case	eTABLES.ImageTextProps:
						if ( inData is int ) mImageTextProps = (int)inData;
						break;
					
					case	eTABLES.ImageId:
						if ( inData is string ) mImageId = (string)inData;
						break;

					case	eTABLES.ULValue:
						if ( inData is string ) mULValue = (string)inData;
						break;

					case	eTABLES.ULValueInt:
						// Accepts either int or uint. A uint above int.MaxValue throws
						// OverflowException, which is caught below.
						if ( inData is int || inData is uint) mULValueInt = Convert.ToInt32(inData);
						break;

					case	eTABLES.ULValueDec:
						if ( inData is decimal ) mULValueDec = (decimal)inData;
						break;

					case	eTABLES.RandomGroup:
						if ( inData is int || inData is uint ) mRandomGroup = Convert.ToInt32(inData);
						break;

					case	eTABLES.ReportFlags:
						if ( inData is int || inData is uint ) mReportFlags = Convert.ToUInt32(inData);
						break;

                case	eTABLES.DimensionsUUID:
                        if (inData is string) mDimensionsUUID = (string)inData;
						break;

	                case	eTABLES.PropertiesAsString:
						// Replaces the Properties object, just as the property setter does.
						if ( inData is string ) PropertiesAsString = (string)inData;
						break;
	
                    case	eTABLES.ParentAnswerID:
						if ( inData is int ) mParentAnswerID = (int)inData;
                        break;

					default:
						retVal = false;
					break;
				}
			}
			catch ( Exception e )
			{
				// The exception's text is discarded, and retVal is still true, so the caller
				// cannot tell that the column was not stored.
				e.ToString();
			}

			return retVal;
		}
		internal override int 	GetNumOfCols()									
		{
			// Column count comes from sNames, which must stay the same length as sTypes and
			// eTABLES.
			return sNames.Length;
		}
		internal override String 	GetColumnName(int inIdx)					
		{
			// Throws IndexOutOfRangeException for an index outside the lists, whereas
			// GetColumnData returns null in that case.
			return sNames[inIdx];
		}
		internal override System.Type 	GetColumnType(int inIdx)						
		{
			return sTypes[inIdx];
		}

		#endregion
		#endregion

		#region Default Variable name logic

		/// <summary>
		/// Names still flagged as default become null, which satisfies the null-or-default check in
		/// UpdateDefaultables, so they are rebuilt on the next refresh. Custom names are kept.
		/// </summary>
		internal void ClearDefaultVarAndCoding()
		{
			if (IsDefaultVariableName)
				mVariableName = null;
			if (IsDefaultOtherSpecVarName)
				mOtherSpecVarName = null;

            // question and topic coding should be same
			if (!LockAnswerAutomaticCoding && IsDefaultCoding)
				mCoding = -1;
		}
		#endregion

		#region Translation Code Gen

        [CodeGenAttribute]
        public string _FinalText 
        { 
            get 
            { 
                // Programmatic text from the execution provider overrides the translation when it
                // is not empty. When no provider exists yet, ExecutionProvider returns this topic,
                // and reading ProgramatticText then allocates one through
                // ExecutionProviderWritable.
                var retVal = TranslatedText;

                var Answer = ExecutionProvider.ProgramatticText;
                if (!string.IsNullOrEmpty(Answer))
                {
                    retVal = Answer;
                }

                return retVal;
            }

        }
        [CodeGenAttribute]
        public string _FinalHtmlText
        {
            get
            {
                // Prefers the translated HTML, then the translated plain text. Programmatic text
                // overrides both when it is not empty.
                var retVal = TranslatedHtmlText != String.Empty ? TranslatedHtmlText : TranslatedText;

                var Answer = ExecutionProvider.ProgramatticText;
                if (!string.IsNullOrEmpty(Answer))
                {
                    retVal = Answer;
                }

                return retVal;
            }
        }
        /// <summary>
        /// Translations are kept in the survey, keyed by this topic and the text subtype. All three
        /// properties need mQuestion with a Survey.
        /// </summary>
        [CodeGenAttribute]  public string TranslatedText						{ get { return mQuestion.Survey.GetTranslatedText(this, eSurveyTextSubType.PlainText); }		set { mQuestion.Survey.SetTranslatedText(this, value, eSurveyTextSubType.PlainText); } }
		[CodeGenAttribute]  public string TranslatedHtmlText					{ get { return mQuestion.Survey.GetTranslatedText(this, eSurveyTextSubType.HTML); }			set { mQuestion.Survey.SetTranslatedText(this, value, eSurveyTextSubType.HTML); } }
		[CodeGenAttribute]  public string TranslatedReportText					{ get { return mQuestion.Survey.GetTranslatedText(this, eSurveyTextSubType.Report); }			set { mQuestion.Survey.SetTranslatedText(this, value, eSurveyTextSubType.Report); } }

		#endregion
		#region Custom

		protected string mOtherSpecVarName;

        [CodeGenAttribute]
		public string	OtherSpecVarName												
		{
            get { return mOtherSpecVarName; }
            set { mOtherSpecVarName = value; }
		}


        public bool CloneAllTranslations(Survey inDestinationSurvey, int inNewTopicID, int inNewQuestionID, eSurveyTextItemType inNewType)
        {
            // Asks this topic's survey to copy all of its translations into the destination survey
            // under the new topic and question IDs.
            return mQuestion.Survey.CloneAllTranslation(inDestinationSurvey, this, inNewTopicID, inNewQuestionID, inNewType);
        }


		public bool					EffectiveShowLabel										{get{return EffectiveShowTopicLabel;}}
		/// <summary>
		/// A label is shown when the final text is not blank after trimming or when an image is
		/// set. For example, text "  " with no image gives false.
		/// </summary>
		public bool					EffectiveShowTopicLabel									{get{return !string.IsNullOrEmpty(_FinalText.Trim()) || !string.IsNullOrEmpty(ImageId);}}

		[CodeGenAttribute]  public bool								IsExclusive				{ get { return false; } set { } }

		/// <summary>
		/// Stored in Properties as a double under an internal key. Zero means no limit: setting 0
		/// removes the key, and reading a missing key gives 0. Values round-trip through double, so
		/// decimals beyond double precision are rounded. OtherSpecRangeMax below follows the same
		/// rule.
		/// </summary>
		[CodeGenAttribute]
		public Decimal								OtherSpecRangeMin				
		{
			get
			{ 
				Decimal retVal = 0.0M ;
				if(mProperties.Contains(Properties.eLorbenixInternal.DBL_RangeMin.ToString()))
				{
					retVal= new Decimal((double)mProperties[Properties.eLorbenixInternal.DBL_RangeMin.ToString()]);
				}
				return retVal;
			}
			set
			{
				if(value!=0)
				{
					mProperties[Properties.eLorbenixInternal.DBL_RangeMin.ToString()]=(double)value;
				}
				else
				{
					mProperties.Remove(Properties.eLorbenixInternal.DBL_RangeMin.ToString());
				}
			} 	
		}
		[CodeGenAttribute]
		public Decimal								OtherSpecRangeMax				
		{
			get
			{ 
				Decimal retVal = 0.0M ;
				if(mProperties.Contains(Properties.eLorbenixInternal.DBL_RangeMax.ToString()))
				{
					retVal= new Decimal((double)mProperties[Properties.eLorbenixInternal.DBL_RangeMax.ToString()]);
				}
				return retVal;
			}
			set
			{
				if(value!=0)
				{
					mProperties[Properties.eLorbenixInternal.DBL_RangeMax.ToString()]=(double)value;
				}
				else
				{
					mProperties.Remove(Properties.eLorbenixInternal.DBL_RangeMax.ToString());
				}
			} 	
		}
		/// <summary>
		/// -1 means unset: setting -1 removes the key, and reading a missing key gives -1. The
		/// value is stored as a double and truncated to int on read. OtherSpecNumericScale follows
		/// the same rule.
		/// </summary>
		[CodeGenAttribute]
		public int						OtherSpecNumericPrecision					
		{
			get
			{ 
				int retVal = -1;
				
				if(mProperties.Contains(Properties.eLorbenixInternal.DBL_NumericPrecision.ToString() ))
				{
					retVal= (int)(double)mProperties[Properties.eLorbenixInternal.DBL_NumericPrecision.ToString()];
				}
	
				return retVal ;
				
			}
			set
			{
				if(value!=-1)
				{
					mProperties[Properties.eLorbenixInternal.DBL_NumericPrecision.ToString()]=(double)value;
				}
				else
				{
					mProperties.Remove(Properties.eLorbenixInternal.DBL_NumericPrecision.ToString());
				}
		}		}
		[CodeGenAttribute]
		public int					OtherSpecNumericScale						
		{
			get
			{ 
				int retVal = -1;
				
				if(mProperties.Contains(Properties.eLorbenixInternal.DBL_NumericScale.ToString() ))
				{
					retVal= (int)(double)mProperties[Properties.eLorbenixInternal.DBL_NumericScale.ToString()];
				}
				
				return retVal ;
				
			}
			set
			{
				if(value!=-1)
				{
					mProperties[Properties.eLorbenixInternal.DBL_NumericScale.ToString()]=(double)value;
				}
				else
				{
					mProperties.Remove(Properties.eLorbenixInternal.DBL_NumericScale.ToString());
				}
			} 		
		}

		[CodeGenAttribute]
		public string BeforeText
		{
			get {return String.Empty ;}
		}
		[CodeGenAttribute]
		public string AfterText 
		{
			get {return String.Empty;} 
		}

        [CodeGenAttribute]
        public int ContainerScaleID
        {
            get
            {
                // A topic with no question has no container scale, so reading this property
                // throws.
                if (mQuestion == null) throw new Exception("Not part of any container");
                return mQuestion.TopicScaleID; 
            }
        }

        /// <summary>
        /// Stays null until ExecutionProviderWritable is first read or is assigned.
        /// </summary>
        private IAnswerExecutionProviderWritable mExecutionProvider = null;
        
        [CodeGenAttribute]  public IAnswerExecutionProvider	ExecutionProvider						
        { 
            get 
            { 
                IAnswerExecutionProvider retVal;
                if (mExecutionProvider == null) 
                {
                    // Falls back to the topic itself, which implements the provider interface.
                    // This getter never allocates.
                    retVal = this;
				}
                else
                {
                    retVal = mExecutionProvider;
                }
                return retVal;
            }  
        }

        /// <summary>
        /// Checks again inside the lock, so two threads reading this at the same time allocate from
        /// the survey only once. After allocation the outer check skips the lock. The setter
        /// assigns without locking.
        /// </summary>
        [CodeGenAttribute]  public IAnswerExecutionProviderWritable ExecutionProviderWritable																{ get { if (mExecutionProvider == null) { lock (mExecutionProviderLock) { if (mExecutionProvider == null) mExecutionProvider = mQuestion.Survey.ExecutionProviderWritable.AllocateAnswerExecutionProvider(this); } } return mExecutionProvider; } set { mExecutionProvider = value; } }
        
		/// <summary>
		/// Clears the provider's state but keeps the object, so ExecutionProvider keeps returning
		/// it.
		/// </summary>
		public void ClearExecutionProvider()
		{
			if (mExecutionProvider != null)
				mExecutionProvider.Clear();
		}


        public void UpdateDefaultables(eDefaultables inWhich)
        {
			// Nothing is generated while the survey loads or during a fast clone, so stored values
			// are not overwritten. Coding is handled first because the short ID and variable name
			// are built from it.
			if (!Survey.ClientLoad && !Survey.Loading && !mFastCloning)
			{
                #region create apropriate coding

                // Regenerates the coding when it is -1 and either -1 is not allowed or the coding
                // is still default, or when it is default and not locked. For example, a coding of
                // -1 with -1 not allowed is replaced even if it was set as custom.
                if ((mCoding == -1 && (!AllowCodingToBeSetAsMinusOne || IsDefaultCoding)) || (IsDefaultCoding && !LockAnswerAutomaticCoding))
                {
                    if (mIndex != -1 && Utils.IsFlagSet(inWhich, eDefaultables.Coding))
                    {
                        mCoding = Survey.CreateDefaultCodingVerified(this , mQuestion, null, mIndex);
                        // OtherSpecVarName is not added here, so it is refreshed only when the
                        // caller asked for it.
                        inWhich |= eDefaultables.ShortID | eDefaultables.VariableName;//need to update dependents as well
                    }
                }

                #endregion

                #region create apropriate shortid

                // The short ID needs an assigned ID and a coding other than -1 (unless -1 is
                // allowed), but not an index.
                if ((mShortID == null || IsDefaultShortID) && mID != -1 && ((mCoding != -1 || AllowCodingToBeSetAsMinusOne)))
                {
                    if (Utils.IsFlagSet(inWhich, eDefaultables.ShortID))
                    {
                        mShortID = Survey.CreateDefaultShortID(AnswerAndTopicShortIDUseCoding, kShortIdHeader, mQuestionID, mID, mCoding);
                    }
                }

                #endregion

                #region create apropriate variable and shortid

                // The variable name also needs an index. Without a survey it uses "T_" and an
                // empty suffix, but mQuestion must still not be null.
                if ((mVariableName == null || IsDefaultVariableName) && mID != -1 && ((mCoding != -1 || AllowCodingToBeSetAsMinusOne)))
                {
                    if (mIndex != -1 && Utils.IsFlagSet(inWhich, eDefaultables.VariableName))
                    {
						mVariableName = Survey.CreateDefaultVariableNameVerified(this, mQuestion.Survey != null ? mQuestion.Survey.TopicVarPrefix : kDefTopicPrefix, 
													mQuestion, mQuestionIdx, mIndex, mID, mCoding, mQuestion.Survey != null ? mQuestion.Survey.TopicVarSuffix : String.Empty);
                    }
                }
                #endregion

                #region create apropriate otherspecifyvariable

                // The other-specify name needs only an index, not an ID or coding. A custom name
                // is kept unless it is null.
                if ((mOtherSpecVarName == null || IsDefaultOtherSpecVarName) && mIndex != -1 && Utils.IsFlagSet(inWhich, eDefaultables.OtherSpecVarName))
                {
                    mOtherSpecVarName = Survey.CreateDefaultOtherSpecVarNameVerified(this , kOtherSpecVarNameFormat , mQuestion, mQuestionIdx, mIndex, mID, mCoding, TopicOtherSpecPrefix, TopicOtherSpecSuffix);
                }
                #endregion
            }
        }

        /// <summary>
        /// Marks all four values as custom, so UpdateDefaultables and ClearDefaultVarAndCoding
        /// leave them untouched.
        /// </summary>
        internal void SetNonDefaultAll()
        {
            IsDefaultCoding = false;
            IsDefaultShortID = false;
            IsDefaultVariableName = false;
            IsDefaultOtherSpecVarName = false;
        }

		/// <summary>
		/// Regenerates only when both inIsDefault and inReset are true. Passing a default flag
		/// without a reset keeps the given string until the next refresh. The other-specify and
		/// short ID setters below follow the same rule.
		/// </summary>
		public void SetVariableName(string inValue, bool inIsDefault, bool inReset = false)
		{
			this.mVariableName = inValue;
			this.IsDefaultVariableName = inIsDefault;

			if (inIsDefault && inReset)
				UpdateDefaultables(eDefaultables.VariableName);
		}

		public void SetOtherSpecVarName(string inValue, bool inIsDefault, bool inReset = false)
		{
			this.mOtherSpecVarName = inValue;
			this.IsDefaultOtherSpecVarName = inIsDefault;

			if (inIsDefault && inReset)
				UpdateDefaultables(eDefaultables.OtherSpecVarName);
		}

		public void SetShortID(string inValue, bool inIsDefault, bool inReset = false)
		{
			this.mShortID	= inValue;
			this.IsDefaultShortID = inIsDefault;

			if (inIsDefault && inReset)
				UpdateDefaultables(eDefaultables.ShortID);
		}

		/// <summary>
		/// Always refreshes every defaultable. If inIsDefault is true and automatic coding is not
		/// locked, the given value is immediately replaced by the generated coding, and the
		/// dependent names follow.
		/// </summary>
		public void SetCoding(decimal inValue, bool inIsDefault)
		{
			this.mCoding	= inValue;
			this.IsDefaultCoding = inIsDefault;

			UpdateDefaultables(eDefaultables.All);
		}
        #endregion

    }
#endregion

}
