/*
 * Binds the focal device system to the focal-power view model and view, and gives it a localized
 * label for display.
 */
using FenbeZa.Mvvm.ViewModels.FocalPower;
using FenbeZa.Mvvm.Views.FocalPower;
using ZalvaNex.Device.Systems;
using GeneralModuleUi.Device;

// ReSharper disable once CheckNamespace

namespace FenbeZa.Device.Systems
{


    public class FocalUiDeviceSystem : AbstractUiModuleDeviceSystem<FocalDeviceSystem, FocalSystemViewModel, FocalSystemView>
    {
        public override string Label => Resources.Localization.FocalSystem;
    }

}
