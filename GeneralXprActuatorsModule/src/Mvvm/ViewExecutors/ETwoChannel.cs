namespace GeneralXprActuatorsModule.Mvvm.ViewExecutors
{
    /// <summary>
    /// The two channels (axes) of a two-axis XPR actuator.
    /// </summary>
    public enum ETwoChannel
    {
        One,
        Two
    }
}
