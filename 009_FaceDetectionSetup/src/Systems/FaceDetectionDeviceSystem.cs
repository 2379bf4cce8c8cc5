/*
 * Device system with Id 1, which FaceDetectionUiDeviceSystem pairs with the live widget.
 */
using GeneralModuleUi.Device;
using LorsaLix.Device;

namespace FaceDetectionSetup.Systems;

public class FaceDetectionDeviceSystem : IDeviceSystem
{
    public long Id => 1;
}
