/*
 * Device system with Id 2, which FaceDetectionSettingsUiDeviceSystem pairs with the settings view.
 */
using GeneralModuleUi.Device;
using LorsaLix.Device;

namespace FaceDetectionSetup.Systems;

public class FaceDetectionSettingsDeviceSystem : IDeviceSystem
{
    public long Id => 2;
}
