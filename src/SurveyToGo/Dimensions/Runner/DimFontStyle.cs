using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using static SurveyToGo.Logic.DimensionsLogic;
namespace SurveyToGo.Dimensions.Runner
{
    using DimRunner;
    using DimRunner.Interfaces;

    /// <summary>
    /// Font effects are a bit mask: 4 bold, 2 italic, 1 underline. For example, bold with underline
    /// gives 5.
    /// </summary>
    public class DimFontStyle : DimBaseObject, IFontStyle
    {
        private int mEffects;

        public DimFontStyle(DimBaseObject inOwner)
            : base(inOwner)
        {
            // The starting effects come from the owner's display settings when the owner is a
            // question or category with a logic item; for any other owner they stay 0.
            mEffects = 0;
            if ((inOwner) is DimQuestion &&
                ((DimQuestion)inOwner).ExecuteQuestion != null)
            {
                ExecuteQuestion q = ((DimQuestion)inOwner).ExecuteQuestion;

                // Questions store bold inverted (NoUseBold), so bold is on unless it is switched
                // off.
                if (!q.LogicQuestion.NoUseBold)
                {
                    mEffects |= (int)DimEnums.FontEffects.feBold;
                }

                if (q.LogicQuestion.UseItalic)
                {
                    mEffects |= (int)DimEnums.FontEffects.feItalic;
                }

                if (q.LogicQuestion.UseUnderline)
                {
                    mEffects |= (int)DimEnums.FontEffects.feUnderline;
                }
            }
            else if (inOwner is DimCategory &&
                ((DimCategory)inOwner).IAnswer != null)
            {
                IAnswer a = ((DimCategory)inOwner).IAnswer;

                if (a.UseBold)
                {
                    mEffects |= (int)DimEnums.FontEffects.feBold;
                }

                if (a.UseItalic)
                {
                    mEffects |= (int)DimEnums.FontEffects.feItalic;
                }

                if (a.UseUnderline)
                {
                    mEffects |= (int)DimEnums.FontEffects.feUnderline;
                }
            }
        }

        /// <summary>
        /// Script use of the object without a member name goes to Family.
        /// </summary>
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Family";
        }

        public int Effects
        {
            get
            {
                return mEffects;
            }
            set
            {
                mEffects = value;
            }
        }

        public string Family
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimFontStyle", "Family");
                return string.Empty;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimFontStyle", "Family");
            }
        }

        public bool IsEmpty
        {
            get 
            {
                Runner.DoEmulatorNotImplemented("DimFontStyle", "IsEmpty");
                return true;
            }
        }

        public int Size
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimFontStyle", "Size");
                return 0;
            }
            set
            {
                Runner.DoEmulatorNotImplemented("DimFontStyle", "Size");
            }
        }

        public override DimSaveableData Save()
        {
            DimSaveableData result = base.Save();

            result["Effects"] = mEffects;

            return result;
        }

        public override void Restore(DimSaveableData inRestoreInformation)
        {
            base.Restore(inRestoreInformation);

            // Only Effects round-trips; Family and Size hold no state.
            mEffects = (int)inRestoreInformation["Effects"];
        }
    }
}
