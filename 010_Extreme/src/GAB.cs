using System;
using System.Threading;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    internal class GAB : LUDecomposition
    {
        private SparseMatrix workMatrix;

        private Permutation inverseRowPermutation;

        private Permutation inverseColumnPermutation;

        private int singularIndex;

        private double tolerance = 2.220446049250313E-16;

        private FAB ordering = FAB.V;

        private double pivotThreshold = 1.0;

        private ThreadLocal<double[]> workspace = new ThreadLocal<double[]>();

        public GAB(SparseMatrix matrix, bool overwrite) : base(matrix, overwrite)
        {
            if (matrix == null)
            {
                throw new ArgumentNullException("matrix");
            }
            tolerance = 2.220446049250313E-16 * Math.Min(((Matrix)matrix).O, matrix.V);
        }

        internal FAB Ordering
        {
            get
            {
                return ordering;
            }
            set
            {
                ordering = value;
            }
        }

        internal double PivotThreshold
        {
            get
            {
                return pivotThreshold;
            }
            set
            {
                pivotThreshold = value;
            }
        }

        public override void Decompose()
        {
            BG(pivotThreshold);
        }

        public void BG(double threshold)
        {
            Factor(threshold);
        }

        internal int SingularIndex
        {
            get
            {
                return singularIndex;
            }
        }

        private bool Factor(double threshold)
        {
            if (Done)
            {
                return false;
            }
            if (workMatrix == null)
            {
                if (BaseMatrix is SparseMatrix && Overwrite)
                {
                    workMatrix = (SparseMatrix)BaseMatrix;
                }
                else
                {
                    workMatrix = (SparseMatrix)BaseMatrix.Clone();
                }
            }
            SparseCompressedColumnMatrix columnMatrix = workMatrix as SparseCompressedColumnMatrix;
            if (!ReferenceEquals(columnMatrix, null))
            {
                Permutation rowPermutation;
                Permutation columnPermutation = null;
                switch (ordering)
                {
                    case FAB.V:
                        columnPermutation = columnMatrix.GetColumnOrdering();
                        break;
                    case FAB.O:
                    default:
                        columnPermutation = new Permutation(columnMatrix.ColumnCount);
                        break;
                }
                SparseCompressedColumnMatrix lower;
                SparseCompressedColumnMatrix upper;
                int info = columnMatrix.AG(threshold, columnPermutation, out lower, out upper, out rowPermutation);
                if (info < 0)
                {
                    SetSingular();
                    singularIndex = -1 - info;
                }
                if (!ReferenceEquals(rowPermutation, null))
                {
                    inverseRowPermutation = rowPermutation.GetInverse();
                }
                if (!ReferenceEquals(columnPermutation, null))
                {
                    inverseColumnPermutation = columnPermutation.GetInverse();
                }
                LowerTriangularFactor = lower;
                UpperTriangularFactor = upper;
                RowPermutation = rowPermutation;
                ColumnPermutation = columnPermutation;
            }
            else
            {
                throw new NotSupportedException();
            }
            Done = true;
            return true;
        }

        public DenseVector AG(SparseVector vector)
        {
            DenseVector result = Vector.Create(vector.Length);
            AG((TU<double>)vector, result);
            return result;
        }

        internal SparseVector AG(TU<double> vector, SparseVector result)
        {
            double[] values = new double[((Vector)vector).Length];
            int[] indexes = new int[values.Length];
            int count = AG(vector, values, indexes);
            WV.Z(indexes, 0, count);
            result.AG(count);
            result.SetValue(0.0);
            for (int i = 0; i < count; i++)
            {
                int index = indexes[i];
                result.AG(values[index], index);
            }
            return result;
        }

        internal int AG(TU<double> vector, DenseVector result)
        {
            int[] indexes = new int[result.Length];
            return AG(vector, result.StorageArray, indexes);
        }

        internal int AG(TU<double> vector, double[] values, int[] indexes)
        {
            Factor(1.0);
            if (IsSingular())
            {
                throw new MatrixSingularException();
            }
            LV<double> storage = vector.LF();
            double[] array = storage.get_O();
            int storageArrayCount = storage.get_O();
            int startIndex = storage.get_V();
            for (int i = 0; i < storageArrayCount; i++)
            {
                indexes[i] = RowPermutation.Inverse(storage.get_O()[startIndex + i]);
                values[indexes[i]] = array[startIndex + i];
            }
            SparseCompressedColumnMatrix lower = (SparseCompressedColumnMatrix)LowerTriangularFactor;
            SparseCompressedColumnMatrix upper = (SparseCompressedColumnMatrix)UpperTriangularFactor;
            int count = lower.AG(storageArrayCount, indexes, values);
            return upper.AG(count, indexes, values);
        }
    }
}
