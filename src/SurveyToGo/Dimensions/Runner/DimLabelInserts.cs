using System;
using System.Collections.Generic;
using System.Linq;
using DimRunner.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// A text insert whose text starts equal to its name until a script sets it.
    /// </summary>
    public class DimLabelInsert : DimBaseObject, ILabelInsert
    {
        private string mName;
        private string mText;
        private DimLabelInserts mInserts;

        public DimLabelInsert(DimLabelInserts inInserts, string inName)
            : base(inInserts)
        {
            mName = inName;
            mText = inName;
            mInserts = inInserts;
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Text";
        }

        #region ILabelInsert Members

        public string Name
        {
            get { return mName; }
        }

        public string Text
        {
            get
            {
                return mText;
            }
            set
            {
                mText = value;
            }
        }
        #endregion


        #region Save/Restore

        public override DimSaveableData Save()
        {
            var saveInfo = base.Save();

            // Text still equal to the name is saved as null, so only changed text takes space;
            // Restore maps null back to the name.
            saveInfo.Object = (mText == mName) ? null : mText; 

            return saveInfo;
        }

        public override void Restore(DimSaveableData inRestoreInformation)
        {
            // A null saved value restores the default text, the insert's name.
            mText = (string)inRestoreInformation.Object ?? mName;
        }

        #endregion
    }

    /// <summary>
    /// Inserts keyed by name, ignoring case and culture, in the order they were added, so they can
    /// also be reached by position.
    /// </summary>
    public class DimLabelInserts : DimBaseObject, ILabelInserts, System.Collections.IEnumerable
    {
        private DimLabel mLabel;
        private System.Collections.Specialized.OrderedDictionary mInserts;

        public DimLabelInserts(DimLabel inLabel) : base(inLabel) 
        {
            mLabel = inLabel;
            mInserts = new System.Collections.Specialized.OrderedDictionary(StringComparer.InvariantCultureIgnoreCase);
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Item";
        }

        #region ILabelInserts Members

        public void Add(string inName)
        {
            // Adding a name that already exists replaces that insert and resets its text to the
            // name.
            mInserts[inName] = new DimLabelInsert(this, inName);
        }

#region ILabelInserts Members


        /// <summary>
        /// Looks up first by name, then by position when the index parses as an integer. Unknown
        /// names, or an empty collection, are reported as missing and return a new detached insert
        /// that is not added. An integer out of range is not checked here.
        /// </summary>
        public ILabelInsert this[object Index]
        {
            get 
            {
                if (mInserts.Count > 0)
                {
                    if (mInserts.Contains(Index.ToString()))
                        return (ILabelInsert)mInserts[Index.ToString()];
                    else
                    {
                        int ind;
                        if (int.TryParse(Index.ToString(), out ind))
                            return (ILabelInsert)mInserts[ind];
                        else
                        {
                            mLabel.Runner.DoEmulatorMissingInsert(Index.ToString());
                            return new DimLabelInsert(this, Index.ToString());
                        }
                    }
                }
                else
                {
                    mLabel.Runner.DoEmulatorMissingInsert(Index.ToString());
                    return new DimLabelInsert(this, Index.ToString());
                }
            }
        }

#endregion

        public override bool SupportsIndexer
        {
            get { return true; }
        }

        protected override object CallGetIndexer(RunnerOperand[] args)
        {
            return this[args[0]];
        }

        #endregion

        #region ILabelInserts Members

        public int Count
        {
            get
            {
                return mInserts.Count;
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return mInserts.Values.GetEnumerator();
        }

        #endregion

        #region Save/Restore

        public override DimSaveableData Save()
        {
            var saveInfo = base.Save();

            foreach (var val in mInserts)
                saveInfo[((System.Collections.DictionaryEntry)val).Key.ToString()] =  ((DimLabelInsert) ((System.Collections.DictionaryEntry)val).Value).Save();

            return saveInfo;
        }

        public override void Restore(DimSaveableData inRestoreInformation)
        {
            // Every saved key is expected to name an existing insert; a key never added leaves a
            // null entry, and the cast and Restore call then fail. The ContainsKey check always
            // passes because the key comes from the same Keys set.
            foreach (string key in inRestoreInformation.Keys)
            {
                if (inRestoreInformation.ContainsKey(key))
                    ((DimLabelInsert)mInserts[key]).Restore((DimSaveableData) inRestoreInformation[key]);
            }
        }

        #endregion


    }

    

}
