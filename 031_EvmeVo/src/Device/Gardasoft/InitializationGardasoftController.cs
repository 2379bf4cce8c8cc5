/*
 * Gardasoft discovery chain. The interceptor filters ports by product id and forwards to
 * InitializationGardasoftController. That controller connects through the injected transporter and
 * reads the firmware version and serial number to build ElectronicsType. The transporter is either
 * the hardware one, which creates an InitializationGardasoftDeviceDriver, or the simulated one
 * with fixed answers; container registration decides which is used. The driver only adds exception
 * logging and forwards the interface's command calls to its base.
 */
using System;
using log4net;
using LorsaLix.Device;
using Unity;
using LorsaLix.Dtos;

namespace EvmeVo.Device.Gardasoft
{
    /// <summary>
    /// Simulated transporter: connection state is a flag, and the firmware and serial strings are
    /// fixed and non-null, so the controller's Connect always succeeds with it.
    /// </summary>
    public class DummyInitializationGardasoftTransporter : IInitializationGardasoftTransporter
    {
        private bool _connected = false;

        public bool Connect(IDevicePort port)
        {
            // The assignment expression sets the flag and returns its new value, true.
            return _connected = true;
        }

        public void Disconnect()
        {
            _connected = false;
        }

        public bool IsConnected()
        {
            return _connected;
        }

        public bool Reconnect()
        {
            return _connected = true;
        }

        public string GetElectronicSerialNumber()
        {
            return "SNAB75369";
        }

        public string GetFirmwareVersion()
        {
            return "CL190 (HW01) V001";
        }
    }

    public class InitializationGardasoftTransporter : GeneralModuleCore.Device.Gardasoft.AbstractGardasoftGeneralTransporter<IInitializationGardasoftDeviceDriver>, IInitializationGardasoftTransporter
    {
        public InitializationGardasoftTransporter()
        {
            // The transporter creates its own driver and assigns it to the inherited Driver
            // property.
            Driver = new InitializationGardasoftDeviceDriver();
        }

        /// <summary>
        /// Explicit implementation, so an interface call reaches the base firmware query.
        /// </summary>
        string IInitializationGardasoftTransporter.GetFirmwareVersion()
        {
            return base.GetFirmwareVersion();
        }
    }

    public class InterceptorInitializationGardasoftController : IInterceptorInitializationGardasoftController
    {
        private IInitializationGardasoftController _sourceController;

        [Dependency]
        public IInitializationGardasoftController SourceController
        {
            set => _sourceController = value;
        }

        public bool IsSupportedController(IDevicePort device)
        {
            var isSupportedController = false;

            // Only product ids 6001 and EA60 are probed, and the Zendalin interceptor probes the
            // same two ids. The port is disconnected with cleanup after each probe, so it ends up
            // closed either way.
            if (device.Pid == "6001" || device.Pid == "EA60")
            {
                isSupportedController = Connect(device);
                Disconnect(cleanUp: true);
            }

            return isSupportedController;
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

    /// <summary>
    /// Builds ElectronicsType from the firmware version and serial number read through the injected
    /// transporter.
    /// </summary>
    public class InitializationGardasoftController : IInitializationGardasoftController
    {
        [Dependency]
        public IInitializationGardasoftTransporter Transporter { private get; set; }

        public ElectronicProperties ElectronicsType { get; private set; }

        public bool Connect(IDevicePort port)
        {
            // Nothing has been opened yet, so a failed connect needs no undo.
            if (!Transporter.Connect(port))
                return false;

            // Both values are read before any check. Only a missing firmware version counts as
            // failure, and in that case the transporter is disconnected before returning false.
            var fw = Transporter.GetFirmwareVersion();
            var sn = Transporter.GetElectronicSerialNumber();

            if (fw == null)
            {
                Transporter.Disconnect();
                return false;
            }

            // A null serial is stored as NoSerialNumber, so a device that reports firmware but no
            // serial still connects successfully.
            ElectronicsType = new ElectronicProperties(new ElectronicType("Gardasoft-Driver", null),
                sn ?? "NoSerialNumber");

            return true;
        }

        /// <summary>
        /// CleanUpDevice is empty here, so both values of cleanUp end in the same transporter
        /// disconnect.
        /// </summary>
        public void Disconnect(bool cleanUp)
        {
            if (cleanUp)
                CleanUpDevice();

            Transporter.Disconnect();
        }

        public bool IsConnected()
        {
            return Transporter.IsConnected();
        }

        public bool Reconnect()
        {
            return Transporter.Reconnect();
        }

        /// <summary>
        /// Empty, so the cleanUp flag on Disconnect has no effect for this controller.
        /// </summary>
        public void CleanUpDevice()
        {
        }
    }

    public class InitializationGardasoftDeviceDriver : GeneralModuleCore.Device.Gardasoft.AbstractGardasoftGeneralDriver, IInitializationGardasoftDeviceDriver
    {
        /// <summary>
        /// Inside the static initializer the DeclaringType is this class, so the logger is named
        /// after it.
        /// </summary>
        protected static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        protected override void LogException(Exception exception)
        {
            Logger.Error(exception);
        }

        /// <summary>
        /// Explicit implementations that forward interface calls to the base methods of the same
        /// name.
        /// </summary>
        string IGardasoftGeneralDeviceDriver.SendCommandWithResponseLocked(string command)
        {
            return base.SendCommandWithResponseLocked(command);
        }

        void IGardasoftGeneralDeviceDriver.SendCommandWithNoResponseLocked(string command)
        {
            base.SendCommandWithNoResponseLocked(command);
        }
    }
}
