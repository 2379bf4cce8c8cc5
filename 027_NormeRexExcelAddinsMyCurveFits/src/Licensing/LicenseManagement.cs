/*
 * Wraps ClientLicensingManagement to validate the add-in's license once at startup and cache the
 * answer, to activate or deactivate a license, and to show the license information dialog over
 * Excel. The first call to Initialize or GetIsLicenseValid runs the startup validation on the
 * thread pool under a one-slot semaphore; every later call returns the cached flag. Activation and
 * deactivation re-validate and overwrite that flag directly.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Interop;
using NormeRex.Desktop.Licensing;
using NormeRex.Desktop.Licensing.Common;
using NormeRex.ExcelAddins.MyCurveFits.ViewModels;
using NormeRex.ExcelAddins.MyCurveFits.Views;
using ExcelDna.Integration;

namespace NormeRex.ExcelAddins.MyCurveFits.Licensing;

    internal class LicenseManagement : ILicenseManagement, ILicenseValidation
    {
        private readonly SemaphoreSlim _semaphore = new(1);
        /// <summary>
        /// Set after the first validation completes; from then on the cached _isLicenseValid is
        /// returned without validating again.
        /// </summary>
        private bool _isInitialized;
        private bool _isLicenseValid;

        private ClientLicensingManagement ClientLicensingManagement { get; }

        public LicenseManagement()
        {
            ClientLicensingManagement = new ClientLicensingManagement(
                licensingConfiguration: new ExcelAddinsLicensingDefaultConfiguration(), 
                log: new Log());
            
            ClientLicensingManagement.InitializeInterface();
        }
        
        public async Task Initialize()
        {
            await GetIsLicenseValidAsync();
        }
        
        public bool GetIsLicenseValid()
        {
            // Blocks the calling thread until the first validation finishes.
            return GetIsLicenseValidAsync().GetAwaiter().GetResult();
        }
        
        private async Task<bool> GetIsLicenseValidAsync()
        {
            await _semaphore.WaitAsync();
            try
            {
                if (_isInitialized)
                {
                    return _isLicenseValid;
                }

                // Callers waiting on the semaphore meanwhile get this cached result once it is
                // released.
                var isLicenseValidResult = await  Task.Run(ValidateStartupLicense).ConfigureAwait(false);
                _isLicenseValid = isLicenseValidResult;
                _isInitialized = true;
            }
            finally
            {
                _semaphore.Release();
            }

            return _isLicenseValid;
        }

        public void ActivateNewLicense()
        {
            ClientLicensingManagement.ActivateLicense(null!);
            // Uses the stricter validator; _isInitialized is not reset, so once startup validation
            // has run, later GetIsLicenseValid calls return this new value.
            _isLicenseValid = ValidateLicense();
        }

        public void DeactivateLicense()
        {
            ClientLicensingManagement.DeactivateLicense(null!);
            _isLicenseValid = ValidateLicense();
        }

        public void ShowLicenseInformationWindow()
        {
            var window = new ExcelAddinInformationWindow
            {
                DataContext = new AboutViewModel(ClientLicensingManagement)
            };
            // Setting Owner to Excel's window handle keeps the modal dialog attached to Excel.
            var helper = new WindowInteropHelper(window) { Owner = ExcelDnaUtil.WindowHandle };
            window.ShowDialog();
        }

        private bool ValidateStartupLicense()
        {
            Logger.Write.Info("Starting startup license validation.");

            var isLicenseValid = ClientLicensingManagement.ValidateLicense(
                owner: null!,
                showEmailForm: false,
                silentSupportDaysErrorValidator: type => type is ErrorType.SupportDaysExpired);
            
            Logger.Write.Info($"IsLicenseValid = {isLicenseValid}");
            return isLicenseValid;
        }

        private bool ValidateLicense()
        {
            Logger.Write.Info("Starting license validation.");
            
            var isLicenseValid = ClientLicensingManagement.ValidateLicense(
                owner: null!,
                showEmailForm: false,
                silentSupportDaysErrorValidator: _ => false);
            
            Logger.Write.Info($"IsLicenseValid = {isLicenseValid}");
            return isLicenseValid;
        }
    }
