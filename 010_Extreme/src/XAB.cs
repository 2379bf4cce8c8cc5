using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;

namespace Extreme
{
    internal class XAB : VAB
    {
        private class EtaFile
        {
            private double[] values;

            private int[] indexes;

            private int[] pivotIndexes;

            private int[] starts;

            private int count;

            public EtaFile(int capacity, double density)
            {
                int size = (int)((double)capacity * (2.0 + density));
                values = new double[size];
                indexes = new int[size];
                pivotIndexes = new int[capacity];
                starts = new int[capacity];
            }

            public void Clear()
            {
                count = 0;
            }

            public void Add(SparseVector column, int pivot)
            {
                int start = starts[count];
                int nonzeroCount = column.NonzeroCount;
                if (start + nonzeroCount > values.Length)
                {
                    Array.Resize(ref values, Math.Max(start + nonzeroCount, 2 * values.Length));
                    Array.Resize(ref indexes, Math.Max(start + nonzeroCount, 2 * values.Length));
                }
                LV<double> storage = ((TU<double>)column).LF();
                Array.Copy(storage.get_O(), storage.get_V(), indexes, start, nonzeroCount);
                Array.Copy(storage.get_O(), storage.get_V(), values, start, nonzeroCount);
                int end = start + nonzeroCount;
                double inversePivot = 1.0 / column[pivot];
                for (int i = start; i < end; i++)
                {
                    if (indexes[i] == pivot)
                    {
                        values[i] = inversePivot - 1.0;
                    }
                    else
                    {
                        values[i] *= 0.0 - inversePivot;
                    }
                }
                pivotIndexes[count] = pivot;
                count++;
                starts[count] = start + nonzeroCount;
            }

            public void Apply(double[] vector)
            {
                double[] array = values;
                int[] array2 = indexes;
                int[] array3 = pivotIndexes;
                int[] array4 = starts;
                int etaCount = count;
                int position = 0;
                for (int i = 0; i < etaCount; i++)
                {
                    double factor = vector[array3[i]];
                    for (int end = array4[i + 1]; position < end; position++)
                    {
                        vector[array2[position]] += factor * array[position];
                    }
                }
            }

            public void ApplyTranspose(double[] vector)
            {
                int i = starts[count];
                for (int eta = count - 1; eta >= 0; eta--)
                {
                    int pivot = pivotIndexes[eta];
                    int position = i;
                    i = starts[eta];
                    double sum = 0.0;
                    while (--position >= i)
                    {
                        sum += vector[indexes[position]] * values[position];
                    }
                    vector[pivot] += sum;
                }
            }
        }

        private int fillPerColumn;

        private GAB factorization;

        private SparseCompressedColumnMatrix upperTranspose;

        private EtaFile etaFile;

        private int refactorCount;

        private double pivotThreshold;

        private DenseVector workVector;

        private int[] indexBuffer;

        public XAB(UBB problem)
            : base(problem)
        {
            pivotThreshold = 1.0;
            indexBuffer = new int[problem.get_PC()];
        }

        public override void O(VAB basis)
        {
            base.O(basis);
            indexBuffer = new int[basis.get_FB()];
        }

        [System.Runtime.CompilerServices.SpecialName]
        public override bool get_V()
        {
            if (ReferenceEquals(factorization, null))
            {
                throw new InvalidOperationException();
            }
            return factorization.IsSingular();
        }

        public override void AB()
        {
            base.AB();
            refactorCount++;
            int transfer = get_HB() / (1 + refactorCount);
            int gB = get_GB();
            set_HB(get_HB() - transfer);
            HB(gB + transfer);
        }

        public override int Z()
        {
            return factorization.SingularIndex;
        }

        public override bool EB(int pivot, Vector column)
        {
            JB();
            if (get_GB() >= get_HB())
            {
                return true;
            }
            if (!(column is SparseVector sparse))
            {
                sparse = column.ToSparseVector();
            }
            etaFile.Add(sparse, pivot);
            return false;
        }

        private SparseCompressedColumnMatrix BuildBasisMatrix()
        {
            int count = bff.get_PC();
            int nonzeroCount = 0;
            for (int i = 0; i < count; i++)
            {
                nonzeroCount += bff.bhx[FB(i)].NonzeroCount;
            }
            SparseCompressedColumnMatrix sparse = Matrix.CreateSparse(count, count, nonzeroCount);
            sparse.BG();
            for (int j = 0; j < count; j++)
            {
                sparse.AG(j, bff.bhx[FB(j)] as TU<double>);
            }
            return sparse;
        }

