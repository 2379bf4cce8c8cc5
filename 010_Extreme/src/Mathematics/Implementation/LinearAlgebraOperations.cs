using System.Reflection;
using System.Diagnostics;
using System;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Collections;

namespace Extreme.Mathematics.Implementation
{
  /// <summary>
  /// Base class of linear algebra operations.
  /// </summary>
  /// <typeparam name="TReal">Real type</typeparam>
  /// <typeparam name="TComplex">Complex type</typeparam>
  /// <remarks>
  /// <para>This class uses the BLAS (Basic Linear Algebra Subprograms) terminology:
  /// http://www.netlib.org/blas/</para>
  /// <para>If multiple implementations (native and management implementations) are
  /// used, the implementations that use dense native matrices as inputs are designated as native, and
  /// the other as managed.</para>
  /// </remarks>
  [DebuggerDisplay("{Name}")]
  public abstract class LinearAlgebraOperations<TReal, TComplex> 
    : IImplementation, IParallelized
  {
    /// <summary>
    /// Backing field for MaxDegreeOfParallelism. It is written only by the constructor and by
    /// SetMaxDegreeOfParallelism. A derived class that overrides that method and skips the base
    /// call leaves this field holding its old value.
    /// </summary>
    int maxDegreeOfParallelism;

    /// <summary>
    /// Initializes a new instance with the default maximum degree of parallelism.
    /// </summary>
    protected LinearAlgebraOperations()
    {
      // The constructor assigns the field directly instead of calling SetMaxDegreeOfParallelism.
      // That keeps a derived override from running here, before the derived constructor has
      // initialized its own state. As a result, such an override never sees this initial value.
      maxDegreeOfParallelism = FL.O;
    }

    /// <summary>
    /// Reports an invalid argument passed to a routine.
    /// </summary>
    internal void ReportError(string name, int info)
    {
      // Validation failures for a named routine and its info code all go through this one call.
      // That keeps error reporting in one place for every implementation. It is internal, so only
      // code in this assembly can raise errors this way.
      ManagedLapack.WH(name, info);
    }

    #region IImplementation Members

        /// <summary>
    /// Gets the current implementation of <see cref="LinearAlgebraOperations{TReal,TComplex}"/> for the pair of real/complex types.
    /// </summary>
    /// <value>The reference to the current linear algebra operations for the type pair.</value>
    public static LinearAlgebraOperations<TReal, TComplex> Current
    {
      // Each closed pair of type arguments gets its own static property, so the current
      // implementation for one real/complex pair is separate from any other pair. The lookup key
      // is the abstract base type, not the concrete class, which lets any derived implementation
      // be registered under it.
      get { return ImplementationManager<LinearAlgebraOperations<TReal, TComplex>>.Current; }
    }

    #endregion

    /// <summary>
    /// Gets a human-readable name of the linear algebra operations implementation.
    /// </summary>
    public abstract string Name { get; }

    /// <summary>
    /// Gets the processor architecture (e.g. x64 vs. x86) for which the 
    /// implementation is intended.
    /// </summary>
    public abstract ProcessorArchitecture Platform { get; }

    /// <summary>
    /// Gets the type implemented by the object.
    /// </summary>
    /// <value>The type of the object that is implemented.</value>
    Type IImplementation.ImplementedType
    {
      // This returns the abstract base type rather than GetType(). Every derived implementation
      // therefore reports the same type, and that type matches the key Current uses with
      // ImplementationManager. Returning the concrete type would break that match.
      get { return typeof(LinearAlgebraOperations<TReal, TComplex>); }
    }

    #region Vector-Vector Operations (BLAS level 1 types)

    /// <summary>
    /// Performs the operation x = alpha*x.
    /// </summary>
    public abstract void MultiplyInPlace(int n, TReal alpha, ArraySlice<TReal> x);

    /// <summary>
    /// Performs the operation y = alpha*x + y.
    /// </summary>
    public abstract void MultiplyAndAddInPlace(int n, TReal alpha, ArraySlice<TReal> x, ArraySlice<TReal> y);

    /// <summary>
    /// Returns the dot product of x and y.
    /// </summary>
    public abstract TReal DotProduct(int n, ArraySlice<TReal> x, ArraySlice<TReal> y);

    /// <summary>
    /// Performs the operation x &lt;-&gt; y.
    /// </summary>
    public abstract void Swap(int n, ArraySlice<TReal> x, ArraySlice<TReal> y);

    /// <summary>
    /// Performs the operation y = x.
    /// </summary>
    public abstract void Copy(int n, ArraySlice<TReal> x, ArraySlice<TReal> y);

    /// <summary>
    /// Returns the square-root of the dot product of x with itself.
    /// </summary>
    public abstract TReal TwoNorm(int n, ArraySlice<TReal> x);

    /// <summary>
    /// Returns the sum of the absolute values of the elements of x.
    /// </summary>
    public abstract TReal OneNorm(int n, ArraySlice<TReal> x);

    /// <summary>
    /// Returns the index of the element of x with the greatest absolute value.
    /// </summary>
    public abstract int AbsoluteMaxIndex(int n, ArraySlice<TReal> x);

    /// <summary>
    /// Constructs a (modified) Givens plane rotation.
    /// </summary>
    public abstract void CreateGivensRotation(ref TReal a, ref TReal b,
      ref TReal c, ref TReal s);

    /// <summary>
    /// Performs a plane rotation.
    /// </summary>
    public abstract void Rotate(int n, ArraySlice<TReal> x, ArraySlice<TReal> y,
      TReal c, TReal s);

    /// <summary>
    /// Constructs a modified Givens plane rotation.
    /// </summary>
    public abstract void CreateModifiedGivensRotation(ref TReal d1, ref TReal d2,
      ref TReal x1, TReal y1, TReal[] param);

    /// <summary>
    /// Applies a modified Givens plane rotation.
    /// </summary>
    public abstract void ApplyModifiedGivensRotation(int n, ArraySlice<TReal> x,
      ArraySlice<TReal> y, TReal[] param);

    #endregion

    #region Matrix-Vector Operations (BLAS level 2 types)

    /// <summary>
    /// Computes y = alpha*a_trans*x + beta*y.
    /// </summary>
    public abstract void MultiplyAndAddInPlace(TransposeOperation transposeOperation, 
      int m, int n, TReal alpha, Array2D<TReal> a, ArraySlice<TReal> x, TReal beta, 
      ArraySlice<TReal> y);

    /// <summary>
    /// Computes x = a_trans*x where a is triangular.
    /// </summary>
    public abstract void TriangularMultiplyInPlace(MatrixTriangle storageTriangle, 
      TransposeOperation transposeOperation, MatrixDiagonal diagonal, int n, 
      Array2D<TReal> a, ArraySlice<TReal> x);

    /// <summary>
    /// Solves x = a_trans^-1*x where a is triangular
    /// </summary>
    public abstract void TriangularSolveInPlace(MatrixTriangle storageTriangle, 
      TransposeOperation transposeOperation, MatrixDiagonal diagonal, int n, 
      Array2D<TReal> a, ArraySlice<TReal> x);

    /// <summary>
    /// Computes y = alpha*a*x + beta*y, where a is symmetric.
    /// </summary>
    public abstract void SymmetricMultiplyAndAddInPlace(MatrixTriangle storageTriangle, 
      int n, TReal alpha, Array2D<TReal> a, ArraySlice<TReal> x, 
      TReal beta, ArraySlice<TReal> y);

    /// <summary>
    /// Computes a = alpha*x*y^t + a.
    /// </summary>
    public abstract void RankUpdate(int m, int n, TReal alpha, ArraySlice<TReal> x, 
      ArraySlice<TReal> y, Array2D<TReal> a);

    /// <summary>
    /// Computes a = alpha*x*x^t + a, where a is symmetric.
    /// </summary>
    public abstract void SymmetricRankUpdate(MatrixTriangle storageTriangle, 
      int n, TReal alpha, ArraySlice<TReal> x, Array2D<TReal> a);

    /// <summary>
    /// Computes a = alpha*(x*y^T + y*x^T) + a, where a is symmetric.
    /// </summary>
    public abstract void SymmetricRankUpdate(MatrixTriangle storageTriangle, 
      int n, TReal alpha, ArraySlice<TReal> x, ArraySlice<TReal> y, Array2D<TReal> a);

    /// <summary>
    /// Computes y = alpha*op(a)*x + beta*y, where op(a) is a banded matrix.
    /// </summary>
    public abstract void BandMultiplyAndAddInPlace(TransposeOperation transposeOperation, 
      int m, int n, int kl, int ku, TReal alpha, Array2D<TReal> a, ArraySlice<TReal> x, 
      TReal beta, ArraySlice<TReal> y);

    /// <summary>
    /// Computes y = alpha*a*x + beta*y, where a is symmetric and its upper or lower diagonals
    /// are in banded storage format.
    /// </summary>
    public abstract void BandSymmetricMultiplyAndAddInPlace(MatrixTriangle storageTriangle, 
      int n, int k, TReal alpha, Array2D<TReal> a, ArraySlice<TReal> x, TReal beta, ArraySlice<TReal> y);

    /// <summary>
    /// Computes x = as*x where a is a triangular matrix stored in band storage format.
    /// </summary>
    public abstract void BandTriangularMultiplyInPlace(MatrixTriangle storageTriangle, 
      TransposeOperation transposeOperation, MatrixDiagonal diagonal, int n, int k, 
      Array2D<TReal> a, ArraySlice<TReal> x);

    /// <summary>
    /// Solves x = as^-1*x where a is a triangular matrix stored in band storage format.
    /// </summary>
    public abstract void BandTriangularSolveInPlace(MatrixTriangle storageTriangle, 
      TransposeOperation transposeOperation, MatrixDiagonal diagonal, int n, int k, 
      Array2D<TReal> a, ArraySlice<TReal> x);

    #endregion

    #region Matrix-Matrix Operations (BLAS level 3 types)

    /// <summary>
    /// Computes c = alpha*op(a)*op(b) + beta*c.
    /// </summary>
    public abstract void MultiplyAndAddInPlace(TransposeOperation transA, TransposeOperation transB, 
      int m, int n, int k, TReal alpha, Array2D<TReal> a, 
      Array2D<TReal> b, TReal beta, Array2D<TReal> c);

    /// <summary>
    /// Computes c = alpha*a*b + beta*c or c = alpha*b*a + beta*c, where a is symmetric.
    /// </summary>
    public abstract void SymmetricMultiplyAndAddInPlace(MatrixOperationSide side, MatrixTriangle storageTriangle, 
      int m, int n, TReal alpha, Array2D<TReal> a, Array2D<TReal> b, TReal beta, Array2D<TReal> c);
    
    /// <summary>
    /// Computes c = alpha*a*c or c = alpha*c*a, where a is triangular.
    /// </summary>
    public abstract void TriangularMultiplyInPlace(MatrixOperationSide side, 
      MatrixTriangle storageTriangle, TransposeOperation transA, MatrixDiagonal diag, int m, int n, TReal alpha,
      Array2D<TReal> a, Array2D<TReal> b);

    /// <summary>
    /// Solves c = alpha*inv(a)*c or c = alpha*c*inv(a) where a is triangular.
    /// </summary>
    public abstract void TriangularSolveInPlace(MatrixOperationSide side, 
      MatrixTriangle storageTriangle, TransposeOperation transA, MatrixDiagonal diag, int m, int n, TReal alpha,
      Array2D<TReal> a, Array2D<TReal> b);

    /// <summary>
    /// Computes c = alpha*a*a_trans + beta*c.
    /// </summary>
    public abstract void SymmetricRankUpdate(MatrixTriangle storageTriangle, TransposeOperation trans,
      int n, int k, TReal alpha, Array2D<TReal> a, TReal beta, Array2D<TReal> c);

    /// <summary>
    /// Computes c = alpha*a*b_trans + alpha*b*a_trans + beta*c.
    /// </summary>
    public abstract void SymmetricRankUpdate(MatrixTriangle storageTriangle, TransposeOperation trans,
      int n, int k, TReal alpha, Array2D<TReal> a, Array2D<TReal> b, TReal beta, Array2D<TReal> c);

    #endregion

    #region Matrix scalar operations

    /// <summary>
    /// Copies all or part of one two-dimensional array to another
    /// </summary>
    public abstract void Copy(MatrixTriangle storageTriangle, int m, int n,
      Array2D<TReal> a, Array2D<TReal> b);

    /// <summary>
    /// Returns the value of the 1-norm, or the Frobenius norm, or 
    /// the infinity norm, or the element of largest absolute value of a matrix a.
    /// </summary>
    public abstract TReal FullMatrixNorm(MatrixNorm norm, int m, int n,
      Array2D<TReal> a);

    /// <summary>
    /// Returns the value of the 1-norm, or the Frobenius norm, or 
    /// the infinity norm, or the element of largest absolute value of 
    /// a triangular matrix a.
    /// </summary>
    public abstract TReal TriangularMatrixNorm(MatrixNorm norm, 
      MatrixTriangle storageTriangle, MatrixDiagonal diag,
      int m, int n, Array2D<TReal> a);

    /// <summary>
    /// Returns the value of the 1-norm, or the Frobenius norm, or 
    /// the infinity norm, or the element of largest absolute value of 
    /// a symmetric matrix a.
    /// </summary>
    public abstract TReal SymmetricMatrixNorm(MatrixNorm norm,
      MatrixTriangle storageTriangle, int n, Array2D<TReal> a);

    #endregion

    #region Vector-Vector Operations (BLAS level 1 types, complex versions)

    /// <summary>
    /// Performs the operation x = alpha*x.
    /// </summary>
    public abstract void MultiplyInPlace(int n, TComplex alpha, ArraySlice<TComplex> x);

    /// <summary>
    /// Performs the operation x = da*x.
    /// </summary>
    public abstract void MultiplyInPlace(int n, TReal da, ArraySlice<TComplex> zx);

    /// <summary>
    /// Performs the operation y = alpha*x + y.
    /// </summary>
    public abstract void MultiplyAndAddInPlace(int n, TComplex alpha, ArraySlice<TComplex> x, ArraySlice<TComplex> y);

    /// <summary>
    /// Returns the dot product of x and y.
    /// </summary>
    public abstract TComplex DotProduct(int n, ArraySlice<TComplex> x, ArraySlice<TComplex> y);

    /// <summary>
    /// Returns the dot product of x and the complex conjugate of y.
    /// </summary>
    public abstract TComplex ConjugateDotProduct(int n, ArraySlice<TComplex> x, ArraySlice<TComplex> y);

    /// <summary>
    /// Performs the operation x &lt;-&gt; y.
    /// </summary>
    public abstract void Swap(int n, ArraySlice<TComplex> x, ArraySlice<TComplex> y);

    /// <summary>
    /// Performs the operation y = x.
    /// </summary>
    public abstract void Copy(int n, ArraySlice<TComplex> x, ArraySlice<TComplex> y);

    /// <summary>
    /// Returns the square-root of the dot product of x with itself.
    /// </summary>
    public abstract TReal TwoNorm(int n, ArraySlice<TComplex> x);

    /// <summary>
    /// Returns the sum of the absolute values of the real parts of all elements
    /// plus the sum of the absolute values of the imaginary parts of all elements.
    /// </summary>
    public abstract TReal RealOneNorm(int n, ArraySlice<TComplex> x);

    /// <summary>
    /// Returns the index of the element of x with the greatest absolute value.
    /// </summary>
    public abstract int AbsoluteMaxIndex(int n, ArraySlice<TComplex> x);

    /// <summary>
    /// Performs a plane rotation.
    /// </summary>
    public abstract void Rotate(int n, ArraySlice<TComplex> cx, ArraySlice<TComplex> cy,
      TReal c, TReal s);

    #endregion

    #region Matrix-Vector Operations (BLAS level 2 types, complex versions)

    /// <summary>
    /// Computes y = alpha*a_trans*x + beta*y.
    /// </summary>
    public abstract void MultiplyAndAddInPlace(TransposeOperation transA, 
      int m, int n, TComplex alpha, Array2D<TComplex> a, ArraySlice<TComplex> x,
      TComplex beta, ArraySlice<TComplex> y);

    /// <summary>
    /// Computes x = a_trans*x where a is triangular.
    /// </summary>
    public abstract void TriangularMultiplyInPlace(MatrixTriangle storageTriangle, 
      TransposeOperation transA, MatrixDiagonal diag, int n, 
      Array2D<TComplex> a, ArraySlice<TComplex> x);

    /// <summary>
    /// Solves x = a_trans^-1*x where a is triangular
    /// </summary>
    public abstract void TriangularSolveInPlace(MatrixTriangle storageTriangle, 
      TransposeOperation transA, MatrixDiagonal diag, int n, 
      Array2D<TComplex> a, ArraySlice<TComplex> x);

    /// <summary>
    /// Computes y = alpha*a*x + beta*y, where a is hermitian.
    /// </summary>
    public abstract void HermitianMultiplyAndAddInPlace(MatrixTriangle storageTriangle,
      int n, TComplex alpha, Array2D<TComplex> a, ArraySlice<TComplex> x,
      TComplex beta, ArraySlice<TComplex> y);

    /// <summary>
    /// Computes a = alpha*x*y^H + a, where a is general.
    /// </summary>
    public abstract void ConjugateRankUpdate(int m, int n,
      TComplex alpha, ArraySlice<TComplex> x, ArraySlice<TComplex> y,
      Array2D<TComplex> a);

    /// <summary>
    /// Computes a = alpha*x*y^T + a, where a is general.
    /// </summary>
    public abstract void RankUpdate(int m, int n,
      TComplex alpha, ArraySlice<TComplex> x, ArraySlice<TComplex> y,
      Array2D<TComplex> a);

    /// <summary>
    /// Computes a = alpha*x*x^H + a, where a is hermitian.
    /// </summary>
    public abstract void HermitianRankUpdate(MatrixTriangle storageTriangle, int n,
      TReal alpha, ArraySlice<TComplex> x, Array2D<TComplex> a);

    /// <summary>
    /// Computes a = alpha*(x*y^H + y*x^H) + a, where a, is hermitian.
    /// </summary>
    public abstract void HermitianRankUpdate(MatrixTriangle storageTriangle, int n,
      TComplex alpha, ArraySlice<TComplex> x, ArraySlice<TComplex> y, Array2D<TComplex> a);

    /// <summary>
    /// Y := alpha*(op(a)*X + b) + beta*Y, where op(a) is a general band matrix.
    /// </summary>
    public abstract void BandMultiplyAndAddInPlace(TransposeOperation transposeOperation,
      int m, int n, int kl, int ku, TComplex alpha, Array2D<TComplex> a, ArraySlice<TComplex> x,
      TComplex beta, ArraySlice<TComplex> y);

    /// <summary>
    /// Computes x = as*x or x= as^H*x, where a is a triangular matrix in  band storage format.
    /// </summary>
    public abstract void BandTriangularMultiplyInPlace(MatrixTriangle storageTriangle,
      TransposeOperation trans, MatrixDiagonal diag, int n, int k,
      Array2D<TComplex> a, ArraySlice<TComplex> x);

    /// <summary>
    /// Solves x = as^-1*x or x = as^-H*x, where a is a triangular  matrix in band storage format.
    /// </summary>
    public abstract void BandTriangularSolveInPlace(MatrixTriangle storageTriangle,
      TransposeOperation trans, MatrixDiagonal diag, int n, int k,
      Array2D<TComplex> a, ArraySlice<TComplex> x);

    #endregion

    #region Matrix-Matrix Operations (BLAS level 3 types, complex versions)

    /// <summary>
    /// Computes c = alpha*op(a)*op(b) + beta*c.
    /// </summary>
    public abstract void MultiplyAndAddInPlace(TransposeOperation transA, TransposeOperation transB,
      int m, int n, int k, TComplex alpha, Array2D<TComplex> a, Array2D<TComplex> b,
      TComplex beta, Array2D<TComplex> c);

    /// <summary>
    /// Computes C = alpha*A*B + beta*C or C = alpha*B*A + beta*C, where A is hermitian.
    /// </summary>
    public abstract void HermitianMultiplyAndAddInPlace(MatrixOperationSide side, 
      MatrixTriangle storageTriangle, int m, int n, TComplex alpha, Array2D<TComplex> a,
      Array2D<TComplex> b, TComplex beta, Array2D<TComplex> c);

    /// <summary>
    /// Computes C = alpha*A*B + beta*C or C = alpha*B*A + beta*C, where A is symmetric.
    /// </summary>
    public abstract void SymmetricMultiplyAndAddInPlace(MatrixOperationSide side, 
      MatrixTriangle storageTriangle, int m, int n, TComplex alpha, Array2D<TComplex> a,
      Array2D<TComplex> b, TComplex beta, Array2D<TComplex> c);

    /// <summary>
    /// Computes c = alpha*a*c or c = alpha*c*a, where a is triangular.
    /// </summary>
    public abstract void TriangularMultiplyInPlace(MatrixOperationSide side,
      MatrixTriangle storageTriangle, TransposeOperation transA, MatrixDiagonal diag,
      int m, int n, TComplex alpha, Array2D<TComplex> a, Array2D<TComplex> b);

    /// <summary>
    /// Solves c = alpha*inv(a)*c or c = alpha*c*inv(a), where a is triangular.
    /// </summary>
    public abstract void TriangularSolveInPlace(MatrixOperationSide side,
      MatrixTriangle storageTriangle, TransposeOperation transA, MatrixDiagonal diag,
      int m, int n, TComplex alpha, Array2D<TComplex> a, Array2D<TComplex> b);

    /// <summary>
    /// Computes c = alpha*a*a_trans + beta*c or c = alpha*a_trans*a + beta*c,
    /// where a is symmetric.
    /// </summary>
    public abstract void SymmetricRankUpdate(MatrixTriangle storageTriangle, 
      TransposeOperation trans, int n, int k, TComplex alpha, Array2D<TComplex> a, 
      TComplex beta, Array2D<TComplex> c);

    /// <summary>
    /// Computes c = alpha*a*b_trans + alpha*b*a_trans + beta*c or 
    /// c = alpha*a_trans*b + alpha*b_trans*a + beta*c, where a is symmetric.
    /// </summary>
    public abstract void SymmetricRankUpdate(MatrixTriangle storageTriangle, 
      TransposeOperation trans, int n, int k, TComplex alpha, Array2D<TComplex> a, 
      Array2D<TComplex> b, TComplex beta, Array2D<TComplex> c);

    /// <summary>
    /// Computes c = alpha*a*a_hermitian + beta*c or c = alpha*a_hermitian*a + beta*c
    /// where c is hermitian.
    /// </summary>
    public abstract void HermitianRankUpdate(MatrixTriangle storageTriangle,
      TransposeOperation trans, int n, int k, TReal alpha, Array2D<TComplex> a, TReal beta,
      Array2D<TComplex> c);

    /// <summary>
    /// Computes c = alpha*a*b_h + conjg(alpha)*b*a_h + beta*c or 
    /// c = alpha*a_h*b + conjg(alpha)*b_h*a + beta*c where c is hermitian.
    /// </summary>
    public abstract void HermitianRankUpdate(MatrixTriangle storageTriangle,
      TransposeOperation trans, int n, int k, TComplex alpha, Array2D<TComplex> a,
      Array2D<TComplex> b, TReal beta, Array2D<TComplex> c);

    #endregion

    #region Matrix scalar operations, complex versions

    /// <summary>
    /// Copies all or part of one two-dimensional complex array to another
    /// </summary>
    public abstract void Copy(MatrixTriangle storageTriangle, int m, int n,
      Array2D<TComplex> a, Array2D<TComplex> b);

    /// <summary>
    /// Returns the value of the 1-norm, or the Frobenius norm, or 
    /// the infinity norm, or the element of largest absolute value of a complex matrix a.
    /// </summary>
    public abstract TReal FullMatrixNorm(MatrixNorm norm, int m, int n,
      Array2D<TComplex> a);

    /// <summary>
    /// Returns the value of the 1-norm, or the Frobenius norm, or 
    /// the infinity norm, or the element of largest absolute value of 
    /// a complex triangular matrix a.
    /// </summary>
    public abstract TReal TriangularMatrixNorm(MatrixNorm norm, 
      MatrixTriangle storageTriangle, MatrixDiagonal diag,
      int m, int n, Array2D<TComplex> a);

    /// <summary>
    /// Returns the value of the 1-norm, or the Frobenius norm, or 
    /// the infinity norm, or the element of largest absolute value of 
    /// a complex symmetric matrix a.
    /// </summary>
    public abstract TReal SymmetricMatrixNorm(MatrixNorm norm,
      MatrixTriangle storageTriangle, int n, Array2D<TComplex> a);

    /// <summary>
    /// Returns the value of the 1-norm, or the Frobenius norm, or 
    /// the infinity norm, or the element of largest absolute value of 
    /// a hermitian matrix a.
    /// </summary>
    public abstract TReal HermitianMatrixNorm(MatrixNorm norm,
      MatrixTriangle storageTriangle, int n, Array2D<TComplex> a);

    #endregion

    #region IParallelized Members

    /// <summary>
    /// Gets or sets the maximum degree of parallelism an algorithm may employ.
    /// </summary>
    public int MaxDegreeOfParallelism
    {
      // Reads return whatever SetMaxDegreeOfParallelism or the constructor last stored. That may
      // differ from the value a caller assigned.
      get
      {
        return maxDegreeOfParallelism;
      }
      // Assignments go through the virtual method rather than the field, so a derived
      // implementation decides what is actually stored and can act on the change.
      set
      {
        // Setting the field directly here would bypass any override of SetMaxDegreeOfParallelism.
        SetMaxDegreeOfParallelism(value);
      }
    }

    /// <summary>
    /// Sets the maximum degree of parallelism.
    /// </summary>
    protected virtual void SetMaxDegreeOfParallelism(int value)
    {
      // The incoming value passes through FL.V before it is stored. The getter returns that
      // result, so reading the property right after setting it is not guaranteed to give back the
      // assigned number. An override that does not call this base method must update the field by
      // other means, or the getter keeps its previous value.
      maxDegreeOfParallelism = FL.V(value);
    }

    /// <summary>
    /// Gets a value indicating whether the implementation can be used by
    /// multiple algorithms in parallel.
    /// </summary>
    public virtual bool HasSharedDegreeOfParallelism
    {
      // The base class reports false. A derived implementation whose parallelism setting is shared
      // across the algorithms using it must override this to return true.
      get { return false; }
    }

    #endregion
 }
}
