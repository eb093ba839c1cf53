using System;
using System.Text.RegularExpressions;
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.Logic;

namespace SurveyToGo.Dimensions.Runner
{
	/// <summary>
	/// Implemenation of DImDimensions Label class.
	/// </summary>
	public class DimLabel : DimBasePropertiesObject, DimRunner.Interfaces.ILabel
	{
		#region Properties

        /// <summary>
        /// Matches the name inside braces, e.g. "Name" in "{Name}" or "Name:d" in "{Name:d}"; text
        /// starting with @ or # right after the opening brace is never matched, so such braces are
        /// left alone.
        /// </summary>
        private static Regex sRegexWithFormatting = new Regex(@"(?<=\{)[^@#][\w:]*(?=\})");
		#endregion

		#region Member Fields

        private DimCategory mCategory = null;
        private DimQuestion mQuestion = null;
		private DimLabelInserts mInserts = null;
		private string mText = null;
		private DimStyle mStyle = null;
		private string mName = string.Empty;
		#endregion
		#region Constructors
		/// <summary>
		/// ctor
		/// </summary>
        public DimLabel(DimQuestion inQuestion, DimCategory inCategory)
            : base(inQuestion)
		{
            mCategory = inCategory;
            Init(inQuestion); 
		}

        /// <summary>
        /// ctor
        /// </summary>
        public DimLabel(string inText, DimQuestion inQuestion)
            : base(inQuestion)
        {
            mText = inText;
            Init(inQuestion);
        }

        public DimLabel(DimQuestion inQuestion)
            : base(inQuestion)
        {
            mText = null;
            Init(inQuestion);
        }

        public DimLabel(DimScriptRunner inRunner)
            : base(inRunner)
        {
            mText = string.Empty;
            Init(null);
        }

        private void Init(DimQuestion inQuestion)
        {
            mQuestion = inQuestion;

            // Inserts are collected once, from the text as it stands now; names that only appear
            // later in the text get no insert entry.
            MatchCollection mc = sRegexWithFormatting.Matches(OriginalText);
            if (mc.Count > 0)
            {
                mInserts = new DimLabelInserts(this);
                string format;
                foreach (Match m in mc)
                {
                    // Only the bare name is stored, so "{Age:d}" and "{Age}" share one insert.
                    mInserts.Add(DimUtils.GetNonFormattedName(m.Value, out format));
                }
            }
        }
		#endregion

		#region Methods
		/// <summary>
		/// Re-evaluates the label's OriginalText and tells system to repopulate the label.
		/// </summary>
		public void RefreshText()
		{
            // Answer and topic labels push their text to the answer or topic and stop; a category
            // whose answer is neither gets no update at all.
            if (mCategory != null && mCategory.IAnswer != null)
            {
                if (mCategory.IAnswer is Answer)
                {
                    ((Answer)mCategory.IAnswer).ProgramatticText = Text;
                    return;
                }

                if (mCategory.IAnswer is Topic)
                {
                    ((Topic)mCategory.IAnswer).ProgramatticText = Text;
                    return;
                }
            }
            else
            {
                if ((mQuestion != null) && (mQuestion.ExecuteQuestion != null))
                {
                    // When the text comes out empty but the label expects inserts, a single space
                    // is shown instead of nothing.
                    if ((Text == string.Empty) && (mInserts != null) && (mInserts.Count > 0))
                    {
                        mQuestion.ExecuteQuestion.SetDisplayText(" ");
                    }
                    else
                    {
                        mQuestion.ExecuteQuestion.SetDisplayText(Text);
                    }
                }
            }
		}
		#endregion

		#region Overridden Methods
        protected override String GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Text";
        }
		#endregion

		#region ILabel
		/// <summary>
		/// All Labels have a name..
		/// </summary>
		public string Name { get { return mName; } }


        private string OriginalText
        {
            get
            {
                string retVal = string.Empty;

                // Explicit text wins over everything else; a null or empty explicit text falls
                // through to the question or category text.
                if (!string.IsNullOrEmpty(mText))
                {
                    retVal = mText;
                }
                else if (mCategory != null && mCategory.IAnswer != null)
                {
                    // if we have a category, this means we're answer text
                    if (mQuestion != null && mQuestion.ExecuteQuestion != null)
                    {
                        // if we have the question then we can get iteration aware text
                        if (mCategory.IAnswer is Answer)
                        {
                            retVal = this.mQuestion.ExecuteQuestion.GetOriginalAnswerText(mCategory.IAnswer.Index, null, null);
                        }
                        else
                        {
                            retVal = this.mQuestion.ExecuteQuestion.GetOriginalTopicText(mCategory.IAnswer.Index, null, null);
                        }
                    }
                    else
                    {
                        // Without a question to give iteration-aware text, the translated text is
                        // used, preferring its HTML form unless the survey turns HTML off or no
                        // HTML text exists.
                        retVal = (this.Runner.Engine.Survey.DoNotUseHtml || string.IsNullOrEmpty(mCategory.IAnswer.TranslatedHtmlText)) ? mCategory.IAnswer.TranslatedText : mCategory.IAnswer.TranslatedHtmlText;
                    }
                }
                else if (mQuestion != null && mQuestion.ExecuteQuestion != null)
                {
                    //we're question text

                    if (mQuestion.AskedAsChild && mQuestion.ExecuteQuestion.LogicChapter.HasIteration && (!mQuestion.IsSuperGridSubQuestion))
                    {
                        retVal = mQuestion.IterationText;
                    }
                    else
                    {
                        retVal = mQuestion.ExecuteQuestion.OriginalText;
                    }
                }

                // Empty when there is no text, category or running question.
                return retVal;
            }
        }

