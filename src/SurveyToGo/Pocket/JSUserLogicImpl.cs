/*
 * Gives JavaScript code run by EcmaScript.NET, and COM clients, one object through which survey
 * logic reads and changes the running interview. Almost every member hands its arguments to a
 * single UserLogicImpl, created in the constructor and kept for the object's lifetime, and returns
 * that object's result. The class keeps only three fields: the wrapped UserLogicImpl, the
 * JSUserLogic whose Scope is used when web-service callbacks call back into script, and a small
 * object published to scripts as "string". A few members do work of their own before delegating.
 * Most comparison members turn double values into decimal first; convenience overloads fill fixed
 * defaults (-1, false, null) or swap latitude and longitude. The asynchronous web-service calls
 * wrap a script function in an Action that enters a script Context to run it.
 */
namespace SurveyToGo.Pocket
{
	using System;
	using System.Runtime.InteropServices;

	using EcmaScript.NET;
	using EcmaScript.NET.Attributes;

	using SurveyToGo.UserLogic.Impl;
	using SurveyToGo.UserLogic.Interfaces;

	/// <summary>
	/// Stores no survey state of its own. Each interface member either reads from or writes to
	/// mImpl, sometimes after converting or filling in arguments, so the four interfaces share one
	/// forwarding surface. ComVisible(true) makes the public members visible to COM callers as well
	/// as to the script engine.
	/// </summary>
	[ComVisible(true)]
	public class JSUserLogicImpl : IUserAccessiable, IExecutionMgr, ILanguageMgr, IChildMgr
	{
		/// <summary>
		/// Used only inside the asynchronous web-service callbacks, which pass its Scope as both
		/// scope and this-object when calling the script function. The closures read Scope when the
		/// callback runs, not when the request is made.
		/// </summary>
		private JSUserLogic mJSLogic;
		/// <summary>
		/// The single delegate for nearly all work. It is assigned only in the constructor, so
		/// every call on this object reaches the same UserLogicImpl and sees whatever state earlier
		/// calls left there.
		/// </summary>
		private UserLogicImpl mImpl;

		/// <summary>
		/// Keeps the script host and builds a new, empty UserLogicImpl. No survey is given to it
		/// here; Init passes the survey interface later.
		/// </summary>
		public JSUserLogicImpl(JSUserLogic inJSLogic)
		{
			mJSLogic = inJSLogic;
			mImpl = new UserLogicImpl();
		}

		public void StopS()
		{
		}

		/// <summary>
		/// Lets code in the same assembly call the wrapped instance directly. Calls made that way
		/// skip this class's argument handling, including the double-to-decimal conversion done for
		/// the comparison members.
		/// </summary>
		internal UserLogicImpl Impl
		{
			get { return mImpl; }
		}

		/// <summary>
		/// Published to scripts under the name string through the _string property below. Its only
		/// member, Empty, returns string.Empty, so script code that reads string.Empty gets an
		/// empty .NET string.
		/// </summary>
		public class MyStringDummy
		{
			public string Empty { get { return string.Empty; } }
		}

		/// <summary>
		/// One instance is created per wrapper and returned on every read of _string.
		/// </summary>
		MyStringDummy mStringDummy = new MyStringDummy();
		/// <summary>
		/// string is a C# keyword, so the member is declared as _string and the EcmaScriptProperty
		/// attribute renames it to string for scripts. Every read returns the same mStringDummy
		/// instance.
		/// </summary>
		[EcmaScriptProperty("string")]
		public MyStringDummy _string { get { return mStringDummy; } }

		#region IExecutionMgr Members

		/// <summary>
		/// Hands the survey interface to mImpl. Every survey-dependent member below reads through
		/// mImpl, so they all work against the survey given here.
		/// </summary>
		public void Init(IUserLogicSurveyInterface inSurvey)
		{
			mImpl.Init(inSurvey);
		}

		/// <summary>
		/// The question, chapter and iteration setters and getters in this block keep no copy of
		/// their own. For example, a GetQuesIdx right after SetQuesIdx(4) returns whatever mImpl
		/// stored, not a value cached in this object.
		/// </summary>
		public void SetQuesIdx(int inQuestionIdx)
		{
			mImpl.SetQuesIdx(inQuestionIdx);
		}

		public int GetQuesIdx()
		{
			return mImpl.GetQuesIdx();
		}

		public void SetChapterID(int inChapterID)
		{
			mImpl.SetChapterID(inChapterID);
		}

		public void SetIterationID(int inIterationID)
		{
			mImpl.SetIterationID(inIterationID);
		}

		public int GetChapterID()
		{
			return mImpl.GetChapterID();
		}

		public int GetIterationID()
		{
			return mImpl.GetIterationID();
		}

		/// <summary>
		/// Fully qualified return type; it names the same IChapterInfo used by GetChapter and the
		/// other chapter members further down.
		/// </summary>
		public SurveyToGo.UserLogic.Interfaces.IChapterInfo CurrChapter
		{
			get { return mImpl.CurrChapter; }
		}

		public int CurrQues
		{
			get { return mImpl.CurrQues; }
		}

		/// <summary>
		/// This call and the iteration queries below pass their indexes through unchanged. Any
		/// range checking of chapter, question or iteration indexes happens in mImpl.
		/// </summary>
		public void SetCurrentIteration(int inIteration)
		{
			mImpl.SetCurrentIteration(inIteration);
		}

		public int[] GetChapterIterations(int inChapterIndex)
		{
			return mImpl.GetChapterIterations(inChapterIndex);
		}

		public int[] GetQuestionIterations(int inQuesIdx)
		{
			return mImpl.GetQuestionIterations(inQuesIdx);
		}

		public string[] GetChapterIterationsNames(int inChapterIndex)
		{
			return mImpl.GetChapterIterationsNames(inChapterIndex);
		}

		public string[] GetQuestionIterationsNames(int inQuesIdx)
		{
			return mImpl.GetQuestionIterationsNames(inQuesIdx);
		}

		public string IterationName { get { return mImpl.IterationName; } }
		public int IterationIndex { get { return mImpl.IterationIndex; } }

		/// <summary>
		/// params lets callers list iteration numbers inline. For example,
		/// CreateMultiIterationsString(1, 2) reaches mImpl as the int array {1, 2}, and mImpl
		/// builds the returned string from it.
		/// </summary>
		public string CreateMultiIterationsString(params int[] inIterations)
		{
			return mImpl.CreateMultiIterationsString(inIterations);
		}

		/// <summary>
		/// The three parent-iteration lookups pass inParentLevel through untouched. Whatever mImpl
		/// does with a level of zero, a negative level or one beyond the nesting depth applies here
		/// as well.
		/// </summary>
		public string GetParentIterationName(int inParentLevel)
		{
			return mImpl.GetParentIterationName(inParentLevel);
		}

		public int GetParentIterationIndex(int inParentLevel)
		{
			return mImpl.GetParentIterationIndex(inParentLevel);
		}

		public string GetParentIterationIndexPath(int inParentLevel)
		{
			return mImpl.GetParentIterationIndexPath(inParentLevel);
		}

		public string CurrIterationName { get { return mImpl.CurrIterationName; } }

		public int CurrIteration { get { return mImpl.CurrIteration; } }

		/// <summary>
		/// Maps an iteration position of a question to an iteration ID. AnswerIteration then takes
		/// that ID together with the question index.
		/// </summary>
		public int GetIterationIdByIdx(int inQuesIdx, int inIdx)
		{
			return mImpl.GetIterationIdByIdx(inQuesIdx, inIdx);
		}

		public DVar AnswerIteration(int inQuesIdx, int inIterationId)
		{
			return mImpl.AnswerIteration(inQuesIdx, inIterationId);
		}

		/// <summary>
		/// Generic pass-through. T is fixed by the caller's array type and the same T picks the
		/// mImpl.ToDVar instantiation, so an int[] gives the DVar[] that mImpl builds from ints.
		/// </summary>
		public DVar[] ToDVar<T>(T[] inArray)
		{
			return mImpl.ToDVar(inArray);
		}

		/// <summary>
		/// The only conversion in this block done here rather than in mImpl. EcmaScript.NET's
		/// CliObject.CoerceType turns the script array into a DVar[]. The cast throws
		/// InvalidCastException if the coerced result is a non-null object of any other type.
		/// </summary>
		public DVar[] ToDVarArray(EcmaScript.NET.Types.BuiltinArray inArray)
		{
			return (DVar[]) EcmaScript.NET.Types.Cli.CliObject.CoerceType(typeof(DVar[]), inArray);
		}

		/// <summary>
		/// The reverse of ToDVar: T chooses which mImpl.ToArray instantiation turns the DVar array
		/// back into typed values.
		/// </summary>
		public T[] ToArray<T>(DVar[] inArray)
		{
			return mImpl.ToArray<T>(inArray);
		}

		/// <summary>
		/// The flags and counters in this block are read-only views of mImpl. Nothing is cached
		/// here, so each read reflects mImpl's current value.
		/// </summary>
		public int UserAttachmentCount { get { return mImpl.UserAttachmentCount; } }

		public bool IsReviewer { get { return mImpl.IsReviewer; } }

		public bool IsAutoResolve { get { return mImpl.IsAutoResolve; } }

		public bool IsManualResolve { get { return mImpl.IsManualResolve; } }

		public bool IsEmulator { get { return mImpl.IsEmulator; } }

		public bool IsDummyDataGenerator { get { return mImpl.IsDummyDataGenerator; } }

		public bool IsGoingBack { get { return mImpl.IsGoingBack; } }

		public bool HasTask { get { return mImpl.HasTask; } }

		public int[] CurrPageQuestions { get { return mImpl.CurrPageQuestions; } }

		public bool HasLocationID { get { return mImpl.HasLocationID; } }

		public ITask Task { get { return mImpl.Task; } }

		/// <summary>
		/// Read-write pass-through. The setter stores the value in mImpl, so it lives there and not
		/// in this object; the same holds for every settable property in this class.
		/// </summary>
		public bool ShowAddUserAttachment
		{
			get { return mImpl.ShowAddUserAttachment; }
			set { mImpl.ShowAddUserAttachment = value; }
		}

		public bool SubjectMarkedForAutoBackcheck
		{
			get { return mImpl.SubjectMarkedForAutoBackcheck; }
			set { mImpl.SubjectMarkedForAutoBackcheck = value; }
		}

		public bool TreatIsNullAnswersAsNull
		{
			get { return mImpl.TreatIsNullAnswersAsNull; }
			set { mImpl.TreatIsNullAnswersAsNull = value; }
		}

		/// <summary>
		/// Numeric identifiers and their display strings are fetched separately from mImpl. The
		/// Display forms are not derived here from SurveyIndex or DeviceIndex.
		/// </summary>
		public int SID { get { return mImpl.SID; } }

		public int DeviceIndex { get { return mImpl.DeviceIndex; } }

		public int SurveyIndex { get { return mImpl.SurveyIndex; } }
		
		public string DisplaySurveyIndex { get { return mImpl.DisplaySurveyIndex; } }

		public string DisplayDeviceIndex { get { return mImpl.DisplayDeviceIndex; } }

		/// <summary>
		/// The manager objects are returned as mImpl hands them out. This class does not wrap them,
		/// so calls made on them do not pass through this class or its conversions.
		/// </summary>
		public IULValues ULValues { get { return mImpl.ULValues; } }

		public IUIMgr UIMgr { get { return mImpl.UIMgr; } }

		public IConnectionMgr ConnectionMgr { get { return mImpl.ConnectionMgr; } }

		public IQuotaMgr QuotaMgr { get { return mImpl.QuotaMgr; } }

		/// <summary>
		/// The survey Guid goes to mImpl unchanged, and the quota manager it returns is passed back
		/// as is.
		/// </summary>
		public IExternalQuotaMgr GetQuotasForSurvey(Guid inSurveyID) { return mImpl.GetQuotasForSurvey(inSurveyID); }

		#endregion

		#region IChildMgr Members

		/// <summary>
		/// Returns mImpl's ChildMgr. The interface property is served by mImpl rather than by this
		/// wrapper.
		/// </summary>
		public IChildMgr ChildMgr { get { return mImpl.ChildMgr; } }

		#endregion

		#region ILanguageMgr Members

		/// <summary>
		/// Returns what mImpl reports for ExecutionMgr. The region labels in this part of the class
		/// do not match the interfaces the members belong to, so go by the member names.
		/// </summary>
		public IExecutionMgr ExecutionMgr { get { return mImpl.ExecutionMgr; } }

		#endregion

		#region ILanguageMgr Members

		/// <summary>
		/// LanguageMgr, Timers and FileMonitors are all read from mImpl on each access.
		/// </summary>
		public ILanguageMgr LanguageMgr { get { return mImpl.LanguageMgr; } }

		public ITimers Timers { get { return mImpl.Timers; } }

		public IFileMonitors FileMonitors { get { return mImpl.FileMonitors; } }

		#endregion

		#region IUserAccessiable Members

		/// <summary>
		/// The three GetTableFromDBFile overloads differ only in how many query parts they take
		/// (columns, where, order, group). Each passes every string, the password included, to the
		/// mImpl overload with the same parameter list, exactly as given.
		/// </summary>
		public ITable GetTableFromDBFile(string inFilePath, string inDBPass, string inTable)
		{
			return mImpl.GetTableFromDBFile(inFilePath, inDBPass, inTable);
		}

		public ITable GetTableFromDBFile(string inFilePath, string inDBPass, string inTable,
			string inColumns, string inWhere, string inOrder)
		{
			return mImpl.GetTableFromDBFile(inFilePath, inDBPass, inTable, inColumns, inWhere, inOrder);	
		}

		public ITable GetTableFromDBFile(string inFilePath, string inDBPass, string inTable,
			string inColumns, string inWhere, string inOrder, string inGroup)
		{
			return mImpl.GetTableFromDBFile(inFilePath, inDBPass, inTable, inColumns, inWhere, inOrder, inGroup);
		}
		
		/// <summary>
		/// ioList is an interface reference, so items that mImpl adds land in the caller's list
		/// object. The int result comes straight from mImpl.
		/// </summary>
		public int FillFromDBFileFilter(IListSource ioList, string inFilePath, string inDBPass, string inTable, 
			string inTextExp, string inValExp, string inFilterColumn, DVar inCompare)
		{
			return mImpl.FillFromDBFileFilter(ioList, inFilePath, inDBPass, inTable, 
				inTextExp, inValExp, inFilterColumn, inCompare);
		}

		/// <summary>
		/// Grouped fill. inGroup is the only query part passed besides the file, password and
		/// table.
		/// </summary>
		public int FillFromDBFileGroup(IListSource ioList, string inFilePath, string inDBPass, string inTable,
			string inGroup)
		{
			return mImpl.FillFromDBFileGroup(ioList, inFilePath, inDBPass, inTable, inGroup);
		}

		/// <summary>
		/// The eight- and ten-argument FillFromDBFile overloads map one to one onto mImpl. The
		/// longer one adds inGroup and inDefaultGroupBy, and no default for them is supplied here.
		/// </summary>
		public int FillFromDBFile(IListSource ioList, string inFilePath, string inDBPass, string inTable, 
			string inTextExp, string inValExp, string inWhere, string inOrder)
		{
			return mImpl.FillFromDBFile(ioList, inFilePath, inDBPass, inTable, 
				inTextExp, inValExp, inWhere, inOrder);
		}

		public int FillFromDBFile(IListSource ioList, string inFilePath, string inDBPass, string inTable, 
			string inTextExp, string inValExp, string inWhere,
			string inOrder, string inGroup, bool inDefaultGroupBy)
		{
			return mImpl.FillFromDBFile(ioList, inFilePath, inDBPass, inTable, 
				inTextExp, inValExp, inWhere, inOrder, inGroup, inDefaultGroupBy);
		}

		/// <summary>
		/// inParams arrives as one DVar array, whether the caller listed the values inline or
		/// passed an array.
		/// </summary>
		public void Trace(string inFormat, params DVar[] inParams)
		{
			mImpl.Trace(inFormat, inParams);
		}

		/// <summary>
		/// The string helpers from here on do no null or empty handling of their own. Behaviour on
		/// null, empty or missing arguments is whatever the matching mImpl member does.
		/// </summary>
		public string stringFormat(string inFormat, params DVar[] inParams)
		{
			return mImpl.stringFormat(inFormat, inParams);
		}

		public string[] stringSplit(string inString, string inSeperator)
		{
			return mImpl.stringSplit(inString, inSeperator);
		}

		public string stringJoin(string inSeperator, string[] inAray)
		{
			return mImpl.stringJoin(inSeperator, inAray);
		}

		public string stringToLower(string inA)
		{
			return mImpl.stringToLower(inA);
		}

		public string stringToUpper(string inA)
		{
			return mImpl.stringToUpper(inA);
		}

		public string stringReplace(string inString, string inFind, string inReplace)
		{
			return mImpl.stringReplace(inString, inFind, inReplace);
		}

		/// <summary>
		/// Two overloads: the two-argument form calls mImpl's two-argument overload rather than
		/// passing a case flag. Only the three-argument form carries inIgnoreCase.
		/// </summary>
		public int stringCompare(string inA, string inB)
		{
			return mImpl.stringCompare(inA, inB);
		}

		public int stringCompare(string inA, string inB, bool inIgnoreCase)
		{
			return mImpl.stringCompare(inA, inB, inIgnoreCase);
		}

		
		/// <summary>
		/// Parsing, and any failure on text that is not a number, happen in mImpl; the int it
		/// produces is returned as is.
		/// </summary>
		public int intParse(string inA)
		{
			return mImpl.intParse(inA);
		}

		/// <summary>
		/// Both array builders take params. For example, CreateIntArray(4, 7) gives mImpl the array
		/// {4, 7}, and whatever array mImpl returns goes back to the caller.
		/// </summary>
		public int[] CreateIntArray(params int[] inArray)
		{
			return mImpl.CreateIntArray(inArray);
		}

		public DVar[] CreateArray(params DVar[] inArray)
		{
			return mImpl.CreateArray(inArray);
		}

		/// <summary>
		/// Trimming and searching happen in mImpl. The shorter stringIndexOf and stringContains
		/// overloads do not fill in a start index or case flag here; they call mImpl's shorter
		/// overloads.
		/// </summary>
		public string stringTrim(string inA)
		{
			return mImpl.stringTrim(inA);
		}

		public int stringIndexOf(string inFull, string inPart)
		{
			return mImpl.stringIndexOf(inFull, inPart);
		}

		public int stringIndexOf(string inFull, string inPart, int inStartIndex, bool inIgnoreCase)
		{
			return mImpl.stringIndexOf(inFull, inPart, inStartIndex, inIgnoreCase);
		}

		public bool stringContains(string inFull, string inPart)
		{
			return mImpl.stringContains(inFull, inPart);
		}

		public bool stringContains(string inFull, string inPart, bool inIgnoreCase)
		{
			return mImpl.stringContains(inFull, inPart, inIgnoreCase);
		}

		/// <summary>
		/// The check happens in mImpl.
		/// </summary>
		public bool IsNullOrEmpty(string inString)
		{
			return mImpl.IsNullOrEmpty(inString);
		}

		/// <summary>
		/// Both inTrue and inFalse are evaluated by the caller before this method runs, because
		/// they are ordinary arguments. Only the choice between the two values happens in mImpl.
		/// </summary>
		public DVar Iff(bool inCondition, DVar inTrue, DVar inFalse)
		{
			return mImpl.Iff(inCondition, inTrue, inFalse);
		}

		/// <summary>
		/// The value to find comes first, then the params list. For example, IndexOfInt(3, 1, 3, 5)
		/// passes 3 and the array {1, 3, 5} to mImpl, which computes the index.
		/// </summary>
		public int IndexOfInt(int inValue, params int[] inArray)
		{
			return mImpl.IndexOfInt(inValue, inArray);
		}

		/// <summary>
		/// The DVar counterpart of IndexOfInt. Equality between DVar values is decided by mImpl.
		/// </summary>
		public int IndexOf(DVar inValue, params DVar[] inArray)
		{
			return mImpl.IndexOf(inValue, inArray);
		}
		
		/// <summary>
		/// Rounding and flooring happen in mImpl. The DVar result is returned unchanged.
		/// </summary>
		public DVar Round(DVar inValue)
		{
			return mImpl.Round(inValue);
		}

		public DVar Floor(DVar inValue)
		{
			return mImpl.Floor(inValue);
		}

		/// <summary>
		/// The two formatters take the same arguments. The Invariant form calls a separate mImpl
		/// member, and the culture used by each is set there.
		/// </summary>
		public string FormatNumber(DVar inValue, int inDecimalNumbers, bool inTrailingZeros)
		{
			return mImpl.FormatNumber(inValue, inDecimalNumbers, inTrailingZeros);
		}

		public string FormatNumberInvariant(DVar inValue, int inDecimalNumbers, bool inTrailingZeros)
		{
			return mImpl.FormatNumberInvariant(inValue, inDecimalNumbers, inTrailingZeros);
		}
		
		/// <summary>
		/// inMax is passed through. The range of the returned number, including whether inMax
		/// itself can be returned, is set by mImpl.
		/// </summary>
		public int Random(int inMax)
		{
			return mImpl.Random(inMax);
		}

