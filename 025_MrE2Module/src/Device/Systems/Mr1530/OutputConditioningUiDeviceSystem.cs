/*
 * Binds OutputConditioningDeviceSystem to the OutputConditioningStage view model and view through
 * the generic UI base, and supplies its localized display label.
 */
using GeneralModuleUi.Device;
using MrE2ModuleSdk.Device.Systems;
using MrE2Module.Mvvm.ViewModels.OutputConditioningStage;
using MrE2Module.Mvvm.Views.OutputConditioningStage;
using MrE2Module.Resources.Localization;

namespace MrE2Module.Device.Systems.Mr1530
{
    public class OutputConditioningUiDeviceSystem : AbstractUiModuleDeviceSystem<OutputConditioningDeviceSystem, OutputConditioningViewModel, OutputConditioningView>
    {
        public override string Label => Localization.OutputConditioningName;
    }
}
