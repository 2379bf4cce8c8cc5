/*
 * Drives an iterative eigenvalue search on the complex matrix h, splitting it wherever a
 * subdiagonal entry is exactly zero, and adds three helpers for complex matrices stored by column.
 * The first helper multiplies a stored region by cTo/cFrom in guarded passes, the second folds
 * entries into a scaled sum of squares, and the third returns a max-entry, one, infinity or
 * Frobenius norm. V hands orders up to 11 to another O overload. For larger orders it loops: find
 * the bottom unsplit block, pass a trailing window to another V overload that reports deflated
 * rows and spare shifts, then choose an even number of shifts for an O sweep. Several of V's
 * scratch areas are slices of h itself. The norm routine's Frobenius branch calls Z once per
 * column, carrying scale and sumOfSquares from call to call.
 */
namespace A
{
    internal partial class VE<T0>
    {
        public static void V(bool wantT, bool wantZ, int n,
                 int ilo, int ihi, Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> h,
                 Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> w, int iloz, int ihiz,
                 Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> z, Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> work, int lwork, out int info)
        {
            info = 0;
            Extreme.Mathematics.Complex<T0> aa = Extreme.Mathematics.Complex<T0>.Zero;
            Extreme.Mathematics.Complex<T0> bb = Extreme.Mathematics.Complex<T0>.Zero;
            Extreme.Mathematics.Complex<T0> cc = Extreme.Mathematics.Complex<T0>.Zero;
            Extreme.Mathematics.Complex<T0> dd = Extreme.Mathematics.Complex<T0>.Zero;
            Extreme.Mathematics.Complex<T0> determinant = Extreme.Mathematics.Complex<T0>.Zero;
            Extreme.Mathematics.Complex<T0> root = Extreme.Mathematics.Complex<T0>.Zero;
            Extreme.Mathematics.Complex<T0> swap = Extreme.Mathematics.Complex<T0>.Zero;
            Extreme.Mathematics.Complex<T0> halfTrace = Extreme.Mathematics.Complex<T0>.Zero;
            T0 scale = Extreme.Mathematics.Operations<T0>.Zero;
            int i = 0;
            int shiftInfo = 0;
            int iteration = 0;
            int maxIterations = 0;
            int k = 0;
            int accumulateMode = 0;
            int bottom = 0;
            int reflectorSize = 0;
            int shiftStart = 0;
            int copyRow = 0;
            int top = 0;
            int workRow = 0;
            int windowRow = 0;
            int workColumn = 0;
            int windowTop = 0;
            int verticalRow = 0;
            int deflated = 0;
            int shiftsFound = 0;
            int optimalWork = 0;
            int decrease = 0;
            int noDeflationCount = 0;
            int activeSize = 0;
            int horizontalCount = 0;
            int nibble = 0;
            int minSize = 0;
            int shiftCount = 0;
            int maxShifts = 0;
            int recommendedShifts = 0;
            int verticalCount = 0;
            int windowSize = 0;
            int maxWindow = 0;
            int recommendedWindow = 0;
            int windowBound = 0;
            bool sorted = false;
            bool converged = false;
            string job = new string(' ', 2);

            // A 1x1 placeholder passed as the z argument of the shift-computing calls, which run
            // with wantT and wantZ both false.
            Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> dummy
              = new Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>>(1, 1);

            // cabs1 sizes a complex value as |Re| + |Im| instead of its modulus, which needs no
            // square root; for 3 - 4i it gives 7 where the modulus is 5. Every magnitude
            // comparison in V uses it.
            System.Func<Extreme.Mathematics.Complex<T0>, T0> cabs1 = value =>
                Extreme.Mathematics.Operations<T0>.Add.Invoke(Extreme.Mathematics.Operations<T0>.Abs.Invoke(value.Re),
                Extreme.Mathematics.Operations<T0>.Abs.Invoke(value.Im));


            // An empty matrix reports a workspace size of one and leaves info at zero.
            if (n == 0)
            {
                work[0] = Extreme.Mathematics.Complex<T0>.One;
                return;
            }

            // For orders up to 11, optimalWork is 1. When lwork is -1 the solver call is skipped,
            // so a size query on a small matrix only gets work[0] = 1, written at the end of V.
            if (n <= 11)
            {
                optimalWork = 1;
                if (lwork != -1)
                {

                    // ==== Small matrix ====

                    VE<T0>.O(wantT, wantZ, n, ilo, ihi, h, w, iloz, ihiz, z, out info);
                }
            }
            else
            {

                //    ==== Get the input options ====


                info = 0;
                // job's first character comes from wantT ('S' or 'E') and its second from wantZ
                // ('V' or 'N'). It is used only as an argument to the Z tuning calls.
                if (wantT) { job = Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(job, 0, 'S'); }
                else
                { job = Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(job, 0, 'E'); }
                if (wantZ) { job = Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(job, 1, 'V'); }
                else
                { job = Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(job, 1, 'N'); }

                // The window size from Z selector 13 is raised to at least 2, then capped by the
                // block order ihi - ilo + 1 and by (n - 1) / 3. For example, with n = 100, ilo = 1
                // and ihi = 100, a returned 30 stays 30 and a returned 50 becomes 33.
                recommendedWindow = VE<T0>.Z(13, AF.O(1032), job, n, ilo, ihi, lwork);
                recommendedWindow = System.Math.Max(2, recommendedWindow);
                recommendedWindow = System.Math.Min(ihi - ilo + 1,
                 System.Math.Min((n - 1) / 3, recommendedWindow));
                // The shift count from selector 15 is capped by (n + 6) / 9 and ihi - ilo, rounded
                // down to even, and kept at least 2. With n = 100 and a returned 15: min(15, 11,
                // 99) = 11, which rounds down to 10.
                recommendedShifts = VE<T0>.Z(15, AF.O(1032), job, n, ilo, ihi, lwork);
                recommendedShifts = System.Math.Min(recommendedShifts, System.Math.Min((n + 6) / 9, ihi - ilo));
                recommendedShifts = System.Math.Max(2, recommendedShifts - recommendedShifts % 2);

                // ==== Workspace query ====

                VE<T0>.V(wantT, wantZ, n, ilo, ihi, recommendedWindow + 1, h,
                 iloz, ihiz, z, out shiftsFound, out deflated,
                 w, h, n, h, n, h, work, -1);
                // The call just above receives lwork -1 and a window of recommendedWindow + 1, and
                // its answer is read back from work[0].Re. The reported size is the larger of that
                // answer and 3 * recommendedShifts / 2, which is 15 for 10 shifts.
                optimalWork = System.Math.Max(3 * recommendedShifts / 2, Extreme.Mathematics.Operations<T0>.ToInt32.Invoke(work[0].Re));

                // ==== Optimal workspace ====

                if (lwork == -1)
                {
                    // A size query returns here, before any iteration touches h, w or z.
                    work[0] = new Extreme.Mathematics.Complex<T0>(Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(optimalWork), Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(0));
                    return;
                }

                // minSize, at least 11, controls two things: a block no larger than min(minSize,
                // maxWindow) gets no sweep after any deflation, and it picks between the two
                // shift-computing overloads.
                minSize = VE<T0>.Z(12, AF.O(1032), job, n, ilo, ihi, lwork);
                minSize = System.Math.Max(11, minSize);

                // nibble acts as a percentage. If a window deflates no more than nibble percent of
                // its size, a sweep still follows.
                nibble = VE<T0>.Z(14, AF.O(1032), job, n, ilo, ihi, lwork);
                nibble = System.Math.Max(0, nibble);

                // accumulateMode is clamped into 0..2 and passed unchanged to the sweep call.
                accumulateMode = VE<T0>.Z(16, AF.O(1032), job, n, ilo, ihi, lwork);
                accumulateMode = System.Math.Max(0, accumulateMode);
                accumulateMode = System.Math.Min(2, accumulateMode);

                // The limits also depend on lwork: the window is capped at lwork / 2 and the shift
                // count at 2 * lwork / 3, rounded down to even. With n = 100 and a large lwork,
                // maxWindow = 33 and maxShifts = 10. These limits keep the counts of the scratch
                // slices carved from h non-negative; for example, a window of 33 leaves 100 - 66 -
                // 1 = 33.
                maxWindow = System.Math.Min((n - 1) / 3, lwork / 2);
                windowSize = maxWindow;
                maxShifts = System.Math.Min((n + 6) / 9, 2 * lwork / 3);
                maxShifts = maxShifts - maxShifts % 2;

                // The counter starts at 1 and is reset to 1 after any deflation, so a value of k
                // means k - 1 passes in a row without deflation.
                noDeflationCount = 1;
                // Passes are capped at 30 * max(10, block order); a block of 200 rows gets 6000
                // passes before V gives up.
                maxIterations = System.Math.Max(30, 12) * System.Math.Max(10, ihi - ilo + 1);
                // bottom is a zero-based row index, while ilo, ihi and top count from one. With
                // ihi = 100, bottom starts at 99.
                bottom = ihi - 1;

                for (iteration = 0; iteration < maxIterations; iteration++)
                {
                    // Once bottom drops below the one-based ilo, every row has deflated and the
                    // iteration is done.
                    if (bottom + 1 < ilo)
                    {
                        converged = true;
                        break;
                    }

                    // Only an exactly zero subdiagonal entry splits the block. If none is found,
                    // the loop leaves k = ilo - 1, so top = ilo. Example: with bottom 99 and
                    // h[60,59] zero, top = 61 (one-based) and activeSize = 99 - 61 + 2 = 40,
                    // covering zero-based rows 60..99.
                    for (k = bottom; k >= ilo; k--)
                    {
                        if (h[k, k - 1] == Extreme.Mathematics.Complex<T0>.Zero)
                        {
                            break;
                        }
                    }

                    top = k + 1;
                    activeSize = bottom - top + 2;
                    windowBound = System.Math.Min(activeSize, maxWindow);

                    // For the first four stalled passes the window is the recommended size. After
                    // that it doubles each pass up to windowBound; a recommended 10 with a bound
                    // of 33 becomes 20, then 33.
                    if (noDeflationCount < 5)
                    {
                        windowSize = System.Math.Min(windowBound, recommendedWindow);
                    }
                    else
                    {
                        windowSize = System.Math.Min(windowBound, 2 * windowSize);
                    }
                    // Below maxWindow, a window that would leave only one row of the block
                    // uncovered takes the whole block. Otherwise the window grows by one when its
                    // top subdiagonal entry is larger in cabs1 than the one just above it. For
                    // example, with bottom 99 and a window of 10, h[90,89] is compared with
                    // h[89,88].
                    if (windowSize < maxWindow)
                    {
                        if (windowSize >= activeSize - 1)
                        {
                            windowSize = activeSize;
                        }
                        else
                        {
                            windowTop = bottom - windowSize + 1;


                            if
                                (Extreme.Mathematics.Operations<T0>.GreaterThan.Invoke(cabs1(h[windowTop, windowTop - 1]),
                                cabs1(h[windowTop - 1, windowTop + -2])))
                            {
                                windowSize = windowSize + 1;
                            }
                        }
                    }
                    // decrease stays -1, meaning inactive, until four passes have stalled. After
                    // that, once the window reaches its bound or shrinking has begun, the step
                    // grows 0, 1, 2, ... and is subtracted from the window. A step that would
                    // leave fewer than 2 rows resets to 0. For example, a 33-row window gives 33,
                    // then 32, then 31.
                    if (noDeflationCount < 5)
                    {
                        decrease = -1;
                    }
                    else if (decrease >= 0 || windowSize >= windowBound)
                    {
                        decrease = decrease + 1;
                        if (windowSize - decrease < 2)
                        {
                            decrease = 0;
                        }
                        windowSize = windowSize - decrease;
                    }
                    // Scratch slices are carved from the lower-left part of h. With n = 100 and a
                    // 10-row window, they start at (90,0) and (90,10) with a count of 79 columns,
                    // and at (11,0) with a count of 79 rows.
                    windowRow = n - windowSize;
                    copyRow = windowSize;
                    horizontalCount = n - windowSize - copyRow - 1;
                    verticalRow = windowSize + 1;
                    verticalCount = n - windowSize - verticalRow;
                    // top and bottom + 1 are both one-based. The call reports deflated (rows split
                    // off at the bottom) and shiftsFound (spare shifts ending at w[bottom]).
                    VE<T0>.V(wantT, wantZ, n, top, bottom + 1, windowSize, h, iloz, ihiz,
                     z, out shiftsFound, out deflated, w, h.From(windowRow, 0), horizontalCount, h.From(windowRow, copyRow),
                     verticalCount, h.From(verticalRow, 0), work, lwork);
                    bottom = bottom - deflated;

                    // shiftStart marks where those spare shifts begin in w.
                    shiftStart = bottom - shiftsFound + 1;
                    // Because && binds tighter than ||, a sweep runs either when nothing deflated,
                    // or when few rows deflated and the block is still large. With a 20-row window
                    // and nibble 14, "few" means 100 * deflated <= 280, so at most 2 rows.
                    if (deflated == 0 || 100 * deflated <= windowSize * nibble && bottom - top + 2 > System.Math.Min(minSize, maxWindow))
                    {
                        // The shift count is the smallest of maxShifts, recommendedShifts and the
                        // block size (at least 2), rounded down to even. A 3-row block gives 3,
                        // which becomes 2.
                        shiftCount = System.Math.Min(maxShifts, System.Math.Min(recommendedShifts, System.Math.Max(2, bottom - top + 1)));
                        shiftCount = shiftCount - shiftCount % 2;


                        // Exceptional shifts are used when the stall counter reaches 6, 12, and so
                        // on.
                        if (noDeflationCount % 6 == 0)
                        {

                            // ==== Exceptional shifts ====

                            shiftStart = bottom - shiftCount + 1;

                            // Shifts are filled in pairs, and both members get h[i,i] + 0.75 *
                            // cabs1(h[i,i-1]). For h[i,i] = 2 + i and h[i,i-1] = 0.4 - 0.2i, both
                            // become 2.45 + i.
                            for (i = bottom; i >= shiftStart + 1; i -= 2)
                            {
                                w[i] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Add.Invoke(h[i, i],
                                 (Extreme.Mathematics.Complex<T0>)Extreme.Mathematics.Operations<T0>.Multiply.Invoke(Extreme.Mathematics.Operations<T0>.FromDouble.Invoke(0.75), cabs1(h[i, i - 1])));
                                w[i - 1] = w[i];
                            }

                        }
                        else
                        {
                            // This branch runs when the window supplied fewer than half the needed
                            // shifts; for example, bottom 99 with shiftStart 97 gives 2, which is
                            // less than 5 for shiftCount 10.
                            if (bottom - shiftStart < shiftCount / 2)
                            {
                                shiftStart = bottom - shiftCount + 1;
                                // O receives the trailing shiftCount-square block at (shiftStart,
                                // shiftStart) and the slice at row copyRow = n - shiftCount. The
                                // next call works on that slice and writes its results into w
                                // starting at shiftStart.
                                copyRow = n - shiftCount;


                                VE<T0>.O(Extreme.Mathematics.MatrixTriangle.Both, shiftCount,
                                 shiftCount, h.From(shiftStart, shiftStart), h.From(copyRow, 0));

                                // Orders above minSize go to the overload that takes work and
                                // lwork; smaller orders go to the one without them.
                                if (shiftCount > minSize)
                                {
                                    VE<T0>.O(false, false, shiftCount, 1,
                                     shiftCount, h.From(copyRow, 0), w.From(shiftStart), 1,
                                     1, dummy, work, lwork, out shiftInfo);
                                }
                                else
                                {
                                    VE<T0>.O(false, false, shiftCount, 1,
                                     shiftCount, h.From(copyRow, 0), w.From(shiftStart),
                                     1, 1, dummy, out shiftInfo);
                                }
                                // A nonzero shiftInfo moves the start forward, so only w entries
                                // from shiftStart + shiftInfo onward count as shifts.
                                shiftStart = shiftStart + shiftInfo;


                                // ==== If the shifts still cannot be separated, then use
                                // ==== exceptional shifts. ====

                                if (shiftStart >= bottom)
                                {
                                    // The two shifts become the eigenvalues of the trailing 2x2
                                    // block. The block is first divided by the sum of its four
                                    // cabs1 values; then the shifts are halfTrace plus or minus
                                    // sqrt(-determinant), multiplied back by scale. For
                                    // [[3,1],[1,1]]: scale 6, halfTrace 1/3, determinant -2/36,
                                    // root 0.2357, giving w = 2 ± 1.414.
                                    scale = Extreme.Mathematics.Operations<T0>.Add.Invoke(Extreme.Mathematics.Operations<T0>.Add.Invoke(Extreme.Mathematics.Operations<T0>.Add.Invoke(cabs1(h[bottom - 1, bottom - 1]),
                                     cabs1(h[bottom, bottom - 1])), cabs1(h[bottom - 1, bottom])), cabs1(h[bottom, bottom]));
                                    aa = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Divide.Invoke(h[bottom - 1, bottom - 1], (Extreme.Mathematics.Complex<T0>)scale);
                                    cc = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Divide.Invoke(h[bottom, bottom - 1], (Extreme.Mathematics.Complex<T0>)scale);
                                    bb = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Divide.Invoke(h[bottom - 1, bottom], (Extreme.Mathematics.Complex<T0>)scale);
                                    dd = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Divide.Invoke(h[bottom, bottom], (Extreme.Mathematics.Complex<T0>)scale);
                                    halfTrace = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Divide.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Add.Invoke(aa, dd), (Extreme.Mathematics.Complex<T0>)
                                     Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(2));
                                    determinant = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract.Invoke(aa, halfTrace),
                                     Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract.Invoke(dd, halfTrace)), Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply.Invoke(bb, cc));
                                    root = Extreme.Mathematics.Complex<T0>.Sqrt(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate.Invoke(determinant));
                                    w[bottom - 1] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Add.Invoke(halfTrace, root), (Extreme.Mathematics.Complex<T0>)scale);
                                    w[bottom] = Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply.Invoke(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract.Invoke(halfTrace, root), (Extreme.Mathematics.Complex<T0>)scale);
                                    shiftStart = bottom - 1;
                                }
                            }
                            // Sorting runs only when there are more candidate shifts than
                            // shiftCount. The bubble sort puts larger cabs1 first and stops after
                            // a pass with no swap. The later shiftStart = bottom - shiftCount + 1
                            // then keeps the trailing, smallest-magnitude entries.
                            if (bottom - shiftStart + 1 > shiftCount)
                            {


                                // ==== Sort the shifts (helps a little) ====

                                sorted = false;

                                for (k = bottom; k >= shiftStart + 1; k--)
                                {
                                    if (sorted)
                                    {
                                        break;
                                    }
                                    sorted = true;

                                    for (i = shiftStart; i < k; i++)
                                    {
                                        if (Extreme.Mathematics.Operations<T0>.LessThan.Invoke(cabs1(w[i]), cabs1(w[i + 1])))
                                        {
                                            sorted = false;

                                            swap = w[i];
                                            w[i] = w[i + 1];
                                            w[i + 1] = swap;
                                        }
                                    }
                                }
                            }
                        }

