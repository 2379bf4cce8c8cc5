/*
 * Supplies informational worksheet functions: the add-in version, whether the host supports
 * dynamic arrays, and the coefficient names found in a user-defined equation. Only the coefficient
 * lookup checks the license and parses input. It parses the equation argument, formats the names
 * with a formatter bound to the same Excel manager, and returns either that formatted value or a
 * built error.
 */
using System;
using NormeRex.ExcelAddins.MyCurveFits.Core.Formatting;
using NormeRex.ExcelAddins.MyCurveFits.Core.Parameters;
using NormeRex.ExcelAddins.MyCurveFits.Licensing;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Functions
{
    internal class InformationalFunctions
    {
        private readonly IExcelManager _excelManager;

        private readonly ParamsParser _paramsParser = new ParamsParser();

        private readonly ILicenseValidation _licenseManagement;

        private readonly IErrorBuilder _errorBuilder;

        private readonly UserDefinedCoeffsFormatter _userDefinedCoeffsFormatter;

        public InformationalFunctions(
            IExcelManager excelManager, 
            ILicenseValidation licenseManagement,
            IErrorBuilder errorBuilder
        )
        {
            _excelManager = excelManager;
            _licenseManagement = licenseManagement ?? throw new ArgumentNullException(nameof(licenseManagement));
            _errorBuilder = errorBuilder ?? throw new ArgumentNullException(nameof(errorBuilder));
            _userDefinedCoeffsFormatter = new UserDefinedCoeffsFormatter(excelManager);
        }

        public object GetVersion() => AddinUtility.GetVersion();

        public object SupportsDynamicArrays() => _excelManager.SupportsDynamicArrays();

        /// <summary>
        /// Unexpected exceptions are wrapped as an UnexpectedError that carries the message and are
        /// passed through the error builder, so the cell gets the same error form as a parse
        /// failure.
        /// </summary>
        public object GetUserDefinedCoeffs(FunctionArgument equationArg)
        {
            try
            {
                return GetUserDefinedCoeffsUnsafe(equationArg);
            }
            catch (Exception ex)
            {
                return _errorBuilder.Build(KnownErrors.UnexpectedError(ex.Message));
            }
        }

        private object GetUserDefinedCoeffsUnsafe(FunctionArgument equationArg)
        {
            if (!_licenseManagement.GetIsLicenseValid())
            {
                return _errorBuilder.Build(KnownErrors.InvalidLicense);
            }

            // Match's success branch returns the formatter's output unchanged.
            return
                _paramsParser
                .ParseCoeffs(equationArg)
                .ThenDo(x => 
                    _userDefinedCoeffsFormatter.Format(x)
                )
                .Match(
                    x => x,
                    x => _errorBuilder.Build(x)
                );
        }
    }
}
