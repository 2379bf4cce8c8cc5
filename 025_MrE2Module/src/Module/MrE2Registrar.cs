/*
 * Registers the MR-E-2 module with a Unity container when the host discovers it through MEF. It
 * sets up an intercepted device controller, pulls in the shared UI registrations, auto-registers
 * errors, properties, reducers and images from selected assemblies, and binds each stage view
 * model twice, once per axis. RegisterModule is the entry point and runs these steps in order. The
 * per-axis names it uses are the same strings kept in MrE2Constants, and each view executor is
 * registered once without a name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;

using GeneralModuleUi.Device;
using GeneralModuleUi.Module;

using MrE2Module.Device;
using MrE2Module.Mvvm.ViewExecutors.ControlModeStage;
using MrE2Module.Mvvm.ViewExecutors.InputConditioningStage;
using MrE2Module.Mvvm.ViewExecutors.InputSignalStage;
using MrE2Module.Mvvm.ViewExecutors.OutputStage;
using MrE2Module.Mvvm.ViewModels.ControlModeStage;
using MrE2Module.Mvvm.ViewModels.InputConditioningStage;
using MrE2Module.Mvvm.ViewModels.InputSignalStage;
using MrE2Module.Mvvm.ViewModels.OutputStage;
using MrE2ModuleSdk.Device;
using MrE2ModuleSdk.Dto;

using LorsaLix.Dtos;

using CylaTo.Module;

using Unity;
using Unity.AutoRegistration;
using Unity.Injection;
using Unity.Interception;
using Unity.Interception.ContainerIntegration;
using Unity.Interception.Interceptors.InstanceInterceptors.InterfaceInterception;
using Unity.Lifetime;
using Unity.Registration;

namespace MrE2Module.Module
{
    /// <summary>
    /// The Id metadata here and the Id property at the end of the class both hold MR-E-2, so
    /// changing one without the other makes them disagree.
    /// </summary>
    [Export(typeof(IModuleRegistrar))]
    [ExportMetadata("Id", "MR-E-2")]
    [ExportMetadata("Version", 1)]
    public class MrE2Registrar : AbstracModuleRegistrar
    {
        /// <summary>
        /// Points the base class at this module's own assembly, the one that contains this code.
        /// </summary>
        protected override Assembly AssemblyRegistrar => Assembly.GetExecutingAssembly();

        protected override void RegisterModule(UnityContainer container, Boolean isDevelopment)
        {
            // The Interception extension must be added before the registration below, because its
            // InterceptionBehavior and Interceptor members need it.
            container.AddNewExtension<Interception>();

            // With an InterfaceInterceptor, resolving the interface yields a proxy that implements
            // it. Calls made through the interface pass through
            // GeneralModuleUi.Device.InterceptionBehavior before they reach
            // MrE2ForMr15Dash30InterceptorController.
            var interceptors = new List<InjectionMember>()
            {
                new InterceptionBehavior<GeneralModuleUi.Device.InterceptionBehavior>(),
                new Interceptor<InterfaceInterceptor>()
            };
            // PerResolveLifetimeManager shares one instance within a single resolve call and
            // creates a new one for each top-level Resolve call.
            container.RegisterType<IMrE2ForMr15Dash30InterceptorController, MrE2ForMr15Dash30InterceptorController>(
                        new PerResolveLifetimeManager(),
                        interceptors.ToArray()
                    );

            // Shared UI registrations go in before this module's own, so if any type and name
            // overlap, the later registration in this method wins.
            new GeneralUiRegistrar().Register(container, isDevelopment);

            RegisterModuleErrorsAndProperties(container);

            RegisterInputSignalForBothAxis(container);
            RegisterInputConditioningForBothAxis(container);
            RegisterControlModeForBothAxis(container);
            RegisterOutputSignalForBothAxis(container);
        }
      

        /// <summary>
        /// Scans the types not excluded and registers each implementation of IUiDeviceSystem,
        /// IDeviceError, IPropertyWithKey or IWidgetReducer under its type name as a singleton, so
        /// several implementations of one interface can live side by side as named registrations.
        /// IModuleImage implementations get an unnamed default registration instead.
        /// </summary>
        protected void RegisterModuleErrorsAndProperties(UnityContainer container)
        {
            var referencedAssemblies = GetReferencedAssemblies();

            container.ConfigureAutoRegistration()
                  .Exclude(type =>
                            IsClassFromCurrentOrReferencedAssemblyExclude(type, referencedAssemblies)
                  )
            .Include(If.Implements<IUiDeviceSystem>(), Then.Register().WithTypeName().UsingSingletonMode())
            .Include(If.Implements<IDeviceError>(), Then.Register().WithTypeName().UsingSingletonMode())
            .Include(If.Implements<IPropertyWithKey>(), Then.Register().WithTypeName().UsingSingletonMode())
            .Include(If.Implements<GeneralModuleUi.Redux.IWidgetReducer>(), Then.Register().WithTypeName().UsingSingletonMode())
            .Include(If.Implements<IModuleImage>(), Then.Register().UsingSingletonMode())
            .ApplyAutoRegistration();
        }

        /// <summary>
        /// Returns the full names of the assemblies this one references whose public key token is
        /// empty, that is, those that are not strong-named. Strong-named references, such as
        /// framework assemblies, are left out.
        /// </summary>
        protected String[] GetReferencedAssemblies()
        {
            return Assembly.GetExecutingAssembly().GetReferencedAssemblies()
                    .Where(assembly => assembly.GetPublicKeyToken().Length == 0)
                             .Select(assemblyWithName => assemblyWithName.FullName).ToArray();
        }

        /// <summary>
        /// Each view model class is registered twice, under names ending in X and Y, and
        /// InjectionConstructor makes Unity call the constructor that takes a single EAxis with the
        /// matching axis. The other per-axis methods below follow the same pattern.
        /// </summary>
        private void RegisterInputConditioningForBothAxis(UnityContainer container)
        {
            // Input Conditioning
            container.RegisterType<InputConditioningOffsetAndScalingViewModel, InputConditioningOffsetAndScalingViewModel>("InputConditioningOffsetAndScaleViewModelX",
                new PerResolveLifetimeManager(), new InjectionConstructor(EAxis.X));
            container.RegisterType<InputConditioningOffsetAndScalingViewModel, InputConditioningOffsetAndScalingViewModel>("InputConditioningOffsetAndScaleViewModelY",
                new PerResolveLifetimeManager(), new InjectionConstructor(EAxis.Y));

            // The view executor gets one unnamed, transient registration, so every resolve of the
            // interface builds a new executor, whichever axis it serves.
            container.RegisterType<IInputConditioningOffsetAndScalingViewExecutor, InputConditioningOffsetAndScalingViewExecutor>(new TransientLifetimeManager());
        }

        private void RegisterControlModeForBothAxis(UnityContainer container)
        {
            // Control mode covers three view models (OfPid, AnglePid, ResonantAmplitude), each
            // with its X and Y pair followed by its executor.
            container.RegisterType<ControlModeOfPidViewModel, ControlModeOfPidViewModel>("ControlModeOfPidViewModelX",
                new PerResolveLifetimeManager(), new InjectionConstructor(EAxis.X));
            container.RegisterType<ControlModeOfPidViewModel, ControlModeOfPidViewModel>("ControlModeOfPidViewModelY",
                new PerResolveLifetimeManager(), new InjectionConstructor(EAxis.Y));

            container.RegisterType<IControlModeOfPidViewExecutor, ControlModeOfPidViewExecutor>(new TransientLifetimeManager());

            container.RegisterType<ControlModeAnglePidViewModel, ControlModeAnglePidViewModel>("ControlModeAnglePidViewModelX",
                new PerResolveLifetimeManager(), new InjectionConstructor(EAxis.X));
            container.RegisterType<ControlModeAnglePidViewModel, ControlModeAnglePidViewModel>("ControlModeAnglePidViewModelY",
                new PerResolveLifetimeManager(), new InjectionConstructor(EAxis.Y));

            container.RegisterType<IControlModeAnglePidViewExecutor, ControlModeAnglePidViewExecutor>(new TransientLifetimeManager());

            container.RegisterType<ControlModeResonantAmplitudeViewModel, ControlModeResonantAmplitudeViewModel>("ControlModeResonantAmplitudeViewModelX",
                 new PerResolveLifetimeManager(), new InjectionConstructor(EAxis.X));
            container.RegisterType<ControlModeResonantAmplitudeViewModel, ControlModeResonantAmplitudeViewModel>("ControlModeResonantAmplitudeViewModelY",
                new PerResolveLifetimeManager(), new InjectionConstructor(EAxis.Y));

            container.RegisterType<IControlModeResonantAmplitudeViewExecutor, ControlModeResonantAmplitudeViewExecutor>(new TransientLifetimeManager());
        }



        /// <summary>
        /// Only the linear output stage has per-axis registrations for the output signal.
        /// </summary>
        private void RegisterOutputSignalForBothAxis(UnityContainer container)
        {
            // Output Signal

            // Linear Output Stage
            container.RegisterType<OutputSignalLinearOutputStageViewModel, OutputSignalLinearOutputStageViewModel>("OutputSignalLinearOutputStageViewModelX",
                new PerResolveLifetimeManager(), new InjectionConstructor(EAxis.X));
            container.RegisterType<OutputSignalLinearOutputStageViewModel, OutputSignalLinearOutputStageViewModel>("OutputSignalLinearOutputStageViewModelY",
                new PerResolveLifetimeManager(), new InjectionConstructor(EAxis.Y));

            container.RegisterType<IOutputSignalLinearOutputStageViewExecutor, OutputSignalLinearOutputStageViewExecutor>(new TransientLifetimeManager());
        }

        /// <summary>
        /// Three input sources (USB/UART, signal generator, arbitrary vector) are registered here,
        /// each with X and Y view models and one executor. RegisterModule calls this method first
        /// among the per-axis methods.
        /// </summary>
        private void RegisterInputSignalForBothAxis(UnityContainer container)
        {
            // USB / UART
            container.RegisterType<InputSignalUsbUartViewModel, InputSignalUsbUartViewModel>("InputSignalUsbUartViewModelX",
                new PerResolveLifetimeManager(), new InjectionConstructor(EAxis.X));
            container.RegisterType<InputSignalUsbUartViewModel, InputSignalUsbUartViewModel>("InputSignalUsbUartViewModelY",
                new PerResolveLifetimeManager(), new InjectionConstructor(EAxis.Y));

            container.RegisterType<IInputSignalUsbUartViewExecutor, InputSignalUsbUartViewExecutor>(new TransientLifetimeManager());

            // Signal Generator
            container.RegisterType<InputSignalSignalGeneratorViewModel, InputSignalSignalGeneratorViewModel>("InputSignalSignalGeneratorViewModelX",
                new PerResolveLifetimeManager(), new InjectionConstructor(EAxis.X));
            container.RegisterType<InputSignalSignalGeneratorViewModel, InputSignalSignalGeneratorViewModel>("InputSignalSignalGeneratorViewModelY",
                new PerResolveLifetimeManager(), new InjectionConstructor(EAxis.Y));

            container.RegisterType<IInputSignalSignalGeneratorViewExecutor, InputSignalSignalGeneratorViewExecutor>(new TransientLifetimeManager());

            // Arbitrary Vector
            container.RegisterType<InputSignalArbitraryVectorViewModel, InputSignalArbitraryVectorViewModel>("InputSignalArbitraryVectorViewModelX",
                new PerResolveLifetimeManager(), new InjectionConstructor(EAxis.X));
            container.RegisterType<InputSignalArbitraryVectorViewModel, InputSignalArbitraryVectorViewModel>("InputSignalArbitraryVectorViewModelY",
                new PerResolveLifetimeManager(), new InjectionConstructor(EAxis.Y));

            container.RegisterType<IInputSignalArbitraryVectorViewExecutor, InputSignalArbitraryVectorViewExecutor>(new TransientLifetimeManager());
        }

        /// <summary>
        /// Adds name checks on top of the base filter for the view models and view executors of the
        /// InputSignal, OutputSignal, InputConditioning and ControlMode stages. Each name that
        /// matches a stage prefix and suffix is tested against that stage's plain ViewModel or
        /// ViewExecutor prefix.
        /// </summary>
        protected override IEnumerable<Type> FilterClassesFromCurrentAssembly(IEnumerable<Type> classes)
        {
            return base.FilterClassesFromCurrentAssembly(classes).Where(type =>
            {
                if (type.Name.StartsWith("InputSignal") && type.Name.EndsWith("ViewModel"))
                {
                    if (type.Name.StartsWith("InputSignalViewModel"))
                        return true;
                }
                else if (type.Name.StartsWith("InputSignal") && type.Name.EndsWith("ViewExecutor"))
                {
                    if (type.Name.StartsWith("InputSignalViewExecutor"))
                        return true;
                }
                else if (type.Name.StartsWith("OutputSignal") && type.Name.EndsWith("ViewModel"))
                {
                    if (type.Name.StartsWith("OutputSignalViewModel"))
                        return true;
                }
                else if (type.Name.StartsWith("OutputSignal") && type.Name.EndsWith("ViewExecutor"))
                {
                    if (type.Name.StartsWith("OutputSignalViewExecutor"))
                        return true;
                }
                else if (type.Name.StartsWith("InputConditioning") && type.Name.EndsWith("ViewModel"))
                {
                    if (type.Name.StartsWith("InputConditioningViewModel"))
                        return true;
                }
                else if (type.Name.StartsWith("InputConditioning") && type.Name.EndsWith("ViewExecutor"))
                {
                    if (type.Name.StartsWith("InputConditioningViewExecutor"))
                        return true;
                }
                else if (type.Name.StartsWith("ControlMode") && type.Name.EndsWith("ViewModel"))
                {
                    if (type.Name.StartsWith("ControlModeViewModel"))
                        return true;
                }
                else if (type.Name.StartsWith("ControlMode") && type.Name.EndsWith("ViewExecutor"))
                {
                    if (type.Name.StartsWith("ControlModeViewExecutor"))
                        return true;
                }

                // Names that match none of the prefix and suffix pairs are kept.
                return true;
            });
        }

        /// <summary>
        /// DevelopmentHolder.IsDevelopment is read after the base call, so the SDK's static flag
        /// gets the value it has once the base method has run. Code that reads
        /// MrE2ModuleSdkConstants.IsDevelopment before this sees its previous value.
        /// </summary>
        protected override void SetDevelopmentMode(Boolean isDevelopment, UnityContainer container)
        {
            base.SetDevelopmentMode(isDevelopment, container);
            MrE2ModuleSdk.Utils.MrE2ModuleSdkConstants.IsDevelopment = DevelopmentHolder.IsDevelopment;
        }

        public override String Id => "MR-E-2";
    }
}
