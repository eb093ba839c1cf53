using System;
using System.Collections.Generic;
using SDC_SLA = SurveyToGo.Logic;
using SDC_UL = SurveyToGo.UserLogic;
using SDC_Ex = SurveyToGo.ExecuteEngines;
using Interfaces = DimRunner.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Script-facing response of one question: reads and writes its answer through the user logic,
    /// maps given codes or ids to answer indexes, and keeps default and initial values.
    /// </summary>
    public class DimResponse : DimBaseObject, Interfaces.IResponse
    {
        protected DimQuestion mQuestion;
        protected bool mIsDirty;
        protected RunnerOperand mInitial;
        protected RunnerOperand mDefault;
        protected DimResponses mOther;

        public DimResponse(DimQuestion inQuestion):base(inQuestion)
        {
            mQuestion = inQuestion;
        }
        
        #region DimBaseObject
        /// <summary>
        /// Question object for this response
        /// </summary>
        public DimQuestion Question
        {
            get { return mQuestion; }
        }

        /// <summary>
        /// The default member is "Value", so a bare response in a script reads and writes through
        /// Value and its category filter.
        /// </summary>
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Value";
        }

        protected override RunnerOperand CallGetDefaultMember(RunnerOperand[] inArgs)
        {
            return new RunnerOperand(Runner, Value);
        }

        protected override void CallSetDefaultMember(RunnerOperand inValue, RunnerOperand[] inArgs)
        {
            SetValue(inValue, CatsToFilter, false, false);
        }
        #endregion

        #region Helper Properties
        /// <summary>
        /// User logic object
        /// </summary>
        protected SurveyToGo.UserLogic.Interfaces.IUserAccessiable UL
        {
            get
            {
                return Runner.Engine.UserAccesiableUserLogic;
            }
        }

        /// <summary>
        /// User index for this question
        /// </summary>
        protected int UserQIdx
        {
            get
            {
                // The user logic counts questions from one, so the execute index mIdx is shifted
                // by one; mIdx 0 becomes user index 1.
                return mQuestion.ExecuteQuestion.mIdx + 1;
            }
        }

        /// <summary>
        /// True if question has codes
        /// </summary>
        protected bool HasCodes
        {
            get 
            {
                return mQuestion.ExecuteQuestion.LogicQuestion.HasCodes;
            }
        }

        /// <summary>
        /// True if question is categorical
        /// </summary>
        internal bool IsCategorical
        {
            get
            {
                return mQuestion.ExecuteQuestion.LogicQuestion.IsCategorical;
            }
        }

        #endregion

        #region Interfaces.IResponse
        public string Label
        {
            get
            {
                string ret = String.Empty;
                //Text are returned only for categorical questions, the kind of question for which multiple answers can be selected.
                if ( IsCategorical && mQuestion.ExecuteQuestion.WasAnsweredNotNull )
                {
                    ret = UL.SelectedAnswerTextIter(UserQIdx,mQuestion.UserIterationValue);
                }
                return ret;
            }
        }

        public object Coded
        {
            get
            {
                // Null counts as "no answer" only when the question was not answered non-null and
                // the question does not override that.
                return GetCoded(!mQuestion.ExecuteQuestion.WasAnsweredNotNull && !mQuestion.TakeNullIntoAccountOverride);
            }
            set
            {
                // A RunnerOperand is unwrapped first so the category test below sees the
                // scriptable inside it.
                if ( value is RunnerOperand )
                    value = ((RunnerOperand)value).ToScriptable;
                
                // Only category values are taken; any other value type is ignored without a
                // message.
                if ( value is ScriptableCategories)
                    SetValue(new RunnerOperand(Runner, value), CodesToFilter, true, false);
            }
        }

        
        public override object Value
        {
            get
            {
                return GetValue(!mQuestion.ExecuteQuestion.WasAnsweredNotNull && !mQuestion.TakeNullIntoAccountOverride, IsCategorical, CatsToFilter);
            }
            set
            {
                SetValue(new RunnerOperand(Runner, value), CatsToFilter, false, false);
            }
        }

        /// <summary>
        /// Write-only setter: same as setting Value, but a set the user logic reports as catch-prop
        /// is passed on to the engine.
        /// </summary>
        public object ValueAsCatchProp
        {
            set
            {
                SetValue(new RunnerOperand(Runner, value), CatsToFilter, false, true);
            }
        }
        
        public object RawValue
        {
            get
            {
                // Allows codes and applies no filter, so codes that are not categories are
                // returned as well.
                return GetValue(!mQuestion.ExecuteQuestion.WasAnsweredNotNull && !mQuestion.TakeNullIntoAccountOverride, true, null);
            }
            set
            {
                SetValue(new RunnerOperand(Runner, value), null, false, false);
            }
        }

        #endregion

        /// <summary>
        /// Recoded responses may not have any codes associated and some questions such as number equations, etc.
        /// have answers but should not respond to Codes(1).igen = expected.
        /// Returns an empty ScriptableCategories object if the GetValue operation should not return a code, else returns normally the codes of the response objects.
        /// </summary>
        internal RunnerOperand GetCoded(bool inTakeNullIntoAccount)
        {
            // Stays true unless the question has codes and is either categorical or currently
            // holds a code answer.
            bool returnEmpty = true;
            RunnerOperand ret = null;
            if (HasCodes)
            {
                if (IsCategorical)
                {
                    ret = GetValue(inTakeNullIntoAccount, true, CodesToFilter);
                    returnEmpty = false;
                }
                else if (UL.IsCodesAnswerIter(UserQIdx, mQuestion.UserIterationValue, inTakeNullIntoAccount))
                {
                    ret = GetValue(inTakeNullIntoAccount, true, CodesToFilter);
                    returnEmpty = false;
                }
            }
            // With no usable codes this returns an empty category set, never null, so scripts can
            // still call members on it.
            if (returnEmpty)
            {
                //Codes(NULL) should return null
                ret = new RunnerOperand(new ScriptableCategories(Runner, new ScriptableDvar[0]));
            }
            return ret;
        }
        /// <summary>
        /// Helper function, returns filtered codes if appropriate, else null (for GetCoded)
        /// </summary>
        private DimCategories CodesToFilter
        {
            get
            {//For get codes we need to filter out non-codes if this is an open recode using 
                // Filtering is used only for categorical questions that also have codes; for
                // others null means "do not filter".
                if ( IsCategorical && HasCodes )
                    return mQuestion.InnerCodes;
                else
                    return null;
            }
        }

        /// <summary>
        /// Helper function, returns filtered categories if appropriate, else null (for GetValue, SetValue)
        /// </summary>
        private DimCategories CatsToFilter
        {
            get
            {
                if (IsCategorical && HasCodes)
                    return mQuestion.InnerCategories;
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns categories (possibly empty and filtered), one DVar, or an empty DVar when codes
        /// are not allowed. Throws if a non-empty answer comes back with more than one DVar.
        /// </summary>
        internal virtual RunnerOperand GetValue(bool inTakeNullIntoAccount, bool inAllowCode, DimCategories inFilterWith)
        {
            RunnerOperand value = null;
            //Sometimes we don't want the topic index of the DimRunner, for example when recoding topic heads
            //and the codes need to be applied to other questions in that range
            int? preResetIndex = null;
            // Topic questions pass their own topic index so the read is not tied to the runner's
            // current topic.
            if ( mQuestion is DimQuestionTopic )
            {
                preResetIndex = ((DimQuestionTopic)mQuestion).UserTopicIndex;
            }

            // Always true here, so the branches that test it false are never taken.
            bool keepSetTopicAndIteration = true;

            bool isEmpty;            
            SDC_UL.Interfaces.DVar[] result = UL.MegaGetAnswer(UserQIdx, inTakeNullIntoAccount, preResetIndex, null, keepSetTopicAndIteration, mQuestion.UserIterationValue, out isEmpty);
            if (isEmpty)
            {
                if (inAllowCode)
                {
                    if (keepSetTopicAndIteration)
                    {
                        //Copy them so users don't modify them
                        ScriptableDvar[] scriptableDvars = new ScriptableDvar[result.Length];
                        for (int x = 0; x < result.Length; ++x)
                        {
                            scriptableDvars[x] = new ScriptableDvar(Runner, result[x]);
                        }
                        //Multi-punch and recodes - send back code object as well, even though answers are empty.
                        //Codes(NULL) should return null, so apply filter
                        ScriptableCategories empty = new ScriptableCategories(Runner, scriptableDvars);
                        // Removes entries not found in the filter; a null filter is passed on as
                        // it is.
                        empty.RemoveNotFound(inFilterWith);
                        value = new RunnerOperand(empty);
                    }
                    else
                    {
                        //We have no value, return empty categories
                        value = new RunnerOperand(new ScriptableCategories(Runner));
                    }
                }
                else
                {
                    //8/17/2014 Return empty Value
                    value = new RunnerOperand(new ScriptableDvar(Runner, null));
                }
            }
            else if (keepSetTopicAndIteration)
            {
                // A non-empty answer must be exactly one DVar; any other length is not supported.
                if (result.Length == 1)
                {
                    //Normal response, through DVar
                    value = new RunnerOperand(Runner, result[0]);
                }
                else
                {
                    throw (new NotSupportedException("Incorrect return value"));
                }
            }
            else
            {
                //8/13/2014 Get<Response> should return a code, but here the question was not answered so return empty DVar scriptable
                //Note that Get<Response> treats values returned from GetValue as a code - clever :)
                value = new RunnerOperand(new ScriptableDvar(Runner, null));
            }
            return value;
        }

        /// <summary>
        /// Stores a script value as the answer. Single values and categories on categorical
        /// questions are mapped to answer indexes first. Values that cannot be mapped, or of other
        /// types, are skipped with an emulator message and no exception.
        /// </summary>
        internal virtual void SetValue(RunnerOperand inValue, DimCategories inFilterWith, bool inIsCodesValue, bool inIsCatchProp)
        {
            bool IsCatchProp = false;
            // Marked dirty before any checks, so failed or skipped sets still count as a change.
            mIsDirty = true;
            if (inValue != null && inValue.ToScriptable != null)
            {
                IDimScriptable scriptable = inValue.ToScriptable.BaseScriptable;

                //Sometimes we don't want the topic index of the DimRunner, for example when recoding topic heads and the codes need to be applied to other questions
                int? preResetIndex = null;
                if ( mQuestion is DimQuestionTopic )
                {
                    preResetIndex = ((DimQuestionTopic)mQuestion).UserTopicIndex;
                }

                if ( scriptable is ScriptableDvar )
                {
                    SDC_UL.Interfaces.DVar value = ((ScriptableDvar)scriptable).DVar;
                    // On a categorical question a value may be a code or an id, not an answer
                    // index, so it is resolved to an index first.
                    if (IsCategorical && value != null)
                    {
                        //Categories cannot handle values that exist as codes, so seek out the correct answer.
                        SDC_UL.Interfaces.DVar ansId;
                        if (FindAnswerUserIndexByDVar(value, out ansId))
                        {
                            IsCatchProp = UL.MegaSetAnswer(UserQIdx, preResetIndex, null, mQuestion.UserIterationValue, null, false, new SDC_UL.Interfaces.DVar[] {  ansId });
                        }
                        else
                        {
                            Runner.DoEmulatorMessage(mQuestion, "Not setting response, no categorical answers found");
                        }
                    }
                    else
                    {
                        IsCatchProp = UL.MegaSetAnswer(UserQIdx, preResetIndex, null, mQuestion.UserIterationValue, null, false, new SDC_UL.Interfaces.DVar[] { value });
                    }
                }
                else if (scriptable is ScriptableCategories)
                {
                    ScriptableCategories cats = (ScriptableCategories)scriptable;
                    // Drops categories outside the filter before they are turned into DVars.
                    cats.RemoveNotFound(inFilterWith);
                    SDC_UL.Interfaces.DVar[] array = cats.ToDVars();
                    // Questions with codes that are not categorical take the category values as
                    // they stand, with no mapping.
                    if (HasCodes && !IsCategorical)
                    {
                        //Recodes are direct sets
                        IsCatchProp = UL.MegaSetAnswer(UserQIdx, preResetIndex, null, mQuestion.UserIterationValue, null, true, array);

                    }
                    else
                    {
                        //Categories cannot handle values that exist as codes, so seek out the correct answer.
                        List<SDC_UL.Interfaces.DVar> ids = new List<SDC_UL.Interfaces.DVar>();
                        SDC_UL.Interfaces.DVar ansId;
                        // Entries that match no answer are dropped; the set goes ahead if at least
                        // one matches.
                        for (int idx = 0; idx < array.Length; ++idx)
                        {
                            if (FindAnswerUserIndexByDVar(array[idx], out ansId))
                            {
                                ids.Add(ansId);
                            }
                        }
                        if (ids.Count > 0)
                        {
                            IsCatchProp = UL.MegaSetAnswer(UserQIdx, preResetIndex, null, mQuestion.UserIterationValue, null, false, ids.ToArray());
                        }
                        else if (mQuestion.ExecuteQuestion.LogicQuestion.IsTextQuestion)
                        {
                            //If this is a text question then we expect a string value
                            IsCatchProp = UL.MegaSetAnswer(UserQIdx, preResetIndex, null, mQuestion.UserIterationValue, null, false, new SDC_UL.Interfaces.DVar[] { SDC_UL.Interfaces.DVar.Create(scriptable.ToString()) });
                        }
                        else
                        {
                            Runner.DoEmulatorMessage(mQuestion, "Not setting response, no categorical answers found");
                        }
                    }
                }
                else
                {
                    Runner.DoEmulatorMessage(mQuestion, "Not setting response, , not supported value type - " + scriptable);
                }
            }
            else
            {
                Runner.DoEmulatorMessage(mQuestion, "Not setting response, scriptable value is null");
            }

            // The engine is told only when the caller asked for catch-prop and the user logic
            // reported it.
            if (IsCatchProp && inIsCatchProp)
            {
                Runner.Engine.SetSubjectAnswerCatchProp(mQuestion.ExecuteQuestion.mIdx, mQuestion.ExecuteQuestion.PreSetIterationValue, true);
            }
        }

        //Logic for finding which user index we'd like to set in UserLogic. The passed in value is checked against the recoded value, logical values in the designer, and underlying value.
        protected bool FindAnswerUserIndexByDVar(SurveyToGo.UserLogic.Interfaces.DVar inValue, out SurveyToGo.UserLogic.Interfaces.DVar outIndex)
        {
            // Returns false with a null outIndex when no answer matches. Otherwise outIndex is the
            // one-based answer index; answer Index 2 gives 3.
            bool fOK = false;
            outIndex = null;
            //For valid user input, the first statement should always be true for categorical questions.
            if (inValue.IsNumericType)
            {
                //code from script
                //User has present us with a code, which might not be an answer's coding
                //8/14/2014 MetaData(CameraStatus.Number).Codes is zero if question is categorical or recoded
                Logic.IAnswer ans = FindAnswerByCoding(inValue.ToInt());
                if (ans != null)
                {
                    //To Set(a), where a is an Answer, the corresponding code must have been asked as a question (or the DDL or HH equivalent).

                    //DVar for category is ans.Index + 1
                    outIndex = ans.Index + 1;
                    fOK = true;
                }
            }
            else
            {
                //Cocentus tree style value, use the deepest
                string val = inValue.toString();
                // Braces are removed everywhere in the string, not only at the ends; "{a}" becomes
                // "a".
                if (val.StartsWith("{"))
                {
                    //Trim cocentrus braces                    
                    val = val.Replace("{", "").Replace("}", "");
                }

                SDC_SLA.Answer ans;
                //DataID value
                if (mQuestion.ExecuteQuestion.LogicQuestion.DimIsLogical && inValue.Type == SDC_UL.Interfaces.DVar.eVT.Bool)
                {
                    //Logical questions have special answer ids on hard codes, in the designer these are non-visible answers, true => 1, false => 2
                    outIndex = ((bool)inValue.GetValue()) ? 1 : 2;
                    fOK = true;
                }
                else if (mQuestion.ExecuteQuestion.LogicQuestion.Answers.GetAnswerByShortID(val, out ans) && ans != null)
                {
                    //DVar for category is ans.Index + 1, ans.ID is the dataId
                    outIndex = ans.Index + 1;
                    fOK = true;
                }
                else
                {
                    int c;
                    //Assume that after we've checked if it was logical data id and a data id, that we should next assume that it's a recoded value, which will try and convert to an integer.
                    if (!inValue.IsEmpty && inValue.SafeToInt(out c))
                    {
                        //code from script
                        //User has present us with a code, which might not be an answer's coding
                        Logic.IAnswer codedAnswer = FindAnswerByCoding(c);
                        if (codedAnswer != null)
                        {
                            //To Set(a), where a is an Answer, the corresponding code must have been asked as a question (or the DDL or HH equivalent).

                            //DVar for category is ans.Index + 1
                            outIndex = codedAnswer.Index + 1;
                            fOK = true;
                        }
                    }
                }
            }
            return fOK;
        }

        //Answer finding by code, respects scales and shortform codes
        private Logic.IAnswer FindAnswerByCoding(int inCoding)
        {
            //DVar for category is ans.Index + 1
            int index = -1;
            //If the question is numeric but refers to a scale of nominal, ordinal or interval, then it must look there for locating the code
            if (mQuestion.ExecuteQuestion.LogicQuestion.ScaleID != -1)
            {
                //8/28/2014 Set(Category(3) does not work
                string scaleQCode = Runner.IOM.MDM.CategoryMap.get_ValueToName(inCoding);
                // The category map name may be qualified; only the part after the last dot is
                // matched, so "x.y" looks up "y".
                int lastDot = scaleQCode.LastIndexOf('.');
                if (lastDot != -1)
                {
                    index = mQuestion.ExecuteQuestion.LogicQuestion.Answers.FindByDimensionsName(scaleQCode.Substring(lastDot + 1));
                }
                else
                {
                    index = mQuestion.ExecuteQuestion.LogicQuestion.Answers.FindByDimensionsName(scaleQCode);
                }
            }
            else
            {
                index = mQuestion.ExecuteQuestion.LogicQuestion.Answers.FindByCoding(inCoding);
            }

            //Took us too long to fix starters, this should avoid any -1 found indexes
            if (index == -1)
            {
                return null;
            }
            return mQuestion.ExecuteQuestion.LogicQuestion.Answers[index];
        }
        #region Specific Interfaces.DimResponse

        public DimEnums.DataTypeConstants DataType
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimResponse", "DataType");
                return DimEnums.DataTypeConstants.mtNone;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimResponse", "DataType");
            }
        }

        /// <summary>
        /// Values that are not operands are wrapped, so the getter always returns a RunnerOperand
        /// or null.
        /// </summary>
        public object Default
        {
            get { return mDefault; }
            set
            {
                if (value is RunnerOperand)
                    mDefault = (RunnerOperand)value;
                else
                    mDefault = new RunnerOperand(Runner, value);
            }
        }

        public object Initial
        {
            get
            {
                return mInitial;
            }
            set
            {
                if (value is RunnerOperand)
                    mInitial = (RunnerOperand)value;
                else
                    mInitial = new RunnerOperand(Runner, value);
            }
        }

        public bool IsDirty
        {
            get
            {
                return mIsDirty;
            }
            set
            {
                mIsDirty = value;
            }
        }

        public string Name
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimResponse", "Name");
                return String.Empty;
            }
        }

        public Interfaces.IResponses Other
        {
            get
            {
                // Created on first use and kept, so every read returns the same collection.
                if ( mOther == null )
                    mOther = new DimResponses(mQuestion);
                return mOther;
            }
        }

        public virtual Interfaces.IBlackHole ValueObj
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimResponse", "ValueObj");
                return new DimBlackHole(Runner, "ValueObj");
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimResponse", "ValueObj");
            }
        }
        #endregion
    }
}
