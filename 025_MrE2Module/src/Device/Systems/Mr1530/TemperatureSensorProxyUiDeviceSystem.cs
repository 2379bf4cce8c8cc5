/*
 * Despite the Proxy class name, it binds TemperatureSensorElectronicsDeviceSystem to the
 * electronics view model and view, and it takes its label from TemperatureSensorElectronicsName.
 */
using GeneralModuleUi.Device;
using MrE2ModuleSdk.Device.Systems;
using MrE2Module.Mvvm.ViewModels;
using MrE2Module.Mvvm.Views;
using MrE2Module.Resources.Localization;

namespace MrE2Module.Device.Systems.Mr1530
{
    public class TemperatureSensorProxyUiDeviceSystem : AbstractUiModuleDeviceSystem<TemperatureSensorElectronicsDeviceSystem, TemperatureSensorElectronicsViewModel, TemperatureSensorElectronicsView>
    {
        public override string Label => Localization.TemperatureSensorElectronicsName;
    }
}
