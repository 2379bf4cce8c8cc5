// A translation and conversion to C# of LAPACK routines
namespace Extreme
{
    using System;
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.Generic;
    using Extreme.Mathematics.LinearAlgebra.Implementation;

    internal partial class SKB
    {
        /// <summary>
        /// Computes the eigenvalues and Schur factorization of an upper Hessenberg matrix, using the 
        /// single-shift QR algorithm.
        /// </summary>
        /// <param name="wantT">Indicates whether the full Schur form T is required.</param>
        /// <param name="wantZ">Indicates whether the Schur vectors Z are required.</param>
        /// <param name="n">The order of the matrix H.</param>
        /// <param name="ilo">The first row and column (one-based) of the active block of H.</param>
        /// <param name="ihi">The last row and column (one-based) of the active block of H.</param>
        /// <param name="h">The upper Hessenberg matrix.</param>
        /// <param name="w">Receives the computed eigenvalues.</param>
        /// <param name="iloz">Indicates the first row of Z that transformations must be applied to.</param>
        /// <param name="ihiz">Indicates the last row of Z that transformations must be applied to.</param>
        /// <param name="z">Contains the transformation matrix.</param>
        /// <param name="info">Zero on success; otherwise one more than the index of the eigenvalue that failed to converge.</param>
        public static void O(
            bool wantT,
            bool wantZ,
            int n,
            int ilo,
            int ihi,
            Array2D<Complex<double>> h,
            Array1D<Complex<double>> w,
            int iloz,
            int ihiz,
            Array2D<Complex<double>> z,
            out int info
        )
        {
            // The out parameter is assigned before any path can return, so both quick returns
            // below leave info at zero.
            info = 0;

            // linalg supplies the in-place vector scalings used to rotate phases out of rows and
            // columns of H and Z.
            var linalg = CoreImplementations<double>.LinearAlgebra;
            var zero = Complex<double>.Zero;
            var one = Complex<double>.One;
            var h11 = Complex<double>.Zero;
            var h11s = Complex<double>.Zero;
            var h22 = Complex<double>.Zero;
            var sc = Complex<double>.Zero;
            var sum = Complex<double>.Zero;
            var t = Complex<double>.Zero;
            var tau = Complex<double>.Zero;
            var temp = Complex<double>.Zero;
            var u = Complex<double>.Zero;
            var v2 = Complex<double>.Zero;
            var x = Complex<double>.Zero;
            var y = Complex<double>.Zero;
            var aa = 0d;
            var ab = 0d;
            var bb = 0d;
            var h21 = 0d;
            var rtemp = 0d;
            var s = 0d;
            var safmax = 0d;
            var safmin = 0d;
            var smlnum = 0d;
            var sx = 0d;
            var t2 = 0d;
            var tst = 0d;
            var ulp = 0d;
            var i1 = 0;
            var i2 = 0;
            var its = 0;
            var itmax = 0;
            var j = 0;
            var jhi = 0;
            var jlo = 0;
            var k = 0;
            var kbot = 0;
            var ktop = 0;
            var m = 0;
            var nh = 0;
            var nz = 0;
            // A two-element reflector vector: v[0] is passed by reference to Z and afterwards
            // holds the reduced leading value, and v[1] is the reflector tail applied in the
            // sweep.
            var v = new Array1D<Complex<double>>(2);

            // cabs1 sums the absolute real and imaginary parts instead of taking the modulus,
            // avoiding a square root; for example 3+4i gives 7 rather than 5, and the result
            // always lies between |c| and √2·|c|.
            Func<Complex<double>, double> cabs1 = c => Math.Abs(c.Re) + Math.Abs(c.Im);

            // set info to zero
            info = 0;

            // quick return if possible
            if (n == 0)
            {
                return;
            }

            // a 1-by-1 block
            if (ilo == ihi)
            {
                // ilo is one-based, so the single entry sits at index ilo-1 and is already its own
                // eigenvalue.
                w[ilo - 1] = h[ilo - 1, ilo - 1];
                return;
            }

            // clear out the trash.
            for (j = ilo - 1; j <= ihi - 4; j++)
            {
                // Zeroes the second and third subdiagonals of the active block, so that only the
                // first subdiagonal can be nonzero below the diagonal; with ilo=1 and ihi=5 this
                // clears h[2,0], h[3,0], h[3,1] and h[4,1].
                h[j + 2, j] = zero;
                h[j + 3, j] = zero;
            }

            if (ilo <= ihi - 2)
            {
                // Clears the one second-subdiagonal entry the loop above does not reach; in the
                // ilo=1, ihi=5 example this is h[4,2].
                h[ihi - 1, ihi - 3] = zero;
            }

            // set the range of columns that the transformations are applied to
            if (wantT)
            {
                // With wantT the whole of H must stay consistent, so every later row and column
                // update spans 0..n-1; jhi is an exclusive bound.
                jlo = 0;
                jhi = n;
            }
            else
            {
                // Without wantT only the active block's columns ilo-1..ihi-1 are kept current.
                jlo = ilo - 1;
                jhi = ihi;
            }

            // ensure that the subdiagonal entries are real
            for (int i = ilo; i < ihi; i++)
            {
                // Each complex subdiagonal entry is turned real by a diagonal unitary similarity
                // (row i times sc, column i times conj(sc)), which leaves the eigenvalues
                // unchanged.
                if (h[i, i - 1].Im != 0d)
                {
                    // Dividing by cabs1 first keeps the magnitude near one before taking Abs,
                    // avoiding overflow; for h=3+4i, sc becomes (3+4i)/7 and then (3-4i)/5.
                    sc = ComplexDoubleOperations.Divide(h[i, i - 1], cabs1(h[i, i - 1]));
                    sc = ComplexDoubleOperations.Divide(Complex<double>.Conjugate(sc), Complex<double>.Abs(sc));
                    // The subdiagonal entry is replaced by its modulus, 5 in the example; the row
                    // scaling below starts at column i, so it does not touch this entry again.
                    h[i, i - 1] = new Complex<double>(Complex<double>.Abs(h[i, i - 1]));
                    // Row i is scaled from column i to jhi-1, and column i only from jlo down to
                    // row i+1, because entries further down that column are zero in Hessenberg
                    // form; h[i,i] is multiplied by sc and conj(sc), so it is unchanged.
                    linalg.MultiplyInPlace(jhi - i, sc, h.RowFrom(i, i));
                    linalg.MultiplyInPlace(
                        Math.Min(jhi, i + 2) - jlo, Complex<double>.Conjugate(sc), h.ColumnFrom(jlo, i));
                    if (wantZ)
                    {
                        // Z receives the same column scaling so that the accumulated
                        // transformation still matches H.
                        linalg.MultiplyInPlace(
                            ihiz - iloz + 1, Complex<double>.Conjugate(sc), z.ColumnFrom(iloz - 1, i));
                    }
                }
            }

            // nh is the active block size and nz the number of Z rows that are updated.
            nh = ihi - ilo + 1;
            nz = ihiz - iloz + 1;
            safmin = O("SAFE MINIMUM");
            safmax = 1d / safmin;
            O(ref safmin, ref safmax);
            ulp = O("PRECISION");
            // smlnum is the absolute threshold below which a subdiagonal entry counts as
            // negligible, whatever its neighbours; it grows with the block size nh and shrinks
            // with ulp.
            smlnum = safmin * (nh / ulp);

            if (wantT)
            {
                // With wantT the row and column limits i1 (inclusive) and i2 (exclusive) stay
                // fixed at the whole matrix; otherwise they are reset to the active block on every
                // iteration.
                i1 = 0;
                i2 = n;
            }

            // the maximum number of iterations
            itmax = 30 * Math.Max(10, nh);

            // the active block is rows and columns ktop to kbot
            kbot = ihi - 1;
            // Eigenvalues are found from the bottom up: kbot is the zero-based last row of the
            // unfinished block, and the loop runs until it passes ilo-1; itmax allows 300 sweeps
            // for nh=4 and 1500 for nh=50.
            while (kbot + 1 >= ilo)
            {
                // Each search for a split starts again from the top of the whole block.
                ktop = ilo - 1;
                // Distinguishes leaving the iteration loop by deflation from exhausting the
                // iteration budget.
                var deflated = false;
                // The bound is inclusive, so itmax+1 sweeps are tried before giving up.
                for (its = 0; its <= itmax; its++)
                {
                    // look for a single small subdiagonal element
                    for (k = kbot; k >= ktop + 1; k--)
                    {
                        // An absolutely tiny subdiagonal entry splits the block at once, with no
                        // relative test needed.
                        if (cabs1(h[k, k - 1]) <= smlnum)
                        {
                            break;
                        }

                        // The relative test compares the subdiagonal with its two diagonal
                        // neighbours; when both are zero, the adjacent subdiagonals are used
                        // instead, read as real values because they were made real above.
                        tst = cabs1(h[k - 1, k - 1]) + cabs1(h[k, k]);
                        if (tst == 0d)
                        {
                            if (k + -1 >= ilo)
                            {
                                tst += Math.Abs(h[k - 1, k + -2].Re);
                            }

                            if (k + 2 <= ihi)
                            {
                                tst += Math.Abs(h[k + 1, k].Re);
                            }
                        }

                        // Only entries that pass the plain relative test get the finer test, which
                        // weighs the off-diagonal pair against the diagonal difference; quantities
                        // are divided by s before multiplying, to avoid overflow.
                        if (Math.Abs(h[k, k - 1].Re) <= ulp * tst)
                        {
                            ab = Math.Max(cabs1(h[k, k - 1]), cabs1(h[k - 1, k]));
                            var ba = Math.Min(cabs1(h[k, k - 1]), cabs1(h[k - 1, k]));
                            aa = Math.Max(cabs1(h[k, k]),
                                cabs1(ComplexDoubleOperations.Subtract(h[k - 1, k - 1], h[k, k])));
                            bb = Math.Min(cabs1(h[k, k]),
                                cabs1(ComplexDoubleOperations.Subtract(h[k - 1, k - 1], h[k, k])));
                            s = aa + ab;
                            if (ba * (ab / s) <= Math.Max(smlnum, ulp * (bb * (aa / s))))
                            {
                                break;
                            }
                        }
                    }

                    // When the scan finds no negligible entry, it ends with k equal to the old
                    // ktop, so the block's top is unchanged.
                    ktop = k;

                    // the subdiagonal element is negligible
                    if (ktop + 1 > ilo)
                    {
                        // The negligible entry is set to exactly zero to split the matrix; at the
                        // block's top edge there is no subdiagonal inside the block to clear.
                        h[ktop, ktop - 1] = zero;
                    }

                    // exit when the active block has split off
                    if (ktop >= kbot)
                    {
                        // ktop can only reach kbot here, which means a 1-by-1 block has split off
                        // at the bottom and its diagonal entry has converged.
                        deflated = true;
                        break;
                    }

                    if (!wantT)
                    {
                        // Without wantT the updates are confined to rows and columns ktop..kbot,
                        // with i2 exclusive.
                        i1 = ktop;
                        i2 = kbot + 1;
                    }

                    // exceptional shifts after 10 and 20 iterations
                    if (its == 10)
                    {
                        // At iterations 10 and 20 the usual shift is replaced by 0.75 times a
                        // subdiagonal magnitude plus a diagonal entry, taken from the top and then
                        // from the bottom, to break cycles where the usual shift stalls; for
                        // example, a subdiagonal of 2 and a diagonal of 1+i give t=2.5+i.
                        s = 0.75 * Math.Abs(h[ktop + 1, ktop].Re);
                        t = ComplexDoubleOperations.Add((Complex<double>)s, h[ktop, ktop]);
                    }
                    else if (its == 20)
                    {
                        s = 0.75 * Math.Abs(h[kbot, kbot - 1].Re);
                        t = ComplexDoubleOperations.Add((Complex<double>)s, h[kbot, kbot]);
                    }
                    else
                    {
                        // Wilkinson's shift
                        t = h[kbot, kbot];
                        // u is a square root of the product of the trailing off-diagonal pair; the
                        // trailing 2-by-2 block has eigenvalues t+x±sqrt(x²+u²), where x is half
                        // the diagonal difference.
                        u = ComplexDoubleOperations.Multiply(
                            Complex<double>.Sqrt(h[kbot - 1, kbot]), Complex<double>.Sqrt(h[kbot, kbot - 1]));
                        s = cabs1(u);
                        // When u is zero the trailing 2-by-2 block is triangular, so h[kbot,kbot]
                        // is already one of its eigenvalues and is used unchanged as the shift.
                        if (s != 0d)
                        {
                            x = ComplexDoubleOperations.Multiply(
                                (Complex<double>)0.5, ComplexDoubleOperations.Subtract(h[kbot - 1, kbot - 1], t));
                            sx = cabs1(x);
                            // Dividing x and u by the larger cabs1 value s before squaring keeps
                            // the squares from overflowing; y is then rescaled by s.
                            s = Math.Max(s, cabs1(x));
                            y = ComplexDoubleOperations.Multiply(
                                (Complex<double>)s,
                                Complex<double>.Sqrt(ComplexDoubleOperations.Add(
                                    Complex<double>.Pow(ComplexDoubleOperations.Divide(x, s), 2),
                                    Complex<double>.Pow(ComplexDoubleOperations.Divide(u, s), 2))));
                            if (sx > 0d)
                            {
                                // This is the real dot product of x/sx and y; flipping y when it
                                // is negative makes x+y add rather than cancel, which selects the
                                // eigenvalue nearer h[kbot,kbot].
                                if (ComplexDoubleOperations.Divide(x, sx).Re * y.Re
                                    + ComplexDoubleOperations.Divide(x, sx).Im * y.Im < 0d)
                                {
                                    y = -y;
                                }
                            }

                            t -= ComplexDoubleOperations.Multiply(u, O(u, ComplexDoubleOperations.Add(x, y)));
                        }
                    }

                    // look for two consecutive small subdiagonal elements
                    for (m = kbot - 1; m >= ktop + 1; m--)
                    {
                        // For each candidate start m, v is the first column of H - tI at rows m
                        // and m+1, scaled by s so that its largest part is about one.
                        h11 = h[m, m];
                        h22 = h[m + 1, m + 1];
                        h11s = ComplexDoubleOperations.Subtract(h11, t);
                        h21 = h[m + 1, m].Re;
                        s = cabs1(h11s) + Math.Abs(h21);
                        h11s /= s;
                        h21 /= s;
                        v[0] = h11s;
                        v[1] = new Complex<double>(h21);
                        // The sweep may start at m when the fill-in that the bulge would cause at
                        // h[m,m-1] is negligible relative to the nearby diagonal entries.
                        if (Math.Abs(h[m, m - 1].Re) * Math.Abs(h21)
                            <= ulp * (cabs1(h11s) * (cabs1(h11) + cabs1(h22))))
                        {
                            break;
                        }
                    }

                    // If the scan finds no start, it ends with m equal to ktop, but v still holds
                    // the values computed for ktop+1, so v is rebuilt for row ktop.
                    if (m == ktop)
                    {
                        h11 = h[ktop, ktop];
                        h22 = h[ktop + 1, ktop + 1];
                        h11s = ComplexDoubleOperations.Subtract(h11, t);
                        h21 = h[ktop + 1, ktop].Re;
                        s = cabs1(h11s) + Math.Abs(h21);
                        h11s /= s;
                        h21 /= s;
                        v[0] = h11s;
                        v[1] = new Complex<double>(h21);
                    }

                    // single-shift QR step
                    for (k = m; k < kbot; k++)
                    {
                        // These are views into H and Z, so writes through them update the matrices
                        // in place.
                        var hRow = h.Row(k);
                        var hColumn = h.Column(k);
                        var zColumn = z.Column(k);

                        if (k > m)
                        {
                            // After the first step, the reflector chases the bulge by taking its
                            // input from h[k,k-1] and h[k+1,k-1].
                            linalg.Copy(2, h.ColumnFrom(k, k - 1), v);
                        }

                        // Z overwrites v[0] and the tail v[1] and returns tau; the updates below
                        // use v[1] as the reflector's second component and an implicit one as its
                        // first.
                        Z(2, ref v.Values[v.GetIndex(0)], v.From(1, 1), out tau);

                        if (k > m)
                        {
                            // The reduced value becomes the new subdiagonal entry, and the bulge
                            // position below it is cleared.
                            h[k, k - 1] = v[0];
                            h[k + 1, k - 1] = zero;
                        }

                        v2 = v[1];
                        // t2 is the real part of tau·v2; it multiplies the row k+1 and column k+1
                        // terms in all three updates below.
                        t2 = ComplexDoubleOperations.Multiply(tau, v2).Re;

                        // apply the reflector from the left
                        for (j = k; j < i2; j++)
                        {
                            // The left update covers only columns k..i2-1, because rows k and k+1
                            // are zero to the left of column k once the bulge is cleared.
                            sum = ComplexDoubleOperations.Add(
                                Complex<double>.ConjugateMultiply(tau, hRow[j]),
                                ComplexDoubleOperations.Multiply((Complex<double>)t2, h[k + 1, j]));
                            hRow[j] -= sum;
                            h[k + 1, j] -= ComplexDoubleOperations.Multiply(sum, v2);
                        }

                        // apply the reflector from the right
                        for (j = i1; j < Math.Min(k + 3, kbot + 1); j++)
                        {
                            // The right update stops at row min(k+2, kbot), below which columns k
                            // and k+1 are zero; row k+2 receives the next bulge entry.
                            sum = ComplexDoubleOperations.Add(
                                ComplexDoubleOperations.Multiply(tau, hColumn[j]),
                                ComplexDoubleOperations.Multiply((Complex<double>)t2, h[j, k + 1]));
                            hColumn[j] -= sum;
                            h[j, k + 1] -= Complex<double>.ConjugateMultiply(v2, sum);
                        }

                        if (wantZ)
                        {
                            // accumulate the transformations in Z
                            for (j = iloz - 1; j < ihiz; j++)
                            {
                                // The same right reflector is applied to rows iloz-1..ihiz-1 of Z,
                                // keeping the Schur vectors in step with H.
                                sum = ComplexDoubleOperations.Add(
                                    ComplexDoubleOperations.Multiply(tau, zColumn[j]),
                                    ComplexDoubleOperations.Multiply((Complex<double>)t2, z[j, k + 1]));
                                zColumn[j] -= sum;
                                z[j, k + 1] -= Complex<double>.ConjugateMultiply(v2, sum);
                            }
                        }

                        // When the sweep starts below ktop, a diagonal unitary scaling by the
                        // unit-modulus value (1-tau)/|1-tau| follows the first reflector, to keep
                        // the subdiagonal entries real.
                        if (k == m && m > ktop)
                        {
                            // extra scaling keeps the subdiagonal entry real
                            temp = ComplexDoubleOperations.Subtract(one, tau);
                            temp /= Complex<double>.Abs(temp);
                            h[m + 1, m] *= Complex<double>.Conjugate(temp);

                            // h[m+2,m+1] lies inside the active block only when m+2 is at most
                            // kbot.
                            if (m + 3 <= kbot + 1)
                            {
                                h[m + 2, m + 1] *= temp;
                            }

                            for (j = m; j <= kbot; j++)
                            {
                                // Every index j from m to kbot except m+1 has its row (right of
                                // the diagonal) scaled by temp and its column (above the diagonal)
                                // by conj(temp).
                                if (j + 1 != m + 2)
                                {
                                    if (i2 > j + 1)
                                    {
                                        linalg.MultiplyInPlace(
                                            i2 - j - 1,
                                            temp,
                                            h.RowFrom(j, j + 1));
                                    }

                                    linalg.MultiplyInPlace(
                                        j - i1,
                                        Complex<double>.Conjugate(temp),
                                        h.ColumnFrom(i1, j));
                                    if (wantZ)
                                    {
                                        linalg.MultiplyInPlace(
                                            nz,
                                            Complex<double>.Conjugate(temp),
                                            z.ColumnFrom(iloz - 1, j));
                                    }
                                }
                            }
                        }
                    }

                    // ensure that h[kbot, kbot - 1] is real
                    temp = h[kbot, kbot - 1];
                    // The sweep can leave the bottom subdiagonal complex; for temp=2i, rtemp=2 and
                    // the unit phase becomes i, which is moved into row kbot, column kbot and Z.
                    if (temp.Im != 0d)
                    {
                        rtemp = Complex<double>.Abs(temp);
                        h[kbot, kbot - 1] = new Complex<double>(rtemp);
                        temp /= rtemp;
                        if (i2 > kbot + 1)
                        {
                            linalg.MultiplyInPlace(
                                i2 - kbot - 1, Complex<double>.Conjugate(temp), h.RowFrom(kbot, kbot + 1));
                        }

                        linalg.MultiplyInPlace(kbot - i1, temp, h.ColumnFrom(i1, kbot));
                        if (wantZ)
                        {
                            linalg.MultiplyInPlace(
                                nz, temp, z.ColumnFrom(iloz - 1, kbot));
                        }
                    }
                }

                // The iteration budget ran out: info becomes the one-based index kbot+1, while w
                // already holds the eigenvalues that converged below it.
                if (!deflated)
                {
                    // failure to converge in the remaining part of the matrix
                    info = kbot + 1;
                    return;
                }

                // an eigenvalue has converged
                w[kbot] = h[kbot, kbot];
                // Deflation happens only with ktop equal to kbot, so the active block shrinks by
                // one row.
                kbot = ktop - 1;
            }
        }

