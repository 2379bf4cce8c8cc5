using System;
using System.Collections.Generic;
using LorsaLix.Device;
using LorsaLix.Dtos;
using MrE2ModuleSdk.Device.Registers;

namespace MrE2ModuleSdk.Device
{
    /// <summary>
    /// Register and memory access to one MR-E-2 board; the controller builds every function of
    /// the board on these.
    /// </summary>
    public interface IMrE2DeviceTransporter : IDeviceTransporter
    {
        bool ChangeModeToPro();
        bool ChangeModeToSimple();
        bool GoToDfuMode();
        int GetBoardFirmwareId();
        int GetBoardFirmwareBranch();
        char GetBoardFirmwareType();
        int GetBoardFirmwareMajorVersion();
        int GetBoardFirmwareMinorVersion();
        int GetBoardFirmwareRevisionVersion();
        int GetBoardFirmwareBuildVersion();
        int GetEepromVersion();
        IDeviceErrorState[] GetDeviceErrorStates();
        void ResetErrorFlags();

        /// <summary>
        /// Reads the registers in one message, in the given order.
        /// </summary>
        List<KeyValuePair<EmrE2Registers, ValueType>> GetRegisters(params EmrE2Registers[] registers);

        /// <summary>
        /// Writes the registers in one message, so the board applies them together.
        /// </summary>
        void SetRegisters(params KeyValuePair<EmrE2Registers, ValueType>[] registers);

        byte[] GetMemoryBytes(int memory, int index, int length);
        void SetMemoryBytes(int memory, int index, byte[] bytes);
    }
}
