/*
 * Declares the contracts for a metadata document's property bag and language list, and for a quota
 * subsystem built in layers. IQuotaFactory creates an engine from a session id and an IDocument.
 * The engine exposes IQuotaGroups, each group holds an IQuotas collection of IQuota items, and
 * IQuotaList is a separate flat lookup of IQuota items. Pend, Complete, Rollback and Update appear
 * on IQuota, IQuotas, IQuotaGroup and IQuotaEngine alike. Several members are typed object,
 * leaving the concrete type to the implementation.
 */
using System.Collections.Generic;
using System;
using SurveyToGo.Dimensions.Runner;
using SurveyToGo.Dimensions.Runner.DimEnums;
using DimRunner.Interfaces.MDM;

namespace DimRunner.Interfaces.MDM
{
    public interface IProperties
    {
        IDocument Document { get; set; }
        object this[object Name] { get; set; }
        /// <summary>
        /// Context-qualified form; get_Count, get_NameByContext and Remove each have a matching
        /// overload that takes the same Context.
        /// </summary>
        object this[object Name, object Context] { get; set; }
		int get_Count();
		int get_Count(object Context);
        /// <summary>
        /// With get_Count, this lets callers walk property names by position rather than by key.
        /// </summary>
        string get_Name(int Index);
        string get_NameByContext(int Index, object Context);
        void Remove(object Name);
        void Remove(object Name, object Context);
		bool TryGetValue(object inIndex, out object outValue);
    }
}

namespace DimRunner.Interfaces.MDM
{
	/// <summary>
	/// Enumerates ILanguage objects, yet Add, get_Exist and Remove work on language names as
	/// strings, as do Base and Current.
	/// </summary>
	public interface ILanguages : IEnumerable<ILanguage>
	{
		string Base { get; set; }
		short Count { get; }
		string Current { get; set; }
		/// <summary> Frequently used to determine the Object Type </summary>
		DimRunner.BaseObjects.MDM.ObjectTypesConstants ObjectTypeValue { get; }
		IProperties Properties { get; }
		ILanguage this[object Index] { get; }

		void Add(string newVal);
		bool get_Exist(string Name);
		void Remove(string Name);
	}
}

namespace DimRunner.Interfaces.Quota
{
	/// <summary>
	/// ExpressionItem, AttachExpression and Execute are all keyed by the expression text, while
	/// Evaluate and MDMDocument are untyped object properties.
	/// </summary>
	public interface IExpressionPool
	{
		object Evaluate { get; set; }
		
		object ExpressionItem ( string Expression );
		object MDMDocument { get; set; }

		void AttachExpression ( string Expression , object pVal );
		void ClearExpressions ();
		object Execute ( string Expression , object Identifiers );
	}
}

namespace DimRunner.Interfaces.Quota
{
	public interface IQuota
	{
		int Completed { get; set; }
		int Count { get; }
		/// <summary>
		/// The double counterpart of the int Percent and PendingPercent properties.
		/// </summary>
		double ExactPercent { get; }
		string Expression { get; set; }
		SurveyToGo.Dimensions.Runner.DimEnums.QuotaFlags Flag { get; set; }
		string FullName { get; }
		int Id { get; }
		bool IsBelowQuota { get; }
		bool IsOverQuota { get; }
		string MetaData { get; set; }
		string Name { get; set; }
		int OverTargetCount { get; }
		int Pending { get; set; }
		int PendingPercent { get; }
		int Percent { get; }
		IQuotaGroup QuotaGroup { get; }
		int Target { get; set; }
		SurveyToGo.Dimensions.Runner.DimEnums.QuotaType Type { get; }
		bool WasPended { get; }
		

		SurveyToGo.Dimensions.Runner.DimEnums.QuotaResultConstants Complete();
		/// <summary>
		/// CompletedType is ctCount or ctPercent from CompletedTypeConstants, the same selector
		/// that LeastFull takes.
		/// </summary>
		int Missing ( SurveyToGo.Dimensions.Runner.DimEnums.CompletedTypeConstants CompletedType );
		SurveyToGo.Dimensions.Runner.DimEnums.QuotaResultConstants Pend();
		SurveyToGo.Dimensions.Runner.DimEnums.QuotaResultConstants Rollback ();
		void UnPend ();
		void Update ();
	}
}

namespace DimRunner.Interfaces.Quota
{
	public interface IQuotaEngine
	{
		object ADOConnection { get; set; }
		object ExpressionPool { get; }
		int Id { get; set; }
		object Identifiers { get; set; }
		string Namespace { get; set; }
		object Provider { get; set; }
		object QuotaFactory { get; }
		IQuotaGroups QuotaGroups { get; }
		IQuotaList QuotaList { get; }
		string QuotaProjectId { get; }
		bool HasSomeOverQuota { get; }
		
