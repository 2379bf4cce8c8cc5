/*
 * Pairs the face-detection device system (Id 1) with the live widget view model and view, under a
 * localized name.
 */
using FaceDetectionSetup.Mvvm.ViewModels;
using FaceDetectionSetup.Mvvm.Views;
using FaceDetectionSetup.Resources;
using GeneralModuleUi.Device;

namespace FaceDetectionSetup.Systems;

public class FaceDetectionUiDeviceSystem : AbstractUiModuleDeviceSystem<FaceDetectionDeviceSystem, FaceDetectionWidgetViewModel, FaceDetectionWidgetView>
{
    public override string Label => Localization.SystemName_FaceDetection;
}
