/*
 * Adds locked byte-message sends to the base driver, with or without a response and a default
 * timeout of 500, plus switches to pro, simple or DFU mode.
 */
namespace LorsaLix.Device;

public interface IKummenbergDeviceDriver : IDeviceDriver
{
    bool SendMessageNoResponseLocked(byte[] message, int customTimeout = 500);
    byte[] SendMessageWithResponseLocked(byte[] message, int responseLength);
    bool ChangeModeToProLocked();
    bool ChangeModeToSimpleLocked();
    bool GoToDfuModeLocked();
}
