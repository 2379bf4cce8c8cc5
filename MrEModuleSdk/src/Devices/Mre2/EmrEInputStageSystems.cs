namespace MrEModuleSdk.Devices.Mre2
{
    /// <summary>
    /// Input stage of an axis. Disabled: no signal source drives the axis; it follows the angle written by
    /// WriteInputSignalAngle.
    /// </summary>
    public enum EmrEInputStageSystems
    {
        Disabled
    }
}