		/// <summary>
		/// Read from mImpl on every access, with no caching here.
		/// </summary>
		public string CAWIInterviewURL { get { return mImpl.CAWIInterviewURL; } }

		/// <summary>
		/// CreateGUID returns a string; CreateGUIDFromString turns a string into a Guid. Parsing,
		/// and what happens on text that is not a Guid, are left to mImpl.
		/// </summary>
		public string CreateGUID()
		{
			return mImpl.CreateGUID();
		}

		public Guid CreateGUIDFromString(string inGuid)
		{
			return mImpl.CreateGUIDFromString(inGuid);
		}

		/// <summary>
		/// Directory paths are read from mImpl on every access.
		/// </summary>
		public string RootDir { get { return mImpl.RootDir; } }

		public string SDCardDir { get { return mImpl.SDCardDir; } }

		public IDownloadMgr DownloadMgr { get { return mImpl.DownloadMgr; } }

		/// <summary>
		/// inStoreID and inFuncCode choose what mImpl runs. The remaining values reach mImpl as one
		/// DVar array.
		/// </summary>
		public DVar StoreFunc(int inStoreID, int inFuncCode, params DVar[] inParams)
		{
			return mImpl.StoreFunc(inStoreID, inFuncCode, inParams);
		}

		/// <summary>
		/// The validators return mImpl's result. IsRegEx takes the pattern first and the text
		/// second.
		/// </summary>
		public bool IsAllDigits(String inTest)
		{
			return mImpl.IsAllDigits(inTest);
		}

		public bool IsEMail(String inEmail)
		{
			return mImpl.IsEMail(inEmail);
		}

		public bool IsRegEx(String inRegEx, String inText)
		{
			return mImpl.IsRegEx(inRegEx, inText);
		}

		/// <summary>
		/// The path is passed through unchanged.
		/// </summary>
		public bool IsFileExist(string inLocalPath)
		{
			return mImpl.IsFileExist(inLocalPath);
		}

		/// <summary>
		/// The ContainsSpecificRate family has three forms (no iteration, int iteration, string
		/// iteration), each with a Not counterpart. Each form calls the mImpl overload with the
		/// same parameters.
		/// </summary>
		public bool ContainsSpecificRate(int inQuesIdx, int inValue, int inTopicIdx)
		{
			return mImpl.ContainsSpecificRate(inQuesIdx, inValue, inTopicIdx);
		}

		public bool ContainsSpecificRateIter(int inQuesIdx, int inValue, int inTopicIdx, int inIter)
		{
			return mImpl.ContainsSpecificRateIter(inQuesIdx, inValue, inTopicIdx, inIter);
		}

		public bool ContainsSpecificRateIter(int inQuesIdx, int inValue, int inTopicIdx, string inIter)
		{
			return mImpl.ContainsSpecificRateIter(inQuesIdx, inValue, inTopicIdx, inIter);
		}

		public bool NotContainsSpecificRate(int inQuesIdx, int inValue, int inTopicIdx)
		{
			return mImpl.NotContainsSpecificRate(inQuesIdx, inValue, inTopicIdx);
		}

		public bool NotContainsSpecificRateIter(int inQuesIdx, int inValue, int inTopicIdx, int inIter)
		{
			return mImpl.NotContainsSpecificRateIter(inQuesIdx, inValue, inTopicIdx, inIter);
		}

		public bool NotContainsSpecificRateIter(int inQuesIdx, int inValue, int inTopicIdx, string inIter)
		{
			return mImpl.NotContainsSpecificRateIter(inQuesIdx, inValue, inTopicIdx, inIter);
		}

		/// <summary>
		/// The tag goes to mImpl unchanged.
		/// </summary>
		public void OpenUserSelection(string inTag)
		{
			mImpl.OpenUserSelection(inTag);
		}

		/// <summary>
		/// Wraps an arbitrary object as a DVar. The conversion rules live in mImpl; no
		/// double-to-decimal step is applied here.
		/// </summary>
		public DVar CreateDVar(object o)
		{
			return mImpl.CreateDVar(o);
		}

		/// <summary>
		/// Converts one value before it is handed to mImpl for comparison. A boxed double becomes a
		/// decimal, and a double[] becomes a new decimal[] of the same length. Null and every other
		/// type (int, float, string, decimal) come back untouched. For example, 2.5 becomes 2.5m.
		/// Convert.ToDecimal throws OverflowException for NaN, infinities and magnitudes beyond
		/// decimal's range.
		/// </summary>
		private object FixDoubleToDecimalSingle(object inValue)
		{
			// Conversion of double to decimal
			if (inValue != null)
			{
				// is double tests the boxed runtime type, so a boxed int or float does not match
				// and passes through unconverted.
				if (inValue is double)
					inValue = Convert.ToDecimal((double) inValue);
				else if (inValue is double[])
				{
					// i tracks the write position in newVals, because foreach yields the values
					// but not their index. For example, {1.0, 2.0} fills positions 0 and 1 with 1m
					// and 2m.
					int i = 0;
					decimal[] newVals = new decimal[((double[]) inValue).Length];
					foreach (double v in (double[]) inValue)
						newVals[i++] = Convert.ToDecimal(v);

					// The original double[] is not modified. Only the value returned to the caller
					// is replaced by the new decimal[].
					inValue = newVals;
				}
			}

			return inValue;
		}

		/// <summary>
		/// Applies FixDoubleToDecimalSingle to each element and writes the result back into the
		/// same array, so the caller's array is changed in place and then returned. For example,
		/// {1.0, "a", 3} becomes {1m, "a", 3}. A null array is returned as null, and an empty array
		/// is returned with nothing changed.
		/// </summary>
		private object[] FixDoubleToDecimalArray(object[] inValues)
		{
			if (inValues != null)
			{
				for (int i = 0; i < inValues.Length; i++)
				{
					inValues[i] = FixDoubleToDecimalSingle(inValues[i]);
				}
			}

			return inValues;
		}

		/// <summary>
		/// inValue goes through FixDoubleToDecimalSingle before mImpl sees it. The same step
		/// precedes Contains, NotContains, Equals and ContainsChoice calls below, except where a
		/// comment says otherwise.
		/// </summary>
		public bool Contains(int inQuesIdx, Object inValue)
		{
			return mImpl.Contains(inQuesIdx, FixDoubleToDecimalSingle(inValue));
		}

		/// <summary>
		/// The params array is converted in place, so after the call the caller's array holds
		/// decimals wherever it held doubles.
		/// </summary>
		public bool ContainsOneOf(int inQuesIdx, params Object[] inValues)
		{
			return mImpl.ContainsOneOf(inQuesIdx, FixDoubleToDecimalArray(inValues));
		}

		public bool ContainsIter(int inQuesIdx, Object inValue, int inIter)
		{
			return mImpl.ContainsIter(inQuesIdx, FixDoubleToDecimalSingle(inValue), inIter);
		}

		/// <summary>
		/// This string-iteration overload passes inValue to mImpl as given. Unlike the
		/// int-iteration overload above, a double stays a double here.
		/// </summary>
		public bool ContainsIter(int inQuesIdx, Object inValue, String inIter)
		{
			return mImpl.ContainsIter(inQuesIdx, inValue, inIter);
		}

		/// <summary>
		/// The int-iteration form converts the value list in place before forwarding.
		/// </summary>
		public bool ContainsIterOneOf(int inQuesIdx, int inIter, params Object[] inValues)
		{
			return mImpl.ContainsIterOneOf(inQuesIdx, inIter, FixDoubleToDecimalArray(inValues));
		}

		/// <summary>
		/// The string-iteration form passes the value list unconverted.
		/// </summary>
		public bool ContainsIterOneOf(int inQuesIdx, String inIter, params Object[] inValues)
		{
			return mImpl.ContainsIterOneOf(inQuesIdx, inIter, inValues);
		}

		/// <summary>
		/// Converted before forwarding, like Contains.
		/// </summary>
		public bool ContainsAnyIter(int inQuesIdx, Object inValue)
		{
			return mImpl.ContainsAnyIter(inQuesIdx, FixDoubleToDecimalSingle(inValue));
		}

		public bool NotContains(int inQuesIdx, Object inValue)
		{
			return mImpl.NotContains(inQuesIdx, FixDoubleToDecimalSingle(inValue));
		}

		/// <summary>
		/// The int-iteration form converts inValue before forwarding.
		/// </summary>
		public bool NotContainsIter(int inQuesIdx, Object inValue, int inIter)
		{
			return mImpl.NotContainsIter(inQuesIdx, FixDoubleToDecimalSingle(inValue), inIter);
		}

		/// <summary>
		/// The string-iteration form passes inValue unconverted.
		/// </summary>
		public bool NotContainsIter(int inQuesIdx, Object inValue, string inIter)
		{
			return mImpl.NotContainsIter(inQuesIdx, inValue, inIter);
		}

		/// <summary>
		/// An overload of Equals with a question index first. It sits beside object.Equals(object)
		/// rather than replacing it, and converts inValue the same way Contains does.
		/// </summary>
		public bool Equals(int inQuesIdx, Object inValue)
		{
			return mImpl.Equals(inQuesIdx, FixDoubleToDecimalSingle(inValue));
		}

		public bool EqualsAnyIter(int inQuesIdx, Object inValue)
		{
			return mImpl.EqualsAnyIter(inQuesIdx, FixDoubleToDecimalSingle(inValue));
		}

		/// <summary>
		/// Passes inValue unchanged. This is the only Equals member here with no double-to-decimal
		/// step.
		/// </summary>
		public bool EqualsIter(int inQuesIdx, Object inValue, String inFullIteration)
		{
			return mImpl.EqualsIter(inQuesIdx, inValue, inFullIteration);
		}

		/// <summary>
		/// Converts inValue; inTopicIndex picks the topic within the question.
		/// </summary>
		public bool ContainsChoice(int inQuesIdx, int inTopicIndex, Object inValue)
		{
			return mImpl.ContainsChoice(inQuesIdx, inTopicIndex, FixDoubleToDecimalSingle(inValue));
		}

		public bool ContainsChoiceIter(int inQuesIdx, int inTopicIndex, Object inValue, int inIter)
		{
			return mImpl.ContainsChoiceIter(inQuesIdx, inTopicIndex, FixDoubleToDecimalSingle(inValue), inIter);
		}

		/// <summary>
		/// The string-iteration form passes inValue unconverted, unlike the int form above.
		/// </summary>
		public bool ContainsChoiceIter(int inQuesIdx, int inTopicIndex, Object inValue, string inIter)
		{
			return mImpl.ContainsChoiceIter(inQuesIdx, inTopicIndex, inValue, inIter);
		}

		/// <summary>
		/// Converts the params values in place before forwarding.
		/// </summary>
		public bool ContainsChoiceOneOf(int inQuesIdx, int inTopicIndex, params Object[] inValue)
		{
			return mImpl.ContainsChoiceOneOf(inQuesIdx, inTopicIndex, FixDoubleToDecimalArray(inValue));
		}

		/// <summary>
		/// The int-iteration form converts the values in place.
		/// </summary>
		public bool ContainsChoiceIterOneOf(int inQuesIdx, int inTopicIndex, int inIter, params Object[] inValues)
		{
			return mImpl.ContainsChoiceIterOneOf(inQuesIdx, inTopicIndex, inIter, FixDoubleToDecimalArray(inValues));
		}

		/// <summary>
		/// The string-iteration form passes the values unconverted.
		/// </summary>
		public bool ContainsChoiceIterOneOf(int inQuesIdx, int inTopicIndex, string inIter, params Object[] inValue)
		{
			return mImpl.ContainsChoiceIterOneOf(inQuesIdx, inTopicIndex, inIter, inValue);
		}

		/// <summary>
		/// The Answered members vary along two lines: no iteration, int iteration or string
		/// iteration, and with or without inTakeNullIntoAccount. Each form calls the mImpl overload
		/// with the same parameter list; no default for the null flag is chosen here.
		/// </summary>
		public bool Answered(int inQuesIdx)
		{
			return mImpl.Answered(inQuesIdx);
		}

		public bool AnsweredIter(int inQuesIdx, int inIteration)
		{
			return mImpl.AnsweredIter(inQuesIdx, inIteration);
		}

		public bool AnsweredIter(int inQuesIdx, string inIteration)
		{
			return mImpl.AnsweredIter(inQuesIdx, inIteration);
		}

		public bool Answered(int inQuesIdx, bool inTakeNullIntoAccount)
		{
			return mImpl.Answered(inQuesIdx, inTakeNullIntoAccount);
		}

		public bool AnsweredIter(int inQuesIdx, int inIteration, bool inTakeNullIntoAccount)
		{
			return mImpl.AnsweredIter(inQuesIdx, inIteration, inTakeNullIntoAccount);
		}

		public bool AnsweredIter(int inQuesIdx, string inIteration, bool inTakeNullIntoAccount)
		{
			return mImpl.AnsweredIter(inQuesIdx, inIteration, inTakeNullIntoAccount);
		}

		/// <summary>
		/// Both AnsweredAnyIter forms pass straight through; the one-argument form supplies no null
		/// flag of its own.
		/// </summary>
		public bool AnsweredAnyIter(int inQuesIdx)
		{
			return mImpl.AnsweredAnyIter(inQuesIdx);
		}

		public bool AnsweredAnyIter(int inQuesIdx, bool inTakeNullIntoAccount)
		{
			return mImpl.AnsweredAnyIter(inQuesIdx, inTakeNullIntoAccount);
		}

		/// <summary>
		/// NotAnswered has no null-flag overloads in this class; each form calls the matching mImpl
		/// member.
		/// </summary>
		public bool NotAnswered(int inQuesIdx)
		{
			return mImpl.NotAnswered(inQuesIdx);
		}

		public bool NotAnsweredIter(int inQuesIdx, int inIteration)
		{
			return mImpl.NotAnsweredIter(inQuesIdx, inIteration);
		}

		public bool NotAnsweredIter(int inQuesIdx, string inIteration)
		{
			return mImpl.NotAnsweredIter(inQuesIdx, inIteration);
		}

		/// <summary>
		/// Visibility setters for answers, topics and topic answers come in three shapes: one flag
		/// for the whole question, an index plus a flag, and a flag with inReset and a params index
		/// list. All pass their arguments through unchanged.
		/// </summary>
		public void SetAnswerVisible(int inQuesIdx, bool inShow)
		{
			mImpl.SetAnswerVisible(inQuesIdx, inShow);
		}

		public void SetAnswerVisible(int inQuesIdx, int inAnswerIdx, bool inShow)
		{
			mImpl.SetAnswerVisible(inQuesIdx, inAnswerIdx, inShow);
		}

		/// <summary>
		/// The params list follows inShow and inReset. For example, SetAnswerVisible(2, true, true,
		/// 0, 3) passes question 2, the two flags and the array {0, 3}.
		/// </summary>
		public void SetAnswerVisible(int inQuesIdx, bool inShow, bool inReset,
			params int[] inArray)
		{
			mImpl.SetAnswerVisible(inQuesIdx, inShow, inReset, inArray);
		}

		/// <summary>
		/// The visibility queries read state from mImpl, so they reflect every earlier
		/// Set...Visible call on this object.
		/// </summary>
		public bool IsAnswerVisible(int inQuesIdx, int inAnserIdx)
		{
			return mImpl.IsAnswerVisible(inQuesIdx, inAnserIdx);
		}

		public bool AreAllAnswersVisible(int inQuesIdx)
		{
			return mImpl.AreAllAnswersVisible(inQuesIdx);
		}
		
		public bool IsAnyAnswerVisible(int inQuesIdx)
		{
			return mImpl.IsAnyAnswerVisible(inQuesIdx);
		}

		public void SetTopicVisible(int inQuesIdx, bool inShow)
		{
			mImpl.SetTopicVisible(inQuesIdx, inShow);
		}

		public void SetTopicVisible(int inQuesIdx, int inTopicIdx, bool inShow)
		{
			mImpl.SetTopicVisible(inQuesIdx, inTopicIdx, inShow);
		}

		public void SetTopicVisible(int inQuesIdx, bool inShow, bool inReset,
			params int[] inArray)
		{
			mImpl.SetTopicVisible(inQuesIdx, inShow, inReset, inArray);
		}

		public bool IsTopicVisible(int inQuesIdx, int inTopicIdx)
		{
			return mImpl.IsTopicVisible(inQuesIdx, inTopicIdx);
		}
		
		/// <summary>
		/// Topic-answer visibility takes both a topic and an answer index. Its list form passes
		/// inShow, inReset and the params indexes after the topic.
		/// </summary>
		public void SetTopicAnswerVisible(int inQuesIdx, int inTopicIdx, int inAnswerIdx, bool inShow)
		{
			mImpl.SetTopicAnswerVisible(inQuesIdx, inTopicIdx, inAnswerIdx, inShow);
		}

		public void SetTopicAnswerVisible(int inQuesIdx, int inTopicIdx, bool inShow, bool inReset,
			params int[] inArray)
		{
			mImpl.SetTopicAnswerVisible(inQuesIdx, inTopicIdx, inShow, inReset, inArray);
		}

		public bool IsTopicAnswerVisible(int inQuesIdx, int inTopicIdx, int inAnswerIdx)
		{
			return mImpl.IsTopicAnswerVisible(inQuesIdx, inTopicIdx, inAnswerIdx);
		}

		/// <summary>
		/// Header checks are answered by mImpl for the given question and topic index.
		/// </summary>
		public bool IsTopicHeader(int inQuesIdx, int inTopicIdx)
		{
			return mImpl.IsTopicHeader(inQuesIdx, inTopicIdx);
		}

		public bool IsAnswerHeader(int inQuesIdx, int inTopicIdx)
		{
			return mImpl.IsAnswerHeader(inQuesIdx, inTopicIdx);
		}

		public bool AreAllTopicsVisible(int inQuesIdx)
		{
			return mImpl.AreAllTopicsVisible(inQuesIdx);
		}
		
		public bool IsAnyTopicVisible(int inQuesIdx)
		{
			return mImpl.IsAnyTopicVisible(inQuesIdx);
		}

		/// <summary>
		/// Returns mImpl's success flag unchanged. The values reach mImpl as one DVar array,
		/// whether listed inline or passed as an array.
		/// </summary>
		public bool SetAnswer(int inQuesIdx, params DVar[] inValues)
		{
			return mImpl.SetAnswer(inQuesIdx, inValues);
		}

		/// <summary>
		/// The int and string iteration overloads call different mImpl overloads; the iteration
		/// argument comes before the values in both.
		/// </summary>
		public bool SetAnswerIter(int inQuesIdx, int inIter, params DVar[] inValues)
		{
			return mImpl.SetAnswerIter(inQuesIdx, inIter, inValues);
		}
		public bool SetAnswerIter(int inQuesIdx, String inIter, params DVar[] inValues)
		{
			return mImpl.SetAnswerIter(inQuesIdx, inIter, inValues);
		}

		/// <summary>
		/// Choice forms add a topic index before the values; their Iter forms put the iteration
		/// after the topic.
		/// </summary>
		public bool SetAnswerChoice(int inQuesIdx, int inTopic, params DVar[] inValues)
		{
			return mImpl.SetAnswerChoice(inQuesIdx, inTopic, inValues);
		}

		public bool SetAnswerChoiceIter(int inQuesIdx, int inTopic, int inIter, params DVar[] inValues)
		{
			return mImpl.SetAnswerChoiceIter(inQuesIdx, inTopic, inIter, inValues);
		}

		public bool SetAnswerChoiceIter(int inQuesIdx, int inTopic, string inIter, params DVar[] inValues)
		{
			return mImpl.SetAnswerChoiceIter(inQuesIdx, inTopic, inIter, inValues);
		}

		/// <summary>
		/// inData is passed along with the values. The Iter forms put the iteration before inData.
		/// </summary>
		public bool SetAnswerWithAdditional(int inQuesIdx, string inData, params DVar[] inValues)
		{
			return mImpl.SetAnswerWithAdditional(inQuesIdx, inData, inValues);
		}

		public bool SetAnswerWithAdditionalIter(int inQuesIdx, int inIter, string inData, params DVar[] inValues)
		{
			return mImpl.SetAnswerWithAdditionalIter(inQuesIdx, inIter, inData, inValues);
		}

		public bool SetAnswerWithAdditionalIter(int inQuesIdx, string inIter, string inData, params DVar[] inValues)
		{
			return mImpl.SetAnswerWithAdditionalIter(inQuesIdx, inIter, inData, inValues);
		}

		/// <summary>
		/// Takes AnswerWithAdditionalText items, built with CreateAnswerWithAdditional, as a params
		/// array.
		/// </summary>
		public bool SetAnswerWithAdditionalTexts(int inQuesIdx, params AnswerWithAdditionalText[] inValues)
		{
			return mImpl.SetAnswerWithAdditionalTexts(inQuesIdx, inValues);
		}

		public bool SetAnswerWithAdditionalTextsIter(int inQuesIdx, int inIter, params AnswerWithAdditionalText[] inValues)
		{
			return mImpl.SetAnswerWithAdditionalTextsIter(inQuesIdx, inIter, inValues);
		}

