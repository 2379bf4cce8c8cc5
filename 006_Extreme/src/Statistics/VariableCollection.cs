using System.Collections.Generic;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.Mathematics;

namespace Extreme.Statistics
{
    /// <summary>A data frame of numerical variables named by a prefix and their position: x1, x2, ...</summary>
    public class VariableCollection : DataFrame<long, string>
    {
        public VariableCollection(IEnumerable<Vector<double>> variables, string prefix)
            : this(variables.ToArray(), prefix)
        {
        }

        VariableCollection(Vector<double>[] variables, string prefix)
            : base(variables, null, Index.Create(Enumerable.Range(1, variables.Length).Select(i => prefix + i)))
        {
        }
    }
}
