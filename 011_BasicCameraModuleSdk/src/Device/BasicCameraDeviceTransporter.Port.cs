using LorsaLix.Device;

namespace BasicCameraModuleSdk.Device
{
    public partial class BasicCameraDeviceTransporter
    {
        /// <summary>
        /// The port id is the camera index.
        /// </summary>
        public bool Connect(IDevicePort port)
        {
            return Connect(port.Id);
        }
    }
}
