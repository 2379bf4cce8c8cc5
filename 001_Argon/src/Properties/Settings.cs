using System.Configuration;

namespace Argon.Properties
{
    /// <summary>
    /// User settings: the installer's user name and organisation, and the curve-fit term limit.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UserName
        {
            get { return (string)this["UserName"]; }
            set { this["UserName"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Organisation
        {
            get { return (string)this["Organisation"]; }
            set { this["Organisation"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("7")]
        public decimal CurveFitMaxTerms
        {
            get { return (decimal)this["CurveFitMaxTerms"]; }
            set { this["CurveFitMaxTerms"] = value; }
        }
    }
}
