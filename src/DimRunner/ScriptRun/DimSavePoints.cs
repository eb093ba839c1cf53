using System;
using System.Collections.Generic;
using DimRunner.Interfaces;
using SurveyToGo.Dimensions.Runner;

namespace DimRunner.ScriptRun
{
    /// <summary>
    /// One point the interview can go back to: the first question of a page, where the script
    /// resumes, and the index of the page that run produces.
    /// </summary>
    public class DimSavePoint : DimBaseObject, ISavePoint
    {
        private DimSavePoints mOwner;
        private DimQuestion mQuestion;
        private ExecutionInfo mExecutionInfo;
        private int mPageIndex;

        public DimSavePoint(DimSavePoints inOwner, DimQuestion inQuestion, ExecutionInfo inExecutionInfo, int inPageIndex)
            : base(inOwner.Runner)
        {
            mOwner = inOwner;
            mQuestion = inQuestion;
            mExecutionInfo = inExecutionInfo;
            mPageIndex = inPageIndex;
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Name";
        }

        public DimQuestion Question { get { return mQuestion; } }

        public ExecutionInfo ExecutionInfo { get { return mExecutionInfo; } }

        public int PageIndex { get { return mPageIndex; } }

        #region ISavePoint Members
        /// <summary>
        /// Hands this point to the runner, which runs the script again from here.
        /// </summary>
        public void Go()
        {
            Runner.Go(this);
        }

        /// <summary>
        /// The question's label when the collection asks for labels, otherwise its name.
        /// </summary>
        public string Label
        {
            get { return mOwner.UseQuestionLabels ? mQuestion.Label.Text : Name; }
        }

        public string Name
        {
            get { return mQuestion.FullName; }
        }
        #endregion
    }

    /// <summary>
    /// IOM.SavePoints: the points recorded as the interview moves forward, oldest first. The first
    /// one is the start of the survey.
    /// </summary>
    public class DimSavePoints : DimBaseObject, ISavePoints
    {
        private List<DimSavePoint> mSavePoints = new List<DimSavePoint>();
        private bool mUseQuestionLabels;

        public DimSavePoints(DimScriptRunner inRunner) : base(inRunner)
        {
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Item";
        }

        public override bool SupportsIndexer
        {
            get { return true; }
        }

        protected override object CallGetIndexer(RunnerOperand[] inArgs)
        {
            return this[HandleArg(inArgs[0])];
        }

        public void AddSavePoint(DimQuestion inQuestion, ExecutionInfo inExecutionInfo, int inPageIndex)
        {
            mSavePoints.Add(new DimSavePoint(this, inQuestion, inExecutionInfo, inPageIndex));
        }

        /// <summary>
        /// Going back: the newest point, which resumes the page being left, is dropped, and the one
        /// before it, which shows the previous page again, is returned. The start of the survey is
        /// never dropped. Going forward again records the dropped point anew.
        /// </summary>
        public DimSavePoint GetPrevious()
        {
            if (mSavePoints.Count > 1)
            {
                mSavePoints.RemoveAt(mSavePoints.Count - 1);
            }
            return mSavePoints[mSavePoints.Count - 1];
        }

        #region ISavePoints Members
        public int Count
        {
            get { return mSavePoints.Count; }
        }

        /// <summary>
        /// A number selects by position; any other index selects by question name, ignoring case.
        /// </summary>
        public ISavePoint this[object Index]
        {
            get
            {
                int pos;
                if (Index is int)
                    return mSavePoints[(int)Index];
                if (int.TryParse(Index.ToString(), out pos))
                    return mSavePoints[pos];
                foreach (DimSavePoint point in mSavePoints)
                {
                    if (string.Equals(point.Name, Index.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        return point;
                }
                throw new Exception("SavePoint not found: " + Index);
            }
        }

        public bool UseQuestionLabels
        {
            get { return mUseQuestionLabels; }
            set { mUseQuestionLabels = value; }
        }
        #endregion

        #region IEnumerable Members
        public IEnumerator<ISavePoint> GetEnumerator()
        {
            foreach (DimSavePoint point in mSavePoints)
                yield return point;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
