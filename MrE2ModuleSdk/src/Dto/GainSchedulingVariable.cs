namespace MrE2ModuleSdk.Dto
{
    /// <summary>
    /// Variable a PID loop schedules its gains on, as the board's selector code (int register).
    /// </summary>
    public enum GainSchedulingVariable
    {
    }
}
