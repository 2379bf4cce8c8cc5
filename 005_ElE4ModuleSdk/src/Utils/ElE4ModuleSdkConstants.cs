/*
 * Collects ElE4 default limits and the command table, one ElE4CommandType per operation. Each
 * entry gives a display name, a command string, an integer reply length and a further string. Get
 * and set variants of the same setting usually differ only by r versus w in the command string.
 * Many setters carry a length of 0.
 */
using GeneralModuleCore.Dtos;
using GeneralModuleCore.Resources;

namespace ElE4ModuleSdk.Utils
{
    public static class ElE4ModuleSdkConstants
    {
        public static bool IsDevelopment = false;
        public const short DefaultDriftGain = 100;
        /// <summary>
        /// Degrees; GetMinimumMaximumFocalPower scales them by 16 through EncodeTemperature, so 20
        /// is sent as 320 and 45 as 720.
        /// </summary>
        public const short DefaultTemperatureLimitMin = 20;
        public const short DefaultTemperatureLimitMax = 45;

        public static class Commands
        {
            /// <summary>
            /// These three reuse shared definitions from GeneralModuleCoreConstants; every later
            /// entry is built here.
            /// </summary>
            public static readonly ElE4CommandType Handshake = GeneralModuleCoreConstants.ElE4Constants.Handshake;
            public static readonly ElE4CommandType GetDriverSerialNumber = GeneralModuleCoreConstants.ElE4Constants.GetDriverSerialNumber;
            public static readonly ElE4CommandType GetFirmwareType = GeneralModuleCoreConstants.ElE4Constants.GetFirmwareType;
            /// <summary>
            /// Lengths written as 5 + n are plain sums, 13 here.
            /// </summary>
            public static readonly ElE4CommandType GetLensSerialNumber = new ElE4CommandType("Get Lens Serial Number", "X", 5 + 8, "X");
            public static readonly ElE4CommandType GetFirmwareVersion = new ElE4CommandType("Get Driver Version", "Vd", 5 + 6, "V");
            public static readonly ElE4CommandType GetFirmwareBranch = new ElE4CommandType("Get Firmware Branch", "F", 6, "F");
            public static readonly ElE4CommandType GetFirmwarePartNumber = new ElE4CommandType("Get Firmware Part Number", "J", 8, "J");
            /// <summary>
            /// The legacy temperature reads use two-letter command strings; the two at the end of
            /// the table use three.
            /// </summary>
            public static readonly ElE4CommandType GetTemperatureLegacyA = new ElE4CommandType("Get Temperature", "TA", 9, "TA");
            public static readonly ElE4CommandType GetTemperatureLegacyB = new ElE4CommandType("Get Temperature 2", "BA", 9, "BA");
            public static readonly ElE4CommandType GetActualPosition = new ElE4CommandType("Get Actual Position", "GHA", 9, "GHA");
            public static readonly ElE4CommandType GetAnalogInput = new ElE4CommandType("Get Analog Input", "GAA", 9, "GAA");
            /// <summary>
            /// The mode setters share the Mw?A shape with a different third letter; SetMode picks
            /// only SetCurrentMode or SetFocalPowerMode.
            /// </summary>
            public static readonly ElE4CommandType SetAnalogMode = new ElE4CommandType("Set Analog Mode", "MwAA", 7, "MAA");
            public static readonly ElE4CommandType SetCurrentMode = new ElE4CommandType("Set Current Mode", "MwDA", 7, "MDA");
            /// <summary>
            /// Its length, 5 + 7 = 12, exceeds the 7 of the signal-mode setters.
            /// </summary>
            public static readonly ElE4CommandType SetFocalPowerMode = new ElE4CommandType("Set Focal Power Controlled Mode", "MwCA", 5 + 7, "MCA");
            public static readonly ElE4CommandType SetRectangularMode = new ElE4CommandType("Set Rectangluar Signal Mode", "MwQA", 7, "MQA");
            public static readonly ElE4CommandType SetSinusoidalMode = new ElE4CommandType("Set Sinusoidal Signal Mode", "MwSA", 7, "MSA");
            public static readonly ElE4CommandType SetTriangularMode = new ElE4CommandType("Set Triangular Signal Mode", "MwTA", 7, "MTA");
            public static readonly ElE4CommandType SetPositionControlledMode = new ElE4CommandType("Set Position Controlled Mode", "MwHA", 11, "MHA");
            /// <summary>
            /// Despite the name, this is what GetMinimumMaximumFocalPower sends: the temperature
            /// limits go out as payload, and the focal-power limits are read from bytes 3–6 of the
            /// 11-byte reply.
            /// </summary>
            public static readonly ElE4CommandType SetTemperatureLimits = new ElE4CommandType("Set Temperature Limits", "PwTA", 11, "PT");
            public static readonly ElE4CommandType SetCurrent = new ElE4CommandType("Set Current", "Aw", 0, "");
            public static readonly ElE4CommandType GetCurrent = new ElE4CommandType("Get Current", "Ar", 7, "A");
            public static readonly ElE4CommandType SetDesiredPosition = new ElE4CommandType("Set Desired Position", "PwHA", 0, "");
            /// <summary>
            /// SetDiopter sends this with a four-byte payload; its length is 0, yet the send still
            /// goes through the response-returning call.
            /// </summary>
            public static readonly ElE4CommandType SetFocalPower = new ElE4CommandType("Set Focal Power", "PwDA", 0, "");
            public static readonly ElE4CommandType SetUpperCurrentSwingLimit = new ElE4CommandType("Set Upper Current Swing Limit", "PwUA", 0, "");
            public static readonly ElE4CommandType SetLowerCurrentSwingLimit = new ElE4CommandType("Set Lower Current Swing Limit", "PwLA", 0, "");
            public static readonly ElE4CommandType SetFrequency = new ElE4CommandType("Set Frequency", "PwFA", 0, "");
            /// <summary>
            /// Paired with SetFrequency by swapping w for r in the command string.
            /// </summary>
            public static readonly ElE4CommandType GetFrequency = new ElE4CommandType("Get Frequency", "PrFA", 11, "PFA");
            /// <summary>
            /// GetDiopter sends this and decodes bytes 2–3 of the 8-byte reply.
            /// </summary>
            public static readonly ElE4CommandType GetFocalPower = new ElE4CommandType("Get Focal Power", "PrDA", 8, "PD");
            public static readonly ElE4CommandType GetDesiredPosition = new ElE4CommandType("Get Desired Position", "PrHA", 8, "PH");
            public static readonly ElE4CommandType GetUpperCurrentSwingLimit = new ElE4CommandType("Get Upper Current Swing Limit", "PrUA", 9, "PUA");
            public static readonly ElE4CommandType GetLowerCurrentSwingLimit = new ElE4CommandType("Get Lower Current Swing Limit", "PrLA", 9, "PLA");
            public static readonly ElE4CommandType SetMaxOutputCurrent = new ElE4CommandType("Set Maximum Output Current", "CwMA", 0, "");
            public static readonly ElE4CommandType SetUpperSoftwareLimit = new ElE4CommandType("Set Upper Software Limit", "CwUA", 0, "");
            public static readonly ElE4CommandType SetLowerSoftwareLimit = new ElE4CommandType("Set Lower Software Limit", "CwLA", 0, "");
            public static readonly ElE4CommandType GetMaxOutputCurrent = new ElE4CommandType("Get Maximum Output Current", "CrMA", 9, "CMA");
            public static readonly ElE4CommandType GetUpperSoftwareLimit = new ElE4CommandType("Get Upper Software Limit", "CrUA", 9, "CUA");
            public static readonly ElE4CommandType GetLowerSoftwareLimit = new ElE4CommandType("Get Lower Software Limit", "CrLA", 9, "CLA");
            public static readonly ElE4CommandType EEPROMWrite = new ElE4CommandType("Write To EEPROM", "Z", 4, "");
            /// <summary>
            /// Length 256 + 3 = 259.
            /// </summary>
            public static readonly ElE4CommandType EEPROMRead = new ElE4CommandType("Read EEPROM", "D", 256 + 3, "");
            public static readonly ElE4CommandType Reset = new ElE4CommandType("Reset Into Boot Mode", "RESET", 0, "");
            public static readonly ElE4CommandType NoDemo = new ElE4CommandType("Set Demo Mode", "NODEMO", 8, "yessir");
            /// <summary>
            /// Set and get drift gain differ in length, 11 versus 8.
            /// </summary>
            public static readonly ElE4CommandType SetDriftGain = new ElE4CommandType("Set Drift Gain", "Ow", 5 + 6, "Ow");
            public static readonly ElE4CommandType GetDriftGain = new ElE4CommandType("Get Drift Gain", "Or", 8, "Or");
            /// <summary>
            /// The only entry with an empty command string.
            /// </summary>
            public static readonly ElE4CommandType ErrorCommand = new ElE4CommandType("Command Error Message", "", 6, "E");
            /// <summary>
            /// Its command string ends in fixed zeros, while SetSecondOrderDriftParameters shares
            /// its length of 10 and its fourth string.
            /// </summary>
            public static readonly ElE4CommandType GetSecondOrderDriftParameters = new ElE4CommandType("Get Second Order Drift Parameters", "OrD0000", 10, "OD");
            public static readonly ElE4CommandType SetSecondOrderDriftParameters = new ElE4CommandType("Set Second Order Drift Parameters", "OwD", 10, "OD");
            public static readonly ElE4CommandType GetStatus = new ElE4CommandType("Get Status Information", "Sr", 9, "S");
            /// <summary>
            /// Shares the display name Get Temperature with GetTemperatureLegacyA and
            /// GetTemperatureB, so only the command string tells them apart.
            /// </summary>
            public static readonly ElE4CommandType GetTemperatureA = new ElE4CommandType("Get Temperature", "TCA", 9, "TCA");
            public static readonly ElE4CommandType GetTemperatureB = new ElE4CommandType("Get Temperature", "TDA", 9, "TDA");
        }
    }
}
