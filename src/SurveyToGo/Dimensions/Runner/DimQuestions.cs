using System;
using System.Collections.Generic;
using SurveyToGo.ExecuteEngines;
using DimRunner.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Questions by variable name, ignoring case; adding the same name twice throws.
    /// </summary>
    public class DimQuestions : DimBaseObject, IQuestions, IEnumerable<IQuestion>
    {
        public Dictionary<string, IQuestion> mQuestions;

        public DimQuestions(DimScriptRunner inRunner)
            : base(inRunner)
        {
            mQuestions = new Dictionary<string, IQuestion>(StringComparer.InvariantCultureIgnoreCase);
        }

        public int Count
        {
            get
            {
                return mQuestions.Count;
            }
        }

        public override RunnerOperand CallGetMember(string inMember, RunnerOperand[] inArgs)
        {
            if (!string.IsNullOrEmpty(inMember))
            {
                IQuestion ques;
                if (mQuestions.TryGetValue(inMember, out ques))
                {
                    DimQuestion question = (DimQuestion)ques;
                    if (inArgs != null && inArgs.Length > 0)
                    {
                        // Q[arg] reads a member of the named question; a question argument
                        // contributes its name.
                        if (inArgs[0].ToScriptable is DimQuestion)
                        {
                            return question.CallGetMember(inArgs[0].ToScriptable.BaseScriptable.ToString(), null);
                        }
                        else
                        {
                            return question.CallGetMember(inArgs[0].ToString(), null);
                        }
                    }
                    else
                    {
                        return new RunnerOperand(question);
                    }
                }
                else
                {
                    return base.CallGetMember(inMember, inArgs);
                }
            }
            return base.CallGetMember(inMember, inArgs);
        }

        public override bool SupportsIndexer
        {
            get
            {
                return true;
            }
        }

        protected override object CallGetIndexer(RunnerOperand[] args)
        {
            return this[args[0]];
        }

        public IQuestion this[object Index]
        {
            get
            {
                string name = Index.ToString();
                try
                {
                    return mQuestions[name];
                }
                catch (Exception)
                {
                    this.Runner.DoEmulatorMessage("Questions Indexer Could not find: " + name);
                    // The message is shown, then the missing-key exception still reaches the
                    // caller.
                    throw;
                }
            }
        }

        #region IEnumerable<DimQuestion> Members

        public IEnumerator<IQuestion> GetEnumerator()
        {
            return mQuestions.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return mQuestions.Values.GetEnumerator();
        }

        #endregion

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Item";
        }

        internal void Add(DimQuestion ques)
        {
            mQuestions.Add(ques.VarName, ques);
        }

        public override DimSaveableData Save()
        {
            DimSaveableData ret = base.Save();
            foreach (IQuestion question in mQuestions.Values)
            {
                // Saved under QuestionName, so restore relies on each name being unique.
                ret[question.QuestionName] = ((DimQuestion)question).Save();
            }
            return ret;
        }

        public override void Restore(DimSaveableData inRestoreInformation)
        {
            base.Restore(inRestoreInformation);
            foreach (IQuestion question in mQuestions.Values)
            {
                ((DimQuestion)question).Restore(((DimSaveableData)inRestoreInformation[question.QuestionName]) ?? DimSaveableData.sEmpty);
            }
        }
    }
}
