/*
 * Extends the device transporter contract with two mode-switch calls that return bool and one call
 * that returns the board firmware id as an int.
 */
using LorsaLix.Device;

namespace EvmeVo.Device.Kummenberg
{
    public interface IInitializationKummenbergTransporter :  IDeviceTransporter
    {
        bool ChangeModeToPro();
        bool ChangeModeToSimple();
        
        int GetBoardFirmwareId();
    }
}
