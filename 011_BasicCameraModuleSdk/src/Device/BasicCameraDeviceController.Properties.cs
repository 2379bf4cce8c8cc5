using GeneralModuleCore.Device.Properties;
using LorsaLix.Dtos;

namespace BasicCameraModuleSdk.Device
{
    public partial class BasicCameraDeviceController
    {
        /// <summary>
        /// Type and serial number (the camera index) as given to the constructor.
        /// </summary>
        public IProperty[] GetElectronicProperties()
        {
            return new IProperty[]
            {
                new ElectronicTypeProperty(ElectronicsType.Type.Type),
                new ElectronicSerialNumberProperty(ElectronicsType.SerialNumber)
            };
        }
    }
}
