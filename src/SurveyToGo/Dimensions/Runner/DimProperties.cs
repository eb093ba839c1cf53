using System;
using System.Collections.Generic;
using System.Linq;
using SurveyToGo.Logic;
using System.Collections.Specialized;
using DimRunner.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
    public class DimProperties : DimBaseObject, IProperties, IEnumerable<IProperty>
    {
        private OrderedDictionary mProperties;

        public DimProperties(DimScriptRunner inRunner)
            : base(inRunner)
        {
            // Keys ignore case and keep insertion order, so numeric indexes follow the order
            // added.
            mProperties = new OrderedDictionary(StringComparer.InvariantCultureIgnoreCase);
        }

        public DimProperties(DimScriptRunner inRunner, Properties inProperties)
            : this(inRunner) 
        {
            if (inProperties != null && inProperties.Count > 0)
            {
                foreach (KeyValuePair<string, object> keyvalue in inProperties)
                {
                    // Duplicate names, ignoring case, make Add throw.
                    mProperties.Add(keyvalue.Key, new DimProperty(inRunner, keyvalue.Key, keyvalue.Value));
                }
            }
        }

        public int Count
        {
            get
            {
                return mProperties.Count;
            }
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Item";
        }

        public void Add(IProperty inProperty)
        {
            mProperties.Add(inProperty.Name, inProperty);
        }

        public void CopyTo(IProperties inCopy)
        {
            foreach (IProperty prop in mProperties.Values)
            {
                inCopy.Add(new DimProperty(Runner, prop.Name, prop.Value));
            }
        }

        public IProperty CreateProperty()
        {
            return new DimProperty(Runner, string.Empty, null);
        }

        /// <summary>
        /// A missing property is reported and replaced by an empty one, so scripts go on.
        /// </summary>
        public IProperty Item(object Index)
        {
            IProperty ret = null;
            if (!TryGetValue(Index, out ret))
            {
                this.Runner.DoEmulatorMessage("Property not found: " + Index.ToString());
                ret = new DimProperty(Runner, "", "");
            }
            return ret;
        }

        internal bool TryGetValue(object inIndex, out IProperty outValue)
        {
            bool ret = false;

            outValue = null;
            if (inIndex is ScriptableDvar)
            {
                ScriptableDvar dvar = inIndex as ScriptableDvar;
                if (dvar.DVar.IsNumericType)
                {
                    // Numeric dvars index by position (0-based, range-checked); other values are
                    // used as names.
                    if (ret = dvar.DVar.ToInt() >= 0 && mProperties.Count > dvar.DVar.ToInt())
                        outValue = mProperties[dvar.DVar.ToInt()] as IProperty;
                }
                else
                {
                    if (ret = mProperties.Contains(dvar.DVar.ToString()))
                        outValue = mProperties[dvar.DVar.ToString()] as IProperty;
                }
            }
            else
            {
                // A null index throws here.
                if (ret = mProperties.Contains(inIndex.ToString()))
                    outValue = mProperties[inIndex.ToString()] as IProperty; ;
            }
            return ret;
        }

        public void Remove(IProperty Property)
        {
            mProperties.Remove(Property.Name);
        }

        public IProperties Copy
        {
            get
            {
                DimProperties ret = new DimProperties(this.Runner);
                CopyTo(ret);
                return ret;
            }
        }

        #region IEnumerable<IProperty> Members

        public IEnumerator<IProperty> GetEnumerator()
        {
            foreach (IProperty prop in mProperties.Values)
            {
                yield return prop;
            }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return mProperties.Values.GetEnumerator();
        }

        #endregion
    }
}
