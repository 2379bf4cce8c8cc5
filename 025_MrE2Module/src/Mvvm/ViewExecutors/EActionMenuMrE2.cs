namespace MrE2Module.Mvvm.ViewExecutors
{
    /// <summary>
    /// Context menu item ids of the snapshot manager widget.
    /// </summary>
    public enum EActionMenuMrE2SnapshotManager
    {
        Snapshots_Save = 0,
        Snapshots_ReadValuesFromDevice = 1,
        Action_Import = 2,
        Action_Export = 3
    }

    /// <summary>
    /// Context menu item ids of the electronics temperature widget (the mirror widget reads on id 0 too).
    /// </summary>
    public enum EActionMenuMrE2Temperature
    {
        TemperatureSensorElectronics_ReadValuesFromDevice = 0
    }
}
