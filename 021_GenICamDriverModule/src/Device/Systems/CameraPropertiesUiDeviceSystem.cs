/*
 * Registers the camera-properties panel with MEF twice: as a plain IUiDeviceSystem, and as the
 * typed one that pairs CameraPropertiesDeviceSystem with CameraPropertiesWidgetView. The generic
 * base receives the system, view model and view types, and this class adds only the localized
 * label.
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
    [Export(typeof(IUiDeviceSystem<CameraPropertiesDeviceSystem, CameraPropertiesWidgetView>))]
    public class CameraPropertiesUiDeviceSystem : AbstractUiModuleDeviceSystem<CameraPropertiesDeviceSystem, CameraPropertiesWidgetViewModel, CameraPropertiesWidgetView>
    {
        #region Properties

        public override string Label => Localization.CameraProperties_SystemName;

        #endregion
    }
}
