namespace ElE4ModuleSdk.Utils
{
    /// <summary>
    /// The values are the raw firmware-type bytes read from the device, so 0x41 maps to A. Only A
    /// changes the diopter scaling; every other type is scaled the same way.
    /// </summary>
    public enum FirmwareTypeDescriptors
    {
        /// <summary>
        /// Normal
        /// </summary>
        X = 0x00,

        /// <summary>
        /// Legacy
        /// </summary>
        A = 0x41,

        /// <summary>
        /// 10cm legacy
        /// </summary>
        B = 0x42,

        /// <summary>
        /// Pre-YAG
        /// </summary>
        C = 0x43,

        /// <summary>
        /// Post-YAG
        /// </summary>
        D = 0x44,

        /// <summary>
        /// With Cell
        /// </summary>
        E = 0x45,

        /// <summary>
        /// With Long Stroke Cell
        /// </summary>
        F = 0x46
    }
}
