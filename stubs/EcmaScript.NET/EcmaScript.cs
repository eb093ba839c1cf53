// Stand-in for EcmaScript.NET (a JavaScript engine for .NET, in the modified form the client names),
// which is not served. It offers only the members the client calls and hands the work on to Jint:
// - a top-level scope (a ScriptableObject given to Context.InitStandardObjects) owns one Jint engine;
//   scripts evaluated or executed in it define their functions and variables there, and names the
//   script does not define are looked up in the scope (and its prototype chain) through a bridge
//   object set as the prototype of the engine's global object;
// - values cross both ways: JavaScript numbers come to .NET as double, strings as string, booleans as
//   bool, undefined as Undefined.Value, arrays as BuiltinArray, functions as IFunction; .NET objects
//   go to the script as CliObject (arrays as CliArray), whose public members the script reads, sets
//   and calls, a member marked [EcmaScriptProperty] under the attribute's name;
// - arguments of .NET members are converted by CliObject.CoerceType, which asks the convert master
//   (CliObject.SetConvertMaster) first, when one is set; a method with a params array takes the
//   trailing arguments into it, when no overload takes them one to one;
// - OptimizationLevel is kept but changes nothing: Jint always interprets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using EcmaScript.NET.Attributes;
using EcmaScript.NET.Interpreter;
using EcmaScript.NET.Types;
using EcmaScript.NET.Types.Cli;
using Jint;
using Jint.Native;
using Jint.Native.Object;
using Jint.Runtime;
using Jint.Runtime.Descriptors;
using Jint.Runtime.Interop;

namespace EcmaScript.NET
{
    public interface IScriptable
    {
        string ClassName { get; }
        IScriptable Prototype { get; set; }
        IScriptable ParentScope { get; set; }
        object Get(string name, IScriptable start);
        object Get(int index, IScriptable start);
        bool Has(string name, IScriptable start);
        bool Has(int index, IScriptable start);
        object Put(string name, IScriptable start, object value);
        object Put(int index, IScriptable start, object value);
        object GetDefaultValue(Type hint);
    }

    public interface IFunction : IScriptable
    {
        object Call(Context cx, IScriptable scope, IScriptable thisObj, object[] args);
    }

    public interface IScript
    {
        object Exec(Context cx, IScriptable scope);
    }

    public sealed class Undefined
    {
        public static readonly Undefined Value = new Undefined();
        Undefined() { }
        public override string ToString() { return "undefined"; }
    }

    // What Get returns for a name or index that is not there.
    public sealed class UniqueTag
    {
        public static readonly UniqueTag NotFound = new UniqueTag();
        UniqueTag() { }
    }

    public static class ScriptConvert
    {
        // Numbers turn into text in the invariant culture when set, else in the current one.
        public static bool sULInvariantLocaleNewMode;

        internal static string ToString(object inValue)
        {
            if (inValue is double)
            {
                double number = (double)inValue;
                CultureInfo culture = sULInvariantLocaleNewMode ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture;
                if (double.IsNaN(number)) return "NaN";
                return number == Math.Floor(number) && Math.Abs(number) < 1e15 ? ((long)number).ToString(culture) : number.ToString("R", culture);
            }
            if (inValue is bool)
                return (bool)inValue ? "true" : "false";
            return inValue == null ? "null" : inValue.ToString();
        }
    }

    public abstract class ScriptableObject : IScriptable
    {
        readonly Dictionary<string, object> mSlots = new Dictionary<string, object>();
        readonly Dictionary<int, object> mIndexed = new Dictionary<int, object>();
        internal ScriptHost mHost;

        public abstract string ClassName { get; }
        public virtual IScriptable Prototype { get; set; }
        public virtual IScriptable ParentScope { get; set; }

        // Own properties; a top-level scope also holds what its scripts define.
        public virtual object Get(string name, IScriptable start)
        {
            object value;
            if (mSlots.TryGetValue(name, out value))
                return value;
            if (mHost != null && mHost.TryGetGlobal(name, out value))
                return value;
            return UniqueTag.NotFound;
        }

