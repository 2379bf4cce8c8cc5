/*
 * Contract answering whether the current license is valid.
 */
namespace NormeRex.ExcelAddins.MyCurveFits.Licensing
{
    internal interface ILicenseValidation
    {
        bool GetIsLicenseValid();
    }
}
