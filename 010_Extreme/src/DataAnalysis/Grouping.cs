using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Calculus;
using Extreme.Statistics;
namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Contains methods to create <see cref="Grouping{K}"/> objects and
    /// which aid in grouping data.
    /// </summary>
    public static partial class Grouping
    {
    }
}
