namespace MrEModuleSdk.Devices.Mre2
{
    /// <summary>
    /// Control mode of an axis: AngleControlMode is the closed angle PID loop.
    /// </summary>
    public enum EMrEControlModeSystems
    {
        AngleControlMode
    }
}
