using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra
{
    // The decompositions name the pair GetStorage/SetStorage in several ways: the elements with
    // unit stride (the storage itself or a copy), and the write-back of that copy.
    public partial class DenseVector<T>
    {
        internal Array1D<T> GetRawStorage() { return GetStorage(); }
        internal void WriteBack(Array1D<T> values) { SetStorage(values); }
        internal Array1D<T> EG() { return GetStorage(); }
        internal void EG(Array1D<T> values) { SetStorage(values); }
        internal Array1D<T> RG() { return GetStorage(); }
        internal void RG(Array1D<T> values) { SetStorage(values); }
    }

    public partial class DenseMatrix<T>
    {
        internal Array2D<T> GetRawStorage() { return GetStorage(); }
        internal void WriteBack(Array2D<T> values) { SetStorage(values); }
        internal Array2D<T> EG() { return GetStorage(); }
        internal void EG(Array2D<T> values) { SetStorage(values); }
        internal Array2D<T> ftg() { return GetStorage(); }
        internal void RG(Array2D<T> values) { SetStorage(values); }
    }
}
