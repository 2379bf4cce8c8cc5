/*
 * Ties the temperature sensor device system to its view model and view, and gives the UI system a
 * localized display label.
 */
using XprDriverModuleSdk.Device.Systems;
using XprDriverModule.Mvvm.Views;
using XprDriverModule.Mvvm.ViewModels;
using XprDriverModule.Resources.Localization;
using GeneralModuleUi.Device;

namespace XprDriverModule.Device.Systems
{
    public class TemperatureSensorUiDeviceSystem : AbstractUiModuleDeviceSystem<TemperatureSensorDeviceSystem, TemperatureSensorViewModel, TemperatureSensorView>
    {
        public override string Label => Localization.TemperatureSensorName;
    }
}
