using System;
using SurveyToGo.Dimensions.Runner.DimEnums;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Control style: the control type plus a read-only flag. Only the type is saved, and only when
    /// it differs from the type given at construction.
    /// </summary>
    public class DimControlStyle : DimBaseObject, DimRunner.Interfaces.IControlStyle
    {
        private ControlTypes mType;
        private ControlTypes mDefaultType;
        private bool mReadOnly;


        public DimControlStyle(DimBaseObject inOwner, ControlTypes inType)
            : base(inOwner)
        {
            // The constructor type is both the current type and the default used for save and
            // restore.
            mDefaultType = mType = inType;
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Type";
        }

        #region IControlStyle Members

        public string Accelerator
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimControlStyle", "Accelerator");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimControlStyle", "Accelerator");
            }
        }

        public bool IsEmpty
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimControlStyle", "IsEmpty");
                return true;
            }
        }

        public bool ReadOnly
        {
            get
            {
                return mReadOnly;
            }
            // ReadOnly is kept in memory only; Save and Restore do not carry it.
            set
            {
                mReadOnly = value;
            }
        }

        public ControlTypes Type
        {
            get
            {
                return mType;
            }
            set
            {
                mType = value;
            }
        }

        #endregion

        #region IDimSaveable Members

        public override DimSaveableData Save()
        {
            DimSaveableData lRes = base.Save();
            lRes.SaveWithDefault("Type", mType, mDefaultType);
            return lRes;
        }

        public override void Restore(DimSaveableData inRestoreInformation)
        {
            base.Restore(inRestoreInformation);
            // A missing "Type" entry resets the type to the default, undoing any change made since
            // construction.
            mType = inRestoreInformation.LoadWithDefault<ControlTypes>("Type", mDefaultType);
        }

        #endregion
    }
}
