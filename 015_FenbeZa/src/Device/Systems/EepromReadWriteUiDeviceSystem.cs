/*
 * Binds the EEPROM read/write device system to a view model from this module. The view comes from
 * GeneralLensesModule, and the label is localized.
 */
using FenbeZa.Mvvm.ViewModels;
using ZalvaNex.Device.Systems;
using GeneralLensesModule.Mvvm.Views;
using GeneralModuleUi.Device;

// ReSharper disable once CheckNamespace

namespace FenbeZa.Device.Systems
{

    public class EepromReadWriteUiDeviceSystem : AbstractUiModuleDeviceSystem<EepromReadWriteDeviceSystem, EepromReadWriteViewModel, EepromReadWriteView>
    {
        public override string Label => Resources.Localization.EpromReadWrite;
    }

}
