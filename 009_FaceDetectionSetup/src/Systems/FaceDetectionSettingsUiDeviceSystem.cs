/*
 * Pairs the settings device system (Id 2) with the settings view model and view, under a localized
 * name taken from the resources.
 */
using FaceDetectionSetup.Mvvm.ViewModels;
using FaceDetectionSetup.Mvvm.Views;
using FaceDetectionSetup.Mvvm.Models;
using FaceDetectionSetup.Resources;
using GeneralModuleUi.Device;

namespace FaceDetectionSetup.Systems;

public class FaceDetectionSettingsUiDeviceSystem : AbstractUiModuleDeviceSystem<FaceDetectionSettingsDeviceSystem, FaceDetectionSettingsViewModel, FaceDetectionSettingsView>
{
    public override string Label => Localization.SystemName_FaceDetectionSettings;
}