        protected override void DB()
        {
            SparseCompressedColumnMatrix sparseCompressedColumnMatrix = BuildBasisMatrix();
            factorization = (GAB)sparseCompressedColumnMatrix.GetLUDecomposition(true);
            if (sparseCompressedColumnMatrix.NonzeroCount / sparseCompressedColumnMatrix.ColumnCount < 3)
            {
                factorization.PivotThreshold = 10.0;
            }
            factorization.BG(pivotThreshold);
            FB(factorization.ColumnPermutation);
            int nonzeroCount = ((SparseMatrix)factorization.LowerTriangularFactor).NonzeroCount + ((SparseMatrix)factorization.UpperTriangularFactor).NonzeroCount;
            fillPerColumn = nonzeroCount / factorization.BaseMatrix.V;
            if (factorization.IsSingular())
            {
                refactorCount++;
                return;
            }
            upperTranspose = (SparseCompressedColumnMatrix)factorization.UpperTriangularFactor.Transpose();
            int pC = bff.get_PC();
            set_HB(Math.Min(LinearProgram.ahe + pC / LinearProgram.ahf, 1800) / (1 + Math.Min(10, refactorCount)));
            if (etaFile == null)
            {
                etaFile = new EtaFile(get_HB() + 2, (double)sparseCompressedColumnMatrix.NonzeroCount / (double)sparseCompressedColumnMatrix.ColumnCount);
            }
            else
            {
                etaFile.Clear();
            }
            IB();
        }

        private DenseVector GetWorkVector()
        {
            if (ReferenceEquals(workVector, null))
            {
                workVector = Vector.Create(bff.get_PC());
            }
            return workVector;
        }

        public override void BB(Vector right, Vector result)
        {
            SparseVector sparseVector = result as SparseVector;
            DenseVector denseVector = result as DenseVector;
            if (right.IsSparse && right.NonzeroCount + 5 * fillPerColumn < 0.2 * (double)right.Length && fillPerColumn < 15)
            {
                if (ReferenceEquals(denseVector, null))
                {
                    denseVector = GetWorkVector();
                }
                else
                {
                    denseVector.SetValue(0.0);
                }
                factorization.AG(right as TU<double>, denseVector.StorageArray, indexBuffer);
            }
            else
            {
                if (ReferenceEquals(denseVector, null))
                {
                    denseVector = GetWorkVector();
                }
                right.CopyTo(denseVector);
                denseVector.Permute(factorization.RowPermutation);
                factorization.LowerTriangularFactor.Solve(denseVector, true);
                factorization.UpperTriangularFactor.Solve(denseVector, true);
            }
            double[] storageArray = denseVector.StorageArray;
            etaFile.Apply(storageArray);
            if (ReferenceEquals(denseVector, result))
            {
                return;
            }
            if (!ReferenceEquals(sparseVector, null))
            {
                sparseVector.SetValue(0.0);
                double[] array = denseVector.StorageArray;
                for (int i = 0; i < array.Length; i++)
                {
                    double value = array[i];
                    if (value != 0.0)
                    {
                        array[i] = 0.0;
                        if (Math.Abs(value) >= 1E-14)
                        {
                            sparseVector.AG(value, i);
                        }
                    }
                }
            }
            else
            {
                denseVector.CopyTo(result);
            }
        }

        public override void CB(Vector right, Vector result)
        {
            DenseVector denseVector = result as DenseVector;
            if (ReferenceEquals(denseVector, null))
            {
                denseVector = GetWorkVector();
                foreach (IndexValuePair nonzeroComponent in right.NonzeroComponents)
                {
                    denseVector.SetValue(nonzeroComponent.Value, nonzeroComponent.Index);
                }
            }
            else if (!ReferenceEquals(denseVector, right))
            {
                right.CopyTo(denseVector);
            }
            double[] storageArray = denseVector.StorageArray;
            etaFile.ApplyTranspose(storageArray);
            upperTranspose.Solve(denseVector, true);
            factorization.LowerTriangularFactor.SolveTranspose(denseVector, true);
            if (result is SparseVector sparseVector)
            {
                Permutation rowPermutation = factorization.RowPermutation;
                sparseVector.SetToZero();
                double[] array = denseVector.StorageArray;
                for (int i = 0; i < array.Length; i++)
                {
                    double value = array[i];
                    if (value != 0.0)
                    {
                        array[i] = 0.0;
                        if (Math.Abs(value) > 1E-14)
                        {
                            sparseVector.AG(value, rowPermutation[i]);
                        }
                    }
                }
            }
            else
            {
                denseVector.Permute(factorization.RowPermutation, true);
            }
        }
    }
}
