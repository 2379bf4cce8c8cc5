/*
 * ElE4 driver for the initialization transporter: it sends base-class exceptions to a log4net
 * logger and exposes the base's send methods through the general ElE4 driver interface.
 */
using System;
using log4net;
using LorsaLix.Device;

namespace EvmeVo.Device.ElE4
{
    public class InitializationElE4Driver : GeneralModuleCore.Device.ElE4.AbstractElE4DeviceDriver, IInitializationElE4Driver
    {
        /// <summary>
        /// Inside a static initializer GetCurrentMethod's DeclaringType is this class, so the
        /// logger is named after it.
        /// </summary>
        protected static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

        protected override void LogException(Exception exception)
        {
            Logger.Error(exception);
        }

        /// <summary>
        /// Explicit interface implementations: each forwards to the base method of the same name
        /// and is reachable only through an interface reference.
        /// </summary>
        byte[] IElE4GeneralDeviceDriver.SendCommandWithResponseLocked(byte[] message, int responseLength)
        {
            return base.SendCommandWithResponseLocked(message, responseLength);
        }

        byte[] IElE4GeneralDeviceDriver.SendCommandWithResponseLocked(string command, int responseLength)
        {
            return base.SendCommandWithResponseLocked(command, responseLength);
        }

        void IElE4GeneralDeviceDriver.SendCommandWithNoResponseLocked(string command)
        {
            base.SendCommandWithNoResponseLocked(command);
        }
    }
}
