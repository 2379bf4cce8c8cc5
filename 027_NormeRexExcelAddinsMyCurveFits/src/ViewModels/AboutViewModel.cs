/*
 * Turns the current license details into bindable texts and flags for the license information
 * window, each setter going through MvvmLight's Set so bindings are notified. The constructor
 * reads the details once and calls RenderLicenseDetails, which fills error and serial first and
 * stops on an error; otherwise it fills user, application and activation date and hands over to
 * SetLicenseExpiration. That either clears all expiry texts or runs UpdateExpirationInfo, which
 * decides the trial and expiry warnings and then calls SetLicenseSupportInfo. Two relay commands
 * copy the version text or the serial code to the clipboard.
 */
using System;
using System.Reflection;
using System.Windows;
using GalaSoft.MvvmLight;
using NormeRex.Desktop.Licensing;
using NormeRex.Desktop.Licensing.Common;
using CommandWpf = GalaSoft.MvvmLight.CommandWpf;

namespace NormeRex.ExcelAddins.MyCurveFits.ViewModels;

    internal class AboutViewModel : ObservableObject
    {
        /// <summary>
        /// The formats receive the support end date as a long date string; the perpetual text is
        /// used when no end date exists.
        /// </summary>
        private const string SupportPeriodEndsOnFormat = "Product support package expires on {0}.";
        private const string SupportPeriodExpiredOnFormat = "Product support package expired on {0}.";
        private const string SupportPeriodPerpetual = "Product support package valid in perpetuity.";

        private string _userName;
        private string _applicationName;
        private bool _isSerialCodeAvailable;
        private string _serialCode;
        private string _activationDate;
        private bool _hasExpirationDate;
        private string _expirationDateWarning;
        private bool _hasUsageDays;
        private string _usageDaysWarning;
        private bool _isSupportExpired;
        private string _supportDurationInfo;
        private string _errorMessage;

        public string NormeRexVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();
        /// <summary>
        /// Release date as six digits in yyMMdd order, wrapped in parentheses.
        /// </summary>
        public string NormeRexReleaseDate => $"({AssemblyParameters.ReleaseDate:yyMMdd})";

        public string UserName
        {
            get => _userName;
            private set => Set(ref _userName, value);
        }

        public string ApplicationName
        {
            get => _applicationName;
            private set => Set(ref _applicationName, value);
        }

        public bool IsSerialCodeAvailable
        {
            get => _isSerialCodeAvailable;
            private set => Set(ref _isSerialCodeAvailable, value);
        }

        public string SerialCode
        {
            get => _serialCode;
            private set => Set(ref _serialCode, value);
        }

        public string ActivationDate
        {
            get => _activationDate;
            private set => Set(ref _activationDate, value);
        }

        public bool HasExpirationDate
        {
            get => _hasExpirationDate;
            private set => Set(ref _hasExpirationDate, value);
        }

        public string ExpirationDateWarning
        {
            get => _expirationDateWarning;
            private set => Set(ref _expirationDateWarning, value);
        }

        public bool HasUsageDays
        {
            get => _hasUsageDays;
            private set => Set(ref _hasUsageDays, value);
        }

        public string UsageDaysWarning
        {
            get => _usageDaysWarning;
            private set => Set(ref _usageDaysWarning, value);
        }

        public bool IsSupportExpired
        {
            get => _isSupportExpired;
            private set => Set(ref _isSupportExpired, value);
        }

        public string SupportDurationInfo
        {
            get => _supportDurationInfo;
            private set => Set(ref _supportDurationInfo, value);
        }

        /// <summary>
        /// Derived from the field; its change notice is raised by the ErrorMessage setter.
        /// </summary>
        public bool HasErrorMessage => !string.IsNullOrEmpty(_errorMessage);

        public string ErrorMessage
        {
            get => _errorMessage;
            private set
            {
                // Set returns false when the value is unchanged, so HasErrorMessage is only
                // re-announced on a real change.
                var isChanged = Set(ref _errorMessage, value);
                if (!isChanged)
                {
                    return;
                }
                RaisePropertyChanged(() => HasErrorMessage);
            }
        }

        public CommandWpf.RelayCommand CopyVersionToClipboardCommand { get; }

        public CommandWpf.RelayCommand CopySerialCommand { get; }

        public AboutViewModel(ClientLicensingManagement clientLicensingManagement)
        {
            CopyVersionToClipboardCommand = new CommandWpf.RelayCommand(CopyVersionToClipboardCommandExecute);
            CopySerialCommand = new CommandWpf.RelayCommand(CopySerialCommandExecute);
            // Details are read once here; the window does not refresh if the license changes while
            // it is open.
            RenderLicenseDetails(clientLicensingManagement.GetCurrentLicenseDetails());
        }

        private void CopyVersionToClipboardCommandExecute()
        {
            // Copies the version and the parenthesised release date, separated by a space.
            Clipboard.SetText(NormeRexVersion + " " + NormeRexReleaseDate);
        }

        private void CopySerialCommandExecute()
        {
            Clipboard.SetText(SerialCode);
        }

        private void RenderLicenseDetails(LicenseDetails licenseDetails)
        {
            ErrorMessage = licenseDetails.ErrorMessage;
            IsSerialCodeAvailable = !string.IsNullOrEmpty(licenseDetails.Serial);
            SerialCode = licenseDetails.Serial;

            // With an error, only the message and serial are shown; user, application, dates and
            // expiry texts keep their defaults.
            if (!string.IsNullOrEmpty(ErrorMessage))
            {
                return;
            }

            UserName = licenseDetails.Email;
            ApplicationName = licenseDetails.ApplicationName;
            // N/A when the license carries no activation date.
            ActivationDate = licenseDetails.ActivationDate?.ToShortDateString() ?? "N/A";

            SetLicenseExpiration(licenseDetails);
        }
        
        private void SetLicenseExpiration(LicenseDetails licenseDetails)
        {
            // Without an activation date there is nothing to measure expiry from, so all expiry
            // and support texts are cleared.
            if (licenseDetails.ActivationDate is null)
            {
                SetLicenseNoExpiration();
            }
            else
            {
                UpdateExpirationInfo(licenseDetails);
            }
        }
        
        private void SetLicenseNoExpiration()
        {
            HasUsageDays = false;
            HasExpirationDate = false;
            ExpirationDateWarning = UsageDaysWarning = SupportDurationInfo = string.Empty;
        }

        private void UpdateExpirationInfo(LicenseDetails licenseDetails)
        {
            // Reset before SetLicenseSupportInfo, which sets it again only when a support end date
            // exists.
            IsSupportExpired = false;
            HasUsageDays = licenseDetails.UsageDays.HasValue;
            // The presence of UsageDays marks a trial; the text shows UsageDaysLeft, not
            // UsageDays.
            UsageDaysWarning = HasUsageDays ? $"The trial license will expire in " +
                                              $"{licenseDetails.UsageDaysLeft} days." : string.Empty;
                
            // The expiry date is shown only when it tells more than the trial length. Activated on
            // day 0 and expiring on day 30 with UsageDays 30 gives a difference of 0, so it is
            // hidden; with UsageDays 14 the difference is 16, over 1, so it is shown. Without
            // UsageDays any expiration date is shown.
            var isSignificantDifference = licenseDetails.ExpirationDate is not null &&
                                          (!HasUsageDays ||
                                          Math.Abs(licenseDetails.ExpirationDate.Value.Subtract(
                                              licenseDetails.ActivationDate!.Value).TotalDays - 
                                                           licenseDetails.UsageDays!.Value) > 1);

            HasExpirationDate = isSignificantDifference;
            ExpirationDateWarning = HasExpirationDate
                ? $"The license will expire on {licenseDetails.ExpirationDate!.Value.ToLongDateString()}."
                : string.Empty;

            SetLicenseSupportInfo(licenseDetails);
        }

        private void SetLicenseSupportInfo(LicenseDetails licenseDetails)
        {
            // Support text appears only for licenses that show neither an expiry date nor trial
            // days.
            if (HasExpirationDate || HasUsageDays)
            {
                SupportDurationInfo = string.Empty;
                return;
            }
                
            if (licenseDetails.SupportEndDate is not null)
            {
                var supportExpiration = licenseDetails.SupportEndDate.Value;
                // Compared with the local current time, so an end date earlier today already
                // counts as expired.
                IsSupportExpired = supportExpiration < DateTime.Now;
                var format = IsSupportExpired
                    ? SupportPeriodExpiredOnFormat
                    : SupportPeriodEndsOnFormat;
                SupportDurationInfo = string.Format(format, supportExpiration.ToLongDateString());
            }
            else
            {
                SupportDurationInfo = SupportPeriodPerpetual;
            }
        }
    }
