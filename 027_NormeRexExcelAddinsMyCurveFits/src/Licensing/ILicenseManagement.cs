/*
 * License management contract extending validation with asynchronous initialization, license
 * activation and deactivation, and an information window.
 */
using System.Threading.Tasks;

namespace NormeRex.ExcelAddins.MyCurveFits.Licensing
{
    internal interface ILicenseManagement : ILicenseValidation
    {
        Task Initialize();
        void ActivateNewLicense();
        void DeactivateLicense();
        void ShowLicenseInformationWindow();
    }
}
