/*
 * Binds the temperature sensor device system to its view model and view as a UI module, labeled
 * with a localized string.
 */
using FenbeZa.Mvvm.ViewModels;
using FenbeZa.Mvvm.Views;
using FenbeZa.Resources;
using ZalvaNex.Device.Systems;
using GeneralModuleUi.Device;

namespace FenbeZa.Device.Systems;

public class TemperatureSensorUiDeviceSystem : AbstractUiModuleDeviceSystem<TemperatureSensorDeviceSystem, TemperatureSensorViewModel, TemperatureSensorView>
{
  public override string Label => Localization.TemperatureSensor;
}
