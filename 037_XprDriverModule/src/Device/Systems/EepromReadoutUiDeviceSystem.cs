/*
 * Ties the EEPROM readout device system to its view model and read/write view, and gives the UI
 * system a localized display label.
 */
using GeneralModuleUi.Device;
using GeneralXprActuatorsModule.Mvvm.Views;
using XprDriverModule.Mvvm.ViewModels;
using XprDriverModule.Resources.Localization;
using XprDriverModuleSdk.Device.Systems;

namespace XprDriverModule.Device.Systems
{
    public class EepromReadoutUiDeviceSystem : AbstractUiModuleDeviceSystem<EepromReadoutDeviceSystem,EepromReadoutViewModel,EepromReadWriteView>
    {
        public override string Label => Localization.EepromReadoutName;
    }
}
