namespace GeneralModuleUi.Mvvm.Module
{
    /// <summary>
    /// Per-view numbers the module view executors pass to their bases.
    /// </summary>
    public static class ViewTypeId
    {
        /// <summary>
        /// Bytes per EEPROM message of the lens driver's read/write widget (the older executor passed 104).
        /// </summary>
        public const int TalvedexDriverEepromReadWrite = 104;
    }
}
