/*
 * Hosts a survey's user-logic script in an EcmaScript.NET engine and turns each survey event into
 * a call of a named script function. Creation deserializes the stored contents and sorts their
 * handler records into per-kind dictionaries keyed by question index, chapter ID or snippet ID.
 * Init must then run the script source in the root scope before any handler can be called. Around
 * most calls the code sets the current question, chapter or iteration on the shared mImpl, which
 * also backs the root scope, and afterwards restores or clears it. Results come back as return
 * values or through helper objects that the script fills in.
 */
using System;
using System.Collections.Generic;

using EcmaScript;
using EcmaScript.NET;
using EcmaScript.NET.Interpreter;
using EcmaScript.NET.Types;
using EcmaScript.NET.Types.Cli;

using Lorbenix.GenericLib;

using SurveyToGo.Logic;
using SurveyToGo.UserLogic;
using SurveyToGo.UserLogic.Impl;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Pocket
{
	public partial class JSUserLogic : IUserLogic,IUserLogicCallbacks
	{
		/// <summary>
		/// Script text from the deserialized contents; Init evaluates or compiles it, so it must be
		/// set before Init runs.
		/// </summary>
		private string mSource;
		/// <summary>
		/// Root scope built over mImpl; every evaluation and compiled-script run in this class
		/// executes against it, so functions the script defines stay visible to later calls.
		/// </summary>
		private RootScope mScope;
		/// <summary>
		/// Shared context object: the Set/Get calls for question index, chapter ID and iteration ID
		/// on it are how each handler learns which question or chapter it is running for.
		/// </summary>
		private JSUserLogicImpl mImpl; // user access implementation
		/// <summary>
		/// One dictionary per question handler kind, indexed by the integer value of
		/// eQuestionHandlerType and keyed by the question index as a decimal string.
		/// </summary>
		private Dictionary<string, HData>[] mQuestionTable;	// Hash data for questions
		/// <summary>
		/// One dictionary per chapter handler kind, indexed by the integer value of
		/// eChapterHandlerType and keyed by the chapter ID as a string.
		/// </summary>
		private Dictionary<string, HData>[] mChapterTable; 	// Hash data for chapters
		/// <summary>
		/// One dictionary per snippet kind, indexed by the integer value of eSnippetType and keyed
		/// by the snippet ID as a string; GetBuckets and the header lists parse these keys back to
		/// int.
		/// </summary>
		private Dictionary<string, HData>[] mCodeSnippetsTable; // Hash data for codesnippet(buckets, whatevers)...
		/// <summary>
		/// Maps ad hoc script text to the numeric ID of the adHoc_N function generated for it;
		/// created lazily on the first CreateAdHocHandler call and compared ordinally.
		/// </summary>
		private Dictionary<string, int> mAdHocs; // Ad hoc functions
		/// <summary>
		/// Set by Init; CreateAdHocHandler reads IsDebug from it, so that call needs Init to have
		/// run first.
		/// </summary>
		private IUserLogicSurveyInterface mSurvey;

		/// <summary>
		/// Exposes the root scope so other code can evaluate against the same globals the
		/// user-logic script defined.
		/// </summary>
		public RootScope Scope
		{
			get { return mScope; }
		}

		/// <summary>
		/// The survey ID is not used: this overload passes a null string pool, so the source string
		/// is interned instead of pooled when optimization is on.
		/// </summary>
		public static IUserLogic CreateUserLogic(Guid inSurveyID, int inSurveyVersion, string inULSource, bool? inULInvariantLocaleNewMode)
		{
			return CreateUserLogic(null, inSurveyVersion, inULSource, inULInvariantLocaleNewMode);
		}

		/// <summary>
		/// Deserializes the user-logic contents from inULSource and builds the instance; Init still
		/// has to be called before handlers work.
		/// </summary>
		public static IUserLogic CreateUserLogic(StringPoolNet2 inSurveyStringPool, int inSurveyVersion, string inULSource, bool? inULInvariantLocaleNewMode)
		{
            // A null mode leaves the static locale flags on DVar and ScriptConvert as they were; a
            // value sets both to the same setting at once.
            if (inULInvariantLocaleNewMode.HasValue)
                DVar.sULInvariantLocaleNewMode = EcmaScript.NET.ScriptConvert.sULInvariantLocaleNewMode = inULInvariantLocaleNewMode.Value;
			UserLogicContents lContents;
			GenSerializer.DeSerializeObjectFromString<UserLogicContents>(inULSource, out lContents);
			// When string optimization is on, the source text is shared either through the
			// survey's pool (if pooling is on and a pool was given) or through String.Intern, so
			// equal sources across instances can share one string.
			if (SurveyObject.OptimizeDesrializedStrings)
			{
				if (lContents.Source != null)
				{
					if (SurveyObject.SurveyStoredDesrializedStrings && inSurveyStringPool != null)
						lContents.Source = inSurveyStringPool.GetOrAdd(lContents.Source);
					else
						lContents.Source = String.Intern(lContents.Source);
				}
			}
			// The private constructor installs the conversion rules and builds the handler tables
			// from lContents.
			return new JSUserLogic(lContents);
		}

		/// <summary>
		/// Name-keyed flag table, created empty with the instance.
		/// </summary>
		private Dictionary<string, bool> mMissingFuncs = new Dictionary<string, bool>();
		/// <summary>
		/// Next number for a generated adHoc_N function; it starts at 1, so the first ad hoc
		/// handler gets ID 1.
		/// </summary>
		private int mAdHocFuncCount = 1;

		#region Type Overrides
		/// <summary>
		/// Conversion and comparison rules handed to CliObject, letting script values turn into
		/// DVar, DVar[] and enum arguments and be compared with DVar and SurveyQuestion values.
		/// </summary>
		private class ConvertMasterImpl : IConvertMaster
		{
			/// <summary>
			/// Single shared instance; it keeps no state, so every JSUserLogic installs this same
			/// object.
			/// </summary>
			private static ConvertMasterImpl sInstnace = new ConvertMasterImpl();

			public static ConvertMasterImpl Instance
			{
				get { return sInstnace; }
			}

			/// <summary>
			/// Answers whether Convert below can handle the pair; a null source always yields
			/// false.
			/// </summary>
			public bool CanDoConversion(object fromObj, Type to)
			{
				bool lRetval = false;
				if (fromObj != null)
				{
					// DVar targets are accepted only when DVar.Create gives a non-null, non-empty
					// value, so a value DVar cannot represent is refused here rather than
					// converted to an empty DVar.
					if (to == typeof(DVar) || to.IsSubclassOf(typeof(DVar)))
					{
						DVar lVar = DVar.Create(fromObj);
						lRetval = lVar != null && !lVar.IsEmpty;
					}
					else if (to.IsEnum)
					{
						// Enum targets are tested by actually converting to int; any conversion
						// failure lands in the empty catch and leaves the answer false.
						try
						{
							int val = System.Convert.ToInt32(fromObj);
							lRetval = (Enum.ToObject(to, val) != null);
						}
						catch
						{
							// No Op: We do it this way since an exception is thrown
							//        way too many times otherwise
						}
					}
					else if (to == typeof(DVar[]) || to.IsSubclassOf(typeof(DVar[])))
					{
						// Array support is judged from a default-constructed element of the source
						// array's element type, not from its actual elements; when that type has
						// no parameterless constructor CreateInstance returns null, and the
						// recursive check then returns false.
						lRetval = (fromObj.GetType().IsArray && CanDoConversion(CreateInstance(fromObj.GetType().GetElementType()), typeof(DVar)));
					}

				}
				return lRetval;
			}

			/// <summary>
			/// Returns a default instance of the type, or null when Activator.CreateInstance throws
			/// for any reason.
			/// </summary>
			internal static object CreateInstance(Type cl)
			{
				try
				{
					return Activator.CreateInstance(cl);
				}
				catch { }

				return null;
			}

			/// <summary>
			/// Performs the conversions CanDoConversion accepts; any other target type returns
			/// null.
			/// </summary>
			public object Convert(Type desiredType, object value)
			{
				object lRetVal = null;
				if (desiredType == typeof(DVar) || desiredType.IsSubclassOf(typeof(DVar)))
				{
					// For character.name for non-parent chapter scenarios
					if (value is IScriptable && DVar.GetDVarType(value.GetType()) == DVar.eVT.None)
						value = ((IScriptable)value).GetDefaultValue(null);
					// The value is wrapped with DVar.Create and the wrapped value is then passed
					// through DVar.CastToIntNoLoss before it is returned.
					lRetVal = DVar.CastToIntNoLoss(DVar.Create(value));
				}
				else if (desiredType.IsEnum)
				{
					// Convert.ToInt32 rounds a double to the nearest even integer, so 3.5 becomes
					// 4 and 2.5 becomes 2 before Enum.ToObject builds the enum value; the number
					// need not match a defined member.
					int val = System.Convert.ToInt32(value);
					lRetVal = Enum.ToObject(desiredType, val);
				}
				else if (desiredType == typeof(DVar[]) || desiredType.IsSubclassOf(typeof(DVar[])))
				{
					// Each element is converted on its own through the DVar branch; an exception
					// from any element drops the whole result to null, and a non-array value also
					// gives null.
					if (value.GetType().IsArray)
					{
						try
						{
							DVar[] dvars = new DVar[((Array)value).Length];
							for (int i = 0; i < dvars.Length; i++)
								dvars[i] = (DVar)this.Convert(typeof(DVar), ((Array)value).GetValue(i));
							lRetVal = dvars;
						}
						catch { }
					}
				}
				return lRetVal;
			}

			/// <summary>
			/// Comparison is allowed when either side is a DVar and DVar.CanCompare agrees, when an
			/// enum is on the left and a double on the right, when both are doubles, or when a
			/// SurveyQuestion on either side accepts the other value.
			/// </summary>
			public bool CanDoCompare(object l, object r)
			{
				bool lRetval = false;
				// Because of operator precedence the next test is (enum and double) or (double and
				// double); a double on the left with an enum on the right is not matched there.
				if (l is DVar || r is DVar)
				{
					DVar varL = DVar.Create(l);
					DVar varR = DVar.Create(r);
					lRetval = DVar.CanCompare(varL, varR);
				}
				else if (l is Enum && r is double || l is double && r is double)
				{
					lRetval = true;
				}
				// We can compare a question with other values, e.g. a string.
				else if (l is SurveyQuestion)
				{
					lRetval = ((SurveyQuestion)l).CanCompare(r);
				}
				else if (r is SurveyQuestion)
				{
					lRetval = ((SurveyQuestion)r).CanCompare(l);
				}
				return lRetval;
			}

			/// <summary>
			/// Both sides are wrapped in DVar and compared; the success flag from DVar.Compare is
			/// discarded, so the returned number is used as is even when the comparison did not
			/// succeed.
			/// </summary>
			public int Compare(object l, object r)
			{
				bool lCmpSuc = false;
				DVar varL = DVar.Create(l);
				DVar varR = DVar.Create(r);
				return DVar.Compare(varL, varR, out lCmpSuc);
			}
		}
		#endregion

		/// <summary>
		/// Order matters: the convert master is set first, then mImpl and the root scope that
		/// depends on it, then the empty tables, and only then are the handler records filed into
		/// them.
		/// </summary>
		private JSUserLogic(UserLogicContents inULContents)
		{
			// Set the local
			mSource = inULContents.Source;
			// SetConvertMaster is a static call, so each new instance installs the shared
			// ConvertMasterImpl again.
			CliObject.SetConvertMaster(ConvertMasterImpl.Instance);

			// Create root scope
			mImpl = new JSUserLogicImpl(this);
			mScope = new RootScope(mImpl);

			// Init tables

			mQuestionTable = new Dictionary<string, HData>[6];
			// Six question tables, one per eQuestionHandlerType index used by the handler records.
			for (int i = 0; i < 6; i++)
				mQuestionTable[i] = new Dictionary<string, HData>();

			// Eight chapter tables, one per eChapterHandlerType index used by the handler records.
			mChapterTable = new Dictionary<string, HData>[8];
			for (int i = 0; i < 8; i++)
				mChapterTable[i] = new Dictionary<string, HData>();

			// Five snippet tables, one per eSnippetType index used by the handler records.
			mCodeSnippetsTable = new Dictionary<string, HData>[5];
			for (int i = 0; i < 5; i++)
				mCodeSnippetsTable[i] = new Dictionary<string, HData>();

			// Populate
			foreach (HData lHD in inULContents.Items)
			{
				// Each record gets Fix() called on it before its HTp, QTp, CTp, STp and Key values
				// are read for filing.
				lHD.Fix();
				switch (lHD.HTp)
				{
					case eHandlerType.ehtQuestion:
						// Dictionary.Add throws on a key already present, so two records of the
						// same kind for the same key make construction fail rather than one
						// replacing the other.
						mQuestionTable[(int)lHD.QTp].Add(lHD.Key, lHD);
						break;
					case eHandlerType.ehtChapter:
						mChapterTable[(int)lHD.CTp].Add(lHD.Key, lHD);
						break;
					case eHandlerType.ehtSnippet:
						mCodeSnippetsTable[(int)lHD.STp].Add(lHD.Key, lHD);
						break;

				}
			}
		}

		/// <summary>
		/// Returns mImpl, the same object the root scope and every handler call share.
		/// </summary>
		public IUserAccessiable GetUA()
		{
			return mImpl;
		}

		/// <summary>
		/// Wraps arbitrary script text in a generated function and returns its numeric ID for
		/// CallAdHocHandler; the same text returns the same ID without recompiling.
		/// </summary>
		public int CreateAdHocHandler(string inScript)
		{
			int retID = -1;
			if (mAdHocs == null)
			{
				mAdHocs = new Dictionary<string, int>(StringComparer.Ordinal);
			}
			// On a cache miss, for example the first script "return 1;", the ID is 1 and the
			// evaluated text is "function adHoc_1() {return 1;}", defining the function in the
			// root scope.
			if (!mAdHocs.TryGetValue(inScript, out retID))
			{
				using (Context lJSContext = Context.Enter())
				{
					// In debug mode optimization level -1 makes the engine interpret rather than
					// compile the code.
					if (mSurvey.IsDebug)
						lJSContext.OptimizationLevel = -1;
					lJSContext.InitStandardObjects(mScope);
					// The counter advances before evaluation, so if EvaluateString throws, that
					// number is consumed, nothing is cached, and a later call with the same text
					// tries again under the next number.
					retID = mAdHocFuncCount;
					string funcName = string.Format("adHoc_{0}", mAdHocFuncCount++);
					string funcDef = string.Format("function {0}() {{{1}}}", funcName, inScript);
					lJSContext.EvaluateString(mScope, funcDef, funcName, 1, null);
					mAdHocs.Add(inScript, retID);
				}
			}
			return retID;
		}

		/// <summary>
		/// Rebuilds the adHoc_N name from the ID and calls it through the same path as other
		/// required functions; the ID is not checked against mAdHocs.
		/// </summary>
		public object CallAdHocHandler(int inHanderID)
		{
			string funcName = string.Format("adHoc_{0}",inHanderID);
			return CallFunction(funcName, false);
		}

		/// <summary>
		/// Must run before any handler: it initializes mImpl and the scope with the survey, stores
		/// mSurvey, runs the whole script source so its functions exist, and then calls
		/// JSDBLInitAllScript.
		/// </summary>
		public bool Init(IUserLogicSurveyInterface inSurvey)
		{
			// mImpl and mScope are initialized before mSurvey is set; the IsDebug check below
			// reads the stored field.
			mImpl.Init(inSurvey);
			mScope.Init(inSurvey);
			mSurvey = inSurvey;

			using (Context lJSContext = Context.Enter())
			{
				if (mSurvey.IsDebug)
					lJSContext.OptimizationLevel = -1;
				lJSContext.InitStandardObjects(mScope);
				// With stored scripts on, one compiled script is shared through the survey object;
				// the lock with a second null check means concurrent Init calls for the same
				// survey compile it once and the others reuse it.
				if (SurveyObject.SurveyStoredEcmaScript)
				{
					if (mSurvey.CompiledScript == null)
					{
						lock (mSurvey.CompiledScriptLock)
						{
							if (mSurvey.CompiledScript == null)
								mSurvey.CompiledScript = lJSContext.CompileString(mSource, "ulscript", 1, null);
						}
					}
					// The compiled result runs only when it is an IScript; otherwise no script
					// code is executed on this path.
					if (mSurvey.CompiledScript is IScript)
						((IScript)mSurvey.CompiledScript).Exec(lJSContext, mScope);
				}
				else
				{
					lJSContext.EvaluateString(mScope, mSource, "ulscript", 1, null);
				}
				// Called with inOptional false after the script has run; any exception here, or
				// from evaluation above, leaves Init by propagating, and it only returns true when
				// everything succeeded.
				CallFunction("JSDBLInitAllScript", false);
			}
			return true;
		}

		/// <summary>
		/// Convenience wrapper over CallFunctionFull that passes false for its third flag and drops
		/// the success and ad hoc outputs.
		/// </summary>
		private object CallFunction(string inFunctionName, bool inOptional, params object[] inParams)
		{
			bool lSuccess, lAdHoc;
			return CallFunctionFull(inFunctionName, inOptional, false, out lSuccess, out lAdHoc, inParams);
		}

		/// <summary>
		/// StartSurvey is optional and every exception from it is swallowed, so a failing
		/// StartSurvey script never stops the survey.
		/// </summary>
		public void StartSurvey()
		{
			try
			{
				CallFunction("StartSurvey", true);
			}
			catch{}
		}

		/// <summary>
		/// Runs a question's entrance rule: true means enter, false means skip, and no rule means
		/// eeqrNotImpl.
		/// </summary>
		public eEnterQuestionResult EnterQuestion(int inQuestionIdx, out string outError)
		{
			outError = String.Empty;
			eEnterQuestionResult retVal = eEnterQuestionResult.eeqrNotImpl;

			// Get the handler
			HData lHD = GetHandlerData(eHandlerType.ehtQuestion, eQuestionHandlerType.eqhtEntranceRule, inQuestionIdx.ToString());
			if (lHD != null)
			{
				// The previous question index is restored afterwards so nested or surrounding
				// calls keep their own context; the restore sits after the catch, which takes
				// every exception, so it always runs.
				int lOldQuesIdx = mImpl.GetQuesIdx();
				try
				{
					mImpl.SetQuesIdx(inQuestionIdx);
					// A result that is not a boxed bool makes the cast throw; the catch records
					// the message and the result stays eeqrNotImpl.
					retVal = (bool)CallFunction(lHD.Name, false) ? eEnterQuestionResult.eeqrEnter : eEnterQuestionResult.eeqrSkip;
				}
				catch (Exception e)
				{
					outError = e.ToString();
				}
				mImpl.SetQuesIdx(lOldQuesIdx);
			}
			return retVal;
		}

		/// <summary>
		/// Maps the dependency kind to the matching question handler and returns that handler's
		/// question and chapter dependencies, or null when no handler exists.
		/// </summary>
		public IDependencies GetQuestionDependencies(int inQuestionIdx, eQuestionDependencyType inType)
		{
			IDependencies retVal = null;
			// Dependency types without a case fall through to eqhtLast, whose integer value is
			// then used as the table index.
			eQuestionHandlerType lType = eQuestionHandlerType.eqhtLast;
			switch (inType)
			{
				case eQuestionDependencyType.eqdtEntrance:
					lType = eQuestionHandlerType.eqhtEntranceRule;
					break;
				case eQuestionDependencyType.eqdtJump:
					lType = eQuestionHandlerType.eqhtJumpingRule;
					break;
				case eQuestionDependencyType.eqdtValidation:
					lType = eQuestionHandlerType.eqhtValidationRule;
					break;
				case eQuestionDependencyType.eqdtExpression:
					lType = eQuestionHandlerType.eqhtExpression;
					break;
				case eQuestionDependencyType.eqdtStart:
					lType = eQuestionHandlerType.eqhtStart;
					break;
				case eQuestionDependencyType.eqdtEnd:
					lType = eQuestionHandlerType.eqhtEnd;
					break;
			}

			HData lHD = GetHandlerData(eHandlerType.ehtQuestion, lType, inQuestionIdx.ToString());
			if (lHD != null)
			{
				retVal = new DependenciesImpl(lHD.QDep, lHD.CDep);
			}
			return retVal;
		}

		/// <summary>
		/// Evaluates the general jump rule first and the question's own jump rule only when the
		/// general rule did not decide a jump.
		/// </summary>
		public eJumpQuestionResult JumpQuestion(int inQuestionIdx, out int outIdx, out string outError)
		{
			outIdx = 0;
			outError = String.Empty;
			eJumpQuestionResult retVal = eJumpQuestionResult.ejqrNone;
			bool Breakout = false;
			// Check the General Jump Rule
			HData lHD = GetHandlerData(eHandlerType.ehtQuestion, eQuestionHandlerType.eqhtJumpingRule, ULConsts.kGeneralJumpIdx.ToString());
			if (lHD != null)
			{
				int lOldQuesIdx = mImpl.GetQuesIdx();
				try
				{
					// The script fills lJRV.retVal with an eJumpQuestionResult number and
					// lJRV.outIdx with a destination; this object is how the result reaches C#.
					JumpRetVal lJRV = new JumpRetVal();
					mImpl.SetQuesIdx(inQuestionIdx);
					bool lSuccessful, lAdHoc;
					CallFunctionFull(lHD.Name, false, false, out lSuccessful, out lAdHoc, lJRV);
					retVal = (eJumpQuestionResult)lJRV.retVal;
					if (!lAdHoc)
					{
						if (retVal != eJumpQuestionResult.ejqrNone)
						{
							outIdx = lJRV.outIdx;
							// The general rule reports a one-based destination, converted here to
							// zero-based: 5 becomes 4, while 0 or any negative value becomes -1.
							outIdx = (lJRV.outIdx > 0) ? lJRV.outIdx - 1 : -1;
							// Breakout means the general rule decided, so the per-question rule
							// below is skipped.
							Breakout = true;
						}
					}
					else
					{
						// When CallFunctionFull sets the ad hoc flag, the rule's result is
						// discarded and the caller is told the general rule was ignored.
						retVal = eJumpQuestionResult.ejqrNone;
						outError = "General jump rules was ignored becuase there was an exception in it's script";
					}
				}
				catch (Exception e)
				{
					// Error eval the question, we continue with the jump rule...
					outError = string.Format("General jump rules error[{0}]", e.Message);
				}
				// Restored after the catch, so the question index is put back whether the rule
				// succeeded or threw.
				mImpl.SetQuesIdx(lOldQuesIdx);
			}
			// Runs when no general rule exists, it returned ejqrNone, its result was discarded, or
			// it threw.
			if (Breakout == false)
			{
				lHD = GetHandlerData(eHandlerType.ehtQuestion, eQuestionHandlerType.eqhtJumpingRule, inQuestionIdx.ToString());
				if (lHD != null)
				{
					int lOldQuesIdx = mImpl.GetQuesIdx();
					try
					{
						JumpRetVal lJRV = new JumpRetVal();
						mImpl.SetQuesIdx(inQuestionIdx);
						CallFunction(lHD.Name, false, lJRV);
						retVal = (eJumpQuestionResult)lJRV.retVal;
						if (retVal != eJumpQuestionResult.ejqrNone)
						{
							// Unlike the general rule, the per-question rule's outIdx is passed
							// through without the one-based conversion.
							outIdx = lJRV.outIdx;
						}
					}
					catch (Exception e)
					{
						outError = string.Format("Jump rule error[{0}]", e.Message);
					}
					mImpl.SetQuesIdx(lOldQuesIdx);
				}
			}
			return retVal;
		}

		/// <summary>
		/// Returns the question, chapter and other jump destinations recorded on the question's
		/// jump handler, or null when it has none.
		/// </summary>
		public IDestinationOptions GetJumpOptions(int inQuestionIdx)
		{
			IDestinationOptions retVal = null;
			HData lHD = GetHandlerData(eHandlerType.ehtQuestion, eQuestionHandlerType.eqhtJumpingRule, inQuestionIdx.ToString());
			if (lHD != null)
			{
				retVal = new DestinationOptionsImpl(lHD.QJmp, lHD.CJmp, lHD.OJmp);
			}
			return retVal;
		}

		/// <summary>
		/// Defaults to a pass: true, ID -1, empty message and a hard warning level, which is also
		/// the result when no rule exists or the rule throws.
		/// </summary>
		public bool ValidateQuestion(int inQuestionIdx, int[] inSeenSoft, out int outID, out string outMessage, out eValidationWarning outWarning)
		{
			bool retVal = true;
			outID = -1;
			outMessage = string.Empty;
			outWarning = eValidationWarning.evwHard;

			HData lHD = GetHandlerData(eHandlerType.ehtQuestion, eQuestionHandlerType.eqhtValidationRule, inQuestionIdx.ToString());
			if (lHD != null)
			{
				int lOldQuesIdx = mImpl.GetQuesIdx();
				try
				{
					ValidateRetVal lVRV = new ValidateRetVal();
					mImpl.SetQuesIdx(inQuestionIdx);
					// The script gets the result holder and the list of soft warnings already
					// seen, and signals failure by setting lVRV.retVal to false.
					CallFunction(lHD.Name, false, lVRV, inSeenSoft);
					retVal = lVRV.retVal;
					// The out values are copied only on failure, so a passing rule always reports
					// ID -1 and an empty message.
					if (retVal == false)
					{
						outID = lVRV.outID;
						outMessage = lVRV.outMessage;
						outWarning = (eValidationWarning)lVRV.outWarning;
					}
				}
				catch (Exception){}
				mImpl.SetQuesIdx(lOldQuesIdx);
			}
			return retVal;
		}

		/// <summary>
		/// Runs the question's expression handler and returns its value as a DVar; the result is
		/// never null.
		/// </summary>
		public DVar CalcQuestionExpression(int inQuestionIdx, out Boolean outSuccessful, out string outError)
		{
			DVar lRetVal = null;
			outSuccessful = true;
			outError = string.Empty;

			int lOldQuesIdx = mImpl.GetQuesIdx();
			// The index is set before the handler lookup so it is already in place for the call
			// and restored after the catch.
			mImpl.SetQuesIdx(inQuestionIdx);
			try
			{
				HData lHD = GetHandlerData(eHandlerType.ehtQuestion, eQuestionHandlerType.eqhtExpression, inQuestionIdx.ToString());
				if (lHD != null)
				{
					object retVal = CallFunction(lHD.Name, false);
					if (retVal != null)
					{
						// Wrapped .NET objects are unwrapped first so DVar sees the underlying
						// value rather than the wrapper.
						if (retVal is CliObject)
							lRetVal = DVar.Create(((CliObject)retVal).Unwrap());
						else
							lRetVal = DVar.Create(retVal);
					}
				}
			}
			catch (Exception e) 
			{
				outError = e.ToString();
				outSuccessful = false;
			}
			mImpl.SetQuesIdx(lOldQuesIdx);

			// No handler, a null result or an exception all end in an empty DVar; only an
			// exception sets outSuccessful to false.
			if (lRetVal == null)
				lRetVal = DVar.Create();

			return lRetVal;
		}

		/// <summary>
		/// Runs the question's start script with the question index set; a missing handler is not
		/// an error and leaves outError empty.
		/// </summary>
		public void StartQuestion(int inQuestionIdx, out string outError)
		{
			outError = String.Empty;
			int lOldQuesIdx = mImpl.GetQuesIdx();
			mImpl.SetQuesIdx(inQuestionIdx);
			try
			{
				HData lHD = GetHandlerData(eHandlerType.ehtQuestion, eQuestionHandlerType.eqhtStart, inQuestionIdx.ToString());
				if (lHD != null)
				{
					CallFunction(lHD.Name, false);
				}
			}
			catch (Exception e)
			{
				outError = e.ToString();
			}
			mImpl.SetQuesIdx(lOldQuesIdx);
		}

		/// <summary>
		/// Runs the question's end script the same way as StartQuestion, with the index set during
		/// the call and restored afterwards.
		/// </summary>
		public void EndQuestion(int inQuestionIdx, out string outError)
		{
			outError = String.Empty;
			int lOldQuesIdx = mImpl.GetQuesIdx();
			mImpl.SetQuesIdx(inQuestionIdx);
			try
			{
				HData lHD = GetHandlerData(eHandlerType.ehtQuestion, eQuestionHandlerType.eqhtEnd, inQuestionIdx.ToString());
				if (lHD != null)
				{
					CallFunction(lHD.Name, false);
				}
			}
			catch (Exception e)
			{
				outError = e.ToString();
			}
			mImpl.SetQuesIdx(lOldQuesIdx);
		}

		/// <summary>
		/// Returns the bucket number computed by the bucket snippet, or -1 when there is no
		/// snippet, the value cannot be read as a number, or the script throws.
		/// </summary>
		public int CalcBucket(int inBucketID)
		{
			int retBucket = -1;
			try
			{
				HData lHD = GetHandlerData(eHandlerType.ehtSnippet, eSnippetType.estBucket, inBucketID.ToString());
				if (lHD != null)
				{
					// The bucket ID is passed to the script, and the result is read as a decimal
					// DVar before the int cast.
					DVar rtn = DVar.Create(CallFunction(lHD.Name, false, inBucketID)).GetAsType(DVar.eVT.Deci);
					if (rtn != null)
						retBucket = (int)rtn;
				}
			}
			catch (Exception e) {e.ToString(); }
			return retBucket;
		}

		/// <summary>
		/// Lists every bucket snippet ID; a key that is not a valid integer makes Int32.Parse throw
		/// out of this method.
		/// </summary>
		public int[] GetBuckets()
		{
			List<int> retID = new List<int>();
			foreach (string lHDKey in mCodeSnippetsTable[(int)eSnippetType.estBucket].Keys)
			{
				retID.Add(Int32.Parse(lHDKey));
			}
			return retID.ToArray();
		}

		public IDependencies GetBucketDependencies(int inBucketID)
		{
			IDependencies retVal = null;
			HData lHD = GetHandlerData(eHandlerType.ehtSnippet, eSnippetType.estBucket, inBucketID.ToString());
			if (lHD != null)
			{
				retVal = new DependenciesImpl(lHD.QDep, lHD.CDep);
			}
			return retVal;
		}

		/// <summary>
		/// Text replacement snippets are keyed by their string ID directly, not by a number turned
		/// into text.
		/// </summary>
		public IDependencies GetTextReplacementDependencies(string inTextReplacemnetID)
		{
			IDependencies retVal = null;
			HData lHD = GetHandlerData(eHandlerType.ehtSnippet, eSnippetType.estTextReplacement, inTextReplacemnetID);
			if (lHD != null)
			{
				retVal = new DependenciesImpl(lHD.QDep, lHD.CDep);
			}
			return retVal;
		}

		/// <summary>
		/// Returns the replacement text from the snippet called with the iterator index, or an
		/// empty string when there is no snippet or it fails.
		/// </summary>
		public string GetTextReplacement(string inTextReplacemnetID, int inIteratorIdx)
		{
			string lRetVal = string.Empty;
			try
			{
				HData lHD = GetHandlerData(eHandlerType.ehtSnippet, eSnippetType.estTextReplacement, inTextReplacemnetID);
				if (lHD != null)
				{
					// A null result makes ToString throw, which the catch turns into the
					// empty-string result.
					lRetVal = CallFunction(lHD.Name, false, inIteratorIdx).ToString();
				}
			}
			catch (Exception e) { e.ToString(); }
			return lRetVal;
		}

		/// <summary>
		/// The dependency type is not consulted: the chapter's entrance rule handler is always the
		/// one looked up.
		/// </summary>
		public IDependencies GetChapterDependencies(int inChapterID, eChapterDependencyType inType)
		{
			IDependencies retVal = null;
			HData lHD = GetHandlerData(eHandlerType.ehtChapter, eChapterHandlerType.echtEntranceRule, inChapterID.ToString());
			if (lHD != null)
			{
				retVal = new DependenciesImpl(lHD.QDep, lHD.CDep);
			}
			return retVal;
		}

		/// <summary>
		/// Runs a chapter entrance rule: true enters, false skips, no rule gives eecrNotImpl, and a
		/// non-bool result is caught with eecrNotImpl kept.
		/// </summary>
		public eEnterChapterResult EnterChapter(int inChapterID, out string outError)
		{
			outError = String.Empty;
			eEnterChapterResult retVal = eEnterChapterResult.eecrNotImpl;
			// Get the handler
			HData lHD = GetHandlerData(eHandlerType.ehtChapter, eChapterHandlerType.echtEntranceRule, inChapterID.ToString());
			if (lHD != null)
			{
				try
				{
					mImpl.SetChapterID(inChapterID);
					retVal = (bool)CallFunction(lHD.Name, false) ? eEnterChapterResult.eecrEnter : eEnterChapterResult.eecrSkip;
				}
				catch (Exception e)
				{
					outError = e.ToString();
				}
				// The chapter ID is reset to -1 rather than restored to an earlier value, so this
				// call leaves no chapter context behind.
				mImpl.SetChapterID(-1);
			}
			return retVal;
		}

		/// <summary>
		/// Sets chapter and iteration for the start script, then resets both to -1 whether the
		/// script succeeded or threw.
		/// </summary>
		public void StartChapter(int inChapterID, int inIterationID, out string outError)
		{
			outError = String.Empty;
			HData lHD = GetHandlerData(eHandlerType.ehtChapter, eChapterHandlerType.echtStart, inChapterID.ToString());
			if (lHD != null)
			{
				try
				{
					mImpl.SetChapterID(inChapterID);
					mImpl.SetIterationID(inIterationID);
					CallFunction(lHD.Name, false);
				}
				catch (Exception e)
				{
					outError = e.ToString();
				}
				mImpl.SetChapterID(-1);
				mImpl.SetIterationID(-1);
			}
		}

		/// <summary>
		/// Same pattern as StartChapter for the chapter end script.
		/// </summary>
		public void EndChapter(int inChapterID, int inIterationID, out string outError)
		{
			outError = String.Empty;
			HData lHD = GetHandlerData(eHandlerType.ehtChapter, eChapterHandlerType.echtEnd, inChapterID.ToString());
			if (lHD != null)
			{
				try
				{
					mImpl.SetChapterID(inChapterID);
					mImpl.SetIterationID(inIterationID);
					CallFunction(lHD.Name, false);
				}
				catch (Exception e)
				{
					outError = e.ToString();
				}
				mImpl.SetChapterID(-1);
				mImpl.SetIterationID(-1);
			}
		}

		/// <summary>
		/// Sets iteration and chapter for the iteration start script and clears both afterwards.
		/// </summary>
		public void IterationStartScript(int inChapterID, int inIterationIndex, out string outError)
		{
			outError = String.Empty;
			HData lHD = GetHandlerData(eHandlerType.ehtChapter, eChapterHandlerType.echtStartIteration, inChapterID.ToString());
			if (lHD != null)
			{
				try
				{
					mImpl.SetIterationID(inIterationIndex);
					mImpl.SetChapterID(inChapterID);
					CallFunction(lHD.Name, false);
				}
				catch (Exception e)
				{
					outError = e.ToString();
				}
				mImpl.SetChapterID(-1);
				mImpl.SetIterationID(-1);
			}
		}

		/// <summary>
		/// Same pattern as IterationStartScript for the iteration end script.
		/// </summary>
		public void IterationEndScript(int inChapterID, int inIterationIndex, out string outError)
		{
			outError = String.Empty;
			HData lHD = GetHandlerData(eHandlerType.ehtChapter, eChapterHandlerType.echtEndIteration, inChapterID.ToString());
			if (lHD != null)
			{
				try
				{
					mImpl.SetIterationID(inIterationIndex);
					mImpl.SetChapterID(inChapterID);
					CallFunction(lHD.Name, false);
				}
				catch (Exception e)
				{
					outError = e.ToString();
				}
				mImpl.SetChapterID(-1);
				mImpl.SetIterationID(-1);
			}
		}

		/// <summary>
		/// Returns true only when the break-iteration script returns a boolean true; no handler, a
		/// non-bool result or an exception all give false.
		/// </summary>
		public bool BreakIteration(int inChapterID, int inIterationIndex, out string outError)
		{
			outError = String.Empty;
			bool lRetVal = false;
			HData lHD = GetHandlerData(eHandlerType.ehtChapter, eChapterHandlerType.echtBreakIteration, inChapterID.ToString());
			if (lHD != null)
			{
				try
				{
					mImpl.SetIterationID(inIterationIndex);
					mImpl.SetChapterID(inChapterID);
					lRetVal = (bool)CallFunction(lHD.Name, false);
				}
				catch (Exception e)
				{
					outError = e.ToString();
				}
				mImpl.SetChapterID(-1);
				mImpl.SetIterationID(-1);
			}
			return lRetVal;
		}

		/// <summary>
		/// Unlike BreakIteration the default is true, so no handler, a non-bool result or an
		/// exception all let the iteration be entered.
		/// </summary>
		public bool EnterIteration (int inChapterID, int inIterationIndex, out string outError)
		{
			outError = String.Empty;
			bool lRetVal = true; // default is enter = true
			HData lHD = GetHandlerData(eHandlerType.ehtChapter, eChapterHandlerType.echtEnterIteration, inChapterID.ToString());
			if (lHD != null)
			{
				try
				{
					mImpl.SetIterationID(inIterationIndex);
					mImpl.SetChapterID(inChapterID);
					lRetVal = (bool)CallFunction(lHD.Name, false);
				}
				catch (Exception e)
				{
					outError = e.ToString();
				}
				mImpl.SetChapterID(-1);
				mImpl.SetIterationID(-1);
			}
			return lRetVal;
		}

		public IDependencies GetListSourceDependencies(int inListSourceID)
		{
			IDependencies retVal = null;
			HData lHD = GetHandlerData(eHandlerType.ehtSnippet, eSnippetType.estListSource, inListSourceID.ToString());
			if (lHD != null)
			{
				retVal = new DependenciesImpl(lHD.QDep, lHD.CDep);
			}
			return retVal;
		}

		/// <summary>
		/// The script fills lLSI with items; the result is null when no handler exists or the
		/// script throws.
		/// </summary>
		public STGListItem[] GetListSource(int inListSourceID, int inQuestionIdx)
		{
			STGListItem[] retVal = null;
			HData lHD = GetHandlerData(eHandlerType.ehtSnippet, eSnippetType.estListSource, inListSourceID.ToString());
			if (lHD != null)
			{
				int lOldQuesIdx = mImpl.GetQuesIdx();
				try
				{
					mImpl.SetQuesIdx(inQuestionIdx);
					UserLogicImpl.ListSourceImpl lLSI = new UserLogicImpl.ListSourceImpl();
					CallFunction(lHD.Name, false,  lLSI);
					retVal = lLSI.GetListItems();
				}
				catch (Exception) { }
				mImpl.SetQuesIdx(lOldQuesIdx);
			}

			return retVal;
		}

		/// <summary>
		/// Location and store lists come straight from the inner implementation on mImpl, with no
		/// script call here.
		/// </summary>
		public STGListItem[] GetLocationList()
		{
			return mImpl.Impl.GetLocationList();
		}

		public STGListItem[] GetSubjectStoreList()
		{
			return mImpl.Impl.GetSubjectStoreList();
		}

		public STGListItem[] GetStoreList(int inExtRefNum)
		{
			return mImpl.Impl.GetStoreList(inExtRefNum);
		}


		/// <summary>
		/// Builds one header per list source snippet from its numeric key and display name, with a
		/// null name replaced by an empty string.
		/// </summary>
		public ListSourceHeader[] GetListSources()
		{
			List<ListSourceHeader> retVal = new List<ListSourceHeader>();
			foreach (KeyValuePair<string, HData> lPair in mCodeSnippetsTable[(int)eSnippetType.estListSource])
			{
				retVal.Add(UserLogicImpl.CreateListSourceHeader(Int32.Parse(lPair.Key), lPair.Value.DispName == null ? String.Empty : lPair.Value.DispName));
			}
			return retVal.ToArray();
		}

		public IDependencies GetAttachmentSourceDependencies(int inListSourceID)
		{
			IDependencies retVal = null;
			HData lHD = GetHandlerData(eHandlerType.ehtSnippet, eSnippetType.estAttachmentSource, inListSourceID.ToString());
			if (lHD != null)
			{
				retVal = new DependenciesImpl(lHD.QDep, lHD.CDep);
			}
			return retVal;
		}

		/// <summary>
		/// Tries two script signatures: first with only the path and name, then, if that call does
		/// not succeed, with the one-based question number prepended, for example index 0 passed as
		/// 1.
		/// </summary>
		public string OnGetImageWatermark(int inQuestionIdx, string inFilePath, string inName)
		{
			string lRetVal = null;
			int lOldQuesIdx = mImpl.GetQuesIdx();
			try
			{
				mImpl.SetQuesIdx(inQuestionIdx);
				bool lSuc, lAdHoc;
				object lResult = CallFunctionFull("OnGetImageWatermark", true, true, out lSuc, out lAdHoc, inFilePath, inName);
				if (!lSuc)
				{
					lResult = CallFunctionFull("OnGetImageWatermark", true, false, out lSuc, out lAdHoc, inQuestionIdx + 1, inFilePath, inName);
				}
				if (lSuc)
				{
					// A successful call that returns anything other than a string is reported as a
					// script error and the watermark stays null.
					if ((lResult != null) && (lResult is string))
						lRetVal = (string)lResult;
					else if (mSurvey != null)
						mSurvey.ReportScriptError("OnGetImageWatermark - not returning value");
				}
			}
			catch (Exception e)
			{ 
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnGetImageWatermark - " + e.ToString());
			}
			mImpl.SetQuesIdx(lOldQuesIdx);

			return lRetVal;
		}

		/// <summary>
		/// Always throws; the overload that takes a question index handles this callback.
		/// </summary>
		public string OnGetAttachmentNameEx(string inFilePath, string inName, int inQuestionAttachmentCount, int inGlobalAttachmentCount, eAttachmentType inType)
		{
			throw new Exception("Don't call me!");
		}
		public string OnGetAttachmentName(string inFilePath, string inName, int inQuestionAttachmentCount, int inGlobalAttachmentCount)
		{
			throw new Exception("Don't call me!");
		}
		public string OnGetImageWatermark(string inFilePath, string inName)
		{
			throw new Exception("Don't call me!");
		}

		/// <summary>
		/// Tries three script signatures in turn: the extended one with the attachment type, the
		/// plain one without an index, and the plain one with the one-based question number first;
		/// the first that succeeds supplies the name.
		/// </summary>
		public string OnGetAttachmentNameEx(int inQuestionIdx, string inFilePath, string inName, int inQuestionAttachmentCount, int inGlobalAttachmentCount, eAttachmentType inType)
		{
			// Defaults to the incoming name, so a missing handler, a non-string result or an
			// exception keep the original name.
			string retVal = inName;
			int lOldQuesIdx = mImpl.GetQuesIdx();
			try
			{
				mImpl.SetQuesIdx(inQuestionIdx);
				bool lSuc, lAdHoc;
				object lResult = CallFunctionFull("OnGetAttachmentNameEx", true, true, out lSuc, out lAdHoc, inFilePath, inName, inQuestionAttachmentCount, inGlobalAttachmentCount, inType);
				if (!lSuc)
				{
					lResult = CallFunctionFull("OnGetAttachmentName", true, true, out lSuc, out lAdHoc, inFilePath, inName, inQuestionAttachmentCount, inGlobalAttachmentCount);
					if (!lSuc)
					{
						lResult = CallFunctionFull("OnGetAttachmentName", true, false, out lSuc, out lAdHoc, inQuestionIdx + 1, inFilePath, inName, inQuestionAttachmentCount, inGlobalAttachmentCount);
					}
				}
				if (lSuc)
				{
					if ((lResult != null) && (lResult is string))
						retVal = (string)lResult;
					else if (mSurvey != null)
						mSurvey.ReportScriptError("OnGetAttachmentName - not returning value");
				}
			}
			catch (Exception e) 
			{ 
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnGetAttachmentName - " + e.ToString());
			}
			mImpl.SetQuesIdx(lOldQuesIdx);
			return retVal;
		}
		/// <summary>
		/// Lets the script move an attachment to another question; question numbers cross the
		/// boundary one-based, so index 2 is passed as 3.
		/// </summary>
		public int OnGetAttachmentSinkQuestion(int inQuesIdx, string inFilePath, string inName, bool inIsSilentRecording)
		{
			int retVal = inQuesIdx;
			try
			{
				bool lSuc, lAdHoc;
				object lResult = CallFunctionFull("OnGetAttachmentSinkQuestion", true, false, out lSuc, out lAdHoc, inQuesIdx + 1, inFilePath, inName, inIsSilentRecording);
				if (lSuc)
				{
					if ((lResult != null) && !(lResult is Undefined))
						retVal = (int)(double)lResult - 1;
					else if (mSurvey != null)
						mSurvey.ReportScriptError("OnGetAttachmentSinkQuestion - not returning value");
				}
			}
			catch (Exception e) 
			{ 
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnGetAttachmentSinkQuestion - " + e.ToString());
			}
			return retVal;
		}

		/// <summary>
		/// Unlike the chapter handlers, this saves question, iteration and chapter context and
		/// restores all three afterwards instead of resetting them to -1.
		/// </summary>
		public STGAttachmentItem[] GetAttachmentSource(int inListSourceID, int inQuestionIdx, AttachmentSourceParams ioParams, int inIterationID, int inChapterID)
		{
			STGAttachmentItem[] retVal = null;
			HData lHD = GetHandlerData(eHandlerType.ehtSnippet, eSnippetType.estAttachmentSource, inListSourceID.ToString());
			if (lHD != null)
			{
				int lOldQuesIdx = mImpl.GetQuesIdx();
				int lOldIteration = mImpl.GetIterationID();
				int lOldChapter = mImpl.GetChapterID();
				try
				{
					mImpl.SetQuesIdx(inQuestionIdx);
					mImpl.SetIterationID(inIterationID);
					mImpl.SetChapterID(inChapterID);
					UserLogicImpl.AttachmentSourceImpl lLSI = new UserLogicImpl.AttachmentSourceImpl(mSurvey);
					// The script receives the item collector and ioParams, through which it may
					// pass values back to the caller.
					CallFunction(lHD.Name, false, lLSI, ioParams);
					retVal = lLSI.GetListItems();
				}
				catch (Exception) { }
				mImpl.SetQuesIdx(lOldQuesIdx);
				mImpl.SetIterationID(lOldIteration);
				mImpl.SetChapterID(lOldChapter);
			}
			return retVal;
		}

		/// <summary>
		/// Builds one header per attachment source snippet, parsing the key as the ID and replacing
		/// a null display name with an empty string.
		/// </summary>
		public AttachmentSourceHeader[] GetAttachmentSources()
		{
			List<AttachmentSourceHeader> retVal = new List<AttachmentSourceHeader>();
			foreach (KeyValuePair<string, HData> lPair in mCodeSnippetsTable[(int)eSnippetType.estAttachmentSource])
			{
				retVal.Add(UserLogicImpl.CreateAttachmentSourceHeader(Int32.Parse(lPair.Key), lPair.Value.DispName == null ? String.Empty : lPair.Value.DispName));
			}
			return retVal.ToArray();
		}


		public IDependencies GetCustomActionDependencies(int inCustomActionID)
		{
			IDependencies retVal = null;
			HData lHD = GetHandlerData(eHandlerType.ehtSnippet, eSnippetType.estCustomAction, inCustomActionID.ToString());
			if (lHD != null)
			{
				retVal = new DependenciesImpl(lHD.QDep, lHD.CDep);
			}
			return retVal;
		}


		public CustomActionHeader[] GetCustomActions()
		{
			List<CustomActionHeader> retVal = new List<CustomActionHeader>();
			foreach (KeyValuePair<string, HData> lPair in mCodeSnippetsTable[(int)eSnippetType.estCustomAction])
			{
				retVal.Add(UserLogicImpl.CreateCustomActionHeader(Int32.Parse(lPair.Key), lPair.Value.DispName == null ? String.Empty : lPair.Value.DispName));
			}
			return retVal.ToArray();
		}

		/// <summary>
		/// The same custom action function serves both checking and running: false is passed here,
		/// true in DoCustomAction, and only a boolean true result enables the action.
		/// </summary>
		public bool CheckCustomAction(int inID)
		{
			bool retVal = false;
			HData lHD = GetHandlerData(eHandlerType.ehtSnippet, eSnippetType.estCustomAction, inID.ToString());
			if (lHD != null)
			{
				try
				{
					retVal = (bool)CallFunction(lHD.Name, false, false);
				}
				catch (Exception e) { if (mSurvey != null) mSurvey.ReportScriptError("CheckCustomAction = " + e.ToString()); }
			}
			return retVal;
		}

		public void DoCustomAction(int inID)
		{
			HData lHD = GetHandlerData(eHandlerType.ehtSnippet, eSnippetType.estCustomAction, inID.ToString());
			if (lHD != null)
			{
				try
				{
					CallFunction(lHD.Name, false, true);
				}
				catch (Exception e) { if (mSurvey != null) mSurvey.ReportScriptError("DoCustomAction = " + e.ToString()); }
			}
		}

		/// <summary>
		/// These form-level callbacks have no catch, so an exception from the script propagates to
		/// the caller.
		/// </summary>
		public void OnLoadForm()
		{
			CallFunction("OnLoadForm", true);
		}

		public void OnCancel()
		{
			CallFunction("OnCancel", true);
		}
		public void OnSave()
		{
			CallFunction("OnSave", true);
		}
		public void OnSubmit()
		{
			CallFunction("OnSubmit", true);
		}

		public void OnFilter()
		{
			CallFunction("OnFilter", true);
		}

		public void OnPageRendered()
		{
			CallFunction("OnPageRendered", true);
		}

		/// <summary>
		/// The script's return value is converted with Convert.ToInt32 and cast to
		/// eQuotaFilledResult, so a script returning 2 selects member value 2; no function, an
		/// undefined result or an exception keep Default.
		/// </summary>
		public eQuotaFilledResult OnQuotaFilled(string inQuotaName, int inBucketID, eQuotaExceedActionType inActionType, eQuotaExceedType inExceedType, int inQuestionUserIndex)
		{
			eQuotaFilledResult retVal = eQuotaFilledResult.Default;
			try
			{
				bool lSuc, lAdHoc;
				object lResult = CallFunctionFull("OnQuotaFilled", true, false, out lSuc, out lAdHoc, inQuotaName, inBucketID, inActionType, inExceedType, inQuestionUserIndex);
				if (lSuc)
				{
					if ((lResult != null) && !(lResult is Undefined))
						retVal = (eQuotaFilledResult)(Convert.ToInt32(lResult));
					else if (mSurvey != null)
						mSurvey.ReportScriptError("OnQuotaFilled - not returning value");
				}
			}
			catch (Exception e) 
			{ 
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnQuotaFilled - " + e.ToString());
			}
			return retVal;
		}

		/// <summary>
		/// Called when the iteration of a chapter is about to start, Gives the user a chance to reorder the iterations.
		/// The expected input from the user is an int[] representing the new order of the iterations. 
		/// This will override any Preloaded or Calculated content with which the interviewer may have experemented with.
		/// </summary>
		/// <returns>NULL keeps the original order, otherwise it should contain valid, possibly a permutation or a subset int[] array</returns>
		public int[] OnCreateIterationOrder(int inChapterIndex, int[] inIterationOrder)
		{
			int[] retVal = null;
			try
			{
				// The chapter index and the current order go to the script as they are; the result
				// is read in three accepted shapes and any other shape gives null.
				object lResult = CallFunction("OnCreateIterationOrder", true, inChapterIndex, inIterationOrder);
				if (lResult != null)
				{
					if (lResult is CliArray)
					{
						// A wrapped .NET array is unwrapped and each element turned into a DVar
						// before mImpl.Impl.ToArray produces the ints.
						Array lArr = ((CliArray)lResult).Unwrap() as Array;
						List<DVar> lDVarArr = new List<DVar>();
						foreach (Object lObj in lArr)
							lDVarArr.Add(DVar.Create(lObj));
						retVal = mImpl.Impl.ToArray<int>(lDVarArr.ToArray());
					}
					else if (lResult is BuiltinArray)
					{
						BuiltinArray lArr = (BuiltinArray)lResult;
						List<int> lDVarArr = new List<int>();
						// A native script array such as [3,1,2] is read element by element through
						// DVar, giving {3, 1, 2}.
						for (int i = 0; i < lArr.getLength(); i++)
						{
							DVar lVar = DVar.Create(lArr.Get(i, null));
							lDVarArr.Add(lVar.ToInt());
						}
						retVal = lDVarArr.ToArray();
					}
					else if (lResult is int[])
					{
						retVal = (int[])(lResult);
					}
				}
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnCreateIterationOrder - " + e.ToString());
			}
			return retVal;
		}

		/// <summary>
		/// No catch here, so an exception from OnGPSUpdated or OnTimer reaches the caller.
		/// </summary>
		public void OnGPSUpdated(ICoordinates inCords)
		{
			CallFunction("OnGPSUpdated", true, inCords);
		}

		public void OnTimer(string inKey)
		{
			CallFunction("OnTimer", true, inKey);
		}

		/// <summary>
		/// Empty body: file monitor events are not forwarded to the script.
		/// </summary>
		public void OnFileMonitor(string inKey, string inFilePath, string inName, string inOldPath, string inOldName, FileChangeTypes inChangeType)
		{
		}

		/// <summary>
		/// Finds a handler record by kind, sub-kind and key; the sub-kind enum's integer value
		/// picks the table, and an unknown kind or missing key returns null.
		/// </summary>
		private HData GetHandlerData(eHandlerType inType, Enum inSubHandler, string inKey)
		{
			HData retVal = null;
			switch (inType)
			{
				case eHandlerType.ehtQuestion:
					mQuestionTable[Convert.ToInt32(inSubHandler)].TryGetValue(inKey, out retVal);
					break;
				case eHandlerType.ehtChapter:
					mChapterTable[Convert.ToInt32(inSubHandler)].TryGetValue(inKey, out retVal);
					break;
				case eHandlerType.ehtSnippet:
					mCodeSnippetsTable[Convert.ToInt32(inSubHandler)].TryGetValue(inKey, out retVal);
					break;
			}
			return retVal;
		}

		public void OnDownloadComplete(string inCookie, string[] inLocalPath, string[] inURL, bool inSuccess, string inError)
		{
			CallFunction("OnDownloadComplete", true, inCookie, inLocalPath, inURL, inSuccess, inError);
		}

		/// <summary>
		/// Empty virtual body; the script call is made by CallOnGetUserSelectionItems instead.
		/// </summary>
		public virtual void OnGetUserSelectionItems(IListSource ioList, string inTag, IListSourceItem inCurrSelection, UserSelectionOptions ioParams)
		{
		}

		/// <summary>
		/// The script fills a list source collector for the given tag, current selection and
		/// options; an exception is reported and the result stays null.
		/// </summary>
		public STGListItem[] CallOnGetUserSelectionItems(string inTag, IListSourceItem inCurrSelection, UserSelectionOptions ioParams)
		{
			STGListItem[] retVal = null;
			try
			{
				UserLogicImpl.ListSourceImpl lLSI = new UserLogicImpl.ListSourceImpl();
				CallFunction("OnGetUserSelectionItems", true, lLSI, inTag, inCurrSelection, ioParams);
				retVal = lLSI.GetListItems();
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnGetUserSelectionItems - " + e.ToString());
			}
			return retVal;
		}

		public void OnAskResult(string inTicket, eAskResult inResult)
		{
			try
			{
				CallFunction("OnAskResult", true, inTicket, inResult);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnAskResult - " + e.ToString());
			}
		}

		public void OnChildEnded(string inChildName, int inChildID, bool inComplete, IVariables inOutputParams)
		{
			try
			{
				CallFunction("OnChildEnded", true, inChildName, inChildID, inComplete, inOutputParams);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnChildEnded - " + e.ToString());
			}
		}

		public void OnChildCanceled(string inChildName, IVariables inOutputParams)
		{
			try
			{
				CallFunction("OnChildCanceled", true, inChildName, inOutputParams);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnChildCanceled - " + e.ToString());
			}
		}
		/// <summary>
		/// Always throws; OnRecordingStopped below is the entry point and calls the script function
		/// of this spelling as a fallback.
		/// </summary>
		public void OnRecrodingStopped(bool inStoppedByLimit, string inAttach)
		{
			throw new Exception("Don't call me!");
		}

		public void OnRecordingStopped(bool inStoppedByLimit, string inAttach)
		{
			try
			{
				bool lSuc, lAdHoc;
				// The correctly spelled script function is tried first; only if that call does not
				// succeed is the function named OnRecrodingStopped called.
				CallFunctionFull("OnRecordingStopped", true, true, out lSuc, out lAdHoc, inStoppedByLimit, inAttach);
				if (!lSuc)
				{
					CallFunction("OnRecrodingStopped", true, inStoppedByLimit, inAttach);
				}
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnRecordingStopped - " + e.ToString());
			}
		}

		/// <summary>
		/// Defaults to true, so silent recording runs unless the script explicitly returns false.
		/// </summary>
		public bool OnSilentRecordingShouldRun(bool inIsRecordingQuestion, int inIndex, int inIteration)
		{
			bool retVal = true;
			try
			{
				bool lSuc, lAdHoc;
				object lResult = CallFunctionFull("OnSilentRecordingShouldRun", true, false, out lSuc, out lAdHoc, inIsRecordingQuestion, inIndex, inIteration);
				if (lSuc)
				{
					if ((lResult != null) && !(lResult is Undefined))
						retVal = (bool)(lResult);
					else if (mSurvey != null)
						mSurvey.ReportScriptError("OnSilentRecordingShouldRun - not returning value");
				}
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnSilentRecordingShouldRun - " + e.ToString());
			}
			return retVal;
		}

		public void OnNFCTagRead(string[] inRecords)
		{
			try
			{
				CallFunction("OnNFCTagRead", true, inRecords);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnNFCTagRead - " + e.ToString());
			}
		}

		/// <summary>
		/// Uses CallFunction, so there is no success flag; any non-null, non-undefined result is
		/// cast to bool, and a non-bool result throws, is reported, and the default true is kept.
		/// </summary>
		public bool OnMapShowing(IMapCallback inCallback, int inQuestionIndex, int inIteration)
		{
			bool retVal = true;
			try
			{
				object lResult = CallFunction("OnMapShowing", true, inCallback, inQuestionIndex, inIteration);
				if ((lResult != null) && !(lResult is Undefined))
					retVal = (bool)(lResult);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnMapShowing - " + e.ToString());
			}
			return retVal;
		}

		/// <summary>
		/// Returns true only when the script returns true; the script may change ioWeightArray in
		/// place.
		/// </summary>
		public bool OnSetDummyGeneratorWeights(int inQuestionIndex, int inIteration, int[] ioWeightArray)
		{
			bool retVal = false;
			try
			{
				object lResult = CallFunction("OnSetDummyGeneratorWeights", true, inQuestionIndex, inIteration, ioWeightArray);
				if ((lResult != null) && !(lResult is Undefined))
					retVal = (bool)(lResult);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnSetDummyGeneratorWeights - " + e.ToString());
			}
			return retVal;
		}
		public bool OnGetDummyGeneratorValue(int inQuestionIndex, int inIteration)
		{
			bool retVal = false;
			try
			{
				object lResult = CallFunction("OnGetDummyGeneratorValue", true, inQuestionIndex, inIteration);
				if ((lResult != null) && !(lResult is Undefined))
					retVal = (bool)(lResult);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnGetDummyGeneratorValue - " + e.ToString());
			}
			return retVal;
		}
		public void OnDummyGeneratorInit(DummyGeneratorInitParams ioParams)
		{
			try
			{
				CallFunction("OnDummyGeneratorInit", true, ioParams);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnDummyGeneratorInit - " + e.ToString());
			}
		}

		public void OnRenderGridInit(int inChapterIndex, RenderGridParams ioParams)
		{
			try
			{
				CallFunction("OnRenderGridInit", true, inChapterIndex, ioParams);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnRenderGridInit - " + e.ToString());
			}
		}

		public void OnNetworkStateChanged(string inNetworkName, bool inInternetReachable)
		{
			try
			{
				CallFunction("OnNetworkStateChanged", true, inNetworkName, inInternetReachable);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnNetworkStateChanged - " + e.ToString());
			}
		}

		/// <summary>
		/// Returns false unless the function exists and returns a boolean; ioTopicValues is passed
		/// so the script can update topic values.
		/// </summary>
		public bool OnMultiTopicDynamicContentRefresh(int inQuesIndex, DVar[] ioTopicValues)
		{
			bool retVal = false;
			try
			{
				bool lSuc, lAdHoc;
				object lResult = CallFunctionFull("OnMultiTopicDynamicContentRefresh", true, false, out lSuc, out lAdHoc, inQuesIndex, ioTopicValues);
				if (lSuc)
				{
					if ((lResult != null) && !(lResult is Undefined))
						retVal = (bool)(lResult);
					else if (mSurvey != null)
						mSurvey.ReportScriptError("OnMultiTopicDynamicContentRefresh - not returning value");
				}
			}
			catch (Exception e) 
			{ 
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnMultiTopicDynamicContentRefresh - " + e.ToString());
			}
			return retVal;
		}

		public void OnPreparePage(OnPreparePageParams ioOnPreparePageParams)
		{
			try
			{
				CallFunction("OnPreparePage", true, ioOnPreparePageParams);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnPreparePage - " + e.ToString());
			}
		}

		/// <summary>
		/// Empty body; the script's OnAnswerChanged is called through CallOnAnswerChanged instead.
		/// </summary>
		public void OnAnswerChanged(int inQuesIndex, int inIterationIndex, OnAnswerChangedParams ioOnAnswerChangedParams)
		{
		}

		/// <summary>
		/// Returns the message unchanged; no script function is consulted for validation text here.
		/// </summary>
		public virtual String OnValidationTextRequired(int inQuestionIndex, int inValidationID, String inMessage)
		{
			return inMessage;
		}

		/// <summary>
		/// Defaults to true when the script has no OnVideoSkipped or returns nothing usable.
		/// </summary>
		public bool OnVideoSkipped(int inQuestionIndex, int inIteration, int inAttachmentIndex, string inAttachmentName)
		{
			bool retVal = true; // default for old UL's 

			try
			{
				object lResult = CallFunction("OnVideoSkipped", true, inQuestionIndex, inIteration, inAttachmentIndex, inAttachmentName);
				if ((lResult != null) && !(lResult is Undefined))
					retVal = (bool)(lResult);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnVideoSkipped - " + e.ToString());
			}

			return retVal;
		}

		public void OnQuestionsQCCalculated(IQCQuestionsCounts inCounts)
		{
			try
			{
				CallFunction("OnQuestionsQCCalculated", true, inCounts);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnQuestionsQCCalculated - " + e.ToString());
			}

		}

		public void OnSurveyQCFlagChanged(IQCSurveyFlags inFlags)
		{
			try
			{
				CallFunction("OnSurveyQCFlagChanged", true, inFlags);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnSurveyQCFlagChanged - " + e.ToString());
			}
		}

		/// <summary>
		/// Sets question, iteration and chapter before calling, and afterwards resets all three to
		/// -1 rather than restoring earlier values.
		/// </summary>
		public void CallOnAnswerChanged(int inChapterID, int inIterationID, int inQuesIndex, OnAnswerChangedParams ioOnAnswerChangedParams)
		{
			try
			{
				mImpl.SetQuesIdx(inQuesIndex);
				mImpl.SetIterationID(inIterationID);
				mImpl.SetChapterID(inChapterID);
				// The question number is passed one-based, and the iteration value is read back
				// from mImpl after SetIterationID, so the script sees mImpl's view of the
				// iteration.
				CallFunction("OnAnswerChanged", true, inQuesIndex + 1, mImpl.IterationIndex, ioOnAnswerChangedParams);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnAnswerChanged - " + e.ToString());
			}
			mImpl.SetIterationID(-1);
			mImpl.SetQuesIdx(-1);
			mImpl.SetChapterID(-1);
		}

		public void OnSendEmailResult(string inTicket, bool inResult, string inError)
		{
			try
			{
				CallFunction("OnSendEmailResult", true, inTicket, inResult, inError);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnSendEmailResult - " + e.ToString());
			}
		}
		public void OnSMSMessageResult(bool inSuccess, string inPhoneNumber, string inError)
		{
			try
			{
				CallFunction("OnSMSMessageResult", true, inSuccess, inPhoneNumber, inError);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnSMSMessageResult - " + e.ToString());
			}
		}

		public void OnWebServiceResult(string inTicket, string inOriginalUrl, string inResult, bool inIsError, int inHttpStatusCode, string inContentType)
		{
			try
			{
				CallFunction("OnWebServiceResult", true, inTicket, inOriginalUrl, inResult, inIsError, inHttpStatusCode, inContentType);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnWebServiceResult - " + e.ToString());
			}
		}

		public void OnWriteFileTextResult(string inFileName, bool inSuccess, bool inAppended)
		{
			try
			{
				CallFunction("OnWriteFileTextResult", true, inFileName, inSuccess, inAppended);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnWriteFileTextResult - " + e.ToString());
			}
		}

		public void OnReadFileTextResult(string inFileName, bool inSuccess, string inFileText)
		{
			try
			{
				CallFunction("OnReadFileTextResult", true, inFileName, inSuccess, inFileText);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnReadFileTextResult - " + e.ToString());
			}
		}

		public void OnReadFileLinesResult(string inFileName, bool inSuccess, string[] inFileLines)
		{
			try
			{
				CallFunction("OnReadFileLinesResult", true, inFileName, inSuccess, inFileLines);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnReadFileLinesResult - " + e.ToString());
			}
		}

		public void OnReadFileBytesResult(string inFileName, bool inSuccess, byte[] inBytes)
		{
			try
			{
				CallFunction("OnReadFileBytesResult", true, inFileName, inSuccess, inBytes);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnReadFileBytesResult - " + e.ToString());
			}
		}

		public void OnIntentDone(string inTicket, int inCode, IIntentInfo inInfo)
		{
			try
			{
				CallFunction("OnIntentDone", true, inTicket, inCode, inInfo);
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnIntentDone - " + e.ToString());
			}
		}

		/// <summary>
		/// Always throws; OnUploadOfStoppedInterview calls the script function of this name itself
		/// as a fallback.
		/// </summary>
		public Boolean OnAllowUploadOfStoppedInterview()
		{
			throw new Exception("Don't call me!");
		}

		/// <summary>
		/// Prefers the numeric OnUploadOfStoppedInterview result; only when that function cannot be
		/// called does it fall back to the boolean OnAllowUploadOfStoppedInterview, where true maps
		/// to StoppedWithUpload and false to Stopped.
		/// </summary>
		public eUploadOfStoppedInterviewStatus OnUploadOfStoppedInterview()
		{
			eUploadOfStoppedInterviewStatus retVal = eUploadOfStoppedInterviewStatus.Stopped; // Use Enterprise-System settings
      try
      {
        bool lSuc, lAdHoc;
        object lResult = CallFunctionFull("OnUploadOfStoppedInterview", true, false, out lSuc, out lAdHoc);
        if (lSuc)
        {
          if ((lResult != null) && !(lResult is Undefined))
            retVal = (eUploadOfStoppedInterviewStatus)(Convert.ToInt32(lResult));
          else if (mSurvey != null)
            mSurvey.ReportScriptError("OnUploadOfStoppedInterview - not returning value");
        }
        else //Haven't found OnUploadOfStoppedInterview- Check OnAllowUploadOfStoppedInterview
        {
          lResult = CallFunctionFull("OnAllowUploadOfStoppedInterview", true, false, out lSuc, out lAdHoc);
          if (lSuc)
          {
            if ((lResult != null)&&(lResult is bool))
              retVal = (bool)(lResult)?eUploadOfStoppedInterviewStatus.StoppedWithUpload:eUploadOfStoppedInterviewStatus.Stopped;
            else if (mSurvey != null)
              mSurvey.ReportScriptError("OnAllowUploadOfStoppedInterview - not returning value");
          }
        }

      }
      catch (Exception e)
      {
        if (mSurvey != null)
          mSurvey.ReportScriptError("OnAllowUploadOfStoppedInterview - " + e.ToString());
      }
      return retVal;
		}

		/// <summary>
		/// Only a boolean result is used; anything else is reported and false is returned.
		/// </summary>
		public bool OnSignalStrengthChanged(OnSignalStrengthChangedParams inParams)
		{
			bool retVal = false; // default for old UL's  

			try
			{
				bool lSuc, lAdHoc;
				object lResult = CallFunctionFull("OnSignalStrengthChanged", true, true, out lSuc, out lAdHoc, inParams);
				if (lSuc)
				{
					if ((lResult != null) && (lResult is bool))
						retVal = (bool)(lResult);
					else if (mSurvey != null)
						mSurvey.ReportScriptError("OnSignalStrengthChanged - not returning value, defaulting to False");
				}
			}
			catch (Exception e)
			{
				if (mSurvey != null)
					mSurvey.ReportScriptError("OnSignalStrengthChanged - " + e.ToString());
			}
			return retVal;
		}
		#region Helper Classes
		/// <summary>
		/// Result holder the jump rule script writes into: retVal is an eJumpQuestionResult number
		/// and outIdx the destination, which JumpQuestion turns zero-based only for the general
		/// rule.
		/// </summary>
		class JumpRetVal
		{
			public int retVal;
			public int outIdx;
		}

		/// <summary>
		/// Result holder the validation script writes into: retVal false marks failure, and outID,
		/// outMessage and outWarning (an eValidationWarning number) are then copied out by
		/// ValidateQuestion.
		/// </summary>
		class ValidateRetVal
		{
			public bool retVal;
			public int outID;
			public string outMessage;
			public int outWarning;
		}
		#endregion
	}
}
