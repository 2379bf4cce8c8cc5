/*
 * Binds EepromKeyValueDeviceSystem to EepromKeyValueViewModel and EepromKeyValueView through the
 * generic UI base, labelled from Localization.
 */
using GeneralModuleUi.Device;
using MrE2ModuleSdk.Device.Systems;
using MrE2Module.Mvvm.ViewModels;
using MrE2Module.Mvvm.Views;
using MrE2Module.Resources.Localization;

namespace MrE2Module.Device.Systems.Mr1530
{
    public class EepromKeyValueUiDeviceSystem : AbstractUiModuleDeviceSystem<EepromKeyValueDeviceSystem, EepromKeyValueViewModel, EepromKeyValueView>
    {
        public override string Label => Localization.EepromKeyValueName;
    }
}
