/*
 * Length checks for argument vectors, with overloads for parsed numbers and for raw cell lists.
 */
using System.Collections.Generic;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Formatting
{
    internal static class DataValidation
    {
        public static bool ValidateVectorMinimumSize(IReadOnlyList<double> values, int minimumVectorLength)
        {
            // The bound is inclusive: 3 values pass a minimum of 3, and 2 fail.
            return values.Count >= minimumVectorLength;
        }
        
        public static bool ValidateVectorMaximumSize(IReadOnlyList<double> values, int maximumVectorLength)
        {
            // Also inclusive, so exactly maximumVectorLength items pass.
            return values.Count <= maximumVectorLength;
        }
        
        /// <summary>
        /// Same inclusive checks for unparsed cell lists such as those from ParseArgumentAsVector.
        /// </summary>
        public static bool ValidateVectorMinimumSize(IReadOnlyList<object> values, int minimumVectorLength)
        {
            return values.Count >= minimumVectorLength;
        }
        
        public static bool ValidateVectorMaximumSize(IReadOnlyList<object> values, int maximumVectorLength)
        {
            return values.Count <= maximumVectorLength;
        }
    }
}
