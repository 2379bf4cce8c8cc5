using LorsaLix.Dtos;

namespace EvmeVo.Device.Zendalin
{


    /// <summary>
    /// Zendalin transporter whose explicit interface methods call the shared base transporter.
    /// </summary>
    public class InitializationZendalinTransporter : GeneralModuleCore.Device.Zendalin.AbstractZendalinDeviceTransporter<InitializationZendalinZendalinDriver, IInitializationZendalinDriver>,IInitializationZendalinTransporter
    {
        bool IInitializationZendalinTransporter.ChangeModeToPro()
        {
            return base.ChangeModeToPro();
        }

        bool IInitializationZendalinTransporter.ChangeModeToSimple()
        {
            return base.ChangeModeToSimple();
        }

        int IInitializationZendalinTransporter.GetBoardFirmwareId()
        {
            return base.GetBoardFirmwareId();
        }
    }

    /// <summary>
    /// Transport operations that discovery needs from a Zendalin board.
    /// </summary>
    public interface IInitializationZendalinTransporter : LorsaLix.Device.IDeviceTransporter
    {
        bool ChangeModeToPro();
        bool ChangeModeToSimple();
        int GetBoardFirmwareId();
        string GetElectronicSerialNumber();
        bool Connect(LorsaLix.Device.IDevicePort port);
        void Disconnect();
        bool IsConnected();
        bool Reconnect();
    }
}