        /// <summary>
        /// Generates a plane rotation so that the rotation with cosine <paramref name="cs"/> and
        /// sine <paramref name="sn"/> maps the vector (f, g) onto (r, 0).
        /// </summary>
        /// <param name="f">The first component of the vector to be rotated.</param>
        /// <param name="g">The second component of the vector to be rotated.</param>
        /// <param name="cs">Receives the cosine of the rotation.</param>
        /// <param name="sn">Receives the sine of the rotation.</param>
        /// <param name="r">Receives the nonzero component of the rotated vector.</param>
        public static void O(Complex<double> f, Complex<double> g, out double cs, out Complex<double> sn, out Complex<double> r)
        {
            // All outputs are assigned first, so every early return leaves them defined.
            cs = 0d;
            sn = Complex<double>.Zero;
            r = Complex<double>.Zero;

            var zero = Complex<double>.Zero;
            int count = 0,
                j = 0;

            var d = 0d;
            var di = 0d;
            var dr = 0d;
            var eps = 0d;
            var f2 = 0d;
            var f2s = 0d;
            var g2 = 0d;
            var g2s = 0d;
            var safmin = 0d;
            var safmn2 = 0d;
            var safmx2 = 0d;
            var scale = 0d;

            var ff = Complex<double>.Zero;
            var fs = Complex<double>.Zero;
            var gs = Complex<double>.Zero;

            // abs1 takes the larger absolute part, and absSq gives the squared modulus without a
            // square root.
            Func<Complex<double>, double> abs1 = c => Math.Max(Math.Abs(c.Re), Math.Abs(c.Im));
            Func<Complex<double>, double> absSq = c => c.Re * c.Re + c.Im * c.Im;

            safmin = O('S');
            eps = O('E');
            // safmn2 is the value O('B') raised to half the exponent of safmin/eps in that base,
            // truncated toward zero; safmx2 is its reciprocal, and the two are used as scaling
            // steps.
            safmn2 = Elementary.Pow(O('B'), (int)(Math.Log(safmin / eps) / Math.Log(O('B')) / 2d));
            safmx2 = 1d / safmn2;

            // scale decides whether f and g must be rescaled before their squares are formed.
            scale = Math.Max(abs1(f), abs1(g));
            fs = f;
            gs = g;

            // scale so that the components are neither too large nor too small
            count = 0;
            // Each step shrinks by safmn2, and count records how many steps were taken, so that r
            // can be scaled back at the end.
            if (scale >= safmx2)
            {
                do
                {
                    count++;
                    fs *= safmn2;
                    gs *= safmn2;
                    scale *= safmn2;
                }
                while (scale >= safmx2);
            }
            else if (scale <= safmn2)
            {
                // A zero g, or one for which the O check on |g| holds, needs no rotation, so the
                // identity rotation is returned with r equal to f.
                if (g == zero || O(Complex<double>.Abs(g)))
                {
                    cs = 1d;
                    sn = zero;
                    r = f;
                    return;
                }

                // Small inputs are enlarged instead, with count going negative.
                do
                {
                    count--;
                    fs *= safmx2;
                    gs *= safmx2;
                    scale *= safmx2;
                }
                while (scale <= safmn2);
            }

            f2 = absSq(fs);
            g2 = absSq(gs);
            // When f is negligible beside g, dividing by f would be unsafe, so cs and sn are built
            // from the sizes and phase of f and g separately.
            if (f2 <= Math.Max(g2, 1d) * safmin)
            {
                // f is very small
                if (f == zero)
                {
                    // For an exactly zero f, cs is zero and sn is conj(gs) divided by d, the value
                    // Z gives for gs.
                    cs = 0d;
                    r = new Complex<double>(Z(g.Re, g.Im));
                    d = Z(gs.Re, gs.Im);
                    sn = new Complex<double>(gs.Re / d, -(gs.Im / d));
                    return;
                }

                f2s = Z(fs.Re, fs.Im);
                g2s = Math.Sqrt(g2);
                cs = f2s / g2s;
                // ff is the unit phase of f; when both parts of f are at most one, f is first
                // scaled up by safmx2 so that its phase is computed from values that are not tiny.
                if (abs1(f) > 1d)
                {
                    d = Z(f.Re, f.Im);
                    ff = new Complex<double>(f.Re / d, f.Im / d);
                }
                else
                {
                    dr = safmx2 * f.Re;
                    di = safmx2 * f.Im;
                    d = Z(dr, di);
                    ff = new Complex<double>(dr / d, di / d);
                }

                sn = ComplexDoubleOperations.Multiply(ff, new Complex<double>(gs.Re / g2s, -(gs.Im / g2s)));
                // r is formed from the unscaled f and g, which is why this branch returns before
                // the undo step.
                r = ComplexDoubleOperations.Add(
                    ComplexDoubleOperations.Multiply((Complex<double>)cs, f),
                    ComplexDoubleOperations.Multiply(sn, g));
                return;
            }

            // the usual case
            f2s = Math.Sqrt(1d + g2 / f2);
            r = new Complex<double>(f2s * fs.Re, f2s * fs.Im);
            cs = 1d / f2s;
            d = f2 + g2;
            sn = new Complex<double>(r.Re / d, r.Im / d);
            sn = Complex<double>.ConjugateMultiply(gs, sn);

            // undo the scaling
            if (count != 0)
            {
                if (count > 0)
                {
                    for (j = 0; j < count; j++)
                    {
                        r = r * safmx2;
                    }
                }
                else
                {
                    for (j = 0; j < -count; j++)
                    {
                        r = r * safmn2;
                    }
                }
            }
        }

