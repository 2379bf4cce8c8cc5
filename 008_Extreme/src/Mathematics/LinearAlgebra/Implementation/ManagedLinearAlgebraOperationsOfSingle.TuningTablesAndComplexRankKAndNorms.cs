/*
 * Provides three tables of integer tuning values and the single-precision complex Hermitian rank-k
 * and rank-2k updates, plus copy and norm entry points that hand their work to Extreme helpers.
 * Each update method first checks its arguments in a fixed order and stores the first failure as a
 * numeric code. A nonzero code goes to ManagedLapack.ReportError and the method returns with c
 * untouched. Otherwise it takes a quick exit, a beta-only branch when alpha is zero, or one of
 * four loops chosen by trans and triangle. Those loops rewrite only the chosen triangle of c in
 * place, one column at a time. The norm methods allocate a work buffer only for the norms that
 * receive one and pass it, or null, to Extreme.FUB.
 */
using System;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation {
    public partial class ManagedLinearAlgebraOperationsOfSingle : LinearAlgebraOperations<float> {
        /// <summary>
        /// Ten integer tuning values. The bool constructor fills either every field with
        /// int.MaxValue or a fixed table. A parameterless new CrossoverSizes() or
        /// default(CrossoverSizes) leaves every field zero, which matches neither table, so only
        /// the bool constructor yields one of the two.
        /// </summary>
        internal struct CrossoverSizes {
            public int Value0;

            public int Value1;

            public int Value2;

            public int Value3;

            public int Value4;

            public int Value5;

            public int Value6;

            public int Value7;

            public int Value8;

            public int Value9;

            public CrossoverSizes(bool unbounded) {
                if (unbounded) {
                    Value0 = 0x7fffffff;
                    Value1 = 0x7fffffff;
                    Value2 = 0x7fffffff;
                    Value3 = 0x7fffffff;
                    Value4 = 0x7fffffff;
                    Value5 = 0x7fffffff;
                    Value6 = 0x7fffffff;
                    Value7 = 0x7fffffff;
                    Value8 = 0x7fffffff;
                    Value9 = 0x7fffffff;
                } else {
                    Value0 = 7;
                    Value1 = 13;
                    Value2 = 13;
                    Value3 = 9;
                    Value4 = 3;
                    Value5 = 4;
                    Value6 = 4;
                    Value7 = 20;
                    Value8 = 6;
                    Value9 = 14;
                }
            }
        }

        /// <summary>
        /// Eleven integer limits built the same way as CrossoverSizes: unbounded sets each to
        /// int.MaxValue, otherwise a fixed table whose first entry is far larger than the next
        /// eight and whose last two share a smaller value. Default construction leaves all eleven
        /// at zero.
        /// </summary>
        internal struct IterationLimits {
            public int Value0;

            public int Value1;

            public int Value2;

            public int Value3;

            public int Value4;

            public int Value5;

            public int Value6;

            public int Value7;

            public int Value8;

            public int Value9;

            public int Value10;

            public IterationLimits(bool unbounded) {
                if (unbounded) {
                    Value0 = 0x7fffffff;
                    Value1 = 0x7fffffff;
                    Value2 = 0x7fffffff;
                    Value3 = 0x7fffffff;
                    Value4 = 0x7fffffff;
                    Value5 = 0x7fffffff;
                    Value6 = 0x7fffffff;
                    Value7 = 0x7fffffff;
                    Value8 = 0x7fffffff;
                    Value9 = 0x7fffffff;
                    Value10 = 0x7fffffff;
                } else {
                    Value0 = 0x30d40;
                    Value1 = 0xc8;
                    Value2 = 0xc8;
                    Value3 = 0xc8;
                    Value4 = 0xc8;
                    Value5 = 0xc8;
                    Value6 = 0xc8;
                    Value7 = 0xc8;
                    Value8 = 0xc8;
                    Value9 = 20;
                    Value10 = 20;
                }
            }
        }

        /// <summary>
        /// Same pattern as the other two tables but with long fields, so the unbounded case uses
        /// long.MaxValue. In the bounded table Value0, Value4 and Value5 share one value.
        /// </summary>
        internal struct SizeThresholds {
            public long Value0;

            public long Value1;

            public long Value2;

            public long Value3;

            public long Value4;

            public long Value5;

            public SizeThresholds(bool unbounded) {
                if (unbounded) {
                    Value0 = 0x7fffffffffffffffL;
                    Value1 = 0x7fffffffffffffffL;
                    Value2 = 0x7fffffffffffffffL;
                    Value3 = 0x7fffffffffffffffL;
                    Value4 = 0x7fffffffffffffffL;
                    Value5 = 0x7fffffffffffffffL;
                } else {
                    Value0 = 0x7dL;
                    Value1 = 0xd8L;
                    Value2 = 0x157L;
                    Value3 = 0x200L;
                    Value4 = 0x7dL;
                    Value5 = 0x7dL;
                }
            }
        }

        /// <summary>
        /// Updates one triangle of the n×n array c in place from a, with real alpha and beta, and
        /// never reads or writes the other triangle. With NoTranspose, a is read as n×k; with
        /// ConjugateTranspose it is read as k×n. The diagonal of c is always stored with a zero
        /// imaginary part, as a Hermitian diagonal must be.
        /// </summary>
        public override void HermitianRankUpdate(MatrixTriangle triangle, TransposeOperation trans, int n, int k, float alpha, Array2D<Complex<float>> a, float beta, Array2D<Complex<float>> c) {
            float sum;
            Complex<float> diagonal;
            Complex<float> temp = Complex<float>.Zero;
            int j = 0;
            int i = 0;
            int rowCount = 0;
            bool upper = default(bool);
            int leadingDimension = a.LeadingDimension;
            int leadingDimension2 = c.LeadingDimension;
            // rowCount is the number of rows a must hold in the chosen layout, and it bounds a's
            // leading dimension below. Example: trans=ConjugateTranspose, n=5, k=2 needs lda ≥ 2,
            // not 5.
            if (trans == TransposeOperation.NoTranspose) {
                rowCount = n;
            } else {
                rowCount = k;
            }
            upper = (triangle == MatrixTriangle.Upper);
            i = 0;
            // Checks run in order and stop at the first failure: 1 bad triangle, 2 any trans other
            // than NoTranspose or ConjugateTranspose (plain Transpose is rejected), 3 n<0, 4 k<0,
            // 7 a's leading dimension too small, 10 c's too small. Example: NoTranspose, n=3, k=2,
            // lda=2 gives max(1,3)=3 > 2, so i=7. Math.Max(1,·) still demands a leading dimension
            // of 1 when n or k is 0.
            if (!upper && triangle != MatrixTriangle.Lower) {
                i = 1;
            } else {
                switch (trans) {
                case TransposeOperation.NoTranspose:
                case TransposeOperation.ConjugateTranspose:
                    if (n < 0) {
                        i = 3;
                    } else if (k < 0) {
                        i = 4;
                    } else if (leadingDimension < Math.Max(1, rowCount)) {
                        i = 7;
                    } else if (leadingDimension2 < Math.Max(1, n)) {
                        i = 10;
                    }
                    break;
                default:
                    i = 2;
                    break;
                }
            }
            if (i != 0) {
                ManagedLapack.ReportError("ZHERK ", i);
                return;
            }
            // Work is skipped when n is 0, or when the product term vanishes (alpha 0 or k 0) and
            // beta is 1, since c would come out unchanged. If k is 0 but beta is not 1, execution
            // still enters the alpha != 0 paths, where the empty k loops leave only the beta step.
            if (n != 0 && ((alpha != 0f && k != 0) || beta != 1f)) {
                // With alpha zero, only the beta part remains: the chosen triangle is either
                // cleared or scaled.
                if (alpha == 0f) {
                    if (upper) {
                        // For beta 0, entries are assigned zero rather than multiplied, so a NaN
                        // or infinity already in c cannot survive (0·NaN is NaN).
                        if (beta == 0f) {
                            for (j = 0; j < n; j++) {
                                Array1D<Complex<float>> columnC = c.Column(j);
                                // i runs to j inclusive, so the diagonal is cleared along with the
                                // strict upper part of each column.
                                for (i = 0; i <= j; i++) {
                                    columnC[i] = new Complex<float>(0.0f);
                                }
                            }
                            return;
                        }
                        for (j = 0; j < n; j++) {
                            Array1D<Complex<float>> columnC = c.Column(j);
                            Extreme.ETB.O(j, beta, columnC);
                            // The diagonal is rewritten after the column call from its real part
                            // only, so any imaginary part it held is dropped.
                            diagonal = c[j, j];
                            c[j, j] = new Complex<float>(beta * diagonal.Re);
                        }
                        return;
                    }
                    if (beta == 0f) {
                        for (j = 0; j < n; j++) {
                            Array1D<Complex<float>> columnC = c.Column(j);
                            // The lower triangle starts at the diagonal row j of each column.
                            for (i = j; i < n; i++) {
                                columnC[i] = new Complex<float>(0.0f);
                            }
                        }
                        return;
                    }
                    for (j = 0; j < n; j++) {
                        Array1D<Complex<float>> columnC = c.Column(j);
                        // The diagonal is handled on its own, and From(j+1) with count n-j-1
                        // covers only the rows below it. For the last column, j=n-1, the count is
                        // 0 and only the diagonal changes.
                        diagonal = c[j, j];
                        c[j, j] = new Complex<float>(beta * diagonal.Re);
                        Extreme.ETB.O(n - j - 1, beta, columnC.From(j + 1));
                    }
                    return;
                }
                // NoTranspose: column j of c gets, for each l in 0..k-1, a contribution weighted
                // by alpha·conj(A[j,l]) and built from column l of a. This reads a along row j and
                // down column l.
                if (trans == TransposeOperation.NoTranspose) {
                    if (upper) {
                        for (j = 0; j < n; j++) {
                            Array1D<Complex<float>> columnC = c.Column(j);
                            ArraySlice<Complex<float>> rowA = a.Row(j);
                            // beta is applied to the triangle before any contributions are added.
                            // Even when beta is 1, the diagonal is rewritten from its real part so
                            // the result stays real there.
                            if (beta == 0f) {
                                for (i = 0; i <= j; i++) {
                                    columnC[i] = new Complex<float>(0.0f);
                                }
                            } else if (beta != 1f) {
                                Extreme.ETB.O(j, beta, columnC);
                                diagonal = c[j, j];
                                c[j, j] = new Complex<float>(beta * diagonal.Re);
                            } else {
                                diagonal = c[j, j];
                                c[j, j] = new Complex<float>(diagonal.Re);
                            }
                            for (i = 0; i < k; i++) {
                                Array1D<Complex<float>> columnA = a.Column(i);
                                // A zero A[j,l] adds nothing, so that column of a is skipped. The
                                // comparison is exact.
                                if (rowA[i] != new Complex<float>(0.0f)) {
                                    temp = Generic.ComplexSingleOperations.Multiply(alpha, Complex<float>.Conjugate(rowA[i]));
                                    Extreme.ETB.O(j, columnC, temp, columnA);
                                    // Only the real part of temp·A[j,l] is added to the diagonal,
                                    // and that equals alpha·|A[j,l]|². Example: alpha=2,
                                    // A[j,l]=1+2i gives temp=2−4i, and (2−4i)(1+2i)=10=2·5.
                                    columnC[j] = new Complex<float>(columnC[j].Re + Generic.ComplexSingleOperations.Multiply(temp, a[j, i]).Re);
                                }
                            }
                        }
                        return;
                    }
                    for (j = 0; j < n; j++) {
                        Array1D<Complex<float>> columnC = c.Column(j);
                        ArraySlice<Complex<float>> rowA = a.Row(j);
                        if (beta == 0f) {
                            for (i = j; i < n; i++) {
                                columnC[i] = new Complex<float>(0.0f);
                            }
                        } else if (beta != 1f) {
                            diagonal = c[j, j];
                            c[j, j] = new Complex<float>(beta * diagonal.Re);
                            Extreme.ETB.O(n - j - 1, beta, columnC.From(j + 1));
                        } else {
                            diagonal = c[j, j];
                            c[j, j] = new Complex<float>(diagonal.Re);
                        }
                        for (i = 0; i < k; i++) {
                            Array1D<Complex<float>> columnA = a.Column(i);
                            if (rowA[i] != new Complex<float>(0.0f)) {
                                temp = Generic.ComplexSingleOperations.Multiply(alpha, Complex<float>.Conjugate(rowA[i]));
                                // In the lower case the diagonal is updated first, then the rows
                                // below it through From(j+1), so the diagonal is never touched by
                                // the column call.
                                columnC[j] = new Complex<float>(columnC[j].Re + Generic.ComplexSingleOperations.Multiply(temp, rowA[i]).Re);
                                Extreme.ETB.O(n - j - 1, columnC.From(j + 1), temp, columnA.From(j + 1));
                            }
                        }
                    }
                } else {
                    // ConjugateTranspose: each off-diagonal entry is computed from ETB.AB over the
                    // k leading entries of two columns of a. It is then scaled by alpha and
                    // combined with beta times the old entry.
                    if (upper) {
                        for (j = 0; j < n; j++) {
                            Array1D<Complex<float>> columnA = a.Column(j);
                            Array1D<Complex<float>> columnC = c.Column(j);
                            for (i = 0; i < j; i++) {
                                Array1D<Complex<float>> otherColumnA = a.Column(i);
                                // temp is reset to zero for every i; without the reset, the
                                // previous entry's value would leak into this one.
                                temp = new Complex<float>(0.0f);
                                temp += Extreme.ETB.AB(k, otherColumnA, columnA);
                                if (beta == 0f) {
                                    columnC[i] = Generic.ComplexSingleOperations.Multiply(alpha, temp);
                                } else {
                                    columnC[i] = Generic.ComplexSingleOperations.Add(Generic.ComplexSingleOperations.Multiply(alpha, temp), Generic.ComplexSingleOperations.Multiply(beta, columnC[i]));
                                }
                            }
                            // The diagonal is formed directly as alpha times the sum of squared
                            // magnitudes of column j of a, plus beta·Re(old). It is real by
                            // construction. Example: column (1+i, 2), alpha=0.5, beta=2, old 3+i
                            // gives 0.5·(2+4)+2·3=9 with no imaginary part.
                            sum = 0.0f;
                            for (i = 0; i < k; i++) {
                                sum += columnA[i].MagnitudeSquared;
                            }
                            // When beta is 0, the old diagonal is not read at all, so NaN there
                            // does not propagate.
                            if (beta == 0f) {
                                c[j, j] = new Complex<float>(alpha * sum);
                            } else {
                                diagonal = c[j, j];
                                c[j, j] = new Complex<float>(alpha * sum + beta * diagonal.Re);
                            }
                        }
                        return;
                    }
                    // Lower triangle: the diagonal is computed first, then rows j+1..n-1 of column
                    // j, each pairing column i of a with column j.
                    for (j = 0; j < n; j++) {
                        Array1D<Complex<float>> columnA = a.Column(j);
                        Array1D<Complex<float>> columnC = c.Column(j);
                        sum = 0.0f;
                        for (i = 0; i < k; i++) {
                            sum += columnA[i].MagnitudeSquared;
                        }
                        if (beta == 0f) {
                            c[j, j] = new Complex<float>(alpha * sum);
                        } else {
                            diagonal = c[j, j];
                            c[j, j] = new Complex<float>(alpha * sum + beta * diagonal.Re);
                        }
                        for (i = j + 1; i < n; i++) {
                            Array1D<Complex<float>> otherColumnA = a.Column(i);
                            temp = new Complex<float>(0.0f);
                            temp += Extreme.ETB.AB(k, otherColumnA, columnA);
                            if (beta == 0f) {
                                columnC[i] = Generic.ComplexSingleOperations.Multiply(alpha, temp);
                            } else {
                                columnC[i] = Generic.ComplexSingleOperations.Add(Generic.ComplexSingleOperations.Multiply(alpha, temp), Generic.ComplexSingleOperations.Multiply(beta, columnC[i]));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rank-2k counterpart: updates one triangle of c in place from a and b, with complex alpha
        /// and real beta. It uses the same layouts and leaves the diagonal real. b must have the
        /// same shape as a, so its leading dimension is checked against the same rowCount.
        /// </summary>
        public override void HermitianRankUpdate(MatrixTriangle triangle, TransposeOperation trans, int n, int k, Complex<float> alpha, Array2D<Complex<float>> a, Array2D<Complex<float>> b, float beta, Array2D<Complex<float>> c) {
            Complex<float> temp2 = Complex<float>.Zero;
            Complex<float> temp1 = Complex<float>.Zero;
            Complex<float> diagonal;
            int j = 0;
            int l = 0;
            int i = 0;
            int rowCount = 0;
            bool upper = default(bool);
            int leadingDimension = a.LeadingDimension;
            int leadingDimension2 = b.LeadingDimension;
            int leadingDimension3 = c.LeadingDimension;
            if (trans == TransposeOperation.NoTranspose) {
                rowCount = n;
            } else {
                rowCount = k;
            }
            upper = (triangle == MatrixTriangle.Upper);
            l = 0;
            // Failure codes in check order: 1 triangle, 2 trans, 3 n, 4 k, 7 a's leading
            // dimension, 9 b's, 12 c's. Only the first failure is kept.
            if (!upper && triangle != MatrixTriangle.Lower) {
                l = 1;
            } else {
                switch (trans) {
                case TransposeOperation.NoTranspose:
                case TransposeOperation.ConjugateTranspose:
                    if (n < 0) {
                        l = 3;
                    } else if (k < 0) {
                        l = 4;
                    } else if (leadingDimension < Math.Max(1, rowCount)) {
                        l = 7;
                    } else if (leadingDimension2 < Math.Max(1, rowCount)) {
                        l = 9;
                    } else if (leadingDimension3 < Math.Max(1, n)) {
                        l = 12;
                    }
                    break;
                default:
                    l = 2;
                    break;
                }
            }
            if (l != 0) {
                ManagedLapack.ReportError("ZHER2K", l);
                return;
            }
            // Quick return: n is 0, or the product term is zero (alpha 0 or k 0) while beta is 1,
            // so c would come out unchanged.
            if (n == 0 || ((alpha == Complex<float>.Zero || k == 0) && beta == 1f)) {
                return;
            }
            if (alpha == Complex<float>.Zero) {
                if (upper) {
                    // Here the counts are j+1 and, below, n-j, one more than in the scaling
                    // branches, so the zeroing call covers the diagonal too. The scaling branches
                    // instead rewrite the diagonal themselves from its real part.
                    if (beta == 0f) {
                        for (j = 0; j < n; j++) {
                            Array1D<Complex<float>> columnC = c.Column(j);
                            Extreme.ETB.O<Complex<float>>(j + 1, Complex<float>.Zero, columnC);
                        }
                        return;
                    }
                    for (j = 0; j < n; j++) {
                        Array1D<Complex<float>> columnC = c.Column(j);
                        Extreme.ETB.O(j, beta, columnC);
                        diagonal = c[j, j];
                        c[j, j] = new Complex<float>(beta * diagonal.Re);
                    }
                    return;
                }
                if (beta == 0f) {
                    for (j = 0; j < n; j++) {
                        Array1D<Complex<float>> columnC = c.Column(j);
                        Extreme.ETB.O<Complex<float>>(n - j, Complex<float>.Zero, columnC.From(j));
                    }
                    return;
                }
                for (j = 0; j < n; j++) {
                    Array1D<Complex<float>> columnC = c.Column(j);
                    diagonal = c[j, j];
                    c[j, j] = new Complex<float>(beta * diagonal.Re);
                    Extreme.ETB.O(n - j - 1, beta, columnC.From(j + 1));
                }
                return;
            }
            if (trans == TransposeOperation.NoTranspose) {
                if (upper) {
                    for (j = 0; j < n; j++) {
                        Array1D<Complex<float>> columnC = c.Column(j);
                        ArraySlice<Complex<float>> rowA = a.Row(j);
                        ArraySlice<Complex<float>> rowB = b.Row(j);
                        // Same beta step as the first method. When beta is 1, the diagonal still
                        // has its imaginary part cleared before contributions are added.
                        if (beta == 0f) {
                            Extreme.ETB.O<Complex<float>>(j + 1, Complex<float>.Zero, columnC);
                        } else if (beta != 1f) {
                            Extreme.ETB.O(j, beta, columnC);
                            diagonal = c[j, j];
                            c[j, j] = new Complex<float>(beta * diagonal.Re);
                        } else {
                            diagonal = c[j, j];
                            c[j, j] = new Complex<float>(diagonal.Re);
                        }
                        for (l = 0; l < k; l++) {
                            Array1D<Complex<float>> columnA = a.Column(l);
                            Array1D<Complex<float>> columnB = b.Column(l);
                            // When both A[j,l] and B[j,l] are zero, step l adds nothing to column
                            // j, so it is skipped. The comparisons are exact.
                            if (rowA[l] == Complex<float>.Zero && rowB[l] == Complex<float>.Zero) {
                                continue;
                            }
                            // The weights depend only on j and l, so they are computed once per l
                            // and reused for every row i. temp2 is conj(alpha·A[j,l]).
                            temp1 = Complex<float>.ConjugateMultiply(rowB[l], alpha);
                            temp2 = Complex<float>.Conjugate(Generic.ComplexSingleOperations.Multiply(alpha, rowA[l]));
                            // Rows above the diagonal only (i < j); the diagonal is updated after
                            // this loop and keeps just a real part.
                            for (i = 0; i < j; i++) {
                                float imaginary1;
                                float imaginary2;
                                // This Multiply overload returns the real part of the product and
                                // gives back its imaginary part through the out argument. The new
                                // real and imaginary parts of c[i,j] are therefore summed
                                // separately and combined into one Complex.
                                columnC[i] = new Complex<float>(columnC[i].Re + Generic.ComplexSingleOperations.Multiply(columnA[i], temp1, out imaginary1) + Generic.ComplexSingleOperations.Multiply(columnB[i], temp2, out imaginary2), columnC[i].Im + imaginary1 + imaginary2);
                            }
                            // The diagonal adds only Re(A[j,l]·temp1 + B[j,l]·temp2), so it stays
                            // real after every l.
                            columnC[j] = new Complex<float>(columnC[j].Re + Generic.ComplexSingleOperations.Add(Generic.ComplexSingleOperations.Multiply(rowA[l], temp1), Generic.ComplexSingleOperations.Multiply(rowB[l], temp2)).Re);
                        }
                    }
                    return;
                }
                for (j = 0; j < n; j++) {
                    Array1D<Complex<float>> columnC = c.Column(j);
                    ArraySlice<Complex<float>> rowA = a.Row(j);
                    ArraySlice<Complex<float>> rowB = b.Row(j);
                    if (beta == 0f) {
                        // With beta 0, the lower part from the diagonal down (n-j entries) is
                        // zeroed. The scaling branch instead treats the diagonal apart from the
                        // n-j-1 entries below it.
                        Extreme.ETB.O<Complex<float>>(n - j, Complex<float>.Zero, columnC.From(j));
                    } else if (beta != 1f) {
                        Extreme.ETB.O(n - j - 1, beta, columnC.From(j + 1));
                        diagonal = c[j, j];
                        c[j, j] = new Complex<float>(beta * diagonal.Re);
                    } else {
                        diagonal = c[j, j];
                        c[j, j] = new Complex<float>(diagonal.Re);
                    }
                    for (l = 0; l < k; l++) {
                        Array1D<Complex<float>> columnA = a.Column(l);
                        Array1D<Complex<float>> columnB = b.Column(l);
                        if (rowA[l] == Complex<float>.Zero && rowB[l] == Complex<float>.Zero) {
                            continue;
                        }
                        temp1 = Complex<float>.ConjugateMultiply(rowB[l], alpha);
                        temp2 = Complex<float>.Conjugate(Generic.ComplexSingleOperations.Multiply(alpha, rowA[l]));
                        // The lower triangle update runs from the row below the diagonal to n-1;
                        // the diagonal itself is handled on the next line.
                        for (i = j + 1; i < n; i++) {
                            // Same sum as the upper case, A[i,l]·temp1 + B[i,l]·temp2 added to
                            // c[i,j], built with full Complex additions instead of separate real
                            // and imaginary parts.
                            columnC[i] = Generic.ComplexSingleOperations.Add(Generic.ComplexSingleOperations.Add(columnC[i], Generic.ComplexSingleOperations.Multiply(columnA[i], temp1)), Generic.ComplexSingleOperations.Multiply(columnB[i], temp2));
                        }
                        columnC[j] = new Complex<float>(columnC[j].Re + Generic.ComplexSingleOperations.Add(Generic.ComplexSingleOperations.Multiply(rowA[l], temp1), Generic.ComplexSingleOperations.Multiply(rowB[l], temp2)).Re);
                    }
                }
            } else if (upper) {
                // ConjugateTranspose, upper: for each row l ≤ j of column j, temp1 comes from
                // ETB.AB over column l of a and column j of b, and temp2 from column l of b and
                // column j of a. The entry becomes alpha·temp1 combined with
                // ConjugateMultiply(alpha, temp2), plus beta times the old value.
                for (j = 0; j < n; j++) {
                    Array1D<Complex<float>> columnB = b.Column(j);
                    Array1D<Complex<float>> columnA = a.Column(j);
                    Array1D<Complex<float>> columnC = c.Column(j);
                    for (l = 0; l <= j; l++) {
                        Array1D<Complex<float>> otherColumnA = a.Column(l);
                        Array1D<Complex<float>> otherColumnB = b.Column(l);
                        temp1 = Extreme.ETB.AB(k, otherColumnA, columnB);
                        temp2 = Extreme.ETB.AB(k, otherColumnB, columnA);
                        // At l == j the result is written to the diagonal and only its real part
                        // is kept. With beta nonzero, the old diagonal contributes only
                        // beta·Re(old).
                        if (l == j) {
                            if (beta == 0f) {
                                columnC[j] = new Complex<float>(Generic.ComplexSingleOperations.Add(Generic.ComplexSingleOperations.Multiply(alpha, temp1), Complex<float>.ConjugateMultiply(alpha, temp2)).Re);
                            } else {
                                columnC[j] = new Complex<float>(beta * columnC[j].Re + Generic.ComplexSingleOperations.Add(Generic.ComplexSingleOperations.Multiply(alpha, temp1), Complex<float>.ConjugateMultiply(alpha, temp2)).Re);
                            }
                        } else {
                            // With beta 0, the old c[l,j] is not read, so NaN or infinity already
                            // there cannot carry into the result.
                            if (beta == 0f) {
                                columnC[l] = Generic.ComplexSingleOperations.Add(Generic.ComplexSingleOperations.Multiply(alpha, temp1), Complex<float>.ConjugateMultiply(alpha, temp2));
                            } else {
                                columnC[l] = Generic.ComplexSingleOperations.Add(Generic.ComplexSingleOperations.Add(Generic.ComplexSingleOperations.Multiply(beta, columnC[l]), Generic.ComplexSingleOperations.Multiply(alpha, temp1)), Complex<float>.ConjugateMultiply(alpha, temp2));
                            }
                        }
                    }
                }
            } else {
                // Lower case: l runs from the diagonal down to n-1, and columnC[l] is row l of
                // column j. The two ETB.AB terms pair column l of a and b with column j of b and a
                // as in the upper case.
                for (j = 0; j < n; j++) {
                    Array1D<Complex<float>> columnB = b.Column(j);
                    Array1D<Complex<float>> columnA = a.Column(j);
                    Array1D<Complex<float>> columnC = c.Column(j);
                    for (l = j; l < n; l++) {
                        Array1D<Complex<float>> otherColumnA = a.Column(l);
                        Array1D<Complex<float>> otherColumnB = b.Column(l);
                        temp1 = Extreme.ETB.AB(k, otherColumnA, columnB);
                        temp2 = Extreme.ETB.AB(k, otherColumnB, columnA);
                        if (l == j) {
                            if (beta == 0f) {
                                columnC[j] = new Complex<float>(Generic.ComplexSingleOperations.Add(Generic.ComplexSingleOperations.Multiply(alpha, temp1), Complex<float>.ConjugateMultiply(alpha, temp2)).Re);
                            } else {
                                columnC[j] = new Complex<float>(beta * columnC[j].Re + Generic.ComplexSingleOperations.Add(Generic.ComplexSingleOperations.Multiply(alpha, temp1), Complex<float>.ConjugateMultiply(alpha, temp2)).Re);
                            }
                        } else {
                            if (beta == 0f) {
                                columnC[l] = Generic.ComplexSingleOperations.Add(Generic.ComplexSingleOperations.Multiply(alpha, temp1), Complex<float>.ConjugateMultiply(alpha, temp2));
                            } else {
                                columnC[l] = Generic.ComplexSingleOperations.Add(Generic.ComplexSingleOperations.Add(Generic.ComplexSingleOperations.Multiply(beta, columnC[l]), Generic.ComplexSingleOperations.Multiply(alpha, temp1)), Complex<float>.ConjugateMultiply(alpha, temp2));
                            }
                        }
                    }
                }
            }
        }

        public override void Copy(MatrixTriangle storedTriangle, int m, int n, Array2D<Complex<float>> a, Array2D<Complex<float>> b) {
            Extreme.QKB<Complex<float>>.O(storedTriangle, m, n, a, b);
        }

        /// <summary>
        /// A work array is allocated only for the infinity norm, with one slot per row of a; other
        /// norms pass null. Math.Max(m,1) keeps the buffer at length 1 when m is 0.
        /// </summary>
        public override float FullMatrixNorm(MatrixNorm norm, int m, int n, Array2D<Complex<float>> a) {
            Array1D<float> work = null;
            if (norm == MatrixNorm.InfinityNorm) {
                work = new Array1D<float>(Math.Max(m, 1));
            }
            return Extreme.FUB.O(norm, m, n, a, work);
        }

        /// <summary>
        /// Same buffer rule as FullMatrixNorm: only the infinity norm gets one, sized by the row
        /// count m. storedTriangle and diag go through unchanged.
        /// </summary>
        public override float TriangularMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, MatrixDiagonal diag, int m, int n, Array2D<Complex<float>> a) {
            Array1D<float> work = null;
            if (norm == MatrixNorm.InfinityNorm) {
                work = new Array1D<float>(Math.Max(m, 1));
            }
            return Extreme.FUB.O(norm, storedTriangle, diag, m, n, a, work);
        }

        /// <summary>
        /// The matrix is n×n, so the infinity-norm buffer is sized by n, again at least 1.
        /// </summary>
        public override float SymmetricMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Array2D<Complex<float>> a) {
            Array1D<float> work = null;
            if (norm == MatrixNorm.InfinityNorm) {
                work = new Array1D<float>(Math.Max(n, 1));
            }
            return Extreme.FUB.Z(norm, storedTriangle, n, a, work);
        }

        /// <summary>
        /// Unlike the symmetric case, the one norm also gets the buffer. For a Hermitian matrix the
        /// column sums of magnitudes equal the row sums, so the one and infinity norms coincide.
        /// </summary>
        public override float HermitianMatrixNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Array2D<Complex<float>> a) {
            Array1D<float> work = null;
            if (norm == MatrixNorm.InfinityNorm || norm == MatrixNorm.OneNorm) {
                work = new Array1D<float>(Math.Max(n, 1));
            }
            return Extreme.FUB.O(norm, storedTriangle, n, a, work);
        }
    }
}
