/*
 * Registers this driver module in a Unity container. It enables interception and maps the driver
 * controller interface through it, then applies the shared UI registrations. It then registers
 * systems, errors, properties, reducers and images found in the current and loaded referenced
 * assemblies, adds the focal power view models and executor, and registers seven named EEPROM
 * structure decoders. Both the export metadata and the Id property use the same electronics
 * constant, so they cannot drift apart.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using EepromDecodersModule.EepromDecoders;
using FenbeZa.Device;
using FenbeZa.Mvvm.ViewExecutors.FocalPower;
using FenbeZa.Mvvm.ViewModels.FocalPower;
using FenbeZa.Utils;
using ZalvaNex.Device;
using ZalvaNex.Utils;
using GeneralModuleUi.Device;
using GeneralModuleUi.Module;
using GeneralModuleUi.Redux;
using LorsaLix;
using LorsaLix.Dtos;
using CylaTo.Module;
using Unity;
using Unity.Lifetime;

namespace FenbeZa.Module;

[Export(typeof(IModuleRegistrar))]
// The host finds a module's services by the electronic type string it gives discovered drivers of this kind.
[ExportMetadata("Id", LorsaLixConstants.Electronics.GardasoftDriver)]
[ExportMetadata("Version", 1)]
public class TalvedexDriverRegistrar : AbstractModuleRegistrar
{
  protected override Assembly AssemblyRegistrar => Assembly.GetExecutingAssembly();
  public override string Id => LorsaLixConstants.Electronics.GardasoftDriver;


  protected override void RegisterModule(UnityContainer container, bool isDevelopment)
  {
    InterceptionRegistrationHelper.Enable(container);
    // The members are built for the InterceptionBehavior type from GeneralModuleUi.Device and
    // attached to the per-resolve controller registration on the next line.
    var members = InterceptionRegistrationHelper.CreateMembers<InterceptionBehavior>();
    container.RegisterType<ITalvedexDriverInterceptorController, TalvedexDriverInterceptorController>(new PerResolveLifetimeManager(), members);

    new GeneralUiRegistrar().Register(container, isDevelopment);

    RegisterModuleErrorsAndProperties(container);
    RegisterInputSignalForBothAxis(container);
    RegisterEepromDecoders(container);
  }

  private void RegisterEepromDecoders(UnityContainer container)
  {
    // nameof ties each registration name to the decoder's class name, so renaming a class renames
    // its registration too.
    container.RegisterType<ILensEepromStructureDecoder, LensEepromV2S1StructureDecoder>(nameof(LensEepromV2S1StructureDecoder), new PerResolveLifetimeManager());
    container.RegisterType<ILensEepromStructureDecoder, LensEepromV4S1StructureDecoder>(nameof(LensEepromV4S1StructureDecoder), new PerResolveLifetimeManager());
    container.RegisterType<ILensEepromStructureDecoder, LensEepromV6S1StructureDecoder>(nameof(LensEepromV6S1StructureDecoder), new PerResolveLifetimeManager());
    container.RegisterType<ILensEepromStructureDecoder, LensEepromV6S2StructureDecoder>(nameof(LensEepromV6S2StructureDecoder), new PerResolveLifetimeManager());
    container.RegisterType<ILensEepromStructureDecoder, LensEepromV6S3StructureDecoder>(nameof(LensEepromV6S3StructureDecoder), new PerResolveLifetimeManager());
    container.RegisterType<ILensEepromStructureDecoder, LensEepromV6S4StructureDecoder>(nameof(LensEepromV6S4StructureDecoder), new PerResolveLifetimeManager());
    container.RegisterType<ILensEepromStructureDecoder, LensEepromV16S0S1StructureDecoder>(nameof(LensEepromV16S0S1StructureDecoder), new PerResolveLifetimeManager());
  }

  protected void RegisterModuleErrorsAndProperties(UnityContainer container)
  {
    // The referenced assembly names go into GetCurrentAndLoadedReferencedAssemblies, and its
    // result limits the type scan for all five interfaces below.
    var namespaces = GetCurrentAndLoadedReferencedAssemblies(GetReferencedAssemblies());

    RegisterNamedSingletonsFor<IUiDeviceSystem>(container, namespaces);
    RegisterNamedSingletonsFor<IDeviceError>(container, namespaces);
    RegisterNamedSingletonsFor<IPropertyWithKey>(container, namespaces);
    RegisterNamedSingletonsFor<IWidgetReducer>(container, namespaces);
    // IModuleImage uses the unnamed singleton helper, unlike the four named registrations above.
    RegisterSingletonsFor<IModuleImage>(container, namespaces);
  }

  protected string[] GetReferencedAssemblies()
  {
    // Keeps only references with an empty public key token, meaning no strong name. The ! on
    // FullName only suppresses the nullable warning.
    return Assembly
           .GetExecutingAssembly()
           .GetReferencedAssemblies()
           .Where(assembly => assembly.GetPublicKeyToken().Length == 0)
           .Select(assemblyWithName => assemblyWithName.FullName!)
           .ToArray();
  }

  protected override void SetDevelopmentMode(bool isDevelopment, UnityContainer container)
  {
    base.SetDevelopmentMode(isDevelopment, container);

    // The holder's value, not the isDevelopment argument, is copied, and only after the base call
    // has run.
    TalvedexDriverSdkConstants.IsDevelopment = DevelopmentHolder.IsDevelopment;
  }

  private void RegisterInputSignalForBothAxis(UnityContainer container)
  {
    // The same view model type is registered under two names so that two independent instances can
    // be resolved, one of them for waveform mode; the names must match the constants in
    // FenbeZaConstants.
    container.RegisterType<FocalSystemContinuousModeViewModel, FocalSystemContinuousModeViewModel>(FenbeZaConstants.FocalSystemContinuousModeViewModelSpecificName, new PerResolveLifetimeManager());
    container.RegisterType<FocalSystemContinuousModeViewModel, FocalSystemContinuousModeViewModel>(FenbeZaConstants.FocalSystemContinuousModeViewModelSpecificNameWaveform, new PerResolveLifetimeManager());
    // A transient executor is new on every request, even within a single resolve.
    container.RegisterType<IFocalSystemContinuousModeViewExecutor, FocalSystemContinuousModeViewExecutor>(new TransientLifetimeManager());
  }

  protected override IEnumerable<Type> FilterClassesFromCurrentAssembly(IEnumerable<Type> classes)
  {
    // A type is removed only when its name both starts with the class name and ends with the
    // suffix. FocalSystemContinuousModeViewExecutor is removed, while
    // FocalSystemContinuousModeViewExecutorHelper stays.
    return base.FilterClassesFromCurrentAssembly(classes).Where(type => (!type.Name.StartsWith(nameof(FocalSystemContinuousModeViewModel)) || !type.Name.EndsWith("ViewModel")) && (!type.Name.StartsWith(nameof(FocalSystemContinuousModeViewExecutor)) || !type.Name.EndsWith("ViewExecutor")));
  }
}
