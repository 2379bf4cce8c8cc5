// Stands in for the behaviour pipeline types of Unity.Interception: IInterceptionBehavior, IMethodInvocation,
// IMethodReturn and the delegates that chain behaviours.
using System;
using System.Collections.Generic;
using System.Reflection;
using Unity.Interception.PolicyInjection.Pipeline;

namespace Unity.Interception.InterceptionBehaviors
{
    /// <summary>Hands a behaviour the next link of the chain (the next behaviour, or the call on the target).</summary>
    public delegate InvokeInterceptionBehaviorDelegate GetNextInterceptionBehaviorDelegate();

    public delegate IMethodReturn InvokeInterceptionBehaviorDelegate(IMethodInvocation input, GetNextInterceptionBehaviorDelegate getNext);

    /// <summary>One link of the chain every call on an intercepted interface passes through.</summary>
    public interface IInterceptionBehavior
    {
        IMethodReturn Invoke(IMethodInvocation input, GetNextInterceptionBehaviorDelegate getNext);

        /// <summary>Further interfaces the proxy has to implement for this behaviour.</summary>
        IEnumerable<Type> GetRequiredInterfaces();

        /// <summary>A behaviour answering false is left out of the chain.</summary>
        bool WillExecute { get; }
    }
}

namespace Unity.Interception.PolicyInjection.Pipeline
{
    /// <summary>The intercepted call.</summary>
    public interface IMethodInvocation
    {
        MethodBase MethodBase { get; }
    }

    /// <summary>The outcome of the call: a value, or the exception it threw; a behaviour may change either.</summary>
    public interface IMethodReturn
    {
        object ReturnValue { get; set; }

        Exception Exception { get; set; }
    }
}
