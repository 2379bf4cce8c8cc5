namespace MrE2ModuleSdk.Dto
{
    /// <summary>
    /// Signal generator shape, written to the board as this value.
    /// </summary>
    public enum EWaveformShape
    {
        Sin = 0,
        Triangular = 1,
        Square = 2,
        Sawtooth = 3
    }
}
