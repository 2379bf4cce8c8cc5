namespace BelnoVia.Dto
{
    /// <summary>
    /// Ids of the platform's own systems (widgets not tied to a module); apart from the module system ids.
    /// </summary>
    public enum SystemStates : long
    {
        Properties = 0x0BBA,
        UpdateFirmware = 0x0BBB,
        RecoveryDevice = 0x0BBC
    }

    /// <summary>
    /// Context-menu actions of the recovery widget.
    /// </summary>
    public enum RecoveryWidgetStates
    {
        ReloadDevice = 1
    }
}