        public virtual object Get(int index, IScriptable start)
        {
            object value;
            return mIndexed.TryGetValue(index, out value) ? value : UniqueTag.NotFound;
        }

        public virtual bool Has(string name, IScriptable start) { return Get(name, start) != UniqueTag.NotFound; }
        public virtual bool Has(int index, IScriptable start) { return mIndexed.ContainsKey(index); }

        public virtual object Put(string name, IScriptable start, object value)
        {
            if (mHost == null || !mHost.TrySetGlobal(name, value))
                mSlots[name] = value;
            return value;
        }

        public virtual object Put(int index, IScriptable start, object value) { return mIndexed[index] = value; }

        public virtual object GetDefaultValue(Type hint) { return "[object " + ClassName + "]"; }

        // The named property of the object or of the first object on its prototype chain that has it.
        public static object GetProperty(IScriptable obj, string name)
        {
            for (IScriptable looper = obj; looper != null; looper = looper.Prototype)
            {
                object value = looper.Get(name, obj);
                if (value != UniqueTag.NotFound)
                    return value;
            }
            return UniqueTag.NotFound;
        }

        internal static ScriptHost HostOf(IScriptable inScope)
        {
            IScriptable top = inScope;
            while (top.ParentScope != null)
                top = top.ParentScope;
            ScriptableObject topObject = top as ScriptableObject;
            if (topObject == null)
                throw new InvalidOperationException("A top-level scope must be a ScriptableObject.");
            if (topObject.mHost == null)
                topObject.mHost = new ScriptHost(topObject);
            return topObject.mHost;
        }
    }

    public sealed class Context : IDisposable
    {
        [ThreadStatic] static Context sCurrent;
        int mEnterCount;

        Context() { }

        public static Context CurrentContext { get { return sCurrent; } }

        public static Context Enter()
        {
            if (sCurrent == null)
                sCurrent = new Context();
            sCurrent.mEnterCount++;
            return sCurrent;
        }

        public static void Exit()
        {
            if (sCurrent != null && --sCurrent.mEnterCount == 0)
                sCurrent = null;
        }

        public void Dispose() { Exit(); }

        public int OptimizationLevel { get; set; }

        public ScriptableObject InitStandardObjects(ScriptableObject scope)
        {
            ScriptableObject.HostOf(scope);
            return scope;
        }

        public object EvaluateString(IScriptable scope, string source, string sourceName, int lineno, object securityDomain)
        {
            ScriptHost host = ScriptableObject.HostOf(scope);
            lock (host)
                return host.FromJs(host.Engine.Evaluate(source, sourceName));
        }

        public IScript CompileString(string source, string sourceName, int lineno, object securityDomain)
        {
            return new CompiledScript(Engine.PrepareScript(source, sourceName));
        }
    }

    // The Jint engine of a top-level scope and the conversions of values between it and .NET.
    sealed class ScriptHost
    {
        readonly ScriptableObject mTop;
        readonly ConditionalWeakTable<IScriptable, ScopeBridge> mBridges = new ConditionalWeakTable<IScriptable, ScopeBridge>();
        internal readonly Engine Engine = new Engine();

        internal ScriptHost(ScriptableObject inTop)
        {
            mTop = inTop;
            ScopeBridge bridge = new ScopeBridge(this, inTop);
            JsValue setPrototypeOf = Engine.Intrinsics.Object.Get("setPrototypeOf");
            Engine.Call(setPrototypeOf, JsValue.Undefined, new JsValue[] { bridge, Engine.Intrinsics.Object.PrototypeObject });
            Engine.Call(setPrototypeOf, JsValue.Undefined, new JsValue[] { Engine.Global, bridge });
        }

        internal bool TryGetGlobal(string inName, out object outValue)
        {
            lock (this)
            {
                PropertyDescriptor descriptor = Engine.Global.GetOwnProperty(inName);
                outValue = descriptor == PropertyDescriptor.Undefined ? null : FromJs(Engine.Global.Get(inName));
                return descriptor != PropertyDescriptor.Undefined;
            }
        }