                        // With exactly two shifts, both are set to whichever lies closer in cabs1
                        // to h[bottom,bottom]. For h[bottom,bottom] = 5 and shifts 4.9 and 1, both
                        // become 4.9.
                        if (bottom - shiftStart + 1 == 2)
                        {

                            if
                             (Extreme.Mathematics.Operations<T0>.LessThan.Invoke(cabs1(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract.Invoke(w[bottom], h[bottom, bottom])),
                             cabs1(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Subtract.Invoke(w[bottom - 1], h[bottom, bottom])))
                             )
                            {
                                w[bottom - 1] = w[bottom];
                            }
                            else
                            {
                                w[bottom] = w[bottom - 1];
                            }

                        }
                        // The shift count is trimmed to the shifts available and made even; with 7
                        // available and shiftCount 10 it becomes 6, and shiftStart becomes bottom
                        // - 5.
                        shiftCount = System.Math.Min(shiftCount, bottom - shiftStart + 1);
                        shiftCount = shiftCount - shiftCount % 2;
                        shiftStart = bottom - shiftCount + 1;

                        // The sweep's scratch slices are also cut from h. For 10 shifts and n =
                        // 100: reflectorSize 27, slices at (73,0), (30,0) and (73,27), and both
                        // counts 100 - 54 - 3 = 43. The work array is passed in through
                        // AsArray2DFrom(0, 3).
                        reflectorSize = 3 * shiftCount - 3;
                        workRow = n - reflectorSize;
                        workColumn = reflectorSize;
                        horizontalCount = n - reflectorSize - reflectorSize + -3;
                        verticalRow = reflectorSize + 3;
                        verticalCount = n - reflectorSize - verticalRow;
                        VE<T0>.O(wantT, wantZ, accumulateMode, n, top, bottom + 1, shiftCount,
                         w.From(shiftStart), h, iloz, ihiz, z,
                         work.AsArray2DFrom(0, 3), h.From(workRow, 0),
                         verticalCount, h.From(verticalRow, 0), horizontalCount, h.From(workRow, workColumn));

                    }

