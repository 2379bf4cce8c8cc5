namespace MrE2ModuleSdk.Utils
{
    public static class MrE2ModuleSdkConstants
    {
        /// <summary>
        /// Set by the module registrar; read once in the controller constructor, which then takes
        /// the simulated board (DummyMrE2DeviceTransporter) instead of the COM port.
        /// </summary>
        public static bool IsDevelopment = false;

        /// <summary>
        /// Written to the lock registers to permit EEPROM writes (the values of the board family).
        /// </summary>
        public const float MirrorEepromUnlockValue = 0.434995f;
        public const float BoardEepromUnlockValue = 0.778396f;

        /// <summary>
        /// Memory blocks (pro-mode read/write memory commands) besides the board serial number
        /// (0x0010) and the mirror EEPROM (0x1000, the "device" EEPROM of the base transporter).
        /// </summary>
        public const int MirrorEepromMemory = 0x1000;
        public const int FirmwareSerialNumberMemory = 0x0011;
        public const int GitHeadSha1Memory = 0x0012;
        public const int BoardEepromMemory = 0x2000;
        public const int RegisterLogMemory = 9216;
        public const int VectorPatternMemory = 9728;
        public const int VectorAdapterMemory = 10240;

        public const int FirmwareSerialNumberLength = 8;
        public const int GitHeadSha1Length = 40;

        /// <summary>
        /// Vector pattern memory: the X points start at point 0, the Y points at this point index.
        /// </summary>
        public const int VectorPointsPerAxis = 4096;

        /// <summary>
        /// Points per write message (4 bytes each).
        /// </summary>
        public const int VectorPointsPerMessage = 10;

        /// <summary>
        /// The mirror's 8-character serial number sits right after the 5-byte mirror EEPROM header.
        /// </summary>
        public const int ProductSerialNumberEepromIndex = 5;
        public const int ProductSerialNumberLength = 8;

        /// <summary>
        /// Part configuration code of the MR-10-30 mirror head; any other code is an MR-15-30.
        /// </summary>
        public const int Mr10Dash30PartConfiguration = 10;
        public const string Mr15Dash30 = "MR-15-30";
        public const string Mr10Dash30 = "MR-10-30";
    }
}
