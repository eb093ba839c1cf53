using System;
using System.Collections.Generic;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.UserLogic;
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.Logic;
using DimRunner;
using DimRunner.Interfaces;


namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Single sample field; its value is whatever the script last assigned, and Name stays empty.
    /// </summary>
    public class DimInterviewSampleField : DimBaseObject, IInterviewSampleField
    {
        private object mValue;
        private string mName = string.Empty;

        public DimInterviewSampleField(DimBaseObject inBaseObject)
            : base(inBaseObject)
        {
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Value";
        }

        public string Name
        {
            get 
            {
                return mName;
            }
        }

        public override object Value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
            }
        }
    }

    /// <summary>
    /// Sample record whose fields are keyed by the string form of the index the script uses.
    /// </summary>
    public class DimInterviewSampleRecord : DimBasePropertiesObject, IInterviewSampleRecord, IEnumerable<IInterviewSampleField>, System.Collections.IEnumerable, IFindable
    {
        private Dictionary<string, IInterviewSampleField> mFields;


        public DimInterviewSampleRecord(DimBaseObject inBaseObject)
            : base(inBaseObject)
        {
            mFields = new Dictionary<string, IInterviewSampleField>();
        }



        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Item";
        }


        public int Count
        {
            get
            {
                return mFields.Count;
            }
        }

        #region IEnumerable<IInterviewSampleField> Members

        IEnumerator<IInterviewSampleField> IEnumerable<IInterviewSampleField>.GetEnumerator()
        {
            return mFields.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        public System.Collections.IEnumerator GetEnumerator()
        {
            return mFields.Values.GetEnumerator();
        }

        #endregion

        #region IInterviewSampleRecord Members

        public IInterviewSampleField this[object Index]
        {
            get
            {                
                IInterviewSampleField result;

                // A read of an unknown key creates and stores an empty field, so lookups grow
                // Count. FindItemByKey does not do this.
                if (!mFields.TryGetValue(Index.ToString(), out result))
                {                    
                    result = new DimInterviewSampleField(this);
                    mFields.Add(Index.ToString(), result);
                }

                return result;
            }
        }

        #endregion

        #region IFindable Members

        public object FindItemByKey(ScriptableDvar inKey)
        {            
            // If the record is empty, the lookup returns null without trying the key.
            if (mFields.Count == 0)
            {
                return null;
            }

            IInterviewSampleField result = null;
            // On a missed key result is null, so null is returned.
            mFields.TryGetValue(inKey.ToString(), out result);

            return result;
        }

        public object FindItemByIndex(long inKey)
        {
            return null;
        }


        public bool SupportsKey
        {
            get { return true; }
        }

        /// <summary>
        /// Fields can only be reached by key, which is why FindItemByIndex returns null.
        /// </summary>
        public bool SupportsIndex
        {
            get { return false; }
        }

        #endregion
    }
}
