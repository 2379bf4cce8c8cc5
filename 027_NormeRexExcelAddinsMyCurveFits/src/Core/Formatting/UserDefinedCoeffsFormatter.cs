/*
 * Writes coefficient names into the current selection as one sorted vector, or returns an empty
 * string when there are none.
 */
using System.Collections.Generic;
using System.Linq;
using NormeRex.ExcelAddins.MyCurveFits.Core;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Formatting
{
    internal class UserDefinedCoeffsFormatter
    {
        private readonly IExcelManager _excelManager;

        public UserDefinedCoeffsFormatter(IExcelManager excelManager)
        {
            _excelManager = excelManager;
        }

        public object Format(IReadOnlyList<string> coeffs)
        {
            if (!coeffs.Any())
            {
                return string.Empty;
            }
            
            var dataVector = new List<ResultDataVector>
            {
                new ResultDataVector(coeffs.OrderBy(x => x).ToArray(), 1)
            };

            return new ResultFormatter(_excelManager.GetExcelSelectedArea()).FormatResult(dataVector);
        }
    }
}
