// Stands in for the licensing client NormeRex.Desktop.Licensing: it would activate, validate and
// deactivate licences against the configured licence web service. That service can't be had, so
// this client holds no licence: validation always fails and activation has nothing to talk to.
using System;
using NormeRex.PlugIns.Logging;

namespace NormeRex.Desktop.Licensing
{
    public class ClientLicensingConfiguration
    {
        public ClientLicensingConfiguration(string appId, string appName, Version version, string[] features,
            string serviceHost, string websitePath, string servicePath, string validationKey)
        {
            AppId = appId;
            AppName = appName;
            Version = version;
            Features = features;
            ServiceHost = serviceHost;
            WebsitePath = websitePath;
            ServicePath = servicePath;
            ValidationKey = validationKey;
        }

        public string AppId { get; }
        public string AppName { get; }
        public Version Version { get; }
        public string[] Features { get; }
        public string ServiceHost { get; }
        public string WebsitePath { get; }
        public string ServicePath { get; }
        public string ValidationKey { get; }
        public bool IsSubscriptionActivationAllowed { get; set; }
        public DateTime ReleaseDate { get; set; }
    }

    public class LicenseDetails
    {
        public string ErrorMessage { get; set; }
        public string Serial { get; set; }
        public string Email { get; set; }
        public string ApplicationName { get; set; }
        public DateTime? ActivationDate { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public DateTime? SupportEndDate { get; set; }
        public int? UsageDays { get; set; }
        public int? UsageDaysLeft { get; set; }
    }

    public class ClientLicensingManagement
    {
        private const string NoLicense = "No valid license was found: the licensing service cannot be reached.";

        private readonly ClientLicensingConfiguration _configuration;
        private readonly ILog _log;

        public ClientLicensingManagement(ClientLicensingConfiguration licensingConfiguration, ILog log)
        {
            _configuration = licensingConfiguration ?? throw new ArgumentNullException(nameof(licensingConfiguration));
            _log = log;
        }

        public void InitializeInterface()
        {
            _log?.Info($"Licensing client for {_configuration.AppName} {_configuration.Version}: no licence store, no licence service.");
        }

        /// <summary>Always false: there is no licence to validate.</summary>
        public bool ValidateLicense(object owner, bool showEmailForm, Func<Common.ErrorType, bool> silentSupportDaysErrorValidator)
        {
            _log?.Warn(NoLicense);
            return false;
        }

        public void ActivateLicense(object owner)
        {
            _log?.Warn($"Activation needs the licensing service at {_configuration.ServiceHost}, which cannot be reached.");
        }

        public void DeactivateLicense(object owner)
        {
            _log?.Warn("There is no activated license to deactivate.");
        }

        public LicenseDetails GetCurrentLicenseDetails() =>
            new LicenseDetails { ErrorMessage = NoLicense, ApplicationName = _configuration.AppName };
    }
}

namespace NormeRex.Desktop.Licensing.Common
{
    public enum ErrorType
    {
        SupportDaysExpired
    }
}
