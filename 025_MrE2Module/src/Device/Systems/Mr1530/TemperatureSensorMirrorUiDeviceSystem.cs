/*
 * Binds TemperatureSensorMirrorDeviceSystem to its view model and view through the generic UI
 * base, and supplies the localized label shown for that sensor.
 */
using GeneralModuleUi.Device;
using MrE2ModuleSdk.Device.Systems;
using MrE2Module.Mvvm.ViewModels;
using MrE2Module.Mvvm.Views;
using MrE2Module.Resources.Localization;

namespace MrE2Module.Device.Systems.Mr1530
{
    public class TemperatureSensorMirrorUiDeviceSystem : AbstractUiModuleDeviceSystem<TemperatureSensorMirrorDeviceSystem, TemperatureSensorMirrorViewModel, TemperatureSensorMirrorView>
    {
        public override string Label => Localization.TemperatureSensorMirrorName;
    }
}
