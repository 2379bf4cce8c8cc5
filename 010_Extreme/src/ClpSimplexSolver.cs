/*
 * Solves linear systems with a simplex basis matrix and with its transpose. It combines a sparse
 * LU factorization, taken at the last refactorization, with one stored eta vector for each basis
 * change made since. Refactorize builds and factors the basis, permutes the basis to the factor's
 * column order, sets the update limit and empties the eta store. Update then appends one eta per
 * pivot until that limit is reached. SolveAlpha and Solve share a lazily created dense scratch
 * vector and the pathIndices buffer.
 */
using System;
using System.Linq;
using System.Diagnostics.Contracts;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;

namespace Extreme
{
    // Solves systems with the basis matrix of a simplex method using a
    // sparse LU decomposition of the basis and a sequence of eta vectors
    // for the basis updates made since the last refactorization.
    internal class ClpSimplexSolver : SimplexSolver
    {
        /// <summary>
        /// Nonzeros of the L and U factors divided by the basis column count, using integer
        /// division, so 120 nonzeros over 40 columns gives 3; SolveAlpha uses it to choose the
        /// sparse solve.
        /// </summary>
        int averageColumnCount;
        SparseLUDecomposition<double> luDecomposition;
        /// <summary>
        /// Transpose of the upper factor, rebuilt only after a non-singular factorization; Solve
        /// uses it for the U-transpose step.
        /// </summary>
        SparseCompressedColumnMatrix<double> up;
        EtaLowerTriangularMatrix ej;
        /// <summary>
        /// Incremented by Clear and by each singular factorization and never reset here;
        /// Refactorize divides the update limit by one plus this count, capping the count at 10.
        /// </summary>
        int refactoringFailureCount;
        double refactoringSensitivity;
        /// <summary>
        /// Scratch vector of length ConstraintCount that the sparse-output loops zero while reading
        /// it, so later calls can fill it at only a few positions.
        /// </summary>
        DenseVector<double> denseTempResult;
        /// <summary>
        /// Work buffer handed to SolveSparse, sized to the constraint count and reallocated in
        /// Initialize.
        /// </summary>
        int[] pathIndices;

        public ClpSimplexSolver(SimplexMethodBase method)
            : base(method)
        {
            refactoringSensitivity = 1.0;
            pathIndices = new int[method.ConstraintCount];
        }

        public override void Initialize(SimplexSolver other)
        {
            base.Initialize(other);
            pathIndices = new int[other.ConstraintCount];
        }

        public override bool IsSingular
        {
            get
            {
                if (luDecomposition == null)
                    throw new InvalidOperationException();
                return luDecomposition.IsSingular();
            }
        }

        /// <summary>
        /// Shrinks the update budget after base.Clear: with TotalUpdateLimit 100 and the failure
        /// count rising to 1, newTransformSize is 100/2 = 50, the limit drops to 50, and
        /// RelaxUpdateLimit gets the current count plus 50.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            refactoringFailureCount++;
            int newTransformSize = TotalUpdateLimit /
                (1 + refactoringFailureCount);
            int currentCount = CurrentTransformCount;
            TotalUpdateLimit -= newTransformSize;
            RelaxUpdateLimit(currentCount + newTransformSize);
        }

        public override int UpdateCount
        {
            // Reports the dimension of the factored basis, not the number of eta updates, and
            // needs Refactorize to have run first.
            get { return luDecomposition.BaseMatrix.ColumnCount; }
        }

        public override bool Update(int pivotIndex, Vector<double> updateVector)
        {
            Initialize();
            // Once the limit is reached, the eta is not stored and true is returned.
            if (CurrentTransformCount >= TotalUpdateLimit)
            {
                return true;
            }
            // Collect the Eta vector of the given update vector
            var v = updateVector as SparseVector<double>
                ?? updateVector.ToSparseVector();

            // Record the pivot to the transformation matrix
            ej.AddUpdate(v, pivotIndex);

            return false;
        }

        // Builds the basis matrix from the constraint columns
        // of the basic variables.
        private SparseCompressedColumnMatrix<double> GetBaseMatrix()
        {
            int m = method.ConstraintCount;

            // Nonzeros are counted first so the sparse matrix is allocated with exact capacity;
            // columns are then copied in basis position order.
            int nz = 0;
            for (int i = 0; i < m; i++)
            {
                nz += method.constraintArrays[GetBasisVariable(i)].NonzeroCount;
            }
            var result = Matrix.CreateSparse<double>(m, m, nz);
            result.StartColumnIndices();
            for (int k = 0; k < m; k++)
            {
                result.CopyColumn(k, method.constraintArrays[GetBasisVariable(k)]
                    as SparseVector<double>);
            }
            return result;
        }

