/*
 * Computes eigenvalues, and optionally eigenvectors, of a real symmetric tridiagonal matrix, given
 * as diagonal d and off-diagonal e, into a complex eigenvector matrix. It also inverts a complex
 * triangular matrix in place and moves one diagonal entry of a complex upper-triangular matrix to
 * another position. The first Z runs implicit QL/QR iteration block by block. The second Z checks
 * or reports workspace sizes, then either hands eigenvalue-only work to DB, falls back on the
 * first Z for small n, or splits the matrix into blocks. The blocked triangular inverse Z calls
 * the unblocked O for each diagonal block, so the two must agree on storage. Invalid arguments are
 * reported through ManagedLapack.ReportError with the negated info, which is minus the argument's
 * position.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Complex = Extreme.Mathematics.Complex<double>;

namespace Extreme
{
    internal partial class SKB
    {
        /// <summary>
        /// Overwrites d with the eigenvalues in ascending order and, when requested, updates z so
        /// its columns are the matching eigenvectors; e is destroyed. On success info is 0. If the
        /// shared budget of 30*n sweeps runs out, info is the count of e entries still nonzero and
        /// d is left unsorted. When vectors are wanted, workspace holds cosines from index l and
        /// sines from index n+l-1, so it must span roughly 2n-2 entries.
        /// </summary>
        public static void Z( char compz, int n, Array1D<double> d, Array1D<double> e, Array2D<Complex> z, Array1D<double> workspace, out int info )
        {
            info = 0;
            Complex alpha = Complex.Zero;
            Complex beta = Complex.One;
            int i = 0;
            int ii = 0;
            int icompz = 0;
            int iscale = 0;
            int j = 0;
            int jtot = 0;
            int k = 0;
            int l = 0;
            int l1 = 0;
            int lend = 0;
            int lendm1 = 0;
            int lendp1 = 0;
            int lendsv = 0;
            int lm1 = 0;
            int lsv = 0;
            int m = 0;
            int mm = 0;
            int nm1 = 0;
            int nmaxit = 0;
            double anorm = 0;
            double b = 0;
            double c = 0;
            double eps = 0;
            double eps2 = 0;
            double f = 0;
            double g = 0;
            double p = 0;
            double r = 0;
            double rt1 = 0;
            double rt2 = 0;
            double s = 0;
            double safmax = 0;
            double safmin = 0;
            double ssfmin = 0;
            double tst = 0;

            var ldz = z.LeadingDimension;

            // Test the input parameters.

            info = 0;
            // icompz 0 never touches z, 1 applies every rotation to the z passed in, and 2 first
            // resets z to the identity; any other letter gives error -1.
            if( compz == 'N' )
                icompz = 0;
            else if( compz == 'V' )
                icompz = 1;
            else if( compz == 'I' )
                icompz = 2;
            else
                icompz = -1;
            // ldz must cover n rows only when vectors are computed; with 'N' any ldz of at least 1
            // passes.
            if( icompz < 0 )
                info = -1;
            else if( n < 0 )
                info = -2;
            else if( ldz < 1 || (icompz > 0 && ldz < Math.Max( 1, n )) )
                info = -6;
            if( info != 0 )
            {
                ManagedLapack.ReportError( "ZSTEQR", -info );
                return;
            }

            // Quick return if possible

            if( n == 0 )
            {
                return;
            }

            // A 1-by-1 matrix is already diagonal, so d[0] is the eigenvalue and, for 'I', z
            // becomes the single entry one.
            if( n == 1 )
            {
                if( icompz == 2 )
                    z[ 0, 0 ] = beta;
                return;
            }

            // Determine the unit roundoff and over/underflow thresholds.

            eps = O( 'E' );
            eps2 = Elementary.Pow( eps, 2 );
            safmin = O( 'S' );
            // safmax and ssfmin bound the block norm; a block whose infinity norm falls outside
            // them is rescaled before iterating, so squares and products in the shift and
            // deflation tests neither overflow nor underflow.
            safmax = Math.Sqrt( 1.0 / safmin ) / 3.0;
            ssfmin = Math.Sqrt( safmin ) / eps2;

            // Initialize Z to the identity matrix if desired.

            if( icompz == 2 )
            {
                O( MatrixTriangle.Both, n, n, alpha, beta, z );
            }

            // Set various parameters.
            nmaxit = n * 30;
            // jtot counts sweeps over all blocks together, so a slow block consumes budget that
            // later blocks can no longer use.
            jtot = 0;

            // Determine where the matrix splits and choose QL or QR iteration
            // for each block, according to whether the top or bottom
            // diagonal element is smaller.

            l1 = 1;
            // l1 is the 1-based start of the next unreduced block. With n=5 and only e[1]
            // negligible, the first pass gives block 0..1 and l1=3, and the second pass gives
            // block 2..4 and l1=6, which ends the loop.
            nm1 = n - 1;

            for( ; ; )
            {
                if( l1 > n )
                    break;
                // The entry that ended the previous block was judged negligible, so it is forced
                // to exactly zero before the next block is scanned.
                if( l1 > 1 )
                    e[ l1 - 2 ] = 0.0;
                if( l1 <= nm1 )
                {
                    for( m = l1 - 1; m < nm1; m++ )
                    {
                        tst = Math.Abs( e[ m ] );
                        if( tst == 0.0 )
                            break;
                        // An off-diagonal counts as negligible when it is at most eps times the
                        // geometric mean of its two neighbouring diagonals; if no entry passes,
                        // the loop runs out with m = n-1 and the block reaches the end.
                        if( tst <= Math.Sqrt( Math.Abs( d[ m ] ) )
                            * Math.Sqrt( Math.Abs( d[ m + 1 ] ) ) * eps )
                        {
                            e[ m ] = 0.0;
                            break;
                        }
                    }
                }
                else
                {
                    // Here l1 equals n, so the remaining block is the single last diagonal entry.
                    m = n - 1;
                }
                // l and lend become 0-based block bounds. lsv and lendsv keep the original span,
                // because l and lend are moved during iteration but scaling must be undone on the
                // original rows.
                l = l1 - 1;
                lsv = l;
                lend = m;
                lendsv = lend + 1;
                l1 = m + 2;
                // A block of one entry is already converged and skips scaling and iteration.
                if( l != lend )
                {
                    // Scale submatrix in rows and columns L to LEND

                    anorm = O( MatrixNorm.InfinityNorm, lend - l + 1,
                        d.From( l ), e.From( l ) );
                    iscale = 0;
                    // A zero norm means d and e are zero throughout the block, so every entry is
                    // already an eigenvalue.
                    if( anorm == 0 )
                        continue;
                    // Scaling uses O with 'G' to multiply d and e of the block by safmax/anorm or
                    // ssfmin/anorm; iscale records which factor to reverse afterwards.
                    if( anorm > safmax )
                    {
                        iscale = 1;
                        O( 'G', 0, 0, anorm, safmax, lend - l + 1, 1,
                            d.AsArray2DFrom( l, n ), out info );
                        O( 'G', 0, 0, anorm, safmax, lend - l, 1,
                            e.AsArray2DFrom( l, n ), out info );
                    }
                    else if( anorm < ssfmin )
                    {
                        iscale = 2;
                        O( 'G', 0, 0, anorm, ssfmin, lend - l + 1, 1,
                            d.AsArray2DFrom( l, n ), out info );
                        O( 'G', 0, 0, anorm, ssfmin, lend - l, 1,
                            e.AsArray2DFrom( l, n ), out info );
                    }

                    // Choose between QL and QR iteration

                    if( Math.Abs( d[ lend ] ) < Math.Abs( d[ l ] ) )
                    {
                        // Swapping l and lend makes the iteration start from the end with the
                        // smaller diagonal magnitude; lend > l then selects QL and lend < l
                        // selects QR.
                        lend = lsv;
                        l = lendsv - 1;
                    }

                    if( lend > l )
                    {
                        // QL Iteration
                        //
                        // Look for small subdiagonal element.
                        for( ; ; )
                        {
                            if( l != lend )
                            {
                                lendm1 = lend;
                                for( m = l; m < lendm1; m++ )
                                {
                                    tst = Elementary.Pow( Math.Abs( e[ m ] ), 2 );
                                    // The squared off-diagonal is compared with eps2 times the
                                    // product of its neighbours plus safmin, so even an exactly
                                    // zero diagonal pair lets a tiny e split the block.
                                    if( tst <= ( eps2 * Math.Abs( d[ m ] ) * Math.Abs( d[ m + 1 ] ) + safmin ) )
                                        break;
                                }
                            }
                            else
                            {
                                m = lend;
                            }
                            if( m < lend )
                                e[ m ] = 0.0;
                            p = d[ l ];
                            // m == l means e[l] is negligible, so d[l] is final and the active
                            // window shrinks by one from the top.
                            if( m == l )
                            {
                                // Eigenvalue found.

                                d[ l ] = p;
                                l = l + 1;
                                if( l > lend )
                                    break;
                            }
                            else if( m == l + 1 )
                            {
                                // A 2-by-2 window is solved directly for rt1 and rt2, and with
                                // vectors its single cosine and sine update columns l and l+1 of
                                // z.
                                if( icompz > 0 )
                                {
                                    Z( d[ l ], e[ l ], d[ l + 1 ], out rt1, out rt2, out c, out s );
                                    workspace[ l ] = c;
                                    // Cosines sit at workspace[l..] and sines at
                                    // workspace[n+l-1..], the same layout the sweep below uses, so
                                    // one O call can apply a run of rotations.
                                    workspace[ n + l - 1 ] = s;
                                    O( MatrixOperationSide.Right, 'V', 'B', n, 2, workspace.From( l ),
                                        workspace.From( n + l - 1 ), z.From( 0, l ) );
                                }
                                else
                                {
                                    O( d[ l ], e[ l ], d[ l + 1 ], out rt1, out rt2 );
                                }
                                d[ l ] = rt1;
                                d[ l + 1 ] = rt2;
                                e[ l ] = 0.0;
                                l += 2;
                                if( l > lend )
                                    break;
                            }
                            else
                            {
                                // When the budget is spent, the sweep stops with e[l] still
                                // nonzero, and the checks after the undo step stop all further
                                // blocks.
                                if( jtot == nmaxit )
                                    break;
                                jtot = jtot + 1;

                                // Form shift.

                                g = ( d[ l + 1 ] - p ) / ( 2 * e[ l ] );
                                // g starts as the scaled gap between d[l+1] and d[l]. Adding
                                // Fortran.Sign(r, g), which is r with the sign of g, makes the
                                // denominator add two magnitudes of equal sign, so the shift is
                                // formed without cancellation.
                                r = Z( g, 1.0 );
                                g = d[ m ] - p + ( e[ l ] / ( g + Fortran.Sign( r, g ) ) );

                                s = 1.0;
                                c = 1.0;
                                p = 0.0;

                                // Inner loop.

                                for( i = m - 1; i >= l; i-- )
                                {
                                    // The sweep chases the bulge from row m-1 back to l. Each step
                                    // turns (g, f) into a new c, s and r, then updates d[i+1] from
                                    // the running g and p.
                                    f = s * e[ i ];
                                    b = c * e[ i ];
                                    Z( g, f, out c, out s, out r );
                                    // e[m] is the split point and must stay zero, so the first
                                    // step does not store r; later steps write r into the previous
                                    // off-diagonal.
                                    if( i + 1 != m )
                                        e[ i + 1 ] = r;
                                    g = d[ i + 1 ] - p;
                                    r = ( d[ i ] - g ) * s + 2 * c * b;
                                    p = s * r;
                                    d[ i + 1 ] = g + p;
                                    g = c * r - b;

                                    // If eigenvectors are desired, then store
                                    // the rotation.

                                    if( icompz > 0 )
                                    {
                                        workspace[ i ] = c;
                                        // QL stores the negated sine, while QR stores it
                                        // unchanged; both are applied with the same O call,
                                        // differing only in the 'B' versus 'F' direction.
                                        workspace[ n + i - 1 ] = -s;
                                    }
                                }

                                // If eigenvectors are desired, then apply the
                                // saved rotations.

                                if( icompz > 0 )
                                {
                                    // The sweep generated m-l rotations, applied together to the
                                    // m-l+1 columns of z starting at column l.
                                    mm = m - l + 1;
                                    O( MatrixOperationSide.Right, 'V', 'B', n, mm, workspace.From( l ),
                                        workspace.From( n + l - 1 ), z.From( 0, l ) );
                                }

                                // The accumulated p completes the shift on d[l], and g becomes the
                                // new off-diagonal e[l] for the next sweep.
                                d[ l ] = d[ l ] - p;
                                e[ l ] = g;
                            }
                        }
                    }
                    else
                    {
                        // QR Iteration
                        //
                        // Look for small superdiagonal element.

                        for( ; ; )
                        {
                            // QR mirrors QL from the bottom: m scans downward from l toward lend,
                            // and the tested off-diagonal for rows m-1 and m is e[m-1].
                            if( l != lend )
                            {
                                lendp1 = lend + 1;
                                for( m = l; m >= lendp1; m-- )
                                {
                                    tst = Elementary.Pow( Math.Abs( e[ m - 1 ] ), 2 );
                                    if( tst <= ( eps2 * Math.Abs( d[ m ] ) * Math.Abs( d[ m - 1 ] ) + safmin ) )
                                        break;
                                }
                            }
                            else
                            {
                                m = lend;
                            }
                            // When the scan stopped above lend, e[m-1] is negligible and is zeroed
                            // so the block splits there.
                            if( m > lend )
                                e[ m - 1 ] = 0.0;
                            p = d[ l ];
                            if( m == l )
                            {
                                // Eigenvalue found.

                                d[ l ] = p;
                                l = l - 1;
                                if( l < lend )
                                    break;
                            }
                            else if( m + 1 == l )
                            {
                                // Rotations for the trailing 2-by-2 window are stored at index m =
                                // l-1 and applied forward to z columns l-1 and l.
                                if( icompz > 0 )
                                {
                                    Z( d[ l - 1 ], e[ l - 1 ], d[ l ], out rt1, out rt2, out c, out s );
                                    workspace[ m ] = c;
                                    workspace[ n + m - 1 ] = s;
                                    O( MatrixOperationSide.Right, 'V', 'F', n, 2, workspace.From( m ),
                                        workspace.From( n + m - 1 ), z.From( 0, l - 1 ) );
                                }
                                else
                                {
                                    O( d[ l - 1 ], e[ l - 1 ], d[ l ], out rt1, out rt2 );
                                }
                                d[ l - 1 ] = rt1;
                                d[ l ] = rt2;
                                e[ l - 1 ] = 0.0;
                                l = l - 2;
                                if( l < lend )
                                    break;
                            }
                            else
                            {
                                // The budget check is the same as in QL: the loop exits leaving
                                // e[l-1] nonzero.
                                if( jtot == nmaxit )
                                    break;
                                jtot = jtot + 1;

                                // Form shift.

                                g = ( d[ l - 1 ] - p ) / ( 2 * e[ l - 1 ] );
                                r = Z( g, 1.0 );
                                g = d[ m ] - p + ( e[ l - 1 ] / ( g + Fortran.Sign( r, g ) ) );

                                s = 1.0;
                                c = 1.0;
                                p = 0.0;

                                // Inner loop.
                                lm1 = l - 1;
                                for( i = m; i <= lm1; i++ )
                                {
                                    f = s * e[ i ];
                                    b = c * e[ i ];
                                    Z( g, f, out c, out s, out r );
                                    // In QR the split point is e[m-1], below the window, so only
                                    // steps after the first write r into e[i-1].
                                    if( i != m )
                                        e[ i - 1 ] = r;
                                    g = d[ i ] - p;
                                    r = ( d[ i + 1 ] - g ) * s + 2 * c * b;
                                    p = s * r;
                                    d[ i ] = g + p;
                                    g = c * r - b;

                                    // If eigenvectors are desired, then save the
                                    // rotation

                                    if( icompz > 0 )
                                    {
                                        workspace[ i ] = c;
                                        workspace[ n + i - 1 ] = s;
                                    }
                                }

                                // If eigenvectors are desired, then
                                // apply the saved rotations

                                if( icompz > 0 )
                                {
                                    // l-m rotations starting at column m are applied forward to
                                    // l-m+1 columns of z.
                                    mm = l - m + 1;
                                    O( MatrixOperationSide.Right, 'V', 'F', n, mm, workspace.From( m ),
                                        workspace.From( n + m - 1 ), z.From( 0, m ) );
                                }

                                d[ l ] = d[ l ] - p;
                                e[ lm1 ] = g;
                            }
                        }
                    }

                    // Undo scaling if necessary

                    if( iscale == 1 )
                    {
                        // Scaling is reversed on the original span lsv..lendsv-1, not on l..lend,
                        // which iteration has moved.
                        O( 'G', 0, 0, safmax, anorm, lendsv - lsv, 1,
                            d.AsArray2DFrom( lsv, n ), out info );
                        O( 'G', 0, 0, safmax, anorm, lendsv - lsv - 1, 1,
                            e.AsArray2DFrom( lsv, n ), out info );
                    }
                    else if( iscale == 2 )
                    {
                        O( 'G', 0, 0, ssfmin, anorm, lendsv - lsv, 1,
                            d.AsArray2DFrom( lsv, n ), out info );
                        O( 'G', 0, 0, ssfmin, anorm, lendsv - lsv - 1, 1,
                            e.AsArray2DFrom( lsv, n ), out info );
                    }

                    // Check for no convergence to an eigenvalue after a total of N*iterationMax iterations.

                    if( jtot == nmaxit )
                    {
                        // Budget exhaustion stops processing every later block.
                        break;
                    }
                }
            }

            // Each nonzero off-diagonal marks an unconverged split, so info = 2 means two entries
            // of e failed to reach zero.
            if( jtot == nmaxit )
            {
                for( k = 0; k < n - 1; k++ )
                {
                    if( e[ k ] != 0.0 )
                        info = info + 1;
                }
                return;
            }

            // Order eigenvalues and eigenvectors

            if( icompz == 0 )
            {
                // Use Quick Sort

                Z( 'I', n, d, out info );
            }
            else
            {
                // Use selection sort to minimize swaps of eigenvectors
                for( ii = 2; ii <= n; ii++ )
                {
                    // Selection sort makes at most n-1 column swaps. For d = [3,1,2], the first
                    // pass swaps d[0] with d[1] to give [1,3,2], and the second swaps d[1] with
                    // d[2] to give [1,2,3], with z columns swapped alike.
                    i = ii - 1;
                    k = i - 1;
                    p = d[ i - 1 ];
                    for( j = ii; j <= n; j++ )
                    {
                        if( d[ j - 1 ] < p )
                        {
                            k = j - 1;
                            p = d[ j - 1 ];
                        }
                    }
                    if( k != i - 1 )
                    {
                        d[ k ] = d[ i - 1 ];
                        d[ i - 1 ] = p;
                        // Swapping the matching z columns keeps each eigenvector paired with its
                        // eigenvalue.
                        CoreImplementations<double>.LinearAlgebra.Swap( n, z.Column( i - 1 ), z.Column( k ) );
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Fills d with eigenvalues and, when requested, z with eigenvectors, choosing the method
        /// by compz and by n against the block size smlsiz from AB. Passing -1 for any of lwork,
        /// lrwork or liwork makes the call only report minimum sizes in work[0], rwork[0] and
        /// iwork[0].
        /// </summary>
        public static void Z( char compz, int n, Array1D<double> d, Array1D<double> e, Array2D<Complex> z, Array1D<Complex> work, int lwork, Array1D<double> rwork, int lrwork, Array1D<int> iwork, int liwork, out int info )
        {
            info = 0;
            bool lquery = false;
            int m = 0;
            int start = 0;
            int finish = 0;
            int icompz = 0;
            int ii = 0;
            int j = 0;
            int k = 0;
            int lwmin = 0;
            int lrwmin = 0;
            int liwmin = 0;
            int lgn = 0;
            int nn = 0;
            int smlsiz = 0;
            double orgnrm = 0;
            double p = 0;
            double tiny = 0;
            int i = 0;

            var ldz = z.LeadingDimension;

            info = 0;
            // A workspace query skips the -8, -10 and -12 length checks and returns right after
            // the sizes are written.
            lquery = lwork == -1 || lrwork == -1 || liwork == -1;

            if( compz == 'N' )
            {
                icompz = 0;
            }
            else if( compz == 'V' )
            {
                icompz = 1;
            }
            else if( compz == 'I' )
            {
                icompz = 2;
            }
            else
            {
                icompz = -1;
            }
            if( icompz < 0 )
            {
                info = -1;
            }
            else if( n < 0 )
            {
                info = -2;
            }
            else if( ldz < 1 || ( icompz > 0 && ldz < Math.Max( 1, n ) ) )
            {
                info = -6;
            }
            if( info == 0 )
            {

                //           Compute the workspace requirements

                smlsiz = AB( 9, "ZSTEDC", " ", 0, 0, 0, 0 );
                // Eigenvalues only, or n <= 1, need no real workspace. For n <= smlsiz, the first
                // Z is used with rwork as its workspace, so 2(n-1) reals suffice.
                if( n <= 1 || icompz == 0 )
                {
                    lwmin = 1;
                    liwmin = 1;
                    lrwmin = 1;
                }
                else if( n <= smlsiz )
                {
                    lwmin = 1;
                    liwmin = 1;
                    lrwmin = 2 * ( n - 1 );
                }
                else if( icompz == 1 )
                {
                    // lgn is the smallest integer with 2^lgn >= n, with two upward corrections for
                    // rounding in the logarithm. For n=100 the logarithm gives 6, 2^6=64 < 100
                    // raises it to 7, and 2^7=128 stops the second raise.
                    lgn = (int)( Math.Log(n) / Math.Log( 2.0 ) );
                    if( (int)Elementary.Pow( 2.0, lgn ) < n )
                        lgn = lgn + 1;
                    if( (int)Elementary.Pow( 2.0, lgn ) < n )
                        lgn = lgn + 1;
                    lwmin = n * n;
                    // For n=100 and lgn=7, this gives lwmin=10000, lrwmin=300+1400+40000+1=41701
                    // and liwmin=600+3500+6=4106.
                    lrwmin = 3 * n + 2 * n * lgn + 4 * (int)Elementary.Pow( n, 2 ) + 1;
                    liwmin = 6 * n + 5 * n * lgn + 6;
                }
                else if( icompz == 2 )
                {
                    // For 'I', the real eigenvector matrix lives in rwork, so lwmin is 1. For
                    // n=100, lrwmin=400+20000+1=20401 and liwmin=503.
                    lwmin = 1;
                    lrwmin = 4 * n + 2 * (int)Elementary.Pow( n, 2 ) + 1;
                    liwmin = 5 * n + 3;
                }
                // Minimums are written before the length checks, so a caller whose lengths are too
                // short still sees the required sizes.
                work[ 0 ] = new Complex( lwmin );
                rwork[ 0 ] = lrwmin;
                iwork[ 0 ] = liwmin;

                // Checks run in order work, rwork, iwork, and the first shortfall decides info.
                if( lwork < lwmin && !lquery )
                {
                    info = -8;
                }
                else if( lrwork < lrwmin && !lquery )
                {
                    info = -10;
                }
                else if( liwork < liwmin && !lquery )
                {
                    info = -12;
                }
            }
            if( info != 0 )
            {
                ManagedLapack.ReportError( "ZSTEDC", -info );
                return;
            }
            else if( lquery )
            {
                return;
            }

            // Quick return if possible
            if( n == 0 )
                return;
            // For a single entry the eigenvalue is d[0] and the eigenvector is one, with either
            // 'V' or 'I'.
            if( n == 1 )
            {
                if( icompz != 0 )
                    z[ 0, 0 ] = new Complex( 1.0 );
                return;
            }

            // Since on many architectures DSTERF is much faster than any other
            // algorithm for finding eigenvalues only, it is used here
            // as the default.
            if( icompz == 0 )
            {
                // With no vectors wanted, DB handles d and e for every n above 1, regardless of
                // smlsiz.
                DB( n, d, e, out info );
            }

            else if( n <= smlsiz )
            {
                // This calls the first Z above, which resets or updates z itself according to
                // compz.
                Z( compz, n, d, e, z, rwork, out info );
            }
            else if( icompz == 2 )
            {
                // Compute the eigenvectors of the real tridiagonal matrix and copy them into Z.
                O( MatrixTriangle.Both, n, n, 0.0, 1.0, rwork.AsArray2DFrom( 0, n ) );
                // The first nn entries of rwork hold an n-by-n real matrix started at the
                // identity; O works on it and uses rwork from nn onward as scratch.
                nn = n * n;
                O( 'I', n, d, e, rwork.AsArray2DFrom( 0, n ), rwork.From( nn ), lrwork - nn, iwork, liwork, out info );
                for( m = 0; m < n; m++ )
                {
                    var z_m = z.Column( m );
                    for( j = 0; j < n; j++ )
                    {
                        // The real matrix is read column-major, so z[j, m] takes rwork[m*n+j] with
                        // a zero imaginary part.
                        z_m[ j ] = new Complex( rwork[ m * n + j ] );
                    }
                }
            }
            else
            {
                //Solve in terms of tri - diagonal row blocks.
                orgnrm = O( MatrixNorm.Maximum, n, d, e );
                // A zero maximum norm leaves d and z untouched, since every diagonal entry is then
                // already an eigenvalue.
                if( orgnrm != 0.0 )
                {
                    tiny = O( "Epsilon" );
                    start = 0;
                    while( start < n )
                    {
                        // The scan stops at the first e[j] not above tiny times the geometric mean
                        // of its neighbours. A NaN fails the negated comparison and also stops it;
                        // otherwise j reaches n-1, closing the final block.
                        for( j = start; j < ( n - 1 ); j++ )
                        {
                            if( !( Math.Abs( e[ j ] ) > tiny * Math.Sqrt( Math.Abs( d[ j ] ) ) * Math.Sqrt( Math.Abs( d[ j + 1 ] ) ) ) )
                                break;
                        }
                        // The block spans rows start..finish, so m counts its entries.
                        finish = j;
                        m = finish - start + 1;
                        if( m > smlsiz )
                        {
                            // Scale

                            orgnrm = O( MatrixNorm.Maximum, m, d.From( start ), e.From( start ) );
                            // d and e of the block are scaled so their maximum magnitude is 1
                            // before O processes the block.
                            O( 'G', 0, 0, orgnrm, 1.0, m, 1, d.AsArray2DFrom( start, m ), out info );
                            O( 'G', 0, 0, orgnrm, 1.0, m - 1, 1, e.AsArray2DFrom( start, m - 1 ), out info );

                            O( n, m, d.From( start ), e.From( start ), z.From( 0, start ), work.AsArray2DFrom( 0, n ), n, rwork, iwork, out info );
                            if( info > 0 )
                            {
                                // A failure position inside the block is mapped to the whole
                                // matrix. With start=10, m=20 and info=43, the result is
                                // (2+10)*101+1+10 = 1223.
                                info = ( info / ( m + 1 ) + start ) * ( n + 1 ) + info % ( m + 1 ) + start;
                                break;
                            }

                            // Only d is scaled back by orgnrm after the block is processed.
                            O( 'G', 0, 0, 1.0, orgnrm, m, 1, d.AsArray2DFrom( start, m ), out info );
                        }
                        else
                        {
                            // Small blocks build an m-by-m real matrix at the start of rwork, with
                            // scratch from m*m onward, and the following O calls use work as an
                            // n-by-m buffer aimed at z's columns from start.
                            Z( 'I', m, d.From( start ), e.From( start ), rwork.AsArray2DFrom( 0, m ), rwork.From( m * m ), out info );
                            O( n, m, z.From( 0, start ), rwork.AsArray2DFrom( 0, m ), work.AsArray2DFrom( 0, n ), rwork.From( m * m ) );
                            O( MatrixTriangle.Both, n, m, work.AsArray2DFrom( 0, n ), z.From( 0, start ) );
                            if( info > 0 )
                            {
                                // The failure is encoded from the block bounds; start=0, finish=3
                                // and n=10 give 11+4=15.
                                info = ( start + 1 ) * ( n + 1 ) + finish + 1;
                                break;
                            }
                        }
                        // The next block starts just past the split point found above.
                        start = finish + 1;
                    }

                    // Use selection sort to minimize swaps of eigenvectors
                    if( start >= n )
                    {
                        // start is below n only after an error break, so in that case the results
                        // are not sorted.
                        for( ii = 2; ii <= n; ii++ )
                        {
                            i = ii - 1;
                            k = i - 1;
                            p = d[ i - 1 ];
                            for( j = ii; j <= n; j++ )
                            {
                                if( d[ j - 1 ] < p )
                                {
                                    k = j - 1;
                                    p = d[ j - 1 ];
                                }
                            }
                            if( k != i - 1 )
                            {
                                d[ k ] = d[ i - 1 ];
                                d[ i - 1 ] = p;
                                CoreImplementations<double>.LinearAlgebra.Swap( n, z.Column( i - 1 ), z.Column( k ) );
                            }
                        }
                    }
                }
            }
            // Sizes are written again because earlier steps may use work, rwork and iwork as
            // scratch.
            work[ 0 ] = new Complex( lwmin );
            rwork[ 0 ] = lrwmin;
            iwork[ 0 ] = liwmin;
            return;
        }

        /// <summary>
        /// Inverts a complex upper or lower triangular matrix column by column, in place and
        /// without blocking. With a unit diagonal the diagonal is neither read nor written, and
        /// zero diagonals are not checked. For upper [[a,b],[0,d]], column 0 becomes 1/a, then d
        /// becomes 1/d and b turns into (b/a)*(-1/d), which is the inverse's entry.
        /// </summary>
        public static void O( MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<Complex> a, out int info )
        {
            info = 0;
            LinearAlgebraOperations<double> blas = CoreImplementations<double>.LinearAlgebra;
            Complex one = Complex.One;
            bool nounit = false;
            bool upper = false;
            int j = 0;
            Complex ajj = Complex.Zero;
            var lda = a.LeadingDimension;

            //  Test the input parameters.
            info = 0;
            // Only the MatrixTriangle and MatrixDiagonal values named here pass; any other value
            // gives -1 or -2.
            upper = uplo == MatrixTriangle.Upper;
            nounit = diag == MatrixDiagonal.NonUnitDiagonal;
            if( !upper && uplo != MatrixTriangle.Lower )
            {
                info = -1;
            }
            else if( !nounit && diag != MatrixDiagonal.UnitDiagonal )
            {
                info = -2;
            }
            else if( n < 0 )
            {
                info = -3;
            }
            else if( lda < Math.Max( 1, n ) )
            {
                info = -5;
            }
            if( info != 0 )
            {
                ManagedLapack.ReportError( "ZTRTI2", -info );
                return;
            }

            // Upper columns run left to right because column j needs the leading j-by-j triangle
            // to be inverted already.
            if( upper )
            {

                //  Compute inverse of upper triangular matrix.

                for( j = 0; j < n; j++ )
                {
                    if( nounit )
                    {
                        // The diagonal is inverted first so that ajj, its negation, can scale the
                        // column after it is multiplied by the inverted leading triangle.
                        a[ j, j ] = ComplexDoubleOperations.Divide( one, a[ j, j ] );
                        ajj = -a[ j, j ];
                    }
                    else
                    {
                        ajj = -one;
                    }

                    //  Compute elements 1:j-1 of j-th column.
                    blas.TriangularMultiplyInPlace( MatrixTriangle.Upper, TransposeOperation.None, diag, j, a, a.Column( j ) );
                    // For j = 0 both calls have length zero, so the first column only gets its
                    // diagonal inverted.
                    blas.MultiplyInPlace( j, ajj, a.Column( j ) );
                }
            }
            else
            {
                //  Compute inverse of lower triangular matrix.
                for( j = n - 1; j >= 0; j-- )
                {
                    if( nounit )
                    {
                        a[ j, j ] = ComplexDoubleOperations.Divide( one, a[ j, j ] );
                        ajj = -a[ j, j ];
                    }
                    else
                    {
                        ajj = -one;
                    }
                    // Lower columns run right to left, because column j uses the trailing triangle
                    // below and right of it, already inverted; the last column has nothing below
                    // its diagonal.
                    if( j + 1 < n )
                    {
                        //  Compute elements j+1:n of j-th column.
                        blas.TriangularMultiplyInPlace( MatrixTriangle.Lower, TransposeOperation.None, diag, n - j - 1, a.From( j + 1, j + 1 ), a.ColumnFrom( j + 1, j ) );
                        blas.MultiplyInPlace( n - j - 1, ajj, a.ColumnFrom( j + 1, j ) );
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Inverts a complex triangular matrix in place, in column blocks of width nb. With a
        /// non-unit diagonal, info is the 1-based index of the first zero diagonal and a is left
        /// unchanged; otherwise info comes from the last unblocked call.
        /// </summary>
        public static void Z( MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<Complex> a, out int info )
        {
            info = 0;
            LinearAlgebraOperations<double> blas = CoreImplementations<double>.LinearAlgebra;
            Complex one = Complex.One;
            Complex zero = Complex.Zero;
            bool nounit = false;
            bool upper = false;
            int j = 0;
            int jb = 0;
            int nb = 0;
            int nn = 0;
            var lda = a.LeadingDimension;

            //  Test the input parameters.
            info = 0;
            upper = uplo == MatrixTriangle.Upper;
            nounit = diag == MatrixDiagonal.NonUnitDiagonal;
            if( !upper && uplo != MatrixTriangle.Lower )
            {
                info = -1;
            }
            else if( !nounit && diag != MatrixDiagonal.UnitDiagonal )
            {
                info = -2;
            }
            else if( n < 0 )
            {
                info = -3;
            }
            else if( lda < Math.Max( 1, n ) )
            {
                info = -5;
            }
            if( info != 0 )
            {
                ManagedLapack.ReportError( "ZTRTRI", -info );
                return;
            }

            // Quick return if possible
            if( n == 0 )
                return;
            // Check for singularity if non-Unit.

            if( nounit )
            {
                // info doubles as the loop counter, so an early return leaves the 1-based index of
                // the zero diagonal in it, and finding none resets it to 0.
                for( info = 1; info <= n; info++ )
                {
                    if( a[ info - 1, info - 1 ] == zero )
                        return;
                }
                info = 0;
            }

            // Determine the block size for this environment.

            nb = AB( 1, "ZTRTRI", (ManagedLapack.Encode( uplo ).ToString() + ManagedLapack.Encode( diag ).ToString()), n, -1, -1, -1 );
            // The block size nb comes from AB keyed on the triangle and diagonal codes; if it is 1
            // or less, or covers all of n, the unblocked O is used for the whole matrix.
            if( nb <= 1 || nb >= n )
            {
                //  Use unblocked code
                O( uplo, diag, n, a, out info );
            }
            else
            {
                // Use blocked code.
                if( upper )
                {
                    // Compute inverse of upper triangular matrix
                    for( j = 0; j <= n - 1; j = j + nb )
                    {
                        // The last block may be narrower; n=10 and nb=4 give widths 4, 4 and 2.
                        jb = Math.Min( nb, n - j );

                        // Compute rows 1:j-1 of current block column.

                        blas.TriangularMultiplyInPlace( MatrixOperationSide.Left, MatrixTriangle.Upper, TransposeOperation.None, diag, j, jb, one, a, a.From( 0, j ) );
                        // Rows above the block are multiplied by the already inverted leading
                        // triangle, then solved on the right against the still uninverted diagonal
                        // block scaled by -1. The diagonal block is therefore inverted only after
                        // this step.
                        blas.TriangularSolveInPlace( MatrixOperationSide.Right, MatrixTriangle.Upper, TransposeOperation.None, diag, j, jb, -one, a.From( j, j ), a.From( 0, j ) );

                        // Compute inverse of current diagonal block

                        O( MatrixTriangle.Upper, diag, jb, a.From( j, j ), out info );
                    }
                }
                else
                {
                    // Compute inverse of lower triangular matrix.
                    nn = ( ( n - 1 ) / nb ) * nb + 1;
                    // j starts at the last multiple of nb below n. For n=10 and nb=4, nn=9 gives j
                    // = 8, 4, 0, so the trailing blocks are inverted before the blocks above them
                    // need them.
                    for( j = nn - 1; nb > 0 ? j >= 0 : j <= 0; j -= nb )
                    {
                        // Only blocks with rows below them, where j+jb < n, need the
                        // multiply-and-solve update from the already inverted trailing triangle.
                        jb = Math.Min( nb, n - j );
                        if( j + jb < n )
                        {
                            // Compute rows j+jb:n of current block column.
                            blas.TriangularMultiplyInPlace( MatrixOperationSide.Left, MatrixTriangle.Lower, TransposeOperation.None, diag, n - j - jb, jb, one, a.From( j + jb, j + jb ), a.From( j + jb, j ) );
                            blas.TriangularSolveInPlace( MatrixOperationSide.Right, MatrixTriangle.Lower, TransposeOperation.None, diag, n - j - jb, jb, -one, a.From( j, j ), a.From( j + jb, j ) );
                        }

                        // Compute inverse of current diagonal block.

                        O( MatrixTriangle.Lower, diag, jb, a.From( j, j ), out info );
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Moves the diagonal entry of an upper-triangular complex matrix t from 1-based position
        /// ifst to ilst by swapping adjacent diagonal pairs one at a time, optionally applying the
        /// same transformations to q's columns. Out-of-range ifst or ilst gives error -7 or -8.
        /// </summary>
        public static void O( char compq, int n, Array2D<Complex> t, Array2D<Complex> q, int ifst, int ilst, out int info )
        {
            info = 0;
            bool wantq = false;
            int here = 0;
            int m1 = 0;
            int m2 = 0;
            int m3 = 0;
            double cs = 0;
            Complex sn = Complex.Zero;
            Complex t11 = Complex.Zero;
            Complex t22 = Complex.Zero;
            Complex temp = Complex.Zero;

            var ldt = t.LeadingDimension;
            var ldq = q.LeadingDimension;

            info = 0;
            // Only 'V' updates q, and with 'N' ldq only has to be at least 1.
            wantq = compq == 'V';
            if( compq != 'N' && !wantq )
            {
                info = -1;
            }
            else if( n < 0 )
            {
                info = -2;
            }
            else if( ldt < Math.Max( 1, n ) )
            {
                info = -4;
            }
            else if( ldq < 1 || ( wantq && ldq < Math.Max( 1, n ) ) )
            {
                info = -6;
            }
            else if( ifst < 1 || ifst > n )
            {
                info = -7;
            }
            else if( ilst < 1 || ilst > n )
            {
                info = -8;
            }
            if( info != 0 )
            {
                ManagedLapack.ReportError( "ZTREXC", -info );
                return;
            }

            // There is nothing to move when n <= 1 or the two positions are equal.
            if( n <= 1 || ifst == ilst )
                return;

            // m1, m2 and m3 turn the 1-based range into 0-based swap positions. Moving down from
            // ifst=2 to ilst=5 swaps pairs at 1, 2, 3; moving up from 5 to 2 swaps pairs at 3, 2,
            // 1.
            if( ifst < ilst )
            {
                // Move the diagonal element down
                m1 = 0;
                m2 = -1;
                m3 = 1;
            }
            else
            {
                // Move the diagonal element up
                m1 = -1;
                m2 = 0;
                m3 = -1;
            }

            // here is the 0-based upper row of the pair swapped in this step.
            for( here = ifst + m1 - 1; m3 > 0 ? here <= ilst + m2 - 1 : here >= ilst + m2 - 1; here += m3 )
            {
                // Interchange the diagonal elements at here and here+1
                t11 = t[ here, here ];
                t22 = t[ here + 1, here + 1 ];
                // cs and sn come from O, using the off-diagonal entry and the difference of the
                // two diagonal values as inputs.
                O( t[ here, here + 1 ], ComplexDoubleOperations.Subtract( t22, t11 ), out cs, out sn, out temp );
                // Rows here and here+1 are updated only in columns here+2 onward, and only when at
                // least one such column exists.
                if( here + 3 <= n )
                {
                    O( n - here - 2, t.RowFrom( here, here + 2 ), t.RowFrom( here + 1, here + 2 ), cs, sn );
                }
                // Rows 0..here-1 of columns here and here+1 get the transformation with the
                // conjugated sn.
                O( here, t.Column( here ), t.Column( here + 1 ), cs, Complex.Conjugate( sn ) );
                // The two diagonal values are exchanged directly rather than recomputed.
                t[ here, here ] = t22;
                t[ here + 1, here + 1 ] = t11;

                // q's full columns here and here+1 get the same conjugated transformation as t's
                // columns, keeping q in step with t.
                if( wantq )
                {
                    // Accumulate transformations in the matrix q
                    O( n, q.Column( here ), q.Column( here + 1 ), cs, Complex.Conjugate( sn ) );
                }
            }

            return;
        }

    }
}