		/// <summary>
		/// Descibes the inserts that can be included in the Label.Text.
		/// </summary>
		public DimRunner.Interfaces.ILabelInserts Inserts { get { return mInserts == null ? new DimLabelInserts(this) : mInserts; } }
		
		/// <summary>
		/// The style that will determine how the label will be shown.
		/// </summary>
		public DimRunner.Interfaces.IStyle Style
		{
			get
			{
				if (mStyle == null)
				{
                    // The style attaches to the category first, then the question, then the label
                    // itself.
                    DimBaseObject owner = mCategory ?? (DimBaseObject)mQuestion ?? this;
					mStyle = new DimStyle(owner, Dimensions.Runner.DimEnums.ControlTypes.ctStatic);
				}
				return mStyle;
			}
		}
		
		/// <summary>
		/// Gives the Text displayed for the label.
		/// </summary>
		public string Text
		{
			get
			{
				// A hidden style yields a single space, not an empty string.
				string retVal = " ";

				if (mStyle == null || !mStyle.Hidden)
				{
					retVal = OriginalText;

                    bool isOriginalEmpty = string.IsNullOrEmpty(retVal);

					// now do the inserts
					if (mInserts != null && mInserts.Count > 0)
					{
                        // The text is matched again on every read, so each occurrence is replaced
                        // in turn; every matched name is expected to be in the insert collection
                        // built by Init.
                        foreach (Match mc in sRegexWithFormatting.Matches(OriginalText))
                        {
                            string format;
                            string name = DimUtils.GetNonFormattedName(mc.Value, out format);

                            DimRunner.Interfaces.ILabelInsert insert = mInserts[name];
                            string subFormat = "{{{0}}}";

                            // An insert whose text still equals its name counts as unset, and its
                            // placeholder stays in the text.
                            if (insert.Name != insert.Text)
                            {
                                String contents = null;

                                contents = insert.Text.ToString();

                                // The placeholder is rebuilt with its braces and format suffix,
                                // e.g. "{Age:d}", so only that exact spelling is replaced.
                                retVal = retVal.Replace(string.Format(subFormat, mc.Value), this.Runner.GlobalFunctions.Format(new ScriptableDvar(this.Runner, contents), format, 0, -1));
                            }
                        }
					}

					// Now comes the code that handles injections
					if (mQuestion != null)
					{
                        retVal = DimUtils.Format(mQuestion, retVal);

                        // we need to double check if we get empty string here (from format DeleteLine) 
                        if (string.IsNullOrEmpty(retVal) && !isOriginalEmpty)
                        {
                            retVal = " "; // we need to send back an empty space for Logic.Question.DisplayText
                        }
                    }
				}
				return retVal;
			}
			// Setting the text does not rebuild the inserts.
			set { mText = value; }
		}
		public override Object CastTo(DVar.eVT dType)
		{
			Object retVal = null;
            if (dType == DVar.eVT.Str)
			{
				retVal = Text;
			}
			else
			{
				// Only a string cast is supported.
				throw new System.NotSupportedException("Cannot cast Label to " + dType.ToString());
			}
			return retVal;
		}

        public override DimSaveableData Save()
        {
            DimSaveableData retVal = base.Save();

            if (mInserts != null)
                retVal["Inserts"] = mInserts.Save();

            if (mStyle != null)
                retVal["Style"] = mStyle.Save();

            return retVal;
        }

        public override void Restore(DimSaveableData inRestoreInformation)
        {
            base.Restore(inRestoreInformation);

            // Saved inserts are applied only when this label already has insert entries.
            if (mInserts != null && inRestoreInformation.ContainsKey("Inserts"))
            {
                mInserts.Restore((DimSaveableData)inRestoreInformation["Inserts"]);
            }

            // A saved style is restored, creating the style first if needed; without one the
            // style is left null so the next read builds a fresh default.
            if (inRestoreInformation.ContainsKey("Style"))
            {
                ((DimStyle)Style).Restore((DimSaveableData)inRestoreInformation["Style"]);
            }
            else
            {
                mStyle = null;
            }
        }


        public bool Hidden
        {
            get
            {
                // A style is never created just to be asked whether it is hidden.
                if (mStyle == null)
                {
                    return false;
                }
                else
                {
                    return Style.Hidden;
                }

            }
        }

        public DimStyle StyleOrNull
        {
            get { return mStyle; }
        }
		#endregion

	}
}
