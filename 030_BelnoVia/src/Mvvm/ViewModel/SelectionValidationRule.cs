/*
 * WPF validation rule that fails with the localized NoDeviceToRecover message when the bound value
 * is null. Any other value passes.
 */
using System.Globalization;
using System.Windows.Controls;
using static BelnoVia.Resources.Localization.Localization;

namespace BelnoVia.Mvvm.ViewModel
{
    public class SelectionValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            return (value is null) ? new ValidationResult(false, NoDeviceToRecover) : new ValidationResult(true, null);
        }
    }
}