                    // Any deflation resets the stall counter, so exceptional shifts and window
                    // growth restart from the beginning.
                    if (deflated > 0)
                    {
                        noDeflationCount = 1;
                    }
                    else
                    {
                        noDeflationCount = noDeflationCount + 1;
                    }
                }
                // On running out of passes, info becomes the one-based index of the last row that
                // has not yet deflated; on success it stays 0.
                if (!converged)
                {
                    info = bottom + 1;
                }
            }
            // Every path that does not return early ends with the workspace size in work[0],
            // including the small-matrix path, which reports 1.
            work[0] = new Extreme.Mathematics.Complex<T0>(Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(optimalWork),
             Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(0));
        }

        /// <summary>
        /// Checks the arguments, then multiplies the part of matrix selected by matrixType by cTo /
        /// cFrom. This may take several passes, each applying one multiplier, until done is set.
        /// The product of all the multipliers equals cTo / cFrom.
        /// </summary>
        public static void O(char matrixType, int lowerBandwidth, int upperBandwidth, T0 cFrom, T0 cTo, int rows, int columns,
         Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> matrix, out int info)
        {
            info = 0;
            bool done = false;
            int type = 0;
            int j = 0;
            int k1 = 0;
            int k2 = 0;
            int k3 = 0;
            int k4 = 0;
            T0 bigNumber = Extreme.Mathematics.Operations<T0>.Zero;
            T0 fromSmall = Extreme.Mathematics.Operations<T0>.Zero;
            T0 currentFrom = Extreme.Mathematics.Operations<T0>.Zero;
            T0 toBig = Extreme.Mathematics.Operations<T0>.Zero;
            T0 currentTo = Extreme.Mathematics.Operations<T0>.Zero;
            T0 multiplier = Extreme.Mathematics.Operations<T0>.Zero;
            T0 smallNumber = Extreme.Mathematics.Operations<T0>.Zero;
            int lda = matrix.LeadingDimension;
            info = 0;
            // The character selects the storage: G general, L lower, U upper, H upper with one
            // subdiagonal, and B, Q and Z three band layouts whose column lengths are computed
            // below.
            if (matrixType == 'G')
            {
                type = 0;
            }
            else if (matrixType == 'L')
            {
                type = 1;
            }
            else if (matrixType == 'U')
            {
                type = 2;
            }
            else if (matrixType == 'H')
            {
                type = 3;
            }
            else if (matrixType == 'B')
            {
                type = 4;
            }
            else if (matrixType == 'Q')
            {
                type = 5;
            }
            else if (matrixType == 'Z')
            {
                type = 6;
            }
            else
            {
                type = -1;
            }
            // Only the first failing check sets info, as a negative argument position: -1 for the
            // type, -4 for cFrom (zero, or O reporting true), -5 for cTo, -6 for rows, -7 for
            // columns (B and Q also require a square matrix), -2 and -3 for bandwidths, and -9 for
            // the leading dimension. Bandwidths are checked only for types 4 to 6.
            if (type == -1)
            {

                info = -1;
            }
            else if
            (Extreme.Mathematics.Operations<T0>.EqualTo.Invoke(cFrom, Extreme.Mathematics.Operations<T0>.Zero) || VE<T0>.O(cFrom))
            {
                info = -4;
            }
            else if (VE<T0>.O(cTo))
            {
                info = -5;
            }
            else if (rows < 0)
            {
                info = -6;
            }
            else if (columns < 0 || type == 4 && columns != rows || type == 5 && columns != rows)
            {
                info = -7;
            }
            else
            {

                if (type <= 3)
                {
                    // Full layouts need the leading dimension to be at least max(1, rows).
                    if (lda < System.Math.Max(1, rows))
                    {
                        info = -9;
                    }
                }
                if (type >= 4)
                {
                    if (lowerBandwidth < 0 || lowerBandwidth > System.Math.Max(rows - 1, 0))
                    {
                        info = -2;
                    }
                    else if (upperBandwidth < 0 || upperBandwidth > System.Math.Max(columns - 1, 0) || (type == 4 || type == 5) && lowerBandwidth != upperBandwidth)
                    {
                        info = -3;
                    }
                    else if (type == 4 && lda < lowerBandwidth + 1 || type == 5 && lda < upperBandwidth + 1 || type == 6 && lda < 2 * lowerBandwidth + upperBandwidth + 1)
                    {
                        info = -9;
                    }
                }
            }
            // On any argument error, -info and the routine's name are passed to GG, and the matrix
            // is left untouched.
            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(AF.O(1045), -info);
                return;
            }
            // ==== Quick return if possible ====

            if (columns == 0 || rows == 0)
            {
                return;
            }
            smallNumber = VE<T0>.cc('S');
            // bigNumber is the reciprocal of smallNumber, so one pass can shift the scale by that
            // factor in either direction.
            bigNumber = Extreme.Mathematics.Operations<T0>.Divide.Invoke(Extreme.Mathematics.Operations<T0>.One, smallNumber);
            currentFrom = cFrom;
            currentTo = cTo;

            // Each pass either applies smallNumber or bigNumber and moves currentFrom or currentTo
            // one step closer together, or applies their exact ratio and stops. If smallNumber
            // were 1e-10, with cFrom = 1e15 and cTo = 1: the first pass applies 1e-10 and
            // currentFrom becomes 1e5, and the second pass applies 1 / 1e5 and stops, for a total
            // of 1e-15.
            do
            {
                fromSmall = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(currentFrom, smallNumber);

                // If multiplying by smallNumber leaves currentFrom unchanged, the ratio is taken
                // directly in this pass.
                if (Extreme.Mathematics.Operations<T0>.EqualTo.Invoke(fromSmall, currentFrom))
                {
                    multiplier = Extreme.Mathematics.Operations<T0>.Divide.Invoke(currentTo, currentFrom);
                    done = true;
                }
                else
                {
                    toBig = Extreme.Mathematics.Operations<T0>.Divide.Invoke(currentTo, bigNumber);
                    // If dividing by bigNumber leaves currentTo unchanged, currentTo itself is
                    // applied with currentFrom treated as 1, and the loop ends.
                    if (Extreme.Mathematics.Operations<T0>.EqualTo.Invoke(toBig, currentTo))
                    {
                        multiplier = currentTo;
                        done = true;
                        currentFrom = Extreme.Mathematics.Operations<T0>.One;
                    }
                    else if (Extreme.Mathematics.Operations<T0>.GreaterThan.Invoke(Extreme.Mathematics.Operations<T0>.Abs.Invoke(fromSmall), Extreme.Mathematics.Operations<T0>.Abs.Invoke(currentTo))
                        && Extreme.Mathematics.Operations<T0>.NotEqualTo.Invoke(currentTo, Extreme.Mathematics.Operations<T0>.Zero))
                    {
                        multiplier = smallNumber;
                        done = false;
                        currentFrom = fromSmall;
                    }
                    else if (Extreme.Mathematics.Operations<T0>.GreaterThan.Invoke(Extreme.Mathematics.Operations<T0>.Abs.Invoke(toBig), Extreme.Mathematics.Operations<T0>.Abs.Invoke(currentFrom)))
                    {
                        multiplier = bigNumber;
                        done = false;
                        currentTo = toBig;
                    }
                    else
                    {
                        multiplier = Extreme.Mathematics.Operations<T0>.Divide.Invoke(currentTo, currentFrom);
                        done = true;
                    }
                }

                // For the general layout, every column hands SE.O its full length of rows.
                if (type == 0)
                {
                    for (j = 0; j < columns; j++)
                    {
                        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> column = matrix.Column(j);
                        SE<T0>.O(rows, (Extreme.Mathematics.Complex<T0>)multiplier, column);
                    }
                }
                else if (type == 1)
                {
                    // For the lower layout, column j passes rows - j entries starting at row j;
                    // with rows = 4, column 2 passes rows 2 and 3.
                    for (j = 0; j < columns; j++)
                    {
                        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> column = matrix.Column(j);
                        SE<T0>.O(rows - j, (Extreme.Mathematics.Complex<T0>)multiplier, column.From(j));
                    }
                }
                else if (type == 2)
                {
                    // For the upper layout, column j passes its first min(j + 1, rows) entries.
                    for (j = 0; j < columns; j++)
                    {
                        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> column = matrix.Column(j);
                        SE<T0>.O(System.Math.Min(j + 1, rows), (Extreme.Mathematics.Complex<T0>)multiplier, column);
                    }
                }
                else if (type == 3)
                {
                    // For the H layout, one more entry per column than the upper layout is passed,
                    // namely min(j + 2, rows).
                    for (j = 0; j < columns; j++)
                    {
                        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> column = matrix.Column(j);
                        SE<T0>.O(System.Math.Min(j + 2, rows), (Extreme.Mathematics.Complex<T0>)multiplier, column);
                    }
                }
                else if (type == 4)
                {
                    // For B, column j passes min(lowerBandwidth + 1, columns - j) entries from row
                    // 0. With a bandwidth of 2 and 5 columns, the lengths are 3, 3, 3, 2, 1.
                    k3 = lowerBandwidth + 1;
                    k4 = columns + 1;
                    for (j = 0; j < columns; j++)
                    {
                        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> column = matrix.Column(j);
                        SE<T0>.O(System.Math.Min(k3, k4 - j - 1), (Extreme.Mathematics.Complex<T0>)multiplier, column);
                    }
                }
                else if (type == 5)
                {
                    // For Q, column j starts at row max(upperBandwidth - j, 0) and runs to row
                    // upperBandwidth. With a bandwidth of 2, the lengths are 1, 2, 3, 3, and so
                    // on.
                    k1 = upperBandwidth + 2;
                    k3 = upperBandwidth + 1;
                    for (j = 0; j < columns; j++)
                    {
                        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> column = matrix.Column(j);
                        SE<T0>.O(k3 - System.Math.Max(k1 - j - 1, 1) + 1, (Extreme.Mathematics.Complex<T0>)multiplier,
                         column.From(System.Math.Max(k1 - j - 1, 1) - 1));
                    }
                }
                else if (type == 6)
                {
                    // For Z, the first lowerBandwidth rows of every column are never passed. With
                    // both bandwidths 1 and rows = 4, columns 0 to 3 pass rows 2..3, 1..3, 1..3
                    // and 1..2.
                    k1 = lowerBandwidth + upperBandwidth + 2;
                    k2 = lowerBandwidth + 1;
                    k3 = 2 * lowerBandwidth + upperBandwidth + 1;
                    k4 = lowerBandwidth + upperBandwidth + rows + 1;
                    for (j = 0; j < columns; j++)
                    {
                        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> column = matrix.Column(j);
                        SE<T0>.O(System.Math.Min(k3, k4 - j - 1) - System.Math.Max(k1 - j - 1, k2) + 1,
                         (Extreme.Mathematics.Complex<T0>)multiplier, column.From(
                         System.Math.Max(k1 - j - 1, k2) - 1));
                    }
                }
            } while (!done);
        }

        /// <summary>
        /// Updates scale and sumOfSquares in place, so that scale squared times sumOfSquares grows
        /// by the sum of the squared real and imaginary parts of n entries spaced stride apart.
        /// Callers start from scale 0 and sumOfSquares 1 and chain calls to cover several vectors.
        /// </summary>
        public static void Z(int n, Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>> x, ref T0 scale, ref T0 sumOfSquares)
        {
            int index = 0;
            T0 absValue = Extreme.Mathematics.Operations<T0>.Zero;
            Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> values = x.AsArray1D();
            int stride = x.Stride;
            if (n > 0)
            {
                index = 0;
                // The stop test depends on the sign of stride, so a negative stride walks from
                // index 0 down to (n - 1) * stride.
                while (stride > 0 ? index <= (n - 1) * stride : index >= (n - 1) * stride)
                {
                    absValue = Extreme.Mathematics.Operations<T0>.Abs.Invoke(values[index].Re);
                    // A component with zero magnitude is skipped and changes nothing.
                    if (

                     Extreme.Mathematics.Operations<T0>.GreaterThan.Invoke(absValue, Extreme.Mathematics.Operations<T0>.Zero) || VE<T0>.O(absValue))
                    {
                        if

                         (Extreme.Mathematics.Operations<T0>.LessThan.Invoke(scale, absValue))
                        {
                            // A new largest component becomes the scale, and the old sum is
                            // rescaled to it. Starting from scale 0 and sum 1 with the entry 3 +
                            // 4i: the real part gives sum 1 and scale 3; the imaginary part gives
                            // 1 * (3/4)^2 + 1 = 1.5625 with scale 4, and 4 * sqrt(1.5625) = 5.
                            sumOfSquares = Extreme.Mathematics.Operations<T0>.Add.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(sumOfSquares, Extreme.Mathematics.Math<T0>.Pow(Extreme.Mathematics.Operations<T0>.Divide.Invoke(scale, absValue), 2)),
                             Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(1));
                            scale = absValue;
                        }
                        else
                        {
                            sumOfSquares = Extreme.Mathematics.Operations<T0>.Add.Invoke(sumOfSquares, Extreme.Mathematics.Math<T0>.Pow(Extreme.Mathematics.Operations<T0>.Divide.Invoke(absValue, scale), 2));
                        }
                    }
                    // The imaginary part goes through the same update as a separate value, so each
                    // complex entry counts as two reals.
                    absValue = Extreme.Mathematics.Operations<T0>.Abs.Invoke(values[index].Im);
                    if

                     (Extreme.Mathematics.Operations<T0>.GreaterThan.Invoke(absValue, Extreme.Mathematics.Operations<T0>.Zero) || VE<T0>.O(absValue))
                    {
                        if
                         (Extreme.Mathematics.Operations<T0>.LessThan.Invoke(scale, absValue))
                        {
                            sumOfSquares = Extreme.Mathematics.Operations<T0>.Add.Invoke(Extreme.Mathematics.Operations<T0>.Multiply.Invoke(sumOfSquares, Extreme.Mathematics.Math<T0>.Pow(Extreme.Mathematics.Operations<T0>.Divide.Invoke(scale, absValue), 2)),
                             Extreme.Mathematics.Operations<T0>.FromInt32.Invoke(1));
                            scale = absValue;
                        }
                        else
                        {

                            sumOfSquares = Extreme.Mathematics.Operations<T0>.Add.Invoke(sumOfSquares, Extreme.Mathematics.Math<T0>.Pow(Extreme.Mathematics.Operations<T0>.Divide.Invoke(absValue, scale), 2));
                        }
                    }
                    index = index + stride;
                }
            }
        }

        /// <summary>
        /// Returns the norm of the rows-by-columns matrix selected by norm. An empty matrix, or a
        /// norm kind not matched below, yields zero. Only the infinity norm uses work, which must
        /// hold at least rows entries.
        /// </summary>
        public static T0 O(Extreme.Mathematics.MatrixNorm norm, int rows, int columns,
         Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> matrix,
         Extreme.Collections.Array1D<T0> work)
        {
            int i = 0;
            int j = 0;
            T0 scale = Extreme.Mathematics.Operations<T0>.Zero;
            T0 sum = Extreme.Mathematics.Operations<T0>.Zero;
            T0 value = Extreme.Mathematics.Operations<T0>.Zero;
            T0 temp = Extreme.Mathematics.Operations<T0>.Zero;
            if (System.Math.Min(rows, columns) == 0)
            {
                value = Extreme.Mathematics.Operations<T0>.Zero;
            }
            else if (norm == Extreme.Mathematics.MatrixNorm.MaximumNorm)
            {
                value = Extreme.Mathematics.Operations<T0>.Zero;

                for (j = 0; j < columns; j++)
                {
                    Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> column = matrix.Column(j);
                    for (i = 0; i < rows; i++)
                    {
                        temp = Extreme.Mathematics.Complex<T0>.Abs(column[i]);
                        // Keeps the largest modulus over all entries; a value for which O reports
                        // true replaces the running result.
                        if (Extreme.Mathematics.Operations<T0>.LessThan.Invoke(value, temp) || VE<T0>.O(temp))
                        {
                            value = temp;
                        }
                    }
                }
            }
            else if (norm == Extreme.Mathematics.MatrixNorm.OneNorm)
            {
                value = Extreme.Mathematics.Operations<T0>.Zero;

                // The one norm is the largest column sum of moduli; [[1, 2], [3, 4]] gives max(4,
                // 6) = 6.
                for (j = 0; j < columns; j++)
                {
                    Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> column = matrix.Column(j);
                    sum = Extreme.Mathematics.Operations<T0>.Zero;

                    for (i = 0; i < rows; i++)
                    {
                        sum = Extreme.Mathematics.Operations<T0>.Add.Invoke(sum, Extreme.Mathematics.Complex<T0>.Abs(column[i]));
                    }
                    if (Extreme.Mathematics.Operations<T0>.LessThan.Invoke(value, sum) || VE<T0>.O(sum))
                    {
                        value = sum;
                    }
                }
            }
            else if (norm == Extreme.Mathematics.MatrixNorm.InfinityNorm)
            {
                // Row sums are added onto work[i], so work must start at zero; the call before the
                // loop receives rows and zero for that purpose. For [[1, 2], [3, 4]], the sums are
                // 3 and 7, so the result is 7.
                Extreme.TIB.O<T0>(rows, Extreme.Mathematics.Operations<T0>.Zero, work);

                for (j = 0; j < columns; j++)
                {
                    Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> column = matrix.Column(j);

                    for (i = 0; i < rows; i++)
                    {
                        work[i] = Extreme.Mathematics.Operations<T0>.Add.Invoke(work[i], Extreme.Mathematics.Complex<T0>.Abs(column[i]));
                    }
                }
                value = Extreme.Mathematics.Operations<T0>.Zero;

                for (i = 0; i < rows; i++)
                {
                    temp = work[i];
                    if (Extreme.Mathematics.Operations<T0>.LessThan.Invoke(value, temp) || VE<T0>.O(temp))
                    {
                        value = temp;
                    }
                }
            }
            else if (norm == Extreme.Mathematics.MatrixNorm.FrobeniusNorm)
            {
                // Starting from scale 0 and sum 1 lets the first nonzero entry set the scale. Each
                // column extends the same running pair, and the result scale * sqrt(sum) for
                // entries 3 and 4i is 5.
                scale = Extreme.Mathematics.Operations<T0>.Zero;
                sum = Extreme.Mathematics.Operations<T0>.One;

                for (j = 0; j < columns; j++)
                {
                    VE<T0>.Z(rows, (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)matrix.Column(j), ref scale, ref sum);
                }
                value = Extreme.Mathematics.Operations<T0>.Multiply.Invoke(scale, Extreme.Mathematics.Operations<T0>.Sqrt.Invoke(sum));
            }
            return value;
        }

    }
}
