/*
 * Solves the complex generalized eigenvalue problem for a matrix pair. It keeps right eigenvectors
 * and numerator/denominator pairs, and each eigenvalue is the quotient of its pair.
 */
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
  internal class ZLB<A> : GeneralizedEigenvalueDecomposition<Complex<A>>
  {
    public ZLB(DenseMatrix<Complex<A>> matrix, DenseMatrix<Complex<A>> secondaryMatrix, bool overwrite) : base(matrix, secondaryMatrix, overwrite)
    {
    }

    public override void Decompose()
    {
      if (this.Done)
      {
        return;
      }
      DenseMatrix<Complex<A>> denseMatrix;
      // With Overwrite the input matrices themselves go to the core routine; otherwise clones do.
      if (this.Overwrite)
      {
        denseMatrix = (DenseMatrix<Complex<A>>)this.BaseMatrix;
      }
      else
      {
        denseMatrix = (DenseMatrix<Complex<A>>)this.BaseMatrix.Clone();
      }
      DenseMatrix<Complex<A>> denseMatrix2;
      if (this.Overwrite)
      {
        denseMatrix2 = (DenseMatrix<Complex<A>>)this.SecondaryBaseMatrix;
      }
      else
      {
        denseMatrix2 = (DenseMatrix<Complex<A>>)this.SecondaryBaseMatrix.Clone();
      }
      int rowCount = denseMatrix.RowCount;
      DenseMatrix<Complex<A>> denseMatrix3 = Matrix.Create<Complex<A>>(rowCount, rowCount);
      DenseVector<Complex<A>> denseVector = Vector.Create<Complex<A>>(rowCount);
      DenseVector<Complex<A>> denseVector2 = Vector.Create<Complex<A>>(rowCount);
      // 'N' and 'V' request no left eigenvectors but right ones, so denseMatrix3 can fill both
      // output arguments.
      CoreImplementations<A>.Decompositions.GeneralizedEigenvalueDecompose('N', 'V', rowCount, denseMatrix.Storage, denseMatrix2.Storage, denseVector.Storage.AsArray1D(), denseVector2.Storage.AsArray1D(), denseMatrix3.Storage, denseMatrix3.Storage, out _);
      // A zero numerator means a zero eigenvalue, which marks the pair singular.
      if (Operations<A>.IsZero(Vector.AbsoluteMin<A>(denseVector)))
      {
        this.SetSingular();
      }
      this.Eigenvectors = denseMatrix3;
      this.EigenvalueNumerators = denseVector;
      this.EigenvalueDenominators = denseVector2;
      this.Eigenvalues = Vector.ElementwiseDivide<Complex<A>>(denseVector, denseVector2);
      this.Done = true;
    }
  }
}
