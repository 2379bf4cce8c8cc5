/*
 * Wraps the injected ElE4 controller and forwards every controller call to it unchanged. It adds a
 * probe that decides whether a port holds an ElE4 device. Unity must inject the source controller
 * before any call, because every member dereferences it.
 */
using GeneralModuleCore.Device.ElE4;
using GeneralModuleCore.Usb;
using log4net;
using log4net.Config;
using LorsaLix.Device;
using Unity;
using LorsaLix.Dtos;

namespace EvmeVo.Device.ElE4
{
    public class InterceptorInitializationElE4Controller : IInterceptorInitializationElE4Controller
    {
        private IInitializationElE4Controller _sourceController;

        [Dependency]
        public IInitializationElE4Controller SourceController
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

        public bool IsSupportedController(IDevicePort device)
        {
            var isSupportedController = false;

            // Only the product id string 2018 is probed; any other id returns false without
            // touching the port. A probe connects through the source controller, then disconnects
            // with cleanup whether or not the connect succeeded, so the port ends up closed.
            if (device.Pid == "2018")
            {
                isSupportedController = Connect(device);
                Disconnect(cleanUp: true);
            }

            return isSupportedController;
        }
    }
}