        internal bool TrySetGlobal(string inName, object inValue)
        {
            lock (this)
            {
                if (Engine.Global.GetOwnProperty(inName) == PropertyDescriptor.Undefined)
                    return false;
                Engine.Global.Set(inName, ToJs(inValue));
                return true;
            }
        }

        internal object FromJs(JsValue inValue)
        {
            if (inValue.IsUndefined()) return Undefined.Value;
            if (inValue.IsNull()) return null;
            if (inValue.IsBoolean()) return inValue.AsBoolean();
            if (inValue.IsNumber()) return inValue.AsNumber();
            if (inValue.IsString()) return inValue.AsString();
            if (inValue is ScopeBridge) return ((ScopeBridge)inValue).mTarget;
            if (inValue == Engine.Global) return mTop;
            if (inValue.IsArray()) return new BuiltinArray(this, inValue.AsObject());
            if (inValue is ObjectInstance && inValue.IsCallable()) return new ScriptFunction(this, (ObjectInstance)inValue);
            if (inValue is ObjectInstance) return new ScriptObject(this, (ObjectInstance)inValue);
            return inValue.ToObject();
        }

        internal JsValue ToJs(object inValue)
        {
            if (inValue == null) return JsValue.Null;
            if (inValue is Undefined || inValue is UniqueTag) return JsValue.Undefined;
            if (inValue is JsValue) return (JsValue)inValue;
            if (inValue is string) return (string)inValue;
            if (inValue is char) return inValue.ToString();
            if (inValue is bool) return (bool)inValue;
            if (inValue is Enum || inValue is decimal || (inValue.GetType().IsPrimitive && !(inValue is IntPtr)))
                return Convert.ToDouble(inValue, CultureInfo.InvariantCulture);
            if (inValue == mTop) return Engine.Global;
            ScriptObject scriptObject = inValue as ScriptObject;
            if (scriptObject != null && scriptObject.mHost == this) return scriptObject.mObject;
            IScriptable scriptable = inValue as IScriptable ?? (inValue is Array ? new CliArray((Array)inValue) : new CliObject(inValue));
            return mBridges.GetValue(scriptable, s => new ScopeBridge(this, s));
        }

        internal JsValue[] ToJs(object[] inValues)
        {
            JsValue[] values = new JsValue[inValues == null ? 0 : inValues.Length];
            for (int i = 0; i < values.Length; i++)
                values[i] = ToJs(inValues[i]);
            return values;
        }
    }

    // A .NET scriptable object as the script sees it: its properties come from Get/Put of the object,
    // its functions (IFunction values) are callable.
    sealed class ScopeBridge : ObjectInstance
    {
        readonly ScriptHost mHost;
        internal readonly IScriptable mTarget;

        internal ScopeBridge(ScriptHost inHost, IScriptable inTarget) : base(inHost.Engine)
        {
            mHost = inHost;
            mTarget = inTarget;
        }

        object Lookup(JsValue inProperty)
        {
            if (inProperty.IsSymbol())
                return UniqueTag.NotFound;
            string name = TypeConverter.ToString(inProperty);
            int index;
            if (int.TryParse(name, NumberStyles.None, CultureInfo.InvariantCulture, out index))
                return mTarget.Get(index, mTarget);
            object value = ScriptableObject.GetProperty(mTarget, name);
            if (value == UniqueTag.NotFound && (name == "valueOf" || name == "toString"))
                return new DefaultValueFunction(mTarget, name == "toString" ? typeof(string) : null);
            return value;
        }

        JsValue ToJsMember(object inValue, JsValue inProperty)
        {
            IFunction function = inValue as IFunction;
            if (function == null || inValue is ScriptObject)
                return mHost.ToJs(inValue);
            return new ClrFunction(mHost.Engine, TypeConverter.ToString(inProperty), (thisObj, args) =>
            {
                object[] values = new object[args.Length];
                for (int i = 0; i < args.Length; i++)
                    values[i] = mHost.FromJs(args[i]);
                using (Context cx = Context.Enter())
                    return mHost.ToJs(function.Call(cx, mTarget, mHost.FromJs(thisObj) as IScriptable, values));
            });
        }

