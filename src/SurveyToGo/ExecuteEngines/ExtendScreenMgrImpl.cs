/*
 * Exposes screen settings, meaning the language and per-question font scales, through
 * IExtendScreenMgr by passing each call on to the ExecuteEngine given at construction. The
 * question-indexed methods receive a one-based index and subtract one before calling the engine,
 * whose methods take a zero-based index. Callers therefore pass 1 for the first question.
 */
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.UserLogic.Impl;

namespace SurveyToGo.ExecuteEngines
{
	public class ExtendScreenMgrImpl : IExtendScreenMgr
	{
		/// <summary>
		/// Engine that receives every call passed on; the constructor stores it without a null
		/// check, so a null engine fails only when a method is first used.
		/// </summary>
		private ExecuteEngine mEngine;

		public ExtendScreenMgrImpl(ExecuteEngine inEngine)
		{
			mEngine = inEngine;
		}




		#region IExtendScreenMgr implementation

		/// <summary>
		/// Returns the engine's result unchanged, for both the net-code and ID overloads.
		/// </summary>
		public bool SetLanguageByNetCode(string inLangCode)
		{
			return mEngine.ExtendScreenSetLanguageByNetCode(inLangCode);
		}

		public bool SetLanguageByID(string inLangID)
		{
			return mEngine.ExtendScreenSetLanguageByID(inLangID);
		}

		[QRefAttribute(QRefAttribute.eType.QuestionIndex)]
		public void SetQuestionFontScale(int inQuesIdx, eFontSize inFontSize)
		{
			// Converts one-based to zero-based: a question index of 3 reaches the engine as 2, and
			// 0 reaches it as -1.
			inQuesIdx--;
			mEngine.ExtendScreenSetQuestionFontScale(inQuesIdx, inFontSize);
		}

		[QRefAttribute(QRefAttribute.eType.QuestionIndex)]
		public void SetAnswerFontScale(int inQuesIdx, eFontSize inFontSize)
		{
			inQuesIdx--;
			mEngine.ExtendScreenSetAnswerFontScale(inQuesIdx, inFontSize);
		}

		[QRefAttribute(QRefAttribute.eType.QuestionIndex)]
		public void SetTopicFontScale(int inQuesIdx, eFontSize inFontSize)
		{
			inQuesIdx--;
			mEngine.ExtendScreenSetTopicFontScale(inQuesIdx, inFontSize);
		}

		[QRefAttribute(QRefAttribute.eType.QuestionIndex)]
		public void SetQuestionFontScalePercent(int inQuesIdx, int inValue)
		{
			inQuesIdx--;
			mEngine.ExtendScreenSetQuestionFontScalePercent(inQuesIdx, inValue);
		}

		[QRefAttribute(QRefAttribute.eType.QuestionIndex)]
		public void SetQuestionAnswerFontScalePercent(int inQuesIdx, int inValue)
		{
			inQuesIdx--;
			mEngine.ExtendScreenSetQuestionAnswerFontScalePercent(inQuesIdx, inValue);
		}

        [QRefAttribute(QRefAttribute.eType.QuestionIndex)]
        public void SetQuestionTopicFontScalePercent(int inQuesIdx, int inValue)
		{
			inQuesIdx--;
			mEngine.ExtendScreenSetQuestionTopicFontScalePercent(inQuesIdx, inValue);
		}

		[QRefAttribute(QRefAttribute.eType.QuestionIndex)]
		public void CopyAllQuestionFontScaleSettings(int inQuesIdx)
		{
			// Uses the same one-based to zero-based step as the font-scale setters above.
			inQuesIdx--;
			mEngine.ExtendScreenCopyAllQuestionFontScaleSettings(inQuesIdx);
		}

		#endregion

	}
}
