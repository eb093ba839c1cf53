using System;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.ExecuteEngines
{
	/// <summary>
	/// One entry of a list source: the text shown and the value stored as the answer.
	/// </summary>
	public class SimpleDataListItem
	{
		public string Display;
		public string Value;

		/// <summary>
		/// Lists and combo boxes show the item by its text.
		/// </summary>
		public override string ToString()
		{
			return Display;
		}
	}

	/// <summary>
	/// The entries a list-source question offers (see ExecuteEngine.GetDataList).
	/// </summary>
	public class SimpleDataList
	{
		public SimpleDataListItem[] Items;

		public SimpleDataList()
		{
			Items = new SimpleDataListItem[0];
		}

		/// <summary>
		/// Takes the entries of a user-logic list in their order.
		/// </summary>
		public SimpleDataList(STGListItem[] inList)
		{
			Items = new SimpleDataListItem[inList.Length];
			for (int i = 0; i < inList.Length; i++)
			{
				Items[i] = new SimpleDataListItem();
				Items[i].Display = inList[i].Text;
				Items[i].Value = inList[i].Value;
			}
		}
	}
}
