namespace MrEModuleSdk.Dto
{
    /// <summary>
    /// Operation mode of an MR-E-3 board; in position control the mirror follows the angle written to it.
    /// </summary>
    public enum EOperationMode
    {
        POSITION_CONTROL
    }
}
