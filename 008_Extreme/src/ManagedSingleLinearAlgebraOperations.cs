/*
 * Single-precision BLAS-style kernels for vectors, matrix-vector products and matrix-matrix
 * products, written in managed code as overrides of ManagedLinearAlgebraOperationsOfSingle.
 * Vectors arrive as ArraySlice<float> views with an offset and a stride. Matrices arrive as
 * column-major Array2D<float>. Most vector kernels test for a stride of 1 and hand contiguous data
 * to the Algorithms overloads that take Array1D, and fall back to the strided overloads otherwise.
 * Matrix kernels work one column at a time on top of the Algorithms scale-and-add and dot-product
 * primitives, and the public entry points dispatch on the triangle, transpose and diagonal flags
 * to static helpers. Every operation overwrites its output argument in place, and each triangular
 * routine picks its loop direction so that every value is read before it is overwritten.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    /// <summary>
    /// Declares no fields of its own; the two constants serve only the rescaling steps of
    /// CreateModifiedGivensRotation.
    /// </summary>
    internal class ManagedSingleLinearAlgebraOperations : ManagedLinearAlgebraOperationsOfSingle
    {
        /// <summary>
        /// Factor applied to x1 and to the matching H entries each time d1 or d2 is scaled down in
        /// CreateModifiedGivensRotation.
        /// </summary>
        const float TinyNumber = 4096f;
        /// <summary>
        /// In CreateModifiedGivensRotation this is both the upper bound that |d1| and |d2| must
        /// stay below and the factor by which a too-small d1 or d2 is multiplied.
        /// </summary>
        const float HugeNumber = 16777216;

        #region Constructors

        public ManagedSingleLinearAlgebraOperations()
            : base(false)
        {
        }

        #endregion


        #region Level-1 BLAS operations

        /// <summary>
        /// Scales the first n elements of x by alpha in place. With a stride of 1, x is viewed as a
        /// dense Array1D starting at its offset so the contiguous overload runs; any other stride
        /// goes through the slice overload.
        /// </summary>
        public override void MultiplyInPlace(int n, float alpha, ArraySlice<float> x)
        {
            if (x.Stride == 1)
                Algorithms.MultiplyInPlace(n, alpha, x.AsArray1D());
            else
                Algorithms.MultiplyInPlace(n, alpha, x);
        }

        /// <summary>
        /// Computes y := y + alpha*x over n elements and picks one of four Algorithms paths from
        /// the two strides. When x is contiguous, alpha == 1 becomes a plain addition and alpha ==
        /// 0 leaves y untouched. When x is strided, the alpha == 1 case is still split off as an
        /// addition.
        /// </summary>
        public override void MultiplyAndAddInPlace(int n, float alpha, ArraySlice<float> x, ArraySlice<float> y)
        {
            if (x.Stride == 1)
            {
                if (y.Stride == 1)
                {
                    if (alpha == 1.0f)
                    {
                        // When both slices are contiguous and alpha is 1, the raw arrays and
                        // offsets are passed directly, so no Array1D views are created.
                        Algorithms.AddInPlace(n, y.Values, y.Offset, x.Values, x.Offset);
                    }
                    else if (alpha != 0)
                    {
                        var x1 = x.AsArray1D();
                        var y1 = y.AsArray1D();

                        Algorithms.ScaleAndAddInPlace(n, y1, alpha, x1);
                    }
                }
                else
                {
                    // Only x can be viewed as dense here. y keeps its stride, so the mixed
                    // overloads take the strided destination first.
                    var x1 = x.AsArray1D();

                    if (alpha == 1.0f)
                    {
                        Algorithms.AddInPlace(n, y, x1);
                    }
                    else if (alpha != 0)
                    {
                        Algorithms.MultiplyAndAddInPlace(n, y, alpha, x1);
                    }
                }
            }
            else
            {
                if (y.Stride == 1)
                {
                    var y1 = y.AsArray1D();

                    if (alpha == 1.0f)
                    {
                        Algorithms.AddInPlace(n, y1, x);
                    }
                    else
                    {
                        Algorithms.ScaleAndAddInPlace(n, y1, alpha, x);
                    }
                }
                else
                {
                    if (alpha == 1.0f)
                    {
                        Algorithms.AddInPlace(n, y, x);
                    }
                    else
                    {
                        Algorithms.MultiplyAndAddInPlace(n, y, alpha, x);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the sum of x[i]*y[i] for i &lt; n. A dot product is symmetric, so when only one
        /// slice has stride 1 the strided slice is passed first and the dense one second in both
        /// mixed cases, and a single mixed overload serves both orders.
        /// </summary>
        public override float DotProduct(int n, ArraySlice<float> x, ArraySlice<float> y)
        {
            if (x.Stride == 1)
            {
                var x1 = x.AsArray1D();

                if (y.Stride == 1)
                {
                    var y1 = y.AsArray1D();
                    return Algorithms.DotProduct(n, x1, y1);
                }
                else
                {
                    return Algorithms.DotProduct(n, y, x1);
                }
            }
            else
            {
                if (y.Stride == 1)
                {
                    var y1 = y.AsArray1D();
                    return Algorithms.DotProduct(n, x, y1);
                }
                else
                {
                    return Algorithms.DotProduct(n, x, y);
                }
            }
        }

        /// <summary>
        /// Exchanges the first n elements of x and y in place. The index-counter loop runs only
        /// when both strides are 1; any other combination walks each slice by its own stride.
        /// </summary>
        public override void Swap(int n, ArraySlice<float> x, ArraySlice<float> y)
        {
            // Dereference arrays for performance
            var X = x.Values;
            var Y = y.Values;

            if (x.Stride == 1 && y.Stride == 1)
            {
                // ia1 counts up from -n to 0, and ix and iy are pre-offset by n, so ix + ia1 walks
                // x.Offset through x.Offset + n - 1. Example: n = 3 and x.Offset = 5 give ix = 8
                // and the indices 5, 6, 7. With n = 0 the loop body never runs.
                int ia1 = -n;
                var ix = x.Offset - ia1;
                var iy = y.Offset - ia1;
                while (ia1 != 0)
                {
                    float t1 = X[ix + ia1];
                    float t2 = Y[iy + ia1];

                    X[ix + ia1] = t2;
                    Y[iy + ia1] = t1;

                    ia1++;
                }
            }
            else
            {
                // Code for unequal increments or equal increments
                // not equal to 1
                int stridey = y.Stride;
                // The loop ends when iy reaches this one-past-the-end index, so y's stride alone
                // decides when to stop, while x advances by its own stride in step. Example:
                // y.Offset 2, stride 3 and n 4 give 14, after touching 2, 5, 8 and 11.
                int ponePastY = y.Offset + n * stridey;
                int ix = x.Offset;
                int stridex = x.Stride;

                int iy = y.Offset;
                while (iy != ponePastY)
                {
                    var temp = X[ix];
                    var temp2 = Y[iy];

                    X[ix] = temp2;
                    Y[iy] = temp;

                    ix += stridex;
                    iy += stridey;
                }
            }
        }

        /// <summary>
        /// Copies n elements from x into y and uses the dense Array1D view for whichever side has
        /// stride 1. Unlike DotProduct, source and destination can't trade places, so each of the
        /// four stride combinations calls its own overload.
        /// </summary>
        public override void Copy(int n, ArraySlice<float> x, ArraySlice<float> y)
        {
            if (x.Stride == 1)
            {
                var x1 = x.AsArray1D();

                if (y.Stride == 1)
                {
                    var y1 = y.AsArray1D();
                    Algorithms.Copy(n, x1, y1);
                }
                else
                {
                    Algorithms.Copy(n, x1, y);
                }
            }
            else
            {
                if (y.Stride == 1)
                {
                    var y1 = y.AsArray1D();
                    Algorithms.Copy(n, x, y1);
                }
                else
                {
                    Algorithms.Copy(n, x, y);
                }
            }
        }

        /// <summary>
        /// Returns the Euclidean length of the first n elements. An n below 1 gives 0, and n == 1
        /// returns |x[0]| without the helper call. Otherwise the result is formed as scale *
        /// sqrt(sumOfSquares), so the pair filled in by the call, which starts at scale 1 and sum
        /// 0, stands for a squared norm of scale² · sumOfSquares.
        /// </summary>
        public override float TwoNorm(int n, ArraySlice<float> x)
        {
            float norm = 0;
            float scale = 0;

            float sumOfSquares = 0;
            if (n < 1)
            {
                norm = 0;
            }
            else if (n == 1)
            {
                norm = (float)Math.Abs(x[0]);
            }
            else
            {
                scale = (float)1.0;
                sumOfSquares = (float)0.0;

                FUB.Z(n, x, ref scale, ref sumOfSquares);

                // Example: scale 1e20 and sumOfSquares 2 give about 1.414e20. Squaring 1e20
                // directly would give 1e40, which is past the float range that ends near 3.4e38.
                norm = scale * (float)Math.Sqrt(sumOfSquares);
            }

            return norm;
        }

        /// <summary>
        /// Sums the absolute values of the first n elements through the slice indexer, with no
        /// stride branch, and n &lt;= 0 returns 0. The sum is accumulated in float, so long vectors
        /// lose low-order bits.
        /// </summary>
        public override float OneNorm(int n, ArraySlice<float> x)
        {
            float norm = 0;
            for (int i = 0; i < n; i++)
            {
                norm += (float)Math.Abs(x[i]);
            }
            return norm;
        }

        /// <summary>
        /// Returns the zero-based position within the slice, not an array index, of the first
        /// element with the largest absolute value. An element replaces the current best only when
        /// it is strictly larger, so ties keep the earliest one, and empty or all-zero input
        /// returns 0. Example: absolute values 1, 3, 3 give 1.
        /// </summary>
        public override Int32 AbsoluteMaxIndex(int n, ArraySlice<float> x)
        {
            float maxAbsValue = 0;
            int indexMaxAbsValue = 0;

            float[] arrayValues = x.Values;
            int offset = x.Offset;

            if (x.Stride == 1)
            {
                for (int i = 0; i < n; i++)
                {
                    float tempValue = (float)Math.Abs(arrayValues[offset + i]);
                    // The test is written as a negated <= instead of >. The two agree on ordinary
                    // numbers, but the negated form also takes a NaN entry, because every
                    // comparison with NaN is false.
                    if (!(tempValue <= maxAbsValue))
                    {
                        indexMaxAbsValue = i;
                        maxAbsValue = tempValue;
                    }
                }
            }
            else
            {
                // index tracks the array position while i counts logical elements, and i is what
                // gets returned.
                int index = offset;
                int stride = x.Stride;

                for (int i = 0; i < n; i++)
                {
                    float tempValue = (float)Math.Abs(arrayValues[index]);
                    if (!(tempValue <= maxAbsValue))
                    {
                        indexMaxAbsValue = i;
                        maxAbsValue = tempValue;
                    }
                    index += stride;
                }
            }

            return indexMaxAbsValue;
        }

        /// <summary>
        /// Builds a plane rotation (c, s) that maps (a, b) to (r, 0), returns r in a and returns
        /// one reconstruction value z in b. Dividing by scale = |a| + |b| before squaring keeps aa2
        /// and bb2 at most 1 in magnitude, so the squares can't overflow. r takes the sign of
        /// whichever input is larger in magnitude.
        /// </summary>
        public override void CreateGivensRotation(ref float a, ref float b, ref float c, ref float s)
        {
            float roe, scale, z, r;

            float absA = (float)Math.Abs(a);
            float absB = (float)Math.Abs(b);
            // roe is the input with the larger magnitude. On a tie, |a| == |b|, the comparison is
            // false and b is chosen.
            roe = absA > absB ? a : b;
            scale = absA + absB;
            if (scale != 0f)
            {
                float aa2 = a / scale;
                float bb2 = b / scale;

                if (roe < 0f)
                {
                    r = -scale * (float)Math.Sqrt(aa2 * aa2 + bb2 * bb2);
                }
                else
                {
                    r = scale * (float)Math.Sqrt(aa2 * aa2 + bb2 * bb2);
                }

                // Worked example: a = 3 and b = 4 give roe = 4, scale = 7, r = 5, c = 0.6 and s =
                // 0.8. Since |b| >= |a| and c != 0, z = 1/c ≈ 1.667, so on return a = 5 and b ≈
                // 1.667.
                c = a / r;
                s = b / r;
                // z encodes the rotation in one number. It is s when |a| > |b|, 1/c when |b| >=
                // |a| and c != 0, and stays 1 when c == 0, which happens when a is 0.
                z = 1f;
                if (absA > absB)
                {
                    z = s;
                }
                if (absB >= absA && c != 0)
                {
                    z = 1f / c;
                }
            }
            else
            {
                // Both inputs are zero: the result is the identity rotation, c = 1 and s = 0, with
                // r and z set to zero.
                c = 1f;
                z = s = r = 0f;
            }
            a = r;
            b = z;
        }

        /// <summary>
        /// Applies the rotation to each pair, x := c*x + s*y and y := c*y - s*x, both computed from
        /// the values read before either write. Example: c = 0.6, s = 0.8, x = 3 and y = 4 give x =
        /// 5 and y = 0. The indexing matches Swap: a counter from -n to 0 in the contiguous case,
        /// otherwise a walk that ends at y's one-past-the-end index.
        /// </summary>
        public override void Rotate(int n, ArraySlice<float> x, ArraySlice<float> y, float c, float s)
        {
            float[] X = x.Values;
            float[] Y = y.Values;

            if (x.Stride == 1 && y.Stride == 1)
            {
                int ia1 = -n;
                var ix = x.Offset - ia1;
                var iy = y.Offset - ia1;
                while (ia1 != 0)
                {
                    float temp = X[ix + ia1];
                    float temp2 = Y[iy + ia1];
                    X[ix + ia1] = c * temp + s * temp2;
                    Y[iy + ia1] = c * temp2 - s * temp;
                    ia1++;
                }
            }
            else
            {
                int stridey = y.Stride;
                int ponePastY = y.Offset + n * stridey;
                int ix = x.Offset;
                int stridex = x.Stride;
                int iy = y.Offset;
                while (iy != ponePastY)
                {
                    float temp = X[ix];
                    float temp2 = Y[iy];
                    X[ix] = c * temp + s * temp2;
                    Y[iy] = c * temp2 - s * temp;
                    ix += stridex;
                    iy += stridey;
                }
            }
        }


        /// <summary>
        /// Builds a scaled transform H that, applied to (x1, y1), leaves a zero second component.
        /// It updates d1, d2 and x1 in place and writes H into param. param[0] is a flag: -1 means
        /// param[1..4] hold h11, h21, h12, h22. A flag of 0 implies h11 = h22 = 1, and only
        /// param[2] and param[3] are written. A flag of 1 implies h21 = -1 and h12 = 1, and only
        /// param[1] and param[4] are written. A flag of -2 means identity. param needs five
        /// elements.
        /// </summary>
        public override void CreateModifiedGivensRotation(ref float d1, ref float d2, ref float x1, float y1, float[] param)
        {
            float u = 0.0f;
            float h11, h12, h21, h22;
            h22 = h21 = h12 = h11 = u;
            float p2, p1;

            int flag;

            // A negative d1 is rejected: d1, d2 and x1 are zeroed, and flag -1 is returned with an
            // all-zero H.
            if (d1 < 0)
            {
                // GO ZERO-H-D-AND-X1..
                param[0] = -1.0f;
                param[1] = param[2] = param[3] = param[4] = 0f;
                d1 = d2 = x1 = 0.0f;
                return;
            }

            // p2 == 0, meaning d2 or y1 is zero, leaves nothing to eliminate. Flag -2 marks the
            // identity, and d1, d2, x1 and param[1..4] are left as they were.
            p2 = d2 * y1;
            if (p2 == 0)
            {
                param[0] = -2;
                return;
            }

            p1 = d1 * x1;
            float q2 = p2 * y1;
            float q1;

            // Compares |d1*x1*x1| with |d2*y1*y1|. The larger weighted square picks the form: flag
            // 0 keeps a unit diagonal, and flag 1 keeps the unit off-diagonal pair.
            if ((float)Math.Abs(p1 * x1) > (float)Math.Abs(q2))
            {
                // Worked example: d1 = d2 = 1, x1 = 2 and y1 = 1 give p2 = 1, p1 = 2 and q2 = 1,
                // so this branch runs. It sets h21 = -0.5, h12 = 0.5 and udiv = 1.25, then d1 = d2
                // = 0.8 and x1 = 2.5. Applying H to (2, 1) gives x = 2 + 0.5 = 2.5 and y = -1 + 1
                // = 0.
                h21 = -y1 / x1;
                h12 = p2 / p1;

                var udiv = 1.0f - h12 * h21;

                // A udiv of zero or less is handled like a negative d1: all outputs are zeroed and
                // flag -1 is returned.
                if (udiv <= 0f)
                {
                    param[0] = -1.0f;
                    param[1] = param[2] = param[3] = param[4] = 0f;
                    d1 = d2 = x1 = 0f;
                    return;
                }
                flag = 0;
                d1 = d1 / udiv;
                d2 = d2 / udiv;
                x1 = x1 * udiv;
            }
            else
            {
                // A negative q2 here comes from a negative d2 and is rejected the same way.
                // Otherwise q2 > 0 and p1*x1 >= 0, so u = 1 + h11*h22 is at least 1.
                if (q2 < 0f)
                {
                    // go zero-h-d-and-x1...
                    param[0] = -1f;
                    param[1] = param[2] = param[3] = param[4] = 0f;
                    d1 = d2 = x1 = 0f;
                    return;
                }
                flag = 1;
                h11 = p1 / p2;
                h22 = x1 / y1;
                u = 1.0f + h11 * h22;
                // The weights trade places: the new d1 comes from the old d2 and the new d2 from
                // the old d1, each divided by u. q1 holds the new d1 so that the old d1 is still
                // available for d2, and x1 becomes y1*u.
                q1 = d2 / u;
                d2 = d1 / u;
                d1 = q1;
                x1 = y1 * u;
            }

            // CHECK-RESCALE-U..

            if (d1 <= 5.9604645e-08f)
            {
                // d1 is kept between the two thresholds. A nonzero d1 at or below the lower one is
                // scaled up in a loop. A d1 of exactly 0 is left alone, since no scaling can lift
                // it.
                if (d1 != 0f)
                {
                    // GO SCALE-H-D-AND-X1..
                    if (flag == 0)
                    {
                        // Rescaling changes entries that an implied form doesn't store, so those
                        // entries are made explicit first: flag 0 fills its unit diagonal and flag
                        // 1 its -1 and 1. The flag then becomes -1 so that all four entries are
                        // written out at the end.
                        h11 = 1f;
                        h22 = 1f;
                        flag = -1;
                    }
                    else if (flag > 0f)
                    {
                        h21 = -1f;
                        h12 = 1f;
                        flag = -1;
                    }

                    // d1 is multiplied by HugeNumber while x1 and the first-row entries h11 and
                    // h12 are multiplied by the small factor. The loop repeats until d1 is above
                    // the lower threshold.
                    do
                    {
                        d1 = d1 * HugeNumber;
                        x1 = x1 * 0.00024414062f;
                        h11 *= 0.00024414062f;
                        h12 *= 0.00024414062f;
                    }
                    while (d1 <= 5.9604645e-08f);
                }
            }
            else if (d1 >= HugeNumber)
            {
                // A d1 at or above HugeNumber is scaled down the same way, with x1, h11 and h12
                // multiplied by TinyNumber in each step.
                if (flag == 0)
                {
                    h11 = 1f;
                    h22 = 1f;
                    flag = -1;
                }
                else if (flag > 0f)
                {
                    h21 = -1f;
                    h12 = 1f;
                    flag = -1;
                }
                do
                {
                    d1 = d1 * 5.9604645e-08f;
                    x1 = x1 * TinyNumber;
                    h11 *= TinyNumber;
                    h12 *= TinyNumber;
                }
                while (d1 >= HugeNumber);
            }

            // CHECK-RE-SCALE-U2...

            float dub;

            // d2 gets the same treatment on its magnitude but scales the second-row entries h21
            // and h22. x1 belongs to the first row and isn't touched here. Since d2 may be
            // negative at this point, its sign picks the loop below.
            if ((dub = (float)Math.Abs(d2)) <= 5.9604645e-08f)
            {
                if (d2 != 0f)
                {
                    if (flag == 0)
                    {
                        h11 = 1f;
                        h22 = 1f;
                        flag = -1;
                    }
                    else if (flag > 0f)
                    {
                        h21 = -1f;
                        h12 = 1f;
                        flag = -1;
                    }
                    // The two loops differ only in their stopping test, which compares d2 with the
                    // bound of its own sign.
                    if (d2 > 0f)
                    {
                        do
                        {
                            d2 = d2 * HugeNumber;
                            h21 *= 0.00024414062f;
                            h22 *= 0.00024414062f;
                        }
                        while (d2 <= 5.9604645e-08f);
                    }
                    else
                    {
                        do
                        {
                            d2 = d2 * HugeNumber;
                            h21 *= 0.00024414062f;
                            h22 *= 0.00024414062f;
                        }
                        while (d2 >= -5.9604645e-08f);
                    }
                }
            }
            else if (dub >= HugeNumber)
            {
                if (flag == 0)
                {
                    h11 = 1f;
                    h22 = 1f;
                    flag = -1;
                }
                else if (flag > 0f)
                {
                    h21 = -1f;
                    h12 = 1f;
                    flag = -1;
                }
                if (d2 > 0f)
                {
                    do
                    {
                        d2 = d2 * 5.9604645e-08f;
                        h21 *= TinyNumber;
                        h22 *= TinyNumber;
                    }
                    while (d2 >= HugeNumber);
                }
                else
                {
                    do
                    {
                        d2 = d2 * 5.9604645e-08f;
                        h21 *= TinyNumber;
                        h22 *= TinyNumber;
                    }
                    while (d2 <= -HugeNumber);
                }
            }

            // Only the entries the flag doesn't imply are stored. After any rescaling the flag is
            // -1 and all four entries are written.
            param[0] = flag;

            if (flag < 0f)
            {
                param[1] = h11;
                param[2] = h21;
                param[3] = h12;
                param[4] = h22;
            }
            else if (flag == 0f)
            {
                param[2] = h21;
                param[3] = h12;
            }
            else
            {
                param[1] = h11;
                param[4] = h22;
            }
        }

        /// <summary>
        /// Applies an H in the param layout of CreateModifiedGivensRotation to n pairs: x := h11*x
        /// + h12*y and y := h21*x + h22*y, with the implied entries of flags 0 and 1 written as
        /// constants. Nothing changes when n &lt;= 0, when the flag is -2, or when param[0] holds
        /// any value other than -1, 0 or 1.
        /// </summary>
        public override void ApplyModifiedGivensRotation(int n, ArraySlice<float> x, ArraySlice<float> y, float[] param)
        {
            if (n > 0)
            {
                if (param[0] != -2)
                {
                    if (param[0] == -1)
                    {
                        float h11 = param[1];
                        float h21 = param[2];
                        float h12 = param[3];
                        float h22 = param[4];

                        for (int i = 0; i < n; i++)
                        {
                            // Both old values are read before either write, because each new value
                            // needs both of them.
                            float w = x[i];
                            float z = y[i];
                            x[i] = w * h11 + z * h12;
                            y[i] = w * h21 + z * h22;
                        }
                        return;
                    }
                    else if (param[0] == 0)
                    {
                        float h21 = param[2];
                        float h12 = param[3];

                        for (int i = 0; i < n; i++)
                        {
                            var w = x[i];
                            var z = y[i];
                            x[i] = w + z * h12;
                            y[i] = w * h21 + z;
                        }
                        return;
                    }
                    else if (param[0] == 1)
                    {
                        float h11 = param[1];
                        float h22 = param[4];

                        for (int i = 0; i < n; i++)
                        {
                            float w = x[i];
                            float z = y[i];
                            x[i] = w * h11 + z;
                            // Flag 1 implies h12 = 1 and h21 = -1, which gives x := h11*x + y and
                            // y := h22*y - x.
                            y[i] = h22 * z - w;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Matrix-vector form y := alpha*op(A)*x + beta*y, with A stored m by n. alpha == 0 only
        /// scales y by beta, over m entries without a transpose and over n with one, since that is
        /// the length of y. alpha == 1 goes to the MTB overload that takes no alpha argument.
        /// </summary>
        public override void MultiplyAndAddInPlace(
            TransposeOperation transA,
            int m, int n,
            float alpha, Array2D<float> a,
            ArraySlice<float> x,
            float beta,
            ArraySlice<float> y)
        {
            if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency)
            {
                if (alpha == 0)
                    Algorithms.MultiplyInPlace(m, beta, y);
                else if (alpha == 1.0f)
                    MTB.O(m, n, a, x, beta, y);
                else
                    MTB.O(m, n, alpha, a, x, beta, y);
            }
            else
            {
                if (alpha == 0)
                    Algorithms.MultiplyInPlace(n, beta, y);
                else if (alpha == 1.0f)
                    MTB.AB(m, n, a, x, beta, y);
                else
                    MTB.AB(m, n, alpha, a, x, beta, y);
            }
        }


        /// <summary>
        /// Computes x := op(A)*x for an n by n triangular A, with the triangle, transpose and
        /// diagonal flags choosing one of eight helpers. Any diag other than NonUnit is taken as a
        /// unit diagonal that the helpers never read. Any transA other than the two no-transpose
        /// values is handled as a transpose.
        /// </summary>
        public override void TriangularMultiplyInPlace(
            MatrixTriangle storedTriangle, TransposeOperation transA,
            MatrixDiagonal diag, int n, Array2D<float> a, ArraySlice<float> x)
        {
            if (storedTriangle == MatrixTriangle.Upper)
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency)
                {
                    if (diag == MatrixDiagonal.NonUnit)
                        TriangularUpperMultiplyInPlace(n, a, x);
                    else
                        TriangularUpperUnitMultiplyInPlace(n, a, x);
                }
                else
                {
                    if (diag == MatrixDiagonal.NonUnit)
                        TriangularUpperTransposeMultiplyInPlace(n, a, x);
                    else
                        TriangularUpperUnitTransposeMultiplyInPlace(n, a, x);
                }
            }
            else
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency)
                {
                    if (diag == MatrixDiagonal.NonUnit)
                        TriangularLowerMultiplyInPlace(n, a, x);
                    else
                        TriangularLowerUnitMultiplyInPlace(n, a, x);
                }
                else
                {
                    if (diag == MatrixDiagonal.NonUnit)
                        TriangularLowerTransposeMultiplyInPlace(n, a, x);
                    else
                        TriangularLowerUnitTransposeMultiplyInPlace(n, a, x);
                }
            }
        }

        /// <summary>
        /// Column sweep for an upper triangular A. For each column i in ascending order, x[i],
        /// still original, is added times A[0..i-1, i] into x[0..i-1] and then scaled by A[i, i].
        /// Ascending order works because column i writes only above row i. Example: A = [[1, 2],
        /// [0, 3]] and x = (4, 5): i = 0 leaves x0 = 4, then i = 1 adds 5*2 to give x0 = 14 and
        /// sets x1 = 15.
        /// </summary>
        static void TriangularUpperMultiplyInPlace(int n, Array2D<float> a, ArraySlice<float> x)
        {
            // Form  x := A*x.

            if (x.Stride == 1)
            {
                // A stride of 1 allows a dense Array1D view over the slice's array starting at its
                // offset, so the contiguous Algorithms overloads can run. The strided branch does
                // the same arithmetic through the slice.
                var x1 = new Array1D<float>(x.Values, x.Offset);

                for (int i = 0; i < n; i++)
                {
                    var ai = a.Column(i);
                    // The destination x1 comes first, then the scale x1[i], then column i. With i
                    // = 0 the length is 0 and only the diagonal scaling happens.
                    Algorithms.MultiplyAndAddInPlace(i, x1.Values, x1.Offset, x1[i], ai.Values, ai.Offset);
                    x1[i] *= ai[i];
                }
            }
            else
            {
                for (int i = 0; i < n; i++)
                {
                    var ai = a.Column(i);
                    Algorithms.MultiplyAndAddInPlace(i, x, x[i], ai);
                    x[i] = x[i] * ai[i];
                }
            }
        }

        /// <summary>
        /// The same sweep with an implied unit diagonal, so nothing scales x[i]. Column 0 is
        /// skipped because it has no entries above the diagonal.
        /// </summary>
        static void TriangularUpperUnitMultiplyInPlace(int n, Array2D<float> a, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                var x1 = new Array1D<float>(x.Values, x.Offset);

                for (int i = 1; i < n; i++)
                {
                    Algorithms.ScaleAndAddInPlace(i, x1, x1[i], a.Column(i));
                }
            }
            else
            {
                for (int i = 1; i < n; i++)
                {
                    Algorithms.MultiplyAndAddInPlace(i, x, x[i], a.Column(i));
                }
            }
        }


        /// <summary>
        /// Row j of A^T x depends on x[0..j], so rows are rewritten from the bottom up. Each dot
        /// product still reads the original x[0..j-1]. The length n-i+1 includes the diagonal.
        /// </summary>
        static void TriangularUpperTransposeMultiplyInPlace(int n, Array2D<float> a, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                var x1 = new Array1D<float>(x.Values, x.Offset);
                for (int i = 1; i <= n; i++)
                {
                    // Example with n = 3: i = 1 rewrites x[2] from x[0..2] and column 2, i = 2
                    // rewrites x[1] from x[0..1], and i = 3 sets x[0] to x[0]*A[0, 0].
                    x1[n - i] = Algorithms.DotProduct(n - i + 1, x1, a.Column(n - i));
                }
            }
            else
            {
                for (int i = 1; i <= n; i++)
                {
                    x[n - i] = Algorithms.DotProduct(n - i + 1, x, a.Column(n - i));
                }
            }
        }

        /// <summary>
        /// Runs bottom-up like the non-unit version, so the dot product for x[n-i] reads only lower
        /// indices, which are still unchanged.
        /// </summary>
        static void TriangularUpperUnitTransposeMultiplyInPlace(int n, Array2D<float> a, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                var x1 = new Array1D<float>(x.Values, x.Offset);

                // The dot product of length n-i stops before the diagonal, and the unit diagonal
                // adds the original x[n-i].
                for (int i = 1; i <= n; i++)
                {
                    x1[n - i] += Algorithms.DotProduct(n - i, x1, a.Column(n - i));
                }
            }
            else
            {
                for (int i = 1; i <= n; i++)
                {
                    x[n - i] += Algorithms.DotProduct(n - i, x, a.Column(n - i));
                }
            }
        }


        /// <summary>
        /// Lower triangular x := A*x as a column sweep from the last column to the first. x[j] is
        /// added times A[j+1.., j] into x[j+1..] and then scaled by A[j, j]. Descending order is
        /// needed because column j writes only below row j, while x[j] must still hold its original
        /// value when it is used. The length i - 1 = n - j - 1 covers exactly the rows below the
        /// diagonal.
        /// </summary>
        static void TriangularLowerMultiplyInPlace(int n, Array2D<float> a, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                var x1 = new Array1D<float>(x.Values, x.Offset);

                for (int i = 1; i <= n; i++)
                {
                    var j = n - i;
                    var column = a.Column(j);
                    Algorithms.ScaleAndAddInPlace(i - 1, x1.From(j + 1), x1[j], column.From(j + 1));
                    x1[j] *= column[j];
                }
            }
            else
            {
                for (int i = 1; i <= n; i++)
                {
                    var j = n - i;
                    var column = a.Column(j);
                    Algorithms.MultiplyAndAddInPlace(i - 1, x.From(j + 1), x[j], column.From(j + 1));
                    x[j] *= column[j];
                }
            }
        }

        /// <summary>
        /// Unit-diagonal version: it starts at i = 2, since the last column has nothing below its
        /// diagonal, and it never scales x[j].
        /// </summary>
        static void TriangularLowerUnitMultiplyInPlace(int n, Array2D<float> a, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                var x1 = new Array1D<float>(x.Values, x.Offset);
                for (int i = 2; i <= n; i++)
                {
                    var j = n - i;
                    var column = a.Column(j);
                    Algorithms.ScaleAndAddInPlace(i - 1, x1.From(j + 1), x1[j], column.From(j + 1));
                }
            }
            else
            {
                for (int i = 2; i <= n; i++)
                {
                    var j = n - i;
                    var column = a.Column(j);
                    Algorithms.MultiplyAndAddInPlace(i - 1, x.From(j + 1), x[j], column.From(j + 1));
                }
            }
        }

        /// <summary>
        /// Row i of A^T x is the dot product of column i, from the diagonal down, with x[i..n-1].
        /// Ascending i is safe because that range hasn't been overwritten yet. ColumnFrom(i, i)
        /// starts column i at row i.
        /// </summary>
        static void TriangularLowerTransposeMultiplyInPlace(int n, Array2D<float> a, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                var x1 = new Array1D<float>(x.Values, x.Offset);
                for (int i = 0; i < n; i++)
                {
                    x1[i] = Algorithms.DotProduct(n - i, x1.From(i), a.ColumnFrom(i, i));
                }
            }
            else
            {
                for (int i = 0; i < n; i++)
                {
                    x[i] = Algorithms.DotProduct(n - i, x.From(i), a.ColumnFrom(i, i));
                }
            }
        }


        /// <summary>
        /// Unit version: the dot product starts one row below the diagonal, has length n - i - 1,
        /// and is added to the original x[i]. The last index adds an empty product.
        /// </summary>
        static void TriangularLowerUnitTransposeMultiplyInPlace(int n, Array2D<float> a, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                var x1 = new Array1D<float>(x.Values, x.Offset);

                for (int i = 0; i < n; i++)
                {
                    x1[i] += Algorithms.DotProduct(n - i - 1, x1.From(i + 1), a.ColumnFrom(i + 1, i));
                }
            }
            else
            {
                for (int i = 0; i < n; i++)
                {
                    x[i] += Algorithms.DotProduct(n - i - 1, x.From(i + 1), a.ColumnFrom(i + 1, i));
                }
            }
        }


        /// <summary>
        /// Solves op(A)*x = b in place, where x holds b on entry and A is n by n triangular.
        /// Dispatch matches TriangularMultiplyInPlace, but these helpers index the slice directly
        /// with no stride branch. A zero diagonal entry divides by zero, which gives infinities or
        /// NaN in float arithmetic.
        /// </summary>
        public override void TriangularSolveInPlace(
            MatrixTriangle storedTriangle, TransposeOperation transA,
            MatrixDiagonal diag, int n, Array2D<float> a, ArraySlice<float> x)
        {
            if (storedTriangle == MatrixTriangle.Upper)
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency)
                {
                    if (diag == MatrixDiagonal.NonUnit)
                        TriangularUpperSolveInPlace(n, a, x);
                    else
                        TriangularUpperUnitSolveInPlace(n, a, x);
                }
                else
                {
                    if (diag == MatrixDiagonal.NonUnit)
                        TriangularUpperTransposeSolveInPlace(n, a, x);
                    else
                        TriangularUpperUnitTransposeSolveInPlace(n, a, x);
                }
            }
            else
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency)
                {
                    if (diag == MatrixDiagonal.NonUnit)
                        TriangularLowerSolveInPlace(n, a, x);
                    else
                        TriangularLowerUnitSolveInPlace(n, a, x);
                }
                else
                {
                    if (diag == MatrixDiagonal.NonUnit)
                        TriangularLowerTransposeSolveInPlace(n, a, x);
                    else
                        TriangularLowerUnitTransposeSolveInPlace(n, a, x);
                }
            }
        }

        /// <summary>
        /// Column-oriented back substitution. Going from the last row up, x[i] is divided by A[i,
        /// i], and its multiple of A[0..i-1, i] is subtracted from the unsolved rows above. Row 0
        /// is finished outside the loop because no update follows it. Example: A = [[2, 1], [0, 4]]
        /// and b = (5, 8) give x1 = 2, then x0 = 5 - 2 = 3, then x0 = 1.5.
        /// </summary>
        static void TriangularUpperSolveInPlace(int n, Array2D<float> a, ArraySlice<float> x)
        {
            for (int i = n - 1; i > 0; i--)
            {
                var column = a.Column(i);
                var temp = x[i] = x[i] / column[i];
                Algorithms.MultiplyAndAddInPlace(i, x, -temp, column);
            }
            x[0] /= a[0, 0];
        }

        /// <summary>
        /// Unit diagonal: there are no divisions, and the loop stops before row 0, which by then
        /// already holds its answer.
        /// </summary>
        static void TriangularUpperUnitSolveInPlace(int n, Array2D<float> a, ArraySlice<float> x)
        {
            for (int i = n - 1; i > 0; i--)
            {
                Algorithms.MultiplyAndAddInPlace(i, x, -x[i], a.Column(i));
            }
        }

        /// <summary>
        /// Forward substitution for a lower A. Each solved x[i] is removed from the rows below it,
        /// and the length n - (i + 1) reaches 0 at the last row.
        /// </summary>
        static void TriangularLowerSolveInPlace(int n, Array2D<float> a, ArraySlice<float> x)
        {
            for (int i = 0; i < n; i++)
            {
                var column = a.Column(i);
                var temp = x[i] = x[i] / column[i];
                Algorithms.MultiplyAndAddInPlace(n - (i + 1), x.From(i + 1), -temp, column.From(i + 1));
            }
        }

        /// <summary>
        /// Unit version of the forward sweep. ColumnFrom(i + 1, i) starts column i just below the
        /// diagonal.
        /// </summary>
        static void TriangularLowerUnitSolveInPlace(int n, Array2D<float> a, ArraySlice<float> x)
        {
            for (int i = 0; i < n; i++)
            {
                Algorithms.MultiplyAndAddInPlace(n - (i + 1), x.From(i + 1), -x[i], a.ColumnFrom(i + 1, i));
            }
        }

        /// <summary>
        /// Solves A^T x = b with A upper. Row i of A^T is column i above the diagonal, so x[i]
        /// subtracts its dot product with the already solved x[0..i-1] and then divides by A[i, i].
        /// For i = 0 the product is empty.
        /// </summary>
        static void TriangularUpperTransposeSolveInPlace(int n, Array2D<float> a, ArraySlice<float> x)
        {
            for (int i = 0; i < n; i++)
            {
                var column = a.Column(i);
                x[i] = (x[i] - Algorithms.DotProduct(i, column, x)) / column[i];
            }
        }

        static void TriangularUpperUnitTransposeSolveInPlace(int n, Array2D<float> a, ArraySlice<float> x)
        {
            for (int i = 0; i < n; i++)
            {
                x[i] -= Algorithms.DotProduct(i, a.Column(i), x);
            }
        }

        /// <summary>
        /// A^T is upper triangular here, so the sweep runs backward. x[n-1] needs only a division,
        /// and each earlier x[i] subtracts the dot product of column i below the diagonal with the
        /// solved x[i+1..n-1].
        /// </summary>
        static void TriangularLowerTransposeSolveInPlace(int n, Array2D<float> a, ArraySlice<float> x)
        {
            x[n - 1] /= a[n - 1, n - 1];
            for (int i = n - 2; i >= 0; i--)
            {
                var column = a.Column(i);
                x[i] = (x[i] - Algorithms.DotProduct(n - i - 1, column.From(i + 1), x.From(i + 1))) / column[i];
            }
        }

        /// <summary>
        /// Unit version: it starts at n - 2 because x[n-1] is already final.
        /// </summary>
        static void TriangularLowerUnitTransposeSolveInPlace(int n, Array2D<float> a, ArraySlice<float> x)
        {
            for (int i = n - 2; i >= 0; i--)
            {
                var column = a.ColumnFrom(i + 1, i);
                x[i] -= Algorithms.DotProduct(n - i - 1, column, x.From(i + 1));
            }
        }


        /// <summary>
        /// Computes y := alpha*A*x + beta*y with only one triangle of the symmetric A stored. y is
        /// scaled by beta first, through this class's MultiplyInPlace. For column j, each call
        /// receives y, temp1 = alpha*x[j], the stored off-diagonal part of column j and x. The
        /// returned value, scaled by alpha, completes y[j] together with the diagonal term
        /// temp1*A[j, j]. The Upper case uses rows 0..j-1 of column j, the Lower case rows
        /// j+1..n-1.
        /// </summary>
        public override void SymmetricMultiplyAndAddInPlace(
            MatrixTriangle storedTriangle, int n,
            float alpha, Array2D<float> a, ArraySlice<float> x,
            float beta, ArraySlice<float> y)
        {
            MultiplyInPlace(n, beta, y);

            if (storedTriangle == MatrixTriangle.Upper)
            {
                for (int j = 0; j < n; j++)
                {
                    var temp1 = alpha * x[j];
                    var column = a.Column(j);
                    var temp2 = Algorithms.DotProduct(j, y, temp1, column, x);
                    y[j] += temp1 * column[j] + alpha * temp2;
                }
            }
            else
            {
                for (int j = 0; j < n; j++)
                {
                    var column = a.Column(j);
                    var temp1 = alpha * x[j];
                    var temp2 = Algorithms.DotProduct(n - j - 1, y.From(j + 1), temp1, column.From(j + 1), x.From(j + 1));
                    y[j] += temp1 * column[j] + alpha * temp2;
                }
            }
        }

        /// <summary>
        /// Rank-one update A := A + alpha*x*y^T on an m by n matrix, one column at a time, where
        /// column j gets alpha*y[j] times x. Columns with y[j] == 0 are skipped, so they stay
        /// exactly as they were even if x holds infinities or NaN.
        /// </summary>
        public override void RankUpdate(int m, int n, float alpha, ArraySlice<float> x, ArraySlice<float> y, Array2D<float> a)
        {
            if (x.Stride == 1)
            {
                var x1 = x.AsArray1D();

                for (int j = 0; j < n; j++)
                {
                    if (y[j] != 0)
                    {
                        Algorithms.ScaleAndAddInPlace(m, a.Column(j), alpha * y[j], x1);
                    }
                }
            }
            else
            {
                for (int j = 0; j < n; j++)
                {
                    if (y[j] != 0)
                    {
                        Algorithms.ScaleAndAddInPlace(m, a.Column(j), alpha * y[j], x);
                    }
                }
            }
        }

        /// <summary>
        /// Symmetric rank-one update A := A + alpha*x*x^T that touches only the stored triangle.
        /// Column j gets alpha*x[j] times x over rows 0..j for Upper, or over rows j..n-1 for
        /// Lower.
        /// </summary>
        public override void SymmetricRankUpdate(MatrixTriangle storedTriangle, int n, float alpha, ArraySlice<float> x, Array2D<float> a)
        {
            if (storedTriangle == MatrixTriangle.Upper)
            {
                for (int j = 0; j < n; j++)
                {
                    Algorithms.ScaleAndAddInPlace(j + 1, a.Column(j), alpha * x[j], x);
                }
            }
            else
            {
                for (int j = 0; j < n; j++)
                {
                    Algorithms.ScaleAndAddInPlace(n - j, a.ColumnFrom(j, j), alpha * x[j], x.From(j));
                }
            }
        }

        /// <summary>
        /// Rank-two form A := A + alpha*(x*y^T + y*x^T) on the stored triangle. Column j gets
        /// alpha*y[j] times x plus alpha*x[j] times y, over the same row ranges as the rank-one
        /// version.
        /// </summary>
        public override void SymmetricRankUpdate(MatrixTriangle storedTriangle, int n, float alpha, ArraySlice<float> x, ArraySlice<float> y, Array2D<float> a)
        {
            if (storedTriangle == MatrixTriangle.Upper)
            {
                for (int j = 0; j < n; j++)
                {
                    var column = a.Column(j);
                    Algorithms.ScaleAndAddInPlace(j + 1, column, alpha * y[j], x);
                    Algorithms.ScaleAndAddInPlace(j + 1, column, alpha * x[j], y);
                }
            }
            else
            {
                for (int j = 0; j < n; j++)
                {
                    var column = a.ColumnFrom(j, j);
                    var temp1 = alpha * y[j];
                    var temp2 = alpha * x[j];
                    Algorithms.ScaleAndAddInPlace(n - j, column, temp1, x.From(j));
                    Algorithms.ScaleAndAddInPlace(n - j, column, temp2, y.From(j));
                }
            }
        }


        /// <summary>
        /// Band matrix-vector product y := alpha*op(A)*x + beta*y for an m by n matrix with kl
        /// sub-diagonals and ku super-diagonals. In the band storage read here, entry (i, j) sits
        /// at row ku + i - j of column j, so the diagonal is storage row ku. For column j the live
        /// rows run from start = max(0, j - ku) up to min(m, j + 1 + kl), exclusive.
        /// </summary>
        public override void BandMultiplyAndAddInPlace(
            TransposeOperation transA,
            int m, int n, int kl, int ku,
            float alpha, Array2D<float> a,
            ArraySlice<float> x,
            float beta,
            ArraySlice<float> y)
        {
            bool noTranspose = transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency;

            // alpha == 0 only scales y by beta, over m entries without a transpose and over n with
            // one.
            if (alpha == 0)
            {
                int length = n;
                if (noTranspose)
                    length = m;
                Algorithms.MultiplyInPlace(length, beta, y);
                return;
            }

            if (noTranspose)
            {
                Algorithms.MultiplyInPlace(m, beta, y);

                for (int j = 0; j < n; j++)
                {
                    // Example: ku = 1, kl = 1, m = 5 and j = 3 give start = 2 and storage row 1 -
                    // 3 + 2 = 0, and the length min(5, 5) - 2 = 3 covers rows 2, 3 and 4.
                    int start = Math.Max(0, j - ku);
                    Algorithms.MultiplyAndAddInPlace(Math.Min(m, j + 1 + kl) - start, y.From(start), alpha * x[j], a.ColumnFrom(ku - j + start, j));
                }
            }
            else
            {
                Algorithms.MultiplyInPlace(n, beta, y);

                for (int j = 0; j < n; j++)
                {
                    int start = Math.Max(0, j - ku);
                    int end = Math.Min(m, j + 1 + kl);
                    // Transposed case: y[j] takes the dot product of the same band segment of
                    // column j with x over the matching rows.
                    y[j] += alpha * Algorithms.DotProduct(end - start, a.ColumnFrom(ku - j + start, j), x.From(start));
                }
            }
        }

        /// <summary>
        /// Symmetric band product y := alpha*A*x + beta*y, with k off-diagonals stored in one
        /// triangle. y is scaled by beta before the alpha == 0 early return, so that case still
        /// applies beta. Upper storage puts (i, j) at row k + i - j with the diagonal at row k;
        /// lower storage puts it at row i - j with the diagonal at row 0.
        /// </summary>
        public override void BandSymmetricMultiplyAndAddInPlace(
            MatrixTriangle storedTriangle, int n, int k,
            float alpha, Array2D<float> a, ArraySlice<float> x,
            float beta, ArraySlice<float> y)
        {
            MultiplyInPlace(n, beta, y);

            if (alpha == 0)
                return;

            if (storedTriangle == MatrixTriangle.Upper)
            {
                for (int j = 0; j < n; j++)
                {
                    var temp1 = alpha * x[j];
                    int offset = k - j;
                    int start = Math.Max(0, j - k);
                    // The stored entries above the diagonal in column j are rows start..j-1.
                    // Column 0 has none and skips the call. Example: k = 2 and j = 4 give start =
                    // 2 and storage rows 0 and 1.
                    var temp2 = j == 0 ? 0f : Algorithms.DotProduct(j - start, y.From(start), temp1, a.ColumnFrom(offset + start, j), x.From(start));
                    y[j] += temp1 * a[k, j] + alpha * temp2;
                }
            }
            else
            {
                for (int j = 0; j < n; j++)
                {
                    var temp1 = alpha * x[j];
                    y[j] += temp1 * a[0, j];
                    int offset = -j;
                    // The rows below the diagonal run from j+1 up to min(n, j + k + 1), exclusive.
                    // Example: n = 5, k = 2 and j = 3 give count = 5 - 4 = 1. The last column gets
                    // 0 and skips the call.
                    int count = Math.Min(n, j + k + 1) - (j + 1);
                    var temp2 = count == 0 ? 0f : Algorithms.DotProduct(count, y.From(j + 1), temp1, a.ColumnFrom(offset + j + 1, j), x.From(j + 1));
                    y[j] += alpha * temp2;
                }
            }
        }

        /// <summary>
        /// Band triangular x := op(A)*x, dispatched like TriangularMultiplyInPlace. Upper band
        /// storage puts (i, j) at row k + i - j with the diagonal at row k; lower storage puts it
        /// at row i - j with the diagonal at row 0.
        /// </summary>
        public override void BandTriangularMultiplyInPlace(
            MatrixTriangle storedTriangle, TransposeOperation transA,
            MatrixDiagonal diag, int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            if (storedTriangle == MatrixTriangle.Upper)
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency)
                {
                    if (diag == MatrixDiagonal.NonUnit)
                        BandTriangularUpperMultiplyInPlace(n, k, a, x);
                    else
                        BandTriangularUpperUnitMultiplyInPlace(n, k, a, x);
                }
                else
                {
                    if (diag == MatrixDiagonal.NonUnit)
                        BandTriangularUpperTransposeMultiplyInPlace(n, k, a, x);
                    else
                        BandTriangularUpperUnitTransposeMultiplyInPlace(n, k, a, x);
                }
            }
            else
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency)
                {
                    if (diag == MatrixDiagonal.NonUnit)
                        BandTriangularLowerMultiplyInPlace(n, k, a, x);
                    else
                        BandTriangularLowerUnitMultiplyInPlace(n, k, a, x);
                }
                else
                {
                    if (diag == MatrixDiagonal.NonUnit)
                        BandTriangularLowerTransposeMultiplyInPlace(n, k, a, x);
                    else
                        BandTriangularLowerUnitTransposeMultiplyInPlace(n, k, a, x);
                }
            }
        }

        /// <summary>
        /// Upper band sweep over ascending columns, as in the dense version. Column j adds x[j]
        /// times its band entries above the diagonal into x[start..j-1], then x[j] is scaled by
        /// A[j, j], which is column[k]. Column 0 has no entries above the diagonal, so it gets only
        /// its scaling before the loop, and the loop starts at 1.
        /// </summary>
        static void BandTriangularUpperMultiplyInPlace(int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                var x1 = new Array1D<float>(x.Values, x.Offset);
                x1[0] *= a[k, 0];

                for (int j = 1; j < n; j++)
                {
                    var column = a.Column(j);
                    int start = Math.Max(0, j - k);
                    // column.From(start + k - j) starts at the storage row of (start, j), and the
                    // length j - start stops just short of the diagonal.
                    Algorithms.ScaleAndAddInPlace(j - start, x1.From(start), x1[j], column.From(start + k - j));
                    x1[j] *= column[k];
                }
            }
            else
            {
                x[0] *= a[k, 0];

                for (int j = 1; j < n; j++)
                {
                    var column = a.Column(j);
                    int start = Math.Max(0, j - k);
                    Algorithms.MultiplyAndAddInPlace(j - start, x.From(start), x[j], column.From(start + k - j));
                    x[j] *= column[k];
                }
            }
        }

        /// <summary>
        /// The same sweep with a unit diagonal, so x[j] is never scaled.
        /// </summary>
        static void BandTriangularUpperUnitMultiplyInPlace(int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                var x1 = new Array1D<float>(x.Values, x.Offset);

                for (int j = 1; j < n; j++)
                {
                    int start = Math.Max(0, j - k);
                    Algorithms.ScaleAndAddInPlace(j - start, x1.From(start), x1[j], a.ColumnFrom(start + k - j, j));
                }
            }
            else
            {
                for (int j = 1; j < n; j++)
                {
                    int start = Math.Max(0, j - k);
                    Algorithms.MultiplyAndAddInPlace(j - start, x.From(start), x[j], a.ColumnFrom(start + k - j, j));
                }
            }
        }

        /// <summary>
        /// Transposed case: x[j] becomes the dot product of column j's band part, diagonal
        /// included, with x[start..j]. Descending j keeps x[start..j] unwritten while it is read.
        /// </summary>
        static void BandTriangularUpperTransposeMultiplyInPlace(int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                var x1 = new Array1D<float>(x.Values, x.Offset);

                for (int j = n - 1; j >= 0; j--)
                {
                    int start = Math.Max(0, j - k);
                    int end = j + 1;
                    x1[j] = Algorithms.DotProduct(end - start, x1.From(start), a.ColumnFrom(start + k - j, j));
                }
            }
            else
            {
                for (int j = n - 1; j >= 0; j--)
                {
                    int start = Math.Max(0, j - k);
                    int end = j + 1;
                    x[j] = Algorithms.DotProduct(end - start, x.From(start), a.ColumnFrom(start + k - j, j));
                }
            }
        }

        /// <summary>
        /// Unit version: the dot product stops before the diagonal and is added to x[j]. For j = 0
        /// it would be empty, so the loop stops at 1.
        /// </summary>
        static void BandTriangularUpperUnitTransposeMultiplyInPlace(int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                var x1 = new Array1D<float>(x.Values, x.Offset);

                for (int j = n - 1; j > 0; j--)
                {
                    int start = Math.Max(0, j - k);
                    int end = j;
                    x1[j] += Algorithms.DotProduct(end - start, x1.From(start), a.ColumnFrom(start + k - j, j));
                }
            }
            else
            {
                for (int j = n - 1; j > 0; j--)
                {
                    int start = Math.Max(0, j - k);
                    int end = j;
                    x[j] += Algorithms.DotProduct(end - start, x.From(start), a.ColumnFrom(start + k - j, j));
                }
            }
        }

        /// <summary>
        /// Lower band sweep from the last column to the first, as in the dense lower case.
        /// ColumnFrom(1, j) starts at storage row 1, the first sub-diagonal, so column[-1] reaches
        /// back to row 0, the diagonal. min(i - 1, k) limits the update to the band and to rows
        /// that exist below row j.
        /// </summary>
        static void BandTriangularLowerMultiplyInPlace(int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                var x1 = new Array1D<float>(x.Values, x.Offset);

                for (int i = 1; i <= n; i++)
                {
                    int j = n - i;
                    var column = a.ColumnFrom(1, j);
                    Algorithms.ScaleAndAddInPlace(Math.Min(i - 1, k), x1.From(j + 1), x1[j], column);
                    x1[j] *= column[-1];
                }
            }
            else
            {
                for (int i = 1; i <= n; i++)
                {
                    int j = n - i;
                    var column = a.ColumnFrom(1, j);
                    Algorithms.MultiplyAndAddInPlace(Math.Min(i - 1, k), x.From(j + 1), x[j], column);
                    x[j] *= column[-1];
                }
            }
        }

        /// <summary>
        /// Unit version: it begins at i = 2, since the last column has no sub-diagonal entries.
        /// </summary>
        static void BandTriangularLowerUnitMultiplyInPlace(int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                var x1 = new Array1D<float>(x.Values, x.Offset);

                for (int i = 2; i <= n; i++)
                {
                    int j = n - i;
                    var column = a.ColumnFrom(1, j);
                    Algorithms.ScaleAndAddInPlace(Math.Min(i - 1, k), x1.From(j + 1), x1[j], column);
                }
            }
            else
            {
                for (int i = 2; i <= n; i++)
                {
                    int j = n - i;
                    var column = a.ColumnFrom(1, j);
                    Algorithms.MultiplyAndAddInPlace(Math.Min(i - 1, k), x.From(j + 1), x[j], column);
                }
            }
        }

        /// <summary>
        /// Transposed lower band: x[j] is the dot product of column j, starting at its diagonal in
        /// storage row 0, with x[j..end-1], where end = min(n, j + 1 + k). Ascending j reads only
        /// entries not yet overwritten.
        /// </summary>
        static void BandTriangularLowerTransposeMultiplyInPlace(int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                var x1 = new Array1D<float>(x.Values, x.Offset);

                for (int j = 0; j < n; j++)
                {
                    int start = j;
                    int end = Math.Min(n, j + 1 + k);
                    x1[j] = Algorithms.DotProduct(end - start, x1.From(start), a.ColumnFrom(start - j, j));
                }
            }
            else
            {
                for (int j = 0; j < n; j++)
                {
                    int start = j;
                    int end = Math.Min(n, j + 1 + k);
                    x[j] = Algorithms.DotProduct(end - start, x.From(start), a.ColumnFrom(start - j, j));
                }
            }
        }

        /// <summary>
        /// Unit version: it starts one row below the diagonal and stops before the last index,
        /// whose sum would be empty.
        /// </summary>
        static void BandTriangularLowerUnitTransposeMultiplyInPlace(int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            if (x.Stride == 1)
            {
                var x1 = new Array1D<float>(x.Values, x.Offset);

                for (int j = 0; j < n - 1; j++)
                {
                    int start = j + 1;
                    int end = Math.Min(n, j + 1 + k);
                    x1[j] += Algorithms.DotProduct(end - start, x1.From(start), a.ColumnFrom(start - j, j));
                }
            }
            else
            {
                for (int j = 0; j < n - 1; j++)
                {
                    int start = j + 1;
                    int end = Math.Min(n, j + 1 + k);
                    x[j] += Algorithms.DotProduct(end - start, x.From(start), a.ColumnFrom(start - j, j));
                }
            }
        }

        /// <summary>
        /// Band triangular solve of op(A)*x = b in place, with the same storage and the same
        /// dispatch as BandTriangularMultiplyInPlace.
        /// </summary>
        public override void BandTriangularSolveInPlace(
            MatrixTriangle storedTriangle, TransposeOperation transA,
            MatrixDiagonal diag, int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            if (storedTriangle == MatrixTriangle.Upper)
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency)
                {
                    if (diag == MatrixDiagonal.NonUnit)
                        BandTriangularUpperSolveInPlace(n, k, a, x);
                    else
                        BandTriangularUpperUnitSolveInPlace(n, k, a, x);
                }
                else
                {
                    if (diag == MatrixDiagonal.NonUnit)
                        BandTriangularUpperTransposeSolveInPlace(n, k, a, x);
                    else
                        BandTriangularUpperUnitTransposeSolveInPlace(n, k, a, x);
                }
            }
            else
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency)
                {
                    if (diag == MatrixDiagonal.NonUnit)
                        BandTriangularLowerSolveInPlace(n, k, a, x);
                    else
                        BandTriangularLowerUnitSolveInPlace(n, k, a, x);
                }
                else
                {
                    if (diag == MatrixDiagonal.NonUnit)
                        BandTriangularLowerTransposeSolveInPlace(n, k, a, x);
                    else
                        BandTriangularLowerUnitTransposeSolveInPlace(n, k, a, x);
                }
            }
        }

        /// <summary>
        /// Back substitution: x[j] is divided by the diagonal, column[k], and then its multiple of
        /// the band entries above the diagonal is removed from x[start..j-1].
        /// </summary>
        static void BandTriangularUpperSolveInPlace(int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            for (int j = n - 1; j >= 0; j--)
            {
                var column = a.Column(j);
                x[j] /= column[k];
                int start = Math.Max(0, j - k);
                Algorithms.MultiplyAndAddInPlace(j - start, x.From(start), -x[j], column.From(start + k - j));
            }
        }

        /// <summary>
        /// Unit version. At j = 0 the update length is 0.
        /// </summary>
        static void BandTriangularUpperUnitSolveInPlace(int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            for (int j = n - 1; j >= 0; j--)
            {
                var column = a.Column(j);
                int start = Math.Max(0, j - k);
                Algorithms.MultiplyAndAddInPlace(j - start, x.From(start), -x[j], column.From(start + k - j));
            }
        }

        /// <summary>
        /// Transposed upper case, swept forward: x[j] minus the dot product of its band entries
        /// above the diagonal with the solved x[start..j-1], divided by column[k].
        /// </summary>
        static void BandTriangularUpperTransposeSolveInPlace(int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            for (int j = 0; j < n; j++)
            {
                var column = a.Column(j);
                int start = Math.Max(0, j - k);
                int end = j;
                x[j] = (x[j] - Algorithms.DotProduct(end - start, x.From(start), column.From(start + k - j))) / column[k];
            }
        }

        static void BandTriangularUpperUnitTransposeSolveInPlace(int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            for (int j = 0; j < n; j++)
            {
                int start = Math.Max(0, j - k);
                int end = j;
                x[j] -= Algorithms.DotProduct(end - start, x.From(start), a.ColumnFrom(start + k - j, j));
            }
        }

        /// <summary>
        /// Forward substitution: divide by column[0], the diagonal in lower storage, then update at
        /// most k rows below through column.From(1).
        /// </summary>
        static void BandTriangularLowerSolveInPlace(int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            for (int j = 0; j < n; j++)
            {
                var column = a.Column(j);
                var temp = x[j] = x[j] / column[0];
                Algorithms.MultiplyAndAddInPlace(Math.Min(n - j - 1, k), x.From(j + 1), -temp, column.From(1));
            }
        }

        static void BandTriangularLowerUnitSolveInPlace(int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            for (int j = 0; j < n; j++)
            {
                var column = a.Column(j);
                Algorithms.MultiplyAndAddInPlace(Math.Min(n - j - 1, k), x.From(j + 1), -x[j], column.From(1));
            }
        }

        /// <summary>
        /// Transposed lower case, swept backward because row j of A^T needs the solved
        /// x[j+1..end-1]. The last column's dot product is empty.
        /// </summary>
        static void BandTriangularLowerTransposeSolveInPlace(int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            for (int j = n - 1; j >= 0; j--)
            {
                var column = a.Column(j);
                int start = j + 1;
                int end = Math.Min(n, j + 1 + k);
                x[j] = (x[j] - Algorithms.DotProduct(end - start, x.From(start), column.From(1))) / column[0];
            }
        }

        static void BandTriangularLowerUnitTransposeSolveInPlace(int n, int k, Array2D<float> a, ArraySlice<float> x)
        {
            for (int j = n - 1; j >= 0; j--)
            {
                var column = a.Column(j);
                int start = j + 1;
                int end = Math.Min(n, j + 1 + k);
                x[j] -= Algorithms.DotProduct(end - start, x.From(start), column.From(1));
            }
        }


        #endregion


        #region Level-2 BLAS operations

        /// <summary>
        /// Scales an m by n column-major matrix by alpha. When m equals the leading dimension, the
        /// columns lie end to end, so all m*n entries are handled as one dense vector; otherwise
        /// each column is scaled separately. alpha == 0 fills with zeros instead of multiplying,
        /// which also replaces any infinities or NaN.
        /// </summary>
        public void MultiplyInPlace(int m, int n, float alpha, Array2D<float> a)
        {
            if (m == a.LeadingDimension)
            {
                if (alpha == 0)
                {
                    Algorithms.Fill(m * n, 0.0f, a.AsArray1D());
                }
                else
                {
                    Algorithms.MultiplyInPlace(m * n, alpha, a.AsArray1D());
                }
            }
            else
            {
                if (alpha == 0)
                {
                    for (int j = 0; j < n; j++)
                    {
                        Algorithms.Fill(m, 0.0f, a.Column(j));
                    }
                }
                else if (alpha != 1.0f)
                {
                    // In the per-column path, alpha == 1 does no work at all.
                    for (int j = 0; j < n; j++)
                    {
                        Algorithms.MultiplyInPlace(m, alpha, a.Column(j));
                    }
                }
            }
        }

        /// <summary>
        /// Scales only the stored triangle of an n by n matrix: rows 0..j of column j for Upper,
        /// rows j..n-1 for Lower. Entries outside the triangle are left as they are, and alpha == 0
        /// writes zeros into the triangle.
        /// </summary>
        public void MultiplyInPlace(int m, int n, MatrixTriangle storedTriangle, float alpha, Array2D<float> a)
        {
            if (storedTriangle == MatrixTriangle.Upper)
            {
                if (alpha == 0)
                {
                    for (int j = 0; j < n; j++)
                    {
                        Algorithms.Fill(j + 1, 0.0f, a.Column(j));
                    }
                }
                else if (alpha != 1.0f)
                {
                    for (int j = 0; j < n; j++)
                    {
                        Algorithms.MultiplyInPlace(j + 1, alpha, a.Column(j));
                    }
                }
            }
            else
            {
                if (alpha == 0)
                {
                    for (int j = 0; j < n; j++)
                    {
                        Algorithms.Fill(n - j, 0.0f, a.ColumnFrom(j, j));
                    }
                }
                else
                {
                    for (int j = 0; j < n; j++)
                    {
                        Algorithms.MultiplyInPlace(n - j, alpha, a.ColumnFrom(j, j));
                    }
                }
            }
        }



        /// <summary>
        /// Matrix product C := alpha*op(A)*op(B) + beta*C for an m by n result with inner dimension
        /// k, built as one matrix-vector call per column of C. Column j of op(B) is column j of B,
        /// or row j of B when B is transposed. A transposed A is stored k by m, so its dimensions
        /// are passed as (k, m).
        /// </summary>
        public override void MultiplyAndAddInPlace(
            TransposeOperation transA, TransposeOperation transB,
            int m, int n, int k,
            float alpha, Array2D<float> a, Array2D<float> b,
            float beta, Array2D<float> c)
        {
            if (transB == TransposeOperation.NoTranspose || transB == TransposeOperation.NoTransposeJustForEfficiency)
            {
                // Form  C := alpha * A * B + beta * C.
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency)
                {
                    for (int j = 0; j < n; j++)
                    {
                        MTB.O(m, k, alpha, a, b.Column(j), beta, c.Column(j));
                    }
                }
                else
                {
                    for (int j = 0; j < n; j++)
                    {
                        MTB.AB(k, m, alpha, a, b.Column(j), beta, c.Column(j));
                    }
                }
            }
            else
            {
                // Form  C := alpha * A * B .. + beta * C.
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency)
                {
                    for (int j = 0; j < n; j++)
                    {
                        MTB.O(m, k, alpha, a, b.Row(j), beta, c.Column(j));
                    }
                }
                else
                {
                    for (int j = 0; j < n; j++)
                    {
                        MTB.AB(k, m, alpha, a, b.Row(j), beta, c.Column(j));
                    }
                }
            }
        }


        /// <summary>
        /// Symmetric matrix product that reads only the stored triangle of A. It computes C :=
        /// alpha*A*B + beta*C when side is Left, with A m by m, or alpha*B*A + beta*C when side is
        /// Right, with A n by n.
        /// </summary>
        public override void SymmetricMultiplyAndAddInPlace(
            MatrixOperationSide side, MatrixTriangle storedTriangle,
            int m, int n,
            float alpha, Array2D<float> a, Array2D<float> b,
            float beta, Array2D<float> c)
        {
            if (side == MatrixOperationSide.Left)
            {
                if (storedTriangle == MatrixTriangle.Upper)
                {
                    for (int j = 0; j < n; j++)
                    {
                        var bColumn_j = b.Column(j);
                        var cColumn_j = c.Column(j);

                        Algorithms.MultiplyInPlace(m, beta, cColumn_j);

                        // Left, Upper: after column j of C is scaled by beta, each row i follows
                        // the same pattern as the vector SymmetricMultiplyAndAddInPlace, applied
                        // to column j of B and column j of C.
                        for (int i = 0; i < m; i++)
                        {
                            var aColumn_i = a.Column(i);

                            var temp1 = alpha * bColumn_j[i];
                            var temp2 = Algorithms.DotProduct(i, cColumn_j, temp1, aColumn_i, bColumn_j);
                            cColumn_j[i] += temp1 * aColumn_i[i] + alpha * temp2;
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < n; j++)
                    {
                        // Left, Lower: rows go from the bottom up, so every c[k, j] with k > i has
                        // already been set with its beta term before row i adds temp1*A[k, i] to
                        // it. temp2 collects the dot product of A's column i below the diagonal
                        // with B's column j.
                        for (int i = m - 1; i >= 0; i--)
                        {
                            var temp1 = alpha * b[i, j];
                            var temp2 = 0f;

                            for (int k = i + 1; k < m; k++)
                            {
                                c[k, j] += temp1 * a[k, i];
                                temp2 += b[k, j] * a[k, i];
                            }

                            // With beta == 0 the old c[i, j] is never read, so any NaN or infinity
                            // in it is discarded instead of being multiplied by zero.
                            if (beta == 0)
                            {
                                c[i, j] = temp1 * a[i, i] + alpha * temp2;
                            }
                            else
                            {
                                c[i, j] = beta * c[i, j] + temp1 * a[i, i] + alpha * temp2;
                            }
                        }
                    }
                }
            }
            else
            {
                // Right, Upper: column j of C gets alpha*B[:, i]*A(i, j) summed over all i. A(i,
                // j) is read as a[i, j] for i <= j and as a[j, i] for i > j, so symmetry keeps
                // every read in the upper triangle.
                if (storedTriangle == MatrixTriangle.Upper)
                {
                    for (int j = 0; j < n; j++)
                    {
                        var aColumn_j = a.Column(j);
                        var cColumn_j = c.Column(j);

                        Algorithms.MultiplyInPlace(m, beta, cColumn_j);

                        for (int i = 0; i < j; i++)
                        {
                            var temp1 = alpha * a[i, j];
                            Algorithms.ScaleAndAddInPlace(m, cColumn_j, temp1, b.Column(i));
                        }

                        {
                            var temp1 = alpha * a[j, j];
                            Algorithms.ScaleAndAddInPlace(m, cColumn_j, temp1, b.Column(j));
                        }

                        for (int i = j + 1; i < n; i++)
                        {
                            var temp1 = alpha * a[j, i];
                            Algorithms.ScaleAndAddInPlace(m, cColumn_j, temp1, b.Column(i));
                        }
                    }
                }
                else
                {
                    // Right, Lower: the mirror image. A(i, j) comes from row j of A, that is a[j,
                    // i], for i < j, and from column j for i >= j.
                    for (int j = 0; j < n; j++)
                    {
                        var cColumn_j = c.Column(j);
                        Algorithms.MultiplyInPlace(m, beta, cColumn_j);

                        var aRow_j = a.Row(j);

                        for (int i = 0; i < j; i++)
                        {
                            var temp1 = alpha * aRow_j[i];
                            Algorithms.ScaleAndAddInPlace(m, cColumn_j, temp1, b.Column(i));
                        }

                        {
                            var aColumn_j = a.Column(j);
                            var temp1 = alpha * aColumn_j[j];
                            Algorithms.ScaleAndAddInPlace(m, cColumn_j, temp1, b.Column(j));
                        }

                        for (int i = j + 1; i < n; i++)
                        {
                            var aColumn_j = a.Column(j);
                            var temp1 = alpha * aColumn_j[i];
                            Algorithms.ScaleAndAddInPlace(m, cColumn_j, temp1, b.Column(i));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Triangular matrix product that overwrites B column by column: B := alpha*op(A)*B for
        /// Left, with A m by m, or alpha*B*op(A) for Right, with A n by n. The loop order in each
        /// case makes every entry or column of B get read before it is overwritten.
        /// </summary>
        public override void TriangularMultiplyInPlace(
            MatrixOperationSide side, MatrixTriangle storedTriangle, TransposeOperation transA, MatrixDiagonal diag,
            int m, int n,
            float alpha, Array2D<float> a, Array2D<float> b)
        {
            if (side == MatrixOperationSide.Left)
            {
                if (storedTriangle == MatrixTriangle.Upper)
                {
                    if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency)
                    {
                        if (diag == MatrixDiagonal.NonUnit)
                        {
                            // Left, Upper, no transpose: for each row k in ascending order, alpha
                            // times the original b[k] is spread into the rows above through A's
                            // column k, and then b[k] becomes temp1*A[k, k]. Later rows are still
                            // original when their turn comes.
                            for (int j = 0; j < n; j++)
                            {
                                var bColumn_j = b.Column(j);

                                for (int k = 0; k < m; k++)
                                {
                                    var aColumn_k = a.Column(k);
                                    var temp1 = alpha * bColumn_j[k];

                                    Algorithms.ScaleAndAddInPlace(k, bColumn_j, temp1, aColumn_k);
                                    bColumn_j[k] = temp1 * aColumn_k[k];
                                }
                            }
                        }
                        else
                        {
                            // Unit diagonal: b[k] becomes alpha times its original value.
                            for (int j = 0; j < n; j++)
                            {
                                var bColumn_j = b.Column(j);

                                for (int k = 0; k < m; k++)
                                {
                                    var aColumn_k = a.Column(k);
                                    var temp1 = alpha * bColumn_j[k];

                                    Algorithms.ScaleAndAddInPlace(k, bColumn_j, temp1, aColumn_k);
                                    bColumn_j[k] = temp1;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (diag == MatrixDiagonal.NonUnit)
                        {
                            for (int j = 0; j < n; j++)
                            {
                                var b_j = b.Column(j);

                                // Left, Upper, transposed: row k of A^T*B uses b[0..k], so rows
                                // are rewritten from the bottom up, each from values above it that
                                // are still original.
                                for (int k = m - 1; k >= 0; k--)
                                {
                                    b_j[k] = alpha * (b_j[k] * a[k, k] + Algorithms.DotProduct(k, a.Column(k), b_j));
                                }
                            }
                        }
                        else
                        {
                            for (int j = 0; j < n; j++)
                            {
                                var b_j = b.Column(j);

                                for (int k = m - 1; k >= 0; k--)
                                {
                                    b_j[k] = alpha * (b_j[k] + Algorithms.DotProduct(k, a.Column(k), b_j));
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency)
                    {
                        if (diag == MatrixDiagonal.NonUnit)
                        {
                            for (int j = 0; j < n; j++)
                            {
                                var bColumn_j = b.Column(j);

                                // Left, Lower, no transpose: mirrors the upper case from the
                                // bottom up. b[k] is overwritten before the update, which works
                                // because temp1 already holds alpha times its old value and the
                                // update writes only below row k.
                                for (int k = m - 1; k >= 0; k--)
                                {
                                    var aColumn_k = a.Column(k);
                                    var temp1 = alpha * bColumn_j[k];

                                    bColumn_j[k] = temp1 * aColumn_k[k];

                                    Algorithms.ScaleAndAddInPlace(m - (k + 1), bColumn_j.From(k + 1), temp1, aColumn_k.From(k + 1));
                                }
                            }
                        }
                        else
                        {
                            for (int j = 0; j < n; j++)
                            {
                                var bColumn_j = b.Column(j);

                                for (int k = m - 1; k >= 0; k--)
                                {
                                    var aColumn_k = a.Column(k);
                                    var temp1 = alpha * bColumn_j[k];

                                    bColumn_j[k] = temp1;
                                    Algorithms.ScaleAndAddInPlace(m - (k + 1), bColumn_j.From(k + 1), temp1, aColumn_k.From(k + 1));
                                }
                            }
                        }
                    }
                    else
                    {
                        if (diag == MatrixDiagonal.NonUnit)
                        {
                            for (int j = 0; j < n; j++)
                            {
                                var b_j = b.Column(j);

                                // Left, Lower, transposed: row k uses b[k..m-1], so rows are
                                // rewritten from the top down.
                                for (int k = 0; k < m; k++)
                                {
                                    var a_k = a.Column(k);
                                    var temp = b_j[k] * a_k[k] + Algorithms.DotProduct(m - (k + 1), a_k.From(k + 1), b_j.From(k + 1));
                                    b_j[k] = alpha * temp;
                                }
                            }
                        }
                        else
                        {
                            for (int j = 0; j < n; j++)
                            {
                                var b_j = b.Column(j);

                                for (int k = 0; k < m; k++)
                                {
                                    var a_k = a.Column(k);
                                    var temp = b_j[k] + Algorithms.DotProduct(m - (k + 1), a_k.From(k + 1), b_j.From(k + 1));
                                    b_j[k] = alpha * temp;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                if (storedTriangle == MatrixTriangle.Upper)
                {
                    if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency)
                    {
                        if (diag == MatrixDiagonal.NonUnit)
                        {
                            // Right, Upper, no transpose: column j of B*A combines columns 0..j of
                            // B, so columns are rewritten from the last one back, each from
                            // columns that are still original. Column j is first scaled by
                            // alpha*A[j, j], then gets alpha*A[k, j] times each earlier column.
                            for (int j = n - 1; j >= 0; j--)
                            {
                                var b_j = b.Column(j);
                                var a_j = a.Column(j);

                                Algorithms.MultiplyInPlace(m, alpha * a_j[j], b_j);

                                for (int k = 0; k < j; k++)
                                {
                                    Algorithms.ScaleAndAddInPlace(m, b_j, alpha * a_j[k], b.Column(k));
                                }
                            }
                        }
                        else
                        {
                            for (int j = n - 1; j >= 0; j--)
                            {
                                var b_j = b.Column(j);
                                var a_j = a.Column(j);

                                Algorithms.MultiplyInPlace(m, alpha, b_j);

                                for (int k = 0; k < j; k++)
                                {
                                    Algorithms.ScaleAndAddInPlace(m, b_j, alpha * a_j[k], b.Column(k));
                                }
                            }
                        }
                    }
                    else
                    {
                        if (diag == MatrixDiagonal.NonUnit)
                        {
                            // Right, Upper, transposed: each column j pushes alpha*A[k, j] times
                            // its original values into every earlier column k, then is scaled by
                            // alpha*A[j, j], or by alpha when the diagonal is unit. Ascending j
                            // keeps column j original until it has been pushed.
                            for (int j = 0; j < n; j++)
                            {
                                var b_j = b.Column(j);
                                var a_j = a.Column(j);

                                for (int k = 0; k < j; k++)
                                {
                                    Algorithms.ScaleAndAddInPlace(m, b.Column(k), alpha * a_j[k], b_j);
                                }

                                Algorithms.MultiplyInPlace(m, alpha * a_j[j], b_j);
                            }
                        }
                        else
                        {
                            for (int j = 0; j < n; j++)
                            {
                                var b_j = b.Column(j);
                                var a_j = a.Column(j);

                                for (int k = 0; k < j; k++)
                                {
                                    Algorithms.ScaleAndAddInPlace(m, b.Column(k), alpha * a_j[k], b_j);
                                }

                                Algorithms.MultiplyInPlace(m, alpha, b_j);
                            }
                        }
                    }
                }
                else
                {
                    if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency)
                    {
                        // Right, Lower, no transpose: column j of B*A uses columns j..n-1, so
                        // ascending j leaves the later columns original until their turn. The
                        // diagonal scaling comes first, then alpha*A[k, j] times each later column
                        // is added.
                        for (int j = 0; j < n; j++)
                        {
                            var b_j = b.Column(j);
                            var a_j = a.Column(j);

                            if (diag == MatrixDiagonal.NonUnit)
                            {
                                Algorithms.MultiplyInPlace(m, alpha * a_j[j], b_j);
                            }
                            else
                            {
                                Algorithms.MultiplyInPlace(m, alpha, b_j);
                            }

                            for (int k = j + 1; k < n; k++)
                            {
                                Algorithms.ScaleAndAddInPlace(m, b_j, alpha * a_j[k], b.Column(k));
                            }
                        }
                    }
                    else
                    {
                        // Right, Lower, transposed: descending j pushes column j into each later
                        // column k with alpha*A[k, j] and then scales it, mirroring the upper
                        // transposed case.
                        for (int j = n - 1; j >= 0; j--)
                        {
                            var b_j = b.Column(j);
                            var a_j = a.Column(j);

                            for (int k = j + 1; k < n; k++)
                            {
                                Algorithms.ScaleAndAddInPlace(m, b.Column(k), alpha * a_j[k], b_j);
                            }

                            if (diag == MatrixDiagonal.NonUnit)
                            {
                                Algorithms.MultiplyInPlace(m, alpha * a_j[j], b_j);
                            }
                            else
                            {
                                Algorithms.MultiplyInPlace(m, alpha, b_j);

                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Solves op(A)*X = alpha*B for Left or X*op(A) = alpha*B for Right, writing X over B. The
        /// side only chooses which helper runs.
        /// </summary>
        public override void TriangularSolveInPlace(
            MatrixOperationSide side, MatrixTriangle storedTriangle, TransposeOperation transA, MatrixDiagonal diag,
            int m, int n,
            float alpha, Array2D<float> a, Array2D<float> b)
        {
            if (side == MatrixOperationSide.Left)
            {
                TriangularSolveInPlaceLeftCase(side, storedTriangle, transA, diag, m, n, alpha, a, b);
            }
            else
            {
                TriangularSolveInPlaceRightCase(side, storedTriangle, transA, diag, m, n, alpha, a, b);
            }
        }

        private void TriangularSolveInPlaceLeftCase(
            MatrixOperationSide side, MatrixTriangle storedTriangle, TransposeOperation transA, MatrixDiagonal diag,
            int m, int n,
            float alpha, Array2D<float> a, Array2D<float> b)
        {
            if (storedTriangle == MatrixTriangle.Upper)
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency)
                {
                    if (diag == MatrixDiagonal.NonUnit)
                    {
                        // Left, Upper, no transpose: each column of B is scaled by alpha and then
                        // solved by the same column-oriented back substitution as the vector
                        // TriangularUpperSolveInPlace.
                        for (int k = 0; k < n; k++)
                        {
                            var b_k = b.Column(k);

                            Algorithms.MultiplyInPlace(m, alpha, b_k);

                            for (int j = m - 1; j >= 0; j--)
                            {
                                var a_j = a.Column(j);

                                var temp1 = b_k[j] = b_k[j] / a_j[j];
                                Algorithms.ScaleAndAddInPlace(j, b_k, -temp1, a_j);
                            }
                        }
                    }
                    else
                    {
                        for (int k = 0; k < n; k++)
                        {
                            var bColumn = b.Column(k);

                            Algorithms.MultiplyInPlace(m, alpha, bColumn);

                            for (int j = m - 1; j >= 0; j--)
                            {
                                var aColumn = a.Column(j);
                                Algorithms.ScaleAndAddInPlace(j, bColumn, -bColumn[j], aColumn);
                            }
                        }
                    }
                }
                else
                {
                    if (diag == MatrixDiagonal.NonUnit)
                    {
                        // Left, Upper, transposed: forward substitution with alpha folded in, so
                        // b[j] is scaled at the moment it is solved. Example: A = [[2, 1], [0,
                        // 4]], alpha = 1 and b = (4, 10) give b0 = 4/2 = 2 and b1 = (10 - 1*2)/4 =
                        // 2.
                        for (int k = 0; k < n; k++)
                        {
                            var b_k = b.Column(k);

                            for (int j = 0; j < m; j++)
                            {
                                var a_j = a.Column(j);
                                b_k[j] = (alpha * b_k[j] - Algorithms.DotProduct(j, a_j, b_k)) / a_j[j];
                            }
                        }
                    }
                    else
                    {
                        for (int k = 0; k < n; k++)
                        {
                            var b_k = b.Column(k);

                            for (int j = 0; j < m; j++)
                            {
                                var a_j = a.Column(j);
                                b_k[j] = alpha * b_k[j] - Algorithms.DotProduct(j, a_j, b_k);
                            }
                        }
                    }
                }
            }
            else
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency)
                {
                    if (diag == MatrixDiagonal.NonUnit)
                    {
                        // Left, Lower, no transpose: scale by alpha, then forward substitution
                        // that removes each solved b[j] from the rows below it.
                        for (int k = 0; k < n; k++)
                        {
                            var b_k = b.Column(k);
                            Algorithms.MultiplyInPlace(m, alpha, b_k);

                            for (int j = 0; j < m; j++)
                            {
                                var a_j = a.Column(j);
                                var temp = b_k[j] = b_k[j] / a_j[j];

                                Algorithms.ScaleAndAddInPlace(m - (j + 1), b_k.From(j + 1), -temp, a_j.From(j + 1));
                            }
                        }
                    }
                    else
                    {
                        for (int k = 0; k < n; k++)
                        {
                            var b_k = b.Column(k);
                            Algorithms.MultiplyInPlace(m, alpha, b_k);

                            for (int j = 0; j < m; j++)
                            {
                                var a_j = a.Column(j);
                                Algorithms.ScaleAndAddInPlace(m - (j + 1), b_k.From(j + 1), -b_k[j], a_j.From(j + 1));
                            }
                        }
                    }
                }
                else
                {
                    if (diag == MatrixDiagonal.NonUnit)
                    {
                        // Left, Lower, transposed: backward substitution with alpha folded in,
                        // using column j below the diagonal and the already solved rows below j.
                        for (int k = 0; k < n; k++)
                        {
                            var b_k = b.Column(k);

                            for (int j = m - 1; j >= 0; j--)
                            {
                                var a_j = a.Column(j);
                                b_k[j] = (alpha * b_k[j] - Algorithms.DotProduct(m - (j + 1), a_j.From(j + 1), b_k.From(j + 1))) / a_j[j];
                            }
                        }
                    }
                    else
                    {
                        for (int k = 0; k < n; k++)
                        {
                            var b_k = b.Column(k);

                            for (int j = m - 1; j >= 0; j--)
                            {
                                b_k[j] = alpha * b_k[j] - Algorithms.DotProduct(m - (j + 1), a.ColumnFrom(j + 1, j), b_k.From(j + 1));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Right side: solves X*op(A) = alpha*B one column of B at a time, using the solved columns
        /// of X as they become final.
        /// </summary>
        private void TriangularSolveInPlaceRightCase(
            MatrixOperationSide side, MatrixTriangle storedTriangle, TransposeOperation transA, MatrixDiagonal diag,
            int m, int n,
            float alpha, Array2D<float> a, Array2D<float> b)
        {
            if (storedTriangle == MatrixTriangle.Upper)
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency)
                {
                    // Upper, no transpose: column j of X depends on columns 0..j-1, so in
                    // ascending j, column j is scaled by alpha, has A[k, j] times each solved
                    // column removed, and is then multiplied by the reciprocal of A[j, j].
                    for (int j = 0; j < n; j++)
                    {
                        var b_j = b.Column(j);
                        var a_j = a.Column(j);

                        Algorithms.MultiplyInPlace(m, alpha, b_j);

                        for (int k = 0; k < j; k++)
                        {
                            Algorithms.ScaleAndAddInPlace(m, b_j, -a_j[k], b.Column(k));
                        }

                        if (diag == MatrixDiagonal.NonUnit)
                        {
                            Algorithms.MultiplyInPlace(m, 1 / a_j[j], b_j);
                        }
                    }
                }
                else
                {
                    // Upper, transposed: in descending k, column k is divided by A[k, k], has A[j,
                    // k] times it removed from each earlier column, and only then is scaled by
                    // alpha. The earlier columns thus receive the unscaled solution and are scaled
                    // by alpha in their own turn, so every column is multiplied by alpha exactly
                    // once.
                    for (int k = n - 1; k >= 0; k--)
                    {
                        var a_k = a.Column(k);
                        var b_k = b.Column(k);
                        if (diag == MatrixDiagonal.NonUnit)
                        {
                            Algorithms.MultiplyInPlace(m, 1 / a_k[k], b_k);
                        }

                        for (int j = 0; j < k; j++)
                        {
                            Algorithms.ScaleAndAddInPlace(m, b.Column(j), -a_k[j], b_k);
                        }

                        Algorithms.MultiplyInPlace(m, alpha, b_k);
                    }
                }
            }
            else
            {
                if (transA == TransposeOperation.NoTranspose || transA == TransposeOperation.NoTransposeJustForEfficiency)
                {
                    // Lower, no transpose: the mirror of the upper case, in descending j because
                    // column j depends on the later columns.
                    for (int j = n - 1; j >= 0; j--)
                    {
                        var a_j = a.Column(j);
                        var b_j = b.Column(j);

                        Algorithms.MultiplyInPlace(m, alpha, b_j);

                        for (int k = j + 1; k < n; k++)
                        {
                            Algorithms.ScaleAndAddInPlace(m, b_j, -a_j[k], b.Column(k));
                        }

                        if (diag == MatrixDiagonal.NonUnit)
                        {
                            Algorithms.MultiplyInPlace(m, 1 / a_j[j], b_j);
                        }
                    }
                }
                else
                {
                    // Lower, transposed: in ascending k, each solved column is pushed into the
                    // later columns before it is scaled by alpha, as in the upper transposed case.
                    for (int k = 0; k < n; k++)
                    {
                        var a_k = a.Column(k);
                        var b_k = b.Column(k);

                        if (diag == MatrixDiagonal.NonUnit)
                        {
                            Algorithms.MultiplyInPlace(m, 1 / a_k[k], b_k);
                        }

                        for (int j = k + 1; j < n; j++)
                        {
                            Algorithms.ScaleAndAddInPlace(m, b.Column(j), -a_k[j], b_k);
                        }

                        Algorithms.MultiplyInPlace(m, alpha, b_k);
                    }
                }
            }
        }

        #endregion


        #region Level-3 Blas Methods

        /// <summary>
        /// Symmetric rank-k update C := alpha*A*A^T + beta*C with A n by k, or alpha*A^T*A + beta*C
        /// with A k by n, writing only the stored triangle of C. Each column j is first scaled by
        /// beta over its triangle part only.
        /// </summary>
        public override void SymmetricRankUpdate(
            MatrixTriangle storedTriangle, TransposeOperation trans,
            int n, int k, float alpha, Array2D<float> a, float beta, Array2D<float> c)
        {
            if (storedTriangle == MatrixTriangle.Upper)
            {
                if (trans == TransposeOperation.NoTranspose || trans == TransposeOperation.NoTransposeJustForEfficiency)
                {
                    for (int j = 0; j < n; j++)
                    {
                        var cColumn_j = c.Column(j);
                        Algorithms.MultiplyInPlace(j + 1, beta, cColumn_j);

                        // No transpose, Upper: for each column l of A, rows 0..j of column j of C
                        // get alpha*A[j, l] times A[0..j, l].
                        for (int l = 0; l < k; l++)
                        {
                            var aColumn_l = a.Column(l);

                            var temp = alpha * aColumn_l[j];

                            Algorithms.ScaleAndAddInPlace(j + 1, cColumn_j, temp, aColumn_l);
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < n; j++)
                    {
                        var cColumn_j = c.Column(j);
                        var aColumn_j = a.Column(j);

                        Algorithms.MultiplyInPlace(j + 1, beta, cColumn_j);

                        // Transposed, Upper: C[i, j] for i <= j adds alpha times the dot product
                        // of columns i and j of A, each of length k.
                        for (int i = 0; i <= j; i++)
                        {
                            cColumn_j[i] += alpha * Algorithms.DotProduct(k, a.Column(i), aColumn_j);
                        }
                    }
                }
            }
            else
            {
                if (trans == TransposeOperation.NoTranspose || trans == TransposeOperation.NoTransposeJustForEfficiency)
                {
                    for (int j = 0; j < n; j++)
                    {
                        // No transpose, Lower: ColumnFrom(j, j) and ColumnFrom(j, l) both start at
                        // row j, so aColumn_l[0] is A[j, l] and rows j..n-1 are updated.
                        var cColumn_j = c.ColumnFrom(j, j);
                        Algorithms.MultiplyInPlace(n - j, beta, cColumn_j);

                        for (int l = 0; l < k; l++)
                        {
                            var aColumn_l = a.ColumnFrom(j, l);
                            var temp = alpha * aColumn_l[0];

                            Algorithms.ScaleAndAddInPlace(n - j, cColumn_j, temp, aColumn_l);
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < n; j++)
                    {
                        var cColumn_j = c.Column(j);
                        Algorithms.MultiplyInPlace(n - j, beta, cColumn_j.From(j));

                        var columnA_j = a.Column(j);

                        // Transposed, Lower: the same dot products for i from j to n-1.
                        for (int i = j; i < n; i++)
                        {
                            cColumn_j[i] += alpha * Algorithms.DotProduct(
                                k, 
                                a.Column(i),
                                columnA_j);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Symmetric rank-2k update C := alpha*(A*B^T + B*A^T) + beta*C, or the form with the
        /// transposes on the left factors, applied to the stored triangle only. Each term follows
        /// the rank-k version with one A factor and one B factor.
        /// </summary>
        public override void SymmetricRankUpdate(
            MatrixTriangle storedTriangle, TransposeOperation trans,
            int n, int k, float alpha, Array2D<float> a, Array2D<float> b, float beta, Array2D<float> c)
        {
            if (storedTriangle == MatrixTriangle.Upper)
            {
                if (trans == TransposeOperation.NoTranspose || trans == TransposeOperation.NoTransposeJustForEfficiency)
                {
                    for (int j = 0; j < n; j++)
                    {
                        var c_j = c.Column(j);
                        Algorithms.MultiplyInPlace(j + 1, beta, c_j);

                        for (int l = 0; l < k; l++)
                        {
                            var a_l = a.Column(l);
                            var b_l = b.Column(l);

                            // No transpose, Upper: column l adds alpha*B[j, l]*A[0..j, l] plus
                            // alpha*A[j, l]*B[0..j, l].
                            Algorithms.ScaleAndAddInPlace(j + 1, c_j, alpha * b_l[j], a_l);
                            Algorithms.ScaleAndAddInPlace(j + 1, c_j, alpha * a_l[j], b_l);
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < n; j++)
                    {
                        var c_j = c.Column(j);
                        var a_j = a.Column(j);
                        var b_j = b.Column(j);

                        Algorithms.MultiplyInPlace(j + 1, beta, c_j);

                        for (int i = 0; i <= j; i++)
                        {
                            // Transposed: C[i, j] adds alpha times the dot product of B's column i
                            // with A's column j and alpha times the dot product of A's column i
                            // with B's column j.
                            c_j[i] += alpha * Algorithms.DotProduct(k, b.Column(i), a_j);
                            c_j[i] += alpha * Algorithms.DotProduct(k, a.Column(i), b_j);
                        }
                    }
                }
            }
            else
            {
                if (trans == TransposeOperation.NoTranspose || trans == TransposeOperation.NoTransposeJustForEfficiency)
                {
                    for (int j = 0; j < n; j++)
                    {
                        var c_j = c.ColumnFrom(j, j);
                        Algorithms.MultiplyInPlace(n - j, beta, c_j);

                        for (int l = 0; l < k; l++)
                        {
                            var a_l = a.ColumnFrom(j, l);
                            var b_l = b.ColumnFrom(j, l);

                            // Lower: a_l[0] and b_l[0] are A[j, l] and B[j, l], since both views
                            // start at row j.
                            Algorithms.ScaleAndAddInPlace(n - j, c_j, alpha * b_l[0], a_l);
                            Algorithms.ScaleAndAddInPlace(n - j, c_j, alpha * a_l[0], b_l);
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < n; j++)
                    {
                        var c_j = c.Column(j);
                        Algorithms.MultiplyInPlace(n - j, beta, c_j.From(j));

                        var a_j = a.Column(j);
                        var b_j = b.Column(j);

                        for (int i = j; i < n; i++)
                        {
                            c_j[i] += alpha * (
                                Algorithms.DotProduct(k, a.Column(i), b_j) +
                                Algorithms.DotProduct(k, b.Column(i), a_j));
                        }
                    }
                }
            }
        }
        #endregion

    }
}