        protected override void Refactorize()
        {
            var basis = GetBaseMatrix();
            luDecomposition = (SparseLUDecomposition<double>)basis.GetLUDecomposition(true);
            // Integer division: 50 nonzeros over 20 columns gives 2, so such sparse bases get a
            // pivot threshold of 10.
            if (basis.NonzeroCount / basis.ColumnCount < 3)
            {
                luDecomposition.PivotThreshold = 10.0;
            }
            luDecomposition.SetRelativeSingularityThreshold(refactoringSensitivity);
            // Reorders the basic variables by the factor's column permutation, so basis positions
            // follow the factor's column order.
            PermuteBasis(luDecomposition.ColumnPermutation);

            int unpackCost = ((SparseMatrix<double>)luDecomposition.LowerTriangularFactor).NonzeroCount +
                ((SparseMatrix<double>)luDecomposition.UpperTriangularFactor).NonzeroCount;
            averageColumnCount = unpackCost / luDecomposition.BaseMatrix.ColumnCount;

            // A singular factor returns early, skipping the new transposed factor, the limit
            // reset, the eta clear and OnRefactored.
            if (luDecomposition.IsSingular())
            {
                refactoringFailureCount++;
                return;
            }

            // The transposed upper factor is used for solves
            // with the transposed basis.
            up = (SparseCompressedColumnMatrix<double>)luDecomposition.UpperTriangularFactor.
                Transpose();

            var m = method.ConstraintCount;
            // For example, a sum of 2000 with 2 failures gives min(2000, 1800) / 3 = 600 updates.
            TotalUpdateLimit = Math.Min(LinearProgram.infeasibilityUpdateLimit +
                m / LinearProgram.baseFormUpdateLimit, 1800) /
                (1 + Math.Min(10, refactoringFailureCount));

            if (ej == null)
            {
                // Capacity is the limit plus 2 because columnStarts needs count + 1 entries; each
                // eta is budgeted at 2 plus the average nonzeros per basis column.
                ej = new EtaLowerTriangularMatrix(TotalUpdateLimit + 2,
                    (double)basis.NonzeroCount / basis.ColumnCount);
            }
            else
            {
                ej.Clear();
            }

            OnRefactored();
        }

        private DenseVector<double> GetRowVector()
        {
            if (denseTempResult == null)
            {
                denseTempResult = Vector.Create<double>(method.ConstraintCount);
            }
            return denseTempResult;
        }

        public override void SolveAlpha(Vector<double> cost, Vector<double> result)
        {
            var sparseResult = result as SparseVector<double>;
            var denseResult = result as DenseVector<double>;
            int n = 0;

            // The sparse path needs a sparse cost, nonzeros plus five times the average under a
            // fifth of the length, and an average below 15: length 1000, average 4 and 150
            // nonzeros gives 170 < 200.
            if (cost.IsSparse && cost.NonzeroCount + 5 * averageColumnCount <
                0.2 * cost.Length && averageColumnCount < 15)
            {
                if (denseResult == null)
                    denseResult = GetRowVector();
                else
                    denseResult.SetValue(0.0);
                n = luDecomposition.SolveSparse(cost as ISparseVector<double>, denseResult.Storage.Values, pathIndices);
            }
            else
            {
                if (denseResult == null)
                    denseResult = GetRowVector();
                // Dense path: copy the cost, apply the row permutation, then solve forward with L
                // and backward with U, both in place.
                var x = cost.CopyTo(denseResult);
                denseResult.PermuteInPlace(luDecomposition.RowPermutation);
                var w = luDecomposition.LowerTriangularFactor.Solve(denseResult, true);
                luDecomposition.UpperTriangularFactor.Solve(denseResult, true);
            }

            double[] resultArray = denseResult.Storage.Values;
            // Etas are applied after the LU solve, oldest first, so the result reflects every
            // basis change since factoring.
            ej.Solve(resultArray);

            if (denseResult == result)
                return;
            // Each scratch entry is zeroed as it is read, leaving the shared buffer clean, and
            // magnitudes below 1e-14 are dropped.
            if (sparseResult != null)
            {
                sparseResult.SetValue(0.0);
                var data = denseResult.Storage.Values;
                for (int i = 0; i < data.Length; i++)
                {
                    var value = data[i];
                    if (value != 0.0)
                    {
                        data[i] = 0.0;
                        if (Math.Abs(value) >= 1e-14)
                            sparseResult.InsertValue(value, i);
                    }
                }
                return;
            }
            denseResult.CopyTo(result);
        }

