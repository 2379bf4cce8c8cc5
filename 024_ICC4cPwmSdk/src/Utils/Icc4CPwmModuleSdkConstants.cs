/*
 * Holds shared SDK settings: the development switch, the driver labels, and the temperature,
 * EEPROM and Ethernet values.
 */
namespace ICC4cPwmSdk.Utils
{
    public static class Icc4CPwmModuleSdkConstants
    {
        /// <summary>
        /// A mutable field rather than a const. It is read when a controller is constructed, so it
        /// must be set before then to select the dummy transporter.
        /// </summary>
        public static bool IsDevelopment = false;
        
        public const string Icc4CDriver = "ICC-4c";
        public const string PwmDriver = "PWM";
        
        public const int TemperatureReadoutInterval = 2000;
        public const double DeviceTemperatureCooldown = 10;

        /// <summary>
        /// Bytes per float value in the board's memory.
        /// </summary>
        public const int FloatSize = 4;

        public const float DeviceEepromUnlockValue = 0.434995f;
        public const float BoardEepromUnlockValue = 0.778396f;

        public static class EthernetConstants
        {
            public const int ConnectionTimeout = 3000;
            public const int EthernetReadTimeout = 2000;
            public const int NumberOfRetries = 2;
            public const int ReconnectAttempts = 1;
        }
    }
}
