using System;
using System.Collections.Generic;
using DimRunner.Interfaces.MDM;
using SurveyToGo.Dimensions.Runner;
using SurveyToGo.Dimensions.Script;
using SurveyToGo.UserLogic.Interfaces;

namespace DimRunner.BaseObjects.MDM
{
    /// <summary>
    /// Selects which text of a language is read.
    /// </summary>
    public enum LanguageConstants
    {
        mlLongName = 0,
        mlShortName = 1,
        mlXMLName = 2
    }

    /// <summary>
    /// IOM.MDM: the metadata document of the running script. Only its category map is held here.
    /// </summary>
    public class DimMDM : DimBaseObject, IDocument
    {
        private DimCategoryMap mCategoryMap;

        public DimMDM(DimScriptRunner inRunner) : base(inRunner)
        {
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "CategoryMap";
        }

        #region IDocument Members
        public ICategoryMap CategoryMap
        {
            get
            {
                if (mCategoryMap == null)
                {
                    mCategoryMap = new DimCategoryMap(Runner, Runner.Document.CatMap);
                }
                return mCategoryMap;
            }
        }

        public IProperties Properties
        {
            get
            {
                Runner.DoEmulatorNotImplemented("DimMDM", "Properties");
                return null;
            }
        }
        #endregion
    }

    /// <summary>
    /// MDM.CategoryMap over the category map the compiled document carries: category names and
    /// their codes. FromGeneralString turns category text such as "{yes, 3}" into a set of codes.
    /// </summary>
    public class DimCategoryMap : DimBaseObject, ICategoryMap
    {
        private DimScriptDocument.DimCategoryMapDoc mMap;

        public DimCategoryMap(DimScriptRunner inRunner, DimScriptDocument.DimCategoryMapDoc inMap) : base(inRunner)
        {
            mMap = inMap;
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Count";
        }

        /// <summary>
        /// Parses a category list, with or without braces, whose items are separated by commas. A
        /// number is taken as a code and a name is looked up in the map, ignoring case. With
        /// inSkipUnknown a name the map lacks is left out and reported; without it the lookup
        /// throws. Empty text gives an empty set.
        /// </summary>
        public ScriptableCategories FromGeneralString(string inText, bool inSkipUnknown)
        {
            List<ScriptableDvar> codes = new List<ScriptableDvar>();
            string text = inText == null ? string.Empty : inText.Trim();
            if (text.StartsWith("{"))
                text = text.Substring(1);
            if (text.EndsWith("}"))
                text = text.Substring(0, text.Length - 1);

            foreach (string item in text.Split(','))
            {
                string name = item.Trim();
                if (name.Length == 0)
                    continue;

                int code;
                if (int.TryParse(name, out code))
                {
                    codes.Add(new ScriptableDvar(Runner, (DVar)code));
                }
                else if (!inSkipUnknown || HasName(name))
                {
                    codes.Add(new ScriptableDvar(Runner, (DVar)mMap.get_NameToValue(name)));
                }
                else if (Runner != null)
                {
                    Runner.DoEmulatorMessage(string.Format("Category [{0}] is not in the category map", name));
                }
            }
            return new ScriptableCategories(Runner, codes.ToArray(), true);
        }

        private bool HasName(string inName)
        {
            for (int i = 0; i < mMap.Count; i++)
            {
                if (string.Equals(mMap.get_ItemName(i), inName, StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }
            return false;
        }

        #region ICategoryMap Members
        public void Add(string Name, int Value)
        {
            mMap.Add(Name, Value);
        }

        /// <summary>
        /// The codes come with the compiled document and answers are stored under them, so they
        /// are not renumbered here.
        /// </summary>
        public void AutoAssignValues()
        {
            Runner.DoEmulatorNotImplemented("DimCategoryMap", "AutoAssignValues");
        }

        public string get_ItemName(int Index)
        {
            return mMap.get_ItemName(Index);
        }

        public int get_ItemValue(int Index)
        {
            return mMap.get_ItemValue(Index);
        }

        public int get_NameToValue(string Name)
        {
            return mMap.get_NameToValue(Name);
        }

        public string get_ValueToName(int Value)
        {
            return mMap.get_ValueToName(Value);
        }

        public int Count
        {
            get { return mMap.Count; }
        }
        #endregion
    }
}
