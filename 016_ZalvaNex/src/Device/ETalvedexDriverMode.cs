namespace ZalvaNex.Device;

/// <summary>
/// Operating mode of the driver; the value is the number the driver reports after "MD" in its
/// configuration and takes in the mode and waveform commands.
/// </summary>
public enum ETalvedexDriverMode
{
    Unknown = -1,
    Continuous = 0,
    Switched = 1,
    Analog = 2,
    OncePerTriggerWfStepPoints = 3,
    ContinuousWfStepPoints = 4,
    ContinuousWfSawTooth = 5,
    OncePerTriggerWfSawTooth = 6,
    ContinuouseWfSine = 7,
    OncePerTriggerWfSine = 8,
    ContinuousWfSquare = 9,
    OncePerTriggerWfSquare = 10,
    ContinuousWfSstaircase = 11,
    OncePerTriggerWfSstaircase = 12,
    ContinuousWfTriangle = 13,
    OncePerTriggerWfTriangle = 14,

    /// <summary>
    /// Other names callers use: the step-point modes run on the uploaded step table.
    /// </summary>
    ContinuousMode = Continuous,
    POINT_CONTINUOUS = ContinuousWfStepPoints,
    POINT_ONCE_PER_TRIGGER = OncePerTriggerWfStepPoints,
    ProgrammableSteps = ContinuousWfStepPoints,
    SquareWavePoints = OncePerTriggerWfStepPoints
}
