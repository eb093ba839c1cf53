using System;
using System.Collections.Generic;
using System.Collections;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Script-visible wrapper over an IEnumerator that counts how many items have been passed so
    /// its position can be saved and replayed.
    /// </summary>
    public class DimEnumerator : DimBaseObject
    {
        private IEnumerator mEnumerator;
        private string mName;
        /// <summary>
        /// -1 means before the first item; it rises by one on each successful MoveNext.
        /// </summary>
        private int mIndex = -1;

        public DimEnumerator(DimBaseObject inOwner)
            : base(inOwner)
        {
        }

        public DimEnumerator(DimScriptRunner inRunner)
            : base(inRunner)
        {
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "";
        }

        public object Current
        {
            get
            {
                return mEnumerator.Current;
            }
        }

        public void Initialize(IEnumerable inEnumerable)
        {
            mEnumerator = inEnumerable.GetEnumerator();
            mName = inEnumerable.GetType().Name;
            // Restart the count so Save records the position within this enumerable only.
            mIndex = -1;
        }

        public bool MoveNext()
        {
            bool result = mEnumerator.MoveNext();

            if (result)
            {
                mIndex++;
            }

            return result;
        }

        public void Reset()
        {
            mEnumerator.Reset();
        }

        public void Uninitialize()
        {
        }

        public override DimSaveableData Save()
        {
            DimSaveableData result = base.Save();

            result["Index"] = mIndex;
            result["Enumerator"] = mEnumerator;

            return result;
        }

        public override void Restore(DimSaveableData inRestoreInformation)
        {
            base.Restore(inRestoreInformation);

            mIndex = (int)inRestoreInformation["Index"];
            mEnumerator = (IEnumerator)inRestoreInformation["Enumerator"];
            // The position itself is not restored: the enumerator is reset and stepped forward
            // Index + 1 times, so Index 2 means three MoveNext calls. If the collection is now
            // shorter, replay stops early at its end.
            mEnumerator.Reset();

            for (int i = -1; i < mIndex; i++)
            {
                if (!mEnumerator.MoveNext())
                {
                    break;
                }
            }
        }

        public override string ToString()
        {
            // For example, "DimEnumerator[List`1:3]" for a List<T> after four items.
            return string.Format("DimEnumerator[{0}:{1}]", mName, mIndex);
        }
    }
}
