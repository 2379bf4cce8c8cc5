/*
 * Registers the lens-control panel with MEF both as IUiDeviceSystem and as the typed pairing of
 * LensControlDeviceSystem with LensControlWidgetView. The generic base gets the three types, and
 * this class supplies only the localized label.
 */
using GenICamDriverModule.Mvvm.ViewModels;
using GenICamDriverModule.Mvvm.Views;
using GeneralModuleUi.Device;
using GenICamModuleSdk.Device.Systems;
using System.ComponentModel.Composition;
using GenICamDriverModule.Resources;

namespace GenICamDriverModule.Device.Systems
{
    [Export(typeof(IUiDeviceSystem))]
    [Export(typeof(IUiDeviceSystem<LensControlDeviceSystem, LensControlWidgetView>))]
    public class LensControlUiDeviceSystem : AbstractUiModuleDeviceSystem<LensControlDeviceSystem, LensControlWidgetViewModel, LensControlWidgetView>
    {
        #region Properties

        public override string Label => Localization.LensControl_SystemName;

        #endregion
    }
}
