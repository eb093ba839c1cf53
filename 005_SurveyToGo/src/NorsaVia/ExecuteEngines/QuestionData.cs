namespace NorsaVia.ExecuteEngines
{
	/// <summary>
	/// Holds no data.
	/// </summary>
	public class QuestionData
	{
	}
}
