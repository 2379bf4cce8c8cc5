/*
 * Adds locked command sends to the base driver, from raw bytes or text, with or without an
 * expected response length.
 */
namespace LorsaLix.Device;

public interface IElE4GeneralDeviceDriver : IDeviceDriver
{
    byte[] SendCommandWithResponseLocked(byte[] message, int responseLength);

    byte[] SendCommandWithResponseLocked(string command, int responseLength);

    void SendCommandWithNoResponseLocked(string command);
}
