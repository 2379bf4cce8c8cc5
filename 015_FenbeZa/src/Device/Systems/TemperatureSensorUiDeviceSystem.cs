/*
 * Binds the temperature sensor device system to its view model and view through the generic UI
 * base, and gives it a localized label.
 */
using FenbeZa.Mvvm.ViewModels;
using FenbeZa.Mvvm.Views;
using ZalvaNex.Device.Systems;
using GeneralModuleUi.Device;

namespace FenbeZa.Device.Systems
{
    public class TemperatureSensorUiDeviceSystem : AbstractUiModuleDeviceSystem<TemperatureSensorDeviceSystem, TemperatureSensorViewModel, TemperatureSensorView>
    {

        public override string Label => Resources.Localization.TemperatureSensor;
    }
}
