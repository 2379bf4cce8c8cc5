namespace GeneralModuleCore.Dtos
{
    /// <summary>
    /// Unit in which a board reads the values of a vector pattern; written to the board as its
    /// integer value.
    /// </summary>
    public enum EUnitType
    {
        Current = 0,
        Angle = 1,
        OpticalFeedback = 2,
        AngleArcSecond = 3,
        MilliMeter = 4
    }
}
