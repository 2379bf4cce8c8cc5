/*
 * Holds one named argument value, with an optional list of allowed values.
 */
using System.Collections.Generic;

namespace NormeRex.ExcelAddins.MyCurveFits.Core
{
    /// <summary>
    /// ValidValues defaults to null when the caller passes no list.
    /// </summary>
    internal record FunctionArgument(string Name, string UIndex, object Value, IReadOnlyList<string>?
        ValidValues = null);
}