		public bool SetAnswerWithAdditionalTextsIter(int inQuesIdx, string inIter, params AnswerWithAdditionalText[] inValues)
		{
			return mImpl.SetAnswerWithAdditionalTextsIter(inQuesIdx, inIter, inValues);
		}

		/// <summary>
		/// Topic-level additional text. The Iter forms take the iteration before the text.
		/// </summary>
		public bool SetTopicAdditionalText(int inQuesIdx, int inTopicIndex, string inAdditionalText)
		{
			return mImpl.SetTopicAdditionalText(inQuesIdx, inTopicIndex, inAdditionalText);
		}

		public bool SetTopicAdditionalTextIter(int inQuesIdx, int inTopicIndex, string inIter, string inAdditionalText)
		{
			return mImpl.SetTopicAdditionalTextIter(inQuesIdx, inTopicIndex, inIter, inAdditionalText);
		}

		public bool SetTopicAdditionalTextIter(int inQuesIdx, int inTopicIndex, int inIter, string inAdditionalText)
		{
			return mImpl.SetTopicAdditionalTextIter(inQuesIdx, inTopicIndex, inIter, inAdditionalText);
		}

		/// <summary>
		/// Choice-level form of SetAnswerWithAdditionalTexts: a topic index, then the params items;
		/// the Iter forms put the iteration between them.
		/// </summary>
		public bool SetAnswerChoiceAdditionalTexts(int inQuesIdx, int inTopicIndex, params AnswerWithAdditionalText[] inValues)
		{
			return mImpl.SetAnswerChoiceAdditionalTexts(inQuesIdx, inTopicIndex, inValues);
		}

		public bool SetAnswerChoiceAdditionalTextsIter(int inQuesIdx, int inTopicIndex, string inIter, params AnswerWithAdditionalText[] inValues)
		{
			return mImpl.SetAnswerChoiceAdditionalTextsIter(inQuesIdx, inTopicIndex, inIter, inValues);
		}

		public bool SetAnswerChoiceAdditionalTextsIter(int inQuesIdx, int inTopicIndex, int inIter, params AnswerWithAdditionalText[] inValues)
		{
			return mImpl.SetAnswerChoiceAdditionalTextsIter(inQuesIdx, inTopicIndex, inIter, inValues);
		}

		/// <summary>
		/// Builds the items taken by the SetAnswerWithAdditionalTexts and
		/// SetAnswerChoiceAdditionalTexts members.
		/// </summary>
		public AnswerWithAdditionalText CreateAnswerWithAdditional(string inAnswerIdentifier, string inAdditional)
		{
			return mImpl.CreateAnswerWithAdditional(inAnswerIdentifier, inAdditional);
		}

		/// <summary>
		/// The clear calls return nothing, so a caller cannot see from here whether anything was
		/// cleared.
		/// </summary>
		public void ClearAnswer(int inQuesIdx)
		{
			mImpl.ClearAnswer(inQuesIdx);
		}

		public void ClearAnswerIter(int inQuesIdx, int inIter)
		{
			mImpl.ClearAnswerIter(inQuesIdx, inIter);
		}

		public void ClearAnswerIter(int inQuesIdx, string inIter)
		{
			mImpl.ClearAnswerIter(inQuesIdx, inIter);
		}

		/// <summary>
		/// The one-, int-iteration and string-iteration forms forward one to one. Only the last
		/// string form carries inTakeNullIntoAccount.
		/// </summary>
		public bool IsCodesAnswer(int inQuesIdx)
		{
			return mImpl.IsCodesAnswer(inQuesIdx);
		}

		public bool IsCodesAnswerIter(int inQuesIdx, int inIter)
		{
			return mImpl.IsCodesAnswerIter(inQuesIdx, inIter);
		}

		public bool IsCodesAnswerIter(int inQuesIdx, string inFullIteration)
		{
			return mImpl.IsCodesAnswerIter(inQuesIdx, inFullIteration);
		}

		public bool IsCodesAnswerIter(int inQuesIdx, string inFullIteration, bool inTakeNullIntoAccount)
		{
			return mImpl.IsCodesAnswerIter(inQuesIdx, inFullIteration, inTakeNullIntoAccount);
		}

		/// <summary>
		/// Unlike SetAnswerIter, the code comes before the iteration here: SetAnswerCodeIter(q,
		/// code, iteration).
		/// </summary>
		public bool SetAnswerCode(int inQuesIdx, string inCode)
		{
			return mImpl.SetAnswerCode(inQuesIdx, inCode);
		}

		public bool SetAnswerCodeIter(int inQuesIdx, string inCode, int inIteration)
		{
			return mImpl.SetAnswerCodeIter(inQuesIdx, inCode, inIteration);
		}

		public bool SetAnswerCodeIter(int inQuesIdx, string inCode, string inFullIteration)
		{
			return mImpl.SetAnswerCodeIter(inQuesIdx, inCode, inFullIteration);
		}

		/// <summary>
		/// External list answers take a value and a display text. The iteration, when given, comes
		/// last.
		/// </summary>
		public bool AddExternalListAnswer(int inQuesIdx, string inValue, string inDisplay)
		{
			return mImpl.AddExternalListAnswer(inQuesIdx, inValue, inDisplay);
		}

		public bool AddExternalListAnswerIter(int inQuesIdx, string inValue, string inDisplay, int inIteration)
		{
			return mImpl.AddExternalListAnswerIter(inQuesIdx, inValue, inDisplay, inIteration);
		}

		public bool AddExternalListAnswerIter(int inQuesIdx, string inValue, string inDisplay, string inFullIteration)
		{
			return mImpl.AddExternalListAnswerIter(inQuesIdx, inValue, inDisplay, inFullIteration);
		}

		/// <summary>
		/// Two AddExternalListAnswerOtherSpecify forms are told apart only by argument count. Three
		/// arguments mean answer code and other-specify text; four mean value, display text and
		/// other-specify text.
		/// </summary>
		public bool AddExternalListAnswerOtherSpecify(int inQuesIdx, string inAnswerCode, string inOtherSpecify)
		{
			return mImpl.AddExternalListAnswerOtherSpecify(inQuesIdx, inAnswerCode, inOtherSpecify);
		}

		public bool AddExternalListAnswerOtherSpecifyIter(int inQuesIdx, string inAnswerCode, string inOtherSpecify, int inIteration)
		{
			return mImpl.AddExternalListAnswerOtherSpecifyIter(inQuesIdx, inAnswerCode, inOtherSpecify, inIteration);
		}

		public bool AddExternalListAnswerOtherSpecifyIter(int inQuesIdx, string inAnswerCode, string inOtherSpecify, string inFullIteration)
		{
			return mImpl.AddExternalListAnswerOtherSpecifyIter(inQuesIdx, inAnswerCode, inOtherSpecify, inFullIteration);
		}

		/// <summary>
		/// Four-argument form: value, display text, then the other-specify text; the Iter forms add
		/// the iteration last.
		/// </summary>
		public bool AddExternalListAnswerOtherSpecify(int inQuesIdx, string inValue, string inDisplay, string inOtherSpecify)
		{
			return mImpl.AddExternalListAnswerOtherSpecify(inQuesIdx, inValue, inDisplay, inOtherSpecify);
		}

		public bool AddExternalListAnswerOtherSpecifyIter(int inQuesIdx, string inValue, string inDisplay, string inOtherSpecify, int inIteration)
		{
			return mImpl.AddExternalListAnswerOtherSpecifyIter(inQuesIdx, inValue, inDisplay, inOtherSpecify, inIteration);
		}

		public bool AddExternalListAnswerOtherSpecifyIter(int inQuesIdx, string inValue, string inDisplay, string inOtherSpecify, string inFullIteration)
		{
			return mImpl.AddExternalListAnswerOtherSpecifyIter(inQuesIdx, inValue, inDisplay, inOtherSpecify, inFullIteration);
		}

		/// <summary>
		/// Data and pixel size go to mImpl, and the string it returns comes back unchanged.
		/// </summary>
		public string CreateQRCode(string inData, int inWidth, int inHeight)
		{
			return mImpl.CreateQRCode(inData, inWidth, inHeight);
		}

		/// <summary>
		/// The format values reach mImpl as one DVar array; what the formatting does is decided
		/// there.
		/// </summary>
		public void SetTextFormat(int inQuesIdx, params DVar[] inValues)
		{
			mImpl.SetTextFormat(inQuesIdx, inValues);
		}

		public void SetText(int inQuesIdx, string inText)
		{
			mImpl.SetText(inQuesIdx, inText);
		}

		/// <summary>
		/// Two readers: GetText reads the current text, and the GetOriginalText overloads below
		/// call separate mImpl members.
		/// </summary>
		public string GetText(int inQuesIdx)
		{
			return mImpl.GetText(inQuesIdx);
		}

		/// <summary>
		/// Each GetOriginalText overload adds one argument (inPlainText, then inLanguageID) and
		/// calls the mImpl overload with the same list. No defaults are filled in here.
		/// </summary>
		public string GetOriginalText(int inQuesIdx)
		{
			return mImpl.GetOriginalText(inQuesIdx);
		}

		public string GetOriginalText(int inQuesIdx, bool inPlainText)
		{
			return mImpl.GetOriginalText(inQuesIdx, inPlainText);
		}

		public string GetOriginalText(int inQuesIdx, bool inPlainText, int inLanguageID)
		{
			return mImpl.GetOriginalText(inQuesIdx, inPlainText, inLanguageID);
		}

		/// <summary>
		/// Format values for one answer, passed as a DVar array.
		/// </summary>
		public void SetAnswerTextFormat(int inQuesIdx, int inAnswerIdx, params DVar[] inValues)
		{
			mImpl.SetAnswerTextFormat(inQuesIdx, inAnswerIdx, inValues);
		}

		/// <summary>
		/// Explicit-index forms: the given topic or answer index is passed through.
		/// </summary>
		public void ResetAnswerText(int inQuesIdx, int inTopicIdx)
		{
			mImpl.ResetAnswerText(inQuesIdx, inTopicIdx);
		}

		public void ResetTopicText(int inQuesIdx, int inTopicIdx)
		{
			mImpl.ResetTopicText(inQuesIdx, inTopicIdx);
		}

		/// <summary>
		/// Passes -1 as the index to mImpl's two-argument ResetAnswerText. ResetAnswerText(5)
		/// therefore makes exactly the same call as ResetAnswerText(5, -1).
		/// </summary>
		public void ResetAnswerText(int inQuesIdx)
		{
			mImpl.ResetAnswerText(inQuesIdx, -1);
		}

		/// <summary>
		/// Same -1 default as ResetAnswerText: ResetTopicText(5) equals ResetTopicText(5, -1).
		/// </summary>
		public void ResetTopicText(int inQuesIdx)
		{
			mImpl.ResetTopicText(inQuesIdx, -1);
		}

		/// <summary>
		/// Set replaces the text and Append adds to it; both leave the work to mImpl.
		/// </summary>
		public void SetAnswerText(int inQuesIdx, int inTopicIdx, string inText)
		{
			mImpl.SetAnswerText(inQuesIdx, inTopicIdx, inText);
		}

		public void AppendAnswerText(int inQuesIdx, int inAnswerIdx, string inText)
		{
			mImpl.AppendAnswerText(inQuesIdx, inAnswerIdx, inText);
		}

		/// <summary>
		/// Answer original-text overloads grow the same way as GetOriginalText: the plain-text
		/// flag, then the language ID.
		/// </summary>
		public string GetAnswerOriginalText(int inQuesIdx, int inAnswerIdx)
		{
			return mImpl.GetAnswerOriginalText(inQuesIdx, inAnswerIdx);
		}

		public string GetAnswerOriginalText(int inQuesIdx, int inAnswerIdx, bool inPlainText)
		{
			return mImpl.GetAnswerOriginalText(inQuesIdx, inAnswerIdx, inPlainText);
		}

		public string GetAnswerOriginalText(int inQuesIdx, int inAnswerIdx, bool inPlainText, int inLanguageID)
		{
			return mImpl.GetAnswerOriginalText(inQuesIdx, inAnswerIdx, inPlainText, inLanguageID);
		}
        
		/// <summary>
		/// Topic text members mirror the answer text members one to one.
		/// </summary>
		public void SetTopicTextFormat(int inQuesIdx, int inTopicIdx, params DVar[] inValues)
		{
			mImpl.SetTopicTextFormat(inQuesIdx, inTopicIdx, inValues);
		}

		public void SetTopicText(int inQuesIdx, int inTopicIdx, string inText)
		{
			mImpl.SetTopicText(inQuesIdx, inTopicIdx, inText);
		}
		
		public void AppendTopicText(int inQuesIdx, int inTopicIdx, string inText)
		{
			mImpl.AppendTopicText(inQuesIdx, inTopicIdx, inText);
		}

		public string GetTopicOriginalText(int inQuesIdx, int inTopicIdx)
		{
			return mImpl.GetTopicOriginalText(inQuesIdx, inTopicIdx);
		}

		public string GetTopicOriginalText(int inQuesIdx, int inTopicIdx, bool inPlainText)
		{
			return mImpl.GetTopicOriginalText(inQuesIdx, inTopicIdx, inPlainText);
		}

		public string GetTopicOriginalText(int inQuesIdx, int inTopicIdx, bool inPlainText, int inLanguageID)
		{
			return mImpl.GetTopicOriginalText(inQuesIdx, inTopicIdx, inPlainText, inLanguageID);
		}

		/// <summary>
		/// Reads the topic's text through mImpl.
		/// </summary>
		public string TopicText(int inQuesIdx, int inTopicIdx)
		{
			return mImpl.TopicText(inQuesIdx, inTopicIdx);
		}

		/// <summary>
		/// Instruction text has a format setter, a plain setter, a current-text reader and an
		/// original-text reader with an optional language ID.
		/// </summary>
		public void SetInstructionsTextFormat(int inQuesIdx, params DVar[] inValues)
		{
			mImpl.SetInstructionsTextFormat(inQuesIdx, inValues);
		}

		public void SetInstructionsText(int inQuesIdx, string inText)
		{
			mImpl.SetInstructionsText(inQuesIdx, inText);
		}

		public string GetInstructionsText(int inQuesIdx)
		{
			return mImpl.GetInstructionsText(inQuesIdx);
		}

		public string GetInstructionsOriginalText(int inQuesIdx)
		{
			return mImpl.GetInstructionsOriginalText(inQuesIdx);
		}

		public string GetInstructionsOriginalText(int inQuesIdx, int inLanguageID)
		{
			return mImpl.GetInstructionsOriginalText(inQuesIdx, inLanguageID);
		}

		/// <summary>
		/// Extra labels are chosen by an eExtraLabel value. The same four operations as instruction
		/// text are offered, each passing the enum through unchanged.
		/// </summary>
		public void SetExtraLabelTextFormat(int inQuesIdx, eExtraLabel inExtraLabel, params DVar[] inValues)
		{
			mImpl.SetExtraLabelTextFormat(inQuesIdx, inExtraLabel, inValues);
		}

		public void SetExtraLabelText(int inQuesIdx, eExtraLabel inExtraLabel, string inText)
		{
			mImpl.SetExtraLabelText(inQuesIdx, inExtraLabel, inText);
		}

		public string GetExtraLabelText(int inQuesIdx, eExtraLabel inExtraLabel)
		{
			return mImpl.GetExtraLabelText(inQuesIdx, inExtraLabel);
		}

		public string GetExtraLabelOriginalText(int inQuesIdx, eExtraLabel inExtraLabel)
		{
			return mImpl.GetExtraLabelOriginalText(inQuesIdx, inExtraLabel);
		}

		public string GetExtraLabelOriginalText(int inQuesIdx, eExtraLabel inExtraLabel, int inLanguageID)
		{
			return mImpl.GetExtraLabelOriginalText(inQuesIdx, inExtraLabel, inLanguageID);
		}

		/// <summary>
		/// Converts inValue to decimal when it is a double before the property comparison, as the
		/// Contains members do.
		/// </summary>
		public bool SubjectPropEquals(String inPropName, Object inValue)
		{
			return mImpl.SubjectPropEquals(inPropName, FixDoubleToDecimalSingle(inValue));
		}

		/// <summary>
		/// Same conversion as SubjectPropEquals.
		/// </summary>
		public bool NotSubjectPropEquals(String inPropName, Object inValue)
		{
			return mImpl.NotSubjectPropEquals(inPropName, FixDoubleToDecimalSingle(inValue));
		}

		/// <summary>
		/// The platform check is done by mImpl against the given enum value.
		/// </summary>
		public bool IsPlatform(ePlatform inPlatform)
		{
			return mImpl.IsPlatform(inPlatform);
		}

		/// <summary>
		/// Read from mImpl on every access.
		/// </summary>
		public eSurveyStatus SubjectMode { get { return mImpl.SubjectMode; } }

        /// <summary>
        /// The topic-value checks and counts take params value lists that reach mImpl as int
        /// arrays. No double-to-decimal step applies, because the values are ints.
        /// </summary>
        public bool CheckTopicsValues(int inQuesIdx, params int[] inValues)
        {
            return mImpl.CheckTopicsValues(inQuesIdx, inValues);
        }

        public bool CheckTopicsNotValues(int inQuesIdx, params int[] inValues)
        {
            return mImpl.CheckTopicsNotValues(inQuesIdx, inValues);
        }

        public int GetNumOfTopicsWithValues(int inQuesIdx, params int[] inValues)
        {
            return mImpl.GetNumOfTopicsWithValues(inQuesIdx, inValues);
        }

        public int GetNumOfTopicsWithNotValues(int inQuesIdx, params int[] inValues)
        {
            return mImpl.GetNumOfTopicsWithNotValues(inQuesIdx, inValues);
        }

        /// <summary>
        /// Parameter names are passed positionally, so the single int reaches mImpl's
        /// CheckTopicsMaxValue as its second argument whatever it is called here.
        /// </summary>
        public bool CheckTopicsMaxValue(int inQuesIdx, int inMinValue)
        {
            return mImpl.CheckTopicsMaxValue(inQuesIdx, inMinValue);
        }

        public bool CheckTopicsMinValue(int inQuesIdx, int inMinValue)
        {
            return mImpl.CheckTopicsMinValue(inQuesIdx, inMinValue);
        }

        public int GetNumOfTopicsNotAboveValue(int inQuesIdx, int inMaxValue)
        {
            return mImpl.GetNumOfTopicsNotAboveValue(inQuesIdx, inMaxValue);
        }

        public int GetNumOfTopicsNotBelowValue(int inQuesIdx, int inMinValue)
        {
            return mImpl.GetNumOfTopicsNotBelowValue(inQuesIdx, inMinValue);
        }

        /// <summary>
        /// Three SumMulti overloads add inOffset, then a params ignore list. Each calls its own
        /// mImpl overload, so no default offset is supplied here.
        /// </summary>
        public int SumMulti(int inQuesIdx)
        {
            return mImpl.SumMulti(inQuesIdx);
        }

        public int SumMulti(int inQuesIdx, int inOffset)
        {
            return mImpl.SumMulti(inQuesIdx, inOffset);
        }

        public int SumMulti(int inQuesIdx, int inOffset, params int[] inIgnoreAnswers)
        {
            return mImpl.SumMulti(inQuesIdx, inOffset, inIgnoreAnswers);
        }

        /// <summary>
        /// The other-specify index is passed through unchanged.
        /// </summary>
        public bool IsOtherSpecRepeated(int inQuesIdx, int inOtherSpec)
        {
            return mImpl.IsOtherSpecRepeated(inQuesIdx, inOtherSpec);
        }

		/// <summary>
		/// The short form calls mImpl's two-argument overload rather than filling in
		/// inMatchTopToBottom or inDefaultToLastAnswer here.
		/// </summary>
		public bool SetAnswerMatchByCoding(int inQuesIdx, int inValue)
		{
			return mImpl.SetAnswerMatchByCoding(inQuesIdx, inValue);
		}

		public bool SetAnswerMatchByCoding(int inQuesIdx, int inValue, bool inMatchTopToBottom, bool inDefaultToLastAnswer)
		{
			return mImpl.SetAnswerMatchByCoding(inQuesIdx, inValue, inMatchTopToBottom, inDefaultToLastAnswer);
		}

		/// <summary>
		/// The params ignore list, when given, reaches mImpl as an int array; the one-argument form
		/// calls its own mImpl overload.
		/// </summary>
		public bool HasRepeatAnswers(int inQuesIdx)
		{
			return mImpl.HasRepeatAnswers(inQuesIdx);
		}

		public bool HasRepeatAnswers(int inQuesIdx, params int[] inIgnoreAnswers)
		{
			return mImpl.HasRepeatAnswers(inQuesIdx, inIgnoreAnswers);
		}

		/// <summary>
		/// Today and Now are read from mImpl on each access and are not cached here.
		/// </summary>
		public DVar Today { get { return mImpl.Today; } }

		public DVar Now { get { return mImpl.Now; } }

		/// <summary>
		/// The date builders pass the text through. Parsing, and what happens on text that cannot
		/// be parsed, are handled in mImpl.
		/// </summary>
		public DVar CreateDate(String inDate)
		{
			return mImpl.CreateDate(inDate);
		}