        public override PropertyDescriptor GetOwnProperty(JsValue property)
        {
            object value = Lookup(property);
            return value == UniqueTag.NotFound ? PropertyDescriptor.Undefined : new PropertyDescriptor(ToJsMember(value, property), PropertyFlag.ConfigurableEnumerableWritable);
        }

        public override JsValue Get(JsValue property, JsValue receiver)
        {
            object value = Lookup(property);
            return value == UniqueTag.NotFound ? base.Get(property, receiver) : ToJsMember(value, property);
        }

        public override bool HasProperty(JsValue property)
        {
            return Lookup(property) != UniqueTag.NotFound || base.HasProperty(property);
        }

        public override bool Set(JsValue property, JsValue value, JsValue receiver)
        {
            if (property.IsSymbol())
                return base.Set(property, value, receiver);
            string name = TypeConverter.ToString(property);
            int index;
            if (int.TryParse(name, NumberStyles.None, CultureInfo.InvariantCulture, out index))
                mTarget.Put(index, mTarget, mHost.FromJs(value));
            else if (receiver == this || ScriptableObject.GetProperty(mTarget, name) != UniqueTag.NotFound)
                mTarget.Put(name, mTarget, mHost.FromJs(value));
            else
                return base.Set(property, value, receiver);
            return true;
        }

        public override object ToObject() { return mTarget; }
    }

    // valueOf/toString of a .NET object that has none: its default value.
    sealed class DefaultValueFunction : ScriptableObject, IFunction
    {
        readonly IScriptable mTarget;
        readonly Type mHint;

        internal DefaultValueFunction(IScriptable inTarget, Type inHint) { mTarget = inTarget; mHint = inHint; }

        public override string ClassName { get { return "Function"; } }
        public object Call(Context cx, IScriptable scope, IScriptable thisObj, object[] args) { return mTarget.GetDefaultValue(mHint); }
    }

    // A script object as .NET code sees it.
    public class ScriptObject : ScriptableObject
    {
        internal readonly ScriptHost mHost;
        internal readonly ObjectInstance mObject;

        internal ScriptObject(ScriptHost inHost, ObjectInstance inObject)
        {
            mHost = inHost;
            mObject = inObject;
        }

        public override string ClassName { get { return "Object"; } }

        public override object Get(string name, IScriptable start)
        {
            lock (mHost)
                return mObject.HasProperty(name) ? mHost.FromJs(mObject.Get(name)) : UniqueTag.NotFound;
        }

        public override object Get(int index, IScriptable start)
        {
            lock (mHost)
                return mObject.HasProperty(index) ? mHost.FromJs(mObject.Get(index)) : UniqueTag.NotFound;
        }

        public override bool Has(string name, IScriptable start) { lock (mHost) return mObject.HasProperty(name); }
        public override bool Has(int index, IScriptable start) { lock (mHost) return mObject.HasProperty(index); }
        public override object Put(string name, IScriptable start, object value) { lock (mHost) mObject.Set(name, mHost.ToJs(value)); return value; }
        public override object Put(int index, IScriptable start, object value) { lock (mHost) mObject.Set(index, mHost.ToJs(value)); return value; }

        public override object GetDefaultValue(Type hint)
        {
            lock (mHost)
                return mHost.FromJs(TypeConverter.ToPrimitive(mObject, hint == typeof(string) ? Jint.Runtime.Types.String : hint == typeof(double) ? Jint.Runtime.Types.Number : Jint.Runtime.Types.Empty));
        }
    }

    sealed class ScriptFunction : ScriptObject, IFunction
    {
        internal ScriptFunction(ScriptHost inHost, ObjectInstance inFunction) : base(inHost, inFunction) { }

        public override string ClassName { get { return "Function"; } }

