/*
 * Binds ControlModeDeviceSystem to ControlModeViewModel and ControlModeView from the
 * ControlModeStage namespaces, and supplies the localized label shown for it.
 */
using GeneralModuleUi.Device;
using MrE2ModuleSdk.Device.Systems;
using MrE2Module.Mvvm.ViewModels.ControlModeStage;
using MrE2Module.Mvvm.Views.ControlModeStage;
using MrE2Module.Resources.Localization;

namespace MrE2Module.Device.Systems.Mr1530
{
    public class ControlModeUiDeviceSystem : AbstractUiModuleDeviceSystem<ControlModeDeviceSystem, ControlModeViewModel, ControlModeView>
    {
        public override string Label => Localization.ControlModeName;
    }
}
