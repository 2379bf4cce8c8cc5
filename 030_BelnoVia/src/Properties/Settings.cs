using System.Configuration;

namespace BelnoVia.Properties
{
    /// <summary>
    /// The host's settings; the start project's config file (applicationSettings) may set other values.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [ApplicationScopedSetting]
        [DefaultSettingValue("en-US")]
        public string Culture => (string)this[nameof(Culture)];

        /// <summary>
        /// Swaps in the dummy transporters and electronics, so the platform runs without devices.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsDevelopment => (bool)this[nameof(IsDevelopment)];

        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool IsAdvancedMode => (bool)this[nameof(IsAdvancedMode)];
    }
}