        /// <summary>
        /// Applies a plane rotation to the vectors x and y, which must have the same number of elements.
        /// </summary>
        /// <param name="n">The number of elements in the vectors.</param>
        /// <param name="x">The first vector that gets operated on.</param>
        /// <param name="y">The second vector that gets operated on.</param>
        /// <param name="c">The cosine in the plane rotation.</param>
        /// <param name="s">The sine in the plane rotation.</param>
        public static void O
        (
            Int32 n,
            ArraySlice<Complex<Double>> x,
            ArraySlice<Complex<Double>> y,
            Double c,
            Complex<Double> s
        )
        {
            Int32 i, k, l;
            Complex<Double> m;

            // Both vectors are read through their underlying arrays with explicit strides, so the
            // two paths below differ only in how indices advance.
            var xa = x.AsArray1D();
            Int32 incA = x.Stride;
            var xY = y.AsArray1D();
            Int32 incA1 = y.Stride;

            // A zero or negative count leaves both vectors untouched.
            if (n <= 0)
            {
                return;
            }

            //  code for unequal increments or equal increments not equal to 1. 
            if (incA != 1 || incA1 != 1)
            {
                k = 0;
                l = 0;
                // With a negative stride, traversal starts at the far end, at index (1-n)·stride;
                // for n=3 and stride -2 the indices visited are 4, 2 and 0.
                if (incA < 0)
                {
                    k = (-n + 1) * incA;
                }
                if (incA1 < 0)
                {
                    l = (-n + 1) * incA1;
                }

                for (i = 0; i < n; i++)
                {
                    //  temp = c * x(ix) + s * y(iy) 
                    m = ComplexDoubleOperations.Add(
                        ComplexDoubleOperations.Multiply((Complex<Double>)c, xa[k]),
                        ComplexDoubleOperations.Multiply(s, xY[l]));

                    //  y(iy) = c * y(iy) - conjg(s) * x(ix) 
                    xY[l] = ComplexDoubleOperations.Subtract(
                        ComplexDoubleOperations.Multiply((Complex<Double>)c, xY[l]),
                        Complex<Double>.ConjugateMultiply(s, xa[k]));
                    // x is overwritten only after y has been computed from the old x, which is why
                    // the new x is held in m.
                    xa[k] = m;

                    k += incA;
                    l += incA1;
                }
            }
            else
            {
                //  code for both increments equal to 1 
                for (i = 0; i < n; i++)
                {
                    //  temp = c * x(i) + s * y(i) 
                    m = ComplexDoubleOperations.Add(
                        ComplexDoubleOperations.Multiply((Complex<Double>)c, xa[i]),
                        ComplexDoubleOperations.Multiply(s, xY[i]));

                    //  y(i) = c * y(i) - conjg(s) * x(i) 
                    xY[i] = ComplexDoubleOperations.Subtract(
                        ComplexDoubleOperations.Multiply((Complex<Double>)c, xY[i]),
                        Complex<Double>.ConjugateMultiply(s, xa[i]));
                    // The same ordering applies in the unit-stride path: x[i] changes last.
                    xa[i] = m;
                }
            }
        }