        public object Call(Context cx, IScriptable scope, IScriptable thisObj, object[] args)
        {
            lock (mHost)
                return mHost.FromJs(mHost.Engine.Call(mObject, mHost.ToJs(thisObj), mHost.ToJs(args)));
        }
    }
}

namespace EcmaScript.NET.Interpreter
{
    // A script parsed once by Jint, to be run in any top-level scope.
    sealed class CompiledScript : IScript
    {
        readonly Prepared<Acornima.Ast.Script> mScript;

        internal CompiledScript(Prepared<Acornima.Ast.Script> inScript) { mScript = inScript; }

        public object Exec(Context cx, IScriptable scope)
        {
            ScriptHost host = ScriptableObject.HostOf(scope);
            lock (host)
                return host.FromJs(host.Engine.Evaluate(mScript));
        }
    }
}

namespace EcmaScript.NET.Types
{
    // A script array.
    public sealed class BuiltinArray : ScriptObject
    {
        internal BuiltinArray(ScriptHost inHost, ObjectInstance inArray) : base(inHost, inArray) { }

        public override string ClassName { get { return "Array"; } }

        public long getLength()
        {
            lock (mHost)
                return (long)TypeConverter.ToNumber(mObject.Get("length"));
        }
    }
}

namespace EcmaScript.NET.Attributes
{
    // Exposes a member to scripts under another name.
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method)]
    public sealed class EcmaScriptPropertyAttribute : Attribute
    {
        public EcmaScriptPropertyAttribute(string inName) { Name = inName; }
        public string Name { get; private set; }
    }
}

namespace EcmaScript.NET.Types.Cli
{
    public interface IConvertMaster
    {
        bool CanDoConversion(object fromObj, Type to);
        object Convert(Type desiredType, object value);
        bool CanDoCompare(object l, object r);
        int Compare(object l, object r);
    }

    // A .NET object as scripts see it.
    public class CliObject : ScriptableObject
    {
        static IConvertMaster sConvertMaster;
        static readonly Dictionary<Type, Dictionary<string, List<MemberInfo>>> sMembers = new Dictionary<Type, Dictionary<string, List<MemberInfo>>>();
        protected readonly object mObject;

        public CliObject(object inObject) { mObject = inObject; }

        public override string ClassName { get { return "CliObject"; } }

        public object Unwrap() { return mObject; }

        public static void SetConvertMaster(IConvertMaster inMaster) { sConvertMaster = inMaster; }

        #region Members
        static List<MemberInfo> FindMembers(Type inType, string inName)
        {
            Dictionary<string, List<MemberInfo>> members;
            lock (sMembers)
            {
                if (!sMembers.TryGetValue(inType, out members))
                {
                    members = new Dictionary<string, List<MemberInfo>>();
                    foreach (MemberInfo member in inType.GetMembers(BindingFlags.Public | BindingFlags.Instance))
                    {
                        if (!(member is FieldInfo || member is MethodInfo || (member is PropertyInfo && ((PropertyInfo)member).GetIndexParameters().Length == 0)))
                            continue;
                        if (member is MethodInfo && ((MethodInfo)member).IsSpecialName)
                            continue;
                        EcmaScriptPropertyAttribute attribute = (EcmaScriptPropertyAttribute)Attribute.GetCustomAttribute(member, typeof(EcmaScriptPropertyAttribute));
                        string name = attribute != null ? attribute.Name : member.Name;
                        List<MemberInfo> list;
                        if (!members.TryGetValue(name, out list))
                            members[name] = list = new List<MemberInfo>();
                        list.Add(member);
                    }
                    sMembers[inType] = members;
                }
            }
            List<MemberInfo> found;
            return members.TryGetValue(inName, out found) ? found : null;
        }

        public override object Get(string name, IScriptable start)
        {
            List<MemberInfo> members = mObject == null ? null : FindMembers(mObject.GetType(), name);
            if (members == null)
                return base.Get(name, start);
            if (members[0] is PropertyInfo)
                return ((PropertyInfo)members[0]).GetValue(mObject, null);
            if (members[0] is FieldInfo)
                return ((FieldInfo)members[0]).GetValue(mObject);
            return new CliMethod(mObject, members);
        }