		public DVar CreateJustDate(String inValue)
		{
			return mImpl.CreateJustDate(inValue);
		}

		public DVar CreateJustTime(String inValue)
		{
			return mImpl.CreateJustTime(inValue);
		}

		public DVar CreateDateAndTime(String inValue)
		{
			return mImpl.CreateDateAndTime(inValue);
		}

		public DVar Date(String inDate)
		{
			return mImpl.Date(inDate);
		}

		/// <summary>
		/// Choice counts come in plain, int-iteration and string-iteration forms, plus per-topic
		/// Choice forms, each mapped one to one onto mImpl.
		/// </summary>
		public int NumOfChoices(int inQuesIdx)
		{
			return mImpl.NumOfChoices(inQuesIdx);
		}

		public int NumOfSelectedChoices(int inQuesIdx)
		{
			return mImpl.NumOfSelectedChoices(inQuesIdx);
		}

		public int NumOfSelectedChoicesIter(int inQuesIdx, int inIter)
		{
			return mImpl.NumOfSelectedChoicesIter(inQuesIdx, inIter);
		}

		public int NumOfSelectedChoicesIter(int inQuesIdx, String inIter)
		{
			return mImpl.NumOfSelectedChoicesIter(inQuesIdx, inIter);
		}

		public int NumOfSelectedChoicesChoice(int inQuesIdx, int inTopic)
		{
			return mImpl.NumOfSelectedChoicesChoice(inQuesIdx, inTopic);
		}

		public int NumOfSelectedChoicesChoiceIter(int inQuesIdx, int inTopic, int inIter)
		{
			return mImpl.NumOfSelectedChoicesChoiceIter(inQuesIdx, inTopic, inIter);
		}

		public int NumOfSelectedChoicesChoiceIter(int inQuesIdx, int inTopic, string inIter)
		{
			return mImpl.NumOfSelectedChoicesChoiceIter(inQuesIdx, inTopic, inIter);
		}

		/// <summary>
		/// Two lookup pairs exist side by side, AnswerChoiceIdx and GetAnswerChoiceIdx, each with a
		/// ByCode form. Each calls the mImpl member of the same name.
		/// </summary>
		public int AnswerChoiceIdx(int inQuesIdx, String inAnswerText)
		{
			return mImpl.AnswerChoiceIdx(inQuesIdx, inAnswerText);
		}

		public int AnswerChoiceIdxByCode(int inQuesIdx, String inAnswerText)
		{
			return mImpl.AnswerChoiceIdxByCode(inQuesIdx, inAnswerText);
		}

		public int GetAnswerChoiceIdx( int inQuesIdx, String inAnswerText )
		{
			return mImpl.GetAnswerChoiceIdx( inQuesIdx, inAnswerText );
		}

		public int GetAnswerChoiceIdxByCode( int inQuesIdx, String inAnswerCode )
		{
			return mImpl.GetAnswerChoiceIdxByCode( inQuesIdx, inAnswerCode );
		}

		/// <summary>
		/// Reads one choice value; the Iter forms add an int or string iteration.
		/// </summary>
		public DVar AnswerChoice(int inQuesIdx, int inChoiceIdx)
		{
			return mImpl.AnswerChoice(inQuesIdx, inChoiceIdx);
		}

		/// <summary>
		/// Choice answered checks come in plain, int-iteration and string-iteration forms.
		/// </summary>
		public bool AnsweredChoice(int inQuesIdx, int inChoiceIdx)
		{
			return mImpl.AnsweredChoice(inQuesIdx, inChoiceIdx);
		}

		public bool AnsweredChoiceIter(int inQuesIdx, int inChoiceIdx, int inIterIdx)
		{
			return mImpl.AnsweredChoiceIter(inQuesIdx, inChoiceIdx, inIterIdx);
		}

		public bool AnsweredChoiceIter(int inQuesIdx, int inChoiceIdx, String inFullIteration)
		{
			return mImpl.AnsweredChoiceIter(inQuesIdx, inChoiceIdx, inFullIteration);
		}

		public DVar AnswerChoiceIter(int inQuesIdx, int inChoiceIdx, int inIter)
		{
			return mImpl.AnswerChoiceIter(inQuesIdx, inChoiceIdx, inIter);
		}

		public DVar AnswerChoiceIter(int inQuesIdx, int inChoiceIdx, String inIter)
		{
			return mImpl.AnswerChoiceIter(inQuesIdx, inChoiceIdx, inIter);
		}

		/// <summary>
		/// Selection reads take a topic and a choice index, plus an iteration in the Iter forms.
		/// </summary>
		public DVar AnswerChoiceSelection(int inQuesIdx, int inTopicIdx, int inChoiceIdx)
		{
			return mImpl.AnswerChoiceSelection(inQuesIdx, inTopicIdx, inChoiceIdx);
		}

		public DVar AnswerChoiceSelectionIter(int inQuesIdx, int inTopicIdx, int inChoiceIdx, int inIter)
		{
			return mImpl.AnswerChoiceSelectionIter(inQuesIdx, inTopicIdx, inChoiceIdx, inIter);
		}

		public DVar AnswerChoiceSelectionIter(int inQuesIdx, int inTopicIdx, int inChoiceIdx, string inIter)
		{
			return mImpl.AnswerChoiceSelectionIter(inQuesIdx, inTopicIdx, inChoiceIdx, inIter);
		}

		/// <summary>
		/// The code of the answer at the given index comes from mImpl.
		/// </summary>
		public String AnswerCode(int inQuesIdx, int inAnswerIdx)
		{
			return mImpl.AnswerCode(inQuesIdx, inAnswerIdx);
		}

		/// <summary>
		/// The other-specify checks are answered by mImpl for the given question or answer index.
		/// </summary>
		public bool HasOtherSpec(int inQuesIdx)
		{
			return mImpl.HasOtherSpec(inQuesIdx);
		}

		public bool IsOtherSpec(int inQuesIdx, int inAnsIdx)
		{
			return mImpl.IsOtherSpec(inQuesIdx, inAnsIdx);
		}

		/// <summary>
		/// Selected-text readers come in plain, int-iteration and string-iteration forms. A further
		/// set adds inUseOtherSpecText, which is passed straight through.
		/// </summary>
		public String SelectedAnswerText(int inQuesIdx)
		{
			return mImpl.SelectedAnswerText(inQuesIdx);
		}

		public String SelectedAnswerTextIter(int inQuesIdx, int inIter)
		{
			return mImpl.SelectedAnswerTextIter(inQuesIdx, inIter);
		}

		public String SelectedAnswerTextIter(int inQuesIdx, String inIter )
		{
			return mImpl.SelectedAnswerTextIter( inQuesIdx, inIter );
		}

		public String SelectedAnswerText(int inQuesIdx, bool inUseOtherSpecText)
		{
			return mImpl.SelectedAnswerText(inQuesIdx, inUseOtherSpecText);
		}

		public String SelectedAnswerTextIter(int inQuesIdx, int inIter, bool inUseOtherSpecText)
		{
			return mImpl.SelectedAnswerTextIter(inQuesIdx, inIter, inUseOtherSpecText);
		}

		public String SelectedAnswerTextIter(int inQuesIdx, String inIter, bool inUseOtherSpecText)
		{
			return mImpl.SelectedAnswerTextIter(inQuesIdx, inIter, inUseOtherSpecText);
		}

		/// <summary>
		/// Per-choice selected text; the Iter forms append the iteration.
		/// </summary>
		public String SelectedAnswerChoiceText(int inQuesIdx, int inChoiceIdx)
		{
			return mImpl.SelectedAnswerChoiceText(inQuesIdx, inChoiceIdx);
		}

		public String SelectedAnswerChoiceTextIter(int inQuesIdx, int inChoiceIdx, int inIter)
		{
			return mImpl.SelectedAnswerChoiceTextIter(inQuesIdx, inChoiceIdx, inIter);
		}

		public String SelectedAnswerChoiceTextIter(int inQuesIdx, int inChoiceIdx, String inIter)
		{
			return mImpl.SelectedAnswerChoiceTextIter(inQuesIdx, inChoiceIdx, inIter);
		}

		/// <summary>
		/// The selected code readers have no iteration forms in this class.
		/// </summary>
		public String SelectedAnswerCode(int inQuesIdx)
		{
			return mImpl.SelectedAnswerCode(inQuesIdx);
		}

		public String SelectedAnswerChoiceCode(int inQuesIdx, int inChoiceIdx)
		{
			return mImpl.SelectedAnswerChoiceCode(inQuesIdx, inChoiceIdx);
		}

		/// <summary>
		/// Reads the text of the answer at the given index.
		/// </summary>
		public String AnswerText(int inQuesIdx, int inAnswerIdx)
		{
			return mImpl.AnswerText(inQuesIdx, inAnswerIdx);
		}

		/// <summary>
		/// Additional text is read at three levels: question, answer identifier and topic. Each has
		/// int and string iteration forms that call the matching mImpl overloads.
		/// </summary>
		public String AdditionalText(int inQuesIdx)
		{
			return mImpl.AdditionalText(inQuesIdx);
		}

		public String AdditionalTextIter(int inQuesIdx, int inIter)
		{
			return mImpl.AdditionalTextIter(inQuesIdx, inIter);
		}

		public String AdditionalTextIter(int inQuesIdx, String inIter)
		{
			return mImpl.AdditionalTextIter(inQuesIdx, inIter);
		}

		public String AdditionalAnswerText(int inQuesIdx, String inAnswerIdentifier)
		{
			return mImpl.AdditionalAnswerText(inQuesIdx, inAnswerIdentifier);
		}

		public String AdditionalAnswerTextIter(int inQuesIdx, String inAnswerIdentifier, int inIter)
		{
			return mImpl.AdditionalAnswerTextIter(inQuesIdx, inAnswerIdentifier, inIter);
		}

		public String AdditionalAnswerTextIter(int inQuesIdx, String inAnswerIdentifier, String inIter)
		{
			return mImpl.AdditionalAnswerTextIter(inQuesIdx, inAnswerIdentifier, inIter);
		}

		public String TopicAdditionalText(int inQuesIdx, int inTopicIndex)
		{
			return mImpl.TopicAdditionalText(inQuesIdx, inTopicIndex);
		}

		public String TopicAdditionalTextIter(int inQuesIdx, int inTopicIndex, String inIter)
		{
			return mImpl.TopicAdditionalTextIter(inQuesIdx, inTopicIndex, inIter);
		}

		public String TopicAdditionalTextIter(int inQuesIdx, int inTopicIndex, int inIter)
		{
			return mImpl.TopicAdditionalTextIter(inQuesIdx, inTopicIndex, inIter);
		}

		/// <summary>
		/// The choice form takes topic and answer identifier; the iteration comes last.
		/// </summary>
		public String ChoiceAdditionalAnswerText(int inQuesIdx, int inTopicIndex, String inAnswerIdentifier)
		{
			return mImpl.ChoiceAdditionalAnswerText(inQuesIdx, inTopicIndex, inAnswerIdentifier);
		}

		public String ChoiceAdditionalAnswerTextIter(int inQuesIdx, int inTopicIndex, String inAnswerIdentifier, String inIter)
		{
			return mImpl.ChoiceAdditionalAnswerTextIter(inQuesIdx, inTopicIndex, inAnswerIdentifier, inIter);
		}

		public String ChoiceAdditionalAnswerTextIter(int inQuesIdx, int inTopicIndex, String inAnswerIdentifier, int inIter)
		{
			return mImpl.ChoiceAdditionalAnswerTextIter(inQuesIdx, inTopicIndex, inAnswerIdentifier, inIter);
		}

		/// <summary>
		/// DVar counterpart of AdditionalText, in the same three iteration forms.
		/// </summary>
		public DVar AdditionalValue(int inQuesIdx)
		{
			return mImpl.AdditionalValue(inQuesIdx);
		}

		public DVar AdditionalValueIter(int inQuesIdx, int inIter)
		{
			return mImpl.AdditionalValueIter(inQuesIdx, inIter);
		}

		public DVar AdditionalValueIter(int inQuesIdx, String inIter)
		{
			return mImpl.AdditionalValueIter(inQuesIdx, inIter);
		}

		/// <summary>
		/// The question's answer as a DVar, produced by mImpl.
		/// </summary>
		public DVar Answer(int inQuesIdx)
		{
			return mImpl.Answer(inQuesIdx);
		}

		public DVar AnswerIter(int inQuesIdx, int inIter)
		{
			return mImpl.AnswerIter(inQuesIdx, inIter);
		}

		/// <summary>
		/// The order differs from the other Iter overloads: inAllowNullAnswer comes before the
		/// iteration string.
		/// </summary>
		public DVar AnswerIter(int inQuesIdx, bool inAllowNullAnswer, string inIter)
		{
			return mImpl.AnswerIter(inQuesIdx, inAllowNullAnswer, inIter);
		}

		public DVar AnswerIter(int inQuesIdx, string inIter)
		{
			return mImpl.AnswerIter(inQuesIdx, inIter);
		}

		/// <summary>
		/// Total and visible counts are separate mImpl calls; no visible count is derived here from
		/// the visibility queries.
		/// </summary>
		public int GetTopicCount(int inQuesIdx)
		{
			return mImpl.GetTopicCount(inQuesIdx);
		}

		public int GetVisibleTopicCount(int inQuesIdx)
		{
			return mImpl.GetVisibleTopicCount(inQuesIdx);
		}

		public int GetAnswerCount(int inQuesIdx)
		{
			return mImpl.GetAnswerCount(inQuesIdx);
		}

		public int GetVisibleAnswerCount(int inQuesIdx)
		{
			return mImpl.GetVisibleAnswerCount(inQuesIdx);
		}

		/// <summary>
		/// Survey and surveyor details are read-only views of mImpl, fetched on each access.
		/// </summary>
		public DVar SurveyName { get { return mImpl.SurveyName; } }

		public DVar SurveyDescription { get { return mImpl.SurveyDescription; } }

		public Guid SurveyID { get { return mImpl.SurveyID; } }

		public eULSurveyMode SurveyMode { get { return mImpl.SurveyMode; } }

		public DVar SurveyClientData { get { return mImpl.SurveyClientData; } }

		public DVar SurveyorExtRefID { get { return mImpl.SurveyorExtRefID; } }

		public DVar SurveyorName { get { return mImpl.SurveyorName; } }

		public DVar SurveyorFirstName { get { return mImpl.SurveyorFirstName; } }

		public DVar SurveyorLastName { get { return mImpl.SurveyorLastName; } }

		public DVar Ticket { get { return mImpl.Ticket; } }

		/// <summary>
		/// Looks up one subject property by name.
		/// </summary>
		public DVar SubjectProp(String inPropName)
		{
			return mImpl.SubjectProp(inPropName);
		}

		/// <summary>
		/// The subject property sets are returned as mImpl provides them. The external form adds a
		/// store ID, sub-store and user key.
		/// </summary>
		public ISubjectProps GetSubjectProps()
		{
			return mImpl.GetSubjectProps();
		}

		public IBaseSubjectProps GetBaseSubjectProps()
		{
			return mImpl.GetBaseSubjectProps();
		}

		public ISubjectProps GetExternalSubjectProps(int inStoreID, string inSubStore, string inUserUnique)
		{
			return mImpl.GetExternalSubjectProps(inStoreID, inSubStore, inUserUnique);
		}

		/// <summary>
		/// Looks up one external parameter by name.
		/// </summary>
		public DVar ExternParam( String inParamName )
		{
			return mImpl.ExternParam( inParamName );
		}

		/// <summary>
		/// InputParams is exposed through the read-only interface and OutputParams through the
		/// writable one.
		/// </summary>
		public IVariablesRO InputParams { get { return mImpl.InputParams; } }

		public IVariables OutputParams { get { return mImpl.OutputParams; } }

		/// <summary>
		/// Returns the IVariables object mImpl creates.
		/// </summary>
		public IVariables CreateVars()
		{
			return mImpl.CreateVars();
		}

		/// <summary>
		/// The one-argument form calls mImpl's one-argument overload, so no store ID is filled in
		/// here.
		/// </summary>
		public void SetSubjectLocationID(int inLocationID, int inLocationStoreID)
		{
			mImpl.SetSubjectLocationID(inLocationID, inLocationStoreID);
		}

		public void SetSubjectLocationID(int inLocationID)
		{
			mImpl.SetSubjectLocationID(inLocationID);
		}

		/// <summary>
		/// Location props for the current subject, or for a given location ID, come from mImpl.
		/// </summary>
		public ILocationProps GetLocationProps()
		{
			return mImpl.GetLocationProps();
		}

		public ILocationProps FindLocationByID(int inLocationID)
		{
			return mImpl.FindLocationByID(inLocationID);
		}

		/// <summary>
		/// Read-write string properties store their values in mImpl.
		/// </summary>
		public String SubjectData
		{
			get { return mImpl.SubjectData; }
			set { mImpl.SubjectData = value; }
		}

		public String ExtRefNum
		{
			get { return mImpl.ExtRefNum; }
			set { mImpl.ExtRefNum = value; }
		}

		/// <summary>
		/// The Visit* values are DVars stored in mImpl. Setting one here does not update the others
		/// from this class.
		/// </summary>
		public DVar VisitStart
		{
			get { return mImpl.VisitStart; }
			set { mImpl.VisitStart = value; }
		}

		public DVar VisitEnd
		{
			get { return mImpl.VisitEnd; }
			set { mImpl.VisitEnd = value; }
		}

		public DVar VisitDay
		{
			get { return mImpl.VisitDay; }
			set { mImpl.VisitDay = value; }
		}

		public DVar VisitEndDay
		{
			get { return mImpl.VisitEndDay; }
			set { mImpl.VisitEndDay = value; }
		}

		public DVar VisitStartDay
		{
			get { return mImpl.VisitStartDay; }
			set { mImpl.VisitStartDay = value; }
		}

		/// <summary>
		/// The timestamps are read-only here.
		/// </summary>
		public DVar TimeStamp { get { return mImpl.TimeStamp; } }

		public DVar SubmitTime { get { return mImpl.SubmitTime; } }

		public DVar UploadTime { get { return mImpl.UploadTime; } }

		/// <summary>
		/// A double property, stored in mImpl; no decimal conversion applies to it.
		/// </summary>
		public double QAScore
		{
			get { return mImpl.QAScore; }
			set { mImpl.QAScore = value; }
		}

		/// <summary>
		/// The setter replaces the whole comment; AppendSurveyorComment below adds to it instead.
		/// </summary>
		public String SurveyorComment
		{
			get { return mImpl.SurveyorComment; }
			set { mImpl.SurveyorComment = value; }
		}

		/// <summary>
		/// Read-write pass-through stored in mImpl.
		/// </summary>
		public string FreeScenarioName
		{
			get { return mImpl.FreeScenarioName; }
			set { mImpl.FreeScenarioName = value; }
		}

		/// <summary>
		/// Adds to the surveyor comment through mImpl.
		/// </summary>
		public void AppendSurveyorComment(String inAddition)
		{
			mImpl.AppendSurveyorComment(inAddition);
		}

		/// <summary>
		/// Chapter visibility is read and set by chapter index through mImpl.
		/// </summary>
		public bool IsChapterVisible(int inChapterIdx)
		{
			return mImpl.IsChapterVisible(inChapterIdx);
		}

		public void SetChapterVisible(int inChapterIdx, bool inShow)
		{
			mImpl.SetChapterVisible(inChapterIdx, inShow);
		}

		/// <summary>
		/// Chapter lookups return IChapterInfo objects from mImpl, by index, by question or as the
		/// root.
		/// </summary>
		public IChapterInfo GetChapter(int inChapterIdx)
		{
			return mImpl.GetChapter(inChapterIdx);
		}

		public IChapterInfo QuestionChapter(int inQuesIdx)
		{
			return mImpl.QuestionChapter(inQuesIdx);
		}

		public IChapterInfo GetRootChapter()
		{
			return mImpl.GetRootChapter();
		}

		/// <summary>
		/// The random order for the given chapter index comes from mImpl.
		/// </summary>
		public int[] GetChaptersRandomOrder(int inChapterIndex)
		{
			return mImpl.GetChaptersRandomOrder(inChapterIndex);
		}

		/// <summary>
		/// Whole-survey listings of chapters and questions.
		/// </summary>
		public IChapterInfo[] GetAllChapters()
		{
			return mImpl.GetAllChapters();
		}

		public int[] GetAllQuestions()
		{
			return mImpl.GetAllQuestions();
		}

		/// <summary>
		/// The not-completed chapters as objects or as one string; both come from mImpl.
		/// </summary>
		public IChapterInfo[] GetNotCompletedChapters()
		{
			return mImpl.GetNotCompletedChapters();
		}

		public string GetNotCompletedChaptersAsString()
		{
			return mImpl.GetNotCompletedChaptersAsString();
		}

		/// <summary>
		/// Takes no arguments; the work happens in mImpl.
		/// </summary>
		public void UpdateTOC()
		{
			mImpl.UpdateTOC();
		}

		/// <summary>
		/// Attachment lookups by name return a string, a string ID or a presence flag.
		/// </summary>
		public string GetAttachment(string inAttachmentName)
		{
			return mImpl.GetAttachment(inAttachmentName);
		}