        /// <summary>
        /// Sets the off-diagonal elements of the strictly upper part, the strictly lower part, or all of
        /// a matrix to one value, and its diagonal elements to another.
        /// </summary>
        /// <param name="triangle">Part of matrix to set.</param>
        /// <param name="m">Rows</param>
        /// <param name="n">Columns</param>
        /// <param name="alpha">Value for the off-diagonal elements.</param>
        /// <param name="beta">Value for the diagonal elements.</param>
        /// <param name="a">Given matrix</param>
        public static void O(MatrixTriangle triangle, Int32 m, Int32 n, Complex<Double> alpha, Complex<Double> beta, Array2D<Complex<Double>> a)
        {
            // Every path writes alpha into the chosen off-diagonal part first and then beta onto
            // the min(m,n) diagonal entries, so any diagonal entry that alpha covered ends up as
            // beta.
            Int32 j = 0;
            Int32 l = 0;

            // strictly upper triangular part
            if (triangle == 0)
            {
                // Column l receives alpha in rows 0..min(l,m)-1, the part strictly above the
                // diagonal; for m=3 and n=2, only h[0,1] is set.
                for (l = 1; l < n; l++)
                {
                    var column = a.Column(l);
                    VectorOperations.SetValue(
                        Math.Min(l, m), alpha, column);
                }

                for (j = 0; j < Math.Min(n, m); j++)
                {
                    a[j, j] = beta;
                }
            }

            // strictly lower triangular part
            else if (triangle == MatrixTriangle.Lower)
            {
                // Column l receives alpha in rows l+1..m-1, which is m-l-1 entries.
                for (l = 0; l < Math.Min(m, n); l++)
                {
                    var column = a.Column(l);

                    VectorOperations.SetValue(
                        m - l - 1, alpha, column.From(l + 1));
                }

                for (j = 0; j < Math.Min(n, m); j++)
                {
                    a[j, j] = beta;
                }
            }

            // the whole matrix
            else
            {
                // Every column is filled completely with alpha before the diagonal is overwritten.
                for (l = 0; l < n; l++)
                {
                    var column = a.Column(l);

                    VectorOperations.SetValue(
                        m, alpha, column);
                }

                for (j = 0; j < Math.Min(m, n); j++)
                {
                    a[j, j] = beta;
                }
            }
        }

