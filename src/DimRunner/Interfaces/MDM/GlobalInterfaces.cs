/*
 * Declares two language metadata contracts: ILanguageAlternatives, an enumerable string list with
 * Add, a positional Add overload, Remove and an object-keyed indexer, and ILanguageDefinitions, a
 * getter-only string table indexed by an object and an optional LanguageConstants type that
 * defaults to 0.
 */
using System.Collections.Generic;
using System;
using SurveyToGo.Dimensions.Runner;
using SurveyToGo.Dimensions.Runner.DimEnums;

namespace DimRunner.Interfaces.MDM
{
	public interface ILanguageAlternatives :IEnumerable<string>
	{
		void Add ( string Name );
		void Add ( string Name , int Index );
		void Remove ( object Index );
		int Count { get; }
		string this[object Index]
		{
			get;
		}
	}
}

namespace DimRunner.Interfaces.MDM
{
	public interface ILanguageDefinitions
	{

		int Count { get; }
		string this[object Index, DimRunner.BaseObjects.MDM.LanguageConstants Type = 0]
		{
			get;
		}

		string get__XMLString ( int Index );

		bool get_IsInstalled(object Index);
		int get_IsValid ( string ShortName );
		string get_XMLString(int Index);
	}
}
