using System;
using System.Collections.Generic;
using System.Linq;
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.ExecuteEngines;
using System.IO;
using SurveyToGo.Logic.QuestionAnswer;
using SurveyToGo.Logic;
using static SurveyToGo.Logic.DimensionsLogic;
using DimRunner.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Image hot-spot question that copies each clicked position into the target variables named in
    /// its properties.
    /// </summary>
    public class DimQuestionHitMap : DimQuestion
    {
        /// <summary>
        /// Stored answer text, e.g. X=12, Y=40, title "Logo" gives "12|40~Logo".
        /// </summary>
        const string kFormat = "{0}|{1}~{2}";
        string[] mTargets;
        public DimQuestionHitMap(DimScriptRunner inRunner, DimQuestion inParentQuestion, string inName, ExecuteQuestion inQuestion) 
            : base(inRunner, inParentQuestion, inName, inQuestion) 
        {
            string targetsKey = eDimProps_QuestionRuntime.PositionTopicsOnImageTargets.ToString();
            if (inQuestion != null && inQuestion.LogicQuestion.Properties.Contains(targetsKey))
            {
                // Targets are a comma list; trimming lets "A, B" match variable "B".
                mTargets = ((string)inQuestion.LogicQuestion.Properties[targetsKey]).Split(',');
                for (int i = 0; i < mTargets.Length; i++)
                {
                    mTargets[i] = mTargets[i].Trim();
                }
            }
        }
        
        public override string ToString()
        {
            return string.Format("DimQuestionHitMap - Name: {0,-30}    FullName: {1}", VarName, FullName);
        }

        public override void PreAsk()
        {
            base.PreAsk();
            Properties lQuestionProperties = this.ExecuteQuestion.LogicQuestion.Properties;

            string customImageKey = eDimProps_QuestionRuntime.PositionTopicsOnImage.ToString();
            if (lQuestionProperties.Contains(customImageKey))
            {
                
                // Property text is formatted against this question first; the result must be a
                // GUID string or the Guid constructor throws.
                var formattedString = DimUtils.Format(this, (string)lQuestionProperties[customImageKey]);
                this.ExecuteQuestion.LogicQuestion.SetAttachmentID(eQuestionCustomImages.dblTopicsOnImage_Target, new Guid(formattedString));
            }
            

            if (lQuestionProperties.Contains(eDimProps_QuestionRuntime.PositionTopicsOnImageXml.ToString()))
            {
                var formattedXml = DimUtils.Format(this, (string)lQuestionProperties[eDimProps_QuestionRuntime.PositionTopicsOnImageXml.ToString()]);
                var fileName = this.ExecuteEngine.InnerGetAttachmentFileName(new Guid(formattedXml));

                // The areas file is read in full into the question on every ask.
                this.ExecuteQuestion.LogicQuestion.PositionTopicsOnImageAreas = File.ReadAllText(fileName);
            }
        }

        protected override void DoPrepValidate()
        {
            SurveyToGo.Logic.QuestionAnswer.PositionTopicsOnImageAnswer lAnswer = SurveyToGo.Logic.QuestionAnswer.PositionTopicsOnImageAnswer.Parse(this.ExecuteQuestion.CurrSubjectAnswer.PositionTopicsOnImageAnswer);
            // Targets are looked up among sibling questions when nested, else among the top-level
            // questions.
            Dictionary<string, IQuestion> lQuestions = mParentQuestion != null ? mParentQuestion.Questions : ((DimQuestions)Runner.IOM.Questions).mQuestions;
            // Topic i goes to target i; topics beyond the listed targets, or all topics when no
            // targets were set in the constructor, are not stored.
            for (int i = 0; mTargets != null && i < lAnswer.Topics.Count && i < mTargets.Length; i++)
            {
                string response = string.Format(kFormat, lAnswer.Topics[i].X, lAnswer.Topics[i].Y, lAnswer.Topics[i].RTit);

                if (lQuestions.ContainsKey(mTargets[i]))
                {
                    lQuestions[mTargets[i]].Response.Value = response;
                }
                else
                {
                    this.ExecuteQuestion.DoEmulatorMessage(string.Format("Could not find target variable [{0}], did not set answer to [{1}]", mTargets[i], response));
                }
            }

            // Targets beyond the placed topics are cleared so removed clicks leave no stale
            // position.
            for (int i = lAnswer.Topics.Count; mTargets != null && i < mTargets.Length; i++)
            {
                if (lQuestions.ContainsKey(mTargets[i]))
                {
                    lQuestions[mTargets[i]].Response.Value = null;
                }
                else
                {
                    this.ExecuteQuestion.DoEmulatorMessage(string.Format("Could not find target variable [{0}], did not clear answer", mTargets[i]));
                }
            }
        }
    }
}
