/*
 * Binds the EepromReadWrite device system to its view model and a view from the lenses module as a
 * UI module with a localized label.
 */
using FenbeZa.Mvvm.ViewModels;
using FenbeZa.Resources;
using ZalvaNex.Device.Systems;
using GeneralLensesModule.Mvvm.Views;
using GeneralModuleUi.Device;

namespace FenbeZa.Device.Systems;

public class EepromReadWriteUiDeviceSystem : AbstractUiModuleDeviceSystem<EepromReadWriteDeviceSystem, EepromReadWriteViewModel, EepromReadWriteView>
{
  public override string Label => Localization.EpromReadWrite;
}
