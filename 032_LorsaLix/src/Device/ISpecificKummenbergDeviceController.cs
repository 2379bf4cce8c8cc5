namespace LorsaLix.Device
{
    public interface ISpecificKummenbergDeviceController : ISpecificDeviceController
    {
        /// <summary>
        /// Each method returns true only if the board accepted the request.
        /// </summary>
        bool GoToDfuMode();
        bool ChangeModeToPro();
        bool ChangeModeToSimple();
        /// <summary>
        /// Gets electronic serial number
        /// </summary>
        /// <returns>serial number</returns>
        string GetElectronicSerialNumber();
    }
}
