/*
 * Pairs the device system with its widget view model and view through the generic base, under a
 * localized label.
 */
using FoVSetup.Mvvm.ViewModels;
using FoVSetup.Mvvm.Views;
using FoVSetup.Resources;
using GeneralModuleUi.Device;

namespace FoVSetup.Systems
{
    public class ExtendedFoVUiDeviceSystem : AbstractUiModuleDeviceSystem<ExtendedFoVDeviceSystem, ExtendedFovWidgetViewModel, ExtendedFovWidgetView>

    {
        public override string Label => Localization.SystemName_ExtendedFov;
    }
}