		void AttachRecord ( object pRecord );
		void Complete ();
		int GetQuotaEngineIDBySampleId ( string bstrVal );
		/// <summary>
		/// QuotaProjectId has no setter, and Init is the only member here that takes a project id.
		/// </summary>
		void Init ( string QuotaProjectId, bool LoadUnspecifiedQuotas );
		/// <summary>
		/// Pend reports a QuotaResultConstants value, while Complete and Rollback return nothing at
		/// engine level.
		/// </summary>
		SurveyToGo.Dimensions.Runner.DimEnums.QuotaResultConstants Pend ();
		void Reload ( int nId );
		void RestartSession ();
		void Rollback ();

		void SetSampleIdForCurrentQuotaEngine(string bstrVal);
		void TimeoutSession ();
		void Update ();
	}
}

namespace DimRunner.Interfaces.Quota
{
	public interface IQuotaFactory
	{
		/// <summary>
		/// Returns object rather than IQuotaEngine, so the result needs a cast before its engine
		/// members can be used.
		/// </summary>
		object CreateQuotaEngine ( int nSessionId , IDocument pDoc , object pIdentifiers );
		void Initialize ( object pConnection , IDocument pDocument , string projectID );
		void Synchronize ( IDocument pDoc );
		void SynchronizeExpressions ( IQuotaEngine pEngine , IDocument pDoc );
	}
}

namespace DimRunner.Interfaces.Quota
{
	public interface IQuotaGroup
	{
		int Id { get; }
		bool IsBelowQuota { get; }
		bool IsOverQuota { get; }
		string Name { get; set; }
		string Namespace { get; }
		int PendLimit { get; set; }
		int PendLimitForAll { get; set; }
		SurveyToGo.Dimensions.Runner.DimEnums.QuotaPendModes PendMode { get; set; }
		SurveyToGo.Dimensions.Runner.DimEnums.QuotaPendModes PendModeForAll { get; set; }
		IQuotas Quotas { get; }
		SurveyToGo.Dimensions.Runner.DimEnums.QuotaType Type { get; }
		SurveyToGo.Dimensions.Runner.DimEnums.QuotaResultConstants Complete ();
		IQuota LeastFull ( SurveyToGo.Dimensions.Runner.DimEnums.CompletedTypeConstants CompletedType, bool OnlyPended );
		SurveyToGo.Dimensions.Runner.DimEnums.QuotaResultConstants Pend ();
		/// <summary>
		/// Takes the mode and limit as arguments, whereas Pend has no parameters and PendMode and
		/// PendLimit are settable properties.
		/// </summary>
		SurveyToGo.Dimensions.Runner.DimEnums.QuotaResultConstants Pend2 ( SurveyToGo.Dimensions.Runner.DimEnums.QuotaPendModes Mode, int Limit );
		SurveyToGo.Dimensions.Runner.DimEnums.QuotaResultConstants Rollback ();
		void Update ();
	}
}

namespace DimRunner.Interfaces.Quota
{
	public interface IQuotaGroups : System.Collections.IEnumerable
	{
		int Count { get; }
		IQuotaGroup this[object Index]
		{
			get;
		}

		IQuotaGroup AddNew ( string Name, int Id, SurveyToGo.Dimensions.Runner.DimEnums.QuotaPendModes Mode, int PendLimit );
	}
}

namespace DimRunner.Interfaces.Quota
{
	/// <summary>
	/// ItemFromId looks a quota up by its int Id, separately from the object-keyed indexer.
	/// </summary>
	public interface IQuotaList : System.Collections.IEnumerable
	{
		int Count { get; }
		IQuota this[object Index]
		{
			get;
		}

		IQuota ItemFromId(int Index);

	}
}

namespace DimRunner.Interfaces.Quota
{
	public interface IQuotas : System.Collections.IEnumerable
	{
		int Count { get; }
		bool IsBelowQuota { get; }
		bool IsOverQuota { get; }

		IQuota this[object Index]
		{
			get;
		}

		IQuota LeastFull ( SurveyToGo.Dimensions.Runner.DimEnums.CompletedTypeConstants CompletedType , bool OnlyPended );
		/// <summary>
		/// Exposed as an IWasPendedList, which offers only Count, an indexer and enumeration.
		/// </summary>
		IWasPendedList WasPendedList { get; }
		/// <summary>
		/// Expression, Target, Flag and Type arrive as object, so converting them is left to the
		/// implementation.
		/// </summary>
		IQuota AddNew ( int Id, string Name, object Expression, object Target, object Flag, object Type , string MetaData );
		SurveyToGo.Dimensions.Runner.DimEnums.QuotaResultConstants Complete ();
		SurveyToGo.Dimensions.Runner.DimEnums.QuotaResultConstants Pend ( SurveyToGo.Dimensions.Runner.DimEnums.QuotaPendModes Mode, int Limit );
		SurveyToGo.Dimensions.Runner.DimEnums.QuotaResultConstants Rollback ();
		
		void Update ();
	}
}

namespace DimRunner.Interfaces.Quota
{
	public interface IWasPendedList : System.Collections.IEnumerable
	{
		int Count { get; }
		IQuota this[object Index]
		{
			get;
		}
	}
}
