/*
 * Binds InputConditioningDeviceSystem to the InputConditioningStage view model and view through
 * the generic UI base, and supplies its localized display label.
 */
using GeneralModuleUi.Device;
using MrE2ModuleSdk.Device.Systems;
using MrE2Module.Mvvm.ViewModels.InputConditioningStage;
using MrE2Module.Mvvm.Views.InputConditioningStage;
using MrE2Module.Resources.Localization;

namespace MrE2Module.Device.Systems.Mr1530
{
    public class InputConditioningUiDeviceSystem : AbstractUiModuleDeviceSystem<InputConditioningDeviceSystem, InputConditioningViewModel, InputConditioningView>
    {
        public override string Label => Localization.InputConditioningName;
    }
}
