/*
 * Factors a band matrix into a row-pivoted LU product and reuses that factorization to solve
 * systems, form the inverse, count the rank and estimate the condition number. Decompose runs
 * lazily: each solver and query calls it first, and the Done flag makes later calls return at
 * once. L and U live together in one band array. The triangular factor views, the rank check and
 * every solve read that array at fixed row offsets. With Overwrite set, the base matrix's own
 * storage can be reused and is changed by the factorization.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    /// <summary>
    /// Represents an LU-decomposition of a <see cref="Extreme.Mathematics.LinearAlgebra.BandMatrix" /> instance.
    /// </summary>
    /// <seealso cref="Extreme.Mathematics.LinearAlgebra.LUDecomposition" />
    internal class VBB : LUDecomposition
    {
        /// <summary>
        /// Copied from the base matrix in Decompose and passed to every solve, so they stay 0 until
        /// Decompose has run.
        /// </summary>
        private int lowerBandwidth;
        private int upperBandwidth;
        /// <summary>
        /// Holds U's diagonal in row lowerBandwidth + upperBandwidth and the L multipliers from the
        /// next row down; Decompose, Rank and the factor views all depend on these offsets.
        /// </summary>
        private Array2D<double> factors;
        private PivotVector pivots;
        /// <summary>
        /// One-norm of the matrix before factoring, used by the default Rank tolerance and the
        /// condition estimate.
        /// </summary>
        private double oneNorm;
        private double pivotTolerance = 2.220446049250313e-16;

        /// <summary>
        /// Initializes a new instance that solves linear equations using LU-decomposition
        /// with the specified matrix.
        /// </summary>
        /// <param name="bandMatrix">The band matrix that is decomposed.</param>
        /// <param name="overwrite">[in] <c>true</c> if the base matrix can be overwritten; otherwise, <c>false</c>.</param>
        /// <exception cref="ArgumentNullException"><paramref name="bandMatrix" /> is <c>null</c>.</exception>
        public VBB(BandMatrix bandMatrix, bool overwrite)
            : base(bandMatrix, overwrite)
        {
            if (ReferenceEquals(bandMatrix, null))
            {
                // Do not localize these exception messages.
                // They happen during development and are never user-visible.
                throw new ArgumentNullException("bandMatrix");
            }
            // Scales double machine epsilon by Math.Min(bandMatrix.O, bandMatrix.V).
            pivotTolerance = 2.220446049250313e-16 * Math.Min(bandMatrix.O, bandMatrix.V);
        }

        public override void Decompose()
        {
            // Lets the solvers call Decompose unconditionally; Done is set only at the very end,
            // so a call that throws midway is retried from scratch next time.
            if (Done)
            {
                return;
            }
            BandMatrix a = BaseMatrix as BandMatrix;
            lowerBandwidth = a.LowerBandwidth;
            upperBandwidth = a.UpperBandwidth;
            // Storage is set up only when factors.O holds. The view starts lowerBandwidth rows
            // earlier, leaving room for the entries that row interchanges push above the band.
            // With Overwrite the base matrix's storage is used directly; otherwise a general band
            // copy keeps the input intact.
            if (factors.O)
            {
                // If overwrite, we try to extert the existing storage.
                if (Overwrite)
                {
                    factors = (BaseMatrix as BandMatrix).Storage.From(-lowerBandwidth, 0);
                }
                else
                {
                    // Create a copy.
                    factors = a.ToGeneralBandMatrix(true).Storage.From(-lowerBandwidth, 0);
                }
            }

            // Taken before factoring because with Overwrite the factorization replaces the base
            // matrix entries in place.
            oneNorm = a.OneNorm();

            // Initialize the pivot vector
            pivots = new PivotVector(a.O, new int[Math.Min(a.O, a.V)]);

            // Perform the factorization
            int returnValue = 0;
            // A positive returnValue is only recorded as singular here; the solvers raise
            // MatrixSingularException later.
            CoreImplementations.Decompositions.BandLUDecompose(a.O, a.V, lowerBandwidth, upperBandwidth,
                factors, pivots.O, out returnValue);
            if (returnValue > 0)
            {
                SetSingular();
            }

            // Gather results
            RowPermutation = pivots.ToPermutation();
            // Only rows are interchanged, so the column permutation is the identity.
            ColumnPermutation = new Permutation(a.ColumnCount);
            // Row interchanges can add up to lowerBandwidth nonzeros above the original band, so
            // U's bandwidth is the sum; bandwidths 1 and 2 give U 3 superdiagonals.
            UpperTriangularFactor = new BandMatrix(MatrixTriangle.Upper,
                Math.Min(a.O, a.V), a.V, lowerBandwidth + upperBandwidth,
                MatrixDiagonal.NonUnitDiagonal, factors);
            // L's unit diagonal is implied, so its view starts just below U's diagonal row.
            LowerTriangularFactor = new BandMatrix(MatrixTriangle.Lower,
                a.O, Math.Min(a.O, a.V), lowerBandwidth, MatrixDiagonal.UnitDiagonal,
                factors.From(lowerBandwidth + upperBandwidth + 1, 0));
            Done = true;
        }

        public override DenseVector Solve(DenseVector rightHandSide, bool overwrite)
        {
            if (ReferenceEquals(rightHandSide, null))
            {
                throw new ArgumentNullException("rightHandSide");
            }
            // Uses the same O/V comparison that GetInverse reports as a non-square matrix.
            if (BaseMatrix.O != BaseMatrix.V)
            {
                throw LV.Z();
            }
            if (BaseMatrix.O != rightHandSide.O)
            {
                // Do not localize these exception messages.
                // They happen during development and are never user-visible.
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row);
            }
            // Must run before IsSingular, since singularity is only known after factoring.
            Decompose();
            if (IsSingular())
            {
                throw new MatrixSingularException();
            }

            // Gather input
            DenseVector denseVector = rightHandSide;
            // The solution overwrites denseVector in place, so with overwrite true the caller's
            // vector becomes the result.
            if (!overwrite)
            {
                denseVector = (rightHandSide.Clone() as DenseVector);
            }
            int returnValue = 0;

            // Solve in place
            Array1D<double> array1D = denseVector.EG();
            // The vector is passed as a one-column two-dimensional view, with 1 in the slot where
            // the matrix overload passes denseMatrix.V.
            CoreImplementations.Decompositions.BandLUSolve(TransposeOperation.None,
                RowCount, lowerBandwidth, upperBandwidth, 1, factors, pivots.O, array1D.AsArray2DFrom(0, denseVector.O), out returnValue);
            denseVector.EG(array1D);

            // Results are already stored in input vector denseVector
            return denseVector;
        }

        public override DenseMatrix Solve(DenseMatrix rightHandSide, bool overwrite)
        {
            if (ReferenceEquals(rightHandSide, null))
            {
                throw new ArgumentNullException("rightHandSide");
            }
            if (BaseMatrix.O != BaseMatrix.V)
            {
                throw LV.Z();
            }
            if (BaseMatrix.O != rightHandSide.O)
            {
                throw LV.O("rightHandSide");
            }
            Decompose();
            if (IsSingular())
            {
                throw new MatrixSingularException();
            }

            // Gather input
            DenseMatrix denseMatrix = rightHandSide;
            if (!overwrite)
            {
                denseMatrix = (rightHandSide.Clone() as DenseMatrix);
            }
            int returnValue = 0;

            // Solve in place
            Array2D<double> array2D = denseMatrix.EG();
            CoreImplementations.Decompositions.BandLUSolve(TransposeOperation.None,
                RowCount, lowerBandwidth, upperBandwidth, denseMatrix.V, factors, pivots.O, array2D, out returnValue);
            denseMatrix.EG(array2D);

            // Results are already stored in input method denseMatrix
            return denseMatrix;
        }

        public override DenseMatrix SolveTranspose(DenseMatrix rightHandSide, bool overwrite)
        {
            if (ReferenceEquals(rightHandSide, null))
            {
                throw new ArgumentNullException("rightHandSide");
            }
            Decompose();
            if (IsSingular())
            {
                throw new MatrixSingularException();
            }

            // Gather input
            DenseMatrix denseMatrix = rightHandSide;
            if (!overwrite)
            {
                denseMatrix = (rightHandSide.Clone() as DenseMatrix);
            }
            int returnValue = 0;

            // Solve in place
            Array2D<double> array2D = denseMatrix.EG();
            // Reuses the same factors and pivots with TransposeOperation.Transpose instead of
            // factoring the transpose.
            CoreImplementations.Decompositions.BandLUSolve(TransposeOperation.Transpose,
                RowCount, lowerBandwidth, upperBandwidth, denseMatrix.V, factors, pivots.O, array2D, out returnValue);
            denseMatrix.EG(array2D);

            // Results are already stored in input method rightHandSide
            return denseMatrix;
        }

        public override DenseVector SolveTranspose(DenseVector rightHandSide, bool overwrite)
        {
            if (ReferenceEquals(rightHandSide, null))
            {
                throw new ArgumentNullException("rightHandSide");
            }
            Decompose();
            if (IsSingular())
            {
                throw new MatrixSingularException();
            }

            // Gather input
            DenseVector denseVector = rightHandSide;
            if (!overwrite)
            {
                denseVector = (rightHandSide.Clone() as DenseVector);
            }
            int returnValue = 0;

            // Solve in place
            Array1D<double> array1D = denseVector.EG();
            CoreImplementations.Decompositions.BandLUSolve(TransposeOperation.Transpose,
                RowCount, lowerBandwidth, upperBandwidth, 1, factors, pivots.O,
                array1D.AsArray2DFrom(0, denseVector.O), out returnValue);
            denseVector.EG(array1D);

            // Results are already stored in input method rightHandSide
            return denseVector;
        }

        public override int Rank(double tolerance)
        {
            Decompose();
            // A negative tolerance selects the default: epsilon × Math.Max(BaseMatrix.O,
            // BaseMatrix.V) × oneNorm.
            if (tolerance < 0.0)
            {
                tolerance = 2.220446049250313e-16*Math.Max(BaseMatrix.O, BaseMatrix.V)*oneNorm;
            }

            // Counts U diagonal entries whose magnitude exceeds tolerance; a diagonal of 4, 1e-20
            // and -3 with tolerance 1e-10 gives rank 2.
            ArraySlice<double> diagonal = factors.Row(lowerBandwidth + upperBandwidth );
            int num = 0;
            int num2 = Math.Min(RowCount, ColumnCount);
            for (int i = 0; i < num2; i++)
            {
                if (Math.Abs(diagonal[i]) > tolerance)
                {
                    num++;
                }
            }
            return num;
        }

        public override Matrix GetInverse(bool overwriteBaseMatrix)
        {
            if (BaseMatrix.O != BaseMatrix.V)
            {
                throw new DimensionMismatchException(Resources.GetString("matrixNotSquare"));
            }
            Decompose();
            if (IsSingular() )
            {
                throw new MatrixSingularException();
            }

            // Gather input
            // Work performed in place
            DenseMatrix denseMatrix = DenseMatrix.GetIdentity(BaseMatrix.ColumnCount);
            int returnValue;

            // Solve in place
            CoreImplementations.Decompositions.BandLUSolve(TransposeOperation.None,
                BaseMatrix.O, lowerBandwidth, upperBandwidth, denseMatrix.V, factors, pivots.O,
                denseMatrix.Storage, out returnValue);

            // Done. Results are already stored in matrix denseMatrix.
            return denseMatrix;
        }

        public override double EstimateConditionNumber()
        {
            Decompose();
            int returnValue;
            double result;
            CoreImplementations.Decompositions.BandLUEstimateCondition(MatrixNorm.OneNorm,
                RowCount, lowerBandwidth, upperBandwidth, factors, pivots.O,
                oneNorm, out result, out returnValue);
            // The estimate is inverted before returning; a result of 0 gives positive infinity,
            // not an exception.
            return 1.0/result;
        }
    }
}