        /// <summary>
        /// Forms the triangular factor T of a block reflector of order n, which is defined as
        /// a product of k elementary reflectors.
        /// </summary>
        /// <param name="direct">'F' if the reflectors are multiplied forward, otherwise backward.</param>
        /// <param name="storeV">'C' if the reflector vectors are stored columnwise, otherwise rowwise.</param>
        /// <param name="n">The order of the block reflector.</param>
        /// <param name="k">The number of elementary reflectors.</param>
        /// <param name="v">The matrix of reflector vectors.</param>
        /// <param name="tau">The scalar factors of the elementary reflectors.</param>
        /// <param name="t">Receives the triangular factor.</param>
        public static void O
        (
            Char direct,
            Char storeV,
            Int32 n,
            Int32 k,
            Array2D<Complex<Double>> v,
            Array1D<Complex<Double>> tau,
            Array2D<Complex<Double>> t
        )
        {
            // T is built one column at a time, and each column combines earlier columns of T with
            // inner products of reflector vectors.
            var linalg = CoreImplementations<Double>.LinearAlgebra;
            var one = Complex<Double>.One;
            var _zero = Complex<Double>.Zero;

            Int32 i = 0, j = 0, prevLastV = 0, lastV = 0;

            // quick return if possible
            if (n == 0)
            {
                return;
            }

            if (direct == 'F')
            {
                // prevLastV tracks how far down the earlier reflectors reach, so that the inner
                // products can stop at the shorter of the two nonzero lengths.
                prevLastV = n;
                for (i = 0; i < k; i++)
                {
                    var tColumn = t.Column(i);
                    var vColumn = v.Column(i);
                    var vRow = v.Row(i);

                    prevLastV = Math.Max(prevLastV, i + 1);

                    // A zero tau gives an identity reflector, whose column of T is zero down to
                    // and including the diagonal.
                    if (tau[i] == _zero)
                    {
                        VectorOperations.SetValue(
                            i + 1, _zero, tColumn);
                    }
                    else
                    {
                        if (storeV == 'C')
                        {
                            // Finds the last nonzero entry below the diagonal in reflector i; if
                            // there is none, lastV ends at i.
                            for (lastV = n - 1; lastV >= i + 1; lastV--)
                            {
                                if (vColumn[lastV] != _zero)
                                {
                                    break;
                                }
                            }

                            // The first terms account for the implicit unit entry of reflector i
                            // at row i, which multiplies row i of the earlier reflectors.
                            for (j = 0; j < i; j++)
                            {
                                tColumn[j] = -ComplexDoubleOperations.Multiply(
                                    tau[i], Complex<Double>.Conjugate(vRow[j]));
                            }

                            // Rows i+1..j are the only ones where both reflector i and some
                            // earlier reflector can be nonzero, so the product covers j-i rows.
                            j = Math.Min(lastV + 1, prevLastV) - 1;

                            linalg.MultiplyAndAddInPlace(
                                   TransposeOperation.ConjugateTranspose,
                                   j - i,
                                   i,
                                   -tau[i],
                                   v.From(i + 1, 0),
                                   v.ColumnFrom(i + 1, i),
                                   one,
                                   t.Column(i));
                        }
                        else
                        {
                            for (lastV = n - 1; lastV >= i + 1; lastV--)
                            {
                                if (vRow[lastV] != _zero)
                                {
                                    break;
                                }
                            }

                            for (j = 0; j < i; j++)
                            {
                                tColumn[j] = -ComplexDoubleOperations.Multiply(tau[i], vColumn[j]);
                            }

                            j = Math.Min(lastV + 1, prevLastV) - 1;

                            linalg.MultiplyAndAddInPlace(
                                TransposeOperation.None,
                                TransposeOperation.ConjugateTranspose,
                                i,
                                1,
                                j - i,
                                -tau[i],
                                v.From(0, i + 1),
                                v.From(i, i + 1),
                                one,
                                t.From(0, i));
                        }

                        // Multiplying the new column by the leading i-by-i upper triangle of T
                        // completes column i.
                        linalg.TriangularMultiplyInPlace(MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, i, t, t.Column(i));
                        t[i, i] = tau[i];

                        // The first reflector's reach sets prevLastV directly; later reflectors
                        // can only extend it.
                        if (i + 1 > 1)
                        {
                            prevLastV = Math.Max(prevLastV, lastV + 1);
                        }
                        else
                        {
                            prevLastV = lastV + 1;
                        }
                    }
                }

                return;
            }

            // In backward order the reflectors' implicit unit entries sit at rows n-k+i, and
            // nonzero entries are sought from the top, so the reach is tracked as a minimum.
            prevLastV = 1;
            for (i = k - 1; i >= 0; i--)
            {
                var tColumn = t.Column(i);
                var vColumn = v.Column(i);
                var vRow = v.Row(i);

                if (tau[i] == _zero)
                {
                    // A zero tau clears column i of T from the diagonal down to row k-1.
                    VectorOperations.SetValue(
                        k - i, _zero, tColumn.From(i));
                }
                else
                {
                    // The last reflector (i=k-1) has no later reflectors, so only its diagonal
                    // entry is set.
                    if (i + 1 < k)
                    {
                        if (storeV == 'C')
                        {
                            for (lastV = 0; lastV < i; lastV++)
                            {
                                if (vColumn[lastV] != _zero)
                                {
                                    break;
                                }
                            }

                            for (j = i + 1; j < k; j++)
                            {
                                // These terms pair the implicit unit entry of reflector i at row
                                // n-k+i with the later reflectors' entries in that row.
                                tColumn[j] = -ComplexDoubleOperations.Multiply(
                                    tau[i],
                                    Complex<Double>.Conjugate(v[n - k + i, j]));
                            }

                            // The product starts at the deeper of the two first nonzero rows and
                            // runs up to row n-k+i-1.
                            j = Math.Max(lastV + 1, prevLastV) - 1;
                            linalg.MultiplyAndAddInPlace(
                                TransposeOperation.ConjugateTranspose,
                                n - k + i - j,
                                k - i - 1,
                                -tau[i],
                                v.From(j, i + 1),
                                v.ColumnFrom(j, i),
                                one,
                                t.ColumnFrom(i + 1, i));
                        }
                        else
                        {
                            for (lastV = 0; lastV < i; lastV++)
                            {
                                if (vRow[lastV] != _zero)
                                {
                                    break;
                                }
                            }

                            for (j = i + 1; j < k; j++)
                            {
                                tColumn[j] = -ComplexDoubleOperations.Multiply(tau[i], v[j, n - k + i]);
                            }

                            j = Math.Max(lastV + 1, prevLastV) - 1;
                            linalg.MultiplyAndAddInPlace(
                                TransposeOperation.None,
                                TransposeOperation.ConjugateTranspose,
                                k - i - 1,
                                1,
                                n - k + i - j,
                                -tau[i],
                                v.From(i + 1, j),
                                v.From(i, j),
                                one,
                                t.From(i + 1, i));
                        }

                        // Column i below the diagonal is multiplied by the trailing lower triangle
                        // of T, which holds the later reflectors.
                        linalg.TriangularMultiplyInPlace(MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, k - i - 1, t.From(i + 1, i + 1), t.ColumnFrom(i + 1, i));

                        if (i + 1 > 1)
                        {
                            prevLastV = Math.Min(prevLastV, lastV + 1);
                        }
                        else
                        {
                            prevLastV = lastV + 1;
                        }
                    }

                    // Every nonzero tau is placed on the diagonal of T, including the one for the
                    // last reflector.
                    t[i, i] = tau[i];
                }
            }
        }
    }
}
