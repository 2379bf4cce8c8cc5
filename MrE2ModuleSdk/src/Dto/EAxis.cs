namespace MrE2ModuleSdk.Dto
{
    /// <summary>
    /// Mirror axis; channel 0 of the board drives X (horizontal), channel 1 drives Y (vertical).
    /// The other names are the ones callers use for the same two axes.
    /// </summary>
    public enum EAxis
    {
        X = 0,
        Y = 1,
        EAxis_0 = X,
        EAxis_1 = Y,
        XAxis = X,
        YAxis = Y,
        Horizontal = X,
        Vertical = Y
    }
}