		public string GetAttachmentID(String inAttachmentName)
		{
			return mImpl.GetAttachmentID(inAttachmentName);
		}

		public bool HasAttachment(String inAttachmentName)
		{
			return mImpl.HasAttachment(inAttachmentName);
		}

		/// <summary>
		/// Runs function inFunctionCode of the named attachment. ExtFuncArray is the
		/// array-returning form with the same arguments.
		/// </summary>
		public DVar ExtFunc(string inAttachmentName, int inFunctionCode, params DVar[] inParams)
		{
			return mImpl.ExtFunc(inAttachmentName, inFunctionCode, inParams);
		}

		public DVar[] ExtFuncArray(string inAttachmentName, int inFunctionCode, params DVar[] inParams)
		{
			return mImpl.ExtFuncArray(inAttachmentName, inFunctionCode, inParams);
		}

		/// <summary>
		/// File attaching comes in File and Copy forms, each with a short overload and one that
		/// adds description, name and a link-to-question flag.
		/// </summary>
		public bool AttachFile(string inFilePath)
		{
			return mImpl.AttachFile(inFilePath);
		}

		public bool AttachCopy(string inFilePath)
		{
			return mImpl.AttachCopy(inFilePath);
		}

		public bool AttachFile(string inFilePath, string inDesc, string inName, bool inLinkToQuestion)
		{
			return mImpl.AttachFile(inFilePath, inDesc, inName, inLinkToQuestion);
		}

		public bool AttachCopy(string inFilePath, string inDesc, string inName, bool inLinkToQuestion)
		{
			return mImpl.AttachCopy(inFilePath, inDesc, inName, inLinkToQuestion);
		}

		/// <summary>
		/// Link attachments take the link, description, name, link flag and an extension string.
		/// </summary>
		public bool AttachLink(String inLink, String inDesc, String inName, bool inLinkToQuestion, String inExt)
		{
			return mImpl.AttachLink(inLink, inDesc, inName, inLinkToQuestion, inExt);
		}

		/// <summary>
		/// Fills the list from the named list through mImpl.
		/// </summary>
		public int FillFromUL(IListSource ioList, string inListName)
		{
			return mImpl.FillFromUL(ioList, inListName);
		}

		/// <summary>
		/// Attachment table queries differ only in the trailing group argument.
		/// </summary>
		public ITable GetTableFromAttachment(string inAttachmentName, 
			string inDBPass, string inTable, string inColumns, string inWhere,
			string inOrder)
		{
			return mImpl.GetTableFromAttachment(inAttachmentName, 
				inDBPass, inTable, inColumns, inWhere, inOrder);
		}

		public ITable GetTableFromAttachment(string inAttachmentName, 
			string inDBPass, string inTable, string inColumns, string inWhere,
			string inOrder, string inGroup)
		{
			return mImpl.GetTableFromAttachment(inAttachmentName, 
				inDBPass, inTable, inColumns, inWhere, inOrder, inGroup);
		}

		/// <summary>
		/// The attachment fill forms take text and value expressions plus where and order; the
		/// longer one adds inGroup and inDefaultGroupBy.
		/// </summary>
		public int FillFromAttachment(IListSource ioList, string inAttachmentName, 
			string inDBPass, string inTable, string inTextExp, string inValExp, string inWhere,
			string inOrder)
		{
			return mImpl.FillFromAttachment(ioList, inAttachmentName,
				inDBPass, inTable, inTextExp, inValExp, inWhere, inOrder);
		}

		public int FillFromAttachment(IListSource ioList, string inAttachmentName, 
			string inDBPass, string inTable, string inTextExp, string inValExp, string inWhere,
			string inOrder, string inGroup, bool inDefaultGroupBy)
		{
			return mImpl.FillFromAttachment(ioList, inAttachmentName,
				inDBPass, inTable, inTextExp, inValExp, inWhere, inOrder, inGroup, inDefaultGroupBy);
		}

		/// <summary>
		/// Location tables: no arguments, then columns/where/order, then with inGroup.
		/// </summary>
		public ITable GetTableFromLocation()
		{
			return mImpl.GetTableFromLocation();
		}

		public ITable GetTableFromLocation(string inColumns, string inWhere,
			string inOrder)
		{
			return mImpl.GetTableFromLocation(inColumns, inWhere, inOrder);
		}

		public ITable GetTableFromLocation(string inColumns, string inWhere,
			string inOrder, string inGroup)
		{
			return mImpl.GetTableFromLocation(inColumns, inWhere, inOrder, inGroup);
		}

		/// <summary>
		/// The FillFromLocation overloads are told apart by argument count. Two strings mean where
		/// and order; four add text and value expressions in front.
		/// </summary>
		public int FillFromLocation(IListSource ioList)
		{
			return mImpl.FillFromLocation(ioList);
		}

		/// <summary>
		/// The Filter forms compare inFilterColumn against inCompare. The longer form adds text and
		/// value expressions first.
		/// </summary>
		public int FillFromLocationFilter(IListSource ioList, string inFilterColumn, DVar inCompare)
		{
			return mImpl.FillFromLocationFilter(ioList, inFilterColumn, inCompare);
		}

		public int FillFromLocationFilter(IListSource ioList, string inTextExp, string inValExp, string inFilterColumn, DVar inCompare)
		{
			return mImpl.FillFromLocationFilter(ioList, inTextExp, inValExp, inFilterColumn, inCompare);
		}

		public int FillFromLocationGroup(IListSource ioList, string inGroup)
		{
			return mImpl.FillFromLocationGroup(ioList, inGroup);
		}

		public int FillFromLocation(IListSource ioList, string inWhere,
			string inOrder)
		{
			return mImpl.FillFromLocation(ioList, inWhere, inOrder);
		}

		public int FillFromLocation(IListSource ioList,
			string inTextExp, string inValExp, string inWhere,
			string inOrder)
		{
			return mImpl.FillFromLocation(ioList, inTextExp, inValExp, inWhere, inOrder);
		}

		public int FillFromLocation(IListSource ioList,
			string inTextExp, string inValExp, string inWhere,
			string inOrder, string inGroup, bool inDefaultGroupBy)
		{
			return mImpl.FillFromLocation(ioList, inTextExp, inValExp, inWhere, inOrder, inGroup, inDefaultGroupBy);
		}

		/// <summary>
		/// Store queries are keyed by store name. The last two FillFromStore overloads instead take
		/// a numeric store ID and a sub-store name.
		/// </summary>
		public ITable GetTableFromStore(string inStoreName)
		{
			return mImpl.GetTableFromStore(inStoreName);
		}

		public ITable GetTableFromStore(string inStoreName,
			string inColumns, string inWhere,
			string inOrder)
		{
			return mImpl.GetTableFromStore(inStoreName, inColumns, inWhere, inOrder);
		}
		
		public ITable GetTableFromStore(string inStoreName,
			string inColumns, string inWhere,
			string inOrder, string inGroup)
		{
			return mImpl.GetTableFromStore(inStoreName, inColumns, inWhere, inOrder, inGroup);
		}

		/// <summary>
		/// The name-keyed fill overloads mirror the location ones: plain, filter, group,
		/// where/order, expressions, and expressions with group.
		/// </summary>
		public int FillFromStore(IListSource ioList, string inStoreName)
		{
			return mImpl.FillFromStore(ioList, inStoreName);
		}

		public int FillFromStoreFilter(IListSource ioList, string inStoreName,
			string inFilterColumn, DVar inCompare)
		{
			return mImpl.FillFromStoreFilter(ioList, inStoreName, inFilterColumn, inCompare);
		}

		public int FillFromStoreFilter(IListSource ioList, string inStoreName,
			string inTextExp, string inValExp,
			string inFilterColumn, DVar inCompare)
		{
			return mImpl.FillFromStoreFilter(ioList, inStoreName,
				inTextExp, inValExp, inFilterColumn, inCompare);
		}

		public int FillFromStoreGroup(IListSource ioList, string inStoreName,
			string inGroup)
		{
			return mImpl.FillFromStoreGroup(ioList, inStoreName, inGroup);
		}

		public int FillFromStore(IListSource ioList, string inStoreName,
			string inWhere, string inOrder)
		{
			return mImpl.FillFromStore(ioList, inStoreName, inWhere, inOrder);
		}

		public int FillFromStore(IListSource ioList, string inStoreName,
			string inTextExp, string inValExp, string inWhere,
			string inOrder)
		{
			return mImpl.FillFromStore(ioList, inStoreName,
				inTextExp, inValExp, inWhere, inOrder);
		}

		public int FillFromStore(IListSource ioList, string inStoreName,
			string inTextExp, string inValExp, string inWhere,
			string inOrder, string inGroup, bool inDefaultGroupBy)
		{
			return mImpl.FillFromStore(ioList, inStoreName,
				inTextExp, inValExp, inWhere, inOrder, inGroup, inDefaultGroupBy);
		}

		/// <summary>
		/// Keyed by numeric ID plus sub-store. The eight-argument form adds inGroup but has no
		/// default-group-by flag.
		/// </summary>
		public int FillFromStore(IListSource ioList, int inStoreID, string inSubStore,
			string inTextExp, string inValExp, string inWhere,
			string inOrder)
		{
			return mImpl.FillFromStore(ioList, inStoreID, inSubStore,
				inTextExp, inValExp, inWhere, inOrder);
		}

		public int FillFromStore(IListSource ioList, int inStoreID, string inSubStore,
			string inTextExp, string inValExp, string inWhere,
			string inOrder, string inGroup)
		{
			return mImpl.FillFromStore(ioList, inStoreID, inSubStore,
				inTextExp, inValExp, inWhere, inOrder, inGroup);
		}

		/// <summary>
		/// Subject-store tables follow the same three shapes as location tables.
		/// </summary>
		public ITable GetTableFromSubjectStore()
		{
			return mImpl.GetTableFromSubjectStore();
		}

		public ITable GetTableFromSubjectStore(string inColumns, string inWhere,
			string inOrder)
		{
			return mImpl.GetTableFromSubjectStore(inColumns, inWhere, inOrder);
		}

		
		public ITable GetTableFromSubjectStore(string inColumns, string inWhere,
			string inOrder, string inGroup)
		{
			return mImpl.GetTableFromSubjectStore(inColumns, inWhere, inOrder, inGroup);
		}

		/// <summary>
		/// The subject-store fill overloads mirror the location fill overloads with the same
		/// argument shapes.
		/// </summary>
		public int FillFromSubjectStore(IListSource ioList)
		{
			return mImpl.FillFromSubjectStore(ioList);
		}

		public int FillFromSubjectStoreFilter(IListSource ioList, 
			string inFilterColumn, DVar inCompare)
		{
			return mImpl.FillFromSubjectStoreFilter(ioList, inFilterColumn, inCompare);
		}

		public int FillFromSubjectStoreFilter(IListSource ioList, 
			string inTextExp, string inValExp, 
			string inFilterColumn, DVar inCompare)
		{
			return mImpl.FillFromSubjectStoreFilter(ioList, 
				inTextExp, inValExp,
				inFilterColumn, inCompare);
		}

		public int FillFromSubjectStoreGroup(IListSource ioList, string inGroup)
		{
			return mImpl.FillFromSubjectStoreGroup(ioList, inGroup);
		}

		public int FillFromSubjectStore(IListSource ioList, 
			string inWhere, string inOrder)
		{
			return mImpl.FillFromSubjectStore(ioList, inWhere, inOrder);
		}

		public int FillFromSubjectStore(IListSource ioList, 
			string inTextExp, string inValExp, string inWhere,
			string inOrder)
		{
			return mImpl.FillFromSubjectStore(ioList, 
				inTextExp, inValExp,
				inWhere, inOrder);
		}

		public int FillFromSubjectStore(IListSource ioList, 
			string inTextExp, string inValExp, string inWhere,
			string inOrder, string inGroup, bool inDefaultGroupBy)
		{
			return mImpl.FillFromSubjectStore(ioList, 
				inTextExp, inValExp,
				inWhere, inOrder, inGroup, inDefaultGroupBy);
		}

		/// <summary>
		/// Resets one question through mImpl.
		/// </summary>
		public void ResetQuestion(int inQuesIdx)
		{
			mImpl.ResetQuestion(inQuesIdx);
		}

		/// <summary>
		/// Returns a new IListSource from mImpl, for passing to the Fill members.
		/// </summary>
		public IListSource CreateEmptyList()
		{
			return mImpl.CreateEmptyList();
		}

		/// <summary>
		/// Parent is whatever mImpl reports. This wrapper does not substitute itself.
		/// </summary>
		public IUserAccessiable Parent { get { return mImpl.Parent; } }

		/// <summary>
		/// GetSerial and TryGetSerial call separate mImpl members. How each handles a port that
		/// cannot be opened is decided there.
		/// </summary>
		public ISerial GetSerial(String inPort)
		{
			return mImpl.GetSerial(inPort);
		}

		public ISerial TryGetSerial(String inPort)
		{
			return mImpl.TryGetSerial(inPort);
		}

		/// <summary>
		/// The user-chosen attachment forms take a prompt instead of a path; their long forms add
		/// description, name and link flag.
		/// </summary>
		public bool AttachUserFile(string inPrompt)
		{
			return mImpl.AttachUserFile(inPrompt);
		}

		public bool AttachUserCopy(String inPrompt)
		{
			return mImpl.AttachUserCopy(inPrompt);
		}

		public bool AttachUserFile(string inPrompt, string inDesc, string inName, bool inLinkToQuestion)
		{
			return mImpl.AttachUserFile(inPrompt, inDesc, inName, inLinkToQuestion);
		}

		public bool AttachUserCopy(string inPrompt, string inDesc, string inName, bool inLinkToQuestion)
		{
			return mImpl.AttachUserCopy(inPrompt, inDesc, inName, inLinkToQuestion);
		}

		/// <summary>
		/// The CreateAttachment overloads are told apart by argument count and type. One string is
		/// a directory, two strings are description and name, and four arguments are all of these
		/// plus the link flag.
		/// </summary>
		public string CreateAttachment()
		{
			return mImpl.CreateAttachment();
		}

		public string CreateAttachment(string inDir)
		{
			return mImpl.CreateAttachment(inDir);
		}

		public string CreateAttachment(string inDesc, string inName)
		{
			return mImpl.CreateAttachment(inDesc, inName);
		}

		public string CreateAttachment(String inDir, String inDesc, String inName, bool inLinkToQuestion)
		{
			return mImpl.CreateAttachment(inDir, inDesc, inName, inLinkToQuestion);
		}

		/// <summary>
		/// Attached-file listings come for the whole interview or for one question, with int and
		/// string iteration forms.
		/// </summary>
		public string[] GetAttachedFiles()
		{
			return mImpl.GetAttachedFiles();
		}

		public string[] GetAttachedFilesNames()
		{
			return mImpl.GetAttachedFilesNames();
		}

		public int GetAttachedFilesCount()
		{
			return mImpl.GetAttachedFilesCount();
		}

		public string[] GetAttachedFiles(int inQuesIndex)
		{
			return mImpl.GetAttachedFiles(inQuesIndex);
		}

		public string[] GetAttachedFilesIter(int inQuesIndex, int inIterationIndex)
		{
			return mImpl.GetAttachedFilesIter(inQuesIndex, inIterationIndex);
		}

		public string[] GetAttachedFilesIter(int inQuesIndex, string inIterationValue)
		{
			return mImpl.GetAttachedFilesIter(inQuesIndex, inIterationValue);
		}

		public string[] GetAttachedFilesNames(int inQuesIndex)
		{
			return mImpl.GetAttachedFilesNames(inQuesIndex);
		}

		public string[] GetAttachedFilesNamesIter(int inQuesIndex, int inIterationIndex)
		{
			return mImpl.GetAttachedFilesNamesIter(inQuesIndex, inIterationIndex);
		}

		public string[] GetAttachedFilesNamesIter(int inQuesIndex, string inIterationValue)
		{
			return mImpl.GetAttachedFilesNamesIter(inQuesIndex, inIterationValue);
		}

		/// <summary>
		/// Counts are separate mImpl calls, not the lengths of the arrays above.
		/// </summary>
		public int GetAttachedFilesCount(int inQuesIndex)
		{
			return mImpl.GetAttachedFilesCount(inQuesIndex);
		}

		public int GetAttachedFilesCountIter(int inQuesIndex, int inIterationIndex)
		{
			return mImpl.GetAttachedFilesCountIter(inQuesIndex, inIterationIndex);
		}

		public int GetAttachedFilesCountIter(int inQuesIndex, string inIterationValue)
		{
			return mImpl.GetAttachedFilesCountIter(inQuesIndex, inIterationValue);
		}

		/// <summary>
		/// Looks up an attachment by name.
		/// </summary>
		public String GetAttachmentByName(String inName)
		{
			return mImpl.GetAttachmentByName(inName);
		}

		/// <summary>
		/// Size and recording length of the named attachment, in the units the method names give.
		/// </summary>
		public int GetAttachmentSizeInKB(string inAttachName)
		{
			return mImpl.GetAttachmentSizeInKB(inAttachName);
		}

		public int GetRecordingLengthInSeconds(string inAttachName)
		{
			return mImpl.GetRecordingLengthInSeconds(inAttachName);
		}

		/// <summary>
		/// Removes by file or by name, through two separate mImpl members.
		/// </summary>
		public void RemoveAttachment(string inFile)
		{
			mImpl.RemoveAttachment(inFile);
		}

        public void RemoveAttachmentByName(String inName)
		{
			mImpl.RemoveAttachmentByName(inName);
		}

		/// <summary>
		/// The URL is passed through, and mImpl's result is returned.
		/// </summary>
		public bool BrowseTo(string inURL)
		{
			return mImpl.BrowseTo(inURL);
		}

		/// <summary>
		/// Passes -1 as the question index to return to. RedirectTo(url) is exactly RedirectTo(url,
		/// -1).
		/// </summary>
		public void RedirectTo(string inURL)
		{
			mImpl.RedirectTo(inURL, -1);
		}

		/// <summary>
		/// The question index is forwarded unchanged.
		/// </summary>
		public void RedirectTo(String inURL, int inQuestionIndexToReturnTo)
		{
			mImpl.RedirectTo(inURL, inQuestionIndexToReturnTo);
		}

		/// <summary>
		/// RunProcess and RunFile take the same arguments but call separate mImpl members.
		/// </summary>
		public bool RunProcess(string inFile, string inParams)
		{
			return mImpl.RunProcess(inFile, inParams);
		}

		public bool RunFile(string inFile, string inParams)
		{
			return mImpl.RunFile(inFile, inParams);
		}

		/// <summary>
		/// The camera choice is passed as the flag.
		/// </summary>
		public bool SnapPicture(bool inFrontCamera)
		{
			return mImpl.SnapPicture(inFrontCamera);
		}

		/// <summary>
		/// Passes false for inShowControls. This overload therefore equals the four-argument form
		/// with inShowControls set to false.
		/// </summary>
		public string StartFrontFacingCameraAttachment(string inAttachmentNameToCapture, string inVideoAttachment, long inVideoAttachmentLength)
		{
			return mImpl.StartFrontFacingCameraAttachment(inAttachmentNameToCapture, inVideoAttachment, false, inVideoAttachmentLength);
		}

		/// <summary>
		/// Same false default for inShowControls as the attachment form.
		/// </summary>
		public string StartFrontFacingCameraLocalPath(string inAttachmentNameToCapture, string inVideoAttachmentPath, long inVideoAttachmentLength)
		{
			return mImpl.StartFrontFacingCameraLocalPath(inAttachmentNameToCapture, inVideoAttachmentPath, false, inVideoAttachmentLength);
		}

		/// <summary>
		/// The long forms pass inShowControls through as given.
		/// </summary>
		public string StartFrontFacingCameraAttachment(string inAttachmentNameToCapture, string inVideoAttachment, bool inShowControls, long inVideoAttachmentLength)
		{
			return mImpl.StartFrontFacingCameraAttachment(inAttachmentNameToCapture, inVideoAttachment, inShowControls, inVideoAttachmentLength);
		}

		public string StartFrontFacingCameraLocalPath(string inAttachmentNameToCapture, string inVideoAttachmentPath, bool inShowControls, long inVideoAttachmentLength)
		{
			return mImpl.StartFrontFacingCameraLocalPath(inAttachmentNameToCapture, inVideoAttachmentPath, inShowControls, inVideoAttachmentLength);
		}

		/// <summary>
		/// The short marker form calls mImpl's two-argument overload; no colors are filled in here.
		/// </summary>
		public IMapMarker CreateMapMarker(ISimpleCoordinates inPosition, string inText, int inBackgroundColor, int inTextColor)
		{
			return mImpl.CreateMapMarker(inPosition, inText, inBackgroundColor, inTextColor);
		}

		public IMapMarker CreateMapMarker(ISimpleCoordinates inPosition, string inText)
		{
			return mImpl.CreateMapMarker(inPosition, inText);
		}

		/// <summary>
		/// Takes no arguments; the work happens in mImpl.
		/// </summary>
		public void ShowInterviewSummary()
		{
			mImpl.ShowInterviewSummary();
		}

