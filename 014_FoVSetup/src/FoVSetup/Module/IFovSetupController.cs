/*
 * Declares the read-only devices a FoV setup uses: a lens driver, a wide and a mirror GenICam
 * camera, and MrE2, MrE3 and ICC controllers. The resolver may supply null for any of the last
 * three.
 */
using ZalvaNex.Device;
using GeneralAutofocusSetup.Device;
using GenICamModuleSdk.Device;
using ICC4cPwmSdk.Device;
using MrEModuleSdk.Devices.Mre2;
using MrEModuleSdk.Devices.Mre3;
using LorsaLix.Dtos;

namespace FoVSetup.Module;

public interface IFovSetupController
{
    IGeneralSetupLensDriver LensDriver { get; }
    IGenICamDeviceController WideCamera { get; }
    IGenICamDeviceController MirrorCamera { get; }
    IMrE2DeviceController MrE2Controller { get; }
    IMrE3DeviceController MrE3Controller { get; }
    IIcc4CPwmDeviceController IccController { get; }
}
