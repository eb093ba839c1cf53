/*
 * Declares runner contracts for script-facing objects. IDimSaveable captures state into a
 * DimSaveableData and takes it back through Restore. IDimScriptable extends it and IComparable, so
 * a value can be compared, cast to an eVT type, reached by member name or function call, or
 * combined with a second operand through an eAction, with RunnerOperand carrying arguments and
 * results.
 */
using SurveyToGo.Dimensions.Runner;
using SurveyToGo.Dimensions.Runner.DimEnums;
using static SurveyToGo.UserLogic.Interfaces.DVar;

namespace SurveyToGo.Dimensions.Runner 
{
	public interface IDimSaveable
	{
		DimSaveableData Save();
		void Restore(DimSaveableData inData);
		bool SaveByStranger { get; }
	}	
}

namespace SurveyToGo.Dimensions.Runner 
{
	public interface IDimScriptable : System.IComparable<IDimScriptable>, IDimSaveable
	{
		object Value { get; set; }
		RunnerOperand ValueRunnerOperand { get; set; }
		IDimScriptable BaseScriptable { get; }
		bool IsExpandable { get; }
		object CastTo(eVT dType);
		void CallSetMember(string inMember, RunnerOperand inValue, RunnerOperand[] inArgs);
		RunnerOperand CallGetMember(string inMember, params RunnerOperand[] inArgs);
		/// <summary>
		/// inCallingScriptLine is passed only to CallFunction, not to the member get and set calls.
		/// </summary>
		RunnerOperand CallFunction(int inCallingScriptLine, string inMember, params RunnerOperand[] inArgs);
		RunnerOperand Act(eAction inAction, IDimScriptable op2);
	}
}

namespace SurveyToGo.Dimensions.Runner
{
	/// <summary>
	/// Anything that can return its own item by a unique integer index or a unique Key
	/// </summary>
	public interface IFindable
	{
		bool SupportsKey { get;}
		bool SupportsIndex { get;}
		object FindItemByKey(ScriptableDvar inKey);
		object FindItemByIndex(long inKey);
	}
}
