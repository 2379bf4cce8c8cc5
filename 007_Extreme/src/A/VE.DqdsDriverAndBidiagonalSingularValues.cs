/*
 * Computes, with the dqds recurrence, the squared singular values of a bidiagonal matrix (O), and
 * wraps that into a routine that returns the singular values themselves (V). O takes an
 * interleaved array of q and e values and checks their signs. It handles one and two rows
 * directly. Otherwise it spreads the data into four slots per row, splits it into blocks ending at
 * n0 and calls the V overload repeatedly on each block. V takes absolute values of d and e,
 * interleaves them into work, squares them, calls O, and writes square roots back into d, and into
 * e when O stops early.
 */
namespace A
{

internal partial class VE<T0>
{
    /// <summary>
    /// On entry qd holds q1,e1,q2,e2,... in its first 2n slots; for n of three or more the array
    /// must hold at least 4n entries, because the later layout touches qd[4n-1]. On success the
    /// results sit in qd[0..n-1] and statistics in qd[2n..2n+4]. info is 0 on success, negative for
    /// bad input, 1 for a negative shift, 2 when a block runs out of iterations and 3 when the
    /// outer loop ends without emptying all blocks.
    /// </summary>
    public static void O(int n, Extreme.Collections.Array1D<T0> qd, out int info)
    {
        info = 0;
        // Filled in only for n of three or more, from two calls to Z, and passed unchanged to
        // every V call.
        bool ieee = false;
        int i0 = 0;
        int blockStart = 0;
        int i4 = 0;
        int iinfo = 0;
        int ipn4 = 0;
        int iterations = 0;
        int outerIteration = 0;
        int innerIteration = 0;
        int i = 0;
        int splitPoint = 0;
        int n0 = 0;
        int blockEnd = 0;
        int maxIterations = 0;
        int divisions = 0;
        int failures = 0;
        int pp = 0;
        int newStart = 0;
        int shiftType = 0;
        T0 sum = Extreme.Mathematics.Operations<T0>.Zero;
        T0 dee = Extreme.Mathematics.Operations<T0>.Zero;
        T0 deeMin = Extreme.Mathematics.Operations<T0>.Zero;
        T0 desig = Extreme.Mathematics.Operations<T0>.Zero;
        T0 dmin = Extreme.Mathematics.Operations<T0>.Zero;
        T0 dmin1 = Extreme.Mathematics.Operations<T0>.Zero;
        T0 dmin2 = Extreme.Mathematics.Operations<T0>.Zero;
        T0 dn = Extreme.Mathematics.Operations<T0>.Zero;
        T0 dn1 = Extreme.Mathematics.Operations<T0>.Zero;
        T0 dn2 = Extreme.Mathematics.Operations<T0>.Zero;
        T0 sumE = Extreme.Mathematics.Operations<T0>.Zero;
        T0 emax = Extreme.Mathematics.Operations<T0>.Zero;
        T0 emin = Extreme.Mathematics.Operations<T0>.Zero;
        T0 eps = Extreme.Mathematics.Operations<T0>.Zero;
        T0 g = Extreme.Mathematics.Operations<T0>.Zero;
        T0 oldEmin = Extreme.Mathematics.Operations<T0>.Zero;
        T0 qmax = Extreme.Mathematics.Operations<T0>.Zero;
        T0 qmin = Extreme.Mathematics.Operations<T0>.Zero;
        T0 correction = Extreme.Mathematics.Operations<T0>.Zero;
        T0 safeMin = Extreme.Mathematics.Operations<T0>.Zero;
        T0 sigma = Extreme.Mathematics.Operations<T0>.Zero;
        T0 t = Extreme.Mathematics.Operations<T0>.Zero;
        T0 tau = Extreme.Mathematics.Operations<T0>.Zero;
        T0 swap = Extreme.Mathematics.Operations<T0>.Zero;
        T0 tol2 = Extreme.Mathematics.Operations<T0>.Zero;
        T0 trace = Extreme.Mathematics.Operations<T0>.Zero;
        T0 zmax = Extreme.Mathematics.Operations<T0>.Zero;
        T0 oldE = Extreme.Mathematics.Operations<T0>.Zero;
        T0 oldQ = Extreme.Mathematics.Operations<T0>.Zero;
        info = 0;
        eps = VE<T0>.cc('P');
        safeMin = VE<T0>.cc('S');
        // tol2 is the square of 100 times eps, and it is the relative threshold below which an e
        // entry is treated as negligible.
        tol2 = Extreme.Mathematics.Math<T0>.Pow(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(eps, Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(100)), 2);
        // Bad sizes and bad signs are both passed to GG with the same AF.O(2326) argument and a
        // second argument of 1 or 2; info carries the specific code.
        if(n < 0)
        {
            info = -1;
            Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(AF.O(2326), 1);
            return;
        }
        if(n == 0)
        {
            return;
        }
        // A single row needs no work: only its sign is checked, and qd[0] is returned as given.
        if(n == 1)
        {
            if(Extreme.Mathematics.Operations<T0>.LessThan.Invoke(qd[0], Extreme.Mathematics.Operations<T0>.Zero))
            {
                info = -201;
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(AF.O(2326), 2);
            }
            return;
        }
        // For two rows qd[0], qd[1] and qd[2] are q1, e1 and q2; the answer is written with the
        // larger value in qd[0] and the smaller in qd[1].
        if(n == 2)
        {
            if(Extreme.Mathematics.Operations<T0>.LessThan.Invoke(qd[1], Extreme.Mathematics.Operations<T0>.Zero) || 
            Extreme.Mathematics.Operations<T0>.LessThan.Invoke(qd[2], Extreme.Mathematics.Operations<T0>.Zero))
            {
                info = -2;
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(AF.O(2326), 2);
                return;
            }
            // This orders the two q values so that qd[0] is the larger. For example, q1=1 and q2=4
            // become qd[0]=4 and qd[2]=1.
            if(Extreme.Mathematics.Operations<T0>.GreaterThan.Invoke(qd[2], qd[0]))
            {
                sum = qd[2];
                qd[2] = qd[0];
                qd[0] = sum;
            }
            // qd[4] keeps the input sum q1+e1+q2, so it can be compared with qd[5], the sum of the
            // results written below.
            qd[4] = Extreme.Mathematics.Operations<T0>.Add.Invoke(Extreme.Mathematics.Operations<T0>.Add.Invoke(qd[0], 
            qd[1]), qd[2]);
            // When e1 is negligible next to q2, the q values are taken as the answer. For example,
            // qd[0]=4, qd[1]=0 and qd[2]=1 give qd[0]=4, qd[1]=1, qd[4]=5 and qd[5]=5.
            if(Extreme.Mathematics.Operations<T0>.GreaterThan.Invoke(qd[1], 
            Extreme.Mathematics.Operations<T0>.Multiply.Invoke(qd[2], tol2)))
            {
                // t is half of q1-q2+e1, and correction is built from q2*e1 by one of two
                // formulas, chosen by comparing q2*e1/t with t.
                t = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(Extreme.Mathematics.Operations<T0>.FromDouble.Invoke(0.5), 
                Extreme.Mathematics.Operations<T0>.Add.Invoke(Extreme.Mathematics.Operations<T0>.Subtract.Invoke(qd[0], 
                qd[2]), qd[1]));
                correction = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(qd[2], Extreme.Mathematics.Operations<T0>.Divide.Invoke(qd[1], t));
                if(Extreme.Mathematics.Operations<T0>.LessThanOrEqual.Invoke(correction, t))
                {
                    correction = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(qd[2], Extreme.Mathematics.Operations<T0>.Divide.Invoke(qd[1], 
                    Extreme.Mathematics.Operations<T0>.Multiply.Invoke(t, 
                    Extreme.Mathematics.Operations<T0>.Add.Invoke(Extreme.Mathematics.Operations<T0>.One, 
                    Extreme.Mathematics.Operations<T0>.Sqrt.Invoke(Extreme.Mathematics.Operations<T0>.Add.Invoke(Extreme.Mathematics.Operations<T0>.One, 
                    Extreme.Mathematics.Operations<T0>.Divide.Invoke(correction, t)))))));
                }
                else
                {
                    correction = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(qd[2], Extreme.Mathematics.Operations<T0>.Divide.Invoke(qd[1], 
                    Extreme.Mathematics.Operations<T0>.Add.Invoke(t, 
                    Extreme.Mathematics.Operations<T0>.Multiply.Invoke(Extreme.Mathematics.Operations<T0>.Sqrt.Invoke(t), 
                    Extreme.Mathematics.Operations<T0>.Sqrt.Invoke(Extreme.Mathematics.Operations<T0>.Add.Invoke(t, 
                    correction))))));
                }
                // The new q1 is q1+correction+e1, and q2 is scaled by old q1 over new q1, so the
                // product of the two values stays q1*q2.
                t = Extreme.Mathematics.Operations<T0>.Add.Invoke(Extreme.Mathematics.Operations<T0>.Add.Invoke(qd[0], 
                correction), qd[1]);
                qd[2] = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(qd[2], Extreme.Mathematics.Operations<T0>.Divide.Invoke(qd[0], 
                t));
                qd[0] = t;
            }
            qd[1] = qd[2];
            qd[5] = Extreme.Mathematics.Operations<T0>.Add.Invoke(qd[1], 
            qd[0]);
            return;
        }
        // The unused last e slot is zeroed so that the sums and scans below see no coupling after
        // the final row.
        qd[2 * n - 1] = Extreme.Mathematics.Operations<T0>.Zero;
        emin = qd[1];
        qmax = Extreme.Mathematics.Operations<T0>.Zero;
        zmax = Extreme.Mathematics.Operations<T0>.Zero;
        sum = Extreme.Mathematics.Operations<T0>.Zero;
        sumE = Extreme.Mathematics.Operations<T0>.Zero;
        i = 0;
        // Each q (even slot) and e (odd slot) before the last q is checked for sign, summed and
        // used to update qmax, emin and zmax; any negative q gives -201 and any negative e gives
        // -202, whatever its position.
        for(; i < 2 * (n - 1); i += 2)
        {
            if(Extreme.Mathematics.Operations<T0>.LessThan.Invoke(qd[i], Extreme.Mathematics.Operations<T0>.Zero))
            {
                info = -201;
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(AF.O(2326), 2);
                return;
            }
            if(Extreme.Mathematics.Operations<T0>.LessThan.Invoke(qd[i + 1], Extreme.Mathematics.Operations<T0>.Zero))
            {
                info = -202;
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(AF.O(2326), 2);
                return;
            }
            sum = Extreme.Mathematics.Operations<T0>.Add.Invoke(sum, qd[i]);
            sumE = Extreme.Mathematics.Operations<T0>.Add.Invoke(sumE, qd[i + 1]);
            qmax = Extreme.Mathematics.Math<T0>.Max(qmax, qd[i]);
            emin = Extreme.Mathematics.Math<T0>.Min(emin, qd[i + 1]);
            zmax = Extreme.Mathematics.Math<T0>.Max(qmax, Extreme.Mathematics.Math<T0>.Max(zmax, qd[i + 1]));
        }
        // The loop stops before the last q, so it is checked here with its own code; for example,
        // n=3 gives info -205.
        if(Extreme.Mathematics.Operations<T0>.LessThan.Invoke(qd[2 * n - 2], 
        Extreme.Mathematics.Operations<T0>.Zero))
        {
            info = -(2 * n + 199);
            Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(AF.O(2326), 2);
            return;
        }
        sum = Extreme.Mathematics.Operations<T0>.Add.Invoke(sum, qd[2 * n - 2]);
        qmax = Extreme.Mathematics.Math<T0>.Max(qmax, qd[2 * n - 2]);
        zmax = Extreme.Mathematics.Math<T0>.Max(qmax, zmax);
        // With every e zero there is no coupling: the q values are packed into qd[0..n-1], handed
        // to O('D', ...), and their sum is stored in qd[2n-2].
        if(Extreme.Mathematics.Operations<T0>.EqualTo.Invoke(sumE, Extreme.Mathematics.Operations<T0>.Zero))
        {
            i = 1;
            for(; i < n; i++)
            {
                qd[i] = qd[2 * (i + 1) - 2];
            }
            VE<T0>.O('D', n, qd, out iinfo);
            qd[2 * n - 2] = sum;
            return;
        }
        trace = Extreme.Mathematics.Operations<T0>.Add.Invoke(sum, sumE);
        // Every entry is non-negative here, so a zero total means all entries are zero.
        if(Extreme.Mathematics.Operations<T0>.EqualTo.Invoke(trace, Extreme.Mathematics.Operations<T0>.Zero))
        {
            qd[2 * n - 2] = 
            Extreme.Mathematics.Operations<T0>.Zero;
            return;
        }
        ieee = VE<T0>.Z(10, AF.O(2326), AF.O(2339), 1, 2, 3, 4) == 
        1 && VE<T0>.Z(11, AF.O(2326), AF.O(2339), 1, 2, 3, 4) == 
        1;
        // Spreads the 2n layout into four slots per row. Row k's q goes to qd[4k-4] and its e to
        // qd[4k-2], and the two odd slots are zeroed. The loop runs from the top down because each
        // destination lies at or above its source, so no value is overwritten before it is read.
        i = 2 * n - 1;
        for(; i >= 1; i -= 2)
        {
            qd[2 * (i + 1) - 1] = 
            Extreme.Mathematics.Operations<T0>.Zero;
            qd[2 * (i + 1) - 2] = qd[i];
            qd[2 * (i + 1) - 3] = 
            Extreme.Mathematics.Operations<T0>.Zero;
            qd[2 * (i + 1) - 4] = qd[i - 1];
        }
        // i0 and n0 are 1-based row numbers for the current block; the array index is always 4*row
        // minus an offset.
        i0 = 1;
        n0 = n;
        // When the last q is more than 1.5 times the first, the whole range is reversed end to
        // end, swapping q slots with q slots and e slots with e slots.
        if(Extreme.Mathematics.Operations<T0>.LessThan.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(Extreme.Mathematics.Operations<T0>.FromDouble.Invoke(1.5), 
        qd[4 * i0 - 4]), qd[4 * n0 - 4]))
        {
            ipn4 = 4 * (i0 + n0);
            i4 = 4 * i0 - 1;
            for(; i4 < 2 * (i0 + n0 - 1); i4 += 4)
            {
                swap = qd[i4 - 3];
                qd[i4 - 3] = qd[ipn4 - i4 - 5];
                qd[ipn4 - i4 - 5] = swap;
                swap = qd[i4 - 1];
                qd[i4 - 1] = qd[ipn4 - i4 - 7];
                qd[ipn4 - i4 - 7] = swap;
            }
        }
        pp = 0;
        i = 0;
        // Two passes run, the first with pp=0 and the second with pp=1. Each pass reads one half
        // of the four-slot layout and writes a transformed copy into the other half, so after both
        // passes the data is back in the pp=0 half.
        for(; i <= 1; i++)
        {
            sum = qd[4 * n0 + pp - 4];
            i4 = 4 * (n0 - 1) + pp - 1;
            for(; i4 >= 4 * i0 + pp - 1; i4 -= 4)
            {
                // Walking backward, an e that is at most tol2 times the running value is set to
                // negated zero, and the running value restarts from that row's q; otherwise the
                // running value is updated by q*sum/(sum+e).
                if(Extreme.Mathematics.Operations<T0>.LessThanOrEqual.Invoke(qd[i4 - 
                1], Extreme.Mathematics.Operations<T0>.Multiply.Invoke(tol2, 
                sum)))
                {
                    qd[i4 - 1] = Extreme.Mathematics.Operations<T0>.Negate.Invoke(Extreme.Mathematics.Operations<T0>.Zero);
                    sum = qd[i4 - 3];
                }
                else
                {
                    sum = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(qd[i4 - 3], 
                    Extreme.Mathematics.Operations<T0>.Divide.Invoke(sum, 
                    Extreme.Mathematics.Operations<T0>.Add.Invoke(sum, qd[i4 - 1])));
                }
            }
            // Forward pass: each new q is sum plus the old e. A negligible e becomes negated zero,
            // the new e becomes zero, and sum restarts at the next q.
            emin = qd[4 * i0 + pp];
            sum = qd[4 * i0 + pp - 4];
            i4 = 4 * i0 + pp - 1;
            for(; i4 < 4 * (n0 - 1) + pp; i4 += 4)
            {
                qd[i4 - 2 * pp - 2] = Extreme.Mathematics.Operations<T0>.Add.Invoke(sum, 
                qd[i4 - 1]);
                if(Extreme.Mathematics.Operations<T0>.LessThanOrEqual.Invoke(qd[i4 - 1], 
                Extreme.Mathematics.Operations<T0>.Multiply.Invoke(tol2, sum)))
                {
                    qd[i4 - 1] = Extreme.Mathematics.Operations<T0>.Negate.Invoke(Extreme.Mathematics.Operations<T0>.Zero);
                    qd[i4 - 2 * pp - 2] = sum;
                    qd[i4 - 2 * pp] = Extreme.Mathematics.Operations<T0>.Zero;
                    sum = qd[i4 + 1];
                }
                else if(Extreme.Mathematics.Operations<T0>.LessThan.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(safeMin, 
                qd[i4 + 1]), qd[i4 - 2 * pp - 2]) && 
                Extreme.Mathematics.Operations<T0>.LessThan.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(safeMin, 
                qd[i4 - 2 * pp - 2]), qd[i4 + 1]))
                {
                    swap = Extreme.Mathematics.Operations<T0>.Divide.Invoke(qd[i4 + 1], qd[i4 - 2 * pp - 2]);
                    qd[i4 - 2 * pp] = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(qd[i4 - 
                    1], swap);
                    sum = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(sum, 
                    swap);
                }
                else
                {
                    qd[i4 - 2 * pp] = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(qd[i4 + 1], 
                    Extreme.Mathematics.Operations<T0>.Divide.Invoke(qd[i4 - 1], qd[i4 - 
                    2 * pp - 2]));
                    sum = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(qd[i4 + 1], 
                    Extreme.Mathematics.Operations<T0>.Divide.Invoke(sum, qd[i4 - 2 * 
                    pp - 2]));
                }
                emin = Extreme.Mathematics.Math<T0>.Min(emin, qd[i4 - 2 * pp]);
            }
            // The final running value becomes the last q of the written half, and qmax is then
            // taken over every q of that half.
            qd[4 * n0 - pp - 3] = sum;
            qmax = qd[4 * i0 - pp - 3];
            i4 = 4 * i0 - pp + 1;
            for(; i4 <= 4 * n0 - pp - 3; i4 += 4)
            {
                qmax = Extreme.Mathematics.Math<T0>.Max(qmax, qd[i4]);
            }
            pp = 1 - pp;
        }
        // These values are shared with every V call by reference and persist across blocks and
        // outer iterations.
        shiftType = 0;
        dmin1 = Extreme.Mathematics.Operations<T0>.Zero;
        dmin2 = Extreme.Mathematics.Operations<T0>.Zero;
        dn = Extreme.Mathematics.Operations<T0>.Zero;
        dn1 = Extreme.Mathematics.Operations<T0>.Zero;
        dn2 = Extreme.Mathematics.Operations<T0>.Zero;
        g = Extreme.Mathematics.Operations<T0>.Zero;
        tau = Extreme.Mathematics.Operations<T0>.Zero;
        iterations = 2;
        failures = 0;
        divisions = 2 * (n0 - i0);
        bool finished = false;
        outerIteration = 0;
        // Each outer pass handles the block that ends at row n0; the loop stops once n0 drops
        // below 1.
        for(; outerIteration <= n; outerIteration++)
        {
            if(n0 < 1)
            {
                finished = true;
                break;
            }
            desig = Extreme.Mathematics.Operations<T0>.Zero;
            // For blocks after the first, the shift is stored negated in the slot at qd[4n0-2], so
            // sigma is recovered by negation; a negative result ends with info 1.
            if(n0 == n)
            {
                sigma = Extreme.Mathematics.Operations<T0>.Zero;
            }
            else
            {
                sigma = Extreme.Mathematics.Operations<T0>.Negate.Invoke(qd[4 * n0 - 2]);
            }
            if(Extreme.Mathematics.Operations<T0>.LessThan.Invoke(sigma, 
            Extreme.Mathematics.Operations<T0>.Zero))
            {
                info = 1;
                return;
            }
            emax = Extreme.Mathematics.Operations<T0>.Zero;
            if(n0 > i0)
            {
                emin = Extreme.Mathematics.Operations<T0>.Abs.Invoke(qd[4 * n0 - 
                6]);
            }
            else
            {
                emin = Extreme.Mathematics.Operations<T0>.Zero;
            }
            qmin = qd[4 * n0 - 4];
            qmax = qmin;
            i4 = 4 * n0 - 1;
            // The scan walks down from n0 until it finds an e at or below zero, which marks the
            // boundary of the block. qmin and emax only change while qmin is at least 4 times
            // emax.
            for(; i4 >= 7; i4 -= 4)
            {
                if(Extreme.Mathematics.Operations<T0>.LessThanOrEqual.Invoke(qd[i4 - 5], 
                Extreme.Mathematics.Operations<T0>.Zero))
                {
                    break;
                }
                if(Extreme.Mathematics.Operations<T0>.GreaterThanOrEqual.Invoke(qmin, 
                Extreme.Mathematics.Operations<T0>.Multiply.Invoke(Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(4), 
                emax)))
                {
                    qmin = Extreme.Mathematics.Math<T0>.Min(qmin, qd[i4 - 3]);
                    emax = Extreme.Mathematics.Math<T0>.Max(emax, qd[i4 - 5]);
                }
                qmax = Extreme.Mathematics.Math<T0>.Max(qmax, 
                Extreme.Mathematics.Operations<T0>.Add.Invoke(qd[i4 - 7], 
                qd[i4 - 5]));
                emin = Extreme.Mathematics.Math<T0>.Min(emin, qd[i4 - 5]);
            }
            // When the scan reaches the top without a boundary, i4 is forced to 3 so that i0
            // becomes 1; a break at i4=11 gives i0=3.
            if(i4 < 7)
            {
                i4 = 3;
            }
            i0 = (i4 + 1) / 
            4;
            pp = 0;
            // For blocks of three or more rows, dee follows the recurrence dee*q/(dee+e) down the
            // block, and splitPoint is the last row where dee reaches its minimum.
            if(n0 - i0 > 1)
            {
                dee = qd[4 * i0 - 4];
                deeMin = dee;
                splitPoint = i0;
                i4 = 4 * i0;
                for(; i4 <= 4 * n0 - 4; i4 += 4)
                {
                    dee = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(qd[i4], 
                    Extreme.Mathematics.Operations<T0>.Divide.Invoke(dee, 
                    Extreme.Mathematics.Operations<T0>.Add.Invoke(dee, qd[i4 - 2])));
                    if(Extreme.Mathematics.Operations<T0>.LessThanOrEqual.Invoke(dee, 
                    deeMin))
                    {
                        deeMin = dee;
                        splitPoint = (i4 + 4) / 
                        4;
                    }
                }
                // The block is reversed only if the minimum lies early and deeMin is at most half
                // the last q. For example, i0=1, n0=10 and splitPoint=3 give 4<7, so the block is
                // a candidate.
                if((splitPoint - i0) * 2 < n0 - splitPoint)
                {
                    if(Extreme.Mathematics.Operations<T0>.LessThanOrEqual.Invoke(deeMin, 
                    Extreme.Mathematics.Operations<T0>.Multiply.Invoke(Extreme.Mathematics.Operations<T0>.FromDouble.Invoke(0.5), 
                    qd[4 * n0 - 4])))
                    {
                        ipn4 = 4 * (i0 + n0);
                        // After this four-slot reversal pp is 2, and it is passed to V in that
                        // state.
                        pp = 2;
                        i4 = 4 * i0 - 1;
                        for(; i4 < 2 * (i0 + n0 - 1); i4 += 4)
                        {
                            swap = qd[i4 - 3];
                            qd[i4 - 3] = qd[ipn4 - i4 - 5];
                            qd[ipn4 - i4 - 5] = swap;
                            swap = qd[i4 - 2];
                            qd[i4 - 2] = qd[ipn4 - i4 - 4];
                            qd[ipn4 - i4 - 4] = swap;
                            swap = qd[i4 - 1];
                            qd[i4 - 1] = qd[ipn4 - i4 - 7];
                            qd[ipn4 - i4 - 7] = swap;
                            swap = qd[i4];
                            qd[i4] = qd[ipn4 - i4 - 6];
                            qd[ipn4 - i4 - 6] = swap;
                        }
                    }
                }
            }
            // The starting dmin is the negation of max(0, qmin-2*sqrt(qmin)*sqrt(emax)). For
            // example, qmin=9 and emax=1 give -3, while qmin=1 and emax=4 give negated zero.
            dmin = Extreme.Mathematics.Operations<T0>.Negate.Invoke(Extreme.Mathematics.Math<T0>.Max(Extreme.Mathematics.Operations<T0>.Zero, 
            Extreme.Mathematics.Operations<T0>.Subtract.Invoke(qmin, 
            Extreme.Mathematics.Operations<T0>.Multiply.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(2), 
            Extreme.Mathematics.Operations<T0>.Sqrt.Invoke(qmin)), 
            Extreme.Mathematics.Operations<T0>.Sqrt.Invoke(emax)))));
            // The iteration budget grows with block size: a block of 5 rows gets 500 calls to V.
            maxIterations = 100 * (n0 - i0 + 1);
            bool converged = false;
            innerIteration = 0;
            for(; innerIteration < maxIterations; innerIteration++)
            {
                // The i0 set below always stays under n0, so only a change that V makes to n0 can
                // satisfy this test.
                if(i0 > n0)
                {
                    converged = true;
                    break;
                }
                VE<T0>.V(i0, 
                ref n0, qd, ref pp, ref dmin, ref sigma, ref desig, 
                qmax, ref failures, ref iterations, ref divisions, ieee, ref shiftType, ref dmin1, 
                ref dmin2, ref dn, ref dn1, ref dn2, ref g, 
                ref tau);
                // pp alternates after every call, which tells the code which half of the layout
                // holds the current data.
                pp = 1 - pp;
                // Only on pp=0 and for blocks of four or more rows, and only when one of the two
                // last e slots is negligible, the block is scanned for interior splits.
                if(pp == 0 && n0 - i0 >= 3)
                {
                    if(!Extreme.Mathematics.Operations<T0>.LessThanOrEqual.Invoke(qd[4 * 
                    n0 - 1], Extreme.Mathematics.Operations<T0>.Multiply.Invoke(tol2, qmax)))
                    {
                        if(!Extreme.Mathematics.Operations<T0>.LessThanOrEqual.Invoke(qd[4 * 
                        n0 - 2], Extreme.Mathematics.Operations<T0>.Multiply.Invoke(tol2, 
                        sigma)))
                        {
                            continue;
                        }
                    }
                    newStart = i0 - 1;
                    qmax = qd[4 * i0 - 4];
                    emin = qd[4 * i0 - 2];
                    oldEmin = qd[4 * i0 - 1];
                    i4 = 4 * i0 - 1;
                    for(; i4 < 4 * (n0 - 3); i4 += 4)
                    {
                        // A negligible entry marks a split: the slot is set to -sigma, so the
                        // outer scan and the recovery code can read the shift back. The new start
                        // moves past that row, and the running extremes restart.
                        if(Extreme.Mathematics.Operations<T0>.LessThanOrEqual.Invoke(qd[i4], 
                        Extreme.Mathematics.Operations<T0>.Multiply.Invoke(tol2, qd[i4 - 
                        3])) || Extreme.Mathematics.Operations<T0>.LessThanOrEqual.Invoke(qd[i4 - 
                        1], Extreme.Mathematics.Operations<T0>.Multiply.Invoke(tol2, sigma)))
                        {
                            qd[i4 - 1] = Extreme.Mathematics.Operations<T0>.Negate.Invoke(sigma);
                            newStart = 
                            (i4 + 1) / 4;
                            qmax = Extreme.Mathematics.Operations<T0>.Zero;
                            emin = qd[i4 + 3];
                            oldEmin = qd[i4 + 4];
                        }
                        else
                        {
                            qmax = 
                            Extreme.Mathematics.Math<T0>.Max(qmax, qd[i4 + 1]);
                            emin = Extreme.Mathematics.Math<T0>.Min(emin, qd[i4 - 1]);
                            oldEmin = Extreme.Mathematics.Math<T0>.Min(oldEmin, qd[i4]);
                        }
                    }
                    // The collected minima are stored in the last row's e slots, and i0 moves to
                    // the first row after the last split found.
                    qd[4 * n0 - 2] = emin;
                    qd[4 * n0 - 1] = oldEmin;
                    i0 = newStart + 1;
                }
            }
            // A block that emptied lets the outer loop pick up the next block ending at the new
            // n0.
            if(converged)
            {
                continue;
            }
            // Out of iterations: the arithmetic below adds sigma to the first q of rows i0..n0
            // and, for each later row, rescales e by the old q over the previous q and rebuilds q
            // as q+sigma+oldE-newE.
            info = 2;
            blockStart = i0;
            blockEnd = n0;
            while(true)
            {
                oldQ = qd[4 * i0 - 4];
                qd[4 * i0 - 4] = Extreme.Mathematics.Operations<T0>.Add.Invoke(qd[4 * i0 - 
                4], sigma);
                i = i0;
                for(; i < n0; i++)
                {
                    oldE = qd[4 * (i + 1) - 6];
                    qd[4 * (i + 1) - 6] = 
                    Extreme.Mathematics.Operations<T0>.Multiply.Invoke(qd[4 * (i + 1) - 
                    6], Extreme.Mathematics.Operations<T0>.Divide.Invoke(oldQ, qd[4 * (i + 
                    1) - 8]));
                    oldQ = qd[4 * (i + 1) - 4];
                    qd[4 * (i + 1) - 4] = 
                    Extreme.Mathematics.Operations<T0>.Subtract.Invoke(Extreme.Mathematics.Operations<T0>.Add.Invoke(Extreme.Mathematics.Operations<T0>.Add.Invoke(qd[4 * (i + 
                    1) - 4], sigma), oldE), qd[4 * (i + 1) - 6]);
                }
                // After the first block nothing remains. Otherwise the code walks down while the e
                // slot is non-negative to find the previous block, and reads its shift from the
                // negated value stored at its end.
                if(blockStart <= 1)
                {
                    break;
                }
                blockEnd = blockStart - 1;
                while (blockStart >= 2 && Extreme.Mathematics.Operations<T0>.GreaterThanOrEqual.Invoke(qd[4 * blockStart - 6], Extreme.Mathematics.Operations<T0>.Zero))
                {
                    blockStart--;
                }
                sigma = Extreme.Mathematics.Operations<T0>.Negate.Invoke(qd[4 * blockEnd - 
                2]);
            }
            // Copies the data back to the 2n layout: q of row k goes to qd[2k-2], and e to
            // qd[2k-1] for rows before n0, zero otherwise.
            i = 0;
            for(; i < n; i++)
            {
                qd[2 * (i + 1) - 2] = qd[4 * (i + 1) - 4];
                if(i + 1 < n0)
                {
                    qd[2 * (i + 1) - 1] = qd[4 * (i + 1) - 2];
                }
                else
                {
                    qd[2 * (i + 1) - 1] = 
                    Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(0);
                }
            }
            return;
        }
        // The outer loop ran n+1 passes without n0 dropping below 1.
        if(!finished)
        {
            info = 3;
            return;
        }
        // The final q values are packed into qd[0..n-1]; the copy starts at 1 because row 1's q
        // already sits in qd[0].
        i = 1;
        for(; i < n; i++)
        {
            qd[i] = qd[4 * (i + 1) - 4];
        }
        VE<T0>.O('D', n, qd, out iinfo);
        sumE = Extreme.Mathematics.Operations<T0>.Zero;
        i = n - 1;
        for(; i >= 0; i--)
        {
            sumE = Extreme.Mathematics.Operations<T0>.Add.Invoke(sumE, qd[i]);
        }
        // Statistics follow the results: the input trace, the sum of the results, the iteration
        // count, divisions over n squared (40 divisions with n=4 give 2.5) and failures as a
        // percentage of iterations (3 of 60 give 5).
        qd[2 * n] = trace;
        qd[2 * n + 1] = sumE;
        qd[2 * n + 2] = 
        Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(iterations);
        qd[2 * n + 3] = Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(divisions), 
        Extreme.Mathematics.Operations<T0>.FromInt32.Invoke((int )Extreme.Mathematics.Elementary.Pow(n, 2)));
        qd[2 * n + 4] = Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(100), 
        Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(failures)), 
        Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(iterations));
    }
    /// <summary>
    /// d holds n diagonal entries and e the n-1 off-diagonal entries. work must hold at least 4n
    /// entries, because it is passed to the driver O as its qd array. On return d holds square
    /// roots of the driver's results, and info is the driver's code or -2 for negative n.
    /// </summary>
    public static void V(int n, Extreme.Collections.Array1D<
    T0> d, Extreme.Collections.Array1D<T0> e, Extreme.Collections.Array1D<
    T0> work, out int info)
    {
        info = 0;
        Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<
        T0> linearAlgebra = Extreme.Mathematics.CoreImplementations<T0>.LinearAlgebra;
        int i = 0;
        int iinfo = 0;
        T0 eps = Extreme.Mathematics.Operations<T0>.Zero;
        T0 scale = Extreme.Mathematics.Operations<T0>.Zero;
        T0 safeMin = Extreme.Mathematics.Operations<T0>.Zero;
        T0 sigmn = Extreme.Mathematics.Operations<T0>.Zero;
        T0 sigmx = Extreme.Mathematics.Operations<T0>.Zero;
        info = 0;
        // A negative size gives info -2, and GG receives 2 with AF.O(2342).
        if(n < 0)
        {
            info = -2;
            Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(AF.O(2342), 
            -info);
            return;
        }
        if(n == 0)
        {
            return;
        }
        // For one row, the only value is the absolute diagonal entry.
        if(n == 1)
        {
            d[0] = Extreme.Mathematics.Operations<T0>.Abs.Invoke(d[0]);
            return;
        }
        // Two rows are given to the five-argument O overload, with sigmx stored in d[0] and sigmn
        // in d[1].
        if(n == 2)
        {
            VE<T0>.O(d[0], e[0], d[1], out sigmn, out sigmx);
            d[0] = sigmx;
            d[1] = sigmn;
            return;
        }
        // The signs of d are dropped, and sigmx starts as the largest |e|.
        sigmx = Extreme.Mathematics.Operations<T0>.Zero;
        i = 0;
        for(; i <= n - 2; i++)
        {
            d[i] = Extreme.Mathematics.Operations<T0>.Abs.Invoke(d[i]);
            sigmx = Extreme.Mathematics.Math<T0>.Max(sigmx, 
            Extreme.Mathematics.Operations<T0>.Abs.Invoke(e[i]));
        }
        d[n - 1] = Extreme.Mathematics.Operations<T0>.Abs.Invoke(d[n - 1]);
        // With every e zero, the absolute diagonal values go straight to O('D', ...) and no
        // iteration is done.
        if(Extreme.Mathematics.Operations<T0>.EqualTo.Invoke(sigmx, Extreme.Mathematics.Operations<T0>.Zero))
        {
            VE<T0>.O('D', n, d, out iinfo);
            return;
        }
        // sigmx now becomes the largest absolute entry among both d and e.
        i = 0;
        for(; i < n; i++)
        {
            sigmx = Extreme.Mathematics.Math<T0>.Max(sigmx, d[i]);
        }
        eps = VE<T0>.cc('P');
        safeMin = VE<T0>.cc('S');
        scale = 
        Extreme.Mathematics.Operations<T0>.Sqrt.Invoke(Extreme.Mathematics.Operations<T0>.Divide.Invoke(eps, 
        safeMin));
        // d lands in the even slots and e in the odd slots of work, the interleaved layout the
        // driver expects.
        linearAlgebra.Copy(n, (Extreme.Collections.ArraySlice<T0>)d, 
        work.From(0, 2));
        linearAlgebra.Copy(n - 1, (Extreme.Collections.ArraySlice<T0>)
        e, work.From(1, 2));
        // The 2n-1 interleaved values go to O('G', ...) with sigmx followed by scale; the later
        // calls pass the same two values in the opposite order.
        VE<T0>.O('G', 0, 0, sigmx, scale, 2 * n - 1, 1, 
        work.AsArray2DFrom(0, 2 * n - 1), out iinfo);
        i = 0;
        // The driver works on squares, so each interleaved entry is squared in place, and the
        // unused final e slot is zeroed.
        for(; i <= 2 * n - 2; i++)
        {
            work[i] = Extreme.Mathematics.Math<T0>.Pow(work[i], 
            2);
        }
        work[2 * n - 1] = Extreme.Mathematics.Operations<
        T0>.Zero;
        VE<T0>.O(n, work, out info);
        // On success the driver leaves its results in work[0..n-1], and their square roots become
        // d.
        if(info == 0)
        {
            i = 0;
            for(; i < n; i++)
            {
                d[i] = Extreme.Mathematics.Operations<T0>.Sqrt.Invoke(work[i]);
            }
            VE<T0>.O('G', 0, 0, scale, sigmx, n, 1, d.AsArray2DFrom(0, n), 
            out iinfo);
            return;
        }
        // On info 2 the driver left q and e interleaved in work, so both d and e receive square
        // roots, with n entries each. For any other info, d keeps its absolute values.
        if(info == 2)
        {
            i = 0;
            for(; i < n; i++)
            {
                d[i] = 
                Extreme.Mathematics.Operations<T0>.Sqrt.Invoke(work[2 * (i + 1) - 
                2]);
                e[i] = Extreme.Mathematics.Operations<T0>.Sqrt.Invoke(work[2 * (i + 
                1) - 1]);
            }
            VE<T0>.O('G', 0, 0, scale, sigmx, n, 1, d.AsArray2DFrom(0, n), 
            out iinfo);
            VE<T0>.O('G', 0, 0, scale, sigmx, n, 1, e.AsArray2DFrom(0, n), 
            out iinfo);
        }
    }    
}
}
