using Extreme.Mathematics;

namespace Extreme
{
    /// <summary>A fitted function that predicts a response from feature values.</summary>
    internal abstract class PU<T>
    {
        public abstract T O(Vector<T> features, bool includesIntercept);
        public abstract Vector<T> O(Matrix<T> features, bool includesIntercept);
    }

    /// <summary>A model that estimates parameters beyond its parameter vector.</summary>
    internal interface BW
    {
        /// <summary>Gets the number of such parameters.</summary>
        int GE { get; }
    }
}