        public override bool Has(string name, IScriptable start)
        {
            return (mObject != null && FindMembers(mObject.GetType(), name) != null) || base.Has(name, start);
        }

        public override object Put(string name, IScriptable start, object value)
        {
            List<MemberInfo> members = mObject == null ? null : FindMembers(mObject.GetType(), name);
            if (members != null && members[0] is PropertyInfo)
                ((PropertyInfo)members[0]).SetValue(mObject, CoerceType(((PropertyInfo)members[0]).PropertyType, value), null);
            else if (members != null && members[0] is FieldInfo)
                ((FieldInfo)members[0]).SetValue(mObject, CoerceType(((FieldInfo)members[0]).FieldType, value));
            else
                return base.Put(name, start, value);
            return value;
        }

        public override object GetDefaultValue(Type hint)
        {
            if (hint != typeof(string) && mObject is IConvertible && !(mObject is string) && !(mObject is DateTime))
                return System.Convert.ToDouble(mObject, CultureInfo.InvariantCulture);
            double number;
            if (hint != typeof(string) && TryDoubleValue(mObject, out number))
                return number;
            return mObject == null ? "null" : mObject.ToString();
        }

        // A .NET object with a public doubleValue() method is a number to scripts (as in the engine's
        // Java-object conversion).
        static bool TryDoubleValue(object inValue, out double outNumber)
        {
            outNumber = 0;
            MethodInfo method = inValue == null ? null : inValue.GetType().GetMethod("doubleValue", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (method == null || method.ReturnType != typeof(double))
                return false;
            outNumber = (double)method.Invoke(inValue, null);
            return true;
        }
        #endregion

        #region Conversion
        // The value turned into the type a .NET member wants; the convert master, when set, goes first.
        public static object CoerceType(Type type, object value)
        {
            object converted;
            if (!TryCoerce(type, value, out converted))
                throw new InvalidCastException(string.Format("Cannot convert {0} to {1}.", value == null ? "null" : value.GetType().Name, type.Name));
            return converted;
        }

        internal static bool TryCoerce(Type inType, object inValue, out object outValue)
        {
            outValue = null;
            if (inValue is CliObject && !inType.IsInstanceOfType(inValue))
                inValue = ((CliObject)inValue).Unwrap();
            if (inValue == null || inValue is Undefined)
            {
                outValue = inType.IsValueType && Nullable.GetUnderlyingType(inType) == null ? Activator.CreateInstance(inType) : null;
                return !inType.IsValueType || inValue is Undefined || Nullable.GetUnderlyingType(inType) != null;
            }
            if (inType.IsInstanceOfType(inValue))
            {
                outValue = inValue;
                return true;
            }
            if (sConvertMaster != null && sConvertMaster.CanDoConversion(inValue, inType))
            {
                outValue = sConvertMaster.Convert(inType, inValue);
                return true;
            }
            Type type = Nullable.GetUnderlyingType(inType) ?? inType;
            if (type == typeof(string))
            {
                outValue = ScriptConvert.ToString(inValue);
                return true;
            }
            if (type.IsArray && (inValue is BuiltinArray || inValue is Array))
            {
                Array source = inValue as Array;
                BuiltinArray script = inValue as BuiltinArray;
                int length = source != null ? source.Length : (int)script.getLength();
                Array result = Array.CreateInstance(type.GetElementType(), length);
                for (int i = 0; i < length; i++)
                {
                    object element;
                    if (!TryCoerce(type.GetElementType(), source != null ? source.GetValue(i) : script.Get(i, script), out element))
                        return false;
                    result.SetValue(element, i);
                }
                outValue = result;
                return true;
            }
            double doubleValue;
            if (!(inValue is IConvertible) && (type.IsPrimitive || type.IsEnum || type == typeof(decimal)) && TryDoubleValue(inValue, out doubleValue))
                inValue = doubleValue;
            if (inValue is IConvertible && (type.IsPrimitive || type.IsEnum || type == typeof(decimal)))
            {
                try
                {
                    // Numbers lose their fraction on the way to integral types, as in a script.
                    object number = inValue is double && type != typeof(double) && type != typeof(float) && type != typeof(decimal) ? Math.Truncate((double)inValue) : inValue;
                    outValue = type.IsEnum ? Enum.ToObject(type, System.Convert.ToInt64(number, CultureInfo.InvariantCulture)) : System.Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
                    return true;
                }
                catch (FormatException) { }
                catch (InvalidCastException) { }
                catch (OverflowException) { }
            }
            return false;
        }
        #endregion
    }

