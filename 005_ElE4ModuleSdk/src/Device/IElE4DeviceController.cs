/*
 * Adds ElE4 lens operations to the generic controller contract: mode selection plus focal-power
 * setting, reading and limits.
 */
using ElE4ModuleSdk.Dtos;
using LorsaLix.Device;

namespace ElE4ModuleSdk.Device
{
    public interface IElE4DeviceController : ISpecificDeviceController
    {
        void SetMode(EElE4Mode mode);
        void SetDiopter(float value);
        FocalPowerLimits GetMinimumMaximumFocalPower();
        float GetDiopter();
    }
}
