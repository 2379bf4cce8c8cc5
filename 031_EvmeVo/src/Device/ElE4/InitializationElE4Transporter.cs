/*
 * ElE4 transporter that creates its own InitializationElE4Driver and exposes the base
 * start-message call through the interface.
 */
namespace EvmeVo.Device.ElE4
{
    public class InitializationElE4Transporter: GeneralModuleCore.Device.ElE4.AbstractElE4GeneralTransporter<IInitializationElE4Driver>, IInitializationElE4Transporter
    {
        public InitializationElE4Transporter()
        {
            Driver = new InitializationElE4Driver();
        }

        bool IInitializationElE4Transporter.SendStartMessage()
        {
            return base.SendStartMessage();
        }
    }
}
