/*
 * Camera-properties device system identified by the fixed Id 2; it holds no state.
 */
using LorsaLix.Device;
using GeneralModuleCore.Dtos;
using OpenCvSharp;

namespace GenICamModuleSdk.Device.Systems
{
    public class CameraPropertiesDeviceSystem :IDeviceSystem
    {
        public long Id => 2;
        public CameraPropertiesDeviceSystem()
        {
            
        }
    }
}
