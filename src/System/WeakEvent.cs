/*
 * Implements an event that holds its handlers' targets through weak references, so subscribing
 * does not keep a target object alive. Each handler is stored as a WeakSubscriber. A static method
 * keeps its delegate, while an instance method becomes an open delegate whose first parameter is
 * the target, stored with a WeakReference to that target. Raise takes a snapshot of live
 * subscribers under the lock, pruning collected ones along the way. It then invokes each
 * subscriber outside the lock through DynamicInvoke, passing the retrieved target first.
 * Unsubscribe matches entries by method and target identity, and also drops collected entries that
 * have the same method.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Net20;

namespace System
{
    /// <summary>
    /// A struct, so values read from the list are copies; entries are only added or removed, never
    /// changed in place.
    /// </summary>
    internal struct WeakSubscriber
    {
        /// <summary>
        /// Shared by all subscribers and guarded by its own lock, so the open delegate type for a
        /// method is built once and then reused.
        /// </summary>
        private static Dictionary<MethodInfo, Type> sDelegateTypes = new Dictionary<MethodInfo, Type>();

        public WeakSubscriber(Delegate inDelegate)
        {
            // For instance methods the unbound delegate takes the target as its first argument,
            // which Raise fills in from the weak reference at call time.
            UnboundDelegate = inDelegate.Method.IsStatic ? inDelegate : Delegate.CreateDelegate(GetUnboundDelegateType(inDelegate.Method), null, inDelegate.Method);
            Target = (inDelegate.Target == null) ? null : new WeakReference(inDelegate.Target);
        }
        private static Type GetUnboundDelegateType(MethodInfo inMethod)
        {
            Type delegateType;

            lock (sDelegateTypes)
            {
            if (!sDelegateTypes.TryGetValue(inMethod, out delegateType))
            {
                ParameterInfo[] parameters = inMethod.GetParameters();
                // One type argument for the declaring type, one for each parameter, and one more
                // for a non-void return type.
                int numOfTypeParameters = (inMethod.ReturnType == typeof(void)) ? parameters.Length + 1 : parameters.Length + 2;
                Type[] typeParameters = new Type[numOfTypeParameters];
                typeParameters[0] = inMethod.DeclaringType;

                for (int i = 0; i < parameters.Length; i++)
                {
                    typeParameters[i + 1] = parameters[i].ParameterType;
                }
                if (inMethod.ReturnType != typeof(void))
                {
                    typeParameters[numOfTypeParameters - 1] = inMethod.ReturnType;
                }

                // The generic definition is picked by the number of type arguments: Action takes
                // the target and up to three parameters, Func20 adds the return type.
                Type[] definitions = (inMethod.ReturnType == typeof(void))
                    ? new Type[] { null, typeof(Action<>), typeof(Action<,>), typeof(Action<,,>), typeof(Action<,,,>) }
                    : new Type[] { null, null, typeof(Func20<,>), typeof(Func20<,,>), typeof(Func20<,,,>), typeof(Func20<,,,,>) };
                // For a void instance method Foo.OnChanged(int) the count is 2, giving Action<Foo,
                // int>; for string Foo.Get(int) it is 3, giving Func20<Foo, int, string>. A method
                // with more than three parameters indexes past the end of the table and throws
                // IndexOutOfRangeException.
                delegateType = definitions[numOfTypeParameters].MakeGenericType(typeParameters);
                // The cache dictionary is locked while it is read and written.
                sDelegateTypes[inMethod] = delegateType;
            }
            }

            return delegateType;
        }
        public Delegate UnboundDelegate;
        public WeakReference Target;
    }
    public class WeakEvent
    {
        private List<WeakSubscriber> mSubscribers = new List<WeakSubscriber>();
        /// <summary>
        /// When inThereShouldBeOnlyOne is set, the removal and the add happen under one lock, so no
        /// other thread can add a second copy in between. Unsubscribe takes the same lock again,
        /// which Monitor allows on the same thread.
        /// </summary>
        public void Subscribe(Delegate inHandler, bool inThereShouldBeOnlyOne)
        {
            lock (mSubscribers)
            {
                if (inThereShouldBeOnlyOne)
                {
                    Unsubscribe(inHandler);
                }
                mSubscribers.Add(new WeakSubscriber(inHandler));
            }
        }
        public void Unsubscribe(Delegate inHandler)
        {
            lock (mSubscribers)
            {
                for (int i = 0; i < mSubscribers.Count; i++)
                {
                    WeakSubscriber subscriber = mSubscribers[i];
                    // A static handler matches only a stored static entry, and an instance handler
                    // only a stored instance entry; every match is removed, not just the first.
                    if (subscriber.UnboundDelegate.Method == inHandler.Method)
                    {
                        if ((inHandler.Target == null) && (subscriber.Target == null))
                        {
                            mSubscribers.RemoveAt(i);
                            // Stepping the index back after RemoveAt keeps the next entry, which
                            // has shifted into slot i, from being skipped.
                            i--;
                        }
                        else if ((subscriber.Target != null) && (inHandler.Target != null))
                        {
                            // An entry whose target was collected is dropped whenever its method
                            // is unsubscribed, even for a different target. A live entry is
                            // removed only for the same object, compared by reference.
                            if (!subscriber.Target.IsAlive)
                            {
                                mSubscribers.RemoveAt(i);
                                i--;
                            }
                            else if (subscriber.Target.Target == inHandler.Target)
                            {
                                mSubscribers.RemoveAt(i);
                                i--;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Arguments are passed by position into a handler's parameters. Passing more arguments
        /// than a handler declares makes Array.Copy throw. An exception thrown by a handler comes
        /// back wrapped in TargetInvocationException and stops the remaining handlers.
        /// </summary>
        public void Raise(params object[] inParams)
        {
            foreach (WeakSubscriber subscriber in GetSubscribers())
            {
                // Slot 0 is reserved for the target of an instance handler, so the arguments are
                // copied in starting at index 1.
                object[] parameters = new object[subscriber.UnboundDelegate.Method.GetParameters().Length + 1];
                Array.Copy(inParams, 0, parameters, 1, inParams.Length);

                if (subscriber.Target == null)
                {
                    if (subscriber.UnboundDelegate.Method.IsStatic)
                    {
                        // A static delegate takes no target, so slot 0 is removed before the call.
                        object[] staticParameters = new object[parameters.Length - 1];
                        Array.Copy(parameters, 1, staticParameters, 0, staticParameters.Length);
                        parameters = staticParameters;
                    }
                    subscriber.UnboundDelegate.DynamicInvoke(parameters);
                }
                else
                {
                    // The target is read once into a local, which keeps it alive for the call; if
                    // it was collected after the snapshot, the handler is skipped.
                    object target = subscriber.Target.Target;
                    if (target != null)
                    {
                        parameters[0] = target;
                        subscriber.UnboundDelegate.DynamicInvoke(parameters);
                    }
                }
            }
        }
        /// <summary>
        /// Returns a copy, so handlers can subscribe or unsubscribe during Raise without changing
        /// the list being walked and without the lock being held while they run.
        /// </summary>
        private List<WeakSubscriber> GetSubscribers()
        {
            List<WeakSubscriber> subscribers = new List<WeakSubscriber>();
            lock (mSubscribers)
            {
                for (int i = 0; i < mSubscribers.Count; i++)
                {
                    WeakSubscriber subscriber = mSubscribers[i];
                    // A target can be collected between the IsAlive check and the later Target
                    // read. Such an entry is neither returned nor removed on this pass, and is
                    // pruned on a later one.
                    if ((subscriber.Target != null) && !subscriber.Target.IsAlive)
                    {
                        mSubscribers.RemoveAt(i);
                        i--;
                    }
                    else if (subscriber.Target == null)
                    {
                        subscribers.Add(subscriber);
                    }
                    else if (subscriber.Target.Target != null)
                    {
                        subscribers.Add(subscriber);
                    }
                }
            }
            return subscribers;
        }
    }
}
