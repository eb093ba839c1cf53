using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Generic.Net20;
using System.Linq;
using System.Net20;
using System.Text;
using System.Xml.Linq;
using DimRunner.Interfaces;
using SurveyToGo.Dimensions.Runner.DimEnums;
using SurveyToGo.ExecuteEngines;
using static SurveyToGo.Logic.DimensionsLogic;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Holds one question's (or one parent category's) answer categories, indexed three ways:
    /// insertion order, name (case-insensitive) and key code (case-sensitive, exact string).
    /// </summary>
    public class DimCategoriesHolder
    {
        #region Member variables

        DimQuestion mQuestion;
        DimCategory mParentCat;
        DimScriptRunner mRunner;
        List<ICategory> mCategories;

        int[] mRandomOrder;

        Dictionary<string, DimCategory> mCategoriesByName;
        Dictionary<string, DimCategory> mCategoriesByCoding;
        bool mIgnoreFiltering;
        OrderConstants mOrder = OrderConstants.oNormal;
        int[] mCustomOrder;
        private Random mRandom;

        #endregion

        #region Constructor

        /// <param name="inIgnoreFiltering">Ignore Visibility filters if true</param>
        public DimCategoriesHolder(DimScriptRunner inScriptRunner, DimQuestion inQuestion, DimCategory inParentCat, bool inIgnoreFiltering)
        {
            mRunner = inScriptRunner;
            mQuestion = inQuestion;
            mParentCat = inParentCat;
            mCategories = new List<ICategory>();
            mCategoriesByName = new Dictionary<string, DimCategory>(StringComparer.InvariantCultureIgnoreCase);
            mCategoriesByCoding = new Dictionary<string, DimCategory>();
            // Filtering is bypassed either on request or when the engine runs legacy enumeration;
            // when bypassed, Count, ByIndex and RandomOrderFullIndices all use the raw insertion
            // order.
            mIgnoreFiltering = inIgnoreFiltering || inScriptRunner.Engine.LegacyFilteredCategoriesEnumeration;
        }

        #endregion

        #region Dictionary Access

        internal DimCategory FindByName(string inName)
        {
            DimCategory result = null;
            mCategoriesByName.TryGetValue(inName, out result);
            return result;
        }

        static int[] GetIndices(List<ICategory> inList)
        {
            int[] result = new int[inList.Count];
            int i =0;
            foreach (ICategory cat in inList)
            {
                result[i++] = cat.Index;
            }
            return result;
        }

        internal DimCategory FindByCode(string inCode)
        {
            DimCategory result = null;
            mCategoriesByCoding.TryGetValue(inCode, out result);
            return result;
        }

        public void Add(DimCategory cat)
        {
            // Re-adding a category with an existing name or key code replaces the dictionary
            // entry, but the list still gets a second entry, so Count and ordering can then
            // disagree with the lookups.
            mCategoriesByName[cat.Name] = cat;
            mCategoriesByCoding[cat.KeyCode] = cat;
            mCategories.Add(cat);
        }
        #endregion

        #region "Public Functions and Properties"
        /// <summary>
        /// Provides a string representation of the current list of categories
        /// </summary>
        /// <returns>The list of categories in the form: { head, starts ... tails}</returns>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder("{"); bool first = true;
            foreach (ICategory cat in GetFilteredCategories(true))
            {
                if (first) first = false;
                else result.Append(", ");
                result.Append(cat.KeyCode);
            }
            result.Append("}");
            // An empty holder yields the empty string rather than "{}".
            return result.Length > "{}".Length ? result.ToString() : string.Empty;
        }

        /// <summary>
        /// Access the number of categories in this holder.
        /// </summary>
        public int Count
        {
            get
            {
                // With filtering on, Count re-runs the full filter and ordering on every call, so
                // calling it inside a loop repeats that work each time.
                if (mIgnoreFiltering) return mCategories.Count;
                else { int result = 0; foreach (DimCategory cat in GetFilteredCategories(false)) result++; return result; }
            }
        }

        /// <summary>
        /// Create a list of all the categories in this holder that match the coding
        /// </summary>
        /// <param name="inCoding"><see cref="ScriptableDvar" /> to locate the categories for.</param>
        /// <returns>All categories that match the coding, specifically by ValueToName.</returns>
        internal List<ICategory> GetCategorical(ScriptableDvar inCoding)
        {
            List<ICategory> lResult = new List<ICategory>();
            DimCategory cat = null;
            int lValue = -1;
            // The coding is resolved in steps: numeric value, then numeric string, then a category
            // name mapped to a value through the category map. -1 means unresolved and returns an
            // empty list.
            if (inCoding.DVar.IsNumericType)
            {
                lValue = inCoding.DVar.ToInt();
            }
            else if (inCoding.DVar.Type == DVar.eVT.Str && !int.TryParse(inCoding.DVar.ToString(), out lValue))
            {
                // lets see if it is name!
                lValue = mRunner.IOM.MDM.CategoryMap.get_NameToValue(inCoding.DVar.ToString());
            }
            if (lValue != -1)
            {
                if (mCategoriesByCoding.TryGetValue(lValue.ToString(), out cat))
                { // first see if a category has a keycode by the value
                    lResult.Add(cat);
                }
                else
                {  // ok, lets check if we have a category by that name!
                    // The name from the value map may be qualified, for example "About.Liked";
                    // only the part after the last period is matched against local names.
                    string lName = mRunner.IOM.MDM.CategoryMap.get_ValueToName(lValue);
                    int lLastIdx = lName.LastIndexOf('.');
                    if (lLastIdx != -1)
                    { // if this has a preceding period chop off the beginning.
                        lName = lName.Substring(lLastIdx + 1);
                    }
                    if (mCategoriesByName.ContainsKey(lName))
                    {
                        lResult.Add(mCategoriesByName[lName]);
                    }
                    else
                    {  // OK ok, lets get Target.*
                        // With no exact name, every category whose name starts with "Name." is
                        // returned, so one value can yield several subcategories.
                        lName += ".";
                        foreach (DimCategory c in mCategories)
                        {
                            if (c.Name.StartsWith(lName))
                            {
                                lResult.Add(c);
                            }
                        }
                    }
                }
            }
            return lResult;
        }

        /// <summary>
        /// Determine if the specified category is included as a member of this list of categories.
        /// </summary>
        /// <param name="inCategory"><see cref="DimCategory" /> to look for</param>
        /// <returns>true if the category is a member.</returns>
        public bool Contains(DimCategory inCategory)
        {
            return mCategoriesByName.ContainsKey(inCategory.Name);
        }
        /// <summary>
        /// Determine if the specified category is included as a member of this list of categories.
        /// </summary>
        /// <param name="inCategoryName">Name of the category to look for</param>
        /// <returns>true if the category is a member.</returns>
        public bool Contains(string inCategoryName)
        {
            return mCategoriesByName.ContainsKey(inCategoryName);
        }

        /// <summary>
        /// Accepts an operand, scriptable wrapper, category, single-item category list or plain
        /// name. Every unresolved lookup reports to the emulator and then throws, so callers never
        /// receive null.
        /// </summary>
        public ICategory this[object Index]
        {
            get
            {
                ICategory Result = null;
                object lIndex = Index;

                if (Index is RunnerOperand)
                {
                    lIndex = ((RunnerOperand)Index).Value;
                }
                // We do some testing here just to verify that we got a coding 
                // value in the original format and not translated in some way.
                if (!(lIndex is DimCategory) && lIndex is IDimScriptable)
                {
                    lIndex = ((IDimScriptable)lIndex).BaseScriptable;
                }
                if (lIndex is ScriptableDvar)
                {
                    try
                    {
                        ScriptableDvar lDVar = lIndex as ScriptableDvar;
                        // A numeric value is a position in the filtered and ordered list, not a
                        // coding; a numeric string is treated as a coding.
                        if (lDVar.DVar.IsNumericType)
                            Result = ByIndex(lDVar.DVar.ToInt());
                        else if (lDVar.DVar.Type == DVar.eVT.Str)
                            if (int.TryParse((string)lDVar.DVar.ToDStr(), out int lCoding))
                            {
                                Result = TryByCoding(lCoding);
                            }
                            else if (lDVar.DVar.ToString().StartsWith("{"))
                            {  // if this is string starting with { then we got a Name by ToString().
                                // A string in braces is a category name formatted as a set, so the
                                // braces are stripped before lookup.
                                string lName = lDVar.DVar.ToString().Replace("{", "").Replace("}", "");
                                if (mCategoriesByName.TryGetValue(lName, out DimCategory cat))
                                {
                                    Result = cat;
                                }
                            }
                            else
                                Result = mCategoriesByName[(lDVar.DVar.ToDStr()).ToString()];
                    }
                    catch
                    {
                        // attempt 2 without the updated ByIndex (because that causes issues)
                        try
                        {
                            // Any failure in the first attempt falls back to coding resolution,
                            // and its first match is taken; an empty result throws, is swallowed,
                            // and ends in the "no category" error below.
                            Result = GetCategorical((ScriptableDvar)lIndex)[0];
                        }
                        catch { }
                    }
                }
                else if (lIndex is DimCategory)
                {
                    // A category argument is matched by its coding against this holder's key
                    // codes, so it resolves only when the two agree.
                    Result = mCategoriesByCoding[((DimCategory)lIndex).Coding.ToString()];
                }
                else if (lIndex is ScriptableCategories)
                {
                    ScriptableCategories lCats = lIndex as ScriptableCategories;
                    if (lCats.Count == 1)
                    {  // This sure can simplify things.
                        ScriptableDvar lIdx = lCats[0];
                        if (lIdx.DVar.IsNumericType)
                        {
                            Result = TryByCoding(lIdx.DVar.ToInt());
                        }
                        else if (lIdx.DVar.Type == DVar.eVT.Str)
                        { // ok, assume this is like "About.Liked"
                            if (int.TryParse((string)lIdx.DVar.ToDStr(), out int lCoding))
                            {
                                Result = TryByCoding(lCoding);
                            }
                            else
                            {
                                Result = mCategoriesByName[(lIdx.DVar.ToDStr()).ToString()];
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("Categories list must have 1 element");
                    }
                }
                else if (lIndex is string && mCategoriesByName.ContainsKey((string)lIndex))
                {
                    Result = mCategoriesByName[(string)lIndex];
                }
                if (Result == null)
                {
                    string err = string.Format("There is no category named \"{0}\" for the \"{1}\" question", lIndex, mQuestion.VarName);
                    mRunner.DoEmulatorMessage(err);
                    throw new Exception(err);
                }
                return Result;
            }
        }

        private DimCategory TryByCoding(int inCoding)
        {
            DimCategory result;
            // Key code first; otherwise the value's mapped name must exist here, or the dictionary
            // indexer throws KeyNotFoundException.
            if (mCategoriesByCoding.ContainsKey(inCoding.ToString()))
            { // first see if a category has a keycode by the value
                result = mCategoriesByCoding[inCoding.ToString()];
            }
            else
            {  // ok, lets check if we have a category by that name!
                string lName = mRunner.CatMap.get_ValueToName(inCoding);
                if (!mCategoriesByName.ContainsKey(lName) && lName.LastIndexOf('.') != -1)
                { // if this has a preceding period chop off the beginning.
                    lName = lName.Substring(lName.LastIndexOf('.') + 1);
                }
                result = mCategoriesByName[lName];
            }

            return result;
        }

        public DimCategory ByIndex(int inIndex)
        {
            if (mIgnoreFiltering) return mCategories[inIndex] as DimCategory;
            else return GetFilteredCategories(false)[inIndex] as DimCategory;
        }

        public OrderConstants Order
        {
            get { return mOrder; }
            // Changing the order discards the cached order so the next read recomputes it.
            set
            {
                mRandomOrder = null;
                mOrder = value;
            }
        }


        private static ICategory DoFindByIndex(List<ICategory> inList, int inIndex)
        {
            ICategory result = null;
            foreach (ICategory cat in inList)
            {
                if (cat.Index == inIndex)
                {
                    return cat;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns an enumeration of the categories without respect to the 
        /// visibility of those categories or the randomization order.
        /// </summary>
        public IEnumerable<ICategory> GetAllCategories()
        {
            return mCategories;
        }

        /// <summary>
        /// Retrieve the set of filtered categories based on the visibility and 
        /// ordering preferences set.
        /// </summary>
        public List<ICategory> GetFilteredCategories(bool inReturnCustomOrder)
        {
            List<ICategory> list = mCategories;
            if (Order != OrderConstants.oNormal)
            {
                // Entries that match no category index come back null, which is why the filter
                // loop skips nulls.
                list = ListRandomizer<ICategory>.CloneListWithOrder(mCategories, RandomOrderFullIndices, DoFindByIndex);
            }
            if (!mIgnoreFiltering && mCategories.Count > 0)
            {
                List<ICategory> lFiltered = new List<ICategory>();
                foreach (DimCategory lCat in list)
                {
                    if (lCat == null) continue;
                    if (lCat.Parent == mParentCat)
                    {
                        if (lCat.Visible || lCat.IAnswer.HideWhenAllowNull)
                        {
                            lFiltered.Add(lCat);
                        }
                    }

                }
                list = lFiltered;
            }
            return list;
        }



        /// <summary>
        /// Resolves expressions such as "{A, C..F, ^D}". Pieces are comma-separated; "^" excludes,
        /// ".." gives an inclusive range by insertion position, and anything else is resolved as a
        /// coding or name. Any failure throws "not a valid range".
        /// </summary>
        internal List<ICategory> CategoryResolve(string inCategoryExpression)
        {
            List<ICategory> lList = new List<ICategory>();
            List<ICategory> lExcludedList = new List<ICategory>();
            bool lHasIncludes = false;
            string lRange = inCategoryExpression.Trim();
            bool lResult = true;
            // we are gonna handle the surrounding parens!
            if (inCategoryExpression.StartsWith("{"))
            {  // this marks the beginning of the expression
                int lEndIdx = inCategoryExpression.LastIndexOf("}");
                if (lEndIdx != -1)
                {
                    lRange = inCategoryExpression.Substring(1, lEndIdx - 1);
                }
                else
                {
                    lResult = false;
                }
            }
            else if (inCategoryExpression.EndsWith("}") || inCategoryExpression.Contains("{"))
            { // a closure or another opening is invalid.
                lResult = false;
            }
            // OK we processed our parens now.
            if (lResult)
            {
                if (!string.IsNullOrEmpty(inCategoryExpression))
                {
                    try
                    {
                        foreach (string lPiece in lRange.Split(','))
                        {
                            bool lExcluded = false;
                            // For "^" only the text after the caret is used; anything before it in
                            // the piece is dropped.
                            int lIndex = lPiece.IndexOf("^");
                            if (lIndex != -1)
                            { // This expression contains an excluded range expression
                                lExcluded = true;
                                lRange = lPiece.Substring(lIndex + 1, lPiece.Length - lIndex - 1).Trim();
                            }
                            else
                            {
                                // Any included piece turns off the implicit "all categories" base,
                                // so "{^D}" means everything except D, while "{A, ^D}" means just
                                // A.
                                lHasIncludes = true;
                                lRange = lPiece.Trim();
                            }
                            if (lRange.Contains(".."))
                            {
                                if (lExcluded)
                                {
                                    lExcludedList.AddRange(HandleExpressionRange(lRange));
                                }
                                else
                                {
                                    lList.AddRange(HandleExpressionRange(lRange));
                                }
                            }
                            else
                            {
                                List<ICategory> lCats = GetCategorical(new ScriptableDvar(mRunner, (DVar)lRange));
                                if (lCats.Count > 0)
                                {
                                    foreach (ICategory lCat in lCats)
                                    {
                                        if (lExcluded)
                                        {
                                            lExcludedList.Add(lCat);
                                        }
                                        else
                                        {
                                            lList.Add(lCat);
                                        }
                                    }
                                    continue; // if we found one retrieved one skip past!
                                }
                                else
                                {
                                    // An unresolved single piece marks failure, but the loop goes
                                    // on and later pieces are still resolved before the exception
                                    // is raised.
                                    lResult = false; // fail
                                }
                            }
                        }
                    }
                    catch
                    {
                        lResult = false;
                    }
                }
                else
                {
                    // An empty or null expression never reaches here, because Trim and StartsWith
                    // throw on null first.
                    lHasIncludes = true;
                }
            }
            if (lResult)
            {
                // A false lHasIncludes means only exclusions were given, so the whole list is the
                // base.
                if (!lHasIncludes)
                {  // If we have included items then we don't include all!
                    // OK everything worked
                    lList.AddRange(mCategories);
                }
                foreach (DimCategory lCat in lExcludedList)
                {
                    // Remove drops only the first occurrence, so a category added twice survives a
                    // single exclusion.
                    lList.Remove(lCat);
                }
                return lList;

            }
            // Not a valid range expression.
            throw new Exception(string.Format("The Range \"{0}\" is not a valid range", inCategoryExpression));
        }

        private List<ICategory> HandleExpressionRange(string inRange)
        {
            List<ICategory> lList = new List<ICategory>();
            DimCategory lCat;
            int lStartIdx = 0;
            int lStopIdx = mCategories.Count - 1;
            // With a missing endpoint, that end of the range is open: "..F" runs from the first
            // category and "C.." runs to the last. Only the first two parts are read, so "A..B..C"
            // ignores C.
            string[] lRangeParts = inRange.Split(new string[] { ".." }, StringSplitOptions.None);
            lRangeParts[0] = lRangeParts[0].Trim();
            lRangeParts[1] = lRangeParts[1].Trim();
            if (string.IsNullOrEmpty(lRangeParts[0]))
            {
                lStartIdx = 0;
            }
            else
            {
                if (mCategoriesByName.TryGetValue(lRangeParts[0], out lCat))
                {
                    lStartIdx = mCategories.IndexOf(lCat);
                }
                else
                {
                    throw new Exception();
                }
            }
            if (string.IsNullOrEmpty(lRangeParts[1]))
            {
                lStopIdx = mCategories.Count - 1;
            }
            else
            {
                if (mCategoriesByName.TryGetValue(lRangeParts[1], out lCat))
                {
                    lStopIdx = mCategories.IndexOf(lCat);
                }
                else
                {
                    throw new Exception();
                }
            }
            // Reversed endpoints are swapped, so "F..C" gives the same set as "C..F".
            if (lStartIdx > lStopIdx)
            {
                int lTemp = lStartIdx;
                lStartIdx = lStopIdx;
                lStopIdx = lTemp;
            }
            for (int i = lStartIdx; i <= lStopIdx; i++)
            {
                lList.Add(mCategories[i]);
            }
            return lList;
        }

        /// <summary>
        /// Retrieve this Questions categories as a list of <see cref="DimCategory" /> 
        /// indices based on the <see cref="Order" /> of the categories.
        /// </summary>
        public int[] RandomOrderFullIndices
        {
            get
            {
                // With filtering bypassed, insertion order is returned freshly on every call and
                // nothing is cached, so Order has no effect.
                if (mIgnoreFiltering)
                {
                    List<int> result = new List<int>(mCategories.Count);
                    foreach (DimCategory cat in mCategories)
                    {
                        result.Add(cat.Index);
                    }
                    return result.ToArray();
                }
                else if (mRandomOrder == null)
                {
                    List<int> lOrder = new List<int>();
                    List<Tuple20<DimCategory, List<int>>> lTuple = new List<Tuple20<DimCategory, List<int>>>();
                    bool hasFixed = false;
                    foreach (DimCategory lCat in mCategories)
                    {
                        // Only visible direct children take part in ordering. Each one carries its
                        // own sub-order list, so a parent moves as a block with its subcategories.
                        if (lCat.Parent == mParentCat && lCat.Visible)
                        {
                            List<int> lSubOrder = new List<int>(lCat.RandomOrder);
                            // this is here to make sure the randomization works on categorial subitems the same between level0 device and the lower level 
                            // devices.  Basically the randomization will insert the parent index as the first element in the categorial random order so 
                            // that if there are categories the randomization increments the random state.
                            if (lCat.Categories != null && lCat.Categories.Count > 0)
                            {
                                lSubOrder.Insert(0, lCat.Index);
                            }
                            lTuple.Add(new Tuple20<DimCategory, List<int>>(lCat, lSubOrder));
                            hasFixed |= lCat.IAnswer.DoNotRandom;
                        }
                    }
                    // A single visible item is never randomized, so the random source is not
                    // advanced for it.
                    if (lTuple.Count > 1) DoRandomization(this, Order, ref lTuple, mParentCat, hasFixed);
                    foreach (Tuple20<DimCategory, List<int>> tup in lTuple)
                    {
                        lOrder.AddRange(tup.Item2);
                    }

                    // At top level, hidden categories are appended after the ordered ones so that
                    // every index still appears once.
                    if (mParentCat == null)
                    {
                        foreach (DimCategory lCat in mCategories)
                        {
                            if (!lCat.Visible)
                            {
                                lOrder.Add(lCat.Index);
                            }
                        }
                    }
                    mRandomOrder = lOrder.ToArray();
                    // Marks that the first order has been built. After this, randomization
                    // switches to LocalRandom when one is available, instead of the survey's
                    // initial metadata random.
                    AfterInit = true; //used to help with a random seeding bug.  Basically we need to force the crate order and show order seeds to always be such
                    // that outside the prep the crate order is always less than the show order.
                }
                return mRandomOrder;
            }
            set
            {
                mRandomOrder = value;
            }
        }

        /// <summary>
        /// Reorders the per-category blocks in place according to inOrder. For random, rotate and
        /// reverse, DoNotRandom blocks keep their original positions and the rest are poured into
        /// the gaps in their new relative order.
        /// </summary>
        static void DoRandomization(DimCategoriesHolder inHolder, OrderConstants inOrder, ref List<Tuple20<DimCategory, List<int>>> refIndices, DimCategory inParent, bool inHasFixed)
        {
            List<Tuple20<DimCategory, List<int>>> lFixedRet = null;
            if (inHasFixed)
            {
                switch (inOrder)
                {
                    case OrderConstants.oRandomize:
                    case OrderConstants.oReverse:
                    case OrderConstants.oRotate:
                        lFixedRet = new List<Tuple20<DimCategory, List<int>>>(refIndices.Count);
                        // mark the fixed answers after which we randomize and then expand the fixed answer out.
                        for (int i = 0; i < refIndices.Count; i++)
                        {
                            // The template holds a fixed block at its own position and null
                            // wherever a moved block will go.
                            lFixedRet.Add(refIndices[i].Item1.IAnswer.DoNotRandom ? refIndices[i] : null);
                        }
                        break;
                }
            }
            switch (inOrder)
            {
                case OrderConstants.oRandomize:
                    ListRandomizer<Tuple20<DimCategory, List<int>>>.Randomize(
                        refIndices,
                                            inHolder.AfterInit && inHolder.LocalRandom != null ? inHolder.LocalRandom :
                                                inHolder.mRunner.SurveyRandom.InitialMetaDataRandom);
                    break;
                case OrderConstants.oRotate:
                    int lRotationIdx;
                    ListRandomizer<Tuple20<DimCategory, List<int>>>.CyclicRandomize(
                        refIndices, inHolder.AfterInit && inHolder.LocalRandom != null ? inHolder.LocalRandom :
                                        inHolder.mRunner.SurveyRandom.InitialMetaDataRandom, out lRotationIdx);
                    break;
                case OrderConstants.oReverse:
                    // Reverse applies only on even device indexes, so subjects alternate between
                    // original and reversed order.
                    if (inHolder.mRunner.Engine.CurrentSubject.SurveyDeviceIndex % 2 == 0)  // random reverse
                    {
                        refIndices.Reverse();
                    }
                    break;
                case OrderConstants.oAscending:
                    refIndices.Sort((a, b) =>
                    {
                        // Ascending and descending push DoNotRandom items to the end or to the
                        // front by the comparer rather than pinning them. Two fixed items compare
                        // equal, so their relative order is not guaranteed.
                        return a.Item1.IAnswer.DoNotRandom ? (b.Item1.IAnswer.DoNotRandom ? 0 : 1) : b.Item1.IAnswer.DoNotRandom ? -1 : string.Compare(a.Item1.TextForSort, b.Item1.TextForSort);
                    });
                    break;
                case OrderConstants.oDescending:
                    refIndices.Sort((a, b) =>
                        {
                            return a.Item1.IAnswer.DoNotRandom ? (b.Item1.IAnswer.DoNotRandom ? 0 : -1) : b.Item1.IAnswer.DoNotRandom ? 1 : string.Compare(b.Item1.TextForSort, a.Item1.TextForSort);
                        });
                    break;
                case OrderConstants.oCustom:
                    // Each custom index claims the first block whose indices contain it. Blocks
                    // matched by no index are dropped from the result, and an empty or null custom
                    // order leaves the list unchanged.
                    if (inHolder.mCustomOrder != null && inHolder.mCustomOrder.Length > 0)
                    {
                        List<Tuple20<DimCategory, List<int>>> lNewList = new List<Tuple20<DimCategory, List<int>>>(refIndices.Count);
                        // now iterate and find the index that is matched next in the list.
                        foreach (int index in inHolder.mCustomOrder)
                        {
                            for (int i = 0; i < refIndices.Count; i++)
                            {
                                // If the specified index is an element of this answers "order", then set up that answer.
                                if (refIndices[i].Item2.Contains(index))
                                {
                                    lNewList.Add(refIndices[i]);
                                    refIndices.RemoveAt(i);
                                    break; // as soon as one is found break.
                                }
                            }
                        }
                        refIndices = lNewList;
                    }
                    break;
            }
            if (lFixedRet != null)
            {
                int lMarker = -1;
                for (int j = 0; j < lFixedRet.Count; j++)
                {
                    if (lFixedRet[j] == null)
                    {
                        // Skips reordered entries that are fixed, because those are already placed
                        // by the template; the next free non-fixed block fills each gap.
                        do
                        {
                            lMarker++;
                        }
                        while (lMarker < refIndices.Count && refIndices[lMarker].Item1.IAnswer.DoNotRandom);
                        lFixedRet[j] = refIndices[lMarker];
                    }
                }
                refIndices = lFixedRet;
            }
        }

        /// <summary>
        /// Custom order is pushed down to subcategories, then filtered to indices present at this
        /// level, keeping the caller's sequence and any duplicates. For example, {5,2,9} with
        /// categories 2 and 5 gives {5,2}.
        /// </summary>
        public void SetCustomOrder(int[] inOrder)
        {
            // this is set to keep some level of correctedness to the behavior.
            if (inOrder != null)
            {
                List<int> list = new List<int>();
                HashSet20<int> indices = new HashSet20<int>();
                foreach (DimCategory cat in mCategories)
                {
                    if (cat.Categories != null && cat.Categories.Count > 0)
                    {
                        ((DimCategories)cat.Categories).SetCustomOrder(inOrder);
                    }
                    indices.Add(cat.Index);
                }

                foreach (int i in inOrder)
                {
                    if (indices.Contains(i))
                    {
                        list.Add(i);
                    }
                }
                mCustomOrder = list.ToArray();
            }
            else
            {
                mCustomOrder = inOrder;
            }
            mRandomOrder = null; // need to recalculate order if we do this!
        }

        public bool AfterInit { get; set; }

        public Random LocalRandom
        {
            get
            {
                // Without an assigned Random, each read builds a new generator from the seed, so
                // repeated reads restart the same sequence. A seed of -1 means none, and the
                // result is then null.
                if (mRandom == null && LocalRandomSeed != -1)
                {
                    return new Random(LocalRandomSeed);
                }
                return mRandom;
            }
            set { mRandom = value; }
        }

        /// <summary>
        /// Defaults to 0, not -1, so a seeded generator is created unless -1 is set explicitly.
        /// </summary>
        public int LocalRandomSeed { get; set; }
        #endregion
    }
}
