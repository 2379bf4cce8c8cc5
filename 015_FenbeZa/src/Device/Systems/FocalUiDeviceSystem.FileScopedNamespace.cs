/*
 * Binds the focal device system to the focal power view model and view as a UI module, labeled
 * with a localized string.
 */
using FenbeZa.Mvvm.ViewModels.FocalPower;
using FenbeZa.Mvvm.Views.FocalPower;
using FenbeZa.Resources;
using ZalvaNex.Device.Systems;
using GeneralModuleUi.Device;

namespace FenbeZa.Device.Systems;

public class FocalUiDeviceSystem : AbstractUiModuleDeviceSystem<FocalDeviceSystem, FocalSystemViewModel, FocalSystemView>
{
  public override string Label => Localization.FocalSystem;
}