		/// <summary>
		/// The two conversions are done in mImpl; neither builds nor parses text here.
		/// </summary>
		public String IntArrayToString(int[] inArray)
		{
			return mImpl.IntArrayToString(inArray);
		}

		public int[] StringToIntArray(string inString)
		{
			return mImpl.StringToIntArray(inString);
		}

		/// <summary>
		/// The location is stored in mImpl. ClearSubjectGPSLocation below is a separate call, so
		/// assigning null here is not routed through it.
		/// </summary>
		public ISimpleCoordinates SubjectGPSLocation
		{
			get { return mImpl.SubjectGPSLocation; }
			set { mImpl.SubjectGPSLocation = value; }
		}

		public bool SubjectHasFakeLocation { get { return mImpl.SubjectHasFakeLocation; } }

		public void ClearSubjectGPSLocation()
		{
			mImpl.ClearSubjectGPSLocation();
		}

		/// <summary>
		/// GPS answers come as single coordinates or params coordinate lists, each with int and
		/// string iteration forms.
		/// </summary>
		public void GPSSetAnswer(int inQuesIdx, ISimpleCoordinates inCoords)
		{
			mImpl.GPSSetAnswer(inQuesIdx, inCoords);
		}

		public void GPSSetAnswerIter(int inQuesIdx, int inIter, ISimpleCoordinates inCoords)
		{
			mImpl.GPSSetAnswerIter(inQuesIdx, inIter, inCoords);
		}

		public void GPSSetAnswerIter(int inQuesIdx, string inIter, ISimpleCoordinates inCoords)
		{
			mImpl.GPSSetAnswerIter(inQuesIdx, inIter, inCoords);
		}

		public void GPSSetAnswers(int inQuesIdx, params ISimpleCoordinates[] inCoords)
		{
			mImpl.GPSSetAnswers(inQuesIdx, inCoords);
		}

		public void GPSSetAnswersIter(int inQuesIdx, int inIter, params ISimpleCoordinates[] inCoords)
		{
			mImpl.GPSSetAnswersIter(inQuesIdx, inIter, inCoords);
		}

		public void GPSSetAnswersIter(int inQuesIdx, string inIter, params ISimpleCoordinates[] inCoords)
		{
			mImpl.GPSSetAnswersIter(inQuesIdx, inIter, inCoords);
		}

		/// <summary>
		/// The readers mirror the setters: single or array, plain or per iteration.
		/// </summary>
		public ISimpleCoordinates GPSAnswer(int inQuesIdx)
		{
			return mImpl.GPSAnswer(inQuesIdx);
		}

		public ISimpleCoordinates GPSAnswerIter(int inQuesIdx, int inIter)
		{
			return mImpl.GPSAnswerIter(inQuesIdx, inIter);
		}

		public ISimpleCoordinates GPSAnswerIter(int inQuesIdx, string inIter)
		{
			return mImpl.GPSAnswerIter(inQuesIdx, inIter);
		}

		public ISimpleCoordinates[] GPSAnswers(int inQuesIdx)
		{
			return mImpl.GPSAnswers(inQuesIdx);
		}

		public ISimpleCoordinates[] GPSAnswersIter(int inQuesIdx, int inIter)
		{
			return mImpl.GPSAnswersIter(inQuesIdx, inIter);
		}

		public ISimpleCoordinates[] GPSAnswersIter(int inQuesIdx, string inIter)
		{
			return mImpl.GPSAnswersIter(inQuesIdx, inIter);
		}

		/// <summary>
		/// Address lookup and reverse lookup both go through mImpl.
		/// </summary>
		public ISimpleCoordinates LocateAddress(string inAddress)
		{
			return mImpl.LocateAddress(inAddress);
		}

		public string[] GetAddressInfo(ISimpleCoordinates inCoords)
		{
			return mImpl.GetAddressInfo(inCoords);
		}

		/// <summary>
		/// Takes latitude first but calls CreateCoordinates with longitude first and a null
		/// address. For example, CreateCoords(32.1, 34.8) becomes CreateCoordinates(34.8, 32.1,
		/// null). Keep the swap if either signature changes.
		/// </summary>
		public ISimpleCoordinates CreateCoords(double inLatitude,
			double inLongitude)
		{
			return CreateCoordinates(inLongitude, inLatitude, null);
		}

		/// <summary>
		/// Degree/minute/second form with the same swap: the three latitude parts move after the
		/// three longitude parts, and the address is null.
		/// </summary>
		public ISimpleCoordinates CreateCoords(int inLatDegrees, int inLatMinutes,
			double inLatSeconds, int inLongDegrees,
			int inLongMinutes, double inLongSeconds)
		{
			return CreateCoordinates(inLongDegrees, inLongMinutes, inLongSeconds, inLatDegrees, inLatMinutes, inLatSeconds, null);
		}

		/// <summary>
		/// The same swap as the two-argument form, with the address passed through.
		/// </summary>
		public ISimpleCoordinates CreateCoords(double inLatitude,
			double inLongitude, string inAddress)
		{
			return CreateCoordinates(inLongitude, inLatitude, inAddress);
		}

		/// <summary>
		/// DMS swap with the address passed through.
		/// </summary>
		public ISimpleCoordinates CreateCoords(int inLatDegrees, int inLatMinutes,
			double inLatSeconds, int inLongDegrees,
			int inLongMinutes, double inLongSeconds,
			string inAddress)
		{
			return CreateCoordinates(inLongDegrees, inLongMinutes, inLongSeconds, inLatDegrees, inLatMinutes, inLatSeconds, inAddress);
		}

		/// <summary>
		/// Longitude-first, matching mImpl. The missing address is sent as null.
		/// </summary>
		public ISimpleCoordinates CreateCoordinates(double inLongitude, double inLatitude)
		{
			return mImpl.CreateCoordinates(inLongitude, inLatitude, null);
		}

		/// <summary>
		/// DMS longitude-first form; the address is sent as null.
		/// </summary>
		public ISimpleCoordinates CreateCoordinates(int inLongDegrees, int inLongMinutes,
			double inLongSeconds, int inLatDegrees, int inLatMinutes,
			double inLatSeconds)
		{
			return mImpl.CreateCoordinates(inLongDegrees, inLongMinutes, inLongSeconds, inLatDegrees, inLatMinutes, inLatSeconds, null);
		}

		public ISimpleCoordinates CreateCoordinates(double inLongitude, double inLatitude,
			string inAddress)
		{
			return mImpl.CreateCoordinates(inLongitude, inLatitude, inAddress);
		}

		public ISimpleCoordinates CreateCoordinates(int inLongDegrees, int inLongMinutes,
			double inLongSeconds, int inLatDegrees, int inLatMinutes,
			double inLatSeconds, string inAddress)
		{
			return mImpl.CreateCoordinates(inLongDegrees, inLongMinutes, inLongSeconds, inLatDegrees, inLatMinutes, inLatSeconds, inAddress);
		}

		/// <summary>
		/// The current GPS reading and status come from mImpl.
		/// </summary>
		public ICoordinates GetGPSLocation()
		{
			return mImpl.GetGPSLocation();
		}

		public IGPSInfo GetGPSInfo()
		{
			return mImpl.GetGPSInfo();
		}

		/// <summary>
		/// Device settings flags, read on each access.
		/// </summary>
		public bool IsAirplaneModeEnabled { get { return this.mImpl.IsAirplaneModeEnabled; } }
		public bool IsLocationServicesEnabled { get { return this.mImpl.IsLocationServicesEnabled; } }
		/// <summary>
		/// Opens the location settings through mImpl.
		/// </summary>
		public void ShowLocationServicesSettings() { mImpl.ShowLocationServicesSettings();	}

		/// <summary>
		/// OpenGPS and CloseGPS return mImpl's result; GPSOpen reads the state mImpl keeps.
		/// </summary>
		public bool OpenGPS()
		{
			return mImpl.OpenGPS();
		}

		public bool GPSOpen
		{
			get { return mImpl.GPSOpen; }
		}

		public bool CloseGPS()
		{
			return mImpl.CloseGPS();
		}
		/// <summary>
		/// The two dates are passed in the given order. Which way round the difference is taken,
		/// and its sign, are set by mImpl; each unit has its own mImpl member.
		/// </summary>
		public double TimeDiffMilliSeconds(DVar inDate1, DVar inDate2)
		{
			return mImpl.TimeDiffMilliSeconds(inDate1, inDate2);
		}

		public double TimeDiffSeconds(DVar inDate1, DVar inDate2)
		{
			return mImpl.TimeDiffSeconds(inDate1, inDate2);
		}

		public double TimeDiffMinutes(DVar inDate1, DVar inDate2)
		{
			return mImpl.TimeDiffMinutes(inDate1, inDate2);
		}

		public double TimeDiffHours(DVar inDate1, DVar inDate2)
		{
			return mImpl.TimeDiffHours(inDate1, inDate2);
		}

		public double TimeDiffDays(DVar inDate1, DVar inDate2)
		{
			return mImpl.TimeDiffDays(inDate1, inDate2);
		}

		public double TimeDiffMonths(DVar inDate1, DVar inDate2)
		{
			return mImpl.TimeDiffMonths(inDate1, inDate2);
		}

		public double TimeDiffYears(DVar inDate1, DVar inDate2)
		{
			return mImpl.TimeDiffYears(inDate1, inDate2);
		}

		/// <summary>
		/// Page texts are chosen by an ePageType value. Format, set and get are passed through.
		/// </summary>
		public void SetPageTextFormat(ePageType inPage, params DVar[] inValues)
		{
			mImpl.SetPageTextFormat(inPage, inValues);
		}

		public void SetPageText(ePageType inPage, String inText)
		{
			mImpl.SetPageText(inPage, inText);
		}

		public string GetPageText(ePageType inPage)
		{
			return mImpl.GetPageText(inPage);
		}

		/// <summary>
		/// The duration is passed as given.
		/// </summary>
		public void Sleep(int inMilliSeconds)
		{
			mImpl.Sleep(inMilliSeconds);
		}

		/// <summary>
		/// Prompt and Ask each take a string or a DVar prompt. Overload resolution picks the mImpl
		/// member with the same argument type.
		/// </summary>
		public void Prompt(string inPrompt)
		{
			mImpl.Prompt(inPrompt);
		}

		/// <summary>
		/// AsyncAsk takes a ticket string and returns nothing. How the answer is delivered is
		/// handled by mImpl.
		/// </summary>
		public void AsyncAsk(string inTicket, DVar inPrompt, eAskButtons inButtons)
		{
			mImpl.AsyncAsk(inTicket, inPrompt, inButtons);
		}

		public eAskResult Ask(string inPrompt, eAskButtons inButtons)
		{
			return mImpl.Ask(inPrompt, inButtons);
		}

		public void Prompt(DVar inPrompt)
		{
			mImpl.Prompt(inPrompt);
		}

		public eAskResult Ask(DVar inPrompt, eAskButtons inButtons)
		{
			return mImpl.Ask(inPrompt, inButtons); 
		}

		/// <summary>
		/// The action name is passed through.
		/// </summary>
		public void DoCustomAction(string inActionName)
		{
			mImpl.DoCustomAction (inActionName);
		}

		/// <summary>
		/// Scoring inclusion is read and set per question.
		/// </summary>
		public bool IsQuestionScored(int inQuesIdx)
		{
			return mImpl.IsQuestionScored(inQuesIdx);
		}

		public void SetQuestionScored(int inQuesIdx, bool inIncluded)
		{
			mImpl.SetQuestionScored(inQuesIdx, inIncluded);
		}

		/// <summary>
		/// Read from mImpl on each access.
		/// </summary>
		public string LastError { get { return mImpl.LastError; } }

		/// <summary>
		/// VRef maps a variable name to an int. VarName and QRef take a question index.
		/// </summary>
		public int VRef(String inVarName)
		{
			return mImpl.VRef(inVarName);
		}

		public string VarName(int inQuesIdx)
		{
			return mImpl.VarName(inQuesIdx);
		}

		public int QRef(int inQuesIdx)
		{
			return mImpl.QRef(inQuesIdx);
		}

		/// <summary>
		/// The filter members pass a target question, optional inShow and inReset flags, and params
		/// source indexes. Each shape calls the mImpl overload with the same parameters.
		/// </summary>
		public void FilterAnswersByAnswers(int inTargetQuesIdx, params int[] inSourceIndices)
		{
			mImpl.FilterAnswersByAnswers(inTargetQuesIdx, inSourceIndices);
		}

		public void FilterTopicsByAnswers(int inTargetQuesIdx, params int[] inSourceIndices)
		{
			mImpl.FilterTopicsByAnswers(inTargetQuesIdx, inSourceIndices);
		}

		public void FilterAnswersByAnswers(int inTargetQuesIdx, bool inShow, params int[] inSourceIndices)
		{
			mImpl.FilterAnswersByAnswers(inTargetQuesIdx, inShow, inSourceIndices);
		}

		public void FilterTopicsByAnswers(int inTargetQuesIdx, bool inShow, params int[] inSourceIndices)
		{
			mImpl.FilterTopicsByAnswers(inTargetQuesIdx, inShow, inSourceIndices);
		}

		public void FilterAnswersByAnswers(int inTargetQuesIdx, bool inShow, bool inReset, params int[] inSourceIndices)
		{
			mImpl.FilterAnswersByAnswers(inTargetQuesIdx, inShow, inReset, inSourceIndices);
		}

		public void FilterTopicsByAnswers(int inTargetQuesIdx, bool inShow, bool inReset, params int[] inSourceIndices)
		{
			mImpl.FilterTopicsByAnswers(inTargetQuesIdx, inShow, inReset, inSourceIndices);
		}

		/// <summary>
		/// The ByTopics forms take a single source question and a params value list. The flags,
		/// when present, come before the source index.
		/// </summary>
		public void FilterAnswersByTopics(int inTargetQuesIdx, int inSourceIdx, params int[] inValues)
		{
			mImpl.FilterAnswersByTopics(inTargetQuesIdx, inSourceIdx, inValues);
		}

		public void FilterTopicsByTopics(int inTargetQuesIdx, int inSourceIdx, params int[] inValues)
		{
			mImpl.FilterTopicsByTopics(inTargetQuesIdx, inSourceIdx, inValues);
		}

		public void FilterAnswersByTopics(int inTargetQuesIdx, bool inShow, int inSourceIdx,
			params int[] inValues)
		{
			mImpl.FilterAnswersByTopics(inTargetQuesIdx, inShow, inSourceIdx, inValues);
		}

		public void FilterTopicsByTopics(int inTargetQuesIdx, bool inShow, int inSourceIdx,
			params int[] inValues)
		{
			mImpl.FilterTopicsByTopics(inTargetQuesIdx, inShow, inSourceIdx, inValues);
		}

		public void FilterAnswersByTopics(int inTargetQuesIdx, bool inShow, bool inReset,
			int inSourceIdx, params int[] inValues)
		{
			mImpl.FilterAnswersByTopics(inTargetQuesIdx, inShow, inReset, inSourceIdx, inValues);
		}

		public void FilterTopicsByTopics(int inTargetQuesIdx, bool inShow, bool inReset,
			int inSourceIdx, params int[] inValues)
		{
			mImpl.FilterTopicsByTopics(inTargetQuesIdx, inShow, inReset, inSourceIdx, inValues);
		}

		/// <summary>
		/// Sorting and randomizing affect answers or topics. The one-argument sort calls mImpl's
		/// one-argument overload, so no direction default is set here.
		/// </summary>
		public void SortAnswers(int inQuesIdx)
		{
			mImpl.SortAnswers(inQuesIdx);
		}

		public void SortAnswers(int inQuesIdx, bool inDesc)
		{
			mImpl.SortAnswers(inQuesIdx, inDesc);
		}

		/// <summary>
		/// Returns the int array mImpl produces. The overload with inRandomArray passes the
		/// caller's array through.
		/// </summary>
		public int[] RandomizeAnswers(int inQuesIdx)
		{
			return mImpl.RandomizeAnswers(inQuesIdx);
		}

		public int[] RandomizeAnswers(int inQuesIdx, int[] inRandomArray)
		{
			return mImpl.RandomizeAnswers(inQuesIdx, inRandomArray);
		}

		public void SortTopics(int inQuesIdx)
		{
			mImpl.SortTopics(inQuesIdx);
		}

		public void SortTopics(int inQuesIdx, bool inDesc)
		{
			mImpl.SortTopics(inQuesIdx, inDesc);
		}

		public int[] RandomizeTopics(int inQuesIdx)
		{
			return mImpl.RandomizeTopics(inQuesIdx);
		}

		public int[] RandomizeTopics(int inQuesIdx, int[] inRandomArray)
		{
			return mImpl.RandomizeTopics(inQuesIdx, inRandomArray);
		}

		/// <summary>
		/// ioResult and ioIdx are passed by ref, so values mImpl writes to them reach the caller's
		/// variables.
		/// </summary>
		public bool DoCyclicJump(int[] inArrayQ, int inStart, int inEnd, int inJumpAtEnd, ref eJumpQuestionResult ioResult, ref int ioIdx)
		{
			return mImpl.DoCyclicJump(inArrayQ, inStart, inEnd, inJumpAtEnd, ref ioResult, ref ioIdx);
		}

		/// <summary>
		/// The cyclic-array helpers pass their sizes and positions through unchanged.
		/// </summary>
		public int GetNextCyclicArrayPosition(int[] inArray, int inCurrPos)
		{
			return mImpl.GetNextCyclicArrayPosition(inArray, inCurrPos);
		}

		public int[] CreateRandomCyclicArray(int inSize)
		{
			return mImpl.CreateRandomCyclicArray(inSize);
		}

		public int[] CreateCyclicArray(int inSize, int inStart)
		{
			return mImpl.CreateCyclicArray(inSize, inStart);
		}
		

		/// <summary>
		/// Random array builders: size only, or size with minimum and maximum values passed
		/// through.
		/// </summary>
		public int[] CreateRandomArray(int inSize)
		{
			return mImpl.CreateRandomArray(inSize);
		}

		public int[] CreateRandomArray(int inSize, int inMinValue, int inMaxValue)
		{
			return mImpl.CreateRandomArray(inSize, inMinValue, inMaxValue);
		}

		/// <summary>
		/// Both helpers return the array mImpl produces.
		/// </summary>
		public int[] RandomizeArray(int[] inArray)
		{
			return mImpl.RandomizeArray(inArray);
		}

		public int[] ExpandSeqArray(int[] inArray, int inLength)
		{
			return mImpl.ExpandSeqArray(inArray, inLength);
		}

		/// <summary>
		/// GetAnswers forms grow by inRandom, then inMaxSize before it. The Iter and Choice
		/// families repeat that pattern with an int or string iteration.
		/// </summary>
		public int[] GetAnswers(int inQuesIdx)
		{
			return mImpl.GetAnswers(inQuesIdx);
		}

		public int[] GetAnswers(int inQuesIdx, bool inRandom)
		{
			return mImpl.GetAnswers(inQuesIdx, inRandom);
		}

		public int[] GetAnswers(int inQuesIdx, int inMaxSize, bool inRandom)
		{
			return mImpl.GetAnswers(inQuesIdx, inMaxSize, inRandom);
		}

		public int[] GetAnswersIter(int inQuesIdx, int inIter)
		{
			return mImpl.GetAnswersIter(inQuesIdx, inIter);
		}

		public int[] GetAnswersIter(int inQuesIdx, String inIter)
		{
			return mImpl.GetAnswersIter(inQuesIdx, inIter);
		}

		public int[] GetAnswersIter(int inQuesIdx, int inIter, bool inRandom)
		{
			return mImpl.GetAnswersIter(inQuesIdx, inIter, inRandom);
		}

		public int[] GetAnswersIter(int inQuesIdx, String inIter, bool inRandom)
		{
			return mImpl.GetAnswersIter(inQuesIdx, inIter, inRandom);
		}

		public int[] GetAnswersIter(int inQuesIdx, int inIter, int inMaxSize, bool inRandom)
		{
			return mImpl.GetAnswersIter(inQuesIdx, inIter, inMaxSize, inRandom);
		}

		public int[] GetAnswersIter(int inQuesIdx, String inIter, int inMaxSize, bool inRandom)
		{
			return mImpl.GetAnswersIter(inQuesIdx, inIter, inMaxSize, inRandom);
		}

		public int[] GetAnswersChoice(int inQuesIdx, int inTopicIdx)
		{
			return mImpl.GetAnswersChoice(inQuesIdx, inTopicIdx);
		}

		public int[] GetAnswersChoice(int inQuesIdx, int inTopicIdx, bool inRandom)
		{
			return mImpl.GetAnswersChoice(inQuesIdx, inTopicIdx, inRandom);
		}

		public int[] GetAnswersChoice(int inQuesIdx, int inTopicIdx, int inMaxSize, bool inRandom)
		{
			return mImpl.GetAnswersChoice(inQuesIdx, inTopicIdx, inMaxSize, inRandom);
		}

		public int[] GetAnswersChoiceIter(int inQuesIdx, int inTopicIdx, int inIter)
		{
			return mImpl.GetAnswersChoiceIter(inQuesIdx, inTopicIdx, inIter);
		}

