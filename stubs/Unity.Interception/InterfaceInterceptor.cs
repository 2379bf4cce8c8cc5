// Stands in for Unity.Interception's InterfaceInterceptor: wraps an object in a proxy of one of its interfaces
// (a Castle.Core interface proxy) whose calls run through the behaviour chain before reaching the object.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Castle.DynamicProxy;
using Unity.Interception.InterceptionBehaviors;
using Unity.Interception.PolicyInjection.Pipeline;

namespace Unity.Interception.Interceptors.InstanceInterceptors.InterfaceInterception
{
    public class InterfaceInterceptor
    {
        private static readonly ProxyGenerator Generator = new ProxyGenerator();

        internal object CreateProxy(Type interfaceType, object target, IList<IInterceptionBehavior> behaviors)
        {
            var active = behaviors.Where(behavior => behavior.WillExecute).ToArray();
            var additional = active.SelectMany(behavior => behavior.GetRequiredInterfaces())
                .Where(type => type != interfaceType && type.IsInstanceOfType(target)).Distinct().ToArray();
            return Generator.CreateInterfaceProxyWithTarget(interfaceType, additional, target, new BehaviorPipeline(active));
        }

        private sealed class BehaviorPipeline : IInterceptor
        {
            private readonly IInterceptionBehavior[] _behaviors;

            public BehaviorPipeline(IInterceptionBehavior[] behaviors)
            {
                _behaviors = behaviors;
            }

            public void Intercept(IInvocation invocation)
            {
                var input = new MethodInvocation(invocation.Method);
                InvokeInterceptionBehaviorDelegate callTarget = (_, _) => CallTarget(invocation);
                var index = -1;
                GetNextInterceptionBehaviorDelegate getNext = () =>
                {
                    index++;
                    return index < _behaviors.Length ? _behaviors[index].Invoke : callTarget;
                };

                var result = getNext()(input, getNext);
                if (result.Exception != null)
                {
                    ExceptionDispatchInfo.Capture(result.Exception).Throw();
                }

                if (invocation.Method.ReturnType != typeof(void))
                {
                    invocation.ReturnValue = result.ReturnValue;
                }
            }

            private static IMethodReturn CallTarget(IInvocation invocation)
            {
                try
                {
                    invocation.Proceed();
                    return new MethodReturn { ReturnValue = invocation.ReturnValue };
                }
                catch (Exception exception)
                {
                    return new MethodReturn { Exception = exception };
                }
            }
        }

        private sealed class MethodInvocation : IMethodInvocation
        {
            public MethodInvocation(MethodBase methodBase)
            {
                MethodBase = methodBase;
            }

            public MethodBase MethodBase { get; }
        }

        private sealed class MethodReturn : IMethodReturn
        {
            public object ReturnValue { get; set; }

            public Exception Exception { get; set; }
        }
    }
}
