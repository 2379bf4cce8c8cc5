/*
 * Registers this driver module's services into a Unity container in a fixed order. First comes
 * interception for the driver controller interface, then the shared UI registrations, then
 * auto-registered systems, errors, properties, reducers and images, then the focal power view
 * models and executor, and finally the lens EEPROM decoders. The class is exported through MEF as
 * an IModuleRegistrar with Id and Version metadata. The name filter at the end removes the
 * explicitly registered view model and executor types from the base class's list of this
 * assembly's classes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using Unity;
using Unity.AutoRegistration;
using Unity.Interception.ContainerIntegration;
using Unity.Interception.Interceptors.InstanceInterceptors.InterfaceInterception;
using Unity.Lifetime;
using FenbeZa.Device;
using FenbeZa.Holders;
using FenbeZa.Mvvm.ViewExecutors.FocalPower;
using FenbeZa.Mvvm.ViewModels.FocalPower;
using FenbeZa.Utils;
using EepromDecodersModule.EepromDecoders;
using ZalvaNex.Device;
using ZalvaNex.Utils;
using GeneralLensesModule.Dtos;
using GeneralModuleUi.Device;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using GeneralModuleUi.Mvvm.Platform;
using GeneralModuleUi.Mvvm.Platform.ViewModel;
using GeneralModuleUi.Mvvm.Platform.ViewModel.DataRow;
using GeneralModuleUi.Module;
using GeneralModuleUi.Redux;
using LorsaLix.Device;
using LorsaLix.Dtos;
using CylaTo.Logging;
using CylaTo.Module;

// ReSharper disable once CheckNamespace

namespace FenbeZa.Module
{


    /// <summary>
    /// The "Id" metadata and the Id property carry the same string, "Talvedex-Driver".
    /// </summary>
    [Export(typeof(IModuleRegistrar))]
    [ExportMetadata("Id", "Talvedex-Driver")]
    [ExportMetadata("Version", 1)]
    public class TalvedexDriverRegistrar : AbstracModuleRegistrar
    {
        #region Overrides of AbstracModuleRegistrar

        /// <summary>
        /// GetExecutingAssembly returns the assembly containing this code, which the base class
        /// treats as the current assembly.
        /// </summary>
        protected override Assembly AssemblyRegistrar => Assembly.GetExecutingAssembly();

        public override string Id => "Talvedex-Driver";

        protected override void RegisterModule(UnityContainer container, bool isDevelopment)
        {
            //Interception
            container.AddNewExtension<Interception>();
            // Interface interception wraps only members of ITalvedexDriverInterceptorController.
            // Calls made inside the concrete controller skip the behavior.
            var injectionMembers = new List<Unity.Registration.InjectionMember>
            {
                new InterceptionBehavior<GeneralModuleUi.Device.InterceptionBehavior>(),
                new Interceptor<InterfaceInterceptor>(),
            };
            // With the per-resolve lifetime, each top-level Resolve call gets its own wrapper and
            // inner controller, so separate electronics entries never share one.
            container.RegisterType<ITalvedexDriverInterceptorController, TalvedexDriverInterceptorController>(
                new PerResolveLifetimeManager(), injectionMembers.ToArray()
            );

            new GeneralModuleUi.Module.GeneralUiRegistrar().Register(container, isDevelopment);

            RegisterModuleErrorsAndProperties(container);

            RegisterInputSignalForBothAxis(container);

            //Register decoders
            RegisterEepromDecoders(container);
        }

        // Register EEPROM decoders
        private void RegisterEepromDecoders(UnityContainer container)
        {
            // The determination service is a singleton. Each decoder below is a named per-resolve
            // registration, so several decoders for one interface can sit side by side and be
            // resolved by name.
            RegisterServiceAsSingleton<ILensEepromStructureDeterminationService, LensEepromStructureDeterminationService>(container);

            container.RegisterType<ILensEepromStructureDecoder, LensEepromV21StructureDecoder>("LensEepromV21StructureDecoder", new PerResolveLifetimeManager());
            container.RegisterType<ILensEepromStructureDecoder, LensEepromV41StructureDecoder>("LensEepromV41StructureDecoder", new PerResolveLifetimeManager());
            container.RegisterType<ILensEepromStructureDecoder, LensEepromV61StructureDecoder>("LensEepromV61StructureDecoder", new PerResolveLifetimeManager());
            container.RegisterType<ILensEepromStructureDecoder, LensEepromV62StructureDecoder>("LensEepromV62StructureDecoder", new PerResolveLifetimeManager());
            container.RegisterType<ILensEepromStructureDecoder, LensEepromV63StructureDecoder>("LensEepromV63StructureDecoder", new PerResolveLifetimeManager());
        }

        /// <summary>
        /// A type is skipped when the exclusion check returns true for it with these assembly
        /// names. Each remaining type that implements one of the five interfaces becomes a
        /// singleton. The first four are named after the type, so several implementers of one
        /// interface coexist, while IModuleImage implementers get an unnamed registration.
        /// </summary>
        protected void RegisterModuleErrorsAndProperties(UnityContainer container)
        {
            var assemblies = GetReferencedAssemblies();
            container
                .ConfigureAutoRegistration()
                .Exclude(type => IsClassFromCurrentOrReferencedAssemblyExclude(type, assemblies)
                )
                .Include(If.Implements<IUiDeviceSystem>(),
                    Then.Register()
                        .UsingSingletonMode()
                        .WithTypeName()
                )
                .Include(If.Implements<IDeviceError>(),
                    Then.Register()
                        .UsingSingletonMode()
                        .WithTypeName()
                )
                .Include(If.Implements<IPropertyWithKey>(),
                    Then.Register()
                        .UsingSingletonMode()
                        .WithTypeName()
                )
                .Include(If.Implements<IWidgetReducer>(),
                    Then.Register()
                        .UsingSingletonMode()
                        .WithTypeName()
                )
                .Include(If.Implements<IModuleImage>(),
                    Then.Register()
                        .UsingSingletonMode()
                )
                .ApplyAutoRegistration();
        }

        /// <summary>
        /// Keeps referenced assemblies whose public key token is empty, meaning they have no strong
        /// name, and returns their full names. A signed reference carries an eight-byte token and
        /// is dropped.
        /// </summary>
        protected string[] GetReferencedAssemblies()
        {
            return Assembly
                .GetExecutingAssembly()
                .GetReferencedAssemblies()
                .Where(assembly => assembly.GetPublicKeyToken().Length == 0)
                .Select(assemblyWithName => assemblyWithName.FullName)
                .ToArray();
        }

        #endregion

        #region Overrides of AbstracModuleRegistrar

        protected override void SetDevelopmentMode(bool isDevelopment, UnityContainer container)
        {
            base.SetDevelopmentMode(isDevelopment, container);
            // The holder's value, not the isDevelopment argument, is copied into the driver
            // constants. This runs after the base call, so it reads the holder as the base method
            // left it.
            TalvedexDriverSdkConstants.IsDevelopment = DevelopmentHolder.IsDevelopment;
        }

        #endregion

        private void RegisterInputSignalForBothAxis(UnityContainer container)
        {
            // One concrete type registered under two names gives two independent per-resolve
            // instances, one per constant.
            container.RegisterType<FocalSystemContinuousModeViewModel, FocalSystemContinuousModeViewModel>
            (
                FenbeZaConstants.FocalSystemContinuousModeViewModelSpecificName,
                new PerResolveLifetimeManager()
            );

            container.RegisterType<FocalSystemContinuousModeViewModel, FocalSystemContinuousModeViewModel>
            (
                FenbeZaConstants.FocalSystemContinuousModeViewModelSpecificNameWaveform,
                new PerResolveLifetimeManager()
            );

            // Transient lifetime gives a new executor on every request, even within one resolve
            // graph, unlike the per-resolve view models.
            container.RegisterType<IFocalSystemContinuousModeViewExecutor, FocalSystemContinuousModeViewExecutor>
            (
                new TransientLifetimeManager()
            );
        }

        protected override IEnumerable<Type> FilterClassesFromCurrentAssembly(IEnumerable<Type> classes)
        {
            // A type is dropped only when its name both starts with the prefix and ends with the
            // matching suffix. FocalSystemContinuousModeViewModel is removed, but
            // FocalSystemContinuousModeViewModelFactory stays because it does not end with
            // ViewModel.
            return base.FilterClassesFromCurrentAssembly(classes)
                .Where(type => (!type.Name.StartsWith("FocalSystemContinuousModeViewModel") ||
                                !type.Name.EndsWith("ViewModel")) &&
                               (!type.Name.StartsWith("FocalSystemContinuousModeViewExecutor") ||
                                !type.Name.EndsWith("ViewExecutor")));
        }

    }
}
