/*
 * Binds InputSignalDeviceSystem to the InputSignalStage view model and view through the generic UI
 * base, and supplies its localized display label.
 */
using GeneralModuleUi.Device;
using MrE2ModuleSdk.Device.Systems;
using MrE2Module.Mvvm.ViewModels.InputSignalStage;
using MrE2Module.Mvvm.Views.InputSignalStage;
using MrE2Module.Resources.Localization;

namespace MrE2Module.Device.Systems.Mr1530
{
    public class InputSignalUiDeviceSystem : AbstractUiModuleDeviceSystem<InputSignalDeviceSystem, InputSignalViewModel, InputSignalView>
    {
        public override string Label => Localization.InputSignalName;
    }
}
