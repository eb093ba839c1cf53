/*
 * Models one survey navigation button with its NavigationTypes value, a label, a lazily created
 * style and a removed flag, and saves it to or restores it from DimSaveableData. The removed flag
 * has a per-instance default fixed at construction. Save writes IsRemoved against that default,
 * and Restore falls back to the same default when the key is absent. A Style entry is saved only
 * after something has read the Style property.
 */
using System;
using DimRunner.Interfaces;
using SurveyToGo.Dimensions.Runner.DimEnums;

namespace SurveyToGo.Dimensions.Runner
{
    public class DimNavigation : DimBaseObject, DimRunner.Interfaces.INavigation
    {
        #region Member Vars
        private ILabel mLabel = null;
        private DimStyle mDimStyle = null;
        private NavigationTypes mType;
        private bool mIsRemoved = false;
        /// <summary>
        /// Starting removed state from the constructor, reused as the fallback in both Save and
        /// Restore.
        /// </summary>
        private bool mDefaultIsRemoved = false;
        #endregion

        #region Ctor
        public DimNavigation(DimBaseObject inOwner, NavigationTypes inType, bool inIsRemoved)
            : base(inOwner)
        {
            mType = inType;
            mLabel = new DimLabel(inOwner.Runner);
            mDefaultIsRemoved = mIsRemoved = inIsRemoved;
        }
        #endregion

        public override string ToString()
        {
            return string.Format("DimNavigation[{0}]", mType);
        }


        #region Overridden Methods
        protected override String GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Label";
        }
        #endregion


        #region INavigation
        public bool IsRemoved
        {
            get
            {
                return mIsRemoved;
            }
            set
            {
                mIsRemoved = value;
            }
        }

        public ILabel Label
        {
            get
            {
                return mLabel;
            }
            set
            {
                // Save and Restore cast the label to DimLabel, so a label assigned here must be a
                // DimLabel for them to work.
                mLabel = value;
            }
        }

        public INavigations Parent
        {
            set
            {
                Runner.DoEmulatorNotImplemented("DimNavigation", "Parent");
            }
        }

        public IStyle Style
        {
            get
            {
                // Built on first read as a ctStatic style. Until then mDimStyle stays null and
                // Save writes no Style entry.
                if (mDimStyle == null)
                {
                    mDimStyle = new DimStyle(this, ControlTypes.ctStatic);
                }
                return mDimStyle;
            }
        }

        public ISavePoints Targets
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimNavigation", "Targets");
                return null;
            }
        }

        public NavigationTypes Type
        {
            get
            {
                return mType;
            }
        }

        public override DimSaveableData Save()
        {
            DimSaveableData retVal = base.Save();

            if (mDimStyle != null)
                retVal["Style"] = mDimStyle.Save();
            
            if(mLabel != null)
                retVal["Label"] = ((DimLabel)mLabel).Save();

            retVal.SaveWithDefault<bool>("IsRemoved", mIsRemoved, mDefaultIsRemoved);

            return retVal;
        }

        public override void Restore(DimSaveableData inRestoreInformation)
        {
            base.Restore(inRestoreInformation);

            // The style is restored only if it already exists and the data has a Style entry.
            // Otherwise it is dropped, and the next Style read builds a fresh one.
            if (mDimStyle != null && inRestoreInformation.ContainsKey("Style"))
            {
                mDimStyle.Restore((DimSaveableData)inRestoreInformation["Style"]);
            }
            else
            {
                mDimStyle = null;
            }

            if (mLabel != null && inRestoreInformation.ContainsKey("Label"))
            {
                ((DimLabel)mLabel).Restore((DimSaveableData)inRestoreInformation["Label"]);
            }
            else
            {
                // Missing label data replaces the current label with a new DimLabel.
                mLabel = new DimLabel(Runner);
            }

            mIsRemoved = inRestoreInformation.LoadWithDefault<bool>("IsRemoved", mDefaultIsRemoved);
        }
        #endregion
    }
}
