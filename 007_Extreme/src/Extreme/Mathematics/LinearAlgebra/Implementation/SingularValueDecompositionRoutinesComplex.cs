/*
 * Builds 2-by-2 rotations for a pair of complex triangular 2-by-2 matrices, and measures how far
 * two complex vectors are from being linearly dependent. Compute2 combines A and B into one
 * triangular matrix and reduces its off-diagonal entry to the real magnitude |b| with a unit phase
 * d1. It passes the real triangle (a, |b|, d) to SingularValueDecomposition2x2, then turns the
 * resulting left and right rotations into the U and V outputs. It builds Q with Givens2 from
 * whichever rotated row of A or B lost less to cancellation. Compute applies two reflectors from
 * GenerateReflector and hands the magnitudes of the remaining 2-by-2 triangle to
 * SingularValues2x2.
 */
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    using System;
    using Extreme.Collections;

    internal partial class SingularValueDecompositionRoutinesComplex<T>
    {
        /// <summary>
        /// A is [a1 a2; 0 a3] and B is [b1 b2; 0 b3] when upper is true, and [a1 0; a2 a3] and [b1
        /// 0; b2 b3] otherwise; only a2 and b2 are complex. Each rotation comes back as a real
        /// cosine (csu, csv, csq) and a complex sine (snu, snv, snq). Compute2 reads no state
        /// besides its arguments and returns from one of four paths: upper or lower, crossed with
        /// the first-row or second-row choice.
        /// </summary>
        public static void Compute2(bool upper, T a1, Complex<T> a2, T a3, T b1, Complex<T> b2, T b3,
            out T csu, out Complex<T> snu, out T csv, out Complex<T> snv, out T csq, out Complex<T> snq)
        {
            // C# requires out parameters to be assigned on every path; each of the four return
            // paths below overwrites all six.
            csu = Operations<T>.Zero;
            snu = Complex<T>.Zero;
            csv = Operations<T>.Zero;
            snv = Complex<T>.Zero;
            csq = Operations<T>.Zero;
            snq = Complex<T>.Zero;

            T a;
            T d;
            T fb;
            T s1;
            T s2;
            T snr;
            T csr;
            T snl;
            T csl;
            T ua11r;
            T ua22r;
            T vb11r;
            T vb22r;
            T aua11;
            T aua12;
            T aua21;
            T aua22;
            T avb11;
            T avb12;
            T avb21;
            T avb22;
            Complex<T> b;
            Complex<T> d1;
            Complex<T> ua11;
            Complex<T> ua12;
            Complex<T> ua21;
            Complex<T> ua22;
            Complex<T> vb11;
            Complex<T> vb12;
            Complex<T> vb21;
            Complex<T> vb22;

            // Shorthand for the complex modulus, used in the magnitude sums and bounds below.
            Func<Complex<T>, T> abs = z => Complex<T>.Abs(z);

            if (upper)
            {
                // a, b and d are the entries of A times adj(B), where adj(B) = [b3 -b2; 0 b1]:
                // diagonal a1*b3 and a3*b1, off-diagonal a2*b1 - a1*b2. For example, a1 = 2 and b3
                // = 3 give a = 6.
                a = Operations<T>.Multiply(a1, b3);
                d = Operations<T>.Multiply(a3, b1);
                b = Operations<Complex<T>>.Subtract(
                    Operations<Complex<T>>.Multiply(a2, (Complex<T>)b1),
                    Operations<Complex<T>>.Multiply((Complex<T>)a1, b2));
                // d1 is the unit phase of b, so b = d1*fb and the 2x2 routine can work on the real
                // value fb. For b = 3+4i, fb = 5 and d1 = 0.6+0.8i. When b is zero, d1 stays 1,
                // which avoids dividing by zero.
                fb = Complex<T>.Abs(b);
                d1 = new Complex<T>(Operations<T>.One);
                if (Operations<T>.NotEqualTo(fb, Operations<T>.Zero))
                {
                    d1 = Operations<Complex<T>>.Divide(b, (Complex<T>)fb);
                }

                // Compute the singular values of the 2-by-2 triangular matrix

                SingularValueDecomposition2x2(
                    a, fb, d,
                    out s1, out s2, out snr, out csr, out snl, out csl);

                // When either the left or the right cosine is at least as large as its sine, the
                // first rows of the rotated A and B are used. Otherwise the second rows are used
                // and the sine and cosine swap roles in the outputs.
                if (Operations<T>.GreaterThanOrEqual(Operations<T>.Abs(csl), Operations<T>.Abs(snl)) ||
                    Operations<T>.GreaterThanOrEqual(Operations<T>.Abs(csr), Operations<T>.Abs(snr)))
                {
                    // ua11r and ua12 form the first row of A after the left rotation (csl,
                    // d1*snl). vb11r and vb12 form the first row of B after the right rotation.
                    // Both diagonal products stay real because a1, b1, csl and csr are real.
                    ua11r = Operations<T>.Multiply(csl, a1);
                    ua12 = Operations<Complex<T>>.Add(
                        Operations<Complex<T>>.Multiply((Complex<T>)csl, a2),
                        Operations<Complex<T>>.Multiply(
                            Operations<Complex<T>>.Multiply(d1, (Complex<T>)snl),
                            (Complex<T>)a3));
                    vb11r = Operations<T>.Multiply(csr, b1);
                    vb12 = Operations<Complex<T>>.Add(
                        Operations<Complex<T>>.Multiply((Complex<T>)csr, b2),
                        Operations<Complex<T>>.Multiply(
                            Operations<Complex<T>>.Multiply(d1, (Complex<T>)snr),
                            (Complex<T>)b3));
                    // aua12 and avb12 are sums of absolute terms and bound |ua12| and |vb12| from
                    // above. Dividing a bound by the computed row size gives a ratio that grows
                    // when the computed entry lost magnitude to cancellation.
                    aua12 = Operations<T>.Add(
                        Operations<T>.Multiply(Operations<T>.Abs(csl), abs(a2)),
                        Operations<T>.Multiply(Operations<T>.Abs(snl), Operations<T>.Abs(a3)));
                    avb12 = Operations<T>.Add(
                        Operations<T>.Multiply(Operations<T>.Abs(csr), abs(b2)),
                        Operations<T>.Multiply(Operations<T>.Abs(snr), Operations<T>.Abs(b3)));

                    // If the rotated row of A is entirely zero it gives no direction for Q, so B's
                    // row is used, and the next test does the reverse. Both tests also stop the
                    // ratio test below from dividing by zero.
                    if (Operations<T>.EqualTo(
                        Operations<T>.Add(Operations<T>.Abs(ua11r), abs(ua12)), Operations<T>.Zero))
                    {
                        Givens2(
                            Operations<Complex<T>>.Negate(new Complex<T>(vb11r)),
                            Complex<T>.Conjugate(vb12),
                            out csq, out snq, out _);
                    }
                    else if (Operations<T>.EqualTo(
                        Operations<T>.Add(Operations<T>.Abs(vb11r), abs(vb12)), Operations<T>.Zero))
                    {
                        Givens2(
                            Operations<Complex<T>>.Negate(new Complex<T>(ua11r)),
                            Complex<T>.Conjugate(ua12),
                            out csq, out snq, out _);
                    }
                    else if (Operations<T>.LessThanOrEqual(
                        Operations<T>.Divide(
                            aua12, Operations<T>.Add(Operations<T>.Abs(ua11r), abs(ua12))),
                        Operations<T>.Divide(
                            avb12, Operations<T>.Add(Operations<T>.Abs(vb11r), abs(vb12)))))
                    {
                        // The row with the smaller bound-to-size ratio, meaning less cancellation,
                        // is used for Q; on a tie, A's row is taken. Givens2's third result is
                        // discarded.
                        Givens2(
                            Operations<Complex<T>>.Negate(new Complex<T>(ua11r)),
                            Complex<T>.Conjugate(ua12),
                            out csq, out snq, out _);
                    }
                    else
                    {
                        Givens2(
                            Operations<Complex<T>>.Negate(new Complex<T>(vb11r)),
                            Complex<T>.Conjugate(vb12),
                            out csq, out snq, out _);
                    }
                    // U and V are reported with the negated sines -d1*snl and -d1*snr, which match
                    // the rotations used to form ua12 and vb12 above.
                    csu = csl;
                    snu = Operations<Complex<T>>.Negate(Operations<Complex<T>>.Multiply(d1, (Complex<T>)snl));
                    csv = csr;
                    snv = Operations<Complex<T>>.Negate(Operations<Complex<T>>.Multiply(d1, (Complex<T>)snr));
                    return;
                }

                // Second rows of the rotated A and B. They use conj(d1) because the sine sits in
                // the lower-left position of the rotation.
                ua21 = Operations<Complex<T>>.Negate(
                    Operations<Complex<T>>.Multiply(
                        Operations<Complex<T>>.Multiply(Complex<T>.Conjugate(d1), (Complex<T>)snl),
                        (Complex<T>)a1));
                ua22 = Operations<Complex<T>>.Add(
                    Operations<Complex<T>>.Negate(
                        Operations<Complex<T>>.Multiply(
                            Operations<Complex<T>>.Multiply(Complex<T>.Conjugate(d1), (Complex<T>)snl),
                            a2)),
                    (Complex<T>)Operations<T>.Multiply(csl, a3));
                vb21 = Operations<Complex<T>>.Negate(
                    Operations<Complex<T>>.Multiply(
                        Operations<Complex<T>>.Multiply(Complex<T>.Conjugate(d1), (Complex<T>)snr),
                        (Complex<T>)b1));
                vb22 = Operations<Complex<T>>.Add(
                    Operations<Complex<T>>.Negate(
                        Operations<Complex<T>>.Multiply(
                            Operations<Complex<T>>.Multiply(Complex<T>.Conjugate(d1), (Complex<T>)snr),
                            b2)),
                    (Complex<T>)Operations<T>.Multiply(csr, b3));
                // Bounds for |ua22| and |vb22|, used in the same cancellation test as the
                // first-row path.
                aua22 = Operations<T>.Add(
                    Operations<T>.Multiply(Operations<T>.Abs(snl), abs(a2)),
                    Operations<T>.Multiply(Operations<T>.Abs(csl), Operations<T>.Abs(a3)));
                avb22 = Operations<T>.Add(
                    Operations<T>.Multiply(Operations<T>.Abs(snr), abs(b2)),
                    Operations<T>.Multiply(Operations<T>.Abs(csr), Operations<T>.Abs(b3)));

                // Here both pair entries are complex, so Givens2 receives conjugates of both (the
                // first also negated) rather than a real diagonal value.
                if (Operations<T>.EqualTo(Operations<T>.Add(abs(ua21), abs(ua22)), Operations<T>.Zero))
                {
                    Givens2(
                        Operations<Complex<T>>.Negate(Complex<T>.Conjugate(vb21)),
                        Complex<T>.Conjugate(vb22),
                        out csq, out snq, out _);
                }
                else if (Operations<T>.EqualTo(
                    Operations<T>.Add(abs(vb21), Complex<T>.Abs(vb22)), Operations<T>.Zero))
                {
                    Givens2(
                        Operations<Complex<T>>.Negate(Complex<T>.Conjugate(ua21)),
                        Complex<T>.Conjugate(ua22),
                        out csq, out snq, out _);
                }
                else if (Operations<T>.LessThanOrEqual(
                    Operations<T>.Divide(
                        aua22, Operations<T>.Add(abs(ua21), abs(ua22))),
                    Operations<T>.Divide(
                        avb22, Operations<T>.Add(abs(vb21), abs(vb22)))))
                {
                    Givens2(
                        Operations<Complex<T>>.Negate(Complex<T>.Conjugate(ua21)),
                        Complex<T>.Conjugate(ua22),
                        out csq, out snq, out _);
                }
                else
                {
                    Givens2(
                        Operations<Complex<T>>.Negate(Complex<T>.Conjugate(vb21)),
                        Complex<T>.Conjugate(vb22),
                        out csq, out snq, out _);
                }
                // In this path the sines become the output cosines and d1 times the cosines
                // becomes the output sines, matching the choice of second rows.
                csu = snl;
                snu = Operations<Complex<T>>.Multiply(d1, (Complex<T>)csl);
                csv = snr;
                snv = Operations<Complex<T>>.Multiply(d1, (Complex<T>)csr);
                return;
            }

            // Lower case: adj(B) = [b3 0; -b2 b1], so A times adj(B) has off-diagonal a2*b3 -
            // a3*b2 in the lower-left corner. The diagonal entries are the same as in the upper
            // case.
            a = Operations<T>.Multiply(a1, b3);
            d = Operations<T>.Multiply(a3, b1);
            b = Operations<Complex<T>>.Subtract(
                Operations<Complex<T>>.Multiply(a2, (Complex<T>)b3),
                Operations<Complex<T>>.Multiply((Complex<T>)a3, b2));
            fb = Complex<T>.Abs(b);
            d1 = new Complex<T>(Operations<T>.One);
            if (Operations<T>.NotEqualTo(fb, Operations<T>.Zero))
            {
                d1 = Operations<Complex<T>>.Divide(b, (Complex<T>)fb);
            }

            // The same routine is used with the real triangle (a, fb, d). The lower case accounts
            // for the transposed position by swapping left and right: A is rotated with (csr, snr)
            // and B with (csl, snl).
            SingularValueDecomposition2x2(
                a, fb, d,
                out s1, out s2, out snr, out csr, out snl, out csl);

            // Same test as in the upper case with the operands swapped, because the right rotation
            // now acts on A.
            if (Operations<T>.GreaterThanOrEqual(Operations<T>.Abs(csr), Operations<T>.Abs(snr)) ||
                Operations<T>.GreaterThanOrEqual(Operations<T>.Abs(csl), Operations<T>.Abs(snl)))
            {
                // ua21 and ua22r form the second row of the rotated A, and vb21 and vb22r the
                // second row of the rotated B. The diagonal products stay real.
                ua21 = Operations<Complex<T>>.Add(
                    Operations<Complex<T>>.Negate(
                        Operations<Complex<T>>.Multiply(
                            Operations<Complex<T>>.Multiply(d1, (Complex<T>)snr),
                            (Complex<T>)a1)),
                    Operations<Complex<T>>.Multiply((Complex<T>)csr, a2));
                ua22r = Operations<T>.Multiply(csr, a3);
                vb21 = Operations<Complex<T>>.Add(
                    Operations<Complex<T>>.Negate(
                        Operations<Complex<T>>.Multiply(
                            Operations<Complex<T>>.Multiply(d1, (Complex<T>)snl),
                            (Complex<T>)b1)),
                    Operations<Complex<T>>.Multiply((Complex<T>)csl, b2));
                vb22r = Operations<T>.Multiply(csl, b3);
                aua21 = Operations<T>.Add(
                    Operations<T>.Multiply(Operations<T>.Abs(snr), Operations<T>.Abs(a1)),
                    Operations<T>.Multiply(Operations<T>.Abs(csr), abs(a2)));
                avb21 = Operations<T>.Add(
                    Operations<T>.Multiply(Operations<T>.Abs(snl), Operations<T>.Abs(b1)),
                    Operations<T>.Multiply(Operations<T>.Abs(csl), abs(b2)));

                // If one rotated row is all zeros, the other matrix's row supplies Q. Otherwise
                // the one with the smaller bound-to-size ratio does, with ties going to A.
                if (Operations<T>.EqualTo(
                    Operations<T>.Add(abs(ua21), Operations<T>.Abs(ua22r)), Operations<T>.Zero))
                {
                    // Here the real diagonal entry comes first in the pair and the complex entry
                    // is passed unconjugated.
                    Givens2(new Complex<T>(vb22r), vb21, out csq, out snq, out _);
                }
                else if (Operations<T>.EqualTo(
                    Operations<T>.Add(abs(vb21), Operations<T>.Abs(vb22r)), Operations<T>.Zero))
                {
                    Givens2(new Complex<T>(ua22r), ua21, out csq, out snq, out _);
                }
                else if (Operations<T>.LessThanOrEqual(
                    Operations<T>.Divide(
                        aua21, Operations<T>.Add(abs(ua21), Operations<T>.Abs(ua22r))),
                    Operations<T>.Divide(
                        avb21, Operations<T>.Add(abs(vb21), Operations<T>.Abs(vb22r)))))
                {
                    Givens2(new Complex<T>(ua22r), ua21, out csq, out snq, out _);
                }
                else
                {
                    Givens2(new Complex<T>(vb22r), vb21, out csq, out snq, out _);
                }
                // csu takes the right cosine and csv the left, reversing the upper case. The sines
                // carry conj(d1).
                csu = csr;
                snu = Operations<Complex<T>>.Negate(
                    Operations<Complex<T>>.Multiply(Complex<T>.Conjugate(d1), (Complex<T>)snr));
                csv = csl;
                snv = Operations<Complex<T>>.Negate(
                    Operations<Complex<T>>.Multiply(Complex<T>.Conjugate(d1), (Complex<T>)snl));
                return;
            }

            // Fallback with first rows when both cosines are smaller than their sines. Both
            // entries of each row are complex.
            ua11 = Operations<Complex<T>>.Add(
                (Complex<T>)Operations<T>.Multiply(csr, a1),
                Operations<Complex<T>>.Multiply(
                    Operations<Complex<T>>.Multiply(Complex<T>.Conjugate(d1), (Complex<T>)snr),
                    a2));
            ua12 = Operations<Complex<T>>.Multiply(
                Operations<Complex<T>>.Multiply(Complex<T>.Conjugate(d1), (Complex<T>)snr),
                (Complex<T>)a3);
            vb11 = Operations<Complex<T>>.Add(
                (Complex<T>)Operations<T>.Multiply(csl, b1),
                Operations<Complex<T>>.Multiply(
                    Operations<Complex<T>>.Multiply(Complex<T>.Conjugate(d1), (Complex<T>)snl),
                    b2));
            vb12 = Operations<Complex<T>>.Multiply(
                Operations<Complex<T>>.Multiply(Complex<T>.Conjugate(d1), (Complex<T>)snl),
                (Complex<T>)b3);
            // Bounds for |ua11| and |vb11|, used in the ratio test below.
            aua11 = Operations<T>.Add(
                Operations<T>.Multiply(Operations<T>.Abs(csr), Operations<T>.Abs(a1)),
                Operations<T>.Multiply(Operations<T>.Abs(snr), abs(a2)));
            avb11 = Operations<T>.Add(
                Operations<T>.Multiply(Operations<T>.Abs(csl), Operations<T>.Abs(b1)),
                Operations<T>.Multiply(Operations<T>.Abs(snl), abs(b2)));

            // The pair passes the (1,2) entry first and the (1,1) entry second, the reverse of the
            // second-row paths.
            if (Operations<T>.EqualTo(Operations<T>.Add(abs(ua11), abs(ua12)), Operations<T>.Zero))
            {
                Givens2(vb12, vb11, out csq, out snq, out _);
            }
            else if (Operations<T>.EqualTo(Operations<T>.Add(abs(vb11), abs(vb12)), Operations<T>.Zero))
            {
                Givens2(ua12, ua11, out csq, out snq, out _);
            }
            else if (Operations<T>.LessThanOrEqual(
                Operations<T>.Divide(
                    aua11, Operations<T>.Add(abs(ua11), abs(ua12))),
                Operations<T>.Divide(
                    avb11, Operations<T>.Add(abs(vb11), abs(vb12)))))
            {
                Givens2(ua12, ua11, out csq, out snq, out _);
            }
            else
            {
                Givens2(vb12, vb11, out csq, out snq, out _);
            }
            // Sines and cosines swap roles again, with the conj(d1) phase on the sines.
            csu = snr;
            snu = Operations<Complex<T>>.Multiply(Complex<T>.Conjugate(d1), (Complex<T>)csr);
            csv = snl;
            snv = Operations<Complex<T>>.Multiply(Complex<T>.Conjugate(d1), (Complex<T>)csl);
        }

        /// <summary>
        /// Forms the N-by-2 matrix [X Y] and reduces it to a 2-by-2 triangle whose singular values
        /// it then computes. X and Y are overwritten: X ends up holding the first reflector vector,
        /// and Y holds the transformed column.
        /// </summary>
        public static void Compute(int N, ArraySlice<Complex<T>> X, ArraySlice<Complex<T>> Y, out T Epsilon)
        {
            // Assigned early to satisfy the out-parameter rule. The N <= 1 exit and the final call
            // set it again.
            Epsilon = Operations<T>.Zero;

            LinearAlgebraOperations<T> LAO = CoreImplementations<T>.LinearAlgebra;

            T C = Operations<T>.Zero;

            Complex<T>
                C1 = Complex<T>.Zero,
                C2 = Complex<T>.Zero,
                Sum = Complex<T>.Zero,
                Tau = Complex<T>.Zero;

            // E and H are array views of the slices, and g and S are their strides. Element k of X
            // is E[k*g], and the tail after the first element starts at offset g.
            Array1D<Complex<T>> E = X.AsArray1D();
            int g = X.Stride;
            Array1D<Complex<T>> H = Y.AsArray1D();
            int S = Y.Stride;
            // With at most one row there is no 2-by-2 triangle to form, so the result is zero.
            if (N <= 1)
            {
                Epsilon = Operations<T>.Zero;
                return;
            }

            // Eliminate X(1)

            GenerateReflector(N, ref E.Values[X.GetIndex(0)], E.From(g, g), out Tau);

            // TEMP keeps the value GenerateReflector left in the first element, which becomes the
            // (1,1) entry of the triangle. The element is then set to 1 so that X holds the full
            // reflector vector for the dot product below.
            Complex<T> TEMP = E[0];

            E[0] = Complex<T>.One;

            // Sum is -Tau combined with the conjugate dot product of X and Y. Adding Sum*X to Y
            // applies the reflector to Y, so this step needs the unit first element set just
            // above.
            Sum = Operations<Complex<T>>.Negate(
                    Complex<T>.ConjugateMultiply(
                            Tau,
                            LAO.ConjugateDotProduct(N, X, Y)));

            LAO.MultiplyAndAddInPlace(N, Sum, X, Y);

            // Eliminate Y(2)

            GenerateReflector(N - 1, ref H.Values[Y.GetIndex(S)], H.From(2 * S, S), out Tau);
            // After the second reflector, which acts on Y from its second element, H[0] is the
            // (1,2) entry of the triangle and H[S] is the (2,2) entry left by GenerateReflector.
            C1 = H[0];
            C2 = H[S];

            // Only moduli are passed, because unit-phase diagonal scalings leave singular values
            // unchanged. The triangle [|TEMP| |C1|; 0 |C2|] is real. The first result goes to
            // Epsilon; the second lands in C and is not used.
            SingularValues2x2(Complex<T>.Abs(TEMP), Complex<T>.Abs(C1), Complex<T>.Abs(C2),
                out Epsilon, out C);
        }
    }
}
