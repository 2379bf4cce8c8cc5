using Extreme.Mathematics;
using Extreme.Collections;
using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Interface implemented by classes that can be permuted in place.
    /// </summary>
    public interface IPermutable
    {
        /// <summary>
        /// Permutes the contents of the object in place,
        /// using a specified order of permutation.
        /// </summary>
        /// <param name="p">A Permutation object describing the
        /// order of permutation to apply.</param>
        /// 
        /// <seealso cref="Permutation"/>
        void PermuteInPlace(Permutation p);

        /// <summary>
        /// Swaps two values.
        /// </summary>
        void Swap(int index1, int index2);
    }
}
