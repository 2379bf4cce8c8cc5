/*
 * Pairs the shared disconnected-device error with the interface for device errors and supplies its
 * localized message.
 */
using FenbeZa.Resources;
using ZalvaNex.Device.Errors;
using LorsaLix.Dtos;

namespace FenbeZa.Device.Errors;

public class DeviceIsDisconnectedDeviceError : DeviceIsDisconnected, IDeviceError
{
  public string ErrorMessage => Localization.DeviceError_DeviceIsDisconnected;
}
