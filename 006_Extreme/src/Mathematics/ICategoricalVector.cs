using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.Mathematics.Curves;
using Extreme.Mathematics.Generic;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace Extreme.Mathematics
{
    /// <summary>
    /// Describes a conformable indexed categorical vector.
    /// </summary>
    public interface ICategoricalVector: IVector, IGrouping
    {
        /// <summary>
        /// The index of the categories that the vector contains.
        /// </summary>
        IIndex CategoryIndex { get; }

        /// <summary>
        /// Gets a vector of positive integers which are indexes into the
        /// category index.
        /// </summary>
        Vector<int> LevelIndexes { get; }

        /// <summary>
        /// The index of the observations (rows) of the vector.
        /// </summary>
        IIndex RowIndex { get; }

        /// <summary>
        /// Returns a CategoricalVector&lt;T&gt; built with newIndex as its categories.
        /// </summary>
        CategoricalVector<T> WithCategories<T>(IList<T> newIndex);
        CategoricalEncoding Encoding { get; set; }
    }
}
