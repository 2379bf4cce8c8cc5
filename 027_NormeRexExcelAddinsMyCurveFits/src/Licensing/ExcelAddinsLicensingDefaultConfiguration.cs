/*
 * Builds the add-in's client licensing configuration from LicensingConstants and the executing
 * assembly's version, so the reported version follows the built assembly.
 */
using System.Reflection;
using NormeRex.Desktop.Licensing;

namespace NormeRex.ExcelAddins.MyCurveFits.Licensing;

    internal class ExcelAddinsLicensingDefaultConfiguration : ClientLicensingConfiguration
    {
        public ExcelAddinsLicensingDefaultConfiguration():
            base(LicensingConstants.NormeRexExcelAddInsAppID, 
                LicensingConstants.NormeRexExcelAddIndsAppName, 
                Assembly.GetExecutingAssembly().GetName().Version, 
                LicensingConstants.NormeRexExcelAddInsAppFeatures,
                LicensingConstants.DefaultLicensingServiceHost, 
                LicensingConstants.DefaultLicensingWebsitePath,
                LicensingConstants.DefaultLicensingServicePath, 
                LicensingConstants.ValidationKey)
  
        {
            // Subscription activation is switched off, and the release date is set from
            // AssemblyParameters after the base constructor has run.
            IsSubscriptionActivationAllowed = false;
            ReleaseDate = AssemblyParameters.ReleaseDate;
        }
    }
