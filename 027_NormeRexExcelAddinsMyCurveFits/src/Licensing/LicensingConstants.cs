/*
 * Fixed application id, name, validation key, feature list and licensing service host and paths
 * used by ExcelAddinsLicensingDefaultConfiguration.
 */
namespace NormeRex.ExcelAddins.MyCurveFits.Licensing;

    internal static class LicensingConstants
    {
        public const string NormeRexExcelAddInsAppID = "00000000-0000-0000-0000-000000000000";
        public const string NormeRexExcelAddIndsAppName = "MyCurveFit Excel Add-in";

        public const string ValidationKey = "YOUR-VALIDATION-KEY";

        /// <summary>
        /// Empty, so the configuration is given no feature names.
        /// </summary>
        public static readonly string[] NormeRexExcelAddInsAppFeatures = new string[] {};
        
        public const string DefaultLicensingWebsitePath = "l/";
        public const string DefaultLicensingServiceHost = "http://licensing.example/";
        public const string DefaultLicensingServicePath = "LicensingWebService.asmx/";
    }
