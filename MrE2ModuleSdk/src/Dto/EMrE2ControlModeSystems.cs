namespace MrE2ModuleSdk.Dto
{
    /// <summary>
    /// Control mode of an axis, written to the board as this value: direct current drive, the
    /// optical-feedback PID loop, the angle PID loop, or resonant amplitude control.
    /// </summary>
    public enum EMrE2ControlModeSystems
    {
        Disp = 0,
        Torque = Disp,
        OpenLoop = 1,
        Velocity = OpenLoop,
        AngleClosedLoop = 2,
        Position = AngleClosedLoop,
        ResonantAmplitude = 3
    }
}
