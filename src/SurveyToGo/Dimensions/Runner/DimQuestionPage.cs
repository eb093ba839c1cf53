using System;
using System.Collections.Generic;
using SurveyToGo.Dimensions.Script;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using static SurveyToGo.Logic.DimensionsLogic;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Page question: groups its sub-questions on one screen, with an optional intro built from the
    /// page text. The first text is the default language.
    /// </summary>
    public class DimQuestionPage : DimQuestion, ExecuteQuestion.ITextResolver
    {
        private DimQuestion mIntroQuestion;
        private DimPage mPage;

        public DimQuestionPage(DimScriptRunner inRunner, DimQuestion inParentQuestion, DimPage inPage)
            : base(inRunner)
        {
            if (inPage.Texts != null && inPage.Texts.Count > 0)
            {
                // Each intro chapter takes the next ID from a shared static counter, so pages
                // built in the same process get distinct IDs.
                Question introHeader = Question.CreateChapterHeader(new Chapter(inRunner.Engine.Survey) { Text = inPage.Texts[0].Text, TextHTML = inPage.Texts[0].TextHTML, ID = sCID++ }, -1);

                introHeader.SetVariableName("Page Intro " + inPage.Name, false, false);
                introHeader.DontRenderQuestion = false;
                introHeader.NoUseBold = true;

                mIntroQuestion = CreateQuestion(inRunner, this, introHeader);

                // A resolver is needed only when there are further language texts. With one text,
                // the intro keeps the text it was given.
                if (inPage.Texts.Count > 1)
                {
                    mPage = inPage;
                    mIntroQuestion.ExecuteQuestion.TextResolver = this;
                }
            }

            Init(inRunner, inParentQuestion, inPage.Name, mIntroQuestion);
        }

        public override string ToString()
        {
            return string.Format("{0} - Name: {1,-30}    FullName: {2}", "DimQuestionPage", VarName, FullName);
        }

        public override DimEnums.QuestionTypes QuestionType
        {
            get
            {
                return DimEnums.QuestionTypes.qtPage;
            }
        }


        internal override void DoAsk(bool? inAllowSuperGrid)
        {
            // QuestionsOrdered returns a new list, so inserting the intro does not change the
            // page's own question list.
            List<object> questions = QuestionsOrdered;

            if (questions != null && questions.Count > 0)
            {
                if (mIntroQuestion != null)
                {
                    // The intro goes first so it is asked and refreshed before the page's
                    // questions.
                    questions.Insert(0, mIntroQuestion);
                }

                foreach (DimQuestion q in questions)
                {
                    q.Ask(false, inAllowSuperGrid, false);
                }

                // The refresh pass runs only after every question has been asked, so each one sees
                // the final page content.
                foreach (DimQuestion q in questions)
                {
                    if (q.ExecuteQuestion != null)
                    {
                        if (q.ExecuteQuestion.LogicQuestion.Properties.Contains(eDimProps_QuestionRuntime.PostAskPageRefresh.ToString()))
                        {
                            q.UpdatePage(false);
                        }
                    }

                }
            }
            else
            {
                // A page with no visible questions is asked as a single item.
                Runner.Ask(this, false);
            }
        }

        public override bool IsVisible
        {
            get
            {
                List<object> questions = QuestionsOrdered;
                // A page is visible only while its filter and order leave at least one question.
                return questions != null && questions.Count > 0;
            }
        }

        internal override void PostAsk()
        {
            List<object> questions = QuestionsOrdered;

            if (questions != null && questions.Count > 0)
            {
                if (mIntroQuestion != null)
                {
                    questions.Insert(0, mIntroQuestion);
                }

                foreach (DimQuestion q in questions)
                {
                    q.PostAsk();
                }
            }
            else
            {
                base.PostAsk();
            }

            if (mIntroQuestion != null)
            {
                // The intro is hidden from the surveyor once the page is done, and PreAsk shows it
                // again.
                mIntroQuestion.ExecuteQuestion.LogicQuestion.DoNotShowToSurveyor = true;
            }
        }

        public override ExecuteEngine ExecuteEngine
        {
            get
            {
                if (mIntroQuestion == null)
                {
                    return null;
                }
                else
                {
                    return mIntroQuestion.ExecuteEngine;
                }
            }
        }

        public override ExecuteQuestion DisplayExecuteQuestion
        {
            get
            {
                if (mIntroQuestion == null)
                {
                    return null;
                }
                else
                {
                    return mIntroQuestion.ExecuteQuestion;
                }
            }
        }

        public override List<object> QuestionsOrdered
        {
            get
            {
                List<object> result = new List<object>();

                if (QFilter == null && QuestionOrder == DimEnums.OrderConstants.oNormal)
                {
                    result.AddRange(base.QuestionsOrdered);
                }
                else
                {
                    foreach (object o in this)
                    {
                        result.Add(o);
                    }
                }

                return result;
            }
        }


        public override IEnumerator<object> GetEnumerator()
        {
            List<int> filter = null;

            object o = QFilter;

            // A filter can be a single value or a category list; its values are collected into the
            // index list. Any other filter value is ignored and behaves as no filter.
            if (o is IDimScriptable)
            {
                IDimScriptable bs = ((IDimScriptable)o).BaseScriptable;

                if (bs is ScriptableDvar)
                {
                    filter = new List<int>();
                    BuildQListFromDVAr(filter, (ScriptableDvar)bs);
                }
                else if (bs is ScriptableCategories)
                {
                    filter = new List<int>();
                    foreach (ScriptableDvar sd in ((ScriptableCategories)bs))
                    {
                        BuildQListFromDVAr(filter, sd);
                    }
                }
            }

            return GetQuestionsFilteredAndOrdered( filter == null ? null : filter.ToArray()).GetEnumerator();
        }

        public override void PreAsk()
        {
            if (mIntroQuestion != null)
            {
                mIntroQuestion.PreAsk();
                mIntroQuestion.ExecuteQuestion.LogicQuestion.DoNotShowToSurveyor = false;
            }

            base.PreAsk();
        }

        public override bool IsContainer
        {
            get
            {
                return true;
            }
        }


        #region ITextResolver Members

        public string GetHTMLText(int inLangID)
        {
            string result = mPage.Texts[0].TextHTML;

            // Index 0 is the fallback. Later texts are searched for the requested language and the
            // first match wins.
            for (int i = 1; i < mPage.Texts.Count; i++)
            {
                if (inLangID == mPage.Texts[i].LangID)
                {
                    result = mPage.Texts[i].TextHTML;
                    break;
                }
            }

            return result;
        }

        public string GetPlainText(int inLangID)
        {
            string result = mPage.Texts[0].Text;

            for (int i = 1; i < mPage.Texts.Count; i++)
            {
                if (inLangID == mPage.Texts[i].LangID)
                {
                    result = mPage.Texts[i].Text;
                    break;
                }
            }

            return result;
        }
        #endregion

        static int sCID = 1977777;
    }
}
