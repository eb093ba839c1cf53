/*
 * Holds one question's categories in two holders built from the same category objects. mAll
 * answers lookups by key, name or code and drives save and restore, while mFiltered gives count,
 * enumeration, positional indexing, display order and random order. The constructors fill both
 * holders, from the question's answers or topics, from a chapter's iteration scale or from a given
 * array, and then set the starting order without storing a seed. Setting the filter hides every
 * category, then shows the chosen ones, and may set a custom order from them. Order changes store
 * the seed, clear the random order of ancestor collections and pass to an order buddy if one is
 * set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SurveyToGo.UserLogic.Interfaces;
using DimRunner.Interfaces;
using SurveyToGo.Logic;
using static SurveyToGo.Logic.DimensionsLogic;

namespace SurveyToGo.Dimensions.Runner
{
    public class DimCategories : DimBasePropertiesObject, ICategories, IEnumerable<ICategory>, IEnumerable, IFindable
    {
        /// <summary>
        /// Created with true, unlike mFiltered. It receives every category the constructors add,
        /// visible or not, so keyed lookups, Save and Restore also reach hidden categories.
        /// </summary>
        DimCategoriesHolder mAll;
        /// <summary>
        /// Gets the same objects as mAll, in the same order. Count, the enumerators, numeric
        /// indexing, Order and the random or custom order all read this holder.
        /// </summary>
        DimCategoriesHolder mFiltered;
        /// <summary>
        /// The raw value last given to InnerFilter. The getter returns it and Save stores it, even
        /// when applying it threw.
        /// </summary>
        object mFilter = null;
        DimQuestion mQuestion;
        /// <summary>
        /// Set only by the sub-category constructor, before the holders are built, so those holders
        /// receive the parent. In the other constructors it is still null when the holders are
        /// created.
        /// </summary>
        DimCategory mParentCat = null;

        /// <summary>
        /// When set, every SetOrderInner call here is repeated on this collection with the same
        /// order and seed.
        /// </summary>
        DimCategories mOrderBuddy = null;
        /// <summary>
        /// Header categories that FillCategories gave sub-category arrays. OrderAll also checks
        /// these. It stays null when the source had no header.
        /// </summary>
        List<DimCategory> mSubCatOwners = null;

        /// <summary>
        /// Order chosen at construction, possibly replaced by a parsed custom order enum. Save and
        /// Restore use it as the default for the "Order" entry.
        /// </summary>
        DimEnums.OrderConstants mDefaultOrder;

        #region Constructors
        /// <summary>
        /// Builds the collection with no categories of its own and normal order.
        /// </summary>
        public DimCategories(DimQuestion inQuestion)
            : base(inQuestion)
        {
            this.mAll = new DimCategoriesHolder(this.Runner, inQuestion, mParentCat, true);
            this.mFiltered = new DimCategoriesHolder(this.Runner, inQuestion, mParentCat, false);

            this.mQuestion = inQuestion;

            this.InitOrder(DimEnums.OrderConstants.oNormal, null);
        }

        /// <summary>
        /// Fills from the logic question's topics or answers. When ExecuteQuestion is null, the
        /// collection stays empty and the order stays normal.
        /// </summary>
        public DimCategories(DimQuestion inQuestion, bool inOnlyOtherSpec, bool inForceUseAnswers, bool? inMatchCodes)
            : base(inQuestion)
        {
            this.mQuestion = inQuestion;

            DimEnums.OrderConstants order = DimEnums.OrderConstants.oNormal;
            object orderEnum = null;
            this.mAll = new DimCategoriesHolder(this.Runner, inQuestion, mParentCat, true);
            this.mFiltered = new DimCategoriesHolder(this.Runner, inQuestion, mParentCat, false);
            if (inQuestion.ExecuteQuestion != null)
            {
                // A topics question, not forced to answers and not itself a DimQuestionTopic,
                // lists its topics, and the other-specify and code filters are ignored. Every
                // other case lists answers and applies both filters.
                if (!inForceUseAnswers
                    && inQuestion.ExecuteQuestion.LogicQuestion.IsTopicsQuestion 
                    && !(inQuestion is DimQuestionTopic))
                {
                    this.FillCategories(inQuestion, false, false, null, out order, out orderEnum);
                }
                else
                {
                    this.FillCategories(inQuestion, true, inOnlyOtherSpec, inMatchCodes, out order, out orderEnum);
                }
            }
            this.InitOrder(order, orderEnum);
        }

        /// <summary>
        /// Walks the source answers in their original order and makes one DimCategory per kept
        /// answer. It adds every category, headers included, to both holders, so indices are flat.
        /// It also groups each header's following children into that header's sub-array, then reads
        /// the randomize flags and the custom order property.
        /// </summary>
        void FillCategories(DimQuestion inQuestion, bool inIsAnswers, bool inOnlyOtherSpec, bool? inMatchCodes, out DimEnums.OrderConstants order, out object orderEnum)
        {
            DimCategory lPrevHdr = null;
            List<DimCategory> currCol = null;

            order = DimEnums.OrderConstants.oNormal;

            // For a chapter question, the categories come from the chapter's iteration scale
            // instead of the question's answer or topic order.
            Chapter lLogicChapter = inQuestion is DimQuestionChapter ? ((DimQuestionChapter)inQuestion).LogicChapter : null;
            IAnswer[] lAnswerOrder = lLogicChapter == null ? (inIsAnswers ? inQuestion.ExecuteQuestion.GetOriginalAnswerOrder() : inQuestion.ExecuteQuestion.GetOriginalTopicOrder())
                : lLogicChapter.IterationScale.Answers.GetIAnswerArray();

            foreach (IAnswer logicAnswer in lAnswerOrder)
            {
                // With inOnlyOtherSpec, only other-specify answers become categories.
                if(inOnlyOtherSpec && !logicAnswer.IsOtherSpecify)
                {
                    continue;
                }

                // A null inMatchCodes keeps every answer; true keeps only code answers and false
                // keeps only non-code answers. The check casts each answer to the concrete Answer
                // type.
                if (inMatchCodes != null)
                {
                    if (inMatchCodes.Value != ((Answer)logicAnswer).IsCode)
                    {
                        continue;
                    }
                }

                // An answer whose ParentAnswerID is not the open header's ID closes that header.
                // Example: H1, then a and b with parent H1, then c with no parent. Here a and b
                // join H1's list, and c gets no parent and closes H1 with subs [a, b].
                bool lForceNoParent = lPrevHdr != null && lPrevHdr.IAnswer.ID != logicAnswer.ParentAnswerID;
                DimCategory lUseHdr = lForceNoParent ? null : lPrevHdr;
                DimCategory lCurrCat = new DimCategory(inQuestion, logicAnswer, lUseHdr, this);
                // Reached for a new header or for an answer outside the open header. Either way,
                // the open header is finalized first.
                if (logicAnswer.IsHeader || lForceNoParent)
                {
                    if (lPrevHdr != null)
                    {
                        // currCol is never null here, because lPrevHdr is only non-null after a
                        // header started a new list.
                        lPrevHdr.SetSubs(currCol.ToArray());

                        if (mSubCatOwners == null)
                        {
                            mSubCatOwners = new List<DimCategory>();
                        }
                        mSubCatOwners.Add(lPrevHdr);
                    }

                    if (logicAnswer.IsHeader)
                    {
                        // "header" columns:
                        // start a new column
                        currCol = new List<DimCategory>();

                        // remember the current category
                        lPrevHdr = lCurrCat;
                    }
                    else
                    {
                        // This branch runs only when lForceNoParent is true, so lUseHdr is null.
                        // No header is open after this, and later plain answers get no parent
                        // until the next header.
                        currCol = null;

                        lPrevHdr = lUseHdr;
                    }
                }
                else if (currCol != null)
                {
                    // if we are in a header, add the current category to the headers subanswers
                    currCol.Add(lCurrCat);
                }

                // Headers and their children are added in source order too, so a header sits at
                // its own index before its sub-categories.
                mAll.Add(lCurrCat);
                mFiltered.Add(lCurrCat);
            }

            // Closes the header still open at the end of the list, which the loop never closes.
            if (lPrevHdr != null)
            {
                lPrevHdr.SetSubs(currCol.ToArray());

                if (mSubCatOwners == null)
                {
                    mSubCatOwners = new List<DimCategory>();
                }
                mSubCatOwners.Add(lPrevHdr);
            }

            // Get Display Ordering properties
            if (lLogicChapter != null)
            {
                // Randomize iterations
                if (lLogicChapter.RandomizeIterations)
                {
                    // Chapters take randomization only from RandomizeIterations. Their custom
                    // order comes from the chapter's own properties.
                    order = DimEnums.OrderConstants.oRandomize;
                }

                // Custom Display Order property
                orderEnum = lLogicChapter.Properties[eDimProps_QuestionInternal.ICProp_OrderEnum.ToString()];
            }
            else
            {
                // Randomize answers
                // Randomize topics on topics questions are handled elsewhere:

                // RandomitemsID for topics IS stored with the question ID, but randomization of chapters comes from iterations propeties
                // on the Chapter object. RandomAnswers on the question object is simply true when RandomitemsID is not empty.
                if (!inIsAnswers
                    || !inQuestion.ExecuteQuestion.LogicQuestion.IsTopicsQuestion)
                {
                    // Reached for topics, or for answers of a question that is not a topics
                    // question. Answers of a topics question keep normal order here.
                    if (inQuestion.ExecuteQuestion.LogicQuestion.RandomAnswers)
                    {
                        order = DimEnums.OrderConstants.oRandomize;
                    }
                    if (inQuestion.ExecuteQuestion.LogicQuestion.RandomAnswersAsCyclic)
                    {
                        // Checked after RandomAnswers, so a cyclic flag gives oRotate even when
                        // random answers is also set.
                        order = DimEnums.OrderConstants.oRotate;
                    }
                }

                // Custom Display Order property - normal with sort by attached, both at "innerquestion" level
                orderEnum = inQuestion.ExecuteQuestion.LogicQuestion.Properties[inIsAnswers ? eDimProps_QuestionInternal.ICProp_AnsOrderEnum.ToString()
                    : eDimProps_QuestionInternal.ICProp_TopicOrderEnum.ToString()];
            }
        }

        /// <summary>
        /// Builds categories only when the chapter iterates over a scale, using the answer path.
        /// Otherwise the collection is empty with normal order.
        /// </summary>
        public DimCategories(DimQuestion inQuestion, Chapter inChapter) : base(inQuestion)
        {
            mQuestion = inQuestion;

            // create categories from chapter iteration:
            DimEnums.OrderConstants order = DimEnums.OrderConstants.oNormal;
            this.mAll = new DimCategoriesHolder(this.Runner, inQuestion, mParentCat, true);
            this.mFiltered = new DimCategoriesHolder(this.Runner, inQuestion, mParentCat, false);
            object orderEnum = null;
            if (inChapter.HasIteration 
                && inChapter.IterationSourceIsScale)
            {
                this.FillCategories(inQuestion, true, false, null, out order, out orderEnum);
            }
            this.InitOrder(order, orderEnum);
        }

        /// <summary>
        /// The buddy gets each later order change made through SetOrderInner, with the same seed.
        /// </summary>
        public void SetOrderBuddy(DimCategories inCats)
        {
            mOrderBuddy = inCats;
        }

        /// <summary>
        /// Clears the filter so all categories show, then parses orderEnum by enum name, for
        /// example "oRotate" becomes oRotate. An empty string or a failed parse keeps the passed
        /// order.
        /// </summary>
        void InitOrder(DimEnums.OrderConstants order, object orderEnum)
        {
            InnerFilter = null;
            mDefaultOrder = order;
            if (orderEnum != null)
            {
                try
                {
                    string lEnumString = orderEnum.ToString();
                    if (!string.IsNullOrEmpty(lEnumString))
                    {
                        mDefaultOrder = (DimEnums.OrderConstants)Enum.Parse(typeof(DimEnums.OrderConstants), lEnumString);
                    }   
                }
                catch
                {
                    // ignore parsing enum problems
                }
            }

            // Seed -1 together with initializing true leaves the holder's AfterInit and
            // LocalRandomSeed untouched and does not clear ancestor random orders.
            this.SetOrderInner(mDefaultOrder, -1, true);
        }

        /// <summary>
        /// Wraps a header's sub-categories, adding them in the given order to both holders, with
        /// normal order.
        /// </summary>
        public DimCategories(DimQuestion inQuestion, DimCategory[] inCats, DimCategory inParentCat) : base(inQuestion)
        {
            this.mQuestion = inQuestion;
            this.mParentCat = inParentCat;

            this.mAll = new DimCategoriesHolder(this.Runner, inQuestion, mParentCat, true);
            this.mFiltered = new DimCategoriesHolder(this.Runner, inQuestion, mParentCat, false);

            foreach (DimCategory n in inCats)
            {
                this.mAll.Add(n);
                this.mFiltered.Add(n);
            }

            this.InnerFilter = null;
            // For oNormal this overload passes the current Seed, but since it is initializing, the
            // seed is not stored.
            this.SetOrderInner(DimEnums.OrderConstants.oNormal, true);
        }
        #endregion Constructors

        #region ICategories Implementation

        public int Count
        {
            get { return mFiltered.Count; }
        }

        /// <summary>
        /// Exposes the holder's random order; InnerFilter and ancestor order changes reset it to
        /// null.
        /// </summary>
        public int[] RandomOrder
        {
            get { return this.mFiltered.RandomOrderFullIndices; }
        }

        internal void SetRandomOrder(int[] inRandomOrder)
        {
            this.mFiltered.RandomOrderFullIndices = inRandomOrder;
        }

        /// <summary>
        /// Passes positions straight to mFiltered; null clears a custom order, as InnerFilter does.
        /// </summary>
        internal void SetCustomOrder(int[] inCustomOrder)
        {
            this.mFiltered.SetCustomOrder(inCustomOrder);
        }

        /// <summary>
        /// Counts visible categories that are not KeepVisible. Example: five visible, one of them
        /// KeepVisible, gives 4.
        /// </summary>
        internal int EffectiveVisibleCount
        {
            get 
            {
                int lCount = 0;
                foreach(DimCategory lCat in this.mFiltered.GetFilteredCategories(false))
                {
                    if (!lCat.IAnswer.KeepVisible)
                    {
                        lCount++;
                    }
                }

                return lCount;
            }
        }

        #region Filter
        /// <summary>
        /// The getter wraps mFiltered in a new ScriptableCategories on each call, rather than
        /// returning the stored filter. The setter goes through InnerFilter.
        /// </summary>
        public object Filter
        {
            get
            {
                return new ScriptableCategories(this.Runner, this.mFiltered);
            }
            set
            {
                this.InnerFilter = value;
            }
        }

        /// <summary>
        /// Applies a filter. Null or an empty dvar shows everything. Otherwise all categories are
        /// hidden first and only the selected ones are shown. Any previous random order is dropped,
        /// and a custom order is set only when a scriptable filter resolved to categories.
        /// </summary>
        public object InnerFilter
        {
            get
            {
                return mFilter;
            }
            set
            {
                // set custom ordering based on filter?
                bool lSetCustomOrder = false;
                List<ICategory> lAllowed = null;

                IDimScriptable lScriptOper = null;
                // Unwraps a scriptable to its BaseScriptable. If that throws, lScriptOper keeps
                // the value as cast.
                try
                {
                    lScriptOper = value as IDimScriptable;
                    if (lScriptOper != null)
                    {
                        lScriptOper = lScriptOper.BaseScriptable;
                    }
                }
                catch
                {
                    // ignore
                }

                // Stored before the filter is applied, so an unsupported filter that throws below
                // remains stored.
                mFilter = value;
                // show all
                if (mFilter == null 
                    || (mFilter is ScriptableDvar
                        && ((ScriptableDvar)mFilter).DVar == null)) // empty
                {
                    MakeVisible(mAll.GetAllCategories(), true);
                }
                else
                {
                    // A single operand or an operand array goes straight to SetVisible on the mAll
                    // lookup. It does not use MakeVisible's recursion over sub-categories and
                    // parents.
                    MakeVisible(mAll.GetAllCategories(), false);
                    // Scripted filtering = strings, dvars or dvar arrays
                    // show only specified showable items
                    if(mFilter is RunnerOperand)
                    {
                        ((DimCategory)mAll[mFilter]).SetVisible(true, true);
                       
                    }
                    else if (mFilter is RunnerOperand[])
                    {
                        foreach (RunnerOperand op in ((RunnerOperand[])mFilter))
                        {
                            ((DimCategory)mAll[op]).SetVisible(true, true);
                        }

                    }
                    else if (mFilter is IDimScriptable)
                    {
                        // Only these branches fill lAllowed. The order in which categories are
                        // added becomes the custom display order.
                        lAllowed = new List<ICategory>();
                        lSetCustomOrder = true;
                        if (lScriptOper is ScriptableDvar)
                        {
                            // Show is applied to all matching answers,
                            lAllowed = this.mAll.CategoryResolve(lScriptOper.ToString());
                            MakeVisible(lAllowed, true);
                        }
                        else if (lScriptOper is ScriptableCategories)
                        {
                            // Each dvar in the collection adds its categories in collection order,
                            // so the filter's order decides the display order.
                            foreach (ScriptableDvar n in (ScriptableCategories)lScriptOper)
                            {
                                List<ICategory> lCats = this.mAll.GetCategorical(n);
                                lAllowed.AddRange(lCats);
                                MakeVisible(lCats, true);
                            }
                        }
                        else if (lScriptOper is DimCategory)
                        {
                            ((DimCategory)lScriptOper).SetVisible(true, true);
                        }
                        else
                        {
                            // Reached only after all categories were hidden, so a failed filter
                            // leaves every category hidden.
                            throw new NotSupportedException("Unknown Filter type - " + lScriptOper.ToString());
                        }
                    }
                    else
                    {
                        throw new NotSupportedException("Unknown Filter type - " + mFilter.ToString());
                    }
                }
                // Dropped so that a randomized order is worked out again over the new visible set.
                this.mFiltered.RandomOrderFullIndices = null;

                // Example: a filter resolving to categories with Index 4 and 1 gives custom order
                // [4, 1]. A DimCategory filter adds nothing, so it falls to the else branch and
                // clears the custom order.
                if (lSetCustomOrder && lAllowed != null && lAllowed.Count > 0)
                {
                    // use filtered to order the shown items
                    int[] lIndeces = new int[lAllowed.Count];
                    for (int i = 0; i < lAllowed.Count; i++)
                    {
                        lIndeces[i] = lAllowed[i].Index;
                    }
                    this.mFiltered.SetCustomOrder(lIndeces);
                }
                else
                {
                    this.mFiltered.SetCustomOrder(null);
                }
            }
        }
        #endregion

        #region Order
        /// <summary>
        /// Returns the largest order by enum value among this collection and the headers that own
        /// sub-categories. One randomized header therefore raises the reported order of the whole
        /// collection.
        /// </summary>
        public DimEnums.OrderConstants OrderAll
        {
            get 
            {
                DimEnums.OrderConstants lOrder = mFiltered.Order;
                if (mSubCatOwners != null)
                {
                    foreach (DimCategory n in mSubCatOwners)
                    {
                        DimEnums.OrderConstants lOwnerCatsOrder = n.OrderAll;
                        if (lOwnerCatsOrder > lOrder)
                        {
                            lOrder = lOwnerCatsOrder;
                        }
                    }
                }
                return lOrder;
            }
        }

        public DimEnums.OrderConstants Order
        {
            get
            {
                return this.mFiltered.Order;
            }
            set
            {
                // Not an initializing call, so the seed is stored and ancestor random orders are
                // reset.
                this.SetOrderInner(value, false);
            }
        }



        internal void SetOrderInner(DimEnums.OrderConstants inOrder, bool inInitializing)
        {
            // Randomizing takes a fresh seed from the survey random; any other order reuses the
            // current Seed.
            this.SetOrderInner(inOrder, inOrder == DimEnums.OrderConstants.oRandomize ? this.Runner.SurveyRandom.NextSeed : this.Runner.SurveyRandom.Seed, inInitializing);
        }

        /// <summary>
        /// For a non-initializing call, marks the holder as past initialization and stores the
        /// seed. It then walks up through the parent categories, clearing each parent collection's
        /// random order so those collections reorder too. The walk stops at the first category
        /// without ParentCategories.
        /// </summary>
        internal void SetOrderInner(DimEnums.OrderConstants inOrder, int inRandomSeed, bool inInitializing)
        {
            if (!inInitializing)
            {
                this.mFiltered.AfterInit = true;
                this.mFiltered.LocalRandomSeed = inRandomSeed;
                for (DimCategory lCat = this.mParentCat; lCat != null && lCat.ParentCategories != null; lCat = lCat.Parent as DimCategory)
                {
                    lCat.ParentCategories.SetRandomOrder(null);
                }
            }

            this.mFiltered.Order = inOrder;

            if (this.mOrderBuddy != null)
            {
                // The buddy is always called as non-initializing, even from InitOrder, so it
                // stores the seed, here -1 in that case.
                this.mOrderBuddy.SetOrderInner(inOrder, inRandomSeed, false);
            }
        }
        #endregion Order

        /// <summary>
        /// Recurses into each category's sub-categories with the same visibility. When showing, it
        /// sets every ancestor visible, passing false instead of true as the second SetVisible
        /// argument.
        /// </summary>
        void MakeVisible(IEnumerable<ICategory> inCategories, bool inVisible)
        {
            foreach (ICategory n in inCategories)
            {
                ((DimCategory)n).SetVisible(inVisible, true);
                // make sub-categorical cats visible as well
                DimCategories lCats = n.Categories as DimCategories;
                if (lCats != null)
                {
                    MakeVisible(lCats.mAll.GetAllCategories(), inVisible);
                }

                // make the parents visible as well
                if (inVisible)
                {
                    for (ICategory lCat = n.Parent; lCat != null; lCat = lCat.Parent)
                    {
                        // but don't apply parent filters - just set to visible!
                        ((DimCategory)lCat).SetVisible(true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Reads from mAll, so hidden categories are found too. Assigning only reports that this
        /// member is not implemented.
        /// </summary>
        public object this[object Index]
        {
            get
            {
                return this.mAll[Index];
            }
            set
            {
                this.Runner.DoEmulatorNotImplemented("DimCategories", "Item");
            }
        }

        /// <summary>
        /// Lets script code name a category as a member. A name found in mAll returns that category
        /// wrapped in an operand, and anything else goes to the base lookup.
        /// </summary>
        public override RunnerOperand CallGetMember(string inMember, RunnerOperand[] inArgs)
        {
            // resolve the element to a category:
            if (!string.IsNullOrEmpty(inMember) && mAll.Contains(inMember))
            {
                ICategory lCat = mAll[new ScriptableDvar(this.Runner, DVar.Create(inMember))];
                return new RunnerOperand(this.Runner, lCat);
            }
            return base.CallGetMember(inMember, inArgs);
        }
        
        /// <summary>
        /// A category counts as visible when the filtered holder contains it.
        /// </summary>
        public bool IsVisible(DimCategory inCategory)
        {
            return this.mFiltered.Contains(inCategory);
        }

        public void RefreshText(bool inWithCreate)
        {
            foreach (ICategory n in this.mFiltered.GetAllCategories())
            {
                ((DimCategory)n).RefreshText(inWithCreate);
            }
        }

        #region Save / Restore
        /// <summary>
        /// Stores nothing beyond the base data when the collection is empty. Otherwise it keys each
        /// category's saved state by its Name and stores the raw filter. Order and seed are passed
        /// with mDefaultOrder and -1 as their defaults.
        /// </summary>
        public override DimSaveableData Save()
        {
            DimSaveableData lResult = base.Save();

            // only store as needed - only store categories if there's something to store
            if (mAll.Count > 0)
            {
                foreach (DimCategory n in mAll.GetAllCategories())
                {
                    lResult[n.Name] = n.Save();
                }
                lResult.Object = this.InnerFilter;

                lResult.SaveWithDefault("Order", Order, mDefaultOrder);
                lResult.SaveWithDefault("OrderRandomSeed", mFiltered.LocalRandomSeed, -1);
            }
            return lResult;
        }

        /// <summary>
        /// Restores only the categories that have an entry. Reapplying the filter resets random and
        /// custom order, so the order is restored after it.
        /// </summary>
        public override void Restore(DimSaveableData inRestoreInformation)
        {
            base.Restore(inRestoreInformation);

            if (inRestoreInformation != null)
            {
                foreach (DimCategory n in mAll.GetAllCategories())
                {
                    // if the restore results don't have a certain category - don't handle
                    if (inRestoreInformation.ContainsKey(n.Name))
                    {
                        n.Restore((DimSaveableData)inRestoreInformation[n.Name]);
                    }
                }

                this.InnerFilter = inRestoreInformation.Object;

                // restore the old order as well as the random order (backwards compatible)
                if (inRestoreInformation.ContainsKey("OrderRandom"))
                {
                    // Older data holds a Random object under "OrderRandom". That object is put on
                    // the holder and the seed is passed as -1.
                    this.mFiltered.LocalRandom = inRestoreInformation["OrderRandom"] as System.Random;

                    this.SetOrderInner(inRestoreInformation.LoadWithDefault("Order", this.mDefaultOrder), -1, false);
                }
                else
                {
                    this.SetOrderInner(inRestoreInformation.LoadWithDefault("Order", this.mDefaultOrder), inRestoreInformation.LoadWithDefault("OrderRandomSeed", -1), false);
                }
            }
            else
            {
                // With no restore data, only the filter is cleared, which shows every category
                // again.
                InnerFilter = null;
            }
        }
        #endregion Save / Restore

        #endregion ICategories Implementation

        #region IOperandScriptable Implementation
        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            // A bare reference with no arguments resolves to Value, that is, the visible set. Any
            // argument resolves to Item.
            return inArgs == null || inArgs.Length == 0 ? "Value" : "Item";
        }

        public override bool SupportsIndexer
        {
            get { return true; }
        }

        /// <summary>
        /// Unwraps an operand, then any scriptable other than DimCategory, to its base value. A
        /// numeric dvar is a position among the filtered categories, and anything else is a key
        /// looked up in all categories. Example: cats[2] uses mFiltered.ByIndex(2), while a
        /// category name uses mAll.
        /// </summary>
        protected override object CallGetIndexer(RunnerOperand[] args)
        {
            object lArg = args[0];
            if (lArg is RunnerOperand)
            {
                lArg = ((RunnerOperand)lArg).Value;
            }

            // we need to resolve the actual value here!
            if (!(lArg is DimCategory) && lArg is IDimScriptable)
            {
                lArg = ((IDimScriptable)lArg).BaseScriptable;
            }

            if (lArg is ScriptableDvar && ((ScriptableDvar)lArg).DVar.IsNumericType)
            {
                return this.mFiltered.ByIndex(((ScriptableDvar)lArg).DVar.ToInt());
            }
            else
            {
                // indexer is plain categories:
                return mAll[lArg];
            }
        }

        /// <summary>
        /// Mirrors Filter: reading gives the visible set, and writing applies a filter.
        /// </summary>
        public override object Value
        {
            get
            {
                return new ScriptableCategories(this.Runner, this.mFiltered);
            }
            set
            {
                InnerFilter = value;
            }
        }
        #endregion

        #region IEnumerable<ICategory> Members

        /// <summary>
        /// Both enumerators yield only the filtered categories, in the holder's current order.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.mFiltered.GetFilteredCategories(false).GetEnumerator();
        }

        IEnumerator<ICategory> IEnumerable<ICategory>.GetEnumerator()
        {
            return this.mFiltered.GetFilteredCategories(false).GetEnumerator();
        }

        public IEnumerable<ICategory> GetAllCategories()
        {
            return this.mAll.GetAllCategories();
        }

        /// <summary>
        /// Will create a temporary ScriptableCategories object containing ScriptableDvars of each individualy delimited category indicated by inCategories - 
        /// with delimiters being ';' and '-'.
        /// </summary>
        /// <param name="inCategories"></param>
        /// <returns></returns>
        public ScriptableCategories GetFromString(string inCategories)
        {
            // Each resolved category's KeyCode is cast to a DVar and wrapped. The result can be
            // passed back as a filter.
            List<ICategory> lCats = this.mAll.CategoryResolve(inCategories);
            List<ScriptableDvar> lOpers = new List<ScriptableDvar>();
            foreach (ICategory c in lCats)
            {
                lOpers.Add(new ScriptableDvar(this.Runner, (DVar)c.KeyCode));
            }

            return new ScriptableCategories(this.Runner, lOpers.ToArray());
        }
        #endregion IEnumerable<ICategory> Members


        #region IFindable Members

        public bool SupportsKey
        {
            get { return true; }
        }

        public bool SupportsIndex
        {
            get { return true; }
        }

        /// <summary>
        /// Both IFindable lookups use mAll, unlike the numeric indexer, which uses mFiltered.
        /// </summary>
        public object FindItemByKey(ScriptableDvar inKey)
        {
            return this.mAll[inKey];
        }

        public object FindItemByIndex(long inKey)
        {
            return this.mAll.ByIndex((int)inKey);
        }

        #endregion

        /// <summary>
        /// Uses the filtered holder, unlike FindItemByIndex.
        /// </summary>
        public DimCategory FindFilteredItemByIndex(long inKey)
        {
            // Find index in filtered categories
            return this.mFiltered.ByIndex((int)inKey);
        }

        /// <summary>
        /// Internal method to directly find DimCategory by Name
        /// </summary>
        internal DimCategory FindByName(string inName)
        {
            // Searches mAll, so hidden categories are returned too.
            return this.mAll.FindByName(inName);
        }

        /// <summary>
        /// Internal method to directly find DimCategory by KeyCode
        /// </summary>
        internal DimCategory FindByCode(string inCode)
        {
            // Searches mAll, like FindByName.
            return this.mAll.FindByCode(inCode);
        }
    }
}
