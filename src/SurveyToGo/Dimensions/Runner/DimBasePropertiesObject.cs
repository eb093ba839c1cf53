using System.Linq;
using DimRunner.Interfaces;
using SurveyToGo.Dimensions.Runner;
using SurveyToGo.Dimensions.Runner.DimEnums;
using SurveyToGo.ExecuteEngines;
using static SurveyToGo.Logic.DimensionsLogic;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
    public class DimBasePropertiesObject : DimBaseObject
    {
        #region Member properties
        DimProperties mProperties;
        #endregion

        #region Constructors

        public DimBasePropertiesObject(DimScriptRunner inRunner) : base(inRunner) { }
        public DimBasePropertiesObject(DimBaseObject inObject) : base(inObject) { }

        #endregion

        #region Properties

        /// <summary>
        /// The default member of a properties object is its Item indexer.
        /// </summary>
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Item";
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Override point for subclasses that need a specialised property set; it is called lazily,
        /// at most once per instance.
        /// </summary>
        protected virtual DimProperties DoCreateProps()
        {
            return new DimProperties(Runner);
        }
        
        /// <summary>
        /// Casting into a DimProperties as a homogenized meaning for properties
        /// </summary>
        public virtual DimProperties InnerProperties
        {
            get
            {
                if (mProperties == null)
                {
                    mProperties = DoCreateProps();
                }
                return mProperties;
            }
        }

        /// <summary>
        /// This is intended to allow use to get properties from a family of objects
        /// </summary>
        public object Properties
        {
            get
            {
                return InnerProperties;
            }
        }

        /// <summary>
        /// Returns true only when the property exists and its value is non-null, so a stored null
        /// reads the same as a missing key.
        /// </summary>
        public bool GetPropertyValue(string inKey, out object outVal)
        {
            IProperty ret = null;
            outVal = null;
            if (InnerProperties.TryGetValue(inKey, out ret) && ret != null)
            {
                outVal = ret.Value;
            }
            // The result is derived from outVal rather than from the lookup, so found-but-null
            // returns false.
            return outVal != null;
        }

        /// <summary>
        /// Save information for Back/Forward button movement
        /// </summary>
        public override DimSaveableData Save()
        {
            return base.Save();
        }

        /// <summary>
        /// Restore the object to what was previously Saved(above) - for Back/Forward
        /// </summary>
        public override void Restore(DimSaveableData inRestoreInformation)
        {
            base.Restore(inRestoreInformation);
        }

        #endregion
    }
}
