/*
 * Lets user logic scripts read and change a subject's answers, look up answers by index, ID,
 * coding or text, read and set answer and topic texts, and receive forwarded SDK events. Almost
 * every method first resolves the question with GetQuestionByIdx and does nothing, or returns a
 * default, when that gives null. Readers fetch the SubjectAnswer with create set to false and
 * check it with ValidateSubjectAnswer; writers fetch it with create set to true. Writers switch on
 * QuestionType, store the value, clear HasCode, call SetAnswerNull(false, ...) and log through
 * DoEmulatorMessage. Shared state used here includes mUserLogic for event forwarding,
 * mParentEngine, CurrPage and the cached mBaseSubjectRow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Lorbenix.GenericLib;
using SurveyToGo.Logic;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.ExecuteEngines
{
	using Utils = SurveyToGo.Logic.Utils;

    public abstract partial class ExecuteEngine : IUserLogicSurveyInterface, ILogicProvider, ISubjectAdditionalData
	{
		#region User logic enhancements
		/// <summary>
		/// Return sorted chosen choices from an answer with all choices
		/// </summary>
		public decimal[] SubjectAnswerChoicesDecimal(int inQuesIdx, string inIteration, bool inCreate)
		{
			// The result stays null when the question is not found, when its type is not handled,
			// or when the answer fails validation and inCreate is false. For example, an
			// unanswered question with 3 topics and inCreate true gives {-99999, -99999, -99999}.
			decimal[] mIndexes	= null;
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null) 
			{
				SubjectAnswer mAnswer	= mQuest.GetSubjectAnswer(inIteration, false);
                if (ValidateSubjectAnswer(mAnswer, mQuest.TakeNullIntoAccountOverride))
                {
                    switch (mQuest.QuestionType)
                    {
                        case eQuestionType.eqtMultiNumeric:
                            // MultiNumeric values are laid out in the order of the question's
                            // Topics, with -99999m for any topic that has no value. Numeric and
                            // Matrix return the stored array as it is.
                            mIndexes = mAnswer.GetChoicesDec().GetSortedData(mQuest.Topics, -99999m);
                            break;
						case eQuestionType.eqtNumeric:
						case eQuestionType.eqtMatrix:
                            mIndexes = mAnswer.GetChoicesDec().UnSortedData;
                            break;
						default:
                            mIndexes = null;
                            break;
                    }
                }
                else
                    if (inCreate)
                {
                    // The placeholder array has one slot per topic, each set to the same -99999m
                    // marker that the MultiNumeric path uses for topics with no value.
                    mIndexes = new decimal[mQuest.Topics.Count];
                    for (int i = 0; i < mIndexes.Length; i++)
                        mIndexes[i] = -99999m;
                }
			}
			return mIndexes;
		}

		/// <summary>
		/// Set an all choices or sort order answer with all chosen choices
		/// </summary>
		public void SetSubjectAnswerChoicesDecimal(int inQuesIdx, decimal[] inChoices, string inIteration)
		{
			ExecuteQuestion mAQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mAQuest != null) {
				if (inChoices != null) {
					// Extra values beyond the topic count are dropped. For example, 5 values for 3
					// topics keep the first 3. A shorter array, or a question with no topics,
					// keeps the input unchanged.
					if (mAQuest.Topics.Count != 0 && mAQuest.Topics.Count < inChoices.Length) {
						decimal[] mArray = new decimal[mAQuest.Topics.Count];
						Array.Copy(inChoices, 0, mArray, 0, mAQuest.Topics.Count);
						inChoices = mArray;
					}
                }
				// The answer is fetched or created before the type is checked, so an unsupported
				// type still reaches the exception at the end.
				SubjectAnswer mAnswer	= mAQuest.GetSubjectAnswer(inIteration, true);
                bool mDone = false;
                switch (mAQuest.QuestionType)
                {
                    case eQuestionType.eqtNumeric:
                        {
                            // Numeric accepts exactly one value. Any other length leaves mDone
                            // false, and the method throws below.
                            if (inChoices.Length == 1)
                            {                               
                                mAnswer.DecAnswer	= inChoices[0];
								// Clearing HasCode makes IsCodesAnswer report false for this
								// answer from now on.
								mAnswer.HasCode = false;
								mAQuest.SetAnswerNull(false, mAnswer);
                                DoEmulatorMessage(mAQuest, inIteration, "SetAnswer Dec =" + inChoices[0].ToString());
                                mDone = true;
                            }
                        }
                        break;
                    case eQuestionType.eqtMultiNumeric:
                    case eQuestionType.eqtMatrix:
                        {
                            // For topics questions, the current topics order string is stored
                            // together with the values.
                            if (mAQuest.LogicQuestion.IsTopicsQuestion)
                                mAnswer.TopicsOrder         = mAQuest.LogicQuestion.GetTopicsOrderString();
                            mAnswer.ChoicesDec			= inChoices;
							mAnswer.HasCode = false;
							mAQuest.SetAnswerNull(false, mAnswer);
                            DoEmulatorMessage(mAQuest, inIteration, "SetAnswer String =" + Utils.ToStringPrintArray(inChoices));
                            mDone = true;
                        }
                        break;
				}
				// The method throws for every type other than Numeric, MultiNumeric and Matrix,
				// and for Numeric when the value count is not one.
				if (!mDone)
					throw new Exception("SetSubjectAnswerChoicesDecimal does not work for " + mAQuest.QuestionType.ToString() );
			}
		}

		/// <summary>
		/// Gets the value to display for an answers pair value and display
		/// </summary>
		public void SubjectAnswerValueDisplay(int inQuesIdx, string inIteration, out ListSourceAnswer[] outValueDisplay)
		{
			// The output stays null unless the question is ListSource, its answer validates and
			// the stored collection is non-null. Other types return null without throwing.
			outValueDisplay = null;
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null) 
			{
				SubjectAnswer mAnswer	= mQuest.GetSubjectAnswer(inIteration, false);
                if (ValidateSubjectAnswer(mAnswer, mQuest.TakeNullIntoAccountOverride))
                {
						switch (mQuest.QuestionType)
                    {
							case eQuestionType.eqtListSource:
							{
								KeyValuePair<KeyValuePair<string, string>, KeyValuePair<bool, bool>>[] mAnswers;
								mAnswer.ValueDisplay.GetAsKeyCollection(out mAnswers);
								if (mAnswers != null) 
								{
								outValueDisplay = new ListSourceAnswer[mAnswers.Length];
									int i=0;
									foreach(KeyValuePair<KeyValuePair<string, string>, KeyValuePair<bool, bool>> kp in mAnswers) 
									{
										// Each entry carries value, display and two flags.
										// SetSubjectAnswerValueDisplay writes (true,true) for a
										// key-based other specify, (true,false) for an index-based
										// one and (false,false) for a plain value.
										outValueDisplay[i++] = new ListSourceAnswer(kp.Key.Key, kp.Key.Value, kp.Value.Key, kp.Value.Value);
									}
								}
							}
							break;
                    }
                }
            }
        }

		/// <summary>
		/// Set an answer using values and display without the additional data
		/// </summary>
		public void SetSubjectAnswerValueDisplay(int inQuesIdx, string[] inValues, string inAdditionalData, string inIteration)
		{
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null) {
				SubjectAnswer mAnswer	= mQuest.GetSubjectAnswer(inIteration, true);
				bool mDone = false;
				switch (mQuest.QuestionType)
                    {
					case eQuestionType.eqtListSource:
						mDone = true;
						break;
				}
				
				// Only ListSource questions are handled; any other type throws in the else branch.
				if (mDone)
                    {
					eAmericanRenderMode mRenderingMode;
					SimpleDataList mDataList = GetDataList(mQuest, out mRenderingMode);
					// If the question has no data list, nothing is stored and no exception is
					// raised.
					if (mDataList != null) 
						{
						// The map goes from item value to display text. When two items share a
						// value, the later item's display text is the one kept.
						Dictionary<string, string> mValues = new Dictionary<string, string>();
						foreach (SimpleDataListItem mItem in mDataList.Items)
							mValues[mItem.Value] = mItem.Display;
						
						// Do the opposite - from an answer, find a value and display
						List<KeyValuePair<KeyValuePair<string, string>, KeyValuePair<bool, bool>>>	mPairs		= new List<KeyValuePair<KeyValuePair<string, string>, KeyValuePair<bool, bool>>>();
						string				mDisplayValue;
						string				mOtherSpPeName	= string.Empty;
						bool				mDoesOtherSpec	= false;
						Dictionary<string, bool>	mOtherSpecs		= null;

						Answer				mCodeAnswer		= null;
						bool				mSpecOtherSpec	= false;
						// Other specify is considered only when the question's first answer is
						// other specify. It is armed only when inAdditionalData is non-null.
						if (mQuest.Answers.Count > 0 && mQuest.Answers[0].IsOtherSpecify) {
							mCodeAnswer		= mQuest.Answers[0];
							// In index mode, an input value matches the other-specify answer only
							// if it equals this coding string exactly.
							mOtherSpPeName	= mCodeAnswer.Coding.ToString();
							if (mQuest.LogicQuestion.ListSourceOtherSpecifyUseKeys)
								mOtherSpecs	= mQuest.LogicQuestion.ListSourceOtherSpecifyKeysDictionary;
							mSpecOtherSpec	= inAdditionalData != null;
						}

						StringBuilder mDebugMessage = new StringBuilder();
						
						// At most one input value is taken as other specify, because
						// mSpecOtherSpec is cleared on the first match. Later values go through
						// the normal lookup.
						foreach (string mKey in inValues) 
						{
							if (mSpecOtherSpec)
							{
								if (mQuest.LogicQuestion.ListSourceOtherSpecifyUseKeys)
									{
									// In key mode, a value counts as other specify only if it is
									// both in the configured keys dictionary and in the data list.
									if (mOtherSpecs.ContainsKey(mKey) && mValues.TryGetValue(mKey, out mDisplayValue)) 
									{
										mDebugMessage.AppendLine(string.Format("Other Spec Answer Key[{0}], Display[{1}]", mKey, mDisplayValue));
										mDoesOtherSpec	= true;
										mSpecOtherSpec = false;
										mPairs.Add(new KeyValuePair<KeyValuePair<string, string>, KeyValuePair<bool, bool>>(new KeyValuePair<string, string>(mKey, mDisplayValue), new KeyValuePair<bool, bool>(true, true)));
										continue;
									}
								}
								else if(mKey == mOtherSpPeName)
								{
									mDebugMessage.AppendLine(string.Format("Other Spec Answer Idx[{0}], Display[{1}]", mCodeAnswer.Index +1 , mQuest.GetIText(mCodeAnswer)));
									mDoesOtherSpec	= true;
									mSpecOtherSpec = false;
									// Index mode stores the answer's ID and question text rather
									// than the data-list value and display.
									mPairs.Add(new KeyValuePair<KeyValuePair<string, string>, KeyValuePair<bool, bool>>(new KeyValuePair<string, string>(mCodeAnswer.ID.ToString(), mQuest.GetIText(mCodeAnswer)), new KeyValuePair<bool, bool>(true, false)));
									continue;
								}
							}

							// Values missing from the data list are skipped silently. For example,
							// inputs {"A","Z"} against a list holding only A store just A.
							if (mValues.TryGetValue(mKey, out mDisplayValue)) 
							{
								mDebugMessage.AppendLine(string.Format("Answer[{0}], Display[{1}]", mKey, mDisplayValue));
								mPairs.Add(new KeyValuePair<KeyValuePair<string, string>, KeyValuePair<bool, bool>>(new KeyValuePair<string, string>(mKey, mDisplayValue), new KeyValuePair<bool, bool>(false, false)));
							}
						}
						// The other-specify text is stored only when an other-specify pair was
						// actually added.
						if (inAdditionalData != null &&  mDoesOtherSpec)
							mAnswer.SetAdditionalText(inAdditionalData, mQuest.LogicQuestion.IsOtherSpecifyNumeric(null));
						
						DoEmulatorMessage(mQuest, inIteration, "SetAnswer Data = " + mDebugMessage.ToString());
						mAnswer.HasCode = false;
						// The whole ValueDisplay is replaced here, whereas the Add methods below
						// append to the existing one.
						mAnswer.ValueDisplay		= new ValueDisplays(mPairs.ToArray());
						mQuest.SetAnswerNull(false, mAnswer);
						return;
					}
				}else throw new Exception("SetSubjectAnswerValueDisplay does not work for " + mQuest.QuestionType.ToString() );
			}
		}

		/// <summary>
		/// Add an answer to a valuedisplay answer
		/// </summary>
		public void AddSubjectAnswerValueDisplay(int inQuesIdx, string inValue, string inDisplay, string inIteration)
		{
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null) {
				SubjectAnswer mAnswer	= mQuest.GetSubjectAnswer(inIteration, true);
				bool mDone = false;
				switch (mQuest.QuestionType)
                    {
					case eQuestionType.eqtListSource:
						mDone = true;
						break;
				}
				
				if (mDone)
				{
					// The object is read, changed, and then assigned back, so the answer's
					// ValueDisplay setter runs with the new contents.
					ValueDisplays mVD = mAnswer.ValueDisplay;
					mVD.AddValueDisplay(inValue, inDisplay);
					mAnswer.ValueDisplay = mVD;
					mQuest.SetAnswerNull(false, mAnswer);
					DoEmulatorMessage(mQuest, inIteration, string.Format("Add Answer Value[{0}], Display[{1}]", inValue, inDisplay));
					return;
				}else throw new Exception("AddSubjectAnswerValueDisplay does not work for " + mQuest.QuestionType.ToString() );
			}
		}

		/// <summary>
		/// Add an answer to a other specify valuedisplay answer using an index and other specify text
		/// </summary>
		public void AddSubjectAnswerValueDisplayOtherSpecify(int inQuesIdx, int inAnswerID, string inOtherSpecify, string inIteration)
		{
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null) {
				SubjectAnswer mAnswer	= mQuest.GetSubjectAnswer(inIteration, true);
				bool mDone = false;
				switch (mQuest.QuestionType)
                    {
					case eQuestionType.eqtListSource:
						mDone = true;
						break;
				}
				
				if (mDone)
				{
					bool	mAnswerOK;
					bool	mIsOtherSpecNumeric;
					// Resolves the answer ID to its index and to whether its other-specify text is
					// numeric. An unknown ID changes nothing and raises no exception.
					int mIndex				= GetAnswerIdxByID(inQuesIdx, inAnswerID, out mAnswerOK, out mIsOtherSpecNumeric);
					if (mAnswerOK)
					{
						ValueDisplays mVD	= mAnswer.ValueDisplay;
						// The display stored for the ID is the answer text from GetAnswerText with
						// its default plain-text and language options.
						mVD.AddOtherSpecify(inAnswerID, GetAnswerText(inQuesIdx, mIndex, null, null));
						mAnswer.ValueDisplay	= mVD;
						mAnswer.SetAdditionalText(inOtherSpecify, mIsOtherSpecNumeric);
						mQuest.SetAnswerNull(false, mAnswer);
						DoEmulatorMessage(mQuest, inIteration, string.Format("Add Answer Other Specify AnswerIdx[{0}], OtherSpecify[{1}]", mIndex, inOtherSpecify));
					}
					return;
				}else throw new Exception("AddSubjectAnswerValueDisplayOtherSpecify does not work for " + mQuest.QuestionType.ToString() );
			}
		}

		/// <summary>
		/// Add an answer to a other specify valuedisplay answer using values so the choices list does not have to be in the correct order
		/// </summary>
		public void AddSubjectAnswerValueDisplayOtherSpecify(int inQuesIdx, string inValue, string inDisplay, string inOtherSpecify, string inIteration)
		{
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null) {
				SubjectAnswer mAnswer	= mQuest.GetSubjectAnswer(inIteration, true);
				bool mDone = false;
				switch (mQuest.QuestionType)
                    {
					case eQuestionType.eqtListSource:
						mDone = true;
						break;
					}
				
				if (mDone)
				{
					ValueDisplays mVD	= mAnswer.ValueDisplay;
					// The value and display are stored as given, with no check against the data
					// list. The numeric flag is asked with a null answer, not a specific one.
					mVD.AddOtherSpecifyKey(inValue, inDisplay);
					mAnswer.ValueDisplay	= mVD;
					mAnswer.SetAdditionalText(inOtherSpecify, mQuest.LogicQuestion.IsOtherSpecifyNumeric(null));
					mQuest.SetAnswerNull(false, mAnswer);
					DoEmulatorMessage(mQuest, inIteration, string.Format("Add Answer Other Specify Value[{0}], Display[{1}], OtherSpecify[{2}]", inValue, inDisplay, inOtherSpecify));
					return;
				}else throw new Exception("AddSubjectAnswerValueDisplayOtherSpecify does not work for " + mQuest.QuestionType.ToString() );
			}
		}

		/// <summary>
		/// Only marks the answer as null, leaving stored values in place. ClearAnswer below calls
		/// ClearValue instead. A missing answer is left alone.
		/// </summary>
		public void ClearWasAnswered(int inQuesIdx, string inIteration)
		{
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null)
			{
				SubjectAnswer mAnswer	= mQuest.GetSubjectAnswer(inIteration, false);
				if (mAnswer != null) {
					DoEmulatorMessage(mQuest, inIteration, "ClearWasAnswered");
					mQuest.SetAnswerNull(true, mAnswer);
				}
			}
		}

		public void ClearAnswer(int inQuesIdx, string inIteration)
		{
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null)
			{
				SubjectAnswer mAnswer	= mQuest.GetSubjectAnswer(inIteration, false);
				if (mAnswer != null) {
					DoEmulatorMessage(mQuest, inIteration, "ClearAnswer");
					mQuest.ClearValue(mAnswer);
				}
			}
		}

		public void ClearAnswerChoice(int inQuesIdx, int inTopicIndex, string inIteration)
        {
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null)
			{
				SubjectAnswer mAnswer	= mQuest.GetSubjectAnswer(inIteration, false);
				if (mAnswer != null) {
					// The logged topic index is 1-based, while inTopicIndex itself is 0-based.
					DoEmulatorMessage(mQuest, inIteration, string.Format("ClearAnswerChoice TopicIndex[{0}]", inTopicIndex+1));

					bool mSomeChicesLeft = false;
					switch (mQuest.QuestionType)
					{
						case eQuestionType.eqtMultiTopics:
						{
							// IDs are laid out per topic with -1 for an empty topic. An index past
							// the end clears nothing, but the array is still written back.
							int[]	mIDs		= mAnswer.GetChoicesIDs().GetSortedData(mQuest.Topics, -1);
							if (inTopicIndex < mIDs.Length) mIDs[inTopicIndex] = -1;
							mAnswer.ChoicesIDs	= mIDs;
							// For example, with IDs {4,-1,7}, clearing index 0 gives {-1,-1,7}, so
							// choices remain. Clearing index 2 after that leaves all -1, and the
							// answer is cleared.
							foreach (int mID in mIDs)
								if (mID != -1)
								{
									mSomeChicesLeft = true;
									break;
								}
							break;
						}
						case eQuestionType.eqtMultiTopicsSelect:
						{
							// Same as the branch above, but each topic holds an ID array, and a
							// null or empty array counts as empty.
							int[][]	mIDs		= mAnswer.GetChoicesMultiIDs().GetSortedData(mQuest.Topics, null);
							if (inTopicIndex < mIDs.Length) mIDs[inTopicIndex] = null;
							mAnswer.ChoicesMultiIDs	= mIDs;
							foreach (int[]mID in mIDs)
								if (mID != null && mID.Length > 0)
								{
									mSomeChicesLeft = true;
									break;
								}
							break;
						}
						default:
							throw new Exception("ClearAnswerChoice does not work for " + mQuest.QuestionType.ToString());
					}
					// When some choices remain, the topics order is refreshed and the answer is
					// marked non-null. When none remain, the whole answer is cleared.
					if (mSomeChicesLeft)
					{
						mAnswer.TopicsOrder  = mQuest.LogicQuestion.GetTopicsOrderString();
						mAnswer.HasCode = false;
						mQuest.SetAnswerNull(false, mAnswer);
					}
					else
					{
						DoEmulatorMessage(mQuest, inIteration, "ClearAnswer due to all topics being empty");
						mQuest.ClearValue(mAnswer);
					}
				}
			}


		}

		/// <summary>
		/// These lifecycle hooks do nothing in this class; derived engines override the ones they
		/// need.
		/// </summary>
		public virtual void ResetSubject()
        {

        }

		public virtual void SaveSubject()
        {

        }

		public int GetCurrentlyDisplayedQuestion()
		{
			return GetCurrentSurveyQuestionDisplayIdx();
		}

        public virtual void StopSubject(int inStopQuestionIndex)
		{

		}

        public virtual void CancelSubject(int inCancelQuestionIndex)
        {

        }

		public virtual void SubmitSubject(int inStopQuestionIndex)
        {

        }

		public virtual void FilterSubject(int inFilterQuestionIndex)
        {

        }

		public virtual void StopSubjectWithMessage(int inStopQuestionIndex)
		{
		}

		#region SDK interface
		/// <summary>
		/// Any exception from OnPageRendered is discarded without logging, unlike the other Send
		/// methods, which log it.
		/// </summary>
		public virtual void SendRenderCurrPage() {
			try {
				mUserLogic.OnPageRendered();
			} catch {}
		}

		/// <summary>
		/// Defaults to true, so a user-logic exception lets the map show. The question index is
		/// passed 1-based.
		/// </summary>
		public virtual bool SendMapShowing(IMapCallback inCallback, ExecuteQuestion inQuestion) {
			bool mOK = true;
			try {
				mOK = mUserLogic.OnMapShowing(inCallback, inQuestion.mIdx+1, GetCurrentIterationIdxUser());
			} catch (Exception mE) {
				DoEmulatorMessage("Error In SendMapShowing(): " + mE.ToString());
			}
			return mOK;
		}

		public void SendOnDownloadComplete(string inCookie, string[] inLocalPath, string[] inURL, bool inSuccess, string inError) {
			try {
				mUserLogic.OnDownloadComplete(inCookie, inLocalPath, inURL, inSuccess, inError);
			} catch (Exception mE) {
				DoEmulatorMessage("Error In SendOnDownloadComplete(): " + mE.ToString());
			}
		}

		public virtual void SendOnTimer(string inKey) {
			try {
				mUserLogic.OnTimer(inKey);
			} catch (Exception mE) {
				DoEmulatorMessage("Error In SendOnTimer(): " + mE.ToString());
			}
		}

		/// <summary>
		/// Errors here are logged under the name OnLoad().
		/// </summary>
		public void SendLoadForm() {
			try {
				mUserLogic.OnLoadForm();
			} catch (Exception mE) {
				DoEmulatorMessage("Error In OnLoad(): " + mE.ToString());
			}
		}

		/// <summary>
		/// Returns 1-based question indexes and skips chapter intros unless asked for. With no
		/// current page, it returns an empty array, not null.
		/// </summary>
		public int[] GetCurrPageQuestions(bool inIncludeChapterIntros) {
			int[] mOut = null;
			if (CurrPage != null && CurrPage.Questions != null) {
				List<int>	mQue = new List<int>();
				foreach (ExecuteQuestion mQ in CurrPage.Questions) {
					if (!mQ.IsChapterIntro || inIncludeChapterIntros)
						mQue.Add(mQ.mIdx+1);
				}
				mOut = mQue.ToArray();
			} else
				mOut = new int[0];
			return mOut;
		}

		public void ResetQuestion(int inQuesIdx) {
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null) {
				mQuest.ResetQuestion();
			}
		}

		/// <summary>
		/// Returns null when there is no parent engine, otherwise the parent's user-logic accessor.
		/// </summary>
		public IUserAccessiable GetParent() {
			if (mParentEngine == null) 
				return null;
			return mParentEngine.UserAccesiableUserLogic;
		}
		public ExecuteEngine GetParentSurvey() {
			return mParentEngine;
		}

		/// <summary>
		/// Width and height are each capped at 1024. For example, 2000 by 300 becomes 1024 by 300.
		/// The data URI is always labelled image/jpeg.
		/// </summary>
		protected string CreateImageTag(byte[] inSource, int inWidth, int inHeight) {
			StringBuilder mOut	= new StringBuilder();
			mOut.Append("<img src=\"data:image/jpeg;base64," 
				+ Convert.ToBase64String(inSource) 
				+ "\" width=\"" + Convert.ToString(Math.Min(inWidth, 1024))   // Protect against stupid values/buffer overflow :)
				+ "\" height=\"" + Convert.ToString(Math.Min(inHeight, 1024)) // Protect against stupid values/buffer overflow :)
				+ "\" />"); 
			return mOut.ToString();
		}

		public virtual DataRow GetSubjectRow() {return null;}
		/// <summary>
		/// Built once and cached. CurrentSubject is cloned, saved into a temporary DataSet, and the
		/// first row is kept after its table is removed from the set. Later changes to the subject
		/// are not reflected while the cache is set.
		/// </summary>
		public DataRow GetBaseSubjectRow() {
			if (mBaseSubjectRow == null) {
				DataSet			mTempSet	= new DataSet();
				Subject				mNewSubject	= CurrentSubject.Clone();
				Subjects				mSubjects	= new Subjects();
				mSubjects.Add(mNewSubject);
				mSubjects.SaveToDataSet(ref mTempSet);
				mBaseSubjectRow = mTempSet.Tables[0].Rows[0];               
                mTempSet.Tables.Remove(mTempSet.Tables[0].TableName);
			}
			return mBaseSubjectRow;
		}

		public virtual string CreateQRCode(string inData, int inWidth, int inHeight) {return string.Empty;}
		#endregion 

		public Guid CreateGUID() {
			return Guid.NewGuid();
		}

		public virtual DataRow GetSubjectRow(int inStoreID, string inSubStoreID, string inUserUnique) { return null; }

		/// <summary>
		/// Returns -1 with outIsOK false when the question is missing or FindByText finds no
		/// answer.
		/// </summary>
		public int GetAnswerIdx(int inQuesIdx, string inAnswerText, out bool outIsOK) {
			int mOut = -1;
			outIsOK = false;
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null) {
				Answer mAnswer;
				if (mQuest.LogicQuestion.Answers.FindByText(inAnswerText, out mAnswer) != -1) {
					mOut		= mAnswer.Index;
					outIsOK	= true;
				}
			}
			return mOut;
		}

		/// <summary>
		/// Like GetAnswerIdx but matches by answer ID, and also reports whether that answer's
		/// other-specify text is numeric.
		/// </summary>
		public int GetAnswerIdxByID(int inQuesIdx, int inAnswerID, out bool outIsOK, out bool outIsOtherSpecNumeric) {
			int mOut = -1;
			outIsOK = false;
			outIsOtherSpecNumeric = false;
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null) {
				Answer mAnswer;
				if (mQuest.LogicQuestion.Answers.FindByID(inAnswerID, out mAnswer) != -1) {
					mOut					= mAnswer.Index;
					outIsOK					= true;
					outIsOtherSpecNumeric	= mQuest.LogicQuestion.IsOtherSpecifyNumeric(mAnswer);
				}
			}
			return mOut;
		}

		public int GetAnswerIdxByCode(int inQuesIdx, string inAnswerCode, out bool outIsOK) {
			int mOut = -1;
			outIsOK = false;
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null) {
				decimal mCode = 0m;
				bool mParsed = false;
				try {
					// decimal.Parse uses the invariant culture, matching the form GetAnswerCode
					// writes. Input that cannot be parsed gives -1 with outIsOK
					// false, instead of throwing.
					mCode	   = decimal.Parse(inAnswerCode, CultureInfo.InvariantCulture);          
					mParsed	   = true;
				} catch {}
				Answer mAnswer;
				if (mParsed && mQuest.LogicQuestion.Answers.FindByCoding(mCode, out mAnswer) != -1) {
					mOut		= mAnswer.Index;
					outIsOK	= true;
				}
			}
			return mOut;
		}

		/// <summary>
		/// Same parsing and lookup as GetAnswerIdxByCode, but returns the answer's ID instead of
		/// its index.
		/// </summary>
		public int GetAnswerIDByCode(int inQuesIdx, string inAnswerCode, out bool outIsOK) {
			int mOut = -1;
			outIsOK = false;
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null)
            {
				decimal mCode = 0m;
				bool mParsed = false;
				try {
					mCode	   = decimal.Parse(inAnswerCode, CultureInfo.InvariantCulture);          
					mParsed	   = true;
				} catch { }
				Answer mAnswer;
				if (mParsed && mQuest.LogicQuestion.Answers.FindByCoding(mCode, out mAnswer) != -1)
				{
					mOut		= mAnswer.ID;
					outIsOK	= true;
				}
			}
			return mOut;
		}

		/// <summary>
		/// For YesNo questions, index 0 gives YesCoding, 1 gives NoCoding and any other index gives
		/// null. Other types give the coding in XmlConvert form, for example 1.5 becomes "1.5",
		/// which GetAnswerIdxByCode can parse back.
		/// </summary>
		public string GetAnswerCode(int inQuesIdx, int inAnsIdx) {
			string mOut = null;
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null) {
				if (mQuest.QuestionType == eQuestionType.eqtYesNo) {
					if (inAnsIdx == 0) {
						mOut = mQuest.LogicQuestion.YesCoding;
					} else if (inAnsIdx == 1) {
						mOut = mQuest.LogicQuestion.NoCoding;
					}
				} else {
					Answer mAnswer;
					if (mQuest.LogicQuestion.Answers.FindByIndex(inAnsIdx, out mAnswer) != -1) {
						mOut = XmlConvert.ToString(mAnswer.Coding);
					}
				}
			}
			return mOut;
		}

		/// <summary>
		/// Returns null when the question or the answer ID is not found.
		/// </summary>
		public string GetAnswerCodeByID(int inQuesIdx, int inAnswerID) {
			string mOut = null;
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null) {
				Answer mAnswer;
				if (mQuest.LogicQuestion.Answers.FindByID(inAnswerID, out mAnswer) != -1) {
					mOut = XmlConvert.ToString(mAnswer.Coding);
				}
			}
			return mOut;
		}

		/// <summary>
		/// The flag passed to ValidateSubjectAnswer is true when the question's override is set or
		/// when the caller passes false explicitly. Passing null or true leaves it equal to the
		/// override.
		/// </summary>
		public Boolean IsCodesAnswer(int inQuesIdx, string inIteration, Boolean? inTakeNullIntoAccount = null)
        {
			bool mOut = false;
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null)
			{
				SubjectAnswer mAnswer = mQuest.GetSubjectAnswer(inIteration, false);
				if (ValidateSubjectAnswer(mAnswer, mQuest.TakeNullIntoAccountOverride ||
						(inTakeNullIntoAccount != null && inTakeNullIntoAccount.HasValue && (bool) inTakeNullIntoAccount == false)))
				{
					mOut = mAnswer.HasCode;
				}
			}
			return mOut;
		}

		public virtual string GetPageText(ePageType inPage) {return string.Empty;}
		public virtual void SetPageText(ePageType inPage, string inText) {}

		/// <summary>
		/// Returns true only when the question supports other specify, the index is below the
		/// answer count, and that answer is marked other specify.
		/// </summary>
		public Boolean IsOtherSpec(int inQuesIdx, int inAnsIdx) {
			bool mOut = false;
			
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			Answer			mA;
			if (mQuest != null && mQuest.LogicQuestion.SupportsOtherSpecify && inAnsIdx < mQuest.LogicQuestion.Answers.Count && mQuest.Answers.FindByIndex(inAnsIdx, out mA) != -1) {
				mOut = mA.IsOtherSpecify;
			}
			return mOut;
		}
		/// <summary>
		/// Returns false for questions that do not support other specify, whatever HasOtherSpecify
		/// says.
		/// </summary>
		public Boolean HasOtherSpec(int inQuesIdx) {
			bool mOut = false;
			
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null && mQuest.LogicQuestion.SupportsOtherSpecify) {
				mOut = mQuest.LogicQuestion.HasOtherSpecify;
			}
			return mOut;
		}

		protected virtual void DoTrace(string inText) {
			DoEmulatorMessage(inText, true);
		}

		/// <summary>
		/// The format is applied only when parameters are given, so text containing braces but no
		/// parameters passes through unchanged. A formatting exception is logged with the raw
		/// format instead of being thrown.
		/// </summary>
		public void Trace(string inFormat, params DVar[] inParams) {
			try {
				string mText;
				if (inParams != null && inParams.Length > 0)
					mText = string.Format(inFormat, inParams);
				else
					mText = inFormat;
				DoTrace("UL Message: " + mText);
			} catch (Exception mE) {
				DoTrace("Error in UL Message: " + inFormat + " - " + mE.ToString());
			}
		}

		/// <summary>
		/// Reads through GetOriginalAnswerText, while GetAnswerDisplayText reads GetAnswerText.
		/// Both give an empty string for an index at or past the answer count.
		/// </summary>
		public String GetAnswerText(int inQuesIdx, int inAnsIdx, Boolean? inPlainText = null, int? inLanguageID = null) {
			string mOut = string.Empty;
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null && inAnsIdx < mQuest.LogicQuestion.Answers.Count) {
				mOut = mQuest.GetOriginalAnswerText(inAnsIdx, inPlainText, inLanguageID);
			}
			return mOut;
		}

		public String GetAnswerDisplayText(int inQuesIdx, int inAnsIdx) {
			string mOut = string.Empty;
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null && inAnsIdx < mQuest.LogicQuestion.Answers.Count) {
				mOut = mQuest.GetAnswerText(inAnsIdx);
			}
			return mOut;
		}

		public void ResetAnswerText(int inQuesIdx, int inAnswerIndex) {
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null ) {
				mQuest.ResetAnswerText(inAnswerIndex);
			}
		}

		
		public void ResetTopicText(int inQuesIdx, int inTopicIndex) {
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null ) {
				mQuest.ResetTopicText(inTopicIndex);
			}
		}
		
		public void SetAnswerDisplayText(int inQuesIdx, int inAnsIdx, String inText) {
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null) {
				mQuest.SetAnswerText(inAnsIdx, inText);
			}
		}

		public void SetAnswerDisplayTextFormat(int inQuesIdx, int inAnsIdx, params DVar[] inValues) {
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null) {
				mQuest.SetAnswerTextFormat(inAnsIdx, inValues);
			}
		}

		public void AppendAnswerText(int inQuesIdx, int inAnsIdx, string inText) {
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null) {
				mQuest.AppendAnswerText(inAnsIdx, inText);
			}
		}

        /// <summary>
        /// Reads through GetOriginalTopicText, like GetAnswerText does for answers, and gives an
        /// empty string for an index at or past the topic count.
        /// </summary>
        public String GetTopicText(int inQuesIdx, int inAnsIdx, Boolean? inPlainText, int? inLanguageID = null)
        {
			string mOut = string.Empty;
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null && inAnsIdx < mQuest.LogicQuestion.Topics.Count) {
				mOut = mQuest.GetOriginalTopicText(inAnsIdx, inPlainText, inLanguageID);
			}
			return mOut;
		}

		/// <summary>
		/// Matches on each topic's Index property rather than its position in the list. Returns -1
		/// when none matches.
		/// </summary>
		public int GetTopicID(int inQuesIdx, int inTopicIdx) {
			int mOut = -1;
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null) {
				foreach (Topic mT in mQuest.Topics) {
					if (mT.Index == inTopicIdx) {
						mOut = mT.ID;
						break;
					}
				}
			}
			return mOut;
		}

		/// <summary>
		/// Reads through the question's GetTopicText, the topic counterpart of
		/// GetAnswerDisplayText.
		/// </summary>
		public String GetTopicDisplayText(int inQuesIdx, int inAnsIdx) {
			string mOut = string.Empty;
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null && inAnsIdx < mQuest.LogicQuestion.Topics.Count) {
				mOut = mQuest.GetTopicText(inAnsIdx);
			}
			return mOut;
		}

		public void SetTopicDisplayText(int inQuesIdx, int inAnsIdx, String inText) {
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null) {
				mQuest.SetTopicText(inAnsIdx, inText);
			}
		}

		public void SetTopicDisplayTextFormat(int inQuesIdx, int inAnsIdx, params DVar[] inParams) {
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null) {
				mQuest.SetTopicTextFormat(inAnsIdx, inParams);
			}
		}

		/// <summary>
		/// Returns an empty string when the question is not found.
		/// </summary>
		public String GetQuestionVarName(int inQuesIdx) {
			string mOut = string.Empty;
			ExecuteQuestion mQuest = GetQuestionByIdx(inQuesIdx, true);
			if (mQuest != null) {
				mOut = mQuest.VarName;
			}
			return mOut;
		}
		#endregion User logic enhancements
	}
}
