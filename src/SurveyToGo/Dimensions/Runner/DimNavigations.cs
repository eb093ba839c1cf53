/*
 * Holds a fixed set of six navigation buttons keyed by NavigationTypes. Scripts hide or show them
 * by toggling each entry's IsRemoved flag; dictionary entries are never added or deleted. Next,
 * Prev and Stop start visible and Last, First and Goto start removed, so a fresh collection has a
 * Count of 3. The indexer accepts enum values, numbers or case-insensitive names, while Add and
 * Remove take a ScriptableDvar read as an integer. Save and Restore delegate to each DimNavigation
 * under its enum name.
 */
using System;
using System.Collections.Generic;
using DimRunner.Interfaces;
using DimRunner;
using SurveyToGo.Dimensions.Runner.DimEnums;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
    public class DimNavigations : DimBasePropertiesObject, DimRunner.Interfaces.INavigations
    {
        private Dictionary<NavigationTypes, INavigation> mNavigations;
        /// <summary>
        /// Stays nvNone until assigned; nvNone has no entry in mNavigations.
        /// </summary>
        private NavigationTypes mLastSelected;
        private NavigationTypes mDefault;

        public DimNavigations(DimBaseObject inOwner)
            : base(inOwner)
        {
            mNavigations = new Dictionary<NavigationTypes, INavigation>();
            mNavigations[NavigationTypes.nvNext] = new DimNavigation(this, NavigationTypes.nvNext, false);
            mNavigations[NavigationTypes.nvPrev] = new DimNavigation(this, NavigationTypes.nvPrev, false);
            mNavigations[NavigationTypes.nvStop] = new DimNavigation(this, NavigationTypes.nvStop, false);
            // The third argument sets both the starting and the default removed state, so these
            // three stay hidden until Add is called for them.
            mNavigations[NavigationTypes.nvLast] = new DimNavigation(this, NavigationTypes.nvLast, true);
            mNavigations[NavigationTypes.nvFirst] = new DimNavigation(this, NavigationTypes.nvFirst, true);
            mNavigations[NavigationTypes.nvGoto] = new DimNavigation(this, NavigationTypes.nvGoto, true);
            mDefault = NavigationTypes.nvNext;
            mLastSelected = NavigationTypes.nvNone;
        }

        #region Overridden Methods
        protected override String GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Item";
        }
        #endregion

        #region INavigations Members

        /// <summary>
        /// Creates nothing: it clears IsRemoved on the existing entry and returns it. An integer
        /// with no entry, such as nvNone, makes the lookup throw KeyNotFoundException.
        /// </summary>
        public INavigation Add(object Index)
        {
            var key = (NavigationTypes)((ScriptableDvar)Index).DVar.ToInt();
            ((DimNavigation)mNavigations[key]).IsRemoved = false;
            return mNavigations[key];
        }

        public int Count
        {
            get 
            {
                // Only non-removed entries count, while the indexer and enumerators still return
                // removed ones. A fresh collection enumerates six items but Count returns 3.
                int cnt = 0;
                foreach (INavigation n in mNavigations.Values)
                {
                    if (!((DimNavigation)n).IsRemoved) cnt++;
                }
                return cnt;
            }
        }

        public NavigationTypes Default
        {
            get { return mDefault; }
            set { mDefault = value; }
        }

        public NavigationTypes LastSelected
        {
            get { return mLastSelected;}
            set { mLastSelected = value; }
        }

        /// <summary>
        /// Keeps the entry in the dictionary, so a later Add brings it back with its label and
        /// style intact.
        /// </summary>
        public void Remove(object Index)
        {
            var key = (NavigationTypes)((ScriptableDvar)Index).DVar.ToInt();
            ((DimNavigation)mNavigations[key]).IsRemoved = true;
        }

        public INavigation this[Object Index]
        {
            // Removed entries are returned too. An index that resolves to nvNone throws
            // KeyNotFoundException, because nvNone is never stored.
            get { return mNavigations[GetKey(Index)]; }
        }

        private NavigationTypes GetKey(Object Index)
        {
            NavigationTypes key = NavigationTypes.nvNext;

            if (Index is NavigationTypes)
            {
                key = (NavigationTypes)Index;
            }
            else
            {
                ScriptableDvar sd;

                // A RunnerOperand is unwrapped through ToScriptable. Any type other than
                // NavigationTypes, RunnerOperand or ScriptableDvar is rejected.
                if (Index is RunnerOperand)
                    sd = ((RunnerOperand)Index).ToScriptable as ScriptableDvar;
                else if (Index is ScriptableDvar)
                    sd = Index as ScriptableDvar;
                else
                    throw new NotSupportedException();

            switch (sd.DVar.Type)
            {
            case DVar.eVT.Str:
                        // Names match case-insensitively and without the nv prefix, so "PREV"
                        // gives nvPrev.
                        switch (sd.DVar.ToStr().ToLower())
                        {
                            case "next":
                                key = NavigationTypes.nvNext;
                                break;
                            case "first":
                                key = NavigationTypes.nvFirst;
                                break;
                            case "goto":
                                key = NavigationTypes.nvGoto;
                                break;
                            case "last":
                                key = NavigationTypes.nvLast;
                                break;
                            case "none":
                                key = NavigationTypes.nvNone;
                                break;
                            case "prev":
                                key = NavigationTypes.nvPrev;
                                break;
                            case "stop":
                                key = NavigationTypes.nvStop;
                                break;
                            default:
                                throw new NotSupportedException();
                        }
                        break;
                    case DVar.eVT.Int:
                    case DVar.eVT.Deci:
                        // The number is cast straight to the enum with no range check, so an
                        // unknown value fails only at the dictionary lookup.
                        key = (NavigationTypes)sd.DVar.ToInt();
                        break;
                    default:
                        throw new NotSupportedException();
                }
            }
            return key;
        }
        #endregion

        #region IEnumerable Members

        public System.Collections.IEnumerator GetEnumerator()
        {
            return mNavigations.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable<INavigation> Members

        IEnumerator<INavigation> IEnumerable<INavigation>.GetEnumerator()
        {
            return mNavigations.Values.GetEnumerator();
        }

        #endregion

        #region Overridden Methods
        public override DimSaveableData Save()
        {
            DimSaveableData retVal = base.Save();

            foreach(KeyValuePair<NavigationTypes, INavigation> n in mNavigations)
            {
                // Each entry is stored under its enum name, for example "nvNext", and Restore
                // looks it up the same way.
                retVal[n.Key.ToString()] = ((DimNavigation)n.Value).Save();
            }
            
            return retVal;
        }

        public override void Restore(DimSaveableData inRestoreInformation)
        {
 	        base.Restore(inRestoreInformation);

            foreach(KeyValuePair<NavigationTypes, INavigation> n in mNavigations)
            {
                // Entries missing from the saved data keep their current state and are not reset
                // to defaults.
                if( inRestoreInformation.ContainsKey(n.Key.ToString()))
                {
                    ((DimNavigation)n.Value).Restore((DimSaveableData)inRestoreInformation[n.Key.ToString()]);
                }
            }
        }
        #endregion
    }
}
