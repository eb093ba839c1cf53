using System;
using System.Collections.Generic;
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.Logic;
using System.IO;
using System.Globalization;
using DimRunner.Interfaces;

namespace SurveyToGo.Dimensions.Runner
{
    public class DimBlackHole: DimBaseObject, IBlackHole, IEnumerable<IBlackHole>
    {
        /// <summary>
        /// Only "eval" is matched, case-insensitively; a null name throws here.
        /// </summary>
        public static bool IsBlackHole(string inFunctionName)
        {
            bool ret = false;
            if (inFunctionName.ToLower() == "eval") ret = true;
            return ret;
        }
 
        string mName;

        public DimBlackHole(DimScriptRunner inRunner, string inName)
            : base(inRunner) 
        { 
            mName = inName;
        }

        public override string ToString()
        {
            return string.Format("BlackHole[{0}]", mName);
        }

        protected override string GetDefaultMember(RunnerOperand[] inArgs)
        {
            return "Name";
        }

        public override IDimScriptable BaseScriptable
        {
            get { return this; }
        }

        public string Name
        {
            get { return mName; }
        }

        /// <summary>
        /// The member name is ignored, so a.b.c on a black hole yields the same black hole.
        /// </summary>
        public override RunnerOperand CallGetMember(string inMember, RunnerOperand[] inArgs)
        { 
            return new RunnerOperand(this); 
        }

        public override void CallSetMember(string inMember, RunnerOperand inValue, RunnerOperand[] inArgs)
        {
        }

        public override RunnerOperand CallFunction(int inCallingScriptLine, string inFuncName, RunnerOperand[] inArgs)
        {
            return new RunnerOperand(this); 
        }

        public override RunnerOperand Act(DVar.eAction inAction, IDimScriptable op2)
        {
            return new RunnerOperand(this);
        }

        /// <summary>
        /// Casts give neutral values (zero, false, empty text name), except DATETIME, which gives
        /// the current time, so repeated casts differ.
        /// </summary>
        public override object CastTo(DVar.eVT dType)
        {
            switch (dType)
            {
                case DVar.eVT.None: return null;
                case DVar.eVT.Str: return this.ToString();
                case DVar.eVT.Deci: return 0M;
                case DVar.eVT.Int: return 0;
                case DVar.eVT.DaTi: return DateTime.Now;
                case DVar.eVT.Bool: return false;
            }
            return null;
        }

        /// <summary>
        /// Always equal, so ordering and comparison never split a black hole from anything.
        /// </summary>
        public override int CompareTo(IDimScriptable other)
        {
            return 0;
        }

        /// <summary>
        /// Enumerates as empty, so a For Each over it runs zero times.
        /// </summary>
        public System.Collections.Generic.IEnumerator<IBlackHole> GetEnumerator()
        {
            return new DefEnum();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
        	return new DefEnum();
        }

        public object ChangeType(Type type, CultureInfo culture)
        {
            if (type == typeof(ScriptableDvar))
            {
                return new ScriptableDvar(Runner, DVar.Create());
            }
            return null;
        }

        /// <summary>
        /// Empty enumerator: MoveNext is always false and Current is always null.
        /// </summary>
        class DefEnum : IEnumerator<IBlackHole>
        {
            public IBlackHole Current
            {
                get { return null; }
            }

            public void Dispose()
            {
            }

            object System.Collections.IEnumerator.Current
            {
                get { return null; }
            }

            public bool MoveNext()
            {
                return false;
            }

            public void Reset()
            {
            }
        }
    }
}
