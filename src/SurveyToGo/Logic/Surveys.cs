/*
 * Holds Survey objects in a list-backed collection that its base class ties to the "Surveys"
 * table, offering adding, checked removal by index, typed indexing and a structural comparison
 * with another collection.
 */
namespace SurveyToGo.Logic
{
	public class Surveys : SurveyObjectCollection, ISurveysRO
	{
		protected override string GetTableName()
		{
			return sTableName;
		}

		protected override SurveyObject CreateNewObject()
		{
			return new Survey();
		}

		public void Add(Survey inSurv)
		{
			this.List.Add(inSurv);
		}

		public Survey AddNew()
		{
			Survey newSurvey = new Survey();
			this.Add(newSurvey);
			return newSurvey;
		}

		public void Remove(int inIndex)
		{
			// An index outside 0..Count-1 throws IndexOutOfRangeException before the list is
			// touched.
			if (inIndex > this.Count - 1 || inIndex < 0)
			{
				throw new System.IndexOutOfRangeException("Survey does not exist");
			}
			else
			{
				this.List.RemoveAt(inIndex);
			}
		}

		public Survey this[int index]
		{
			get { return (Survey)this.List[index]; }
		}

		#region ISurveysRO Members
		public ISurveyRO GetSurvey(int index)
		{
			return this[index];
		}
		#endregion

		/// <summary>
		/// True only when the counts match and each survey here finds one with the same ID in
		/// inSurveys whose IsSameStructure also holds. Order is ignored, and the first failure
		/// stops the scan.
		/// </summary>
		public bool IsSameStructure(Surveys inSurveys)
		{
			bool retVal = true;
			bool foundSurvey = false;

			if (this.List.Count == inSurveys.List.Count)
			{
				foreach (Survey thisSurv in this.List)
				{
					foundSurvey = false;
					foreach(Survey otherSurv in inSurveys.List)
					{
						if (thisSurv.ID == otherSurv.ID)
						{
							foundSurvey = true;
							retVal = thisSurv.IsSameStructure(otherSurv);
							break;
						}
					}
					if (foundSurvey == false || retVal == false)
					{
						retVal = false;
						break;
					}
				}
			}
			else
			{
				retVal = false;
			}
			return retVal;
		}

		private static string sTableName = "Surveys";
	}
}
