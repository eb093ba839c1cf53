/*
 * Builds one QuestionExportInfo per question and iteration value, with the answer and topic
 * variables under it. Run resets state, resolves the column title format and collects the
 * chapters' questions. It then walks chapters from the root, and DoQuestionAddColumnName groups
 * each column name it receives. The other-spec setting passed to Run is reported back through
 * GetIsDoNotExpOtherSpec, so it holds for the whole walk.
 */
using System;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
    public class SimpleQuestionVariableCreator : QuestionVariableCreator
    {
        private bool mDoNotExportOtherSpec = false;
        private Dictionary<string, QuestionExportInfo> mList;
        
        protected override eTextType TextType
        {
            get
            {
                return eTextType.Default;
            }
        }

        public QuestionExportInfo[] Run(Survey inSurvey, string inColTitle, bool inDoNotExportOtherSpec)
        {
            mDoNotExportOtherSpec = inDoNotExportOtherSpec;
            mList = new Dictionary<string, QuestionExportInfo>();
            // A null or empty title falls back to kDefColTitle before format resolution.
            inColTitle = String.IsNullOrEmpty(inColTitle) ? kDefColTitle : inColTitle;
            inColTitle = ResolveColTitleFormat(inColTitle, true);

            Dictionary<Chapter, List<AdvancedExportColumn>> chap_qus = GetSurveyChapterQuestions(inSurvey);
            RenderChaptersHeadersRecursive(inSurvey.RootChapter, chap_qus, inSurvey, -1, String.Empty, inColTitle);
            // One entry per distinct key added during the walk.
            QuestionExportInfo[] ret = new QuestionExportInfo[mList.Values.Count];
            mList.Values.CopyTo(ret, 0);
            return ret;
        }

        protected override void DoQuestionAddColumnName(string inString, eQuestionType? inQType, Question inQuestion, Answer inAnswer, Topic inTopic, eExportColumnType inColType, string complexAnswerPart, Type inValueType, int inIterationID,
            string inIterationValue)
        {
            // Groups columns by question and iteration, e.g. question 12 with iteration value "3"
            // gives key "12_3".
            string key = (inQuestion.ID + "_" + inIterationValue);

            QuestionExportInfo info;

            if (!mList.TryGetValue(key, out info))
            {
                info = new QuestionExportInfo();
                mList.Add(key, info);
                info.Question = inQuestion;
                info.IterationID = inIterationID;
                info.IterationValue = inIterationValue;
                info.Answers = new List<AnswerExportInfo>();
                info.Topics = new List<TopicExportInfo>();
                // Only the first column for a key can set VarName, and only when it has neither
                // answer nor topic. Later plain columns do not overwrite it.
                info.VarName = (inAnswer == null && inTopic == null) ? inString : "";
                info.IterationName = String.Empty;

                // An iteration ID of -1 means no iteration, so IterationName stays empty.
                if (inIterationID != -1)
                {
                    Chapter iterationChapter = inQuestion.Chapter.GetIterationChapter();
                    if (iterationChapter != null)
                    {
                        info.IterationName = GetIterationNameForChapterTitle(iterationChapter, inIterationID, inIterationValue);
                    }
                }
            }

            // A column with both an answer and a topic is recorded in both lists under the same
            // VarName.
            if (inAnswer != null)
            {
                AnswerExportInfo aInfo = new AnswerExportInfo();
                aInfo.Answer = inAnswer;
                aInfo.VarName = inString;
                aInfo.QuestionInfo = info;
                info.Answers.Add(aInfo);
            }
            if (inTopic != null)
            {
                TopicExportInfo tInfo = new TopicExportInfo();
                tInfo.Topic = inTopic;
                tInfo.VarName = inString;
                tInfo.QuestionInfo = info;
                info.Topics.Add(tInfo);
            }
        }

        protected override bool GetIsDoNotExpOtherSpec()
        {
            return mDoNotExportOtherSpec;
        }
    }
}
