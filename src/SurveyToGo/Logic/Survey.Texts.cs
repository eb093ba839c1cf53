using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Survey languages and translations, the survey's UI texts, the default naming and coding
    /// of answers and topics, and checks over the whole survey.
    /// </summary>
    public partial class Survey
    {
        #region Consts

        public const string kDefAnswerVarPrefix = "A_";
        public const string kDefAnswerOtherSpecVarPrefix = "AS_";

        #endregion

        #region Current language

        /// <summary>
        /// The language texts are translated to; null for the default language.
        /// </summary>
        public SurveyLanguage CurrentLanguage
        {
            get { return ExecutionProviderWritable.CurrLang; }
        }

        /// <summary>
        /// ID of the current language; -1 is the default language (the items' own texts).
        /// </summary>
        public int CurrentLanguageID
        {
            get { return ExecutionProviderWritable.CurrentLanguageID; }
        }

        /// <summary>
        /// Switches the translated texts to a language of the survey. -1 goes back to the
        /// default language. An unknown ID changes nothing and returns false.
        /// </summary>
        public bool SetCurrentLanguageByID(int inLangID)
        {
            SurveyLanguage lang = SurveyLanguages.GetByID(inLangID);
            if (lang == null && inLangID != -1)
            {
                return false;
            }
            ExecutionProviderWritable.CurrentLanguageID = inLangID;
            ExecutionProviderWritable.CurrLang = lang;
            return true;
        }

        /// <summary>
        /// Right to left as shown: the current language's direction, else the survey's.
        /// </summary>
        public bool IsRTL
        {
            get
            {
                SurveyLanguage lang = CurrentLanguage;
                return (lang != null) ? lang.IsRTL : IsSurveyRTL;
            }
        }

        #endregion

        #region Translation store

        /// <summary>
        /// Translation key of an answer or topic: topics are keyed by their question; answers of
        /// a scale (or of a question that uses one) by the scale, other answers by the question.
        /// </summary>
        private static void GetTextKey(IAnswer inItem, out int outParentID, out eSurveyTextItemType outType)
        {
            Topic topic = inItem as Topic;
            if (topic != null)
            {
                outParentID = topic.QuestionID;
                outType = eSurveyTextItemType.Topic;
                return;
            }
            Answer answer = (Answer)inItem;
            if (answer.IsScale && answer.Scale != null)
            {
                outParentID = answer.Scale.ScaleID;
                outType = eSurveyTextItemType.Scale;
            }
            else if (answer.Question != null && answer.Question.ScaleID > 0)
            {
                outParentID = answer.Question.ScaleID;
                outType = eSurveyTextItemType.Scale;
            }
            else
            {
                outParentID = (answer.Question != null) ? answer.Question.ID : answer.QuestionID;
                outType = eSurveyTextItemType.Answers;
            }
        }

        private static string OwnText(IAnswer inItem, eSurveyTextSubType inSubType)
        {
            switch (inSubType)
            {
                case eSurveyTextSubType.HTML: return inItem.HTMLText;
                case eSurveyTextSubType.Report: return inItem.ReportText;
                default: return inItem.Text;
            }
        }

        private static void SetOwnText(IAnswer inItem, string inValue, eSurveyTextSubType inSubType)
        {
            switch (inSubType)
            {
                case eSurveyTextSubType.HTML: inItem.HTMLText = inValue; break;
                case eSurveyTextSubType.Report: inItem.ReportText = inValue; break;
                default: inItem.Text = inValue; break;
            }
        }

        /// <summary>
        /// The chapter's own field for a text kind; false when the kind is kept only in the
        /// translation store.
        /// </summary>
        private static bool OwnText(Chapter inChapter, eSurveyTextSubType inSubType, out string outText)
        {
            switch (inSubType)
            {
                case eSurveyTextSubType.PlainText: outText = inChapter.Text; return true;
                case eSurveyTextSubType.HTML: outText = inChapter.TextHTML; return true;
                case eSurveyTextSubType.Rtf: outText = inChapter.RTFText; return true;
                case eSurveyTextSubType.Name: outText = inChapter.Name; return true;
                case eSurveyTextSubType.Description: outText = inChapter.Description; return true;
                case eSurveyTextSubType.ReportTitle: outText = inChapter.ReportTitle; return true;
                case eSurveyTextSubType.ReportCategory: outText = inChapter.ReportCategory; return true;
            }
            outText = string.Empty;
            return false;
        }

        private static void SetOwnText(Chapter inChapter, string inValue, eSurveyTextSubType inSubType)
        {
            switch (inSubType)
            {
                case eSurveyTextSubType.PlainText: inChapter.Text = inValue; break;
                case eSurveyTextSubType.HTML: inChapter.TextHTML = inValue; break;
                case eSurveyTextSubType.Rtf: inChapter.RTFText = inValue; break;
                case eSurveyTextSubType.Name: inChapter.Name = inValue; break;
                case eSurveyTextSubType.Description: inChapter.Description = inValue; break;
                case eSurveyTextSubType.ReportTitle: inChapter.ReportTitle = inValue; break;
                case eSurveyTextSubType.ReportCategory: inChapter.ReportCategory = inValue; break;
            }
        }

        /// <summary>
        /// The stored translation of an item in a language, or inDefault when there is none (or
        /// it is empty).
        /// </summary>
        private string LookupText(int inLangID, int inItemID, int inParentID, eSurveyTextItemType inType, int inSubType, string inDefault)
        {
            SurveyText text = SurveyTexts.GetText(inLangID, inItemID, inParentID, inType, inSubType);
            return (text != null && !string.IsNullOrEmpty(text.Text)) ? text.Text : inDefault;
        }

        /// <summary>
        /// Stores a translation, replacing the one of the same key; a new text is no longer
        /// out of date.
        /// </summary>
        private void StoreText(int inLangID, int inItemID, int inParentID, eSurveyTextItemType inType, int inSubType, string inValue)
        {
            SurveyText text = SurveyTexts.GetText(inLangID, inItemID, inParentID, inType, inSubType);
            if (text == null)
            {
                SurveyTexts.AddNew(inLangID, inItemID, inParentID, inType, inSubType, inValue);
            }
            else
            {
                text.Text = inValue;
                text.Flags &= ~eSurveyTextFlags.OutDated;
            }
        }

        public string GetTranslatedText(Answer inAnswer, eSurveyTextSubType inSubType)
        {
            return GetTranslatedText(inAnswer, inSubType, CurrentLanguageID, OwnText(inAnswer, inSubType));
        }

        public string GetTranslatedText(Topic inTopic, eSurveyTextSubType inSubType)
        {
            return GetTranslatedText(inTopic, inSubType, CurrentLanguageID, OwnText(inTopic, inSubType));
        }

        public string GetTranslatedText(Chapter inChapter, eSurveyTextSubType inSubType)
        {
            string own;
            OwnText(inChapter, inSubType, out own);
            return GetTranslatedText(inChapter, inSubType, CurrentLanguageID, own);
        }

        public string GetTranslatedText(Answer inAnswer, eSurveyTextSubType inSubType, int inLang, string inDefault)
        {
            int parentID;
            eSurveyTextItemType type;
            GetTextKey(inAnswer, out parentID, out type);
            return LookupText(inLang, inAnswer.ID, parentID, type, (int)inSubType, inDefault);
        }

        public string GetTranslatedText(Topic inTopic, eSurveyTextSubType inSubType, int inLang, string inDefault)
        {
            int parentID;
            eSurveyTextItemType type;
            GetTextKey(inTopic, out parentID, out type);
            return LookupText(inLang, inTopic.ID, parentID, type, (int)inSubType, inDefault);
        }

        public string GetTranslatedText(Chapter inChapter, eSurveyTextSubType inSubType, int inLang, string inDefault)
        {
            return LookupText(inLang, inChapter.ID, -1, eSurveyTextItemType.Chapter, (int)inSubType, inDefault);
        }

        public string GetTranslatedText(Question inQuestion, eSurveyTextSubType inSubType, int inLangID, string inDefault)
        {
            return LookupText(inLangID, inQuestion.ID, -1, eSurveyTextItemType.Question, (int)inSubType, inDefault);
        }

        /// <summary>
        /// Sets a text in the current language. In the default language a text the item keeps
        /// itself is written to the item; every other text goes to the translation store.
        /// </summary>
        public void SetTranslatedText(Answer inAnswer, string inValue, eSurveyTextSubType inSubType)
        {
            SetItemText(inAnswer, inValue, inSubType);
        }

        public void SetTranslatedText(Topic inTopic, string inValue, eSurveyTextSubType inSubType)
        {
            SetItemText(inTopic, inValue, inSubType);
        }

        private void SetItemText(IAnswer inItem, string inValue, eSurveyTextSubType inSubType)
        {
            int parentID;
            eSurveyTextItemType type;
            GetTextKey(inItem, out parentID, out type);
            int lang = CurrentLanguageID;
            if (SurveyTexts.IsTextStored(lang, type, (int)inSubType))
            {
                StoreText(lang, inItem.ID, parentID, type, (int)inSubType, inValue);
            }
            else
            {
                SetOwnText(inItem, inValue, inSubType);
            }
        }

        public void SetTranslatedText(Chapter inChapter, string inValue, eSurveyTextSubType inSubType)
        {
            int lang = CurrentLanguageID;
            string own;
            bool hasOwn = OwnText(inChapter, inSubType, out own);
            if (SurveyTexts.IsTextStored(lang, eSurveyTextItemType.Chapter, (int)inSubType) || !hasOwn)
            {
                StoreText(lang, inChapter.ID, -1, eSurveyTextItemType.Chapter, (int)inSubType, inValue);
            }
            else
            {
                SetOwnText(inChapter, inValue, inSubType);
            }
        }

        /// <summary>
        /// Stores a question's text for a language; the question's own texts are its fields.
        /// </summary>
        public void SetTranslatedText(Question inQuestion, string inValue, eSurveyTextSubType inSubType, int inLangID)
        {
            StoreText(inLangID, inQuestion.ID, -1, eSurveyTextItemType.Question, (int)inSubType, inValue);
        }

        /// <summary>
        /// Marks an item's translations of one text kind, in every language, as out of date after
        /// its source text changed.
        /// </summary>
        public void SetTranslatedTextOutDated(int inItemID, int inParentID, eSurveyTextItemType inType, int inSubType)
        {
            foreach (SurveyText text in SurveyTexts.GetAllTexts(inItemID, inParentID, inType))
            {
                if (text.SubType == inSubType)
                {
                    text.Flags |= eSurveyTextFlags.OutDated;
                }
            }
        }

        public void SetTranslatedTextOutDated(int inItemID, int inParentID, eSurveyTextItemType inType, eSurveyTextSubType inSubType)
        {
            SetTranslatedTextOutDated(inItemID, inParentID, inType, (int)inSubType);
        }

        /// <summary>
        /// Copies every translation of an answer or topic into another survey's store under new
        /// IDs. Returns whether any was copied.
        /// </summary>
        public bool CloneAllTranslation(Survey inDestinationSurvey, Answer inAnswer, int inNewID, int inNewQuestionID, eSurveyTextItemType inNewType)
        {
            return CloneItemTranslations(inDestinationSurvey, inAnswer, inNewID, inNewQuestionID, inNewType);
        }

        public bool CloneAllTranslation(Survey inDestinationSurvey, Topic inTopic, int inNewID, int inNewQuestionID, eSurveyTextItemType inNewType)
        {
            return CloneItemTranslations(inDestinationSurvey, inTopic, inNewID, inNewQuestionID, inNewType);
        }

        private bool CloneItemTranslations(Survey inDestinationSurvey, IAnswer inItem, int inNewID, int inNewParentID, eSurveyTextItemType inNewType)
        {
            int parentID;
            eSurveyTextItemType type;
            GetTextKey(inItem, out parentID, out type);
            return CloneTexts(inDestinationSurvey, SurveyTexts.GetAllTexts(inItem.ID, parentID, type), inNewID, inNewParentID, inNewType);
        }

        public bool CloneAllTranslation(Survey inDestinationSurvey, Chapter inChapter, int inNewChapterID)
        {
            return CloneTexts(inDestinationSurvey, SurveyTexts.GetAllTexts(inChapter.ID, -1, eSurveyTextItemType.Chapter), inNewChapterID, -1, eSurveyTextItemType.Chapter);
        }

        private static bool CloneTexts(Survey inDestinationSurvey, SurveyText[] inTexts, int inNewID, int inNewParentID, eSurveyTextItemType inNewType)
        {
            foreach (SurveyText text in inTexts)
            {
                inDestinationSurvey.SurveyTexts.AddNewClone(text, inNewID, inNewParentID, inNewType, text.LangID);
            }
            return inTexts.Length > 0;
        }

        public bool RemoveTranslationText(int inItemID, int inParentID, eSurveyTextItemType inType)
        {
            SurveyTexts.RemoveByTypeParentID(inType, inParentID, inItemID);
            return true;
        }

        public string GetTranslatedBucketMessage(int inBucketID, string inOriginalText)
        {
            return LookupText(CurrentLanguageID, inBucketID, -1, eSurveyTextItemType.BucketMessage, (int)eSurveyTextSubType.PlainText, inOriginalText);
        }

        public string GetTranslatedValidationText(int inQuestionID, string inOriginalText, int inValidationID)
        {
            return LookupText(CurrentLanguageID, inValidationID, inQuestionID, eSurveyTextItemType.ValidationText, (int)eSurveyTextSubType.PlainText, inOriginalText);
        }

        #endregion

        #region Survey UI texts

        /// <summary>
        /// The survey's own text for a UI part: the current language's, else the default
        /// language's (both kept in the translation store as survey texts). With
        /// inUseResourceIfNoText a part that has a survey field falls back to that field.
        /// </summary>
        public string GetSurveyUIText(eUIPartsSubType inSubType, bool inUseResourceIfNoText)
        {
            string retVal = LookupText(CurrentLanguageID, 0, -1, eSurveyTextItemType.Survey, (int)inSubType, null);
            if (retVal == null && CurrentLanguageID != -1)
            {
                retVal = LookupText(-1, 0, -1, eSurveyTextItemType.Survey, (int)inSubType, null);
            }
            if (retVal == null && inUseResourceIfNoText)
            {
                retVal = GetUITextField(inSubType);
            }
            return retVal ?? string.Empty;
        }

        public string GetSurveyUIText(eUIPartsSubType inSubType)
        {
            return GetSurveyUIText(inSubType, true);
        }

        /// <summary>
        /// Stores a UI text for a language (-1: the default language).
        /// </summary>
        public void SetSurveyUIText(eUIPartsSubType inSubType, string inValue, int inLangID)
        {
            StoreText(inLangID, 0, -1, eSurveyTextItemType.Survey, (int)inSubType, inValue);
        }

        private string GetUITextField(eUIPartsSubType inSubType)
        {
            switch (inSubType)
            {
                case eUIPartsSubType.QuestionCounterResetText: return mQuestionCounterResetText;
                case eUIPartsSubType.QuestionNumericResetText: return mQuestionNumericResetText;
                case eUIPartsSubType.QuestionStopperResetText: return mQuestionStopperResetText;
                case eUIPartsSubType.QuestionFormSurveyCanceled: return mQuestionFormSurveyCanceled;
                case eUIPartsSubType.QuestionFormSurveyFiltered: return mQuestionFormSurveyFiltered;
                case eUIPartsSubType.QuestionFormCannotExit: return mQuestionFormCanotExit;
                case eUIPartsSubType.QuestionFormSureToCancelNoSave: return mQuestionFormSureToCancelNoSave;
                case eUIPartsSubType.QuestionFormSureToCancel: return mQuestionFormSureToCancel;
                case eUIPartsSubType.QuestionFormSaved: return mQuestionFormSaved;
                case eUIPartsSubType.PromptOnSubmitText: return mPromptOnSubmitText;
                case eUIPartsSubType.PromptOnCancelText: return mPromptOnCancelText;
                case eUIPartsSubType.PromptOnFilterText: return mPromptOnFilterText;
            }
            return null;
        }

        public string QuestionCounterResetText { get { return mQuestionCounterResetText; } set { mQuestionCounterResetText = value; } }
        public string QuestionNumericResetText { get { return mQuestionNumericResetText; } set { mQuestionNumericResetText = value; } }
        public string QuestionStopperResetText { get { return mQuestionStopperResetText; } set { mQuestionStopperResetText = value; } }
        public string QuestionFormSurveyCanceled { get { return mQuestionFormSurveyCanceled; } set { mQuestionFormSurveyCanceled = value; } }
        public string QuestionFormSurveyFiltered { get { return mQuestionFormSurveyFiltered; } set { mQuestionFormSurveyFiltered = value; } }
        public string QuestionFormCanotExit { get { return mQuestionFormCanotExit; } set { mQuestionFormCanotExit = value; } }
        public string QuestionFormSureToCancelNoSave { get { return mQuestionFormSureToCancelNoSave; } set { mQuestionFormSureToCancelNoSave = value; } }
        public string QuestionFormSureToCancel { get { return mQuestionFormSureToCancel; } set { mQuestionFormSureToCancel = value; } }
        public string QuestionFormSaved { get { return mQuestionFormSaved; } set { mQuestionFormSaved = value; } }
        public string PromptOnSubmitText { get { return mPromptOnSubmitText; } set { mPromptOnSubmitText = value; } }
        public string PromptOnCancelText { get { return mPromptOnCancelText; } set { mPromptOnCancelText = value; } }
        public string PromptOnFilterText { get { return mPromptOnFilterText; } set { mPromptOnFilterText = value; } }

        // The same texts in the current language.
        public string QuestionCounterResetTextT { get { return GetSurveyUIText(eUIPartsSubType.QuestionCounterResetText); } }
        public string QuestionNumericResetTextT { get { return GetSurveyUIText(eUIPartsSubType.QuestionNumericResetText); } }
        public string QuestionStopperResetTextT { get { return GetSurveyUIText(eUIPartsSubType.QuestionStopperResetText); } }
        public string QuestionFormSurveyCanceledT { get { return GetSurveyUIText(eUIPartsSubType.QuestionFormSurveyCanceled); } }
        public string QuestionFormSurveyFilteredT { get { return GetSurveyUIText(eUIPartsSubType.QuestionFormSurveyFiltered); } }
        public string QuestionFormCannotExitT { get { return GetSurveyUIText(eUIPartsSubType.QuestionFormCannotExit); } }
        public string QuestionFormSureToCancelNoSaveT { get { return GetSurveyUIText(eUIPartsSubType.QuestionFormSureToCancelNoSave); } }
        public string QuestionFormSureToCancelT { get { return GetSurveyUIText(eUIPartsSubType.QuestionFormSureToCancel); } }
        public string QuestionFormSavedT { get { return GetSurveyUIText(eUIPartsSubType.QuestionFormSaved); } }
        public string PromptOnSubmitTextT { get { return GetSurveyUIText(eUIPartsSubType.PromptOnSubmitText); } }
        public string PromptOnCancelTextT { get { return GetSurveyUIText(eUIPartsSubType.PromptOnCancelText); } }
        public string PromptOnFilterTextT { get { return GetSurveyUIText(eUIPartsSubType.PromptOnFilterText); } }
        public string QuestionFormAddChildSurveyT { get { return GetSurveyUIText(eUIPartsSubType.QuestionFormAddChild); } }
        public string QuestionFormEditChildSurveyT { get { return GetSurveyUIText(eUIPartsSubType.QuestionFormEditChild); } }
        public string QuestionFormDoFastSwitchT { get { return GetSurveyUIText(eUIPartsSubType.QuestionFormFastSwitch); } }
        public string QuestionFormFastSwitchAddNewT { get { return GetSurveyUIText(eUIPartsSubType.QuestionFormFastSwitchAddNew); } }

        #endregion

        #region Default naming and coding

        private static string CodingText(decimal inCoding)
        {
            return inCoding.ToString("0.############", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Default code of the answer or topic at a 0-based position: the position plus one.
        /// </summary>
        public static decimal CreateDefaultCoding(int inIndex)
        {
            return inIndex + 1;
        }

        /// <summary>
        /// The items an answer or topic must not share a coding or name with: a topic's
        /// question's topics, a scale answer's scale answers, else the question's answers.
        /// </summary>
        private static IEnumerable GetSiblings(IAnswer inOwner, Question inQuestion, SurveyScale inScale)
        {
            if (inOwner is Topic)
            {
                return (inQuestion != null) ? (IEnumerable)inQuestion.Topics : new object[0];
            }
            Answer answer = inOwner as Answer;
            if (inScale != null && answer != null && answer.IsScale)
            {
                return inScale.Answers;
            }
            return (inQuestion != null) ? (IEnumerable)inQuestion.Answers : new object[0];
        }

        /// <summary>
        /// The default code when no sibling uses it; otherwise one above the highest sibling code.
        /// </summary>
        public static decimal CreateDefaultCodingVerified(IAnswer inOwner, Question inQuestion, SurveyScale inScale, int inIndex)
        {
            decimal coding = CreateDefaultCoding(inIndex);
            decimal max = 0;
            bool taken = false;
            foreach (IAnswer sibling in GetSiblings(inOwner, inQuestion, inScale))
            {
                if (ReferenceEquals(sibling, inOwner))
                {
                    continue;
                }
                taken |= sibling.Coding == coding;
                max = Math.Max(max, sibling.Coding);
            }
            return taken ? Math.Floor(max) + 1 : coding;
        }

        /// <summary>
        /// Short ID from a header ("an", "tp") and the item's coding or ID.
        /// </summary>
        public static string CreateDefaultShortID(bool inUseCoding, string inHeader, int inQuestionID, int inItemID, decimal inCoding)
        {
            return inHeader + (inUseCoding ? CodingText(inCoding) : inItemID.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Default export variable name: prefix, a question part, an optional question ID part,
        /// "_", an item part, suffix. The parts follow the survey's TopicAnswerVariableNameType
        /// (question index and item index when there is no survey); a part given explicitly is
        /// used as it is. Indexes are written from 1.
        /// </summary>
        public static string CreateDefaultVariableName(string inPrefix, string inSuffix, Question inQuestion, int inQuestionIdx, int inIndex,
            string inQuestionPart, string inQuestionIDPart, string inItemPart, int inItemID, decimal inCoding)
        {
            eVariableNameType type = (inQuestion != null && inQuestion.Survey != null)
                ? inQuestion.Survey.TopicAnswerVariableNameType
                : (eVariableNameType.First_QuestionIndex | eVariableNameType.Second_Nothing | eVariableNameType.Third_Index);

            string first = inQuestionPart;
            if (first == null)
            {
                if ((type & eVariableNameType.First_QuestionVariable) != 0 && inQuestion != null && !string.IsNullOrEmpty(inQuestion.VariableName))
                {
                    first = inQuestion.VariableName;
                }
                else if ((type & eVariableNameType.First_QuestionShortID) != 0 && inQuestion != null && !string.IsNullOrEmpty(inQuestion.ShortID))
                {
                    first = inQuestion.ShortID;
                }
                else
                {
                    first = (inQuestionIdx + 1).ToString(CultureInfo.InvariantCulture);
                }
            }
            string second = inQuestionIDPart;
            if (second == null)
            {
                second = ((type & eVariableNameType.Second_QID) != 0 && inQuestion != null) ? "_" + inQuestion.ID.ToString(CultureInfo.InvariantCulture) : string.Empty;
            }
            string third = inItemPart;
            if (third == null)
            {
                if ((type & eVariableNameType.Third_Coding) != 0)
                {
                    third = CodingText(inCoding);
                }
                else if ((type & eVariableNameType.Third_ID) != 0)
                {
                    third = inItemID.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    third = (inIndex + 1).ToString(CultureInfo.InvariantCulture);
                }
            }
            return (inPrefix ?? string.Empty) + first + second + "_" + third + (inSuffix ?? string.Empty);
        }

        /// <summary>
        /// Other-specify name from a format whose arguments are the question index and item
        /// index (both from 1), the prefix and the suffix, e.g. "{2}{0}_{1}".
        /// </summary>
        public static string CreateDefaultOtherSpecVarName(string inFormat, int inQuestionIdx, int inIndex, string inPrefix, string inSuffix)
        {
            return string.Format(CultureInfo.InvariantCulture, inFormat, inQuestionIdx + 1, inIndex + 1, inPrefix, inSuffix);
        }

        public static string CreateDefaultVariableNameVerified(IAnswer inOwner, string inPrefix, Question inQuestion, int inQuestionIdx, int inIndex, int inID, decimal inCoding, string inSuffix)
        {
            string name = CreateDefaultVariableName(inPrefix, inSuffix, inQuestion, inQuestionIdx, inIndex, null, null, null, inID, inCoding);
            return MakeUniqueVarName(inOwner, inQuestion, name);
        }

        /// <summary>
        /// Other-specify name in the survey's form (the variable-name form when
        /// ApplyFormatToOtherSpecifyVariable is on), made unique in the survey.
        /// </summary>
        public static string CreateDefaultOtherSpecVarNameVerified(IAnswer inOwner, string inFormat, Question inQuestion, int inQuestionIdx, int inIndex, int inID, decimal inCoding, string inPrefix, string inSuffix)
        {
            Survey survey = (inQuestion != null) ? inQuestion.Survey : null;
            string name = (survey != null && survey.ApplyFormatToOtherSpecifyVariable)
                ? CreateDefaultVariableName(inPrefix, inSuffix, inQuestion, inQuestionIdx, inIndex, null, null, null, inID, inCoding)
                : CreateDefaultOtherSpecVarName(inFormat, inQuestionIdx, inIndex, inPrefix, inSuffix);
            return MakeUniqueVarName(inOwner, inQuestion, name);
        }

        /// <summary>
        /// Adds "_2", "_3"... to a name another variable of the survey already has.
        /// </summary>
        private static string MakeUniqueVarName(IAnswer inOwner, Question inQuestion, string inName)
        {
            Survey survey = (inQuestion != null) ? inQuestion.Survey : null;
            if (survey == null)
            {
                return inName;
            }
            string name = inName;
            for (int i = 2; !survey.IsUniqueVarName(inOwner, name, -1); i++)
            {
                name = inName + "_" + i.ToString(CultureInfo.InvariantCulture);
            }
            return name;
        }

        /// <summary>
        /// True when no question, answer or topic of the survey other than inOwner has the name
        /// as its variable or other-specify name (case ignored). Questions with the ID
        /// inIgnoreQuestionID are not searched.
        /// </summary>
        public bool IsUniqueVarName(IAnswer inOwner, string inVarName, int inIgnoreQuestionID)
        {
            if (string.IsNullOrEmpty(inVarName))
            {
                return true;
            }
            foreach (Question q in Questions)
            {
                if (q.ID == inIgnoreQuestionID)
                {
                    continue;
                }
                if (SameName(q.VariableName, inVarName) || SameName(q.OtherSpecVarName, inVarName))
                {
                    return false;
                }
                foreach (IAnswer item in q.Answers)
                {
                    if (!ReferenceEquals(item, inOwner) && (SameName(item.VariableName, inVarName) || SameName(item.OtherSpecVarName, inVarName)))
                    {
                        return false;
                    }
                }
                foreach (IAnswer item in q.Topics)
                {
                    if (!ReferenceEquals(item, inOwner) && (SameName(item.VariableName, inVarName) || SameName(item.OtherSpecVarName, inVarName)))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private static bool SameName(string inFirst, string inSecond)
        {
            return string.Equals(inFirst, inSecond, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region Lookups and checks

        public Question GetGeoRegionQuestion()
        {
            foreach (Question q in Questions)
            {
                if (Utils.IsFlagSet(q.LogicFlags3, (long)eLogicFlags3.GeoRegionQuestion))
                {
                    return q;
                }
            }
            return null;
        }

        /// <summary>
        /// An answer or topic has a result column unless it is a header or excluded from export.
        /// </summary>
        public bool ShouldExportAnswerResult(IAnswer inAnswer)
        {
            return !inAnswer.IsHeader && !inAnswer.DoNotExport;
        }

        /// <summary>
        /// Gives each of the survey's device buckets its name from the survey's bucket names and
        /// returns the buckets that have one.
        /// </summary>
        public List<Bucket> FixBucketNames(Buckets inBuckets)
        {
            List<Bucket> retVal = new List<Bucket>();
            for (int i = 0; i < inBuckets.Count; i++)
            {
                Bucket bucket = inBuckets[i];
                BucketName name = bucket.SurveyID == ID ? BucketNames.GetBucketNameByID(bucket.BucketID) : null;
                if (name != null)
                {
                    bucket.Name = name.Name;
                    retVal.Add(bucket);
                }
            }
            return retVal;
        }

        /// <summary>
        /// An iterating chapter can be shown as one grid when (inRequireFlag: it is marked as a
        /// super grid and) it has no sub-chapters and its questions are all choice questions
        /// answered per row; the special form, one iterating child with one question, also is.
        /// </summary>
        public bool ValidateChapterSuperGrid(Chapter inChapter, bool inRequireFlag)
        {
            if (inChapter == null || !inChapter.HasIteration || (inRequireFlag && !inChapter.SuperGrid))
            {
                return false;
            }
            if (inChapter.IsSpecialSuperGrid)
            {
                return true;
            }
            if (inChapter.Chapters.Count != 0 || inChapter.Questions.Count == 0)
            {
                return false;
            }
            foreach (Question q in inChapter.Questions)
            {
                switch (q.QuestionType)
                {
                    case eQuestionType.eqtAmerican:
                    case eQuestionType.eqtMultiSelect:
                    case eQuestionType.eqtYesNo:
                    case eQuestionType.eqtScale:
                    case eQuestionType.eqtRating:
                        break;
                    default:
                        return false;
                }
            }
            return true;
        }

        public bool HasQuestionTextHebrew()
        {
            foreach (Question q in Questions)
            {
                foreach (char c in (q.Text ?? string.Empty))
                {
                    if (c >= '\u0590' && c <= '\u05FF')
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when the questions' indexes are not 0, 1, 2... in list order.
        /// </summary>
        public bool CheckForUnorderedIndices()
        {
            for (int i = 0; i < Questions.Count; i++)
            {
                if (Questions[i].mIdx != i)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reports chapters, questions, and answers or topics within a question, that share an
        /// ID. Returns whether any was found.
        /// </summary>
        public bool FindDuplicateIDs(StringBuilder ioBuilder)
        {
            bool found = false;
            HashSet<int> chapterIDs = new HashSet<int>();
            foreach (Chapter c in SurveyXmlHelper.GetFlatChaptersList(RootChapter))
            {
                if (!chapterIDs.Add(c.ID))
                {
                    found = true;
                    ioBuilder.AppendLine(string.Format("Duplicate chapter ID {0} ({1})", c.ID, c.Name));
                }
            }
            HashSet<int> questionIDs = new HashSet<int>();
            foreach (Question q in Questions)
            {
                if (!questionIDs.Add(q.ID))
                {
                    found = true;
                    ioBuilder.AppendLine(string.Format("Duplicate question ID {0}", q.ID));
                }
                HashSet<int> answerIDs = new HashSet<int>();
                foreach (Answer a in q.Answers)
                {
                    if (!answerIDs.Add(a.ID))
                    {
                        found = true;
                        ioBuilder.AppendLine(string.Format("Duplicate answer ID {0} in question {1}", a.ID, q.ID));
                    }
                }
                HashSet<int> topicIDs = new HashSet<int>();
                foreach (Topic t in q.Topics)
                {
                    if (!topicIDs.Add(t.ID))
                    {
                        found = true;
                        ioBuilder.AppendLine(string.Format("Duplicate topic ID {0} in question {1}", t.ID, q.ID));
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// HTML texts whose tags do not close ('&lt;' and '&gt;' out of balance). With inFix the
        /// bad HTML is cleared so the plain text is used. outOnlyQuestion tells whether only
        /// question texts were bad.
        /// </summary>
        public bool CheckForBadHTML(bool inFix, StringBuilder ioBuilder, out bool outOnlyQuestion)
        {
            bool badQuestion = false;
            bool badItem = false;
            foreach (Question q in Questions)
            {
                if (IsBadHtml(q.TextHTML))
                {
                    badQuestion = true;
                    ioBuilder.AppendLine(string.Format("Bad HTML in question {0}", q.ID));
                    if (inFix)
                    {
                        q.TextHTML = string.Empty;
                    }
                }
                foreach (IAnswer item in q.Answers)
                {
                    badItem |= CheckItemHtml(item, q, inFix, ioBuilder);
                }
                foreach (IAnswer item in q.Topics)
                {
                    badItem |= CheckItemHtml(item, q, inFix, ioBuilder);
                }
            }
            outOnlyQuestion = badQuestion && !badItem;
            return badQuestion || badItem;
        }

        private static bool CheckItemHtml(IAnswer inItem, Question inQuestion, bool inFix, StringBuilder ioBuilder)
        {
            if (!IsBadHtml(inItem.HTMLText))
            {
                return false;
            }
            ioBuilder.AppendLine(string.Format("Bad HTML in {0} {1} of question {2}", inItem is Topic ? "topic" : "answer", inItem.ID, inQuestion.ID));
            if (inFix)
            {
                inItem.HTMLText = string.Empty;
            }
            return true;
        }

        private static bool IsBadHtml(string inHtml)
        {
            if (string.IsNullOrEmpty(inHtml))
            {
                return false;
            }
            int depth = 0;
            foreach (char c in inHtml)
            {
                if (c == '<')
                {
                    depth++;
                    if (depth > 1) return true;
                }
                else if (c == '>')
                {
                    depth--;
                    if (depth < 0) return true;
                }
            }
            return depth != 0;
        }

        #endregion
    }
}
