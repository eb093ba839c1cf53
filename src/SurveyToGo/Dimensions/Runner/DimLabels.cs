/*
 * Keeps a case-insensitive collection of labels keyed by name, whose dictionary is created on
 * first add, so each reader treats a null dictionary as empty. When built with a non-empty parent
 * name, adds store nothing and are reported to the runner as not implemented. Looking up an
 * unknown name returns a new blank label and emits a runner message instead of failing.
 */
using DimRunner.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Net20;

namespace SurveyToGo.Dimensions.Runner
{
   public class DimLabels : DimBaseObject, ILabels, IEnumerable<ILabel>
   {
	  private Dictionary<string, ILabel> mLabels;
	  private DimQuestion mQuestion;
	  private string mNoImplementationParent;

	  public DimLabels(DimBaseObject inBase)
		 : this(inBase, string.Empty)
	  {
	  }


	  public DimLabels(DimBaseObject inBase, string inNoImplementationParent)
		 : base(inBase)
	  {
		 // Null when the base is not a DimQuestion; AddNew then builds labels from the runner
		 // alone.
		 this.mQuestion = inBase as DimQuestion;
		 this.mNoImplementationParent = inNoImplementationParent;
	  }


	  public void Add(string inName, ILabel inLabel)
	  {
		 if (string.IsNullOrEmpty(this.mNoImplementationParent))
		 {
			if (this.mLabels == null)
			   this.mLabels = new Dictionary<string, ILabel>(StringComparer.InvariantCultureIgnoreCase);
			// Assigning by key replaces an existing label whose name differs only in case, e.g.
			// "Alt" overwrites "ALT".
			this.mLabels[inName] = inLabel;
		 }
		 else
		 {
			this.Runner.DoEmulatorNotImplemented(this.mNoImplementationParent, "Add");
		 }
	  }

	  public ILabel AddNew(string inName, string inText)
	  {
		 ILabel label = null;

		 if (string.IsNullOrEmpty(this.mNoImplementationParent))
		 {
			if (this.mQuestion != null)
			{
			   label = new DimLabel(inText, mQuestion);
			}
			else
			{
			   label = new DimLabel(Runner);
			   label.Text = inText;
			}

			if (this.mLabels == null)
			   this.mLabels = new Dictionary<string, ILabel>(StringComparer.InvariantCultureIgnoreCase);
			this.mLabels[inName] = label;
		 }
		 else
		 {
			this.Runner.DoEmulatorNotImplemented(this.mNoImplementationParent, "AddNew");
		 }

		 // Null when adds are disabled by a parent name.
		 return label;
	  }

	  #region IEnumerable<ILabel> Members

	  public IEnumerator<ILabel> GetEnumerator()
	  {
		 if (this.mLabels == null)
			return Enumerable.Empty<ILabel>();

		 return this.mLabels.Values.GetEnumerator();
	  }

	  #endregion

	  #region IEnumerable Members

	  IEnumerator IEnumerable.GetEnumerator()
	  {
		 return this.GetEnumerator();
	  }

	  #endregion

	  protected override string GetDefaultMember(RunnerOperand[] inArgs)
	  {
		 return "Item";
	  }

	  public void Clear()
	  {
		 if (this.mLabels != null)
		 {
			this.mLabels.Clear();
		 }
	  }

	  public void Remove(object Index)
	  {
		 if (this.mLabels == null)
			return;
		 // Keys are matched through ToString, so an index of 1 removes the label named "1", not
		 // the first entry.
		 this.mLabels.Remove(Index.ToString());
	  }

	  public int Count
	  {
		 get
		 {
			if (this.mLabels == null)
			   return 0;
			return this.mLabels.Count;
		 }
	  }

	  public ILabel this[object Index]
	  {
		 get
		 {
			ILabel label = null;
			if (this.mLabels != null)
			   this.mLabels.TryGetValue(Index.ToString(), out label);
			if (label == null)
			{
			   // This fallback label is not stored, so changes to it are not kept in the
			   // collection.
			   label = new DimLabel(this.Runner);
			   this.Runner.DoEmulatorMessage("No label: " + Index.ToString());
			}
			return label;
		 }
	  }
   }
}