        /// <summary>
        /// Transposed solve in the reverse order of SolveAlpha: etas newest first, then the
        /// U-transpose solve via up, then the L-transpose solve, then undoing the row permutation.
        /// </summary>
        public override void Solve(Vector<double> cost, Vector<double> result)
        {
            var denseResult = result as DenseVector<double>;

            // Only the cost's nonzero positions are written, which relies on the scratch having
            // been left zero by the sparse-output loops.
            if (denseResult == null)
            {
                denseResult = GetRowVector();
                foreach (var item in cost.NonzeroElements)
                {
                    denseResult.SetValue(item.Value, item.Index);
                }
            }
            else
            {
                cost.CopyTo(denseResult);
            }
            double[] workValues = denseResult.Storage.Values;
            ej.SolveTranspose(workValues);
            var temp = up.Solve(denseResult, true);
            var temp2 = luDecomposition.LowerTriangularFactor.SolveTranspose(denseResult, true);

            var sparseResult = result as SparseVector<double>;
            if (sparseResult != null)
            {
                var permutation = luDecomposition.RowPermutation;
                sparseResult.SetToZero();
                var values = denseResult.Storage.Values;
                for (int i = 0; i < values.Length; i++)
                {
                    var value = values[i];
                    if (value != 0.0)
                    {
                        values[i] = 0.0;
                        // The row permutation is applied while inserting, so scratch entry i lands
                        // at index permutation[i].
                        if (Math.Abs(value) > 1e-14)
                            sparseResult.InsertValue(value, permutation[i]);
                    }
                }
                return;
            }
            // A dense result is permuted in place, with the flag set to true.
            denseResult.PermuteInPlace(luDecomposition.RowPermutation, true);
        }

        // Stores the eta vectors of the basis updates in compact form.
        private class EtaLowerTriangularMatrix
        {
            private double[] values;
            private int[] indices;
            private int[] pivotIndices;
            private int[] columnStarts;
            private int count;

            public EtaLowerTriangularMatrix(int capacity, double averageColumnCount)
            {
                int size = (int)(capacity * (2.0 + averageColumnCount));
                values = new double[size];
                indices = new int[size];
                pivotIndices = new int[capacity];
                columnStarts = new int[capacity];
            }

            public void Clear()
            {
                count = 0;
            }

            public void AddUpdate(SparseVector<double> v, int pivotIndex)
            {
                int start = columnStarts[count];
                int nonzeroCount = v.NonzeroCount;
                // Grows the arrays when the new entries do not fit, to at least double the current
                // length.
                if (start + nonzeroCount > values.Length)
                {
                    Array.Resize<double>(ref values, Math.Max(start + nonzeroCount, 2 * values.Length));
                    Array.Resize<int>(ref indices, Math.Max(start + nonzeroCount, 2 * values.Length));
                }
                var storage = ((ISparseVector<double>)v).GetSparseStorage();
                Array.Copy(storage.Indices, storage.Offset, indices, start, nonzeroCount);
                Array.Copy(storage.Values, storage.Offset, values, start, nonzeroCount);
                int end = start + nonzeroCount;
                // With pivot value p, the pivot entry becomes 1/p - 1 and each other entry becomes
                // -v_i/p. For v = (2 at pivot, 4 elsewhere) this stores -0.5 and -2, and applying
                // it to x = (6, 10) gives (3, -2), which solves the eta system. The pivot row must
                // be among v's nonzeros.
                double pivotInverse = 1.0 / v[pivotIndex];
                for (int k = start; k < end; k++)
                {
                    if (indices[k] == pivotIndex)
                    {
                        values[k] = pivotInverse - 1.0;
                    }
                    else
                    {
                        values[k] *= -pivotInverse;
                    }
                }
                pivotIndices[count] = pivotIndex;
                count++;
                // The next column's start is written after incrementing count, so columnStarts
                // always holds count + 1 valid entries.
                columnStarts[count] = start + nonzeroCount;
            }

            public void Solve(double[] x)
            {
                double[] etaValues = values;
                int[] etaIndices = indices;
                int[] pivots = pivotIndices;
                int[] starts = columnStarts;
                int etaCount = count;
                int k = 0;
                // Etas are applied oldest first, and k runs on across columns because they are
                // stored back to back. The pivot value is read before each column's loop, so the
                // pivot's own stored 1/p - 1 entry scales the original value.
                for (int j = 0; j < etaCount; j++)
                {
                    double pivotValue = x[pivots[j]];
                    for (int end = starts[j + 1]; k < end; k++)
                    {
                        x[etaIndices[k]] += pivotValue * etaValues[k];
                    }
                }
            }

            /// <summary>
            /// Applies the transposed etas newest first, walking k backward through each column. It
            /// adds the column's dot product with x to the pivot entry, so with p = 2 and x = (6,
            /// 10) the pivot becomes 6 + 6(-0.5) + 10(-2) = -17.
            /// </summary>
            public void SolveTranspose(double[] x)
            {
                int start = columnStarts[count];
                for (int j = count - 1; j >= 0; j--)
                {
                    int pivot = pivotIndices[j];
                    int k = start;
                    start = columnStarts[j];
                    double sum = 0.0;
                    while (--k >= start)
                    {
                        sum += x[indices[k]] * values[k];
                    }
                    x[pivot] += sum;
                }
            }
        }
    }
}
