/*
 * Live-view device system identified by the fixed Id 1, holding no state.
 */
using LorsaLix.Device;
using GeneralModuleCore.Dtos;
using OpenCvSharp;

namespace GenICamModuleSdk.Device.Systems
{
    public class LiveViewDeviceSystem : IDeviceSystem
    {
        public long Id => 1;

        public LiveViewDeviceSystem()
        {
            
        }
    }
}
