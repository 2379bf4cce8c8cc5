// Stands in for Unity.Interception's container integration: the Interception extension and the registration
// members InterceptionBehavior<T> and Interceptor<T>. A registration that carries an Interceptor member is handed
// out as a proxy of its registered interface, with the behaviours of its InterceptionBehavior members, each
// resolved from the container, in the order given.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Builder;
using Unity.Extension;
using Unity.Injection;
using Unity.Interception.ContainerIntegration;
using Unity.Interception.InterceptionBehaviors;
using Unity.Interception.Interceptors.InstanceInterceptors.InterfaceInterception;
using Unity.Lifetime;
using Unity.Registration;
using Unity.Strategies;

namespace Unity.Interception
{
    public class Interception : UnityContainerExtension
    {
        protected override void Initialize()
        {
            // Last stage: the object is built and initialised; the lifetime stage that runs after it keeps the proxy.
            Context.Strategies.Add(new InterceptionStrategy(), UnityBuildStage.PostInitialization);
        }

        private sealed class InterceptionStrategy : BuilderStrategy
        {
            public override bool RequiredToBuildType(IUnityContainer container, Type type, InternalRegistration registration, params InjectionMember[] injectionMembers)
            {
                return injectionMembers != null && injectionMembers.OfType<IInterceptorMember>().Any();
            }

            public override void PostBuildUp(ref BuilderContext context)
            {
                var members = (context.Registration as InternalRegistration)?.InjectionMembers;
                var interceptor = members?.OfType<IInterceptorMember>().LastOrDefault();
                var interfaceType = context.RegistrationType;
                if (interceptor == null || context.Existing == null || !interfaceType.IsInterface
                    || !interfaceType.IsInstanceOfType(context.Existing) || context.Existing is Castle.DynamicProxy.IProxyTargetAccessor)
                {
                    return;
                }

                var container = context.Container;
                var behaviors = members.OfType<IBehaviorMember>()
                    .Select(member => (IInterceptionBehavior)container.Resolve(member.BehaviorType, null))
                    .ToList();
                var target = context.Existing;
                context.Existing = interceptor.CreateInterceptor().CreateProxy(interfaceType, target, behaviors);

                // A per-resolve registration has already kept the bare object for this resolve: keep the proxy instead.
                if (context.Get(interfaceType, context.Name, typeof(LifetimeManager)) is LifetimeManager perResolve
                    && ReferenceEquals(perResolve.GetValue(context.Lifetime), target))
                {
                    context.Set(interfaceType, context.Name, typeof(LifetimeManager), new PerResolveValue(context.Existing));
                }
            }
        }

        private sealed class PerResolveValue : PerResolveLifetimeManager
        {
            public PerResolveValue(object kept)
            {
                value = kept;
            }
        }
    }
}

namespace Unity.Interception.ContainerIntegration
{
    internal interface IBehaviorMember
    {
        Type BehaviorType { get; }
    }

    internal interface IInterceptorMember
    {
        InterfaceInterceptor CreateInterceptor();
    }

    /// <summary>Adds the behaviour TBehavior, resolved from the container, to the chain of an intercepted registration.</summary>
    public class InterceptionBehavior<TBehavior> : InjectionMember, IBehaviorMember where TBehavior : IInterceptionBehavior
    {
        public Type BehaviorType => typeof(TBehavior);

        public override void AddPolicies<TContext, TPolicySet>(Type registeredType, Type mappedType, string name, ref TPolicySet policies)
        {
        }
    }

    /// <summary>Makes a registration intercepted by TInterceptor.</summary>
    public class Interceptor<TInterceptor> : InjectionMember, IInterceptorMember where TInterceptor : InterfaceInterceptor, new()
    {
        public InterfaceInterceptor CreateInterceptor() => new TInterceptor();

        public override void AddPolicies<TContext, TPolicySet>(Type registeredType, Type mappedType, string name, ref TPolicySet policies)
        {
        }
    }
}
