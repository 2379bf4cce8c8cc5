/*
 * Binds MirrorEepromReadWriteDeviceSystem to its view model for the UI, with a localized label. It
 * uses EepromReadWriteView, the same view as the board EEPROM variant.
 */
using GeneralModuleUi.Device;
using MrE2ModuleSdk.Device.Systems;
using MrE2Module.Mvvm.ViewModels;
using MrE2Module.Mvvm.Views;
using MrE2Module.Resources.Localization;

namespace MrE2Module.Device.Systems.Mr1530
{
    public class MirrorEepromReadWriteUiDeviceSystem : AbstractUiModuleDeviceSystem<MirrorEepromReadWriteDeviceSystem, MirrorEepromReadWriteViewModel, EepromReadWriteView>
    {
        public override string Label => Localization.MirrorEepromReadWriteName;
    }
}
