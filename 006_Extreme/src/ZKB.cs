/*
 * Factors a complex Hermitian matrix into triangular factors around a block diagonal of 1×1 and
 * 2×2 blocks, with row interchanges. That factorization then answers solves, the determinant, the
 * inverse, the condition number and the rank. Decompose works on a Hermitian copy or on the
 * original storage, records the one-norm before factoring, runs the core routine in place and
 * flags singularity. The solve, determinant, inverse, condition and rank methods each call it
 * first. They all share the packed result and the pivots array: a positive pivot marks a 1×1
 * block, any other value a 2×2 block, and its magnitude minus one gives the row swapped in.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Collections;

namespace Extreme
{
    /// <summary>
    /// Decomposition of a complex Hermitean matrix into an upper triangular matrix, a block diagonal matrix, and a
    /// lower triangular matrix.
    /// </summary>
    /// <typeparam name="A">The type of the real and imaginary parts of the complex numbers in the matrices.</typeparam>
    internal class ZKB<A> : SymmetricIndefiniteDecomposition<Complex<A>>
    {
        /// <summary>
        /// Working Hermitian matrix whose stored triangle the core routine overwrites with the
        /// packed factorization.
        /// </summary>
        HermitianMatrix<Complex<A>> factorized;
        int[] pivots;
        /// <summary>
        /// One-norm of the matrix taken before factoring, because EstimateConditionNumber needs it
        /// after the storage has been overwritten.
        /// </summary>
        A norm;

        public ZKB(Matrix<Complex<A>> matrix, bool overwrite) : base(matrix, overwrite) { }
        public override void Decompose()
        {
            if (Done)
                return;

            var bnorm = BaseMatrix.OneNorm().Re;

            // A base matrix that is not Hermitian is converted by extracting its lower triangle
            // from a dense view.
            factorized = BaseMatrix as HermitianMatrix<Complex<A>>;
            if (null == factorized)
                factorized = HermitianMatrix<Complex<A>>.Extract(BaseMatrix.AsDenseMatrix(), MatrixTriangle.Lower, true);

            // Overwrite decides whether CloneData runs on the copy before the in-place
            // factorization below.
            factorized = (HermitianMatrix<Complex<A>>)factorized.ShallowCopy();
            if (!Overwrite)
                factorized.CloneData();

            pivots = new int[factorized.RowCount];
            var work = new Array1D<Complex<A>>(factorized.RowCount);

            // Must run before HermitianDecompose, which replaces these entries.
            norm = LinearAlgebraOperations.HermitianMatrixNorm<A>(MatrixNorm.OneNorm, factorized.StoredTriangle, factorized.RowCount, factorized.Storage);

            int info;
            // Factors in place within the stored triangle and fills pivots; an info value above
            // zero is treated as singular below.
            CoreImplementations<A>.Decompositions.HermitianDecompose(factorized.StoredTriangle, factorized.RowCount, factorized.Storage, pivots, out info);

            var epsilon = Operations<A>.Epsilon;
            // A 1x1 block at or below machine epsilon, or a zero block reported by the
            // factorization, marks the matrix as singular, so solves and the inverse refuse to run.
            // Entries inside a 2x2 block are not tested on their own.
            var singular = info > 0;
            for (var i = 0; i < factorized.RowCount; i++)
            {
                if (pivots[i] > 0 && Operations<A>.LessThanOrEqual(
                    Operations<Complex<A>>.Abs(factorized[i, i]).Re,
                    epsilon))
                    singular = true;
            }
            if (singular)
            {
                SetSingular();
            }

            Done = true;
        }
        /// <summary>
        /// Expands the packed factorization into explicit matrices. v starts as the identity and
        /// accumulates the triangular factor through rank updates and row swaps, while d receives
        /// each 1×1 or 2×2 diagonal block.
        /// </summary>
        protected override void ComputeFactors()
        {
            var linalg = CoreImplementations<Complex<A>>.RawLinearAlgebra;

            var n = factorized.RowCount; 

            var length = factorized.RowCount;
            var a = factorized.Storage;

            var identity = DenseMatrix<Complex<A>>.GetIdentity(n);
            var v = identity.Storage;

            // One band above and one below hold every 2×2 block, since such a block occupies a
            // diagonal entry and its neighbours.
            var d = Matrix.CreateBanded<Complex<A>>(n, n,
                kl: 1, ku: 1);

            if (factorized.StoredTriangle == MatrixTriangle.Upper)
            {
                // With the upper triangle stored, blocks are read from the top down, and the
                // multipliers lie above the diagonal.
                for (var j = 0; j < n; j++)
                {
                    if (pivots[j] > 0)
                    {
                        d[j, j] = a[j, j];
                        if (j > 0)
                        {
                            // Adds the column of multipliers above row j, times row j of v, into
                            // rows 0..j−1 of v, then applies the recorded interchange; for
                            // example, pivot 3 at j = 1 swaps rows 1 and 2.
                            linalg.RankUpdate(j, length, Operations<Complex<A>>.One, a.Column(j), v.Row(j), v);
                            var s = pivots[j] - 1;
                            if (s != j)
                                linalg.Swap(length, v.Row(j), v.Row(s));
                        }
                    }
                    else
                    {
                        // 2×2 block on rows j and j+1: the lower off-diagonal entry is the
                        // conjugate of the stored upper one, so d stays Hermitian.
                        d[j, j] = a[j, j];
                        d[j + 1, j + 1] = a[j + 1, j + 1];
                        d[j, j + 1] = a[j, j + 1];
                        d[j + 1, j] = a[j, j + 1].Conjugate();

                        if (j > 0)
                        {
                            linalg.RankUpdate(j, length,
                                Operations<Complex<A>>.One,
                                a.Column(j), v.Row(j), v);
                            linalg.RankUpdate(j, length,
                                Operations<Complex<A>>.One,
                                a.Column(j + 1), v.Row(j + 1), v);

                            var s = Math.Abs(pivots[j]) - 1;
                            if (s != j)
                                linalg.Swap(length, v.Row(j), v.Row(s));
                        }

                        // Skips row j+1, which belongs to this block; the loop's increment then
                        // moves past it.
                        j = j + 1;
                    }
                }

                // The accumulated matrix is U, and L is its conjugate transpose.
                var u = identity;
                UpperTriangularFactor = u;
                LowerTriangularFactor = u.ConjugateTranspose();
                BlockDiagonalFactor = d;
                return;
            }

            // With the lower triangle stored, blocks are read from the bottom up, and the
            // multipliers lie below the diagonal in rows j+1..n−1.
            for (var j = n - 1; j >= 0; j--)
            {
                if (pivots[j] > 0)
                {
                    d[j, j] = a[j, j];

                    // The last row has no multipliers below it, so it gets neither an update nor a
                    // swap.
                    if (j + 1 != n)
                    {
                        var s = pivots[j] - 1;
                        linalg.RankUpdate(n - j - 1, length, Operations<Complex<A>>.One,
                            a.ColumnFrom(j + 1, j),
                            v.Row(j), v.From(j + 1, 0));

                        if (s != j)
                            linalg.Swap(length, v.Row(j), v.Row(s));
                    }
                }
                else
                {
                    // 2×2 block on rows j−1 and j, found from its lower row because the walk goes
                    // upward.
                    d[j - 1, j - 1] = a[j - 1, j - 1];
                    d[j, j] = a[j, j];
                    d[j, j - 1] = a[j, j - 1];
                    d[j - 1, j] = a[j, j - 1].Conjugate();

                    if (j + 1 != n)
                    {
                        linalg.RankUpdate(n - j - 1, length, Operations<Complex<A>>.One,
                            a.ColumnFrom(j + 1, j),
                            v.Row(j), v.From(j + 1, 0));
                        linalg.RankUpdate(n - j - 1, length, Operations<Complex<A>>.One,
                            a.ColumnFrom(j + 1, j - 1),
                            v.Row(j - 1), v.From(j + 1, 0));

                        var s = Math.Abs(pivots[j]) - 1;
                        if (s != j)
                            linalg.Swap(length, v.Row(j), v.Row(s));
                    }

                    // Skips row j−1 of the same block; the loop's decrement then passes it.
                    j = j - 1;
                }
            }

            // Here the accumulated matrix is L, and U is its conjugate transpose.
            var l = identity;
            LowerTriangularFactor = l;
            UpperTriangularFactor = l.ConjugateTranspose();
            BlockDiagonalFactor = d;
        }

        // Methods

        public override Vector<Complex<A>> SolveInto(TransposeOperation operation,
            Vector<Complex<A>> rightHandSide, Vector<Complex<A>> result)
        {
            // Argument check 

            Arguments.CheckNotNull(rightHandSide, nameof(rightHandSide));

            // Dimension check

            if (BaseMatrix.ColumnCount != rightHandSide.Length)
            {
                // The length must match the column count, so a 4×4 matrix needs a length-4 vector.
                throw new DimensionMismatchException(DimensionType.Length, nameof(rightHandSide),
                    DimensionType.Column);
            }

            // Cache test

            Decompose();

            // Singularity check

            if (IsSingular())
                throw new MatrixSingularException();

            // Initialize result

            if (null == result)
            {
                result = Vector.Create<Complex<A>>(rightHandSide.Length);
            }
            else if (result.Length != rightHandSide.Length)
            {
                throw ExceptionMessages.DifferentSolutionLength("rightHandSide", "result");
            }

            // The solve runs on a dense vector's raw storage, and WriteBack and CopyTo then carry
            // the values back to output and result.
            var output = result.AsDenseVector();

            // Copy the rhs to the result

            rightHandSide.CopyTo(output);

            int info;
            var storage = output.GetRawStorage();
            // Overwrites the copied right-hand side with the solution, treating it as a single
            // column of length n.
            CoreImplementations<A>.Decompositions.HermitianSolve(factorized.StoredTriangle, factorized.RowCount, 1, factorized.Storage, pivots,
                storage.AsArray2DFrom(0, result.Length), out info);
            output.WriteBack(storage);

            return output.CopyTo(result);
        }

        public override Matrix<Complex<A>> SolveInto(TransposeOperation operation, Matrix<Complex<A>> rightHandSide,
            Matrix<Complex<A>> result)
        {
            // Argument check

            Arguments.CheckNotNull(rightHandSide, nameof(rightHandSide));

            // Dimension check

            if (BaseMatrix.ColumnCount != rightHandSide.RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Row, nameof(rightHandSide),
                    DimensionType.Column);
            }

            // Cache test

            Decompose();

            // Singularity check

            if (IsSingular())
                throw new MatrixSingularException();

            // Initialize result

            if (null == result)
            {
                result = Matrix.Create<Complex<A>>(rightHandSide.RowCount, rightHandSide.ColumnCount);
            }
            else if (result.RowCount != rightHandSide.RowCount)
            {
                throw ExceptionMessages.DifferentSolutionLength("rightHandSide", "result");
            }
            else if (result.ColumnCount != rightHandSide.ColumnCount)
            {
                throw ExceptionMessages.DifferentSolutionHeight("rightHandSide", "result");
            }

            // Copy the rhs to the result

            var output = result.AsDenseMatrix();
            rightHandSide.CopyTo(output);
            var b = output.GetRawStorage();

            int info;
            // Solves every right-hand-side column in one call, with the column count taken from
            // result.
            CoreImplementations<A>.Decompositions.HermitianSolve(factorized.StoredTriangle, factorized.RowCount, result.ColumnCount,
                factorized.Storage, pivots, b, out info);


            output.WriteBack(b);

            return output.CopyTo(result);
        }
        public override Complex<A> GetDeterminant()
        {
            Decompose();

            var n = factorized.RowCount;
            var det = Operations<Complex<A>>.One;

            for (var i = 0; i < n; i++)
            {
                if (pivots[i] > 0)
                {
                    // A 1×1 block contributes its entry directly.
                    det = Operations<Complex<A>>.Multiply(det, factorized[i, i]);
                }
                else
                {
                    // A 2×2 block contributes d11·d22 − |d12|²; for example, [[2, 1+i], [1−i, 3]]
                    // gives 6 − 2 = 4. The i++ below then skips the block's second row.
                    det = Operations<Complex<A>>.Multiply(det,
                        Operations<Complex<A>>.Subtract(
                        Operations<Complex<A>>.Multiply(factorized[i, i], factorized[i + 1, i + 1]),
                        factorized[i, i + 1].MagnitudeSquared));
                    i++;
                }
            }

            return det;
        }
        public override Matrix<Complex<A>> GetInverse(bool overwrite)
        {
            Decompose();
            if (IsSingular())
                throw new MatrixSingularException();

            var result = factorized;
            // With overwrite set, the inverse is written into the factorization itself and
            // replaces the packed data that the other methods read; otherwise a clone receives it.
            if (!overwrite)
                result = (HermitianMatrix<Complex<A>>)factorized.Clone();

            int info;
            CoreImplementations<A>.Decompositions.HermitianInvert(factorized.StoredTriangle, factorized.RowCount, result.Storage, pivots, out info);

            return result;

        }
        public override Complex<A> EstimateConditionNumber()
        {
            Decompose();

            int info;
            A anorm = Operations<A>.Zero;


            // Passes the norm saved in Decompose because the storage now holds the factorization;
            // the value returned through anorm is then inverted, so 0.01 yields 100.
            CoreImplementations<A>.Decompositions.HermitianEstimateCondition(factorized.StoredTriangle, factorized.RowCount,
                factorized.Storage, pivots, norm, out anorm, out info);

            return Operations<Complex<A>>.Reciprocal(anorm);
        }

        public override int Rank(Complex<A> tolerance)
        {
            Decompose();

            var r = tolerance.Re;
            // A negative tolerance selects the default threshold Epsilon·max(rows,
            // columns)·one-norm, so a 3×3 matrix with one-norm 10 gets 30·Epsilon.
            if (Operations<A>.Sign(r) < 0)
            {
                var eps = Operations<A>.Multiply(
                    Operations<A>.Epsilon,
                    Operations<A>.FromInt32(Math.Max(BaseMatrix.RowCount, BaseMatrix.ColumnCount)));
                var n = BaseMatrix.OneNorm();
                r = Operations<A>.Multiply(eps, n.Re);
            }

            // Counts the 1x1 blocks of the block diagonal factor whose magnitude exceeds the
            // threshold; each 2x2 block from the pivoting is nonsingular and counts fully.
            var diag = factorized.GetDiagonal(0);

            var i = 0;
            for (var j = 0; j < diag.Length; j++)
            {
                // Negative pivots mark rows of 2×2 blocks; the magnitude test is strict, so an
                // entry exactly at the threshold is not counted.
                if (pivots[j] < 0 || Operations<Complex<A>>.Compare(Operations<Complex<A>>.Abs(diag[j]), (Complex<A>)r) > 0)
                    i++;
            }

            return i;
        }
    }
}
