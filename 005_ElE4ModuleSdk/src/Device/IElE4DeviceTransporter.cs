/*
 * Transporter contract behind the controller: firmware type lookup plus the lens operations, on
 * top of IDeviceTransporter.
 */
using ElE4ModuleSdk.Dtos;
using LorsaLix.Device;

namespace ElE4ModuleSdk.Device
{
    public interface IElE4DeviceTransporter : IDeviceTransporter
    {
        byte GetFirmwareType();
        FocalPowerLimits GetMinimumMaximumFocalPower();
        void SetDiopter(float value);
        void SetMode(EElE4Mode mode);
        float GetDiopter();
    }
}
