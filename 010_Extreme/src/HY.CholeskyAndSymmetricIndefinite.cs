using System;

namespace Extreme
{
    partial class HY
    {
    /// <summary>
    /// Cholesky factorization of a symmetric positive definite matrix in place: the chosen triangle
    /// is overwritten with U (A = U'*U) or L (A = L*L') and the other triangle is left untouched.
    /// info = -i marks the i-th argument as invalid, and info = k &gt; 0 means the leading minor of
    /// order k is not positive definite.
    /// </summary>
    public static void AB(Extreme.Mathematics.MatrixTriangle uplo, int n, Extreme.Collections.Array2D<double> a, out int info)
	{
	info = 0;
	Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<double> ops = Extreme.Mathematics.CoreImplementations<double>.FullLinearAlgebra;
	bool upper = false;
	int j = 0;
	int jb = 0;
	int nb = 0;
	int lda = a.LeadingDimension;
	info = 0;
	upper = uplo == Extreme.Mathematics.MatrixTriangle.Upper;
	if (!upper && uplo != Extreme.Mathematics.MatrixTriangle.Lower)
	{
	info = -1;
	}
	else
	if (n < 0)
	{
	info = -2;
	}
	else
	if (lda < System.Math.Max(1, n))
	{
	info = -4;
	}
	if (info != 0)
	{
	Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG("DPOTRF", -info);
	return;
	}
	// Quick return if possible
	if (n == 0)
	{
	return;
	}
	// Determine the block size for this environment.
	nb = Z(1, "DPOTRF", Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG(uplo).ToString(), n, -1, -1, -1);
	// A block size of 1 or less, or one covering the whole matrix, gives no benefit from blocking,
	// so the unblocked routine does the whole factorization.
	if (nb <= 1 || nb >= n)
	{
	// Use unblocked code.
	Z(uplo, n, a, out info);
	}
	else
	{
	// Use blocked code.
	if (upper)
	{
	// Compute the Cholesky factorization A = U'*U.
	j = 0;
	// nb is always greater than 1 here, so this loop steps j forward by nb until it passes the
	// last column.
	while (nb > 0 ? j <= n - 1 : j >= n - 1)
	{
	// Update and factorize the current diagonal block and test
	// for non-positive-definiteness.
	jb = System.Math.Min(nb, n - j);
	// Subtracts the contribution of the columns already factored, which sit above this block,
	// before the diagonal block is factored on its own.
	ops.SymmetricRankUpdate(Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.Transpose, jb, j, -1.0, a.From(0, j), 1.0, a.From(j, j));
	Z(Extreme.Mathematics.MatrixTriangle.Upper, jb, a.From(j, j), out info);
	if (info != 0)
	{
	// The inner status is relative to the block, so j is added to report the failing minor's order
	// within the whole matrix.
	info = info + j;
	return;
	}
	if (j + jb < n)
	{
	// Compute the current block row.
	ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.Transpose, Extreme.Mathematics.TransposeOperation.None, jb, n - j - jb, j, -1.0, a.From(0, j), a.From(0, j + jb), 1.0, a.From(j, j + jb));
	// The block row must be fully updated by the preceding product before this solve, because the
	// solve turns it into the final rows of U.
	ops.TriangularSolveInPlace(Extreme.Mathematics.MatrixOperationSide.Left, Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.Transpose, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, jb, n - j - jb, 1.0, a.From(j, j), a.From(j, j + jb));
	}
	j += nb;
	}
	}
	else
	{
	// Compute the Cholesky factorization A = L*L'.
	j = 0;
	while (nb > 0 ? j <= n - 1 : j >= n - 1)
	{
	// Update and factorize the current diagonal block and test
	// for non-positive-definiteness.
	jb = System.Math.Min(nb, n - j);
	// Mirror of the upper case: the already factored columns to the left of the block are
	// subtracted from the diagonal block.
	ops.SymmetricRankUpdate(Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.None, jb, j, -1.0, a.From(j, 0), 1.0, a.From(j, j));
	Z(Extreme.Mathematics.MatrixTriangle.Lower, jb, a.From(j, j), out info);
	if (info != 0)
	{
	info = info + j;
	return;
	}
	if (j + jb < n)
	{
	// Compute the current block column.
	ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.TransposeOperation.Transpose, n - j - jb, jb, j, -1.0, a.From(j + jb, 0), a.From(j, 0), 1.0, a.From(j + jb, j));
	ops.TriangularSolveInPlace(Extreme.Mathematics.MatrixOperationSide.Right, Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.Transpose, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, n - j - jb, jb, 1.0, a.From(j, j), a.From(j + jb, j));
	}
	j += nb;
	}
	}
	}
	// End of DPOTRF
	}
	
	/// <summary>
	/// Inverts a matrix from its Cholesky factor, overwriting the factor's triangle with the
	/// matching triangle of inv(A). A positive info from the triangular inversion means a zero
	/// diagonal element, and the second step is then skipped.
	/// </summary>
	public static void BB(Extreme.Mathematics.MatrixTriangle uplo, int n, Extreme.Collections.Array2D<double> a, out int info)
	{
	info = 0;
	int lda = a.LeadingDimension;
	info = 0;
	if (uplo != Extreme.Mathematics.MatrixTriangle.Upper && uplo != Extreme.Mathematics.MatrixTriangle.Lower)
	{
	info = -1;
	}
	else
	if (n < 0)
	{
	info = -2;
	}
	else
	if (lda < System.Math.Max(1, n))
	{
	info = -4;
	}
	if (info != 0)
	{
	Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG("DPOTRI", -info);
	return;
	}
	// Quick return if possible
	if (n == 0)
	{
	return;
	}
	// Invert the triangular Cholesky factor U or L.
	V(uplo, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, n, a, out info);
	if (info > 0)
	{
	return;
	}
	// Form inv(U) * inv(U)' or inv(L)' * inv(L).
	V(uplo, n, a, out info);
	// End of DPOTRI
	}
	
	/// <summary>
	/// Solves A*X = B with a Cholesky factor from the routine above, overwriting B with X. The two
	/// triangular solves must run in this order: first the transposed factor for U, first the plain
	/// factor for L.
	/// </summary>
	public static void V(Extreme.Mathematics.MatrixTriangle uplo, int n, int nrhs, Extreme.Collections.Array2D<double> a, Extreme.Collections.Array2D<double> b, out int info)
	{
	info = 0;
	Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<double> ops = Extreme.Mathematics.CoreImplementations<double>.FullLinearAlgebra;
	bool upper = false;
	int lda = a.LeadingDimension;
	int ldb = b.LeadingDimension;
	info = 0;
	upper = uplo == Extreme.Mathematics.MatrixTriangle.Upper;
	if (!upper && uplo != Extreme.Mathematics.MatrixTriangle.Lower)
	{
	info = -1;
	}
	else
	if (n < 0)
	{
	info = -2;
	}
	else
	if (nrhs < 0)
	{
	info = -3;
	}
	else
	if (lda < System.Math.Max(1, n))
	{
	info = -5;
	}
	else
	if (ldb < System.Math.Max(1, n))
	{
	info = -7;
	}
	if (info != 0)
	{
	Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG("DPOTRS", -info);
	return;
	}
	// Quick return if possible
	if (n == 0 || nrhs == 0)
	{
	return;
	}
	if (upper)
	{
	// Solve A*X = B where A = U'*U.
	//
	// Solve U'*X = B, overwriting B with X.
	ops.TriangularSolveInPlace(Extreme.Mathematics.MatrixOperationSide.Left, Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.Transpose, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, n, nrhs, 1.0, a, b);
	// Solve U*X = B, overwriting B with X.
	ops.TriangularSolveInPlace(Extreme.Mathematics.MatrixOperationSide.Left, Extreme.Mathematics.MatrixTriangle.Upper, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, n, nrhs, 1.0, a, b);
	}
	else
	{
	// Solve A*X = B where A = L*L'.
	//
	// Solve L*X = B, overwriting B with X.
	ops.TriangularSolveInPlace(Extreme.Mathematics.MatrixOperationSide.Left, Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.None, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, n, nrhs, 1.0, a, b);
	// Solve L'*X = B, overwriting B with X.
	ops.TriangularSolveInPlace(Extreme.Mathematics.MatrixOperationSide.Left, Extreme.Mathematics.MatrixTriangle.Lower, Extreme.Mathematics.TransposeOperation.Transpose, Extreme.Mathematics.MatrixDiagonal.NonUnitDiagonal, n, nrhs, 1.0, a, b);
	}
	// End of DPOTRS
	}
	
	/// <summary>
	/// Unblocked Bunch-Kaufman factorization A = U*D*U' or L*D*L' with 1-by-1 and 2-by-2 pivot
	/// blocks. ipiv is one-based: a positive entry names the row swapped with a 1-by-1 block, and
	/// equal negative entries on both rows of a 2-by-2 block name its swap. info &gt; 0 records the
	/// first zero or NaN column, and the factorization still runs to the end.
	/// </summary>
	public static void O(Extreme.Mathematics.MatrixTriangle uplo, int n, Extreme.Collections.Array2D<double> a, Extreme.Collections.Array1D<int> ipiv, out int info)
	{
	info = 0;
	Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<double> ops = Extreme.Mathematics.CoreImplementations<double>.FullLinearAlgebra;
	bool upper = false;
	int i = 0;
	int imax = 0;
	int j = 0;
	int jmax = 0;
	int k = 0;
	int kk = 0;
	int kp = 0;
	int kstep = 0;
	double absakk = 0.0;
	double alpha = 0.0;
	double colmax = 0.0;
	double d11 = 0.0;
	double d12 = 0.0;
	double d21 = 0.0;
	double d22 = 0.0;
	double r1 = 0.0;
	double rowmax = 0.0;
	double temp = 0.0;
	double wk = 0.0;
	double wkm1 = 0.0;
	double wkp1 = 0.0;
	int lda = a.LeadingDimension;
	info = 0;
	upper = uplo == Extreme.Mathematics.MatrixTriangle.Upper;
	if (!upper && uplo != Extreme.Mathematics.MatrixTriangle.Lower)
	{
	info = -1;
	}
	else
	if (n < 0)
	{
	info = -2;
	}
	else
	if (lda < System.Math.Max(1, n))
	{
	info = -4;
	}
	if (info != 0)
	{
	Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG("DSYTF2", -info);
	return;
	}
	// Initialize ALPHA for use in choosing pivot block size.
	alpha = (1.0 + System.Math.Sqrt(17.0)) / 8.0;
	if (upper)
	{
	// Factorize A as U*D*U' using the upper triangle of A.
	// K is the main loop index, decreasing from N to 1 in steps of
	// 1 or 2.
	k = n - 1;
	while (true)
	{
	if (k + 1 < 1)
	{
	break;
	}
	// KP is the pivot index, KP .LE. K.
	kstep = 1;
	absakk = System.Math.Abs(a[k, k]);
	// IMAX is the row-index of the largest off-diagonal element in
	// column K, and COLMAX is its absolute value.
	// Determine both COLMAX and IMAX.
	if (k + 1 > 1)
	{
	imax = ops.AbsoluteMaxIndex(k, (Extreme.Collections.ArraySlice<double>)a.Column(k));
	colmax = System.Math.Abs(a[imax, k]);
	}
	else
	{
	colmax = 0.0;
	}
	// A zero column, or a NaN diagonal as detected by O(absakk), is left in place as a 1-by-1
	// block. Only the first such column is reported.
	if (System.Math.Max(absakk, colmax) == 0.0 || O(absakk))
	{
	// Column K is zero or contains a NaN: set INFO and continue
	if (info == 0)
	{
	info = k + 1;
	}
	kp = k;
	}
	else
	{
	if (absakk >= alpha * colmax)
	{
	// no interchange, use 1-by-1 pivot block
	kp = k;
	}
	else
	{
	// JMAX is the column-index of the largest off-diagonal
	// element in row IMAX, and ROWMAX is its absolute value.
	// Determine both ROWMAX and JMAX.
	jmax = imax + ops.AbsoluteMaxIndex(k - imax, a.RowFrom(imax, imax + 1)) + 1;
	rowmax = System.Math.Abs(a[imax, jmax]);
	if (imax + 1 > 1)
	{
	jmax = ops.AbsoluteMaxIndex(imax, (Extreme.Collections.ArraySlice<double>)a.Column(imax));
	rowmax = System.Math.Max(rowmax, System.Math.Abs(a[jmax, imax]));
	}
	// Equivalent to absakk*rowmax >= alpha*colmax^2. rowmax >= colmax > 0 here, so the division is
	// safe.
	if (absakk >= alpha * colmax * (colmax / rowmax))
	{
	// no interchange, use 1-by-1 pivot block
	kp = k;
	}
	else
	if (System.Math.Abs(a[imax, imax]) >= alpha * rowmax)
	{
	// interchange rows and columns K and IMAX, use 1-by-1
	// pivot block
	kp = imax;
	}
	else
	{
	// interchange rows and columns K-1 and IMAX, use 2-by-2
	// pivot block
	kp = imax;
	kstep = 2;
	}
	}
	// For a 2-by-2 block the swap target is row k-1, not k, so the block ends up at columns k-1
	// and k.
	kk = k - kstep + 1;
	if (kp != kk)
	{
	// Interchange rows and columns KK and KP in the leading
	// submatrix A(1:k,1:k)
	ops.Swap(kp, (Extreme.Collections.ArraySlice<double>)a.Column(kk), (Extreme.Collections.ArraySlice<double>)a.Column(kp));
	// The elements between kp and kk lie on a column in one index and a row in the other. This is
	// because only one triangle is stored.
	ops.Swap(kk - kp - 1, (Extreme.Collections.ArraySlice<double>)a.ColumnFrom(kp + 1, kk), a.RowFrom(kp, kp + 1));
	temp = a[kk, kk];
	a[kk, kk] = a[kp, kp];
	a[kp, kp] = temp;
	if (kstep == 2)
	{
	// Only in the 2-by-2 case does the off-diagonal entry of the pivot block need exchanging with
	// the one at row kp.
	temp = a[k - 1, k];
	a[k - 1, k] = a[kp, k];
	a[kp, k] = temp;
	}
	}
	// Update the leading submatrix
	if (kstep == 1)
	{
	// 1-by-1 pivot block D(k): column k now holds
	//
	// W(k) = U(k)*D(k)
	//
	// where U(k) is the k-th column of U
	r1 = 1.0 / a[k, k];
	// The rank-1 update uses column k before the scaling below. Scaling first would apply r1
	// twice.
	ops.SymmetricRankUpdate(uplo, k, -r1, (Extreme.Collections.ArraySlice<double>)a.Column(k), a);
	// Store U(k) in column k
	ops.MultiplyInPlace(k, r1, (Extreme.Collections.ArraySlice<double>)a.Column(k));
	}
	else
	{
	// 2-by-2 pivot block D(k): columns K-1 and K now hold
	//
	// ( W(k-1) W(k) ) = ( U(k-1) U(k) )*D(k)
	if (k + 1 > 2)
	{
	// Perform a rank-2 update of A(1:k-2,1:k-2) as
	//
	// A := A - ( U(k-1) U(k) )*D(k)*( U(k-1) U(k) )'
	//    = A - ( W(k-1) W(k) )*inv(D(k))*( W(k-1) W(k) )'
	d12 = a[k - 1, k];
	// Both diagonal entries are divided by the off-diagonal d12 so that the 2-by-2 inverse has the
	// form temp/d12 * [[d11, -1], [-1, d22]]. This avoids forming the determinant directly.
	d22 = a[k - 1, k - 1] / d12;
	d11 = a[k, k] / d12;
	temp = 1.0 / (d11 * d22 - 1.0);
	d12 = temp / d12;
	j = k - 2;
	while (j >= 0)
	{
	Extreme.Collections.Array1D<double> column = a.Column(j);
	wkm1 = d12 * (d11 * a[j, k - 1] - a[j, k]);
	wk = d12 * (d22 * a[j, k] - a[j, k - 1]);
	i = j;
	while (i >= 0)
	{
	column[i] = column[i] - a[i, k] * wk - a[i, k - 1] * wkm1;
	i = i - 1;
	}
	// Column j of the block columns is overwritten only after row j's inner loop has used the old
	// values a[i,k] and a[i,k-1] for i <= j.
	a[j, k] = wk;
	a[j, k - 1] = wkm1;
	j = j - 1;
	}
	}
	}
	}
	// Store details of the interchanges in IPIV
	if (kstep == 1)
	{
	// One-based, so that its sign can mark a 2-by-2 block even for row index 0.
	ipiv[k] = kp + 1;
	}
	else
	{
	ipiv[k] = -(kp + 1);
	ipiv[k - 1] = -(kp + 1);
	}
	// Decrease K by KSTEP
	k = k - kstep;
	}
	}
	else
	{
	// Factorize A as L*D*L' using the lower triangle of A.
	//
	// K is the main loop index, increasing from 1 to N in steps of
	// 1 or 2.
	k = 0;
	while (true)
	{
	if (k + 1 > n)
	{
	break;
	}
	// KP is the pivot index, KP .GE. K.
	kstep = 1;
	absakk = System.Math.Abs(a[k, k]);
	// IMAX is the row-index of the largest off-diagonal element in
	// column K, and COLMAX is its absolute value.
	// Determine both COLMAX and IMAX.
	if (k + 1 < n)
	{
	// Offset by k + 1 because the search runs over the part of the column below the diagonal.
	imax = k + ops.AbsoluteMaxIndex(n - k - 1, (Extreme.Collections.ArraySlice<double>)a.ColumnFrom(k + 1, k)) + 1;
	colmax = System.Math.Abs(a[imax, k]);
	}
	else
	{
	colmax = 0.0;
	}
	if (System.Math.Max(absakk, colmax) == 0.0 || O(absakk))
	{
	// Column K is zero or contains a NaN: set INFO and continue
	if (info == 0)
	{
	info = k + 1;
	}
	kp = k;
	}
	else
	{
	if (absakk >= alpha * colmax)
	{
	// no interchange, use 1-by-1 pivot block
	kp = k;
	}
	else
	{
	// JMAX is the column-index of the largest off-diagonal
	// element in row IMAX, and ROWMAX is its absolute value.
	// Determine both ROWMAX and JMAX.
	jmax = k + ops.AbsoluteMaxIndex(imax - k, a.RowFrom(imax, k));
	rowmax = System.Math.Abs(a[imax, jmax]);
	if (imax + 1 < n)
	{
	jmax = imax + ops.AbsoluteMaxIndex(n - imax - 1, (Extreme.Collections.ArraySlice<double>)a.ColumnFrom(imax + 1, imax)) + 1;
	rowmax = System.Math.Max(rowmax, System.Math.Abs(a[jmax, imax]));
	}
	if (absakk >= alpha * colmax * (colmax / rowmax))
	{
	// no interchange, use 1-by-1 pivot block
	kp = k;
	}
	else
	if (System.Math.Abs(a[imax, imax]) >= alpha * rowmax)
	{
	// interchange rows and columns K and IMAX, use 1-by-1
	// pivot block
	kp = imax;
	}
	else
	{
	// interchange rows and columns K+1 and IMAX, use 2-by-2
	// pivot block
	kp = imax;
	kstep = 2;
	}
	}
	// In the lower case a 2-by-2 block occupies columns k and k+1, so the swap target is k+1.
	kk = k + kstep - 1;
	if (kp != kk)
	{
	// Interchange rows and columns KK and KP in the trailing
	// submatrix A(k:n,k:n)
	if (kp + 1 < n)
	{
	ops.Swap(n - kp - 1, (Extreme.Collections.ArraySlice<double>)a.ColumnFrom(kp + 1, kk), (Extreme.Collections.ArraySlice<double>)a.ColumnFrom(kp + 1, kp));
	}
	ops.Swap(kp - kk - 1, (Extreme.Collections.ArraySlice<double>)a.ColumnFrom(kk + 1, kk), a.RowFrom(kp, kk + 1));
	temp = a[kk, kk];
	a[kk, kk] = a[kp, kp];
	a[kp, kp] = temp;
	if (kstep == 2)
	{
	temp = a[k + 1, k];
	a[k + 1, k] = a[kp, k];
	a[kp, k] = temp;
	}
	}
	// Update the trailing submatrix
	if (kstep == 1)
	{
	if (k + 1 < n)
	{
	// 1-by-1 pivot block D(k): column K now holds
	//
	// W(k) = L(k)*D(k)
	//
	// where L(k) is the K-th column of L
	r1 = 1.0 / a[k, k];
	ops.SymmetricRankUpdate(uplo, n - k - 1, -r1, (Extreme.Collections.ArraySlice<double>)a.ColumnFrom(k + 1, k), a.From(k + 1, k + 1));
	// Store L(k) in column K
	ops.MultiplyInPlace(n - k - 1, r1, (Extreme.Collections.ArraySlice<double>)a.ColumnFrom(k + 1, k));
	}
	}
	else
	{
	// 2-by-2 pivot block D(k): columns k and k+1 now hold
	//
	// ( W(k) W(k+1) ) = ( L(k) L(k+1) )*D(k)
	//
	// where L(k) and L(k+1) are the k-th and (k+1)-th columns
	// of L
	if (k + 1 < n - 1)
	{
	// Perform a rank-2 update of A(k+2:n,k+2:n) as
	//
	// A := A - ( L(k) L(k+1) )*D(k)*( L(k) L(k+1) )'
	//    = A - ( W(k) W(k+1) )*inv(D(k))*( W(k) W(k+1) )'
	d21 = a[k + 1, k];
	d11 = a[k + 1, k + 1] / d21;
	d22 = a[k, k] / d21;
	temp = 1.0 / (d11 * d22 - 1.0);
	// d21 now holds the scale temp/d21 applied to both multipliers below, mirroring the upper
	// case.
	d21 = temp / d21;
	j = k + 2;
	while (j < n)
	{
	Extreme.Collections.Array1D<double> column = a.Column(j);
	wk = d21 * (d11 * a[j, k] - a[j, k + 1]);
	wkp1 = d21 * (d22 * a[j, k + 1] - a[j, k]);
	i = j;
	while (i < n)
	{
	column[i] = column[i] - a[i, k] * wk - a[i, k + 1] * wkp1;
	i = i + 1;
	}
	a[j, k] = wk;
	a[j, k + 1] = wkp1;
	j = j + 1;
	}
	}
	}
	}
	// Store details of the interchanges in IPIV
	if (kstep == 1)
	{
	ipiv[k] = kp + 1;
	}
	else
	{
	ipiv[k] = -(kp + 1);
	ipiv[k + 1] = -(kp + 1);
	}
	// Increase K by KSTEP
	k = k + kstep;
	}
	}
	}
	
	/// <summary>
	/// Blocked Bunch-Kaufman factorization with the same output conventions as the unblocked
	/// routine. lwork = -1 is a workspace query: the optimal size n*nb goes to work[0] and nothing
	/// is factored.
	/// </summary>
	public static void O(Extreme.Mathematics.MatrixTriangle uplo, int n, Extreme.Collections.Array2D<double> a, Extreme.Collections.Array1D<int> ipiv, Extreme.Collections.Array1D<double> work, int lwork, out int info)
	{
	info = 0;
	bool lquery = false;
	bool upper = false;
	int iinfo = 0;
	int iws = 0;
	int j = 0;
	int k = 0;
	int kb = 0;
	int ldwork = 0;
	int lwkopt = 0;
	int nb = 0;
	int nbmin = 0;
	int lda = a.LeadingDimension;
	info = 0;
	upper = uplo == Extreme.Mathematics.MatrixTriangle.Upper;
	lquery = lwork == -1;
	if (!upper && uplo != Extreme.Mathematics.MatrixTriangle.Lower)
	{
	info = -1;
	}
	else
	if (n < 0)
	{
	info = -2;
	}
	else
	if (lda < System.Math.Max(1, n))
	{
	info = -4;
	}
	else
	if (lwork < 1 && !lquery)
	{
	info = -7;
	}
	// Determine the block size
	if (info == 0)
	{
	nb = Z(1, "DSYTRF", Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG(uplo).ToString(), n, -1, -1, -1);
	lwkopt = n * nb;
	work[0] = lwkopt;
	}
	if (info != 0)
	{
	Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG("DSYTRF", -info);
	return;
	}
	if (lquery)
	{
	return;
	}
	// Determine the minimum block size.
	nbmin = 2;
	ldwork = n;
	if (nb > 1 && nb < n)
	{
	iws = ldwork * nb;
	// Not enough workspace: use a smaller block size.
	if (lwork < iws)
	{
	// With too little workspace, the block size shrinks to what fits in columns of length n. If
	// that falls below nbmin, the code below falls back to unblocked code for the whole matrix.
	nb = System.Math.Max(lwork / ldwork, 1);
	nbmin = System.Math.Max(2, Z(2, "DSYTRF", Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG(uplo).ToString(), n, -1, -1, -1));
	}
	}
	else
	{
	iws = 1;
	}
	if (nb < nbmin)
	{
	nb = n;
	}
	if (upper)
	{
	// Factorize A as U * D * U' using the upper triangle of A.
	// K is the main loop index, decreasing from N to 1 in steps of KB.
	k = n - 1;
	while (true)
	{
	if (k + 1 < 1)
	{
	break;
	}
	if (k + 1 > nb)
	{
	// V factors at most nb columns from the bottom right and returns in kb how many it actually
	// did. That may be nb-1 when a 2-by-2 block would straddle the boundary.
	V(uplo, k + 1, nb, out kb, a, ipiv, work.AsArray2DFrom(0, ldwork), out iinfo);
	}
	else
	{
	O(uplo, k + 1, a, ipiv, out iinfo);
	kb = k + 1;
	}
	if (info == 0 && iinfo > 0)
	{
	info = iinfo;
	}
	// kb varies, so k is stepped by the count actually factored rather than by nb.
	k = k - kb;
	}
	}
	else
	{
	// Factorize A as L * D * L' using the lower triangle of A.
	// K is the main loop index, increasing from 1 to N in steps of KB.
	k = 0;
	while (true)
	{
	if (k + 1 > n)
	{
	break;
	}
	if (k < n - nb)
	{
	// Works on the trailing submatrix, so the pivot indices and info that come back are relative
	// to row k and get shifted by k below.
	V(uplo, n - k, nb, out kb, a.From(k, k), ipiv.From(k), work.AsArray2DFrom(0, ldwork), out iinfo);
	}
	else
	{
	O(uplo, n - k, a.From(k, k), ipiv.From(k), out iinfo);
	kb = n - k;
	}
	if (info == 0 && iinfo > 0)
	{
	info = iinfo + k;
	}
	// Adjust the pivot indices.
	j = k;
	while (j > k + kb - 1 ? false : true)
	{
	if (ipiv[j] > 0)
	{
	// Negative entries mark 2-by-2 blocks, so they are shifted downward to keep their sign.
	ipiv[j] = ipiv[j] + k;
	}
	else
	{
	ipiv[j] = ipiv[j] - k;
	}
	j = j + 1;
	}
	k = k + kb;
	}
	}
	// Rewritten at the end because the work array was also used as scratch during the
	// factorization.
	work[0] = lwkopt;
	// End of DSYTRF
	}
	
	/// <summary>
	/// Solves A*X = B using the factors and ipiv from the Bunch-Kaufman routines, overwriting B
	/// with X. For U the forward pass runs k downward and the back pass runs upward, and the lower
	/// case is the reverse. The swaps in the second pass undo those of the first, in reverse order.
	/// </summary>
	public static void V(Extreme.Mathematics.MatrixTriangle uplo, int n, int nrhs, Extreme.Collections.Array2D<double> a, Extreme.Collections.Array1D<int> ipiv, Extreme.Collections.Array2D<double> b, out int info)
	{
	info = 0;
	Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<double> ops = Extreme.Mathematics.CoreImplementations<double>.FullLinearAlgebra;
	bool upper = false;
	int j = 0;
	int k = 0;
	int kp = 0;
	double ak = 0.0;
	double akm1 = 0.0;
	double akm1k = 0.0;
	double bk = 0.0;
	double bkm1 = 0.0;
	double denom = 0.0;
	int lda = a.LeadingDimension;
	int ldb = b.LeadingDimension;
	info = 0;
	upper = uplo == Extreme.Mathematics.MatrixTriangle.Upper;
	if (!upper && uplo != Extreme.Mathematics.MatrixTriangle.Lower)
	{
	info = -1;
	}
	else
	if (n < 0)
	{
	info = -2;
	}
	else
	if (nrhs < 0)
	{
	info = -3;
	}
	else
	if (lda < System.Math.Max(1, n))
	{
	info = -5;
	}
	else
	if (ldb < System.Math.Max(1, n))
	{
	info = -8;
	}
	if (info != 0)
	{
	Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.EG("DSYTRS", -info);
	}
	else
	{
	// Quick return if possible
	if (n == 0 || nrhs == 0)
	{
	return;
	}
	if (upper)
	{
	// Solve A*X = B, where A = U*D*U'.
	//
	// First solve U*D*X = B, overwriting B with X.
	//
	// K is the main loop index, decreasing from N to 1 in steps of 1 or 2, depending on the size of the diagonal blocks.
	k = n - 1;
	while (true)
	{
	if (k + 1 < 1)
	{
	break;
	}
	if (ipiv[k] > 0)
	{
	// 1 x 1 diagonal block
	//
	// Interchange rows K and IPIV(K).
	kp = ipiv[k] - 1;
	if (kp != k)
	{
	ops.Swap(nrhs, b.Row(k), b.Row(kp));
	}
	// Multiply by inv(U(K)), where U(K) is the transformation
	// stored in column K of A.
	ops.RankUpdate(k, nrhs, -1.0, (Extreme.Collections.ArraySlice<double>)a.Column(k), b.Row(k), b.From(0, 0));
	// Multiply by the inverse of the diagonal block.
	ops.MultiplyInPlace(nrhs, 1.0 / a[k, k], b.Row(k));
	k = k - 1;
	}
	else
	{
	// 2 x 2 diagonal block
	//
	// Interchange rows K-1 and -IPIV(K).
	kp = -ipiv[k] - 1;
	// ipiv is one-based, so kp + 1 != k tests whether the one-based swap row differs from row k-1.
	if (kp + 1 != k)
	{
	ops.Swap(nrhs, b.Row(k - 1), b.Row(kp));
	}
	// Multiply by inv(U(K)), where U(K) is the transformation
	// stored in columns K-1 and K of A.
	ops.RankUpdate(k + -1, nrhs, -1.0, (Extreme.Collections.ArraySlice<double>)a.Column(k), b.Row(k), b.From(0, 0));
	ops.RankUpdate(k + -1, nrhs, -1.0, (Extreme.Collections.ArraySlice<double>)a.Column(k - 1), b.Row(k - 1), b.From(0, 0));
	// Multiply by the inverse of the diagonal block.
	akm1k = a[k - 1, k];
	akm1 = a[k - 1, k - 1] / akm1k;
	ak = a[k, k] / akm1k;
	// Solves the 2-by-2 system with its entries scaled by the off-diagonal entry, matching the
	// scaling used during the factorization.
	denom = akm1 * ak - 1.0;
	j = 0;
	while (j < nrhs)
	{
	bkm1 = b[k - 1, j] / akm1k;
	bk = b[k, j] / akm1k;
	b[k - 1, j] = (ak * bkm1 - bk) / denom;
	b[k, j] = (akm1 * bk - bkm1) / denom;
	j = j + 1;
	}
	k = k + -2;
	}
	}
	// Next, solve U'*X = B, overwriting B with X.
	//
	// K is the main loop index, increasing from 1 to N in steps of 1 or 2, depending on the size of the diagonal blocks.
	k = 0;
	while (true)
	{
	if (k + 1 > n)
	{
	break;
	}
	if (ipiv[k] > 0)
	{
	// 1 x 1 diagonal block
	//
	// Multiply by inv(U'(K)), where U(K) is the transformation
	// stored in column K of A.
	ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.Transpose, k, nrhs, -1.0, b, (Extreme.Collections.ArraySlice<double>)a.Column(k), 1.0, b.Row(k));
	// Interchange rows K and IPIV(K).
	kp = ipiv[k] - 1;
	if (kp != k)
	{
	ops.Swap(nrhs, b.Row(k), b.Row(kp));
	}
	k = k + 1;
	}
	else
	{
	// 2 x 2 diagonal block
	//
	// Multiply by inv(U'(K+1)), where U(K+1) is the transformation
	// stored in columns K and K+1 of A.
	ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.Transpose, k, nrhs, -1.0, b, (Extreme.Collections.ArraySlice<double>)a.Column(k), 1.0, b.Row(k));
	ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.Transpose, k, nrhs, -1.0, b, (Extreme.Collections.ArraySlice<double>)a.Column(k + 1), 1.0, b.Row(k + 1));
	// Interchange rows K and -IPIV(K).
	kp = -ipiv[k] - 1;
	// In the back pass a 2-by-2 block's swap is applied to row k. Here k is the block's first row,
	// the same row the forward pass swapped.
	if (kp != k)
	{
	ops.Swap(nrhs, b.Row(k), b.Row(kp));
	}
	k = k + 2;
	}
	}
	}
	else
	{
	// Solve A*X = B, where A = L*D*L'.
	//
	// First solve L*D*X = B, overwriting B with X.
	//
	// K is the main loop index, increasing from 1 to N in steps of 1 or 2, depending on the size of the diagonal blocks.
	k = 0;
	while (true)
	{
	if (k + 1 > n)
	{
	break;
	}
	if (ipiv[k] > 0)
	{
	// 1 x 1 diagonal block
	//
	// Interchange rows K and IPIV(K).
	kp = ipiv[k] - 1;
	if (kp != k)
	{
	ops.Swap(nrhs, b.Row(k), b.Row(kp));
	}
	// Multiply by inv(L(K)), where L(K) is the transformation
	// stored in column K of A.
	if (k + 1 < n)
	{
	ops.RankUpdate(n - k - 1, nrhs, -1.0, (Extreme.Collections.ArraySlice<double>)a.ColumnFrom(k + 1, k), b.Row(k), b.From(k + 1, 0));
	}
	// Multiply by the inverse of the diagonal block.
	ops.MultiplyInPlace(nrhs, 1.0 / a[k, k], b.Row(k));
	k = k + 1;
	}
	else
	{
	// 2 x 2 diagonal block
	//
	// Interchange rows K+1 and -IPIV(K).
	kp = -ipiv[k] - 1;
	// Compares one-based kp + 1 against one-based k + 2, which is the row k+1 that the
	// factorization swapped.
	if (kp + 1 != k + 2)
	{
	ops.Swap(nrhs, b.Row(k + 1), b.Row(kp));
	}
	// Multiply by inv(L(K)), where L(K) is the transformation
	// stored in columns K and K+1 of A.
	if (k + 1 < n - 1)
	{
	ops.RankUpdate(n - k - 2, nrhs, -1.0, (Extreme.Collections.ArraySlice<double>)a.ColumnFrom(k + 2, k), b.Row(k), b.From(k + 2, 0));
	ops.RankUpdate(n - k - 2, nrhs, -1.0, (Extreme.Collections.ArraySlice<double>)a.ColumnFrom(k + 2, k + 1), b.Row(k + 1), b.From(k + 2, 0));
	}
	// Multiply by the inverse of the diagonal block.
	akm1k = a[k + 1, k];
	akm1 = a[k, k] / akm1k;
	ak = a[k + 1, k + 1] / akm1k;
	denom = akm1 * ak - 1.0;
	j = 0;
	while (j < nrhs)
	{
	bkm1 = b[k, j] / akm1k;
	bk = b[k + 1, j] / akm1k;
	b[k, j] = (ak * bkm1 - bk) / denom;
	b[k + 1, j] = (akm1 * bk - bkm1) / denom;
	j = j + 1;
	}
	k = k + 2;
	}
	}
	// Next, solve L'*X = B, overwriting B with X.
	//
	// K is the main loop index, decreasing from N to 1 in steps of 1 or 2, depending on the size of the diagonal blocks.
	k = n - 1;
	while (true)
	{
	if (k + 1 < 1)
	{
	break;
	}
	if (ipiv[k] > 0)
	{
	// 1 x 1 diagonal block
	//
	// Multiply by inv(L'(K)), where L(K) is the transformation
	// stored in column K of A.
	if (k + 1 < n)
	{
	ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.Transpose, n - k - 1, nrhs, -1.0, b.From(k + 1, 0), (Extreme.Collections.ArraySlice<double>)a.ColumnFrom(k + 1, k), 1.0, b.Row(k));
	}
	// Interchange rows K and IPIV(K).
	kp = ipiv[k] - 1;
	if (kp != k)
	{
	ops.Swap(nrhs, b.Row(k), b.Row(kp));
	}
	k = k - 1;
	}
	else
	{
	// 2 x 2 diagonal block
	//
	// Multiply by inv(L'(K-1)), where L(K-1) is the transformation
	// stored in columns K-1 and K of A.
	if (k + 1 < n)
	{
	ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.Transpose, n - k - 1, nrhs, -1.0, b.From(k + 1, 0), (Extreme.Collections.ArraySlice<double>)a.ColumnFrom(k + 1, k), 1.0, b.Row(k));
	ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.Transpose, n - k - 1, nrhs, -1.0, b.From(k + 1, 0), (Extreme.Collections.ArraySlice<double>)a.ColumnFrom(k + 1, k - 1), 1.0, b.Row(k - 1));
	}
	// Interchange rows K and -IPIV(K).
	kp = -ipiv[k] - 1;
	// In the lower back pass k is the second row of the 2-by-2 block, which was the swapped row.
	if (kp != k)
	{
	ops.Swap(nrhs, b.Row(k), b.Row(kp));
	}
	k = k + -2;
	}
	}
	}
	}
	// End of DSYTRS
	}
    }
}
