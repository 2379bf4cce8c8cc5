/*
 * Binds EepromViewerDeviceSystem to EepromViewerViewModel and the EepromViewer view through the
 * generic UI base, labelled from Localization.
 */
using GeneralModuleUi.Device;
using MrE2ModuleSdk.Device.Systems;
using MrE2Module.Mvvm.ViewModels;
using MrE2Module.Mvvm.Views;
using MrE2Module.Resources.Localization;

namespace MrE2Module.Device.Systems.Mr1530
{
    public class EepromViewerUiDeviceSystem : AbstractUiModuleDeviceSystem<EepromViewerDeviceSystem, EepromViewerViewModel, EepromViewer>
    {
        public override string Label => Localization.EepromViewerName;
    }
}
