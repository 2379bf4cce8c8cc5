namespace BasicCameraModuleSdk.Utils
{
    /// <summary>
    /// Constants used throughout the basic camera module SDK.
    /// </summary>
    public static class BasicCameraModuleSdkConstants
    {
        /// <summary>
        /// Whether the SDK runs in development mode.
        /// </summary>
        public static bool IsDevelopment { get; set; }
    }
}
