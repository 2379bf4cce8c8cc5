/*
 * Registers the live-view panel with MEF both as IUiDeviceSystem and as the typed pairing of
 * LiveViewDeviceSystem with LiveViewWidgetView. The base class gets the types, and this class
 * supplies only the localized label.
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
    [Export(typeof(IUiDeviceSystem<LiveViewDeviceSystem, LiveViewWidgetView>))]
    public class LiveViewUiDeviceSystem : AbstractUiModuleDeviceSystem<LiveViewDeviceSystem, LiveViewWidgetViewModel, LiveViewWidgetView>
    {
        #region Properties

        public override string Label => Localization.LiveView_SystemName;

        #endregion
    }
}
