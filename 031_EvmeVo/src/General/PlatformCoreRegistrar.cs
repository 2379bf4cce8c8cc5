/*
 * Registers this module's services in the Unity container. The context resolver gets a
 * container-controlled lifetime and the three controllers are plain type mappings. Interceptors,
 * Ethernet searchers and setup searchers are registered in bulk with transient lifetimes. The
 * isDevelopment flag chooses between simulated and hardware transporters and electronic provider.
 * The overridden Id names the module Core.
 */
using System.Reflection;
using EvmeVo.Device.ElE4;
using EvmeVo.Device.Gardasoft;
using EvmeVo.Device.Zendalin;
using EvmeVo.Services;
using GeneralModuleCore.Usb;
using LorsaLix.Device;
using LorsaLix.Dtos;
using CylaTo.Module;
using Unity;
using Unity.Injection;
using Unity.Lifetime;

namespace EvmeVo.General
{
    public class PlatformCoreRegistrar : AbstracModuleRegistrar
    {
        /// <summary>
        /// The base registrar gets this assembly; GetExecutingAssembly returns the one that
        /// contains this class.
        /// </summary>
        protected override Assembly AssemblyRegistrar
        {
            get { return Assembly.GetExecutingAssembly(); }
        }

        protected override void RegisterModule(UnityContainer container, bool isDevelopment)
        {
            // After building ContextResolver, Unity calls its PostConstructor method with the
            // application's container; the container-controlled lifetime keeps that one instance
            // for later resolves.
            container.RegisterType<IPlatformContextResolver, ContextResolver>(new ContainerControlledLifetimeManager(),
            new InjectionMethod("PostConstructor", ApplicationCoreLoader.IoCContainer));

            // Discovery asks every initialization controller and every searcher (ResolveAll and array
            // dependencies), which Unity fills from named registrations only.
            container.RegisterType<IInitializationElE4Controller, InitializationElE4Controller>();
            container.RegisterType<IInitializationGardasoftController, InitializationGardasoftController>();
            container.RegisterType<IInitializationZendalinDeviceController, InitializationZendalinController>();
            container.RegisterAll<IInterceptorInitializationController>(_ => new TransientLifetimeManager());
            container.RegisterAll<IEthernetDeviceSearcher>(_ => new TransientLifetimeManager());
            container.RegisterAll<ISetupSearcher>(_ => new TransientLifetimeManager());

            // Both branches bind the same four interfaces, so consumers resolve them the same way
            // in either mode.
            if (isDevelopment)
            {
                container.RegisterType<IInitializationGardasoftTransporter, DummyInitializationGardasoftTransporter>();
                container.RegisterType<IInitializationZendalinTransporter, DummyInitializationZendalinTransporter>();
                container.RegisterType<IInitializationElE4Transporter, DummyInitializationElE4Transporter>();
                container.RegisterType<IElectronicProvider, DummyElectronicProvider>();
            }
            else
            {
                container.RegisterType<IInitializationGardasoftTransporter, InitializationGardasoftTransporter>();
                container.RegisterType<IInitializationZendalinTransporter, InitializationZendalinTransporter>();
                container.RegisterType<IInitializationElE4Transporter, InitializationElE4Transporter>();
                container.RegisterType<IElectronicProvider, ElectronicProvider>();
            }
        }

        public override string Id { get; } = "Core";
    }
}
