/*
 * Routes single-precision BLAS-style vector, matrix-vector and matrix-matrix operations either to
 * a native implementation or to a shared managed one. Most public methods first handle trivial
 * sizes or scalars, then call the native implementation when one is attached and a size measure
 * exceeds a threshold from the static tuning limits, and otherwise call the static managed
 * instance. A native implementation can be taken at construction or picked up later through
 * implementation-added events, but only in hybrid mode. Dense matrix-matrix products below the
 * native threshold can be split across threads using cached parallel multipliers. Givens rotation
 * setup and small triangular matrix-vector products are computed here directly.
 */
using System;
using System.Threading;
using Extreme.Mathematics;
using Extreme.Collections;
using Extreme.Providers;

namespace Extreme.Mathematics.LinearAlgebra.Implementation;

/// <summary>
/// Provides linear algebra operations using a managed implementation.
/// </summary>
public partial class ManagedLinearAlgebraOperationsOfSingle :
    LinearAlgebraOperations<float>
{
    #region Fields
    /// <summary>
    /// Set once by the constructor; when false, the event handlers ignore new implementations and
    /// no event subscription is made.
    /// </summary>
    private bool hybridImplementation;
    /// <summary>
    /// Null means every call runs on the managed path; once set, each dispatching method compares
    /// its size measure against a tuning threshold to choose native code.
    /// </summary>
    LinearAlgebraOperations<float> nativeImplementation;

    /// <summary>
    /// Rescaling bounds used only by CreateModifiedGivensRotation: d1 and d2 are moved back inside
    /// (rgbsml, rgbbig), while x1 and the H entries are scaled by rgbsml2 or rgbbig2.
    /// </summary>
    private const float rgbbig2 = 4096f;
    private const float rgbbig = 16777216f;
    private const float rgbsml = 5.9604645e-08f;
    private const float rgbsml2 = 0.00024414062f;

    /// <summary>
    /// Static, so every instance shares the same vector-size crossover points; each vector
    /// operation reads its own ValueN field.
    /// </summary>
    private static CrossoverSizes vectorTuningLimits = new CrossoverSizes(false);
    /// <summary>
    /// Shared managed fallback that receives every call not sent to native code or to a parallel
    /// multiplier.
    /// </summary>
    internal static readonly ManagedSingleLinearAlgebraOperations managedImplementation = new ManagedSingleLinearAlgebraOperations();
    /// <summary>
    /// Static per-operation size thresholds for the matrix-vector and band routines, compared
    /// against m*n, n*n, k*n and similar products.
    /// </summary>
    private static IterationLimits matrixVectorTuningLimits = new IterationLimits(false);
    /// <summary>
    /// Static thresholds for the dense matrix-matrix routines, compared against products computed
    /// in long.
    /// </summary>
    private static SizeThresholds matrixMatrixTuningLimits = new SizeThresholds(false);
    #endregion

    #region Constructors
    /// <exclude/>
    /// <summary>
    /// Infrastructure. This constructor is protected and cannot be
    /// accessed directly. To obtain an instance of this class,
    /// use the <see cref="CoreImplementations{T}.LinearAlgebra"/>
    /// property, or if the type is known at compile time, the
    /// interface type property, such as <see cref="CoreImplementations.ForSingle.LinearAlgebra"/>.
    /// </summary>

    protected ManagedLinearAlgebraOperationsOfSingle()
        : this(false) { }
    /// <exclude/>
    internal ManagedLinearAlgebraOperationsOfSingle(bool hybridImplementation)
    {
        this.hybridImplementation = hybridImplementation;

        // Only hybrid instances look for native code; the protected constructor passes false, so
        // those instances stay purely managed unless the internal setter below is called.
        if (hybridImplementation)
        {
            // Takes the currently registered native implementation, if the manager allows it, so
            // that one registered before construction is not missed.
            if (ImplementationManager<LinearAlgebraOperations<float>>.O)
                nativeImplementation = ImplementationManager<
                    LinearAlgebraOperations<float>>.NativeImplementation;

            // Subscribes for both the real and complex interfaces so that a native implementation
            // registered later can still be attached.
            ImplementationManager<ILinearAlgebraOperations<float>>.AddedImplementation +=
                ImplementationManager_AddedImplementation;
            ImplementationManager<ILinearAlgebraOperations<Complex<float>>>.AddedImplementation +=
                ImplementationManager_AddedImplementation;
        }
    }
    #endregion

    #region Implementation
    /// <summary>
    /// Assigns unconditionally, with no hybrid or platform check, and replaces any native
    /// implementation already held.
    /// </summary>
    internal void NativeLinearAlgebraOperations_AddedImplementation(
        LinearAlgebraOperations<float> implementation)
    {
        nativeImplementation = implementation;
    }

    /// <summary>
    /// Attaches only the first suitable implementation: it returns when not hybrid or when one is
    /// already held, and ignores implementations that report ProcessorIndependent.
    /// </summary>
    private void ImplementationManager_AddedImplementation(object sender,
        ImplementationEventArgs<ILinearAlgebraOperations<float>> e)
    {
        if (!hybridImplementation)
            return;

        if (nativeImplementation != null)
            return;

        // The as-cast leaves nativeImplementation null when the registered object is not a
        // LinearAlgebraOperations<float>, so a later event can still attach one.
        if (e.Implementation.Platform !=
            Platform.ProcessorIndependent)
        {
            nativeImplementation =
                e.Implementation as LinearAlgebraOperations<float>;
        }
    }

    /// <summary>
    /// Same rules as the real-valued handler; it differs only in the event argument type it
    /// receives.
    /// </summary>
    private void ImplementationManager_AddedImplementation(object sender,
        ImplementationEventArgs<ILinearAlgebraOperations<Complex<float>>> e)
    {
        if (!hybridImplementation)
            return;

        if (nativeImplementation != null)
            return;

        if (e.Implementation.Platform !=
            Platform.ProcessorIndependent)
        {
            // The implementation from the complex-typed event is kept only if it is also a
            // LinearAlgebraOperations<float>; otherwise the field remains null.
            nativeImplementation =
                e.Implementation as LinearAlgebraOperations<float>;
        }
    }
    #endregion

    #region Properties

    #region Name
    /// <summary>
    /// Gets a user-friendly name for the provider type.
    /// </summary>
    /// <value>
    /// A user-friendly name for the provider type.
    /// </value>
    public override string Name
    {
        get
        {
            // Reflects the construction mode only, not whether a native implementation has
            // actually been attached.
            return hybridImplementation ? "Hybrid managed/native implementation"
                : "Managed implementation";
        }
    }
    #endregion

    #region Platform
    /// <exclude/>
    /// <summary>
    /// Gets an abstract identifier for the platform for which the implementation
    /// is designed.
    /// </summary>
    /// <value>
    /// <see cref="Extreme.Providers.Platform.ProcessorIndependent"/>
    /// </value>
    /// <remarks>
    /// <para>
    /// When multiple implementations of a class type have been registered
    /// for the same result type, the implementation for <see cref="Platform.ProcessorIndependent"/>
    /// has the lowest priority; it will be selected only when there is no other, more
    /// suitable implementation.
    /// </para>
    /// </remarks>
    public override Platform Platform
    {
        get
        {
            // Adds the X86_X64 flag only once native code is attached, so the reported platform
            // can change after construction.
            if (nativeImplementation != null)
                return Platform.ProcessorIndependent | Platform.X86_X64;
            else
                return Platform.ProcessorIndependent;
        }
    }
    #endregion

    #endregion

    #region ILinearAlgebraOperations<float> Members

    #region Vector-vector operations

    #region Multiply

    /// <summary>
    /// Scales x by alpha in place, with no work when n is zero or alpha is one.
    /// </summary>
    public override void MultiplyInPlace(Int32 n, float alpha,
        ArraySlice<float> x)
    {
        if (n == 0)
            return;

        if (alpha == 1)
            return;

        // Strictly greater: for n equal to the threshold, the managed path is used.
        if (nativeImplementation !=
            null && n > vectorTuningLimits.Value7)
        {
            nativeImplementation.MultiplyInPlace(n, alpha, x);
            return;
        }

        managedImplementation.MultiplyInPlace(n, alpha, x);
    }
    #endregion

    #region MultiplyAdd
    /// <summary>
    /// Adds alpha*x into y; a zero alpha returns before dispatch because y would be unchanged.
    /// </summary>
    public override void MultiplyAndAddInPlace(Int32 n,
        float alpha, ArraySlice<float> x, ArraySlice<float> y)
    {
        if (n == 0 || alpha == 0)
            return;

        if (nativeImplementation != null &&
            n > vectorTuningLimits.Value1)
        {
            nativeImplementation.MultiplyAndAddInPlace(
                n, alpha, x, y);
            return;
        }

        managedImplementation.MultiplyAndAddInPlace(n, alpha, x, y);
    }

    #endregion

    #region DotProduct
    /// <summary>
    /// Returns the dot product of the first n strided elements of x and y.
    /// </summary>
    public override float DotProduct(Int32 n, ArraySlice<float> x,
        ArraySlice<float> y)
    {
        // The native check comes before the size check, so a positive threshold keeps non-positive
        // n on the managed side, where it returns 0.
        if (nativeImplementation != null)
        {
            if (n > vectorTuningLimits.Value3)
                return nativeImplementation.DotProduct(n, x, y);
        }
        if (n <= 0)
            return 0;

        return managedImplementation.DotProduct(n, x, y);
    }
    #endregion

    #region Swap
    /// <summary>
    /// Exchanges the contents of x and y; n of zero returns immediately.
    /// </summary>
    public override void Swap(Int32 n, ArraySlice<float> x,
        ArraySlice<float> y)
    {
        if (n == 0)
            return;

        if (nativeImplementation != null &&
            n > vectorTuningLimits.Value8)
        {
            nativeImplementation.Swap(n, x, y);
            return;
        }

        managedImplementation.Swap(n, x, y);
    }
    #endregion

    #region Copy
    /// <summary>
    /// Copies x into y; unlike most routines, there is no early return for n of zero, so that case
    /// reaches the managed implementation.
    /// </summary>
    public override void Copy(Int32 n, ArraySlice<float> x,
        ArraySlice<float> y)
    {
        if (nativeImplementation != null)
        {
            if (n > vectorTuningLimits.Value2)
            {
                nativeImplementation.Copy(n, x, y);
                return;
            }
        }

        managedImplementation.Copy(n, x, y);
    }
    #endregion

    #region TwoNorm
    /// <summary>
    /// Euclidean norm of x.
    /// </summary>
    public override float TwoNorm(Int32 n, ArraySlice<float> x)
    {
        if (n < 1)
            return 0;
        // A single element needs no scaling or square root: the norm is its absolute value, for
        // example 3 for x = { -3 }.
        if (n == 1)
            return Math.Abs(x[0]);

        if (nativeImplementation != null &&
            n > vectorTuningLimits.Value4)
        {
            return nativeImplementation.TwoNorm(n, x);
        }

        return managedImplementation.TwoNorm(n, x);
    }
    #endregion

    #region OneNorm
    /// <summary>
    /// Sum-of-magnitudes norm; n of zero returns 0 without dispatch.
    /// </summary>
    public override float OneNorm(Int32 n, ArraySlice<float> x)
    {
        if (n == 0)
            return 0;

        if (nativeImplementation != null)
        {
            if (n > vectorTuningLimits.Value0)
            {
                return nativeImplementation.OneNorm(n, x);
            }
        }

        return managedImplementation.OneNorm(n, x);
    }
    #endregion

    #region AbsoluteMaxIndex

    /// <summary>
    /// There is no early return here, so n of zero or less is handed on to the selected
    /// implementation.
    /// </summary>
    public override Int32 AbsoluteMaxIndex(Int32 n, ArraySlice<float> x)
    {
        if (nativeImplementation != null)
        {
            if (n > vectorTuningLimits.Value9)
                return nativeImplementation.AbsoluteMaxIndex(n, x);
        }
        return managedImplementation.AbsoluteMaxIndex(n, x);
    }
    #endregion

    #region CreateGivensRotation
    /// <summary>
    /// Computes c and s so that the rotation maps (a, b) to (r, 0), then overwrites a with r and b
    /// with the value z. For example, a = 3 and b = 4 give norm 7, r = 5, c = 0.6, s = 0.8, and
    /// because |b| &gt;= |a|, z = 1/c, about 1.667.
    /// </summary>
    public override void CreateGivensRotation(ref float a,
        ref float b, ref float c, ref float s)
    {
        // Compares magnitudes so that r takes the sign of whichever input is larger in magnitude;
        // on a tie, b supplies the sign.
        float abs_a = Math.Abs(a);
        float abs_b = Math.Abs(b);

        // Compute the sign of r.
        float maxAbs = abs_a > abs_b ? a : b;

        // The norm is computed by dividing by abs(a) + abs(b),
        // which is a trick to avoid overflow.
        float norm = (float)(abs_a + abs_b);

        float a1, b1, r, z;
        // Zero norm means a = b = 0, which would divide by zero below; the identity rotation is
        // returned instead.
        if (norm != 0)
        {
            a1 = (float)(a / norm);
            b1 = (float)(b / norm);
            if (maxAbs < 0)
            {
                r = -norm * (float)Math.Sqrt(a1 * a1 + b1 * b1);
            }
            else
            {
                r = norm * (float)Math.Sqrt(a1 * a1 + b1 * b1);
            }
            // Because r carries the sign of the larger input, that input's cosine or sine is
            // positive.
            c = (float)(a / r);
            s = (float)(b / r);

            // Compute z
            z = 1;
            // z stores s when |a| is larger and 1/c when |b| dominates with c nonzero; it remains
            // 1 if c is zero.
            if (abs_a > abs_b)
            {
                z = s;
            }
            if ((abs_b >= abs_a) && (c != 0))
            {
                z = 1 / c;
            }
        }
        else
        {
            // For a = b = 0, the result is the identity rotation with a = 0 and b = 0.
            c = 1;
            r = 0;
            z = 0;
            s = z;
        }
        a = r;
        b = z;
    }
    #endregion

    #region Rotate
    /// <summary>
    /// Applies the plane rotation to x and y; the identity rotation (c = 1, s = 0) returns early
    /// because it changes nothing.
    /// </summary>
    public override void Rotate(Int32 n, ArraySlice<float> x, ArraySlice<float> y,
        float c, float s)
    {
        if (n == 0)
            return;

        if (c == 1 && s == 0)
            return;

        if (nativeImplementation != null && n > vectorTuningLimits.Value5)
        {
            nativeImplementation.Rotate(n, x, y, c, s);
            return;
        }

        managedImplementation.Rotate(n, x, y, c, s);
    }
    #endregion

    #region CreateModifiedGivensRotation
    /// <summary>
    /// Builds the modified Givens matrix H and returns its layout in param[0]: -1 means all four
    /// entries are stored in param[1..4] as h11, h21, h12, h22; 0 means only h21 and h12 are
    /// stored; 1 means only h11 and h22 are stored. A value of -2 means H is the identity. d1, d2
    /// and x1 are updated in place.
    /// </summary>
    public override void CreateModifiedGivensRotation(ref float d1, ref float d2,
        ref float x1, float y1, float[] param)
    {
        CF.O(param, "param");
        CF.O(param, 5, "param");

        // Initialize output variables.
        float h11 = 0, h12 = 0, h21 = 0, h22 = 0;

        int flag;
        // A negative d1 zeroes the outputs and all four parameters and returns with flag -1.
        if (d1 < 0)
        {
            flag = -1;
            param[0] = flag;
            param[1] = param[2] = param[3] = param[4] = 0;
            d1 = d2 = x1 = 0;
            return;
        }

        float u, w;
        // When d2*y1 is zero, the rotation is the identity: param[0] is set to -2, and d1, d2, x1
        // and param[1..4] are left unchanged.
        if ((w = d2 * y1) == 0)
        {
            param[0] = -2;
            return;
        }

        u = d1 * x1;
        float v = w * y1;
        float abs_u = Math.Abs(u);
        float abs_x1 = Math.Abs(x1);
        // Compares |d1*x1*x1| with |d2*y1*y1| to choose the form. For example, d1 = d2 = 1, x1 = 2
        // and y1 = 1 give 4 > 1, so this branch gives h21 = -0.5, h12 = 0.5, z = 1.25, d1 = d2 =
        // 0.8 and x1 = 2.5, with flag 0.
        if ((abs_u * abs_x1) > Math.Abs(v))
        {
            h21 = (-y1 / x1);
            h12 = w / u;
            float z = 1 - h12 * h21;
            // A non-positive z would make the scaled d1 and d2 invalid, so everything is zeroed
            // with flag -1.
            if (z <= 0)
            {
                flag = -1;
                param[0] = flag;
                param[1] = param[2] = param[3] = param[4] = 0;
                d1 = d2 = x1 = 0;
                return;
            }
            flag = 0;
            d1 = d1 / z;
            d2 = d2 / z;
            x1 = x1 * z;
        }
        else
        {
            // Here v = d2*y1*y1, so v < 0 means d2 is negative, and the outputs are zeroed with
            // flag -1.
            if (v < 0)
            {
                flag = -1;
                param[0] = flag;
                param[1] = param[2] = param[3] = param[4] = 0;
                d1 = d2 = x1 = 0;
                return;
            }
            flag = 1;
            // Uses the other form, where h11 and h22 are the free entries. Since z = 1 +
            // d1*x1²/(d2*y1²) is at least 1 and d2 > 0 here, the swapped d1 is never negative.
            h11 = u / w;
            h22 = x1 / y1;
            float z = (1 + h11 * h22);
            float tmp = d2 / z;
            d2 = d1 / z;
            d1 = tmp;
            x1 = y1 * z;
        }

        // d1 is non-negative after both branches, so only positive bounds are tested; a d1 of
        // exactly zero is left as it is.
        if (d1 <= rgbsml)
        {
            if (d1 != 0)
            {
                // Rescaling makes every H entry explicit: the implicit ones (h11 = h22 = 1 for
                // flag 0, h21 = -1 and h12 = 1 for flag 1) are filled in, and flag becomes -1 so
                // that all four are written out.
                if (flag == 0)
                {
                    h11 = 1;
                    h22 = 1;
                    flag = -1;
                }
                else if (flag > 0)
                {
                    h21 = -1;
                    h12 = 1;
                    flag = -1;
                }

                // Each pass multiplies d1 by rgbbig and multiplies x1, h11 and h12 by rgbsml2,
                // repeating until d1 exceeds rgbsml.
                do
                {
                    d1 = d1 * rgbbig;
                    x1 = x1 * rgbsml2;
                    h11 *= rgbsml2;
                    h12 *= rgbsml2;
                }
                while (d1 <= rgbsml);
            }
        }
        else if (d1 >= rgbbig)
        {
            if (flag == 0)
            {
                h11 = 1;
                h22 = 1;
                flag = -1;
            }
            else if (flag > 0)
            {
                h21 = -1;
                h12 = 1;
                flag = -1;
            }

            // This is the mirror case for a large d1: d1 shrinks by rgbsml while x1, h11 and h12
            // grow by rgbbig2 until d1 drops below rgbbig.
            do
            {
                d1 = d1 * rgbsml;
                x1 = x1 * rgbbig2;
                h11 *= rgbbig2;
                h12 *= rgbbig2;
            }
            while (d1 >= rgbbig);
        }

        float dAbs;
        // d2 can be negative from the flag-0 branch, so its magnitude is tested and the loops
        // below stop on the signed bound that matches d2's sign.
        if ((dAbs = Math.Abs(d2)) <= rgbsml)
        {
            if (d2 != 0)
            {
                if (flag == 0)
                {
                    h11 = 1;
                    h22 = 1;
                    flag = -1;
                }
                else if (flag > 0)
                {
                    h21 = -1;
                    h12 = 1;
                    flag = -1;
                }

                // Only h21 and h22, the second row of H, follow the d2 scaling; x1 does not depend
                // on d2.
                if (d2 > 0)
                {
                    do
                    {
                        d2 = d2 * rgbbig;
                        h21 *= rgbsml2;
                        h22 *= rgbsml2;
                    }
                    while (d2 <= rgbsml);
                }
                else
                {
                    do
                    {
                        d2 = d2 * rgbbig;
                        h21 *= rgbsml2;
                        h22 *= rgbsml2;
                    }
                    while (d2 >= -rgbsml);
                }
            }
        }
        else if (dAbs >= rgbbig)
        {
            if (flag == 0)
            {
                h11 = 1;
                h22 = 1;
                flag = -1;
            }
            else if (flag > 0)
            {
                h21 = -1;
                h12 = 1;
                flag = -1;
            }

            // Same sign split for a large |d2|: each pass shrinks d2 by rgbsml and grows h21 and
            // h22 by rgbbig2.
            if (d2 > 0)
            {
                do
                {
                    d2 = d2 * rgbsml;
                    h21 *= rgbbig2;
                    h22 *= rgbbig2;
                }
                while (d2 >= rgbbig);
            }
            else
            {
                do
                {
                    d2 = d2 * rgbsml;
                    h21 *= rgbbig2;
                    h22 *= rgbbig2;
                }
                while (d2 <= -rgbbig);
            }
        }

        // param must have room for at least five entries; the checks at the top of this method
        // take it and that length.
        param[0] = flag;

        // Only the entries that the flag marks as stored are written; any other param slots keep
        // whatever the caller left in them.
        if (flag < 0)
        {
            param[1] = h11;
            param[2] = h21;
            param[3] = h12;
            param[4] = h22;
        }
        else if (flag == 0)
        {
            param[2] = h21;
            param[3] = h12;
        }
        else
        {
            param[1] = h11;
            param[4] = h22;
        }
    }		// CreateModifiedGivensRotation
    #endregion

    #region ApplyModifiedGivensRotation
    /// <summary>
    /// Applies the H encoded in param to x and y; a null param throws before any dispatch.
    /// </summary>
    public override void ApplyModifiedGivensRotation(Int32 n, ArraySlice<float> x,
        ArraySlice<float> y, float[] param)
    {
        if (param == null)
            throw new ArgumentNullException("param");

        if (nativeImplementation != null && n > vectorTuningLimits.Value6)
        {
            nativeImplementation.ApplyModifiedGivensRotation(n, x, y, param);
            return;
        }

        managedImplementation.ApplyModifiedGivensRotation(n, x, y, param);
    }
    #endregion
    #endregion

    #region Threaded Operation

    /// <summary>
    /// Static cache of parallel multipliers, one slot per thread count from 1 to ProcessorCount,
    /// with slot 0 used for a requested -1.
    /// </summary>
    private static readonly ParallelLinearAlgebraOperationsOfSingle[] basicMatrixMultipliers = new ParallelLinearAlgebraOperationsOfSingle[ParallelHelper.ProcessorCount + 1];

    /// <summary>
    /// Maps the requested thread count to a cache slot and creates the multiplier lazily. For
    /// example, with 8 processors the array has 9 slots, a request of 12 uses slot 8, and a request
    /// of 4 uses slot 4.
    /// </summary>
    internal static ParallelLinearAlgebraOperationsOfSingle GetBasicMatrixMultiplier(int maxDegreeOfParallelism)
    {
        int index = -1;
        if (maxDegreeOfParallelism == -1)
            index = 0;
        else if (maxDegreeOfParallelism >= basicMatrixMultipliers.Length)
            index = basicMatrixMultipliers.Length - 1;
        else if (maxDegreeOfParallelism > 0)
            index = maxDegreeOfParallelism;

        // Zero and any negative value other than -1 leave index at -1 and are rejected.
        if (index < 0)
            throw new ArgumentOutOfRangeException("maxDegreeOfParallelism");

        var bmm = basicMatrixMultipliers[index];
        // Some thread safety. No locking necessary, but we need to avoid
        // creating more than one basic multiplier for the same number
        // of threads.
        if (bmm == null)
        {
            // Stores the new instance only if the slot is still null; if two threads race, the
            // loser's instance is discarded.
            Interlocked.CompareExchange<ParallelLinearAlgebraOperationsOfSingle>(ref basicMatrixMultipliers[index],
                new ParallelLinearAlgebraOperationsOfSingle(maxDegreeOfParallelism), null);
            // Re-reading the slot makes every caller return the same stored instance, whichever
            // thread won. That instance is built with the unclamped request, not the slot index.
            bmm = basicMatrixMultipliers[index];
        }
        return bmm;
    }

    #endregion

    #region Matrix-vector operations
    #region MultiplyAdd

    /// <summary>
    /// Computes y = alpha*op(A)*x + beta*y. &amp;&amp; binds tighter than ||, so the quick return
    /// covers empty sizes, and also alpha = 0 together with beta = 1.
    /// </summary>
    public override void MultiplyAndAddInPlace(TransposeOperation transA,
        Int32 m, Int32 n, float alpha, Array2D<float> a,
        ArraySlice<float> x, float beta, ArraySlice<float> y)
    {
        if (m == 0 || n == 0 || alpha == 0 && beta == 1)
            return;

        // The cost measure is m*n, compared with the first matrix-vector threshold.
        if (m * n > matrixVectorTuningLimits.Value1 && nativeImplementation != null)
        {
            nativeImplementation.MultiplyAndAddInPlace(transA, m, n, alpha, a, x, beta, y);
            return;
        }
        // For real data, the conjugate form is the same as the plain form, so both take the
        // non-transposed path.
        bool nonTranspose =
            (transA == TransposeOperation.NonTranspose
            || transA == TransposeOperation.ConjugateNoTranspose);

        if (nonTranspose)
        {
            // With alpha zero, only the y term is left; its length is m in the non-transposed case
            // and n in the transposed case.
            if (alpha == 0)
            {
                ETB.O(m, beta, y);
            }
            else if (alpha == 1)
            {
                MTB.O(m, n, a, x, beta, y);
            }
            else
            {
                MTB.O(m, n, alpha, a, x, beta, y);
            }
        }
        else
        {
            if (alpha == 0)
            {
                ETB.O(n, beta, y);
            }
            else if (alpha == 1)
            {
                MTB.AB(m, n, a, x, beta, y);
            }
            else
            {
                MTB.AB(m, n, alpha, a, x, beta, y);
            }
        }
    }
    #endregion

    #region TriangularMultiply

    /// <summary>
    /// Computes x = op(A)*x in place for a triangular A; the triangle, transpose and diagonal
    /// options select one of eight managed helpers below.
    /// </summary>
    public override void TriangularMultiplyInPlace(MatrixTriangle storedTriangle,
        TransposeOperation transA, MatrixDiagonal diag, Int32 n,
        Array2D<float> a, ArraySlice<float> x)
    {
        if (n == 0)
            return;


        // Only n is compared with the threshold here, not n*n as in the symmetric rank updates.
        if (n > matrixVectorTuningLimits.Value9 && nativeImplementation != null)
        {
            nativeImplementation.TriangularMultiplyInPlace(storedTriangle, transA, diag, n, a, x);
            return;
        }

        // As in the general product, ConjugateNoTranspose is grouped with NonTranspose.
        if (storedTriangle == MatrixTriangle.Upper)
        {
            if (transA == TransposeOperation.NonTranspose
                || transA == TransposeOperation.ConjugateNoTranspose)
            {
                if (diag == MatrixDiagonal.NonUnit)
                    multiplyUpperNonUnit(n, a, x);
                else
                    multiplyUpperUnit(n, a, x);
            }
            else
            {
                if (diag == MatrixDiagonal.NonUnit)
                    multiplyUpperTransposedNonUnit(n, a, x);
                else
                    multiplyUpperTransposedUnit(n, a, x);
            }
        }
        else
        {
            if (transA == TransposeOperation.NonTranspose
                || transA == TransposeOperation.ConjugateNoTranspose)
            {
                if (diag == MatrixDiagonal.NonUnit)
                    multiplyLowerNonUnit(n, a, x);
                else
                    multiplyLowerUnit(n, a, x);
            }
            else
            {
                if (diag == MatrixDiagonal.NonUnit)
                    multiplyLowerTransposedNonUnit(n, a, x);
                else
                    multiplyLowerTransposedUnit(n, a, x);
            }
        }
    }

    /// <summary>
    /// Works column by column in ascending j. The only direct write to x[j] happens at step j,
    /// after x[j] has been read and passed along with the leading j entries and column j, and it
    /// then scales x[j] by the diagonal entry A[j,j].
    /// </summary>
    private static void multiplyUpperNonUnit(int n,
        Array2D<float> a, ArraySlice<float> x)
    {
        // The contiguous case wraps the backing array from x.Offset as an Array1D, which ignores
        // stride and is therefore used only when the stride is 1.
        if (x.Stride == 1)
        {
            Array1D<float> arr = new Array1D<float>(x.Values, x.Offset);
            for (int j = 0; j < n; j++)
            {
                Array1D<float> columnJ = a.Column(j);
                ETB.Z(j, arr, arr[j], columnJ);
                arr[j] = arr[j] * columnJ[j];
            }
        }
        else
        {
            for (int j = 0; j < n; j++)
            {
                Array1D<float> columnJ = a.Column(j);
                ETB.O(j, x, x[j], columnJ);
                x[j] = x[j] * columnJ[j];
            }
        }
    }

    private static void multiplyUpperUnit(int n,
        Array2D<float> a, ArraySlice<float> x)
    {
        if (x.Stride == 1)
        {
            Array1D<float> arr = new Array1D<float>(x.Values, x.Offset);
            // Starts at column 1 and never writes x[j] directly; with a unit diagonal, no diagonal
            // scaling step is needed.
            for (int j = 1; j < n; j++)
            {
                ETB.Z(j, arr, arr[j], a.Column(j));
            }
        }
        else
        {
            for (int j = 1; j < n; j++)
            {
                ETB.O(j, x, x[j], a.Column(j));
            }
        }
    }

    /// <summary>
    /// Fills x from the last index down. When index p is assigned, indices 0..p are still
    /// unwritten, and the count n-i+1 includes the diagonal position.
    /// </summary>
    private static void multiplyUpperTransposedNonUnit(int n,
        Array2D<float> a, ArraySlice<float> x)
    {
        if (x.Stride == 1)
        {
            Array1D<float> arr = new Array1D<float>(x.Values, x.Offset);
            for (int i = 1; i <= n; i++)
            {
                arr[n - i] = ETB.O(n - i + 1, arr, a.Column(n - i));
            }
        }
        else
        {
            for (int i = 1; i <= n; i++)
            {
                x[n - i] = ETB.O(n - i + 1, x, a.Column(n - i));
            }
        }
    }

    /// <summary>
    /// Goes downward from n-1 to 1 and adds a contribution that excludes the diagonal, so x[0] is
    /// never modified.
    /// </summary>
    private static void multiplyUpperTransposedUnit(int n,
        Array2D<float> a, ArraySlice<float> x)
    {
        if (x.Stride == 1)
        {
            Array1D<float> arr = new Array1D<float>(x.Values, x.Offset);
            for (int j = 1; j < n; j++)
            {
                arr[n - j] += ETB.O(n - j, arr, a.Column(n - j));
            }
        }
        else
        {
            for (int j = 1; j < n; j++)
            {
                x[n - j] += ETB.O(n - j, x, a.Column(n - j));
            }
        }
    }

    /// <summary>
    /// Walks j downward from n-1, passing the n-1-j entries below position j and the matching part
    /// of column j, then scales x[j] by A[j,j]; at j = n-1, the count is zero.
    /// </summary>
    private static void multiplyLowerNonUnit(int n,
        Array2D<float> a, ArraySlice<float> x)
    {
        if (x.Stride == 1)
        {
            Array1D<float> arr = new Array1D<float>(x.Values, x.Offset);
            for (int i = 1; i <= n; i++)
            {
                int j = n - i;
                Array1D<float> columnJ = a.Column(j);
                ETB.Z(i - 1, arr.From(j + 1), arr[j], columnJ.From(j + 1));
                arr[j] = arr[j] * columnJ[j];
            }
        }
        else
        {
            for (int i = 1; i <= n; i++)
            {
                int j = n - i;
                Array1D<float> columnJ = a.Column(j);
                ETB.O(i - 1, x.From(j + 1), x[j], columnJ.From(j + 1));
                x[j] = x[j] * columnJ[j];
            }
        }
    }

    /// <summary>
    /// Walks k from n-2 down to 0; x[n-1] is not directly written, as fits a unit lower triangle.
    /// </summary>
    private static void multiplyLowerUnit(int n,
        Array2D<float> a, ArraySlice<float> x)
    {
        if (x.Stride == 1)
        {
            Array1D<float> arr = new Array1D<float>(x.Values, x.Offset);
            for (int j = 2; j <= n; j++)
            {
                int k = n - j;
                Array1D<float> columnJ = a.Column(k);
                ETB.Z(j - 1, arr.From(k + 1), arr[k],
                    columnJ.From(k + 1));
            }
        }
        else
        {
            for (int j = 2; j <= n; j++)
            {
                int k = n - j;
                Array1D<float> columnJ = a.Column(k);
                ETB.O(j - 1, x.From(k + 1), x[k],
                    columnJ.From(k + 1));
            }
        }
    }

    /// <summary>
    /// Ascending j: x[j] becomes a combination over indices j..n-1, which are still unwritten at
    /// that step because every earlier step wrote only an index below j.
    /// </summary>
    private static void multiplyLowerTransposedNonUnit(int n,
        Array2D<float> a, ArraySlice<float> x)
    {
        if (x.Stride == 1)
        {
            Array1D<float> arr = new Array1D<float>(x.Values, x.Offset);
            for (int j = 0; j < n; j++)
            {
                arr[j] = ETB.O(n - j, arr.From(j), a.ColumnFrom(j, j));
            }
        }
        else
        {
            for (int j = 0; j < n; j++)
            {
                x[j] = ETB.O(n - j, x.From(j), a.ColumnFrom(j, j));
            }
        }
    }

    /// <summary>
    /// Each step updates x[j-1] from indices j..n-1 using column j-1 below the diagonal; x[n-1] is
    /// never modified.
    /// </summary>
    private static void multiplyLowerTransposedUnit(int n,
        Array2D<float> a, ArraySlice<float> x)
    {
        if (x.Stride == 1)
        {
            Array1D<float> arr = new Array1D<float>(x.Values, x.Offset);
            for (int j = 1; j < n; j++)
            {
                arr[j - 1] += ETB.O(n - j,
                    arr.From(j), a.ColumnFrom(j, j - 1));
            }
        }
        else
        {
            for (int j = 1; j < n; j++)
            {
                x[j - 1] += ETB.O(n - j,
                    x.From(j), a.ColumnFrom(j, j - 1));
            }
        }
    }
    #endregion

    #region TriangularSolve
    /// <summary>
    /// No managed shortcut exists here; below the threshold, or without native code, the call goes
    /// to the shared managed instance.
    /// </summary>
    public override void TriangularSolveInPlace(
        MatrixTriangle storedTriangle,
        TransposeOperation transA,
        MatrixDiagonal diag, Int32 n,
        Array2D<float> a, ArraySlice<float> x)
    {
        if (n == 0)
            return;
        if (n > matrixVectorTuningLimits.Value10 && nativeImplementation != null)
        {
            nativeImplementation.TriangularSolveInPlace(storedTriangle, transA, diag, n, a, x);
            return;
        }
        managedImplementation.TriangularSolveInPlace(storedTriangle, transA, diag, n, a, x);
    }
    #endregion

    #region SymmetricMultiplyAdd

    /// <summary>
    /// Never dispatches to native code directly; the only size-independent shortcut is alpha = 0.
    /// </summary>
    public override void SymmetricMultiplyAndAddInPlace(
        MatrixTriangle storedTriangle, Int32 n, float alpha,
        Array2D<float> a, ArraySlice<float> x, float beta, ArraySlice<float> y)
    {

        if (n == 0 || alpha == 0 && beta == 1)
            return;
        // With alpha zero, y = beta*y goes through this class's own MultiplyInPlace, so it can
        // still reach native code for a long y.
        if (alpha == 0)
        {
            MultiplyInPlace(n, beta, y);
            return;
        }
        managedImplementation.SymmetricMultiplyAndAddInPlace(storedTriangle, n, alpha, a, x, beta, y);
    }
    #endregion

    #region RankUpdate

    /// <summary>
    /// Adds alpha*x*y^T into A; the cost measure is m*n.
    /// </summary>
    public override void RankUpdate(Int32 m, Int32 n, float alpha,
        ArraySlice<float> x, ArraySlice<float> y, Array2D<float> a)
    {
        if (m == 0 || n == 0 || alpha == 0)
            return;
        if (m * n > matrixVectorTuningLimits.Value2 && nativeImplementation != null)
        {
            nativeImplementation.RankUpdate(m, n, alpha, x, y, a);
            return;
        }
        managedImplementation.RankUpdate(m, n, alpha, x, y, a);
    }
    #endregion

    #region SymmetricRankUpdate

    /// <summary>
    /// The cost measure is n*n even though only one triangle is updated.
    /// </summary>
    public override void SymmetricRankUpdate(
        MatrixTriangle storedTriangle, Int32 n, float alpha,
        ArraySlice<float> x, Array2D<float> a)
    {
        if (n == 0 || alpha == 0)
            return;

        if (n * n > matrixVectorTuningLimits.Value5 && nativeImplementation != null)
        {
            nativeImplementation.SymmetricRankUpdate(
                storedTriangle, n, alpha, x, a);
            return;
        }
        managedImplementation.SymmetricRankUpdate(storedTriangle, n, alpha, x, a);
    }
    #endregion

    #region SymmetricRankUpdate2

    /// <summary>
    /// Two-vector form of the symmetric rank update, with its own threshold field but the same n*n
    /// measure.
    /// </summary>
    public override void SymmetricRankUpdate(
        MatrixTriangle storedTriangle, Int32 n, float alpha,
        ArraySlice<float> x, ArraySlice<float> y, Array2D<float> a)
    {
        if (n == 0 || alpha == 0)
            return;

        if (n * n > matrixVectorTuningLimits.Value6 && nativeImplementation != null)
        {
            nativeImplementation.SymmetricRankUpdate(storedTriangle,
                n, alpha, x, y, a);
            return;
        }
        managedImplementation.SymmetricRankUpdate(storedTriangle, n, alpha, x, y, a);
    }
    #endregion
    #endregion

    #region Matrix-matrix operations

    #region BandMultiplyAdd

    /// <summary>
    /// The cost measure is the band width times the shorter dimension. For example, kl = 2, ku = 3,
    /// m = 100 and n = 80 give 5*80 = 400.
    /// </summary>
    public override void BandMultiplyAndAddInPlace(
        TransposeOperation transA, Int32 m, Int32 n,
        Int32 kl, Int32 ku, float alpha,
        Array2D<float> a, ArraySlice<float> x,
        float beta, ArraySlice<float> y)
    {

        if (m == 0 || n == 0 || alpha == 0 && beta == 1)
            return;

        // The measure is computed in float, so large band sizes are compared as floating-point
        // values rather than as ints.
        if ((float)(ku + kl) * Math.Min(m, n) > matrixVectorTuningLimits.Value0 && nativeImplementation != null)
        {
            nativeImplementation.BandMultiplyAndAddInPlace(transA, m, n,
                kl, ku, alpha, a, x, beta, y);
            return;
        }

        managedImplementation.BandMultiplyAndAddInPlace(transA, m, n, kl, ku, alpha, a, x, beta, y);
    }
    #endregion

    #region BandSymmetricMultiplyAdd

    /// <summary>
    /// As in the dense symmetric case, alpha = 0 reduces to scaling y by beta through
    /// MultiplyInPlace.
    /// </summary>
    public override void BandSymmetricMultiplyAndAddInPlace(
        MatrixTriangle storedTriangle, Int32 n, Int32 k, float alpha,
        Array2D<float> a, ArraySlice<float> x,
        float beta, ArraySlice<float> y)
    {
        if (n == 0 || alpha == 0 && beta == 1)
            return;
        if (alpha == 0)
        {
            MultiplyInPlace(n, beta, y);
            return;
        }

        // The cost measure counts both off-diagonal bands, 2*k*n.
        if (2 * k * n > matrixVectorTuningLimits.Value3 && nativeImplementation != null)
        {
            nativeImplementation.BandSymmetricMultiplyAndAddInPlace(storedTriangle, n, k, alpha, a, x, beta, y);
            return;
        }

        managedImplementation.BandSymmetricMultiplyAndAddInPlace(storedTriangle, n, k, alpha, a, x, beta, y);
    }
    #endregion


    #region BandTriangularMultiply

    /// <summary>
    /// The cost measure is k*n; n of zero returns before dispatch.
    /// </summary>
    public override void BandTriangularMultiplyInPlace(
        MatrixTriangle storedTriangle, TransposeOperation transA,
        MatrixDiagonal diag, Int32 n, Int32 k,
        Array2D<float> a, ArraySlice<float> x)
    {
        if (n == 0)
            return;

        if (k * n > matrixVectorTuningLimits.Value7 && nativeImplementation != null)
        {
            nativeImplementation.BandTriangularMultiplyInPlace(storedTriangle, transA,
                diag, n, k, a, x);
            return;
        }

        managedImplementation.BandTriangularMultiplyInPlace(storedTriangle, transA, diag, n, k, a, x);
    }
    #endregion

    #region BandTriangularSolve

    /// <summary>
    /// Same selection rule as the band triangular multiply, but with its own threshold field.
    /// </summary>
    public override void BandTriangularSolveInPlace(
        MatrixTriangle storedTriangle, TransposeOperation transA,
        MatrixDiagonal diag, Int32 n, Int32 k,
        Array2D<float> a, ArraySlice<float> x)
    {
        if (n == 0)
            return;
        if (k * n > matrixVectorTuningLimits.Value8 && nativeImplementation != null)
        {
            nativeImplementation.BandTriangularSolveInPlace(storedTriangle, transA,
                diag, n, k, a, x);
            return;
        }

        managedImplementation.BandTriangularSolveInPlace(storedTriangle, transA, diag, n, k, a, x);
    }
    #endregion
    #region MultiplyAdd
    /// <summary>
    /// Scales the leading m-by-n block of c by beta.
    /// </summary>
    private void multiplyAndAddInPlace(int m, int n, float beta,
        Array2D<float> c)
    {
        // When m equals the leading dimension, the columns are contiguous, so the whole block is
        // scaled as one m*n slice by this class's MultiplyInPlace.
        if (m == c.LeadingDimension)
        {
            MultiplyInPlace(m * n, beta, c.AsArraySlice());
        }
        else
        {
            // In the strided case, beta = 0 writes explicit zeros instead of multiplying, and beta
            // = 1 does nothing.
            if (beta == 0)
            {
                for (int j = 0; j < n; j++)
                {
                    for (int i = 0; i < m; i++)
                    {
                        c[i, j] = 0;
                    }
                }

            }
            else if (beta != 1)
            {
                for (int j = 0; j < n; j++)
                {
                    for (int i = 0; i < m; i++)
                    {
                        c[i, j] *= beta;
                    }
                }
            }
        }
    }

    #region TriangularMultiply

    /// <summary>
    /// Scales the stored triangle of b by alpha, column by column.
    /// </summary>
    private static void triangularMultiplyInPlace(int m, int n,
        MatrixTriangle storedTriangle, float alpha, Array2D<float> b)
    {
        // Uses the globally registered float implementation rather than this instance, so the
        // scaling calls can be routed differently from the caller.
        LinearAlgebraOperations<float> aop = Mathematics.CoreImplementations<float>.LinearAlgebra;
        if (storedTriangle == MatrixTriangle.Upper)
        {
            if (alpha == 0)
            {
                QKB<float>.O(storedTriangle, m, n, 0, 0, b);
                return;
            }
            else if (alpha != 1)
            {
                // For the upper triangle, column i holds rows 0..i, which is i+1 entries.
                for (int i = 0; i < n; i++)
                {
                    aop.MultiplyInPlace(i + 1, alpha, (ArraySlice<float>)b.Column(i));
                }
            }
        }
        else if (alpha == 0)
        {
            QKB<float>.O(storedTriangle, m, n, 0, 0, b);
            return;
        }
        else if (alpha != 1)
        {
            // For the lower triangle, column i is scaled from the diagonal row i down, which is
            // n-i entries.
            for (int i = 0; i < n; i++)
            {
                aop.MultiplyInPlace(n - i, alpha, (ArraySlice<float>)b.ColumnFrom(i, i));
            }
        }
    }
    #endregion
    #endregion

    #region Multiply
    /// <summary>
    /// Computes C = alpha*op(A)*op(B) + beta*C. The quick return also covers k = 0 with beta = 1,
    /// since the product term is then empty.
    /// </summary>
    public override void MultiplyAndAddInPlace(TransposeOperation transA,
        TransposeOperation transB, int m, int n,
        int k, float alpha, Array2D<float> a,
        Array2D<float> b, float beta, Array2D<float> c)
    {
        // Quick return if possible.
        if (m == 0 || n == 0 ||
            ((alpha == 0 || k == 0) && (beta == 1)))
            return;

        // With alpha zero, C is only scaled by beta, without reading A or B.
        if (alpha == 0)
        {
            multiplyAndAddInPlace(m, n, beta, c);
            return;
        }

        // The product is formed in long because m*n*k can exceed the int range for moderate sizes.
        if (nativeImplementation != null &&
            m * (long)n * k > matrixMatrixTuningLimits.Value0)
        {
            nativeImplementation.MultiplyAndAddInPlace(transA, transB, m, n, k, alpha, a, b, beta, c);
            return;
        }

        // Matrix multiplication is O(n^3), 
        // addition is O(n^2). We want addition to be about as costly as 
        // 10,000 floating point operations.
        int maxThreads = (int)Math.Min(MaxDegreeOfParallelism, m * (long)k * n / 20000);

        // The thread count is bounded by about one thread per 20,000 multiply-adds. For example, m
        // = n = k = 100 give 1,000,000/20,000 = 50, capped by MaxDegreeOfParallelism, while m = n
        // = k = 20 give 0 and stay single-threaded.
        if (maxThreads > 1)
        {
            var matrixMultiplier = GetBasicMatrixMultiplier(maxThreads);
            matrixMultiplier.MultiplyAndAddInPlace(transA, transB, m, n, k, alpha, a, b, beta, c);
            return;
        }

        managedImplementation.MultiplyAndAddInPlace(transA, transB, m, n, k, alpha, a, b, beta, c);
    }
    #endregion

    #region SymmetricMultiply
    /// <summary>
    /// The symmetric matrix-matrix product is chosen in the same order as the general one:
    /// alpha-zero scaling, then native, then parallel, then managed.
    /// </summary>
    public override void SymmetricMultiplyAndAddInPlace(
        MatrixOperationSide side, MatrixTriangle storedTriangle,
        int m, int n, float alpha, Array2D<float> a,
        Array2D<float> b, float beta, Array2D<float> c)
    {

        // Quick return if possible.
        if (m == 0 || n == 0 || ((alpha == 0)
            && (beta == 1)))
            return;

        if (alpha == 0)
        {
            multiplyAndAddInPlace(m, n, beta, c);
            return;
        }

        // The cost measure is m*n*n, formed in long.
        if (nativeImplementation != null &&
            m * (long)n * n > matrixMatrixTuningLimits.Value1)
        {
            nativeImplementation.SymmetricMultiplyAndAddInPlace(side,
                storedTriangle, m, n, alpha, a, b, beta, c);
            return;
        }

        // Matrix multiplication is O(n^3), 
        // addition is O(n^2). We want addition to be about as costly as 
        // 10,000 floating point operations.
        int maxThreads = Math.Min(MaxDegreeOfParallelism,
            m * n / 200);

        // The thread bound here is m*n/200. For example, m = n = 100 give 50 before the cap.
        if (maxThreads > 1)
        {
            var matrixMultiplier = GetBasicMatrixMultiplier(maxThreads);
            matrixMultiplier.SymmetricMultiplyAndAddInPlace(side,
                storedTriangle, m, n, alpha, a, b, beta, c);
            return;
        }

        managedImplementation.SymmetricMultiplyAndAddInPlace(side, storedTriangle, m, n, alpha, a, b, beta, c);
    }
    #endregion

    #region TriangularMultiply
    /// <summary>
    /// Computes B = alpha*op(A)*B or B*op(A) in place for a triangular A.
    /// </summary>
    public override void TriangularMultiplyInPlace(
        MatrixOperationSide side,
        MatrixTriangle storedTriangle, TransposeOperation transA,
        MatrixDiagonal diag, int m, int n, float alpha,
        Array2D<float> a, Array2D<float> b)
    {

        // Quick return if possible.
        if (m == 0 || n == 0)
            return;

        if (alpha == 0)
        {
            // Passing alpha, which is zero here, as the scale factor clears b instead of
            // multiplying by the triangle.
            multiplyAndAddInPlace(m, n, alpha, b);
            return;
        }

        // The cost measure is m*n*n in long, compared with the third matrix-matrix threshold.
        if (nativeImplementation != null &&
            m * (long)n * n > matrixMatrixTuningLimits.Value2)
        {
            nativeImplementation.TriangularMultiplyInPlace(
                side, storedTriangle, transA, diag, m, n, alpha, a, b);
            return;
        }

        // Matrix multiplication is O(n^3), 
        // addition is O(n^2). We want addition to be about as costly as 
        // 10,000 floating point operations.
        int maxThreads = Math.Min(MaxDegreeOfParallelism, m * n / 200);

        // Uses the same m*n/200 bound and parallel multiplier cache as the symmetric product.
        if (maxThreads > 1)
        {
            var matrixMultiplier = GetBasicMatrixMultiplier(maxThreads);
            matrixMultiplier.TriangularMultiplyInPlace(side, storedTriangle,
                transA, diag, m, n, alpha, a, b);
            return;
        }

        managedImplementation.TriangularMultiplyInPlace(side, storedTriangle, transA, diag, m, n, alpha, a, b);
    }
    #endregion
    #endregion

    #endregion
}
