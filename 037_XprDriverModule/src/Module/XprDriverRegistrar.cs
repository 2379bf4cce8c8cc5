/*
 * Registers the XPR-Driver module's types in a Unity container and is exported through MEF as an
 * IModuleRegistrar with Id and Version metadata. RegisterModule first adds the interception
 * extension, then registers the intercepted controller and runs the general UI registrations. It
 * then auto-registers UI systems, errors, keyed properties, reducers and images, and finally
 * registers the services and named EEPROM structure decoders. SetDevelopmentMode lets the base
 * class handle the flag, then copies the resulting value into the SDK constants.
 */
using Unity;
using CylaTo.Module;
using Unity.AutoRegistration;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using Unity.Injection;
using Unity.Interception.ContainerIntegration;
using Unity.Interception.Interceptors.InstanceInterceptors.InterfaceInterception;
using XprDriverModule.Device;
using GeneralModuleUi.Redux;
using GeneralXprActuatorsModule.Services;
using GeneralModuleUi.Device;
using GeneralModuleUi.Holders;
using GeneralModuleUi.Module;
using LorsaLix.Dtos;
using XprDriverModuleSdk.Utils;
using System.ComponentModel.Composition;
using GeneralModuleUi.Services;
using Unity.Lifetime;
using GeneralXprActuatorsModule.Services.EepromDecoders;

namespace XprDriverModule.Module
{
    /// <summary>
    /// The Id metadata and the Id property hold the same literal, "XPR-Driver", as two separate
    /// strings.
    /// </summary>
    [Export(typeof(IModuleRegistrar))]
    [ExportMetadata("Id", "XPR-Driver")]
    [ExportMetadata("Version", 1)]
    public class XprDriverRegistrar : AbstractModuleRegistrar
    {
        
        /// <summary>
        /// GetExecutingAssembly returns the assembly containing this registrar, which is the module
        /// assembly itself.
        /// </summary>
        protected override Assembly AssemblyRegistrar => Assembly.GetExecutingAssembly();

        public override string Id => "XPR-Driver";

        protected override void RegisterModule(UnityContainer container, bool isDevelopment)
        {
            //add the interception module
            container.AddNewExtension<Unity.Interception.Interception>();

            // These members depend on the interception extension added above. InterfaceInterceptor
            // proxies only the interface, so the controller is intercepted only when resolved as
            // IXprDriverInterceptorController. PerResolveLifetimeManager gives each resolve its
            // own instance.
            var interceptorList = new List<InjectionMember>() {
                new InterceptionBehavior<GeneralModuleUi.Device.InterceptionBehavior>(),
                new Interceptor<InterfaceInterceptor>()
            };

            //register the intercepted controller
            container.RegisterType<IXprDriverInterceptorController, XprDriverInterceptorController>(new PerResolveLifetimeManager(), interceptorList.ToArray());

            // General UI registrations use the same container and development flag, and run before
            // this module's auto-registration.
            var generalUiDependencies = new GeneralUiRegistrar();
            generalUiDependencies.Register(container, isDevelopment);
            
            // This is where the property key classes and UI device systems in this module get
            // registered, since they implement the scanned interfaces.
            RegisterModuleErrorsAndProperties(container);

            //register the signal generator and the eeprom services
            RegisterServiceAsSingleton<ISignalGeneratorService, SignalGeneratorService>(container);
            RegisterServiceAsSingleton<IXprEepromValuesDecoderManager, XprEepromValuesDecoderManager>(container);
            RegisterServiceAsSingleton<IXprImportExportManager, XprImportExportManager>(container);
            RegisterServiceAsSingleton<IEepromStructureManager, XprDriverEepromStructureManager>(container);
            RegisterXprEepromDecoders(container);
        }

        private void RegisterXprEepromDecoders(UnityContainer container)
        {
            // Each decoder is registered under a name equal to its class name with per-resolve
            // lifetime. Consumers must resolve a decoder by name or resolve all of them, and each
            // resolve builds a fresh instance.
            container.RegisterType<IXprEepromStructureDecoder, XprEepromStructureDecoderV14S0>("XprEepromStructureDecoderV14S0", new PerResolveLifetimeManager());
            container.RegisterType<IXprEepromStructureDecoder, XprEepromStructureDecoderV14S1>("XprEepromStructureDecoderV14S1", new PerResolveLifetimeManager());
            container.RegisterType<IXprEepromStructureDecoder, XprEepromStructureDecoderV14S4>("XprEepromStructureDecoderV14S4", new PerResolveLifetimeManager());
            container.RegisterType<IXprEepromStructureDecoder, XprEepromStructureDecodersV14>("XprEepromStructureDecodersV14", new PerResolveLifetimeManager());
        }

        //register all classes that implements at least one of the module interfaces
        protected void RegisterModuleErrorsAndProperties(UnityContainer container)
        {
            //get the names of the referenced assemblies without a public key token
            var referencesAssemblies = GetReferencedAssemblies();

            // The scan skips types flagged by the exclude predicate, which receives the list of
            // referenced assembly names. Every match except IModuleImage is registered as a
            // singleton under its type name, so several implementations of one interface can
            // coexist and be resolved by name. IModuleImage is registered as an unnamed singleton.
            container
            .ConfigureAutoRegistration()
            .Exclude(type => IsClassFromCurrentOrReferencedAssemblyExclude(type, referencesAssemblies))
                .Include(If.Implements<IUiDeviceSystem>, Then.Register().UsingSingletonMode().WithTypeName())
                .Include(If.Implements<IDeviceError>, Then.Register().UsingSingletonMode().WithTypeName())
                .Include(If.Implements<IPropertyWithKey>, Then.Register().UsingSingletonMode().WithTypeName())
                .Include(If.Implements<IWidgetReducer>, Then.Register().UsingSingletonMode().WithTypeName())
                .Include(If.Implements<IModuleImage>, Then.Register().UsingSingletonMode())
            .ApplyAutoRegistration();
        }

        /// <summary>
        /// Keeps only referenced assemblies whose public key token is empty, that is, unsigned
        /// ones, and returns their full names. Signed references drop out of the list.
        /// </summary>
        protected string[] GetReferencedAssemblies()
        {
            return Assembly.GetExecutingAssembly().GetReferencedAssemblies()
                .Where(assembly => assembly.GetPublicKeyToken().Length == 0)
                .Select(assemblyWithName => assemblyWithName.FullName).ToArray();
        }

        protected override void SetDevelopmentMode(bool isDevelopment, UnityContainer container)
        {
            base.SetDevelopmentMode(isDevelopment, container);
            // Reads DevelopmentHolder after the base call instead of using isDevelopment directly,
            // so the SDK constant matches whatever value the base call left in the holder.
            XprDriverSdkConstants.IsDevelopment = DevelopmentHolder.IsDevelopment;
        }

    }
}