		public int[] GetAnswersChoiceIter(int inQuesIdx, int inTopicIdx, int inIter, bool inRandom)
		{
			return mImpl.GetAnswersChoiceIter(inQuesIdx, inTopicIdx, inIter, inRandom);
		}

		public int[] GetAnswersChoiceIter(int inQuesIdx, int inTopicIdx, int inIter, int inMaxSize, bool inRandom)
		{
			return mImpl.GetAnswersChoiceIter(inQuesIdx, inTopicIdx, inIter, inMaxSize, inRandom);
		}

		public int[] GetAnswersChoiceIter(int inQuesIdx, int inTopicIdx, string inIter)
		{
			return mImpl.GetAnswersChoiceIter(inQuesIdx, inTopicIdx, inIter);
		}

		public int[] GetAnswersChoiceIter(int inQuesIdx, int inTopicIdx, string inIter, bool inRandom)
		{
			return mImpl.GetAnswersChoiceIter(inQuesIdx, inTopicIdx, inIter, inRandom);
		}

		public int[] GetAnswersChoiceIter(int inQuesIdx, int inTopicIdx, string inIter, int inMaxSize, bool inRandom)
		{
			return mImpl.GetAnswersChoiceIter(inQuesIdx, inTopicIdx, inIter, inMaxSize, inRandom);
		}

		/// <summary>
		/// Int membership test. The DVar overload further down takes the array as params instead.
		/// </summary>
		public bool InArray(int inValue, int[] inArray)
		{
			return mImpl.InArray(inValue, inArray);
		}

		/// <summary>
		/// These builders produce the ItemVisibleRef values consumed by SetMultiTopicsVisible and
		/// SetMultiAnswersVisible.
		/// </summary>
		public ItemVisibleRef AVRef(int inAnsIdx, String inValues)
		{
			return mImpl.AVRef(inAnsIdx, inValues);
		}

		public ItemVisibleRef AVPosRef(String inValues)
		{
			return mImpl.AVPosRef(inValues);
		}

		public ItemVisibleRef TVRef(int inTopicIdx, String inValues)
		{
			return mImpl.TVRef(inTopicIdx, inValues);
		}

		public ItemVisibleRef TVPosRef(String inValues)
		{
			return mImpl.TVPosRef(inValues);
		}

		/// <summary>
		/// Takes a DVar value, optional inShow and inReset flags, then params ItemVisibleRef items,
		/// all passed through unchanged.
		/// </summary>
		public void SetMultiTopicsVisible(int inQuesIdx, DVar inValue, params ItemVisibleRef[] inAVRefs)
		{
			mImpl.SetMultiTopicsVisible(inQuesIdx, inValue, inAVRefs);
		}

		public void SetMultiTopicsVisible(int inQuesIdx, DVar inValue,
			bool inShow, params ItemVisibleRef[] inAVRefs)
		{
			mImpl.SetMultiTopicsVisible(inQuesIdx, inValue, inShow, inAVRefs);
		}

		public void SetMultiTopicsVisible(int inQuesIdx, DVar inValue,
			bool inShow, bool inReset, params ItemVisibleRef[] inAVRefs)
		{
			mImpl.SetMultiTopicsVisible(inQuesIdx, inValue, inShow, inReset, inAVRefs);
		}

		/// <summary>
		/// The answer form mirrors SetMultiTopicsVisible.
		/// </summary>
		public void SetMultiAnswersVisible(int inQuesIdx, DVar inValue, params ItemVisibleRef[] inAVRefs)
		{
			mImpl.SetMultiAnswersVisible(inQuesIdx, inValue, inAVRefs);
		}

		public void SetMultiAnswersVisible(int inQuesIdx, DVar inValue,
			bool inShow, params ItemVisibleRef[] inAVRefs)
		{
			mImpl.SetMultiAnswersVisible(inQuesIdx, inValue, inShow, inAVRefs);
		}

		public void SetMultiAnswersVisible(int inQuesIdx, DVar inValue,
			bool inShow, bool inReset, params ItemVisibleRef[] inAVRefs)
		{
			mImpl.SetMultiAnswersVisible(inQuesIdx, inValue, inShow, inReset, inAVRefs);
		}

		/// <summary>
		/// The short form calls mImpl's two-argument overload rather than supplying inMatchEmpty.
		/// </summary>
		public bool IsMatch(String inValues, DVar inMatch)
		{
			return mImpl.IsMatch(inValues, inMatch);
		}

		public bool IsMatch(String inValues, DVar inMatch, bool inMatchEmpty)
		{
			return mImpl.IsMatch(inValues, inMatch, inMatchEmpty);
		}

		/// <summary>
		/// DVar membership test with a params list. Equality between DVars is decided by mImpl.
		/// </summary>
		public bool InArray(DVar inValue, params DVar[] inArray )
		{
			return mImpl.InArray(inValue, inArray);
		}

		/// <summary>
		/// Child survey lists by name, as int arrays from mImpl.
		/// </summary>
		public int[] GetCompleteChildren(String inChildName)
		{
			return mImpl.GetCompleteChildren(inChildName);
		}

		public int[] GetIncompleteChildren(String inChildName)
		{
			return mImpl.GetIncompleteChildren(inChildName);
		}

		/// <summary>
		/// Delete, edit, start and move take the child survey name, plus an ID or read-only
		/// parameters where shown.
		/// </summary>
		public void DeleteChildSurvey(String inChildName, int inChildID)
		{
			mImpl.DeleteChildSurvey(inChildName, inChildID);
		}

		/// <summary>
		/// The fill calls return mImpl's int results.
		/// </summary>
		public int FillChildSurveyNamesList(IListSource ioList)
		{
			return mImpl.FillChildSurveyNamesList(ioList);
		}

		public int FillChildList(IListSource ioList, string inChildName, 
			bool inIncludeComplete, bool inIncludeIncomplete)
		{
			return mImpl.FillChildList(ioList, inChildName, inIncludeComplete, inIncludeIncomplete);
		}

		public void EditChildSurvey(String inChildName, int inChildID)
		{
			mImpl.EditChildSurvey(inChildName, inChildID);
		}

		public void EditChildSurvey(String inChildName, int inChildID, IVariablesRO inExternalParams)
		{
			mImpl.EditChildSurvey(inChildName, inChildID, inExternalParams);
		}

		public void StartChildSurvey(String inChildName)
		{
			mImpl.StartChildSurvey(inChildName);
		}

		public void StartChildSurvey(String inChildName, IVariablesRO inParams)
		{
			mImpl.StartChildSurvey(inChildName, inParams);
		}

		public void MoveToChildSurvey(String inChildName)
		{
			mImpl.MoveToChildSurvey(inChildName);
		}

		public void MoveToChildSurvey(String inChildName, IVariablesRO inParams)
		{
			mImpl.MoveToChildSurvey(inChildName, inParams);
		}

		/// <summary>
		/// The count with no name calls mImpl's parameterless overload.
		/// </summary>
		public int GetChildSurveyCount()
		{
			return mImpl.GetChildSurveyCount();
		}

		public int GetChildSurveyCount(String inChildName)
		{
			return mImpl.GetChildSurveyCount(inChildName);
		}

		/// <summary>
		/// Read from mImpl on each access.
		/// </summary>
		public int NetDuration { get { return mImpl.NetDuration; } }

		/// <summary>
		/// The measure calls each pass a string key unchanged. Stop and Value return mImpl's int.
		/// </summary>
		public void NetDurationMeasureClear(string inKey)
		{
			mImpl.NetDurationMeasureClear(inKey);
		}

		public void NetDurationMeasureStart(string inKey)
		{
			mImpl.NetDurationMeasureStart(inKey);
		}

		public int NetDurationMeasureStop(string inKey)
		{
			return mImpl.NetDurationMeasureStop(inKey);
		}

		public int NetDurationMeasureValue(string inKey)
		{
			return mImpl.NetDurationMeasureValue(inKey);
		}

		/// <summary>
		/// Timestamp, visit count and duration each come in plain, int-iteration and
		/// string-iteration forms that map one to one onto mImpl.
		/// </summary>
		public DVar GetQuestionTimestamp(int inQuesIndex)
		{
			return mImpl.GetQuestionTimestamp(inQuesIndex);
		}

		public DVar GetQuestionTimestampIter(int inQuesIndex, int inIterationIndex)
		{
			return mImpl.GetQuestionTimestampIter(inQuesIndex, inIterationIndex);
		}

		public DVar GetQuestionTimestampIter(int inQuesIndex, string inIterationValue)
		{
			return mImpl.GetQuestionTimestampIter(inQuesIndex, inIterationValue);
		}

		public int GetQuestionVisitCount(int inQuesIndex)
		{
			return mImpl.GetQuestionVisitCount(inQuesIndex);
		}

		public int GetQuestionVisitCountIter(int inQuesIndex, int inIterationIndex)
		{
			return mImpl.GetQuestionVisitCountIter(inQuesIndex, inIterationIndex);
		}

		public int GetQuestionVisitCountIter(int inQuesIndex, string inIterationValue)
		{
			return mImpl.GetQuestionVisitCountIter(inQuesIndex, inIterationValue);
		}

		public int GetQuestionDuration(int inQuesIndex)
		{
			return mImpl.GetQuestionDuration(inQuesIndex);
		}

		public int GetQuestionDurationIter(int inQuesIndex, int inIterationIndex)
		{
			return mImpl.GetQuestionDurationIter(inQuesIndex, inIterationIndex);
		}

		public int GetQuestionDurationIter(int inQuesIndex, string inIterationValue)
		{
			return mImpl.GetQuestionDurationIter(inQuesIndex, inIterationValue);
		}

		/// <summary>
		/// Resets formatting for one answer or topic by index.
		/// </summary>
		public void ResetAnswerTextProps(int inQuesIndex, int inAnswerIndex)
		{
			mImpl.ResetAnswerTextProps(inQuesIndex, inAnswerIndex);
		}

		public void ResetTopicTextProps(int inQuesIndex, int inTopicIndex)
		{
			mImpl.ResetTopicTextProps(inQuesIndex, inTopicIndex);
		}

		/// <summary>
		/// The color is a string passed through as given.
		/// </summary>
		public void SetAnswerColor(int inQuesIndex, int inAnswerIndex, string inHtmlColor)
		{
			mImpl.SetAnswerColor(inQuesIndex, inAnswerIndex, inHtmlColor);
		}

		/// <summary>
		/// Bold, underline and italic each take a flag per answer or topic.
		/// </summary>
		public void SetAnswerBold(int inQuesIndex, int inAnswerIndex, bool inValue)
		{
			mImpl.SetAnswerBold(inQuesIndex, inAnswerIndex, inValue);
		}

		public void SetAnswerUnderline(int inQuesIndex, int inAnswerIndex, bool inValue)
		{
			mImpl.SetAnswerUnderline(inQuesIndex, inAnswerIndex, inValue);
		}

		public void SetAnswerItalic(int inQuesIndex, int inAnswerIndex, bool inValue)
		{
			mImpl.SetAnswerItalic(inQuesIndex, inAnswerIndex, inValue);
		}

		public void SetTopicColor(int inQuesIndex, int inTopicIndex, string inHtmlColor)
		{
			mImpl.SetTopicColor(inQuesIndex, inTopicIndex, inHtmlColor);
		}

		public void SetTopicBold(int inQuesIndex, int inTopicIndex, bool inValue)
		{
			mImpl.SetTopicBold(inQuesIndex, inTopicIndex, inValue);
		}

		public void SetTopicUnderline(int inQuesIndex, int inTopicIndex, bool inValue)
		{
			mImpl.SetTopicUnderline(inQuesIndex, inTopicIndex, inValue);
		}

		public void SetTopicItalic(int inQuesIndex, int inTopicIndex, bool inValue)
		{
			mImpl.SetTopicItalic(inQuesIndex, inTopicIndex, inValue);
		}

		/// <summary>
		/// The font scale members take an eFontSize value or a percentage int, passed through
		/// unchanged.
		/// </summary>
		public void SetQuestionFontScale(int inQuestion, eFontSize inFontSize)
		{
			mImpl.SetQuestionFontScale(inQuestion, inFontSize);
		}

		public void SetAnswerFontScale(int inQuestion, eFontSize inFontSize)
		{
			mImpl.SetAnswerFontScale(inQuestion, inFontSize);
		}

		public void SetTopicFontScale(int inQuestion, eFontSize inFontSize)
		{
			mImpl.SetTopicFontScale(inQuestion, inFontSize);
		}

		public void SetQuestionFontScalePercent(int inQuestion, int inValue)
		{
			mImpl.SetQuestionFontScalePercent(inQuestion, inValue);
		}

		public void SetQuestionAnswerFontScalePercent(int inQuestion, int inValue)
		{
			mImpl.SetQuestionAnswerFontScalePercent(inQuestion, inValue);
		}

		public void SetQuestionTopicFontScalePercent(int inQuestion, int inValue)
		{
			mImpl.SetQuestionTopicFontScalePercent(inQuestion, inValue);
		}

		/// <summary>
		/// The random orders come from mImpl as int arrays.
		/// </summary>
		public int[] GetQuestionsRandomOrder(int inQuesIndex)
		{
			return mImpl.GetQuestionsRandomOrder(inQuesIndex);
		}

		public int[] GetQuestionAnswersRandomOrder(int inQuesIndex)
		{
			return mImpl.GetQuestionAnswersRandomOrder(inQuesIndex);
		}

		public int[] GetQuestionTopicsRandomOrder(int inQuesIndex)
		{
			return mImpl.GetQuestionTopicsRandomOrder(inQuesIndex);
		}

		/// <summary>
		/// Read-only flags per question or chapter.
		/// </summary>
		public void SetQuestionReadOnly(int inQuesIndex, bool inValue)
		{
			mImpl.SetQuestionReadOnly(inQuesIndex, inValue);
		}

		public void SetChapterReadOnly(int inChapterIndex, bool inValue)
		{
			mImpl.SetChapterReadOnly(inChapterIndex, inValue);
		}

		/// <summary>
		/// ClearWasAnswered has plain, int-iteration and string-iteration forms; the all-iterations
		/// form is further down.
		/// </summary>
		public void ClearWasAnswered(int inQuesIdx)
		{
			mImpl.ClearWasAnswered(inQuesIdx);
		}

		public void ClearWasAnsweredIter(int inQuesIdx, int inIter)
		{
			mImpl.ClearWasAnsweredIter(inQuesIdx, inIter);
		}

		public void ClearWasAnsweredIter(int inQuesIdx, string inIter)
		{
			mImpl.ClearWasAnsweredIter(inQuesIdx, inIter);
		}

		/// <summary>
		/// Passes false for inIsMessageHTML. The seven-argument form is therefore the
		/// eight-argument form with inIsMessageHTML set to false.
		/// </summary>
		public string SendEmail(string inProviderName, string inSubject, string inFrom, string inTo, string inCC, string inBCC, string inMessage)
		{
			return this.SendEmail(inProviderName, inSubject, inFrom, inTo, inCC, inBCC, inMessage, false);
		}

		/// <summary>
		/// Every SendEmail call ends here. The string result comes from mImpl.
		/// </summary>
		public string SendEmail(string inProviderName, string inSubject, string inFrom, string inTo, string inCC, string inBCC, string inMessage, bool inIsMessageHTML)
		{
			return mImpl.SendEmail(inProviderName, inSubject, inFrom, inTo, inCC, inBCC, inMessage, inIsMessageHTML);
		}

		/// <summary>
		/// Plain and Silent forms call separate mImpl members with the same arguments.
		/// </summary>
		public bool SendSMSMessage(string inPhoneNumber, string inTextToSend)
		{
			return mImpl.SendSMSMessage(inPhoneNumber, inTextToSend);
		}

		public bool SendSMSMessageSilent(string inPhoneNumber, string inTextToSend)
		{
			return mImpl.SendSMSMessageSilent(inPhoneNumber, inTextToSend);
		}

		/// <summary>
		/// Chapter text members mirror question text: format, set, get, and original text with
		/// plain-text and language options.
		/// </summary>
		public void SetChapterTextFormat(int inChapterIndex, params DVar[] inValues)
		{
			mImpl.SetChapterTextFormat(inChapterIndex, inValues);
		}

		public void SetChapterText(int inChapterIndex, String inText)
		{
			mImpl.SetChapterText(inChapterIndex, inText);
		}

		public string GetChapterText(int inChapterIndex)
		{
			return mImpl.GetChapterText(inChapterIndex);
		}

		public string GetChapterOriginalText(int inChapterIndex)
		{
			return mImpl.GetChapterOriginalText(inChapterIndex);
		}

		public string GetChapterOriginalText(int inChapterIndex, bool inPlainText)
		{
			return mImpl.GetChapterOriginalText(inChapterIndex, inPlainText);
		}

		public string GetChapterOriginalText(int inChapterIndex, bool inPlainText, int inLanguageID)
		{
			return mImpl.GetChapterOriginalText(inChapterIndex, inPlainText, inLanguageID);
		}

		/// <summary>
		/// Returns the flags object from mImpl.
		/// </summary>
		public IQCSurveyFlags GetSurveyQCFlags()
		{
			return mImpl.GetSurveyQCFlags();
		}

		/// <summary>
		/// Both version members leave the comparison to mImpl.
		/// </summary>
		public bool GetDeviceVersionAtLeast(string inOtherVersion)
		{
			return mImpl.GetDeviceVersionAtLeast(inOtherVersion);
		}

		public int CompareSTGVersion(string inVersion1, string inVersion2)
		{
			return mImpl.CompareSTGVersion(inVersion1, inVersion2);
		}

		/// <summary>
		/// Version values are read from mImpl.
		/// </summary>
		public string DeviceVersion { get { return mImpl.DeviceVersion; } }

		public int SurveyVersion { get { return mImpl.SurveyVersion; } }

		/// <summary>
		/// Rotation returns the new order as an int array. The ResetSort members below take only
		/// the question index.
		/// </summary>
		public int[] RotateAnswers(int inQuesIdx)
		{
			return mImpl.RotateAnswers(inQuesIdx);
		}

		public int[] RotateTopics(int inQuesIdx)
		{
			return mImpl.RotateTopics(inQuesIdx);
		}

		public void ResetSortAnswers(int inQuesIdx)
		{
			mImpl.ResetSortAnswers(inQuesIdx);
		}

		public void ResetSortTopics(int inQuesIdx)
		{
			mImpl.ResetSortTopics(inQuesIdx);
		}


		/// <summary>
		/// Both return plain objects from mImpl, with no wrapping here.
		/// </summary>
		public Object GetEE()
		{
			return mImpl.GetEE();
		}

		public Object GetEEQ(int inQuestionIndex)
		{
			return mImpl.GetEEQ(inQuestionIndex);
		}

		/// <summary>
		/// File writes: the short form calls mImpl's two-argument overload, so no attach flag is
		/// filled in here.
		/// </summary>
		public void WriteFileText(String inFileName, String inText)
		{
			mImpl.WriteFileText(inFileName, inText);
		}

		public void WriteFileText(String inFileName, String inText, bool inAttachToInterview)
		{
			mImpl.WriteFileText(inFileName, inText, inAttachToInterview);
		}

		public void AppendFileText(String inFileName, String inText)
		{
			mImpl.AppendFileText(inFileName, inText);
		}

		/// <summary>
		/// The file readers and their results are handled in mImpl.
		/// </summary>
		public void ReadFileText(String inFileName)
		{
			mImpl.ReadFileText(inFileName);
		}

		public void ReadFileLines(String inFileName)
		{
			mImpl.ReadFileLines(inFileName);
		}

		/// <summary>
		/// Component objects are returned as mImpl provides them.
		/// </summary>
		public IExtendScreenMgr ExtendScreenMgr { get { return mImpl.ExtendScreenMgr; } }

		public ISoundRec SoundRec { get { return mImpl.SoundRec; } }

		public IVideoRec VideoRec { get { return mImpl.VideoRec; } }

		public ITopBanner TopBanner { get { return mImpl.TopBanner; } }

		/// <summary>
		/// The five variable sets are separate IVariables objects read from mImpl.
		/// </summary>
		public IVariables Vars { get { return mImpl.Vars; } }

		public IVariables GlobalVars { get { return mImpl.GlobalVars; } }

		public IVariables SurveyGlobalVars { get { return mImpl.SurveyGlobalVars; } }

		public IVariables UserGlobalVars { get { return mImpl.UserGlobalVars; } }

		public IVariables SurveyUserGlobalVars { get { return mImpl.SurveyUserGlobalVars; } }

		/// <summary>
		/// Open-ended append comes in plain, int-iteration and string-iteration forms, with Choice
		/// forms that take a topic.
		/// </summary>
		public bool AppendOpenEndedText(int inQuesIdx, string inText)
		{
			return mImpl.AppendOpenEndedText(inQuesIdx, inText);
		}

		public bool AppendOpenEndedTextIter(int inQuesIdx, int inIter, string inText)
		{
			return mImpl.AppendOpenEndedTextIter(inQuesIdx, inIter, inText);
		}

		public bool AppendOpenEndedTextIter(int inQuesIdx, String inIter, string inText)
		{
			return mImpl.AppendOpenEndedTextIter(inQuesIdx, inIter, inText);
		}

