/*
 * Ties the input system device system to its view model and view, and gives the UI system a
 * localized display label.
 */
using GeneralModuleUi.Device;
using GeneralXprActuatorsModule.Mvvm.Views;
using XprDriverModule.Mvvm.ViewModels;
using XprDriverModule.Resources.Localization;
using XprDriverModuleSdk.Device.Systems;

namespace XprDriverModule.Device.Systems
{
    public class InputSystemUiDeviceSystem : AbstractUiModuleDeviceSystem<InputSystemDeviceSystem,InputSystemViewModel,InputSystemView>
    {
        public override string Label => Localization.InputSystemName;
    }
}