    // A .NET array as scripts see it: indexed elements and a length.
    public class CliArray : CliObject
    {
        public CliArray(Array inArray) : base(inArray) { }

        public override string ClassName { get { return "CliArray"; } }

        public override object Get(int index, IScriptable start)
        {
            Array array = (Array)mObject;
            return index >= 0 && index < array.Length ? array.GetValue(index) : UniqueTag.NotFound;
        }

        public override object Get(string name, IScriptable start)
        {
            return name == "length" ? ((Array)mObject).Length : base.Get(name, start);
        }

        public override bool Has(int index, IScriptable start) { return index >= 0 && index < ((Array)mObject).Length; }

        public override object Put(int index, IScriptable start, object value)
        {
            ((Array)mObject).SetValue(CoerceType(mObject.GetType().GetElementType(), value), index);
            return value;
        }
    }

    // The public methods of one name of a .NET object; a call takes the first whose parameters the
    // arguments convert to.
    sealed class CliMethod : ScriptableObject, IFunction
    {
        readonly object mTarget;
        readonly List<MemberInfo> mMethods;

        internal CliMethod(object inTarget, List<MemberInfo> inMethods)
        {
            mTarget = inTarget;
            mMethods = inMethods;
        }

        public override string ClassName { get { return "Function"; } }

        public object Call(Context cx, IScriptable scope, IScriptable thisObj, object[] args)
        {
            // A method taking the arguments one to one is preferred to one whose params array takes the trailing ones.
            for (int pass = 0; pass < 2; pass++)
            foreach (MethodInfo method in mMethods)
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (method.ContainsGenericParameters)
                    continue;
                object[] values;
                if (!TryBind(parameters, args, pass == 1, out values))
                    continue;
                try
                {
                    object result = method.Invoke(mTarget, values);
                    return method.ReturnType == typeof(void) ? Undefined.Value : result;
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException;
                }
            }
            throw new MissingMethodException(mTarget.GetType().Name, mMethods[0].Name);
        }

        static bool TryCoerce(Type inType, object inValue, out object outValue) { return CliObject.TryCoerce(inType, inValue, out outValue); }

        // The arguments one to one, or (inExpand) the trailing ones into the method's params array.
        static bool TryBind(ParameterInfo[] inParameters, object[] inArgs, bool inExpand, out object[] outValues)
        {
            outValues = new object[inParameters.Length];
            int last = inParameters.Length - 1;
            if (!inExpand)
            {
                bool fits = inParameters.Length == inArgs.Length;
                for (int i = 0; i < inArgs.Length && fits; i++)
                    fits = TryCoerce(inParameters[i].ParameterType, inArgs[i], out outValues[i]);
                return fits;
            }
            if (last < 0 || inArgs.Length < last || !inParameters[last].IsDefined(typeof(ParamArrayAttribute), false))
                return false;
            Type elementType = inParameters[last].ParameterType.GetElementType();
            Array rest = Array.CreateInstance(elementType, inArgs.Length - last);
            for (int i = 0; i < inArgs.Length; i++)
            {
                object value;
                if (!TryCoerce(i < last ? inParameters[i].ParameterType : elementType, inArgs[i], out value))
                    return false;
                if (i < last)
                    outValues[i] = value;
                else
                    rest.SetValue(value, i - last);
            }
            outValues[last] = rest;
            return true;
        }
    }
}
