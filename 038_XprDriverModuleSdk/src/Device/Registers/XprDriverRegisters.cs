/*
 * Maps the XPR driver registers to their numeric addresses, with channel 0 and channel 1 variants
 * of the vector playback registers. The Description attribute records the value type each register
 * holds: "int", "float" or "int[]".
 */
using System.ComponentModel;

namespace XprDriverModuleSdk.Device.Registers;

public enum XprDriverRegisters
{
    [Description("int")]
    DeviceTemperature = 8704,
    [Description("int[]")]
    VectorPatternMemory = 9728,
    
    /// <summary>
    /// The input stage registers take a system ID as their value:
    /// WriteInputSystemStageArbitraryVector writes 104 or 105 here, not an address.
    /// </summary>
    [Description("int")]
    InputSignalStageSystemChannel0 = 16384,
    [Description("int")]
    InputSignalStageSystemChannel1 = 16389,
    [Description("int")]
    SystemIdS1ArbitraryVectorChannel0 = 104,
    
    [Description("int")] Ism005VpuUnitChannel0 = 26624,
    [Description("int")] Ism005VpuRunChannel0 = 26625,
    [Description("int")] Ism005VpuStartIndexChannel0 = 26626,
    [Description("int")] Ism005VpuEndIndexChannel0 = 26627,
    [Description("float")] Ism005VpuFrequencyChannel0 = 26628,
    [Description("float")] Ism005VpuMinimumFrequencyChannel0 = 26629,
    [Description("float")] Ism005VpuMaximumFrequencyChannel0 = 26630,
    [Description("int")] Ism005VpuRegCntChannel0 = Ism005VpuMinimumFrequencyChannel0,
    
    [Description("int")]
    SystemIdS1ArbitraryVectorChannel1 = 105,
    
    /// <summary>
    /// Channel 1's block sits 256 above channel 0's (26880 − 26624), with members in the same
    /// order.
    /// </summary>
    [Description("int")] Ism005VpuUnitChannel1 = 26880,
    [Description("int")] Ism005VpuRunChannel1 = 26881,
    [Description("int")] Ism005VpuStartIndexChannel1 = 26882,
    [Description("int")] Ism005VpuEndIndexChannel1 = 26883,
    [Description("float")] Ism005VpuFrequencyChannel1 = 26884,
    [Description("float")] Ism005VpuMinimumFrequencyChannel1 = 26885,
    [Description("float")] Ism005VpuMaximumFrequencyChannel1 = 26886,
    [Description("int")] Ism005VpuRegCntChannel1 = Ism005VpuMinimumFrequencyChannel1,
    
    /// <summary>
    /// The lock register is typed float; unlocking writes
    /// XprDriverSdkConstants.MirrorEepromUnlockValue and locking writes 0.
    /// </summary>
    [Description("float")]
    MirrorEepromLock = 8458,
    [Description("int")]
    ReparseEeprom = 8459,
}
