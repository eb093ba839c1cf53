/*
 * Declares metadata contracts: a document that offers a category map and properties, a category
 * map of name/value pairs with lookups in both directions, and a language. Indexed reads use
 * get_-prefixed methods instead of indexers.
 */
using DimRunner.BaseObjects.MDM;

namespace DimRunner.Interfaces.MDM
{
	public interface ICategoryMap
	{
		void Add(string Name, int Value);
		void AutoAssignValues();
		string get_ItemName(int Index);
		int get_ItemValue(int Index);
		int get_NameToValue(string Name);
		string get_ValueToName(int Value);
		int Count { get; }
	}

	public interface IDocument
	{
		ICategoryMap CategoryMap { get; }
		IProperties Properties { get; }
	}

	public interface ILanguage
	{
		string get_ItemData(LanguageConstants Type);
		ILanguageAlternatives Alternatives { get; }
		string Country { get; }
		bool IsInstalled { get; }
		string LongName { get; }
		string Name { get; }
		IProperties Properties { get; }
		string XMLName { get; }
	}

}
