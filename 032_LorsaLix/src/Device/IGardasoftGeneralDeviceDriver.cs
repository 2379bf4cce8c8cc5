/*
 * Adds locked text commands to the base driver, which either return a string reply or return
 * nothing.
 */
namespace LorsaLix.Device;

public interface IGardasoftGeneralDeviceDriver : IDeviceDriver
{
    string SendCommandWithResponseLocked(string command);
    void SendCommandWithNoResponseLocked(string command);
}