		public bool AppendOpenEndedTextChoice(int inQuesIdx, int inTopic, string inText)
		{
			return mImpl.AppendOpenEndedTextChoice(inQuesIdx, inTopic, inText);
		}

		public bool AppendOpenEndedTextChoiceIter(int inQuesIdx, int inTopic, int inIter, string inText)
		{
			return mImpl.AppendOpenEndedTextChoiceIter(inQuesIdx, inTopic, inIter, inText);
		}

		public bool AppendOpenEndedTextChoiceIter(int inQuesIdx, int inTopic, String inIter, string inText)
		{
			return mImpl.AppendOpenEndedTextChoiceIter(inQuesIdx, inTopic, inIter, inText);
		}

		/// <summary>
		/// Clears the question across every iteration through mImpl.
		/// </summary>
		public void ClearAnswerAllIterations(int inQuesIdx)
		{
			mImpl.ClearAnswerAllIterations(inQuesIdx);
		}

		public void ClearWasAnsweredAllIterations(int inQuesIdx)
		{
			mImpl.ClearWasAnsweredAllIterations(inQuesIdx);
		}

		/// <summary>
		/// The calendar and alarm entries take DVar times and text.
		/// </summary>
		public void AddCalendarEntry(DVar inStartTime, DVar inEndTime, String inTitle, String inDescription)
		{
			mImpl.AddCalendarEntry(inStartTime, inEndTime, inTitle, inDescription);
		}

		public void AddAlarmEntry(DVar inStartTime, String inMessage)
		{
			mImpl.AddAlarmEntry(inStartTime, inMessage);
		}

		/// <summary>
		/// Image-position reads: the string-iteration form puts the iteration before the topic
		/// index, as the int form does.
		/// </summary>
		public ITopicOnImagePositioning ImagePositionAnswer(int inQuesIdx, int inTopicIdx)
		{
			return mImpl.ImagePositionAnswer(inQuesIdx, inTopicIdx);
		}

		public ITopicOnImagePositioning ImagePositionAnswerIter(int inQuesIdx, String inIter, int inTopicIdx)
		{
			return mImpl.ImagePositionAnswerIter(inQuesIdx, inIter, inTopicIdx);
		}

		public ITopicOnImagePositioning ImagePositionAnswerIter(int inQuesIdx, int inIter, int inTopicIdx)
		{
			return mImpl.ImagePositionAnswerIter(inQuesIdx, inIter, inTopicIdx);
		}

		/// <summary>
		/// The setters take position, time and color after the topic index. The Iter forms insert
		/// the iteration before the topic.
		/// </summary>
		public void ImagePositionSetAnswer(int inQuesIdx, int inTopicIDx, int inX, int inY, long inTime, int inColor)
		{
			mImpl.ImagePositionSetAnswer(inQuesIdx, inTopicIDx, inX, inY, inTime, inColor);
		}

		public void ImagePositionSetAnswerIter(int inQuesIdx, int inIter,
			int inTopicIDx, int inX, int inY, long inTime, int inColor)
		{
			mImpl.ImagePositionSetAnswerIter(inQuesIdx, inIter, inTopicIDx, inX, inY, inTime, inColor);
		}

		public void ImagePositionSetAnswerIter(int inQuesIdx, String inIter,
			int inTopicIDx, int inX, int inY, long inTime, int inColor)
		{
			mImpl.ImagePositionSetAnswerIter(inQuesIdx, inIter, inTopicIDx, inX, inY, inTime, inColor);
		}

		/// <summary>
		/// Read from mImpl on each access.
		/// </summary>
		public DisplayInfo DisplayInfo { get { return mImpl.DisplayInfo; } }

		/// <summary>
		/// Both parsers return plain objects from mImpl.
		/// </summary>
		public object ParseJson(String inJson)
		{
			return mImpl.ParseJson(inJson);
		}

		public object ParseXml(String inXml)
		{
			return mImpl.ParseXml(inXml);
		}

		/// <summary>
		/// The nullable ints pass null through when no topic or user iteration is given. outIsCode
		/// is set by mImpl and returned through out.
		/// </summary>
		public DVar[] MegaGetAnswer(int inQuesIdx, bool inAllowNullAnswer, int? inTopicIndex,
			int? inUserIterIdx, bool inAsCoding, string inFullIteration, out bool outIsCode)
		{
			return mImpl.MegaGetAnswer(inQuesIdx, inAllowNullAnswer, inTopicIndex,
				inUserIterIdx, inAsCoding, inFullIteration, out outIsCode);
		}

		/// <summary>
		/// The general setter that takes every option at once. The nullable indexes and the params
		/// values pass through unchanged.
		/// </summary>
		public bool MegaSetAnswer(int inQuesIdx, int? inTopicIndex, int? inUserIterIdx,
			string inFullIteration, string inAdditionalData, bool inIsCodesAnswers, params DVar[] inValues)
		{
			return mImpl.MegaSetAnswer(inQuesIdx, inTopicIndex, inUserIterIdx, inFullIteration,
				inAdditionalData, inIsCodesAnswers, inValues);
		}

		/// <summary>
		/// Question type and enum names come from mImpl.
		/// </summary>
		public eULQuestionType GetQuestionType(int inQuesIdx)
		{
			return mImpl.GetQuestionType(inQuesIdx);
		}

		public string GetEnumName(Enum inEnum)
		{
			return mImpl.GetEnumName(inEnum);
		}

		/// <summary>
		/// Additional text for a selected answer comes in plain and Override forms, each with int
		/// and string iteration overloads.
		/// </summary>
		public bool SetSelectedAnswerAdditionalText(int inQuesIdx, string inAnswerIdentifier, string inAdditionalText)
		{
			return mImpl.SetSelectedAnswerAdditionalText(inQuesIdx, inAnswerIdentifier, inAdditionalText);
		}

		public bool SetSelectedAnswerAdditionalTextIter(int inQuesIdx, string inAnswerIdentifier, string inAdditionalText, int inIter)
		{
			return mImpl.SetSelectedAnswerAdditionalTextIter(inQuesIdx, inAnswerIdentifier, inAdditionalText, inIter);
		}

		public bool SetSelectedAnswerAdditionalTextIter(int inQuesIdx, string inAnswerIdentifier, string inAdditionalText, string inIter)
		{
			return mImpl.SetSelectedAnswerAdditionalTextIter(inQuesIdx, inAnswerIdentifier, inAdditionalText, inIter);
		}

		public bool SetSelectedAnswerAdditionalTextOverride(int inQuesIdx, string inAnswerIdentifier, string inAdditionalText)
		{
			return mImpl.SetSelectedAnswerAdditionalTextOverride(inQuesIdx, inAnswerIdentifier, inAdditionalText);
		}

		public bool SetSelectedAnswerAdditionalTextOverrideIter(int inQuesIdx, string inAnswerIdentifier, string inAdditionalText, int inIter)
		{
			return mImpl.SetSelectedAnswerAdditionalTextOverrideIter(inQuesIdx, inAnswerIdentifier, inAdditionalText, inIter);
		}

		public bool SetSelectedAnswerAdditionalTextOverrideIter(int inQuesIdx, string inAnswerIdentifier, string inAdditionalText, string inIter)
		{
			return mImpl.SetSelectedAnswerAdditionalTextOverrideIter(inQuesIdx, inAnswerIdentifier, inAdditionalText, inIter);
		}

		/// <summary>
		/// Choice Override forms add the topic index after the question.
		/// </summary>
		public bool SetSelectedAnswerChoiceAdditionalTextOverride(int inQuesIdx, int inTopicIndex, string inAnswerIdentifier, string inAdditionalText)
		{
			return mImpl.SetSelectedAnswerChoiceAdditionalTextOverride(inQuesIdx, inTopicIndex, inAnswerIdentifier, inAdditionalText);
		}

		public bool SetSelectedAnswerChoiceAdditionalTextOverrideIter(int inQuesIdx, int inTopicIndex, string inAnswerIdentifier, string inAdditionalText, int inIter)
		{
			return mImpl.SetSelectedAnswerChoiceAdditionalTextOverrideIter(inQuesIdx, inTopicIndex, inAnswerIdentifier, inAdditionalText, inIter);
		}

		public bool SetSelectedAnswerChoiceAdditionalTextOverrideIter(int inQuesIdx, int inTopicIndex, string inAnswerIdentifier, string inAdditionalText, string inIter)
		{
			return mImpl.SetSelectedAnswerChoiceAdditionalTextOverrideIter(inQuesIdx, inTopicIndex, inAnswerIdentifier, inAdditionalText, inIter);
		}

		/// <summary>
		/// Stored in mImpl.
		/// </summary>
		public bool DisableAutomaticGPSUpdates
		{
			get { return mImpl.DisableAutomaticGPSUpdates; }
			set { mImpl.DisableAutomaticGPSUpdates = value; }
		}

		/// <summary>
		/// Flagging and clearing go through mImpl.
		/// </summary>
		public void FlagInterview(string inComment)
		{
			mImpl.FlagInterview(inComment);
		}

		public void ClearFlag()
		{
			mImpl.ClearFlag();
		}

		/// <summary>
		/// Re-randomizes by chapter index and returns mImpl's result.
		/// </summary>
		public bool ReRandomizeIterations(int inChapterIdx)
		{
			return mImpl.ReRandomizeIterations(inChapterIdx);
		}

		/// <summary>
		/// Build an IIntentInfo here, then start it with a ticket.
		/// </summary>
		public IIntentInfo CreateIntentInfo()
		{
			return mImpl.CreateIntentInfo();
		}

		public bool StartIntent(string inTicket, IIntentInfo inInfo)
		{
			return mImpl.StartIntent(inTicket, inInfo);
		}

		/// <summary>
		/// Property bags exist at survey, question, answer and topic level, each with int and
		/// string iteration forms.
		/// </summary>
		public IVariables GetPropertySurvey()
		{
			return mImpl.GetPropertySurvey();
		}

		public IVariables GetPropertyQuestion(int inQuesIdx)
		{
			return mImpl.GetPropertyQuestion(inQuesIdx);
		}

		public IVariables GetPropertyQuestionIter(int inQuesIdx, int inIterationIndex)
		{
			return mImpl.GetPropertyQuestionIter(inQuesIdx, inIterationIndex);
		}

		public IVariables GetPropertyQuestionIter(int inQuesIdx, string inIterationValue)
		{
			return mImpl.GetPropertyQuestionIter(inQuesIdx, inIterationValue);
		}
		
		public IVariables GetPropertyAnswer(int inQuesIdx, int inAnswerIdx)
		{
			return mImpl.GetPropertyAnswer(inQuesIdx, inAnswerIdx);
		}
		
		public IVariables GetPropertyAnswerIter(int inQuesIdx, int inAnswerIdx, int inIterationIndex)
		{
			return mImpl.GetPropertyAnswerIter(inQuesIdx, inAnswerIdx, inIterationIndex);
		}

		public IVariables GetPropertyAnswerIter(int inQuesIdx, int inAnswerIdx, string inIterationValue)
		{
			return mImpl.GetPropertyAnswerIter(inQuesIdx, inAnswerIdx, inIterationValue);
		}

		public IVariables GetPropertyTopic(int inQuesIdx, int inTopicIndex)
		{
			return mImpl.GetPropertyTopic(inQuesIdx, inTopicIndex);
		}

		public IVariables GetPropertyTopicIter(int inQuesIdx, int inTopicIndex, int inIterationIndex)
		{
			return mImpl.GetPropertyTopicIter(inQuesIdx, inTopicIndex, inIterationIndex);
		}

		public IVariables GetPropertyTopicIter(int inQuesIdx, int inTopicIndex, string inIterationValue)
		{
			return mImpl.GetPropertyTopicIter(inQuesIdx, inTopicIndex, inIterationValue);
		}

		/// <summary>
		/// The three-argument form passes inInvariant. The two-argument form calls mImpl's
		/// two-argument overload.
		/// </summary>
		public DVar ParseDate(String inDateFormat, String inDate)
		{
			return mImpl.ParseDate(inDateFormat, inDate);
		}

		public DVar ParseDate(String inDateFormat, String inDate, bool inInvariant)
		{
			return mImpl.ParseDate(inDateFormat, inDate, inInvariant);
		}

		/// <summary>
		/// Read from mImpl on each access.
		/// </summary>
		public IDeviceMgr DeviceMgr { get { return mImpl.DeviceMgr; } }

		/// <summary>
		/// Extra fields are chosen by an eInterviewExtraField value.
		/// </summary>
		public void SetInterviewExtraField(eInterviewExtraField inField, DVar inValue)
		{
			mImpl.SetInterviewExtraField(inField, inValue);
		}

		public DVar GetInterviewExtraField(eInterviewExtraField inField)
		{
			return mImpl.GetInterviewExtraField(inField);
		}

		/// <summary>
		/// The file name is passed through for reading and size lookup.
		/// </summary>
		public void ReadFileBytes(string inFileName)
		{
			mImpl.ReadFileBytes(inFileName);
		}

		public int GetFileSize(String inFileName)
		{
			return mImpl.GetFileSize(inFileName);
		}

		/// <summary>
		/// Base64 conversion is done in mImpl.
		/// </summary>
		public string BytesToBase64(byte[] inBytes)
		{
			return mImpl.BytesToBase64(inBytes);
		}

		public byte[] Base64ToBytes(string inBase64)
		{
			return mImpl.Base64ToBytes(inBase64);
		}

		/// <summary>
		/// The attachment name is passed through.
		/// </summary>
		public void ViewAttachment(string inAttachmentName)
		{
			mImpl.ViewAttachment(inAttachmentName);
		}

		/// <summary>
		/// The subject-level actions each call a distinct mImpl member with no arguments.
		/// </summary>
		public void ResetSubject()
		{
			mImpl.ResetSubject();
		}

		public void SaveSubject()
		{
			mImpl.SaveSubject();
		}

		public void StopSubject()
		{
			mImpl.StopSubject();
		}

		public void FilterSubject()
		{
			mImpl.FilterSubject();
		}

		public void SubmitSubject()
		{
			mImpl.SubmitSubject();
		}
		
		public void CancelSubject()
		{
			mImpl.CancelSubject();
		}

		public void StopSubjectWithMessage()
		{
			mImpl.StopSubjectWithMessage();
		}

		/// <summary>
		/// The navigation forms without inNoValidation call mImpl's one-argument overloads rather
		/// than passing a flag.
		/// </summary>
		public void GotoQuestion(int inQuestionIndex)
		{
			mImpl.GotoQuestion(inQuestionIndex);
		}

		public void GotoChapter(int inChapterIndex)
		{
			mImpl.GotoChapter(inChapterIndex);
		}

		public void GotoQuestion(int inQuestionIndex, bool inNoValidation)
		{
			mImpl.GotoQuestion(inQuestionIndex, inNoValidation);
		}

		public void GotoChapter(int inChapterIndex, bool inNoValidation)
		{
			mImpl.GotoChapter(inChapterIndex, inNoValidation);
		}

		/// <summary>
		/// Next and previous take no arguments.
		/// </summary>
		public void GotoNext()
		{
			mImpl.GotoNext();
		}

		public void GotoPrev()
		{
			mImpl.GotoPrev();
		}

		/// <summary>
		/// Read from mImpl on each access.
		/// </summary>
		public int CurrDispQues { get { return mImpl.CurrDispQues; } }

		public int Duration { get { return mImpl.Duration; } }

		/// <summary>
		/// Language state is read from mImpl, and LanguageMenuVisible can be set through it.
		/// </summary>
		public bool IsDefaultLanguage { get { return mImpl.IsDefaultLanguage; } }

		public string CurrLanguageID { get { return mImpl.CurrLanguageID; } }

		public string CurrLanguageNetCode { get { return mImpl.CurrLanguageNetCode; } }

		public bool LanguageMenuVisible
		{
			get { return mImpl.LanguageMenuVisible; }
			set { mImpl.LanguageMenuVisible = value; }
		}

		public string CurrLanguageName { get { return mImpl.CurrLanguageName; } }

		public int DefaultLanguageID { get { return mImpl.DefaultLanguageID; } }

		public int StartupLanguageID { get { return mImpl.StartupLanguageID; } }

		/// <summary>
		/// Returns mImpl's int result after filling the list.
		/// </summary>
		public int FillLanguageList(IListSource ioList)
		{
			return mImpl.FillLanguageList(ioList);
		}

		/// <summary>
		/// Takes the ID as a string, while DefaultLanguageID and StartupLanguageID are ints, so
		/// those values need converting before being passed here.
		/// </summary>
		public bool SetLanguageByID(string inLangID)
		{
			return mImpl.SetLanguageByID(inLangID);
		}

		public bool SetLanguageByNetCode(string inLangCode)
		{
			return mImpl.SetLanguageByNetCode(inLangCode);
		}

		/// <summary>
		/// Returns mImpl's result.
		/// </summary>
		public bool TryToSetLangByCurrentSetting()
		{
			return mImpl.TryToSetLangByCurrentSetting();
		}

		/// <summary>
		/// Net codes and DeviceID are read from mImpl.
		/// </summary>
		public string CurrentUINetCode { get { return mImpl.CurrentUINetCode; } }

		public string CurrentNetCode { get { return mImpl.CurrentNetCode; } }

		public int DeviceID { get { return mImpl.DeviceID;  } }

		/// <summary>
		/// Build options here, then pass them to the WebService calls.
		/// </summary>
		public IWebServiceOptions CreateWSOptions()
		{
			return mImpl.CreateWSOptions();
		}

		/// <summary>
		/// The synchronous forms return the string from mImpl, with or without options.
		/// </summary>
		public string WebServiceGet(string inUrl)
		{
			return mImpl.WebServiceGet(inUrl);
		}

		public string WebServiceGet(string inUrl, IWebServiceOptions inOptions)
		{
			return mImpl.WebServiceGet(inUrl, inOptions);
		}

		/// <summary>
		/// Asynchronous GET. inLambda is expected to be a script function; the result reaches it
		/// through the wrapping Action built below.
		/// </summary>
		public void WebServiceGet(String inUrl, IWebServiceOptions inOptions, object inLambda)
		{
			// This Action is what mImpl invokes with the result. Its job is to turn that result
			// into a call on the script function.
			Action<IWebServiceResult> action = (IWebServiceResult inResult) =>
			{
				// The catch-all that follows swallows every exception from entering the context,
				// calling the function or reading inResult, so script errors never propagate back
				// into mImpl.
				try
				{
					// Enters an EcmaScript.NET Context for this call and leaves it when the using
					// block disposes it.
					using (Context cx = Context.Enter())
					{
						// as returns null for anything that is not an IFunction, including null.
						// In that case the result is dropped without any call.
						IFunction fun = inLambda as IFunction;
						if (fun != null)
						{
							// The Scope is read now and used as both scope and this. The four
							// values reach the script function in this order: result, isError,
							// HTTP status code, content type.
							fun.Call(cx, mJSLogic.Scope, mJSLogic.Scope, 
								new object[] { inResult.Result, inResult.IsError, inResult.HttpStatusCode, inResult.ContentType });
						}
					}
				} catch { }
			};

			// Hands the wrapping Action, not the raw script object, to mImpl.
			mImpl.WebServiceGet(inUrl, inOptions, action);
		}

		/// <summary>
		/// The synchronous form returns the full IWebServiceResult instead of a string.
		/// </summary>
		public IWebServiceResult WebServiceGetSync(string inUrl, IWebServiceOptions inOptions)
		{
			return mImpl.WebServiceGetSync(inUrl, inOptions);
		}

		/// <summary>
		/// POST mirrors GET: string-returning forms, a callback form and a Sync form.
		/// </summary>
		public string WebServicePost(string inUrl, String inData)
		{
			return mImpl.WebServicePost(inUrl, inData);
		}

		public string WebServicePost(string inUrl, String inData, IWebServiceOptions inOptions)
		{
			return mImpl.WebServicePost(inUrl, inData, inOptions);
		}

		/// <summary>
		/// Asynchronous POST. Same callback wrapping as WebServiceGet, with the data passed to
		/// mImpl alongside the Action.
		/// </summary>
		public void WebServicePost(String inUrl, String inData, IWebServiceOptions inOptions, object inLambda)
		{
			// Built the same way as the GET Action. It enters a Context, checks for an IFunction,
			// calls it and swallows any exception.
			Action<IWebServiceResult> action = (IWebServiceResult inResult) =>
			{
				try
				{
					using (Context cx = Context.Enter())
					{
						IFunction fun = inLambda as IFunction;
						if (fun != null)
						{
							// Same argument order as the GET callback: result, isError, HTTP
							// status code, content type.
							fun.Call(cx, mJSLogic.Scope, mJSLogic.Scope,
								new object[] { inResult.Result, inResult.IsError, inResult.HttpStatusCode, inResult.ContentType });
						}
					}
				} catch { }
			};

			// mImpl receives the wrapping Action, not the script object.
			mImpl.WebServicePost(inUrl, inData, inOptions, action);
		}
		
		/// <summary>
		/// Returns the whole result object from mImpl.
		/// </summary>
		public IWebServiceResult WebServicePostSync(string inUrl, String inData, IWebServiceOptions inOptions)
		{
			return mImpl.WebServicePostSync(inUrl, inData, inOptions);
		}

		#endregion
	}
}
