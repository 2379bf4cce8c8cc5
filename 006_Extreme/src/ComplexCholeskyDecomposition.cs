/*
 * Computes a Cholesky factorization A = L·Lᴴ of a complex Hermitian positive definite matrix and
 * uses it to solve systems, invert, and estimate determinant, condition number and rank.
 * TryDecompose factors the stored triangle of the matrix in place through CoreImplementations. It
 * records the matrix one-norm beforehand, then keeps the computed triangle and its conjugate
 * transpose as the lower and upper factors. The solve, inverse, condition, rank and Factors
 * members call Decompose first and then read those stored factors. The factorization is flagged
 * singular when the smallest diagonal magnitude of the factor is at or below epsilon.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
namespace Extreme
{
	/// <summary>
	/// Provides a Cholesky decomposition of a complex Hermitian positive definite
	/// matrix.
	/// </summary>
	internal sealed class ComplexCholeskyDecomposition<A> : CholeskyDecomposition<Mathematics.Complex<A>>
    {
        /// <summary>
        /// Real part of the original matrix's one-norm, taken before the storage is factored;
        /// EstimateConditionNumber passes it to the condition estimator.
        /// </summary>
        private A oneNorm;
        /// <summary>
        /// Lazily built by Factors and reused on later calls.
        /// </summary>
        private ReadOnlyCollection<Mathematics.Matrix<Mathematics.Complex<A>>> factors;

        public ComplexCholeskyDecomposition(HermitianMatrix<Mathematics.Complex<A>> matrix)
            : this(matrix, false)
        {
            // The singularity tolerance grows with the smaller dimension: a 4×4 matrix gets 4
            // times machine epsilon. The two-argument constructor keeps the unscaled default.
            epsilon = Mathematics.Operations<A>.Multiply(Mathematics.Operations<A>.Epsilon, Mathematics.Operations<A>.FromInt32(Math.Min(matrix.RowCount, matrix.ColumnCount)));
        }

        private A epsilon = Mathematics.Operations<A>.Epsilon;

        public ComplexCholeskyDecomposition(HermitianMatrix<Mathematics.Complex<A>> matrix, bool overwrite)
            : base(matrix, overwrite)
        {
            CF.O(matrix, "matrix");
        }
        /// <summary>
        /// Takes the lower factor if it is a TriangularMatrix, otherwise the upper one, and reports
        /// which through triangle. Callers read tm.StoredTriangle rather than the out value.
        /// </summary>
        private TriangularMatrix<Mathematics.Complex<A>> GetTriangularFactor(out MatrixTriangle triangle)
        {
            var tm = this.LowerTriangularFactor as TriangularMatrix<Mathematics.Complex<A>>;
            triangle = Mathematics.MatrixTriangle.Lower;

            if (tm == null)
            {
                tm = this.UpperTriangularFactor as TriangularMatrix<Mathematics.Complex<A>>;
                triangle = Mathematics.MatrixTriangle.Upper;
            }
            return tm;
        }

		public override bool TryDecompose()
		{
			// A finished decomposition is reused without refactoring.
			if (Done)
				return true;

            var hm = BaseMatrix as HermitianMatrix<Mathematics.Complex<A>>;
			// The norm must be read here because the factorization below overwrites the storage.
			oneNorm = hm.OneNorm().Re;

			// The shallow copy shares storage with the input. When Overwrite is false, the data is
			// cloned so the input keeps its values.
			hm = (HermitianMatrix<Mathematics.Complex<A>>)hm.ShallowCopy();
			if (!Overwrite)
				hm.CloneData();

            int info;
			CoreImplementations<A>.Decompositions.CholeskyDecompose(hm.StoredTriangle, hm.RowCount, hm.Storage, out info);
			// A positive info means factoring stopped because the matrix is not positive definite.
			// Done stays false and the method reports failure.
			if (info > 0)
			{
				info--;
				return false;
			}

			// A tiny pivot only marks the result singular; the factors are still stored and Done
			// is set.
			if (Extreme.Mathematics.Operations<A>.LessThanOrEqual(Vector.AbsoluteMin(hm.GetDiagonal(0)), epsilon))
                this.SetSingular();

			// Only the stored triangle holds the factor. The opposite factor is its conjugate
			// transpose, so A = L·Lᴴ either way.
			if (hm.StoredTriangle == Mathematics.MatrixTriangle.Lower)
			{
                TriangularMatrix<Mathematics.Complex<A>> tm = hm.ExtractLowerTriangle();

				this.LowerTriangularFactor = tm;
				UpperTriangularFactor = tm.ConjugateTranspose();
			}
			else
			{
                TriangularMatrix<Mathematics.Complex<A>> tm = hm.ExtractUpperTriangle();

				UpperTriangularFactor = tm;
				LowerTriangularFactor = tm.ConjugateTranspose();
			}

            this.Done = true;
			return true;
		}

        public override Mathematics.Vector<Mathematics.Complex<A>> SolveInto(TransposeOperation operation, Mathematics.Vector<Mathematics.Complex<A>> rightHandSide, Mathematics.Vector<Mathematics.Complex<A>> result)
        {
            CF.O(rightHandSide, "rightHandSide");
            // The matrix is square, so ColumnCount is the system size.
            if (BaseMatrix.ColumnCount != rightHandSide.Length) {
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Column);
            }
            Decompose();
            if (IsSingular())
                throw new MatrixSingularException();

            if (result == null)
                result = Mathematics.Vector.Create<Mathematics.Complex<A>>(rightHandSide.Length);
            else
            {
                if (result.Length != rightHandSide.Length)
                    throw DF.BB("rightHandSide", "result");
            }

            // The right-hand side is copied into the result's dense form and solved in place
            // there.
            var dv = result.AsDenseVector();

            rightHandSide.CopyTo(dv);

            int info;
            MatrixTriangle triangle;
            var tm = GetTriangularFactor(out triangle);
            Array1D<Mathematics.Complex<A>> storage = dv.RG();

            // The vector storage is viewed as an n×1 array, so exactly one right-hand side is
            // solved.
            CoreImplementations<A>.Decompositions.CholeskySolve(tm.StoredTriangle, tm.RowCount, 1, tm.Storage, storage.AsArray2DFrom(0, dv.Length), out info);
            // The solved storage is written back before copying into result.
            dv.RG(storage);
            return dv.CopyTo(result);
        }

		public override Mathematics.Matrix<Mathematics.Complex<A>> SolveInto(TransposeOperation operation, Mathematics.Matrix<Mathematics.Complex<A>> rightHandSide, Mathematics.Matrix<Mathematics.Complex<A>> result)
		{
			CF.O(rightHandSide, "rightHandSide");
			if (BaseMatrix.ColumnCount != rightHandSide.RowCount)
                throw new DimensionMismatchException(DimensionType.Row, "rightHandSide", DimensionType.Column);

			this.Decompose();

			if (this.IsSingular())
				throw new MatrixSingularException();

			if (result == null)
				result = Mathematics.Matrix.Create<Mathematics.Complex<A>>(rightHandSide.RowCount, rightHandSide.ColumnCount);
			else
			{
				if (result.RowCount != rightHandSide.RowCount)
                    throw JDB.O("rightHandSide", "result");
				if (result.ColumnCount != rightHandSide.ColumnCount)
                    throw JDB.Z("rightHandSide", "result");
			}

            var dm = result.AsDenseMatrix();
            rightHandSide.CopyTo(dm);
        
            int info;
            MatrixTriangle triangle;
            var tm = GetTriangularFactor(out triangle);
            Array2D<Mathematics.Complex<A>> storage = dm.ftg();

			// All columns of the right-hand side are solved in one call.
			CoreImplementations<A>.Decompositions.CholeskySolve(tm.StoredTriangle, tm.RowCount, result.ColumnCount, tm.Storage, storage, out info);

			dm.RG(storage);
			return dm.CopyTo(result);
		}

        public override Mathematics.Complex<A> GetDeterminant()
        {
            // Since A = L·Lᴴ, det A = det L · conj(det L) = |det L|², which is real and
            // non-negative.
            return (Mathematics.Complex<A>)(LowerTriangularFactor.GetDeterminant().MagnitudeSquared);
        }

		public override Mathematics.Matrix<Mathematics.Complex<A>> GetInverse(bool overwrite)
		{
			Decompose();

			if (IsSingular())
				throw new MatrixSingularException();

			// Picks the Upper-stored factor if the upper factor's storage is Upper, otherwise uses
			// the lower factor.
			Mathematics.MatrixTriangle storedTriangle = UpperTriangularFactor.SG.StoredTriangle;
            TriangularMatrix<Mathematics.Complex<A>> t;

			if (storedTriangle == Extreme.Mathematics.MatrixTriangle.Upper)
                t = (TriangularMatrix<Mathematics.Complex<A>>)UpperTriangularFactor;
			else
                t = (TriangularMatrix<Mathematics.Complex<A>>)LowerTriangularFactor;
			
			// Cloning keeps the stored factor intact for later solves; with overwrite, the
			// factor's storage becomes the inverse.
			if (!overwrite)
				t = (TriangularMatrix<Mathematics.Complex<A>>)t.Clone();

            int info;
			Extreme.Mathematics.CoreImplementations<A>.Decompositions.CholeskyInvert(storedTriangle, t.RowCount, t.Storage, out info);
			// The inverse is returned as a Hermitian matrix sharing t's storage and stored
			// triangle, with mutable values.
			return new HermitianMatrix<Mathematics.Complex<A>>(t.RowCount, t.Storage, ArrayAttributes.ReadOnlyDefault | ArrayAttributes.Hermitian | ArrayAttributes.Z(t.SG.StoredTriangle) | ArrayAttributes.O(ArrayMutability.MutableValues));
		}
		
		public override Mathematics.Complex<A> EstimateConditionNumber()
		{
			this.Decompose();
			int info;
			A reciprocalCondition;
            Mathematics.MatrixTriangle storedTriangle = UpperTriangularFactor.SG.StoredTriangle;
            TriangularMatrix<Mathematics.Complex<A>> factor = (TriangularMatrix<Mathematics.Complex<A>>)UpperTriangularFactor;

			// The estimator works from the factor and the saved one-norm and yields the reciprocal
			// condition number, which is inverted here.
			CoreImplementations<A>.Decompositions.CholeskyEstimateCondition(storedTriangle, factor.RowCount, factor.Storage, oneNorm, out reciprocalCondition, out info);
			return (Mathematics.Complex<A>)Mathematics.Operations<A>.Reciprocal(reciprocalCondition);
		}

		public override int Rank(Mathematics.Complex<A> tolerance)
		{
			this.Decompose();
            // Only the real part of the tolerance is used.
            A threshold = tolerance.Re;

            // RG may adjust the threshold by reference, given the matrix and its one-norm.
            Mathematics.LinearAlgebra.Decomposition<Mathematics.Complex<A>>.RG<A>(ref threshold, this.BaseMatrix, this.BaseMatrix.OneNorm().Re);
            Mathematics.Vector<Mathematics.Complex<A>> diagonal = this.LowerTriangularFactor.GetDiagonal(0);
			int num = 0;
			// Counts the diagonal entries of L whose magnitude is at least the threshold. For
			// magnitudes 3, 0.5 and 1e-12 with threshold 1e-10, the rank is 2.
			for (int i = 0; i < diagonal.Length; i++)
			{
				if (Extreme.Mathematics.Operations<A>.GreaterThanOrEqual(diagonal[i].Magnitude, threshold))
					num++;
			}
			return num;
		}

		public override ReadOnlyCollection<Mathematics.Matrix<Mathematics.Complex<A>>> Factors
        {
            get
            {
                Decompose();
                // The collection holds the lower factor first, then the upper.
                if (this.factors == null)
                {
                    Mathematics.Matrix<Mathematics.Complex<A>>[] factorArray = new Mathematics.Matrix<Mathematics.Complex<A>>[] { LowerTriangularFactor, UpperTriangularFactor };
                    this.factors = new ReadOnlyCollection<Mathematics.Matrix<Mathematics.Complex<A>>>(factorArray);
                }
                return this.factors;
            }
        }
    }
}
