/*
 * Concrete ElE4 driver that exposes the base class's locked send methods only through explicit
 * IElE4GeneralDeviceDriver implementations, each a direct forward.
 */
using GeneralModuleCore.Device.ElE4;
using LorsaLix.Device;
using System;

namespace ElE4ModuleSdk.Device
{
    public class ElE4DeviceDriver : AbstractElE4DeviceDriver, IElE4DeviceDriver
    {
        /// <summary>
        /// Empty body: exceptions passed here are discarded.
        /// </summary>
        protected override void LogException(Exception exception)
        {
        }

        #region IElE4GeneralDeviceDriver

        /// <summary>
        /// Reached only through a cast to the interface, as ElE4DeviceTransporter does.
        /// </summary>
        byte[] IElE4GeneralDeviceDriver.SendCommandWithResponseLocked(byte[] message, int responseLength)
        {
            return SendCommandWithResponseLocked(message, responseLength);
        }

        byte[] IElE4GeneralDeviceDriver.SendCommandWithResponseLocked(string command, int responseLength)
        {
            return SendCommandWithResponseLocked(command, responseLength);
        }

        void IElE4GeneralDeviceDriver.SendCommandWithNoResponseLocked(string command)
        {
            SendCommandWithNoResponseLocked(command);
        }

        #endregion
    }
}
