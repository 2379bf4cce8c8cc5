namespace MrEModuleSdk.Dto
{
    /// <summary>
    /// Mirror axis: X (horizontal) is the board's channel 0, Y (vertical) channel 1.
    /// </summary>
    public enum EAxis
    {
        X = 0,
        Y = 1
    }
}
