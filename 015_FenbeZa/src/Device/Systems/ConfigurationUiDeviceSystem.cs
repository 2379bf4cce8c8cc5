/*
 * Binds the configuration device system to its view model and view through the generic UI base,
 * and gives it a localized label.
 */
using FenbeZa.Mvvm.ViewModels;
using FenbeZa.Mvvm.Views;
using ZalvaNex.Device.Systems;
using GeneralModuleUi.Device;

namespace FenbeZa.Device.Systems
{


    public class ConfigurationUiDeviceSystem : AbstractUiModuleDeviceSystem<ConfigurationDeviceSystem, ConfigurationViewModel, ConfigurationView>
    {
        public override string Label => Resources.Localization.Configuration;
    }
}
