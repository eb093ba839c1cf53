/*
 * Holds a question's validation settings (limits, precision, scale, validate expression and custom
 * function) and runs the check. Unset values fall back to the question's logic definition: null
 * limits use the range or free-text limits, -1 precision or scale uses the numeric settings, and a
 * missing expression is built from the range. The constructor takes the supported expression from
 * the question properties first. If only the plain expression exists, it is marked unsupported,
 * and Validate skips it until a script assigns another value. Save and Restore keep only the
 * values that differ from these defaults.
 */
using SurveyToGo.Dimensions.Runner.DimEnums;
using static SurveyToGo.Logic.DimensionsLogic;
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.Logic;
using DimRunner.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
	public class DimValidation : DimBaseObject, IValidation
	{
        /// <summary>
        /// Passed to the custom function as its third argument; Validate resets it to 1 on success
        /// and increments it on failure.
        /// </summary>
        public int Attempts { get; set; }
		private string mFunction;
		protected object mMaxValue;
		protected object mMinValue;
		/// <summary>
		/// -1 means not set, and the Precision and Scale getters then read the logic question.
		/// </summary>
		protected int mPrecision = -1;
		protected int mScale = -1;
		private string mValidateExpression;
        private string mOrigValidateExpression;
		private DimQuestion mQuestion;
		private bool mValidating = false;
        private bool mValidateExpNotSupported;

		public DimValidation(DimQuestion inQuestion) : base(inQuestion)
		{
			mQuestion = inQuestion;
            var key = SurveyToGo.Logic.DimensionsLogic.eDimProps_QuestionInternal.ValidateExpressionSupported.ToString();
            // The supported expression is read first; the plain one is considered only if none was
            // found.
            if (mQuestion.ExecuteQuestion!=null && mQuestion.ExecuteQuestion.LogicQuestion.Properties.Contains(key))
            {
                mOrigValidateExpression = mValidateExpression = (string)mQuestion.ExecuteQuestion.LogicQuestion.Properties[key];
            }
            key = SurveyToGo.Logic.DimensionsLogic.eDimProps_QuestionInternal.ValidateExpression.ToString();
            if (string.IsNullOrEmpty(mOrigValidateExpression) && mQuestion.ExecuteQuestion != null && 
                mQuestion.ExecuteQuestion.LogicQuestion.Properties.Contains(key))
            {
                mOrigValidateExpression = mValidateExpression = (string)mQuestion.ExecuteQuestion.LogicQuestion.Properties[key];
                // Marks the original expression as unusable, which SupportedValidateExpression
                // uses to hide it from Validate.
                mValidateExpNotSupported = true;
            }
		}

		public string Function
		{
			get { return mFunction; }
			set { mFunction = value; }
		}

		public virtual object MaxValue
		{
			get 
			{
				ScriptableDvar result = null;
				// Only a scriptable value is unwrapped; any other non-null value is ignored, and
				// the question's limits are used instead.
				if (mMaxValue != null && mMaxValue is IDimScriptable)
				{
					object val = ((IDimScriptable) mMaxValue).BaseScriptable.Value;
					if (val is RunnerOperand)
					{
						result = ((RunnerOperand)val).ToScriptable as ScriptableDvar;
					}
					else if (val is ScriptableDvar)
					{
						result = val as ScriptableDvar;
					}
				}
				else if (mQuestion.ExecuteQuestion != null)
				{
					// Text questions use the free-text length limit and all other types use the
					// numeric range. The result is null when the question has no execute question
					// or the unwrapped value is neither kind of operand.
					switch (mQuestion.ExecuteQuestion.QuestionType)
					{
						case eQuestionType.eqtFreeText:
						case eQuestionType.eqtMultiText:
							result = new ScriptableDvar(Runner, mQuestion.ExecuteQuestion.LogicQuestion.FreeTextLimit);
							break;
						default:
							result = new ScriptableDvar(Runner, mQuestion.ExecuteQuestion.LogicQuestion.RangeMax);
							break;
					}
				}
				return result;
			}
			set { mMaxValue = value; }
		}

		public virtual object MinValue
		{
			get
			{
				ScriptableDvar result = null;
				// Resolved exactly like MaxValue, but using the minimum limits.
				if (mMinValue != null && mMinValue is IDimScriptable)
				{
					object val = ((IDimScriptable)mMinValue).BaseScriptable.Value;
					if (val is RunnerOperand)
					{
						result = ((RunnerOperand)val).ToScriptable as ScriptableDvar;
					}
					else if (val is ScriptableDvar)
					{
						result = val as ScriptableDvar;
					}
				}
				else if (mQuestion.ExecuteQuestion != null)
				{
					switch (mQuestion.ExecuteQuestion.QuestionType)
					{
						case eQuestionType.eqtFreeText:
						case eQuestionType.eqtMultiText:
							result = new ScriptableDvar(Runner, mQuestion.ExecuteQuestion.LogicQuestion.FreeTextLimitMin);
							break;
						default:
							result = new ScriptableDvar(Runner, mQuestion.ExecuteQuestion.LogicQuestion.RangeMin);
							break;
					}
				}
				return result;
			}
			set { mMinValue = value; }
		}

		public virtual int Precision
		{
			get
			{
				if (mPrecision == -1)
				{
					return mQuestion.ExecuteQuestion.LogicQuestion.NumericPrecision;
				}
				else
				{
					return mPrecision;
				}
			}
			set { mPrecision = value; }
		}

		public virtual int Scale
		{
			get
			{
				if (mScale == -1)
				{
					return mQuestion.ExecuteQuestion.LogicQuestion.NumericScale;
				}
				else
				{
					return mScale;
				}
			}
			set { mScale = value; }
		}

		public string ValidateExpression
		{
			get
			{
				// Built only when there is neither an original nor an assigned expression. For
				// example, a range with minimum int.MinValue and maximum 10 gives "[ .. 10]",
				// because an unbounded side prints as empty.
				if (string.IsNullOrEmpty(mOrigValidateExpression) && mValidateExpression == null && mQuestion.ExecuteQuestion != null)
				{
					string min, max;
					if (mQuestion.ExecuteQuestion.LogicQuestion.LimitFreeText)
					{
						// For limited free text, the minimum appears only when a minimum length is
						// enforced; with a limit of 50 and no minimum the result is "[ .. 50]".
						min = mQuestion.LimitFreeTextMin ? mQuestion.FreeTextLimitMin.ToString() : "";
						max = mQuestion.FreeTextLimit.ToString();
						return string.Format("[{0} .. {1}]", min, max);
					}
					else
					{
						min = mQuestion.ExecuteQuestion.RangeMin > int.MinValue
							? mQuestion.ExecuteQuestion.RangeMin.ToString()
							: "";
						max = mQuestion.ExecuteQuestion.RangeMax < int.MaxValue
							? mQuestion.ExecuteQuestion.RangeMax.ToString()
							: "";
						return string.Format("[{0} .. {1}]", min, max);
					}
				}
				return mValidateExpression;
			}
			set { mValidateExpression = value; }
		}

		public bool Validate()
		{
			// The parameterless overload validates with vaAssignDefault.
			return Validate(ValidateActions.vaAssignDefault);
		}

		public bool Validate(ValidateActions inActions)
		{
			bool result = true;
            bool oldTakeNullOverride = false;
			try
			{
                    // The question's null-handling override is forced on while validating and
                    // restored in finally, even when an exception is thrown.
                    oldTakeNullOverride = mQuestion.TakeNullIntoAccountOverride;
                    mQuestion.TakeNullIntoAccountOverride = true;
					if (!string.IsNullOrEmpty(Function))
					{
						// The custom function receives the question, the IOM and the attempt
						// count. A null outcome counts as a pass.
						RunnerOperand outcome = Runner.CallFunction(Function, 
							new RunnerOperand[]
							{
								new RunnerOperand(mQuestion), 
								new RunnerOperand(Runner.IOM),
								new RunnerOperand(Runner, Attempts)
							}, -1, false, false);
						result = (outcome == null ? true : outcome.ToBool());
					}
                    if (result)
                    {
                        // The expression is tried only after the function has passed.
                        if (!string.IsNullOrEmpty(SupportedValidateExpression))
                        {
                            RunnerOperand r = mQuestion.Response.Coded as RunnerOperand;
                            // The expression is evaluated only when the coded response is missing
                            // or empty; otherwise this step leaves the result unchanged.
                            if (r == null || Runner.GlobalFunctions.IsEmpty(r.ToScriptable))
                            {
                                result = Runner.GlobalFunctions.Validate((DimResponse)mQuestion.Response, double.NaN, double.NaN, SupportedValidateExpression);
                                // A generic range message is added only when the validation call
                                // left no error of its own.
                                if (!result && mQuestion.Errors.Count == 0)
                                {
                                    mQuestion.Errors.AddNew("Validation Error", Runner.Engine.GetSurveyText(eUIPartsSubType.QuestionsErrMsgValueBetween));
                                }
                            }
                        }
                    }
                    // The runner may accept a failed check for this question, and the attempt
                    // counter then resets as for a success.
                    if (!result && Runner.EffectiveIgnoreVaildation(mQuestion))
                    {
                        result = true;
                    }
					//set the next time attempts value
					Attempts = (result ? 1 : Attempts + 1);
			}
			catch (System.Exception e)
			{
				// The message is reported to the emulator and the exception is rethrown unchanged.
				Runner.DoEmulatorMessage(mQuestion, "Validate failed to run, Exception[" + e.Message + "]");
				throw;
			}
			finally
			{
                mQuestion.TakeNullIntoAccountOverride = oldTakeNullOverride;
			}

			return result;
		}

		protected override string GetDefaultMember(RunnerOperand[] inArgs)
		{
			return "ValidateExpression";
		}

		public override DimSaveableData Save()
		{
			DimSaveableData result = base.Save();
			result.SaveWithDefault("MaxValue", mMaxValue, null);
			result.SaveWithDefault("MinValue", mMinValue, null);
            // The default is the expression read at construction, so an unchanged expression is
            // not stored; Restore uses the same default.
            result.SaveWithDefault("ValidateExpression", mValidateExpression, mOrigValidateExpression);
			result.SaveWithDefault("Function", mFunction, null);
			result.SaveWithDefault("Precision", mPrecision, -1);
			result.SaveWithDefault("Scale", mScale, -1);
			return result;
		}

		public override void Restore(DimSaveableData inRestoreInformation)
		{
			base.Restore(inRestoreInformation);
			MaxValue = inRestoreInformation.LoadWithDefault<object>("MaxValue", null);
			MinValue = inRestoreInformation.LoadWithDefault<object>("MinValue", null);
			ValidateExpression = inRestoreInformation.LoadWithDefault("ValidateExpression", mOrigValidateExpression);
			Function = inRestoreInformation.LoadWithDefault("Function", (string)null);
			Precision = inRestoreInformation.LoadWithDefault("Precision", -1);
			Scale = inRestoreInformation.LoadWithDefault("Scale", -1);
		}

		//----- Emulator Not Implemented members ----
		public IBlackHole Options
		{
			get
			{
				// Reports the member as not implemented and returns a new DimBlackHole on every
				// read.
				Runner.DoEmulatorNotImplemented("DimValidation", "Options");
				return new DimBlackHole(Runner, "Options");
			}
		}
        //----------------------------------------------

        private string SupportedValidateExpression
        {
            get
            {
                // Empty while the expression is still the unsupported original. Once a script
                // assigns any different value, that value is used, even though the flag stays set.
                return (mValidateExpression == mOrigValidateExpression && mValidateExpNotSupported) ? string.Empty : mValidateExpression;
            }
        }
	}
}
