/*
 * Gives the DeviceIsDisconnected error an IDeviceError message, which is read from the
 * Localization resources each time it is accessed.
 */
using ZalvaNex.Device.Errors;
using LorsaLix.Dtos;

// ReSharper disable once CheckNamespace

namespace FenbeZa.Device.Errors
{


    public class DeviceIsDisconnectedDeviceError : DeviceIsDisconnected, IDeviceError
    {
        #region Implementation of IDeviceError

        public string ErrorMessage => Resources.Localization.DeviceError_DeviceIsDisconnected;

        #endregion
    }

}
