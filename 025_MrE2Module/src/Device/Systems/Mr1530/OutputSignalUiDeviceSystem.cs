/*
 * Binds OutputSignalDeviceSystem to the view model and view from the OutputStage namespaces
 * through the generic UI base, with a localized label.
 */
using GeneralModuleUi.Device;
using MrE2ModuleSdk.Device.Systems;
using MrE2Module.Mvvm.ViewModels.OutputStage;
using MrE2Module.Mvvm.Views.OutputStage;
using MrE2Module.Resources.Localization;

namespace MrE2Module.Device.Systems.Mr1530
{
    public class OutputSignalUiDeviceSystem : AbstractUiModuleDeviceSystem<OutputSignalDeviceSystem, OutputSignalViewModel, OutputSignalView>
    {
        public override string Label => Localization.OutputSignalName;
    }
}
