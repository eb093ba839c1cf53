/*
 * Plain holder of an LCID, a name and a DataTable, with no behavior.
 */
using System.Data;

namespace SurveyToGo.Logic
{
	public class BasicLanguage
	{
		public int LCID;
		public string Name;
		public DataTable Data;
	}
}
