using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    // The classes in this file contain ports of LAPACK routines. For 
    // more information please refer to the LAPACK User's Guide at 
    // http://www.netlib.org/lapack/lug/lapack_lug.html
    partial class
        HY
    {
        /// <summary>
        /// Factors the a-by-b matrix c in place with column pivoting: columns flagged nonzero in e
        /// on entry are moved to the front and factored first without pivoting, then each later
        /// step picks the remaining column with the largest partial norm. On exit e[j] is the
        /// 1-based original index of the column now at position j, f holds one reflector scalar per
        /// step, and i is work space: i[0..b) current partial column norms, i[b..2b) the norms as
        /// last recomputed, and entries from 2*b on passed as scratch to the update call.
        /// </summary>
        public static void
            Z(
                Int32 a,
				Int32 b,
                Array2D<Double> c,
                Array1D<Int32> e,
                Array1D<Double> f,
                Array1D<Double> i,
                out Int32 k
            )
        {
            k = 0;

            LinearAlgebraOperations<Double> ops = CoreImplementations
                <Double>.FullLinearAlgebra;

            Int32
                col = 0,
                itemp = 0,
                j = 0,
                ma = 0,
                mn = 0,
                pvt = 0;

            Double
                aii = 0,
                temp = 0,
                temp2 = 0,
                tol3z = 0;

            ArraySlice<Double> row;

            Int32 lda = c.LeadingDimension;

            k = 0;
            //
            //  Test the input parameters.
            //
            if (a < 0)
            {
                k = -1;
            }
            else if (b < 0)
            {
                k = -2;
            }
            else if (lda < System.Math.Max(1, a))
            {
                // The code -4 refers to the leading dimension, which is the fourth argument in the
                // LAPACK parameter list even though c is the third parameter here.
                k = -4;
            }
            if (k != 0)
            {
                ManagedLapack.EG("DGEQPF", -k);
                return;
            }

            // mn is the number of reflector steps; with a=5 rows and b=3 columns it is 3.
            mn = System.Math.Min(a, b);
            //
            //  Compute the initial column norms and initialize arrays.
            //
            tol3z = System.Math.Sqrt(O('E'));

            // Moves every flagged column to the next front slot and turns e into a 1-based
            // permutation. Example b=4, e={0,1,0,1}: column 1 swaps with 0, column 3 swaps with 1,
            // the columns end as original 1,3,2,0 and e becomes {2,4,3,1}, with itemp ending at 2.
            itemp = 0;
            col = 0;
            while (col < b)
            {
                if (e[col] != 0)
                {
                    if (col != itemp)
                    {
                        ops.Swap(a, c.Column(col), c.Column(itemp));
                        // The front slot itemp was visited earlier and already holds its 1-based
                        // label, so that label moves with the column displaced to position col.
                        e[col] = e[itemp];
                        e[itemp] = col + 1;
                    }
                    else
                    {
                        e[col] = col + 1;
                    }
                    itemp = itemp + 1;
                }
                else
                {
                    e[col] = col + 1;
                }
                col += 1;
            }

            // itemp now indexes the last fixed column, or is -1 when no column was flagged.
            itemp = itemp - 1;

            if (itemp + 1 > 0)
            {
                //
                //  Compute the QR factorization of the fixed columns and 
                //  update remaining columns.
                //
                ma = System.Math.Min(itemp + 1, a);
                // The fixed block is capped at the row count; the status k is overwritten by these
                // calls.
                V(a, ma, c, f, i, out k);
                if (ma < b)
                {
                    // The same ma reflectors are applied, transposed and from the left, to the
                    // columns after the fixed block so they are consistent before free pivoting
                    // starts.
                    CB(
                        MatrixOperationSide.Left,
                        TransposeOperation.Transpose,
                        a,
                        b - ma,
                        ma,
                        c,
                        f,
                        c.From(0, ma),
                        i,
                        out k
                        );
                }
            }

            // Pivoted steps run only when free columns remain within the first mn; otherwise the
            // fixed block already covered every step.
            if (itemp + 1 < mn)
            {
                //
                //  Initialize partial column norms. The first n
                //  elements are the current norms of the remaining
                //  columns. The second n elements are the last
                //  recomputed values of the corresponding norms.
                //
                col = itemp + 1;
                // Norms are taken over the rows below the fixed block only, since rows up to itemp
                // already belong to R.
                while (col < b)
                {
                    i[col] = ops.TwoNorm(a - itemp - 1, c.ColumnFrom(itemp + 1, col));
                    // The copy in the second half is the reference against which later downdated
                    // norms are compared to detect cancellation.
                    i[b + col] = i[col];
                    col += 1;
                }
                //
                //  Compute the factorization.
                //
                for (col = itemp + 1; col < mn; col++)
                {
                    // row is read after this step's update, where row[j] gives the entry of row
                    // col in column j used to downdate that column's norm.
                    row = c.Row(col);
                    //
                    //  Determine the pivot column.
                    //
                    pvt = col + ops.AbsoluteMaxIndex(b - col, i.From(col));
                    // The pivot position inherits the norms of column col; column col's own norms
                    // are not needed again because it is finished after this step.
                    if (pvt != col)
                    {
                        ops.Swap(a, c.Column(pvt), c.Column(col));
                        // e entries are 1-based, so itemp temporarily holds the 0-based original
                        // index of the pivot column before the labels are exchanged.
                        itemp = e[pvt] - 1;
                        e[pvt] = e[col];
                        e[col] = itemp + 1;
                        i[pvt] = i[col];
                        i[b + pvt] = i[b + col];
                    }
                    //
                    //  Generate elementary reflector H(i).
                    //
                    if (col + 1 < a)
                    {
                        O(a - col, ref c.Values[c.GetIndex(col, col)], c.ColumnFrom(col + 1, col), out f.Values[f.GetIndex(col)]);
                    }
                    else
                    {
                        // Reached only on the last possible row (col = a-1), where the call gets
                        // length 1 at the corner entry of the matrix.
                        O(1, ref c.Values[c.GetIndex(a - 1, a - 1)], c.ColumnFrom(a - 1, a - 1), out f.Values[f.GetIndex(a - 1)]);
                    }

                    // No update is needed when col is the last column, as nothing lies to its
                    // right.
                    if (col + 1 < b)
                    {
                        //
                        //  Apply H(i)**T to A(i:m,i+1:n) from the left.
                        //
                        aii = c[col, col];
                        c[col, col] = 1.0f;
                        O(
                            MatrixOperationSide.Left,
                            a - col,
                            b - col - 1,
                            c.ColumnFrom(col, col),
                            f[col],
                            c.From(col, col + 1),
                            i.From(2 * b)
                            );
                        c[col, col] = aii;
                    }
                    //
                    //  Update partial column norms.
                    //
                    for (j = col + 1; j < b; j++)
                    {
                        // A column whose partial norm is already zero is skipped, which also
                        // avoids dividing by zero below.
                        if (i[j] != 0)
                        {
                            // Downdates the norm rather than recomputing it. Example: norm 5 and
                            // |row[j]|=3 give temp=0.6, then (1.6)(0.4)=0.64, and the new norm is
                            // 5*sqrt(0.64)=4.
                            temp = System.Math.Abs(row[j]) / i[j];

                            // The clamp at 0 keeps rounding from producing a negative value under
                            // the square root.
                            temp = System.Math.Max(0f, (1.0f + temp) * (1.0f - temp));

                            // temp2 scales by the ratio of current to last recomputed norm; when
                            // this falls to tol3z or below, the downdated value has lost too many
                            // digits and the norm is recomputed from the column instead.
                            temp2 = temp * Elementary.Pow(i[j] / i[b + j], 2);
                            if (temp2 <= tol3z)
                            {
                                // With no rows left below col the remaining norm is exactly zero,
                                // so both halves are cleared.
                                if (a - col - 1 > 0)
                                {
                                    i[j] = ops.TwoNorm(
                                        a - col - 1,
                                        c.ColumnFrom(col + 1, j)
                                        );
                                    i[b + j] = i[j];
                                }
                                else
                                {
                                    i[j] = 0.0f;
                                    i[b + j] = 0.0f;
                                }
                            }
                            else
                            {
                                i[j] = i[j] * System.Math.Sqrt(temp);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs reflector steps over the a-by-b matrix c from its last row upward, reporting as
        /// DGERQ2; each step works on one row and updates the rows above it from the right. e
        /// receives one scalar per step and f is work space for the right-side update.
        /// </summary>
        public static void
            AB(
                Int32 a,
				Int32 b,
                Array2D<Double> c,
                Array1D<Double> e,
                Array1D<Double> f,
                out Int32 i
            )
        {
            i = 0;

            Int32
                step,
                minMn;

            Double
                aii;

            Int32 lda = c.LeadingDimension;

            i = 0;
            //
            //  Test the input parameters.
            //
            if (a < 0)
            {
                i = -1;
            }
            else if (b < 0)
            {
                i = -2;
            }
            else if (lda < System.Math.Max(1, a))
            {
                i = -4;
            }
            if (i != 0)
            {
                ManagedLapack.EG("DGERQ2", -i);
                return;
            }

            // minMn steps are taken, each bound to one of the last minMn rows and a matching
            // column counted back from column b-1.
            minMn = System.Math.Min(a, b);

            // Example a=3, b=5: minMn=3, so step 2 uses row 2 and column 4 with length 5, step 1
            // row 1 and column 3 with length 4, step 0 row 0 and column 2 with length 3.
            for (step = minMn - 1; step >= 0; step -= 1)
            {
                //
                //  Generate elementary reflector H(k) to annihilate
                //  a(m-k+i,1:n).
                //
                O(
                    b - minMn + step + 1,
                    ref c.Values[c.GetIndex(a - minMn + step, b - minMn + step)],
                    c.Row(a - minMn + step),
                    out e.Values[e.GetIndex(step)]
                    );

                //
                //  Apply H(k) to A(1:m-k+i-1,1:n) from the right.
                //
                aii = c[a - minMn + step, b - minMn + step];
                // The corner entry is saved, set to 1 for the right-side call on the rows above,
                // and restored after, so the stored result is kept.
                c[a - minMn + step, b - minMn + step] = 1.0f;
                // Only the first a-minMn+step rows are updated, meaning every row above the
                // current one, across the same leading columns the step covered.
                O(
                    MatrixOperationSide.Right,
                    a - minMn + step,
                    b - minMn + step + 1,
                    c.Row(a - minMn + step),
                    e[step],
                    c,
                    f
                    );
                c[a - minMn + step, b - minMn + step] = aii;
            }

        }

        /// <summary>
        /// Estimates the reciprocal condition number m of a band matrix from its LU factors f and
        /// 1-based pivots i, with c subdiagonals, e superdiagonals and k the norm of the matrix
        /// before factoring, in the one-norm or infinity-norm chosen by a. n holds the vector at
        /// positions 0..b and the calls also receive n from b and from 2*b as extra space; p is
        /// integer work passed to the estimation call.
        /// </summary>
        public static void
            O(
                MatrixNorm a,
                Int32 b,
                Int32 c,
                Int32 e,
                Array2D<Double> f,
                Array1D<Int32> i,
                Double k,
                out Double m,
                Array1D<Double> n,
                Array1D<Int32> p,
                out Int32 q
            )
        {
            m = 0;

            q = 0;

            LinearAlgebraOperations<Double> ops
                = CoreImplementations<Double>.FullLinearAlgebra;

            Boolean
                lnoti = false,
                oneNorm = false;

            MatrixNorm normIn = MatrixNorm.OneNorm;

            Int32
                ix = 0,
                j = 0,
                jp = 0,
                kase = 0,
                kase1 = 0,
                kd = 0,
                lm = 0;

            Double
                ainvnm = 0,
                scale = 0,
                smlnum = 0,
                temp = 0;

            Array1D<Int32> isave = new Array1D<Int32>(3);

            Int32 ldab = f.LeadingDimension;

            q = 0;
            //
            //  Test the input parameters.
            //
            oneNorm = a == MatrixNorm.OneNorm
                || a == MatrixNorm.MaxColumnSumNorm;
            // MaxColumnSumNorm is accepted as another name for the one-norm; any other norm except
            // InfinityNorm is rejected.
            if (!oneNorm && a != MatrixNorm.InfinityNorm)
            {
                q = -1;
            }
            else if (b < 0)
            {
                q = -2;
            }
            else if (c < 0)
            {
                q = -3;
            }
            else if (e < 0)
            {
                q = -4;
            }
            else if (ldab < 2 * c + e + 1)
            {
                // The band array needs 2c+e+1 rows: c for fill-in, e+1 for the upper band and c
                // for the multipliers.
                q = -6;
            }
            else if (k < 0f)
            {
                q = -8;
            }
            if (q != 0)
            {
                ManagedLapack.EG("DGBCON", -q);
                return;
            }

            m = 0f;
            // An empty matrix is reported perfectly conditioned (m=1), while a zero norm k leaves
            // m at 0 as exactly singular.
            if (b == 0)
            {
                m = 1f;
                return;
            }
            else
            {
                if (k == 0f)
                {
                    return;
                }
            }

            smlnum = O('S');
            //
            //  Estimate the norm of inv(A).
            //
            ainvnm = 0f;
            normIn = MatrixNorm.OneNorm;
            if (oneNorm)
            {
                // kase1 is the kase value that asks for a product with inv(A); the other nonzero
                // value asks for the transpose. Which one it is depends on the norm chosen.
                kase1 = 1;
            }
            else
            {
                kase1 = 2;
            }

            // kd is the first array row below the diagonal, where the multipliers of L are stored;
            // the diagonal itself sits at row c+e.
            kd = c + e + 1;
            lnoti = c > 0;

            kase = 0;

            while (true)
            {
                // The call sets kase each pass and works on n, ainvnm and the three saved state
                // values in isave; kase 0 means the estimate in ainvnm is final.
                O(b, n.From(b), n, p, ref ainvnm, ref kase, isave);

                if (kase == 0)
                {
                    break;
                }
                if (kase == kase1)
                {
                    //
                    //  Multiply by inv(L).
                    //
                    if (lnoti)
                    {
                        // Applies the row swaps and multipliers of L column by column. lm caps the
                        // multiplier count near the bottom: with b=5 and c=2, column 3 has lm=1
                        // and column 2 has lm=2.
                        for (j = 0; j <= b - 2; j++)
                        {
                            lm = System.Math.Min(c, b - j - 1);
                            // Stored pivots are 1-based, so one is subtracted before indexing n.
                            jp = i[j] - 1;
                            temp = n[jp];
                            if (jp != j)
                            {
                                n[jp] = n[j];
                                n[j] = temp;
                            }
                            // The update uses temp, the value taken from n[jp] before the swap,
                            // which is the entry that belongs at position j.
                            ops.MultiplyAndAddInPlace(
                                lm,
                                -temp,
                                f.ColumnFrom(kd, j),
                                n.From(j + 1)
                                );
                        }
                    }
                    //
                    //  Multiply by inv(U).
                    //
                    O(
                            MatrixTriangle.Upper,
                            TransposeOperation.None,
                            MatrixDiagonal.NonUnitDiagonal,
                            normIn,
                            b,
                            c + e,
                            f,
                            n,
                            out scale,
                            n.From(2 * b),
                            out q
                            );
                }
                else
                {
                    //
                    //  Multiply by inv(U**T).
                    //
                    O(
                            MatrixTriangle.Upper,
                            TransposeOperation.Transpose,
                            MatrixDiagonal.NonUnitDiagonal,
                            normIn,
                            b,
                            c + e,
                            f,
                            n,
                            out scale,
                            n.From(2 * b),
                            out q
                            );

                    // L transposed is undone in reverse order of the forward pass, and each swap
                    // follows its dot product, mirroring the swap-then-update order used for
                    // inv(L).
                    if (lnoti)
                    {
                        //
                        //  Multiply by inv(L**T).
                        //
                        for (j = b - 2; j >= 0; j -= 1)
                        {
                            // Same cap as in the forward pass, so only stored multipliers are
                            // read.
                            lm = System.Math.Min(c, b - j - 1);
                            n[j] = n[j] - ops.DotProduct(
                                lm,
                                f.ColumnFrom(kd, j),
                                n.From(j + 1)
                                );
                            jp = i[j] - 1;
                            if (jp != j)
                            {
                                temp = n[jp];
                                n[jp] = n[j];
                                n[j] = temp;
                            }
                        }
                    }
                }
                //
                //  Divide X by 1/SCALE if doing so will not cause overflow.
                //
                normIn = MatrixNorm.OneNorm;
                // scale differs from 1 only when the triangular call rescaled to avoid overflow.
                if (scale != 1f)
                {
                    ix = ops.AbsoluteMaxIndex(b, n);
                    // If dividing by scale would overflow, or scale is zero, the method returns
                    // with m still 0, treating the matrix as singular to working precision.
                    if (scale < System.Math.Abs(n[ix]) * smlnum || scale == 0f)
                    {
                        return;
                    }
                    O(b, scale, n);
                }
            }

            //
            //  Compute the estimate of the reciprocal condition number.
            //
            if (ainvnm != 0f)
            {
                // Example: ainvnm=4 and k=2.5 give m = 1/4/2.5 = 0.1. If ainvnm stayed 0, m stays
                // 0.
                m = 1.0f / ainvnm / k;
            }
        }

        /// <summary>
        /// LU-factors an a-by-b band matrix in place with partial pivoting, one column at a time,
        /// reporting as DGBTF2. f has c subdiagonals and e superdiagonals with the diagonal in row
        /// kv+1, plus c extra rows above for fill-in; i[j] receives the 1-based row chosen as pivot
        /// for column j. A zero pivot does not stop the work: k is set to the first such column,
        /// 1-based, and elimination continues.
        /// </summary>
        public static void
            AB(
                Int32 a,
				Int32 b,
                Int32 c,
                Int32 e,
                Array2D<Double> f,
                Array1D<Int32> i,
                out Int32 k
                )
        {
            k = 0;

            LinearAlgebraOperations<Double> ops = CoreImplementations
                <Double>.FullLinearAlgebra;

            Int32
                j = 0,
                jp = 0,
                ju = 0,
                km = 0,
                kv = 0;

            Int32 ldab = f.LeadingDimension;

            // kv+1 = c+e is the diagonal row; with c=2 and e=1, kv=2, the diagonal is row 3 and at
            // least 6 rows are required.
            kv = e + c - 1;

            k = 0;

            if (a < 0)
            {
                k = -1;
            }
            else if (b < 0)
            {
                k = -2;
            }
            else if (c < 0)
            {
                k = -3;
            }
            else if (e < 0)
            {
                k = -4;
            }
            else if (ldab < c + kv + 2)
            {
                k = -6;
            } 
            if(k != 0)
            {
                ManagedLapack.EG("DGBTF2", -k);
                return;
            }

            // Empty matrices need no work and leave every output untouched.
            if(a == 0 || b == 0)
            {
                return;
            }

            //
            //  Set fill-in elements in columns ku+2 to min(n, m+ku) to 
            //  zero.
            //
            j = e+1;
            // Clears the fill-in rows above the stored superdiagonals for the first columns, which
            // row swaps may later write into.
            while(j < System.Math.Min(kv+1, b))
            {
                JX.O<Double>(c - (kv - j) - 1, 0d, f.Column(j).From(kv - j + 1));
                j += 1;
            }

            //
            //  Gaussian elimination with partial pivoting.
            //
            //  Set fill-in elements in column ku+1 to zero.
            //
            //  ju is the index of the last column affected by the current
            //  stage of the factorization.
            //
            ju = 1;
            j = 0;
            // ju tracks the furthest column a pivot swap has reached, so swaps and updates cover
            // only columns that can hold nonzeros.
            while (j < System.Math.Min(a, b))
            {
                // Before column j is used, the fill-in rows of the column kv+1 places to its right
                // are cleared, if that column exists.
                if (j + kv + 2 <= b)
                {
                    JX.O<Double>(c, 0d, f.Column(j + kv + 1));
                }
                // km is at most c and shrinks near the bottom; with a=6, c=2 and j=4 it is 1.
                km = System.Math.Min(c, a - j - 1);
                //
                //  Find the pivot and test for singularity. km is the
                //  number of subdiagonal elements in the current column.
                //
                jp = ops.AbsoluteMaxIndex(km + 1, f.ColumnFrom(kv + 1, j)) + 1;
                // jp is 1-based from the diagonal, so i[j]=jp+j is the 1-based pivot row; jp=1
                // means the diagonal itself.
                i[j] = jp + j;
                // The element at band row kv+jp is the pivot; only a nonzero pivot allows swapping
                // and dividing.
                if (f[kv + jp, j] != 0)
                {
                    //
                    //  Update ju, the index of the last column affected by 
                    //  the pivot interchange.
                    //
                    ju = System.Math.Max(
                        ju,
                        System.Math.Min(j + e + jp, b)
                        );
                    //
                    //  Interchange rows if necessary
                    //
                    if (jp != 1)
                    {
                        // A stride of ldab-1 steps one column right and one band row up, which
                        // stays in the same matrix row, so ju-j entries of the two rows are
                        // exchanged.
                        ops.Swap(
                            ju - j,
                            f.VectorFrom(kv + jp, j, ldab - 1),
                            f.VectorFrom(kv + 1, j, ldab - 1)
                            );
                    }
                    if(km > 0)
                    {
                        //
                        //  Compute multipliers (save them in column j).
                        //
                        ops.MultiplyInPlace(km, 1d / f[kv + 1, j], f.ColumnFrom(kv + 2, j));
                        //
                        //  Update trailing submatrix within the band.
                        //
                        if(ju > j + 1)
                        {
                            // Subtracts the outer product of the multipliers and the pivot row
                            // from the block covering columns j+1 to ju-1, again stepping along
                            // rows with stride ldab-1.
                            ops.RankUpdate(
                                km,
                                ju - j - 1,
                                -1d,
                                f.ColumnFrom(kv + 2, j),
                                f.VectorFrom(kv, j + 1, ldab - 1),
                                f.From(kv + 1, j + 1, ldab - 1)
                                );
                        }
                    }
                }
                else if(k == 0)
                {
                    //  
                    //  Set matrix singular if it is singular.
                    //
                    k = j + 1;
                }
                j += 1;
            }
        }

        /// <summary>
        /// Blocked form of the band LU above, with the same arguments and output, reporting as
        /// DGBTRF. Each block of up to nb columns is factored column by column; the pivot rows and
        /// updates to its right are then applied with triangular solves and matrix products, with
        /// work31 holding the part of each block's L below the stored band and work13 holding
        /// columns beyond the band that pivoting reaches.
        /// </summary>
        public static void
            BB(
                Int32 a,
				Int32 b,
                Int32 c,
                Int32 e,
                Array2D<Double> f,
                Array1D<Int32> i,
                out Int32 k
                )
        {
            k = 0;

            LinearAlgebraOperations<Double> ops = CoreImplementations
                <Double>.FullLinearAlgebra;

            Int32
                idx = 0,
                i2 = 0,
                i3 = 0,
                ii = 0,
                ip = 0,
                j = 0,
                j2 = 0,
                j3 = 0,
                jb = 0,
                jj = 0,
                jm = 0,
                jp = 0,
                ju = 0,
                firstColumn = 0,
                km = 0,
                kv = 0,
                nb = 0,
                nw = 0;

            Double temp = 0;

            // Both work arrays have 64 columns, which is why nb is capped at 64 just below.
            Array2D<Double> work13
                = new Array2D<Double>(65, 64),
                work31 = new Array2D<Double>(65, 64);

            Int32 ldab = f.LeadingDimension;

            kv = e + c - 1;
            k = 0;
            if (a < 0)
            {
                k = -1;
            }
            else if (b < 0)
            {
                k = -2;
            }
            else if (c < 0)
            {
                k = -3;
            }
            else if (e < 0)
            {
                k = -4;
            }
            else if (ldab < c + kv + 2)
            {
                k = -6;
            }
            if (k != 0)
            {
                ManagedLapack.EG("DGBTRF", -k);
                return;
            }

            if (a == 0 || b == 0)
            {
                return;
            }
            nb = Z(1, "DGBTRF", " ", a, b, c, e);
            nb = System.Math.Min(nb, 64);

            // With a block size of 1 or less, or wider than the number of subdiagonals, the
            // unblocked AB does all the work.
            if (nb <= 1 || nb > c)
            {
                AB(a, b, c, e, f, i, out k);
                return;
            }
            //
            //  Zero the superdiagonal elements of the work array work13
            //  and the subdiagonal elements of the work array work31.
            //

            j = 0;
            // Only the strictly upper part of work13 and strictly lower part of work31 are
            // cleared; the other parts are overwritten before each use.
            while (j < nb)
            {
                JX.O<Double>(j, 0d, work13.Column(j));
                j += 1;
            }
            j = 0;
            while (j < nb)
            {
                JX.O<Double>(nb - j - 1, 0d, work31.Column(j).From(j + 1));
                j += 1;
            }
            //
            //  Set fill-in elements in columns ku+2 to min(n, m+ku) to 
            //  zero in the original matrix.
            //
            j = e + 1;
            // Same fill-in clearing as in the unblocked AB, done once for the leading columns.
            while (j < System.Math.Min(kv + 1, b))
            {
                JX.O<Double>(c - (kv - j) - 1, 0d, f.Column(j).From(kv - j + 1));
                j += 1;
            }
            //
            //  JU is the index of the last column affected by pivoting.
            //
            ju = 1;
            j = 0;
            // nb is at least 2 here, so the loop runs j from 0 to min(a,b)-1 in steps of nb.
            while (nb > 0 ? j <= System.Math.Min(a, b) - 1 : j >= System.Math.Min(a, b) - 1)
            {
                // Example min(a,b)=10 and nb=4: blocks start at j=0, 4 and 8 with widths 4, 4 and
                // 2.
                jb = System.Math.Min(nb, System.Math.Min(a, b) - j);
                //
                //  Factor the current column block, use IPIV as working array.
                //
                i2 = System.Math.Min(c - jb, a - j - jb);
                i3 = System.Math.Min(jb, a - j - c);

                jj = j;
                while (jj < j + jb)
                {
                    //
                    //  Set fill-in elements in column jj+ku+1 to zero.
                    //
                    if (jj + kv + 2 <= b)
                    {
                        JX.O<Double>(c, 0d, f.Column(jj + kv + 1));
                    }
                    km = System.Math.Min(c, a - jj - 1);
                    //
                    //  Find the pivot and test for singularity.
                    //
                    jp = ops.AbsoluteMaxIndex(km + 1, f.ColumnFrom(kv + 1, jj)) + 1;
                    // While the block is factored, pivots are stored relative to the block start
                    // j; they become global 1-based rows only after the interchanges to the right
                    // are applied.
                    i[jj] = jp + jj-j;
                    if(f[kv + jp,jj] != 0)
                    {
                        ju = System.Math.Max(ju, System.Math.Min(jj + e + jp, b));
                        //
                        //  Interchange rows within the columns of the block and
                        //  within the current block, if necessary.
                        //
                        if(jp != 1)
                        {
                            // When the pivot row lies within the first c rows of the block it is
                            // still in band storage; otherwise its left part lives in work31, so
                            // the swap is split between work31 and the band.
                            if(jp + jj < j + c + 1)
                            {
                                //
                                //  Interchange row jj with row jj+jp within the
                                //  block.
                                //
                                ops.Swap(
                                    jb,
                                    f.VectorFrom(kv + jj - j + 1, j, ldab - 1),
                                    f.VectorFrom(kv + jp + jj - j, j, ldab - 1)
                                    );
                            }
                            else
                            {
                                //
                                //  Interchange row jj of the rectangular submatrix 
                                //  with row jj+jp within the block.
                                //
                                ops.Swap(
                                    jj - j,
                                    f.VectorFrom(kv + jj - j + 1, j, ldab - 1),
                                    work31.Row(jp + jj - j - c - 1)
                                    );
                                //
                                //  Interchange the two segments of the last row in the 
                                //  block.
                                //
                                ops.Swap(
                                    j + jb - jj,
                                    f.VectorFrom(kv + 1,jj,ldab-1),
                                    f.VectorFrom(kv + jp, jj, ldab - 1)
                                    );
                            }
                        }
                        //
                        //  Compute multipliers (save them where info is).
                        //
                        ops.MultiplyInPlace(
                            km, 
                            1.0/f[kv+1,jj],
                            f.ColumnFrom(kv+2,jj)
                            );
                        //
                        //  Update trailing submatrix within the band and internal
                        //  rectangular submatrix, set jm to the last column to which 
                        //  interchanges must be applied.
                        //
                        jm = System.Math.Min(ju, j + jb);
                        // Updates reach only the columns of the current block here; columns to its
                        // right are updated for the whole block afterwards.
                        if(jm > jj+1)
                        {
                            ops.RankUpdate(
                                km,
                                jm-jj-1,
                                -1,
                                f.ColumnFrom(kv + 2, jj),
                                f.VectorFrom(kv, jj + 1, ldab - 1),
                                f.From(kv + 1, jj + 1, ldab - 1)
                                ); 
                        }
                    }
                    else if(k == 0)
                    {
                        // As in AB, the first zero pivot is recorded 1-based and the factorization
                        // goes on.
                        k = jj + 1;
                    }
                    // Copies the part of column jj that lies below the band into column jj-j of
                    // work31, so the block updates can read it as a dense matrix.
                    nw = System.Math.Min(jj - j + 1, i3);
                    if(nw > 0)
                    {
                        ops.Copy(
                            nw,
                            f.ColumnFrom(kv + c - jj + j + 1, jj),
                            work31.Column(jj - j)
                            );
                    }
                    jj += 1;
                }
                //
                //  Apply the row interchanges to the other blocks.
                //
                if(j+jb < b)
                {
                    //
                    //  Apply to each column in the block: in main matrix.
                    //
                    j2 = System.Math.Min(ju - j, kv + 1) - jb;
                    j3 = System.Math.Max(0, ju - j - kv - 1);
                    // This call receives the pivots while they are still relative to j; the loop
                    // after it makes them global, so the two steps must stay in this order.
                    O(
                        j2, 
                        f.From(kv-jb+1,j+jb,ldab-1),
                        1,
                        jb,
                        i.From(j),
                        1
                        );
                    idx = j;

                    while (idx < j + jb)
                    {
                        i[idx] += j;
                        idx += 1;
                    }

                    //
                    //  Apply the row interchanges to the workspace.
                    //
                    firstColumn = j + jb + j2;

                    idx = 0;
                    while (idx < j3)
                    {
                        //
                        //  Adjust the column index, as only a part of the 
                        //  original row is stored on entry, while only a 
                        //  part of the remaining elements is updated.
                        //
                        jj = firstColumn + idx;
                        //
                        //  Interchange the appropriate elements.
                        //
                        ii = j + idx;
                        while (ii < j + jb)
                        {
                            ip = i[ii];
                            if (ip != ii + 1)
                            {
                                // Row ii of column jj lives at band row kv+ii-jj+1 and row ip-1 at
                                // kv+ip-jj; with kv=3, ii=5 and jj=7 the first is row 2.
                                temp = f[kv + ii - jj + 1, jj];
                                f[kv + ii - jj + 1, jj] = f[kv + ip - jj, jj];
                                f[kv + ip - jj, jj] = temp;
                            }
                            ii += 1;
                        }
                        idx += 1;
                    }
                    //
                    //  Update the relevant part of the trailing submatrix.
                    //
                    if(j2 > 0)
                    {
                        // Solves the unit lower triangle of the block against the in-band columns
                        // to its right, forming the new rows of U.
                        ops.TriangularSolveInPlace(
                            MatrixOperationSide.Left,
                            MatrixTriangle.Lower,
                            TransposeOperation.None,
                            MatrixDiagonal.UnitDiagonal,
                            jb,
                            j2,
                            1,
                            f.From(kv+1,j,ldab-1),
                            f.From(kv-jb+1,j+jb,ldab-1)
                            );
                        if(i2 > 0)
                        {
                            // Subtracts the in-band part of L times the new U rows from the rows
                            // below the block.
                            ops.MultiplyAndAddInPlace(
                                TransposeOperation.None,
                                TransposeOperation.None,
                                i2,
                                j2,
                                jb,
                                -1,
                                f.From(kv+jb+1,j,ldab-1),
                                f.From(kv-jb+1,j+jb,ldab-1),
                                1,
                                f.From(kv+1,j+jb,ldab-1)
                                );
                        }
                        if(i3 > 0)
                        {
                            // Does the same for the rows of L kept in work31, which sit c rows
                            // below the block in the trailing columns.
                            ops.MultiplyAndAddInPlace(
                                TransposeOperation.None,
                                TransposeOperation.None,
                                i3,
                                j2,
                                jb,
                                -1,
                                work31,
                                f.From(kv-jb+1,j+jb,ldab-1),
                                1,
                                f.From(kv+c-jb+1,j+jb,ldab-1)
                                );
                        }
                    }
                    // Columns beyond the band are copied into work13 so the same solve and
                    // products can treat them as dense.
                    if(j3 > 0)
                    {
                        //
                        //  Copy the part of the column affected by the 
                        //  interchanges for this block to the workspace.
                        //
                        jj = 0;
                        while (jj < j3)
                        {
                            Array1D<Double> workColumn = work13.Column(jj);
                            ii = jj;
                            while (ii < jb)
                            {
                                // Only the upper triangle of these columns is stored, starting at
                                // band row 0, so row ii of work column jj comes from band row
                                // ii-jj.
                                workColumn[ii] = f[ii - jj, jj + j + kv+1];
                                ii += 1;
                            }
                            jj += 1;
                        }
                        //
                        //  Update the relevant part of the trailing submatrix
                        //  and out of block submatrix.
                        //
                        ops.TriangularSolveInPlace(
                            MatrixOperationSide.Left,
                            MatrixTriangle.Lower,
                            TransposeOperation.None,
                            MatrixDiagonal.UnitDiagonal,
                            jb,
                            j3,
                            1d,
                            f.From(kv+1,j,ldab-1),
                            work13
                            );
                        if(i2 > 0)
                        {
                            ops.MultiplyAndAddInPlace(
                                TransposeOperation.None,
                                TransposeOperation.None,
                                i2,
                                j3,
                                jb,
                                -1d,
                                f.From(kv+jb+1,j,ldab-1),
                                work13,
                                1d,
                                f.From(jb,j+kv+1,ldab-1)
                                ); 
                        }
                        if(i3 > 0)
                        {
                            ops.MultiplyAndAddInPlace(
                                TransposeOperation.None,
                                TransposeOperation.None,
                                i3,
                                j3,
                                jb,
                                -1d,
                                work31,
                                work13,
                                1,
                                f.From(c,j+kv+1,ldab-1)
                                );
                        }
                        //
                        //  Copy the updated part of the workspace back 
                        //  into the matrix.
                        //
                        jj = 0;
                        // Copies the updated triangle back to the same positions it was read from.
                        while (jj < j3)
                        {
                            Array1D<Double> workColumn = work13.Column(jj);
                            ii = jj;
                            while (ii < jb)
                            {
                                f[ii - jj, jj + j +kv+1] = workColumn[ii];
                                ii += 1;
                            }
                            jj += 1;
                        }
                    }
                }
                else
                {
                    // For the last block nothing lies to the right, but its pivots must still
                    // become global 1-based rows.
                    idx = j;
                    while (idx < j + jb)
                    {
                        i[idx] += j;
                        idx += 1;
                    }
                }
                //
                //  Undo the interchanges applied to the submatrix 
                //  [ 1:kv, ii:ne ] to preserve a record of the 
                //  interchanges.
                //
                jj = j + jb - 1;
                // Walks the block backward and swaps back the left parts of the rows, so the
                // multipliers stored in each column agree with the pivot record in i.
                while (jj >= j)
                {
                    // With global pivots, jp is again 1-based from the diagonal; jp=1 means no
                    // swap was made.
                    jp = i[jj] - jj;
                    if(jp != 1)
                    {
                        // As during factoring, a pivot row within c rows of the block is in band
                        // storage and otherwise is reached through work31.
                        if(jp + jj < j + c+1)
                        {
                            //
                            //  Interchange row jj + ipiv[jj] with
                            //  row jj in block.
                            //
                            ops.Swap(
                                jj - j,
                                f.VectorFrom(kv + jj - j + 1, j, ldab - 1),
                                f.VectorFrom(kv + jp + jj - j, j, ldab - 1)
                                );
                        }
                        else
                        {
                            //
                            //  Interchange row jj in the current block
                            //  with row IPIV(JJ) which exists in the 
                            //  rectangular submatrix.
                            //
                            ops.Swap(
                                jj - j,
                                f.VectorFrom(kv + jj - j + 1, j, ldab - 1),
                                work31.Row(jp + jj - j - c - 1)
                                );
                        }
                    }
                    // Restores the below-band part of column jj from work31 into the band array.
                    nw = System.Math.Min(i3, jj - j + 1);
                    if(nw > 0)
                    {
                        //
                        //  Copy the interchanged part of the current
                        //  column of the block back from the workspace.
                        //
                        ops.Copy(
                            nw,
                            work31.Column(jj - j),
                            f.ColumnFrom(kv + c - jj + j + 1, jj)
                            );
                    }
                    jj -= 1;
                }
                //
                //  Advance to the next block.
                //
                j += nb;
            }
        }

        /// <summary>
        /// Solves A X = B or its transpose for f right-hand sides in m, overwriting m, using the
        /// band LU factors i and 1-based pivots k from the factorization methods, with c
        /// subdiagonals and e superdiagonals.
        /// </summary>
        public static void
            AB(
                TransposeOperation a,
                Int32 b,
                Int32 c,
                Int32 e,
                Int32 f,
                Array2D<Double> i,
                Array1D<Int32> k,
                Array2D<Double> m,
                out Int32 n
                )
        {
            n = 0;

            LinearAlgebraOperations<Double> ops = CoreImplementations
                <Double>.FullLinearAlgebra;

            Boolean
                lnoti = false,
                notran = false;

            Int32
                rhs = 0,
                j = 0,
                kd = 0,
                l = 0,
                lm = 0;

            Int32 ldab = i.LeadingDimension;
            Int32 ldb = m.LeadingDimension;

            n = 0;
            //
            //  Test the input parameters.
            //
            notran = a == TransposeOperation.None;
            // ConjugateTranspose is accepted and takes the transpose path, which gives the same
            // result for real matrices.
            if (!notran
                && a != TransposeOperation.Transpose
                && a != TransposeOperation.ConjugateTranspose)
            {
                n = -1;
            }
            else if (b < 0)
            {
                n = -2;
            }
            else if (c < 0)
            {
                n = -3;
            }
            else if (e < 0)
            {
                n = -4;
            }
            else if (f < 0)
            {
                n = -5;
            }
            else if (ldab < 2 * c + e + 1)
            {
                // The band array needs 2c+e+1 rows, as produced by the factorization methods.
                n = -7;
            }
            else if (ldb < System.Math.Max(1, b))
            {
                n = -10;
            }
            if (n != 0)
            {
                ManagedLapack.EG("DGBTRS", -n);
                return;
            }
            //
            //  Quick return if possible.
            //
            if (b == 0 || f == 0)
            {
                return;
            }
            // kd is the first row below the diagonal of the band, where the multipliers are
            // stored.
            kd = e + c + 1;
            lnoti = c > 0;

            if (notran)
            {
                //
                //  Solve A * X = B.
                //
                //  Solve L * X = B, overwriting B with X.
                //
                //  L is represented as a product of permutations and
                //  unit lower triangular matrices L = P(1) * L(1) * ... *
                //  P(n-1) * L(n-1), where each transformation L(i) is a 
                //  rank-one modification of the identity matrix.
                //
                if (lnoti)
                {
                    j = 0;
                    while (j <= b - 2)
                    {
                        // lm stops the update at the last row of the matrix; with b=5 and c=2,
                        // column 3 updates only row 4.
                        lm = System.Math.Min(c, b - j - 1);
                        l = k[j] - 1;
                        if (l != j)
                        {
                            // Whole rows of B are swapped across all f right-hand sides before the
                            // multipliers of column j are applied.
                            ops.Swap(f, m.Row(l), m.Row(j));
                        }
                        // Subtracts the multipliers times row j of B from the lm rows below it.
                        ops.RankUpdate(lm, f, -1, i.ColumnFrom(kd,j), m.Row(j), m.From(j+1,0));
                        j += 1;
                    }
                }
                //
                //  Solve U * X = B, overwriting B with X.
                //
                rhs = 0;
                while (rhs < f)
                {
                    // U has c+e superdiagonals after pivoting fill-in, so the triangular band
                    // solve uses that bandwidth, one right-hand side column at a time.
                    ops.BandTriangularSolveInPlace(
                        MatrixTriangle.Upper,
                        TransposeOperation.None,
                        MatrixDiagonal.NonUnitDiagonal,
                        b,
                        c+e,
                        i,
                        m.Column(rhs)
                        ); 
                    rhs += 1;
                }
                return;
            }
            //
            //  Solve A' * X = B.
            //
            //  Solve U' * X = B, overwriting B with X.
            //
            rhs = 0;
            while (rhs < f)
            {
                // For the transpose, U is handled first, then L in reverse order.
                ops.BandTriangularSolveInPlace(
                        MatrixTriangle.Upper,
                        TransposeOperation.Transpose,
                        MatrixDiagonal.NonUnitDiagonal,
                        b,
                        c + e,
                        i,
                        m.Column(rhs)
                        );
                rhs += 1;
            }
            //
            //  Solve L' * X = B, overwriting B with X.
            //
            if(lnoti)
            {
                j = b - 2;
                while (j >= 0)
                {
                    lm = System.Math.Min(c, b - j - 1);
                    // Row j of B loses the dot products of the multipliers with the rows below it
                    // before its swap is undone; this is the reverse of the forward order.
                    ops.MultiplyAndAddInPlace(
                             TransposeOperation.Transpose,
                             lm,
                             f,
                             -1,
                             m.From(j + 1, 0),
                             i.ColumnFrom(kd, j),
                             1,
                             m.Row(j)
                             );
                    l = k[j] - 1;
                    if (l != j)
                    {
                        ops.Swap(f, m.Row(l), m.Row(j));
                    }
                    j -= 1;
                }
            }
        }

        /// <summary>
        /// Multiplies the c-by-e matrix m by the orthogonal matrix formed from f reflectors stored
        /// in the columns of i with scalars in k, from the left or right and plain or transposed,
        /// one reflector at a time, reporting as DORM2R. n is work space for each reflector
        /// application.
        /// </summary>
        public static void
            CB(
                MatrixOperationSide a,
                TransposeOperation b,
                Int32 c,
                Int32 e,
                Int32 f,
                Array2D<Double> i,
                Array1D<Double> k,
                Array2D<Double> m,
                Array1D<Double> n,
                out Int32 p
                )
        {
            p = 0;

            Boolean
                left = false,
                notran = false;

            Int32
                step = 0,
                i1 = 0,
                i2 = 0,
                i3 = 0,
                ic = 0,
                jc = 0,
                mi = 0,
                ni = 0,
                nq = 0;

            Double aii = 0;

            Int32 lda = i.LeadingDimension;
            Int32 ldc = m.LeadingDimension;

            p = 0;
            //
            //  NQ is the order of Q.
            //
            left = a == MatrixOperationSide.Left;
            notran = b == TransposeOperation.None;
            // nq is the order of the orthogonal matrix: the row count when it acts from the left,
            // the column count from the right.
            if (left)
            {
                nq = c;
            }
            else
            {
                nq = e;
            }
            if (!left && a != MatrixOperationSide.Right)
            {
                p = -1;
            }
            else if (!notran && b != TransposeOperation.Transpose)
            {
                p = -2;
            }
            else if (c < 0)
            {
                p = -3;
            }
            else if (e < 0)
            {
                p = -4;
            }
            else if (f < 0 || f > nq)
            {
                // The number of reflectors cannot exceed nq.
                p = -5;
            }
            else if (lda < System.Math.Max(1, nq))
            {
                p = -7;
            }
            else if (ldc < System.Math.Max(1, c))
            {
                p = -10;
            }
            if (p != 0)
            {
                ManagedLapack.EG("DORM2R", -p);
                return;
            }
            //
            //  Quick return if possible.
            //
            if (c == 0 || e == 0 || f == 0)
            {
                return;
            }
            // Left with transpose, or right without, applies the reflectors first to last; the
            // other two cases go last to first, since a product of reflectors reverses order when
            // transposed.
            if ( (left && !notran) || (!left && notran))
            {
                i1 = 1;
                i2 = f;
                i3 = 1;
            }
            else
            {
                i1 = f ;
                i2 = 1;
                i3 = - 1;
            }
            // On the left every reflector spans all e columns, on the right all c rows; only the
            // other dimension changes per step.
            if(left)
            {
                ni = e;
                jc = 0;
            }
            else
            {
                mi = c;
                ic = 0;
            }

            step = i1 - 1;
            // Example f=3 going backward: i1=3, i2=1, i3=-1, so step takes 2, 1, 0.
            while (i3 > 0 ? step <= i2-1 : step >= i2-1)
            {
                if(left)
                {
                    // Reflector step affects only rows step to c-1 on the left, or columns step to
                    // e-1 on the right.
                    mi = c - step;
                    ic = step;
                }
                else
                {
                    ni = e - step;
                    jc = step;
                }
                //
                //  Apply H(i).
                //
                aii = i[step, step];
                // The diagonal of i is set to 1 for the call and restored after, so the stored
                // triangular factor is kept.
                i[step, step] = 1;
                O(
                    a,
                    mi,
                    ni,
                    i.ColumnFrom(step, step),
                    k[step],
                    m.From(ic, jc),
                    n
                    );
                i[step, step] = aii;
                step += i3;
            }

        }

        /// <summary>
        /// Blocked form of CB with the same meaning of arguments, reporting as DORMQR; p is the
        /// length of work array n, and p=-1 only asks for the preferred length, returned in n[0].
        /// Reflectors are grouped in blocks of nb, each combined into a triangular factor in
        /// tMatrix and applied at once, with CB used when blocking is not worthwhile.
        /// </summary>
        public static void
            AB(
                MatrixOperationSide a,
                TransposeOperation b,
                Int32 c,
                Int32 e,
                Int32 f,
                Array2D<Double> i,
                Array1D<Double> k,
                Array2D<Double> m,
                Array1D<Double> n,
                Int32 p,
                out Int32 q
                )
        {
            q = 0;

            Boolean
                left = false,
                lquery = false,
                notran = false;

            Int32
                step = 0,
                i1 = 0,
                i2 = 0,
                i3 = 0,
                ib = 0,
                ic = 0,
                iinfo = 0,
                iws = 0,
                jc = 0,
                ldwork = 0,
                lwkopt = 0,
                mi = 0,
                nb = 0,
                nbmin = 0,
                ni = 0,
                nq = 0,
                nw = 0;

            // tMatrix has 64 columns, so the block size is capped at 64.
            Array2D<Double> tMatrix = new Array2D<Double>(65, 64);

            Int32 lda = i.LeadingDimension;
            Int32 ldc = m.LeadingDimension;

            q = 0;
            //
            //  NQ is the order of Q and NW is the minimum dimension of WORK.
            //
            left = a == MatrixOperationSide.Left;
            notran = b == TransposeOperation.None;
            // A query with p=-1 still checks the other arguments before reporting the size.
            lquery = p == -1;
            if (left)
            {
                nq = c;
                nw = e;
            }
            else
            {
                nq = e;
                nw = c;
            }
            if (!left && a != MatrixOperationSide.Right)
            {
                q = -1;
            }
            else if (!notran && b != TransposeOperation.Transpose)
            {
                q = -2;
            }
            else if (c < 0)
            {
                q = -3;
            }
            else if (e < 0)
            {
                q = -4;
            }
            else if (f < 0 || f > nq)
            {
                q = -5;
            }
            else if (lda < System.Math.Max(1, nq))
            {
                q = -7;
            }
            else if (ldc < System.Math.Max(1, c))
            {
                q = -10;
            }
            else if (p < System.Math.Max(1, nw) && !lquery)
            {
                q = -12;
            }
            if (q == 0)
            {
                nb = System.Math.Min(64, Z(1, "DORMQR", ManagedLapack.EG(a).ToString() + ManagedLapack.EG(b).ToString(), c, e, f, -1));
                // Preferred work length is one nw-long column per reflector in a block; with
                // nw=100 and nb=32 it is 3200.
                lwkopt = System.Math.Max(1, nw) * nb;
                n[0] = lwkopt;                
            }
            if (q != 0)
            {
                ManagedLapack.EG("DORMQR", -q);
                return;
            }
            else
            {
                // A size query returns after n[0] is set and touches nothing else.
                if (lquery)
                {
                    return;
                }
            }
            //
            //  Quick return if possible.
            //
            if (c == 0 || e == 0 || f == 0)
            {
                // With nothing to do, the minimum length 1 is reported.
                n[0] = 1;
                return;
            }
            nbmin = 2;
            ldwork = nw;
            // If p cannot hold nw*nb values, nb shrinks to fit: nw=100, nb=32 and p=1000 give
            // nb=10, with nbmin from the query call but never below 2.
            if (nb > 1 && nb < f)
            {
                iws = nw * nb;
                if (p < iws)
                {
                    nb = p / ldwork;
                    nbmin = System.Math.Max(2, Z(2, "DORMQR", ManagedLapack.EG(a).ToString() + ManagedLapack.EG(b).ToString(), c, e, f, -1));
                }
            }
            else
            {
                iws = nw;
            }
            // Too small a block, or one covering all f reflectors, goes to the unblocked CB.
            if (nb < nbmin || nb >= f)
            {
                CB(a, b, c, e, f, i, k, m, n, out iinfo);
            }
            else
            {
                if ((left && !notran) || (!left && notran))
                {
                    i1 = 1;
                    i2 = f;
                    i3 = nb;
                }
                else
                {
                    // Going backward starts at the last full block boundary: f=10 and nb=4 give
                    // i1=9, so step takes 8, 4, 0 with widths 2, 4, 4.
                    i1 = ((f - 1) / nb) * nb + 1;
                    i2 = 1;
                    i3 = -nb;
                }
                if(left)
                {
                    ni = e;
                    jc = 0;
                }
                else
                {
                    mi = c;
                    ic = 0;
                }
                //
                //  Apply H(i) . . . H(i+ib-1).
                // 
                step = i1 - 1;
                while(i3 > 0 ? step <= i2-1 : step >= i2-1)
                {
                    // ib trims the final block to the reflectors left.
                    ib = System.Math.Min(nb, f-step);
                    //
                    //  Form the triangular factor of the block reflector
                    //  H = H(i) H(i+1) . . H(i+ib-1).
                    //
                    O(
                        'F',
                        'C',
                        nq-step,
                        ib,
                        i.From(step,step),
                        k.From(step),
                        tMatrix
                        );
                    // As in CB, each block affects rows step onward on the left, or columns step
                    // onward on the right.
                    if(left)
                    {
                        mi = c-step;
                        ic = step;
                    }
                    else
                    {
                        ni = e-step;
                        jc = step;
                    }
                    //
                    //  Apply H or H' .
                    //
                    V(
                        a,
                        b,
                        'F',
                        'C',
                        mi,
                        ni,
                        ib,
                        i.From(step,step),
                        tMatrix,
                        m.From(ic,jc),
                        n.AsArray2DFrom(0,ldwork)
                        );
                    // step moves by a whole block, forward or backward as set by i3.
                    step += i3;
                }

            }
            // n[0] reports the preferred work length after the work is done as well.
            n[0] = lwkopt;
        }
    }
}
