using System;
using System.Collections.Generic;
using System.Linq;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Dim Null state object that will allow the scripter to handle the instances to which 
    /// we change a null state on arbitrary questions multiple times to dynamically alter 
    /// the routing or validity of the script.
    /// </summary>
    public class DimNullStates
    {
        /// <summary>
        /// Local helper object holding state information for each null state item that is set.
        /// </summary>
        struct SetObject
        {
            public int Index;
            public bool State;
            
            public SetObject(int inIndex, bool inState)
            {
                this.Index = inIndex;
                this.State = inState;
            }
        }

        /// <summary>
        /// Local helper class to act as a meta state object such that we can keep a stack of 
        /// null state states and then restore the state by expanding and then processing the 
        /// state.
        /// </summary>
        class DimNullState
        {
            /// <summary>
            /// Holds changes either in a dictionary while they are being edited or, after Shrink,
            /// in a compact array; Restore replays both.
            /// </summary>
            SetObject[] mSetItemsStore;
            private Dictionary<int, bool> mSetItems;

            /// <summary>
            /// Default ctor.
            /// </summary>
            public DimNullState()
            {
            }

            /// <summary>
            /// Set a null state item overriding any previous state for this.
            /// </summary>
            /// <param name="inIndex">The zero indexed position of the expanded question array.</param>
            /// <param name="inState">The state to set in the above question index.</param>
            public void SetNullState(int inIndex, bool inState)
            {
                if (mSetItems == null) mSetItems = new Dictionary<int, bool>();
                mSetItems[inIndex] = inState;
            }

            /// <summary>
            /// Minimize the memory footprint of the current Null State state
            /// </summary>
            public void Shrink()
            {
                if (mSetItems != null)
                {
                    int i = 0;
                    mSetItemsStore = new SetObject[mSetItems.Count];
                    foreach (KeyValuePair<int, bool> pair in mSetItems)
                    {
                        mSetItemsStore[i++] = new SetObject(pair.Key, pair.Value);
                    }
                    mSetItems.Clear();
                    mSetItems = null;
                }
            }

            /// <summary>
            /// Restore the state information for the current state item.
            /// </summary>
            /// <param name="inRunner">The script runner that the null state pertains to.</param>
            public void Restore(DimScriptRunner inRunner)
            {
                if (mSetItemsStore != null)
                {
                    foreach (SetObject lObj in mSetItemsStore)
                    {
                        // The stored flag is IsNull, so it is applied as stored to re-apply the
                        // earlier step's values; the dictionary loop below inverts to undo.
                        inRunner.Engine.GetQuestionByIdx(lObj.Index, true).CurrSubjectAnswer.IsNullAnswer = lObj.State;
                    }
                    // A state restores only once; its stored data is cleared afterwards.
                    mSetItemsStore = null;
                }
                if (mSetItems != null)
                {
                    foreach (KeyValuePair<int, bool> pair in mSetItems)
                    {
                        inRunner.Engine.GetQuestionByIdx(pair.Key, true).CurrSubjectAnswer.IsNullAnswer = !pair.Value;
                    }
                    mSetItems.Clear();
                    mSetItems = null;
                }
            }
        }

        private DimScriptRunner mRunner;
        private Stack<DimNullState> mNullStates;

        public DimNullStates(DimScriptRunner inRunner)
        {
            mRunner = inRunner;
            mNullStates = new Stack<DimNullState>();
            mNullStates.Push(new DimNullState());
        }

        /// <summary>
        /// Pop the stack of saved NullState values and then restore back to the previous version
        /// </summary>
        public void Restore()
        {
            // Undoes the top step, then re-applies the step below it, which is then cleared, so
            // that questions touched in both end up at the earlier step's values.
            if (mNullStates.Count > 0) mNullStates.Pop().Restore(mRunner);
            if (mNullStates.Count > 0) mNullStates.Peek().Restore(mRunner);
        }

        /// <summary>
        /// Add another element to the stack of saved NullState values
        /// </summary>
        internal void Push()
        {
            // The previous step is compacted once it stops receiving changes.
            if (mNullStates.Count > 0) mNullStates.Peek().Shrink();
            mNullStates.Push(new DimNullState());
        }

        /// <summary>
        /// Set the NullState of an individual question, adding this change which will then 
        /// be saved from the stack.
        /// </summary>
        /// <param name="inIndex">The index zero position in the expanded question array</param>
        /// <param name="inIsNull">The state of the null state bit to set.</param>
        internal void NotifyNullStateChange(int inIndex, bool inIsNull)
        {
            // Throws if Restore has emptied the stack, because Peek then has nothing to return.
            mNullStates.Peek().SetNullState(inIndex, inIsNull);
        }
    }
}
