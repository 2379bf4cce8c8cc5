using LorsaLix.Device;

namespace MrE2ModuleSdk.Device.Systems
{
    /// <summary>
    /// Systems of the MR-E-2 board and its mirror head. Ids chosen once in signal-chain order; the
    /// host's portfolio table shows 1, 2, 3, 5 for the board and 6, 7, 9, 10, 12, 14 for the mirror
    /// products (output conditioning, board EEPROM, EEPROM viewer and vector demo are not listed).
    /// </summary>
    public class InputSignalDeviceSystem : IDeviceSystem
    {
        public long Id => 1;
    }

    public class InputConditioningDeviceSystem : IDeviceSystem
    {
        public long Id => 2;
    }

    public class ControlModeDeviceSystem : IDeviceSystem
    {
        public long Id => 3;
    }

    public class OutputConditioningDeviceSystem : IDeviceSystem
    {
        public long Id => 4;
    }

    public class OutputSignalDeviceSystem : IDeviceSystem
    {
        public long Id => 5;
    }

    public class TemperatureSensorElectronicsDeviceSystem : IDeviceSystem
    {
        public long Id => 6;
    }

    public class TemperatureSensorMirrorDeviceSystem : IDeviceSystem
    {
        public long Id => 7;
    }

    public class BoardEepromReadWriteDeviceSystem : IDeviceSystem
    {
        public long Id => 8;
    }

    public class MirrorEepromReadWriteDeviceSystem : IDeviceSystem
    {
        public long Id => 9;
    }

    public class SnapshotManagerDeviceSystem : IDeviceSystem
    {
        public long Id => 10;
    }

    public class EepromViewerDeviceSystem : IDeviceSystem
    {
        public long Id => 11;
    }

    public class ActualStatusDeviceSystem : IDeviceSystem
    {
        public long Id => 12;
    }

    public class VectorPatternDemoDeviceSystem : IDeviceSystem
    {
        public long Id => 13;
    }

    public class EepromKeyValueDeviceSystem : IDeviceSystem
    {
        public long Id => 14;
    }
}
