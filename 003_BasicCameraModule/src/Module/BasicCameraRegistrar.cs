/*
 * Plugs the camera module into a Unity container when MEF discovers it as an IModuleRegistrar.
 * RegisterModule first enables interception and registers the interceptor controller. Next it runs
 * the general UI registrar, and then it auto-registers module types found by scanning.
 * SetDevelopmentMode copies the development flag into the SDK constants.
 */
using BasicCameraModule.Device;
using BasicCameraModule.Holders;
using GeneralModuleUi.Device;
using GeneralModuleUi.Holders;
using GeneralModuleUi.Module;
using GeneralModuleUi.Redux;
using LorsaLix.Device;
using LorsaLix.Dtos;
using CylaTo.Module;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using Unity;
using Unity.AutoRegistration;
using Unity.Interception;
using Unity.Interception.ContainerIntegration;
using Unity.Injection;
using Unity.Interception.Interceptors.InstanceInterceptors.InterfaceInterception;
using Unity.Lifetime;
using Unity.Resolution;
using BasicCameraModuleSdk.Utils;

namespace BasicCameraModule.Module
{
    /// <summary>
    /// The Export and metadata let MEF find this registrar; the Id metadata matches the Id
    /// property.
    /// </summary>
    [Export(typeof(IModuleRegistrar))]
    [ExportMetadata("Id", "BasicCamera")]
    [ExportMetadata("Version", 1)]
    public class BasicCameraRegistrar : AbstractModuleRegistrar
    {
        public override string Id => "BasicCamera";

        protected override Assembly AssemblyRegistrar => Assembly.GetExecutingAssembly();

        protected override void RegisterModule(UnityContainer container, bool isDevelopment)
        {
            // Must come before any registration that uses InterceptionBehavior or Interceptor
            // members, which need this extension to take effect.
            container.AddNewExtension<Interception>();

            var interceptors = new List<InjectionMember>
            {
                new InterceptionBehavior<GeneralModuleUi.Device.InterceptionBehavior>(),
                new Interceptor<InterfaceInterceptor>()
            };

            // Each Resolve builds a new controller wrapped in an interface proxy that runs the
            // GeneralModuleUi interception behavior, so every electronic id gets its own instance.
            container.RegisterType<IBasicCameraInterceptorController, BasicCameraInterceptorController>(
                new PerResolveLifetimeManager(),
                interceptors.ToArray());

            new GeneralUiRegistrar().Register(container, isDevelopment);
            RegisterModuleErrorsAndProperties(container);
        }

        private void RegisterModuleErrorsAndProperties(UnityContainer container)
        {
            var referencedAssemblies = GetReferencedAssemblies();
            // Named singletons let several implementations of one interface live side by side. For
            // example, each IDeviceError class is registered under its own type name. IModuleImage
            // is registered without a name, giving one default mapping.
            container.ConfigureAutoRegistration()
                .Exclude(type => IsClassFromCurrentOrReferencedAssemblyExclude(type, referencedAssemblies))
                .Include(If.Implements<IUiDeviceSystem>, Then.Register().UsingSingletonMode().WithTypeName())
                .Include(If.Implements<IDeviceError>, Then.Register().UsingSingletonMode().WithTypeName())
                .Include(If.Implements<IPropertyWithKey>, Then.Register().UsingSingletonMode().WithTypeName())
                .Include(If.Implements<IWidgetReducer>, Then.Register().UsingSingletonMode().WithTypeName())
                .Include(If.Implements<IModuleImage>, Then.Register().UsingSingletonMode())
                .ApplyAutoRegistration();
        }

        private string[] GetReferencedAssemblies()
        {
            // Keeps only referenced assemblies with an empty public key token, that is, ones that
            // are not strong-named. Signed framework assemblies therefore drop out, and their full
            // names are passed to the exclude filter.
            return Assembly.GetExecutingAssembly()
                .GetReferencedAssemblies()
                .Where(assembly => assembly.GetPublicKeyToken().Length == 0)
                .Select(assemblyWithName => assemblyWithName.FullName)
                .ToArray();
        }

        protected override void SetDevelopmentMode(bool isDevelopment, UnityContainer container)
        {
            base.SetDevelopmentMode(isDevelopment, container);
            // Runs after the base call, so the SDK constant takes DevelopmentHolder's value as it
            // stands once the base method has finished.
            BasicCameraModuleSdkConstants.IsDevelopment = DevelopmentHolder.IsDevelopment;
        }


    }
}
