using Microsoft.Extensions.Logging;
using System;
using System.Reflection;
using GeneralModuleCore.Device.Talvedex;
using LorsaLix.Device;
using LorsaLix.Services;

namespace ZalvaNex.Device;

/// <summary>
/// TalvedexDeviceDriver is a driver class designed to handle communication with Talvedex devices.
/// It extends the AbstractTalvedexGeneralDriver and implements relevant interfaces to send commands and receive responses from the device.
/// - Includes a logger for recording exceptions reported by the base driver
/// </summary>
public class TalvedexDeviceDriver : AbstractTalvedexGeneralDriver, ITalvedexDeviceDriver
{
    /// <summary>
    /// One shared logger per type, named after this class through reflection on the static
    /// initializer.
    /// </summary>
    protected static readonly ILogger Logger = JalvinixLoggingFactory.CreateLogger(MethodBase.GetCurrentMethod()!.DeclaringType!);

    /// <summary>
    /// Explicit interface members expose the base class's locked send methods through the driver
    /// interface.
    /// </summary>
    string ITalvedexGeneralDeviceDriver.SendCommandWithResponseLocked(string command) => base.SendCommandWithResponseLocked(command);
    void ITalvedexGeneralDeviceDriver.SendCommandWithNoResponseLocked(string command) => base.SendCommandWithNoResponseLocked(command);

    /// <summary>
    /// Called by the base driver on a failed exchange; logs the runtime type name so subclasses are
    /// told apart.
    /// </summary>
    protected override void LogException(Exception exception)
    {
        Logger.LogError(exception, "Exception in {Component}. Message: {Message}", GetType().Name, exception.Message);
    }
}
