/*
 * Defines the autofocus UI module by giving the generic base class the camera properties device
 * system, autofocus widget view model and view, adding only a localized label.
 */
namespace GenICamGardasoftSetup.Systems
{
    using GenICamGardasoftSetup.Mvvm.ViewModels;
    using GenICamGardasoftSetup.Mvvm.Views;
    using GenICamGardasoftSetup.Resources;
    using GeneralModuleUi.Device;

    using LorsaLix;
    using Unity;

    public class AutoFocusUiDeviceSystem : AbstractUiModuleDeviceSystem<CameraPropertiesDeviceSystem, AutoFocusWidgetViewModel, AutoFocusWidgetView>
    {
        public override string Label => Resources.Localization.AutoFocusSystemName;
    }
}
