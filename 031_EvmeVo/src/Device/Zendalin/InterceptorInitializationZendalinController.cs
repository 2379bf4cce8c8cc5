/*
 * Wraps the injected Zendalin controller and forwards each controller call to it. It decides by
 * product id whether a port carries a Zendalin board. Unity must inject the source controller
 * before it is used.
 */
using GeneralModuleCore.Device.Gardasoft;
using GeneralModuleCore.Usb;
using log4net;
using log4net.Config;
using LorsaLix.Device;
using Unity;
using LorsaLix.Dtos;


namespace EvmeVo.Device.Zendalin
{
    /// <summary>
    /// Decides whether a serial port carries a Zendalin board.
    /// </summary>
    public class InterceptorInitializationZendalinController : IInterceptorInitializationZendalinController
    {
        private IInitializationZendalinDeviceController _sourceController;

        public bool IsSupportedController(IDevicePort device)
        {
            // Ports with product id A31E are accepted without being opened.
            if (device.Pid == "A31E")
                return true;

            var isSupportedController = false;

            // Ids 6001 and EA60 are shared with the Gardasoft interceptor, so here a real connect
            // decides. The port is then disconnected with cleanup, which in the Zendalin
            // controller returns the board to simple mode.
            if (device.Pid == "6001" || device.Pid == "EA60")
            {
                isSupportedController = Connect(device);
                Disconnect(cleanUp: true);
            }

            return isSupportedController;
        }
        [Dependency]
        public IInitializationZendalinDeviceController SourceController
        {
            set => _sourceController = value;
        }

        public ElectronicProperties ElectronicsType => _sourceController.ElectronicsType;

        public bool Connect(IDevicePort port)
        {
            return _sourceController.Connect(port);
        }

        public void Disconnect(bool cleanUp)
        {
            _sourceController.Disconnect(cleanUp);
        }

        public bool IsConnected()
        {
            return _sourceController.IsConnected();
        }

        public bool Reconnect()
        {
            return _sourceController.Reconnect();
        }

        public void CleanUpDevice()
        {
            _sourceController.CleanUpDevice();
        }
    }
}
