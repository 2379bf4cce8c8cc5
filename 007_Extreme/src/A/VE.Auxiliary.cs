namespace A
{
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra.Implementation;

    // Auxiliary routines of the generic LAPACK ports that their callers name and no file declares: the norms of a
    // general and of a trapezoidal matrix (DLANGE, DLANTR), the scaled sum of squares (DLASSQ), the NaN test
    // (DISNAN) and the copy of a complex matrix or of one of its triangles (ZLACPY).
    internal partial class VE<T0>
    {
        /// <summary>DISNAN: whether the value is not a number.</summary>
        public static bool O(T0 value) { return Operations<T0>.IsNaN(value); }

        /// <summary>DLASSQ: updates (scale, sumsq) so that scale²·sumsq grows by the sum of the squares of n elements of x.</summary>
        public static void V(int n, ArraySlice<T0> x, ref T0 scale, ref T0 sumsq)
        {
            var ssq = new MatrixNorms<T0>.SumOfSquares { Scale = scale, Sum = sumsq };
            for (int i = 0; i < n; i++)
                ssq.Add(Operations<T0>.Abs(x[i]));
            scale = ssq.Scale;
            sumsq = ssq.Sum;
        }
        public static void V(int n, Array1D<T0> x, ref T0 scale, ref T0 sumsq) { V(n, (ArraySlice<T0>)x, ref scale, ref sumsq); }

        /// <summary>DLANGE: the norm of an m-by-n matrix.</summary>
        public static T0 O(MatrixNorm norm, int m, int n, Array2D<T0> a, Array1D<T0> work) { return Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack<T0>.Norm(norm, m, n, a, work); }

        /// <summary>DLANTR: the norm of an m-by-n upper or lower trapezoidal matrix.</summary>
        public static T0 O(MatrixNorm norm, MatrixTriangle triangle, MatrixDiagonal diag, int m, int n, Array2D<T0> a, Array1D<T0> work) { return Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack<T0>.Norm(norm, triangle, diag, m, n, a, work); }
        public static T0 V(MatrixNorm norm, MatrixTriangle triangle, MatrixDiagonal diag, int m, int n, Array2D<T0> a, Array1D<T0> work) { return Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack<T0>.Norm(norm, triangle, diag, m, n, a, work); }

        /// <summary>ZLACPY: copies the upper or lower triangle, or all, of the m-by-n complex matrix a into b.</summary>
        public static void O(MatrixTriangle triangle, int m, int n, Array2D<Complex<T0>> a, Array2D<Complex<T0>> b) { MatrixNorms<T0>.Copy(triangle, m, n, a, b); }

        // Generic arithmetic shorthands for the routines below.
        static readonly T0 Zero0 = Operations<T0>.Zero, One0 = Operations<T0>.One, Two0 = Operations<T0>.FromInt32(2), Half0 = Operations<T0>.FromDouble(0.5);
        static T0 Plus(T0 a, T0 b) { return Operations<T0>.Add(a, b); }
        static T0 Minus(T0 a, T0 b) { return Operations<T0>.Subtract(a, b); }
        static T0 Times(T0 a, T0 b) { return Operations<T0>.Multiply(a, b); }
        static T0 Over(T0 a, T0 b) { return Operations<T0>.Divide(a, b); }
        static T0 Magnitude(T0 a) { return Operations<T0>.Abs(a); }
        static T0 Root(T0 a) { return Operations<T0>.Sqrt(a); }
        static T0 Negative(T0 a) { return Operations<T0>.Negate(a); }
        static bool Below(T0 a, T0 b) { return Operations<T0>.LessThan(a, b); }
        static bool Above(T0 a, T0 b) { return Operations<T0>.GreaterThan(a, b); }
        static bool IsZero0(T0 a) { return Operations<T0>.IsZero(a); }
        static T0 Larger(T0 a, T0 b) { return Below(a, b) ? b : a; }
        static T0 Smaller(T0 a, T0 b) { return Below(b, a) ? b : a; }
        static T0 WithSign(T0 a, T0 b) { return Operations<T0>.GreaterThanOrEqual(b, Zero0) ? Magnitude(a) : Negative(Magnitude(a)); }
        static T0 Cabs1(Complex<T0> z) { return Plus(Magnitude(z.Re), Magnitude(z.Im)); }

        /// <summary>The machine constants of T0 (DLAMCH), looked up once per type.</summary>
        static readonly System.Func<char, T0> r = GetDlamch();

        /// <summary>The magnitudes the complex routines cache as delegates.</summary>
        internal sealed partial class d
        {
            internal static readonly d ae = new d();
            internal static System.Func<Complex<T0>, T0> ak, al, am, an;
            /// <summary>max(|re|, |im|).</summary>
            internal T0 CB(Complex<T0> z) { return Larger(Magnitude(z.Re), Magnitude(z.Im)); }
            /// <summary>re² + im².</summary>
            internal T0 DB(Complex<T0> z) { return Plus(Times(z.Re, z.Re), Times(z.Im, z.Im)); }
            /// <summary>|re| + |im|.</summary>
            internal T0 EB(Complex<T0> z) { return Cabs1(z); }
            internal T0 FB(Complex<T0> z) { return Cabs1(z); }
            internal T0 HB(Complex<T0> z) { return Cabs1(z); }
            internal T0 IB(Complex<T0> z) { return Cabs1(z); }
        }

        /// <summary>DLAPY2: sqrt(x² + y²) without needless overflow.</summary>
        public static T0 bu(T0 x, T0 y)
        {
            if (O(x)) return x;
            if (O(y)) return y;
            T0 xa = Magnitude(x), ya = Magnitude(y);
            T0 w = Larger(xa, ya), z = Smaller(xa, ya);
            if (IsZero0(z) || Above(w, Operations<T0>.MaxValue)) return w;
            T0 q = Over(z, w);
            return Times(w, Root(Plus(One0, Times(q, q))));
        }

        /// <summary>DLAE2: the eigenvalues rt1 (larger in magnitude) and rt2 of [[a, b], [b, c]].</summary>
        public static void Z(T0 a, T0 b, T0 c, out T0 rt1, out T0 rt2)
        {
            T0 cs, sn;
            AB(a, b, c, out rt1, out rt2, out cs, out sn);
        }

        /// <summary>DLAEV2: the eigen-decomposition of [[a, b], [b, c]]: rt1 larger in magnitude, (cs1, sn1) its unit eigenvector.</summary>
        public static void AB(T0 a, T0 b, T0 c, out T0 rt1, out T0 rt2, out T0 cs1, out T0 sn1)
        {
            T0 sm = Plus(a, c), df = Minus(a, c), adf = Magnitude(df), tb = Plus(b, b), ab = Magnitude(tb);
            T0 acmx, acmn;
            if (Above(Magnitude(a), Magnitude(c))) { acmx = a; acmn = c; } else { acmx = c; acmn = a; }
            T0 rt;
            if (Above(adf, ab)) { T0 q = Over(ab, adf); rt = Times(adf, Root(Plus(One0, Times(q, q)))); }
            else if (Below(adf, ab)) { T0 q = Over(adf, ab); rt = Times(ab, Root(Plus(One0, Times(q, q)))); }
            else rt = Times(ab, Root(Two0));
            int sgn1;
            if (Below(sm, Zero0))
            {
                rt1 = Times(Half0, Minus(sm, rt));
                sgn1 = -1;
                rt2 = Minus(Times(Over(acmx, rt1), acmn), Times(Over(b, rt1), b));
            }
            else if (Above(sm, Zero0))
            {
                rt1 = Times(Half0, Plus(sm, rt));
                sgn1 = 1;
                rt2 = Minus(Times(Over(acmx, rt1), acmn), Times(Over(b, rt1), b));
            }
            else
            {
                rt1 = Times(Half0, rt);
                rt2 = Negative(Times(Half0, rt));
                sgn1 = 1;
            }
            int sgn2;
            T0 cs;
            if (Operations<T0>.GreaterThanOrEqual(df, Zero0)) { cs = Plus(df, rt); sgn2 = 1; }
            else { cs = Minus(df, rt); sgn2 = -1; }
            T0 acs = Magnitude(cs);
            if (Above(acs, ab))
            {
                T0 ct = Over(Negative(tb), cs);
                sn1 = Over(One0, Root(Plus(One0, Times(ct, ct))));
                cs1 = Times(ct, sn1);
            }
            else if (IsZero0(ab))
            {
                cs1 = One0;
                sn1 = Zero0;
            }
            else
            {
                T0 tn = Over(Negative(cs), tb);
                cs1 = Over(One0, Root(Plus(One0, Times(tn, tn))));
                sn1 = Times(tn, cs1);
            }
            if (sgn1 == sgn2)
            {
                T0 tn = cs1;
                cs1 = Negative(sn1);
                sn1 = tn;
            }
        }

        /// <summary>DLARTG: the plane rotation [cs sn; -sn cs] with cs·f + sn·g = r and -sn·f + cs·g = 0.</summary>
        public static void V(T0 f, T0 g, out T0 cs, out T0 sn, out T0 r)
        {
            if (IsZero0(g)) { cs = One0; sn = Zero0; r = f; return; }
            if (IsZero0(f)) { cs = Zero0; sn = One0; r = g; return; }
            T0 safmin = cc('S'), eps = cc('E');
            // Scaling keeps the larger of |f| and |g| within [safmn2, 1/safmn2].
            T0 safmn2 = Root(Over(safmin, eps));
            T0 safmx2 = Over(One0, safmn2);
            T0 f1 = f, g1 = g, scale = Larger(Magnitude(f1), Magnitude(g1));
            int count = 0;
            if (Operations<T0>.GreaterThanOrEqual(scale, safmx2))
            {
                do { count++; f1 = Times(f1, safmn2); g1 = Times(g1, safmn2); scale = Larger(Magnitude(f1), Magnitude(g1)); }
                while (Operations<T0>.GreaterThanOrEqual(scale, safmx2) && count < 20);
                r = Root(Plus(Times(f1, f1), Times(g1, g1)));
                cs = Over(f1, r); sn = Over(g1, r);
                for (int i = 0; i < count; i++) r = Times(r, safmx2);
            }
            else if (Operations<T0>.LessThanOrEqual(scale, safmn2))
            {
                do { count++; f1 = Times(f1, safmx2); g1 = Times(g1, safmx2); scale = Larger(Magnitude(f1), Magnitude(g1)); }
                while (Operations<T0>.LessThanOrEqual(scale, safmn2));
                r = Root(Plus(Times(f1, f1), Times(g1, g1)));
                cs = Over(f1, r); sn = Over(g1, r);
                for (int i = 0; i < count; i++) r = Times(r, safmn2);
            }
            else
            {
                r = Root(Plus(Times(f1, f1), Times(g1, g1)));
                cs = Over(f1, r); sn = Over(g1, r);
            }
            if (Above(Magnitude(f), Magnitude(g)) && Below(cs, Zero0))
            {
                cs = Negative(cs); sn = Negative(sn); r = Negative(r);
            }
        }

        /// <summary>DLAS2: the singular values of the 2-by-2 upper triangular [[f, g], [0, h]].</summary>
        public static void O(T0 f, T0 g, T0 h, out T0 ssmin, out T0 ssmax)
        {
            T0 fa = Magnitude(f), ga = Magnitude(g), ha = Magnitude(h);
            T0 fhmn = Smaller(fa, ha), fhmx = Larger(fa, ha);
            if (IsZero0(fhmn))
            {
                ssmin = Zero0;
                if (IsZero0(fhmx)) ssmax = ga;
                else { T0 q = Over(Smaller(fhmx, ga), Larger(fhmx, ga)); ssmax = Times(Larger(fhmx, ga), Root(Plus(One0, Times(q, q)))); }
                return;
            }
            if (Below(ga, fhmx))
            {
                T0 as_ = Plus(One0, Over(fhmn, fhmx)), at = Over(Minus(fhmx, fhmn), fhmx), au = Over(ga, fhmx), au2 = Times(au, au);
                T0 c = Over(Two0, Plus(Root(Plus(Times(as_, as_), au2)), Root(Plus(Times(at, at), au2))));
                ssmin = Times(fhmn, c);
                ssmax = Over(fhmx, c);
            }
            else
            {
                T0 au = Over(fhmx, ga);
                if (IsZero0(au))
                {
                    ssmin = Over(Times(fhmn, fhmx), ga);
                    ssmax = ga;
                }
                else
                {
                    T0 as_ = Plus(One0, Over(fhmn, fhmx)), at = Over(Minus(fhmx, fhmn), fhmx);
                    T0 p = Times(as_, au), q = Times(at, au);
                    T0 c = Over(One0, Plus(Root(Plus(One0, Times(p, p))), Root(Plus(One0, Times(q, q)))));
                    ssmin = Times(Times(fhmn, c), au);
                    ssmin = Plus(ssmin, ssmin);
                    ssmax = Over(ga, Plus(c, c));
                }
            }
        }

        /// <summary>DLABAD: square roots of the underflow and overflow thresholds when the exponent range is very large.</summary>
        public static void O(ref T0 small, ref T0 large)
        {
            if (Above(Operations<T0>.Log(large), Operations<T0>.FromDouble(2000 * System.Math.Log(10))))
            {
                small = Root(small);
                large = Root(large);
            }
        }

        /// <summary>
        /// DLASCL: multiplies the matrix (type 'G' general, 'L' lower, 'U' upper triangular, 'H' upper Hessenberg,
        /// 'B', 'Q', 'Z' band storage with kl/ku bands) by cto/cfrom without overflow or underflow.
        /// </summary>
        public static void O(char type, int kl, int ku, T0 cfrom, T0 cto, int m, int n, Array2D<T0> a, out int info)
        {
            info = 0;
            int itype = "GLUHBQZ".IndexOf(char.ToUpperInvariant(type));
            if (itype < 0) info = -1;
            else if (IsZero0(cfrom) || O(cfrom)) info = -4;
            else if (O(cto)) info = -5;
            else if (m < 0) info = -6;
            else if (n < 0 || (itype == 4 && n != m) || (itype == 5 && n != m)) info = -7;
            else if (itype <= 3 && a.LeadingDimension < System.Math.Max(1, m)) info = -9;
            else if (itype >= 4)
            {
                if (kl < 0 || kl > System.Math.Max(m - 1, 0)) info = -2;
                else if (ku < 0 || ku > System.Math.Max(n - 1, 0) || ((itype == 4 || itype == 5) && kl != ku)) info = -3;
            }
            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Xerbla("DLASCL", -info);
                return;
            }
            if (n == 0 || m == 0) return;
            T0 smlnum = cc('S'), bignum = Over(One0, smlnum);
            T0 cfromc = cfrom, ctoc = cto;
            bool done;
            do
            {
                T0 cfrom1 = Times(cfromc, smlnum), mul;
                if (Operations<T0>.EqualTo(cfrom1, cfromc))
                {
                    mul = Over(ctoc, cfromc); done = true;
                }
                else
                {
                    T0 cto1 = Over(ctoc, bignum);
                    if (Operations<T0>.EqualTo(cto1, ctoc)) { mul = ctoc; done = true; cfromc = One0; }
                    else if (Above(Magnitude(cfrom1), Magnitude(ctoc)) && !IsZero0(ctoc)) { mul = smlnum; done = false; cfromc = cfrom1; }
                    else if (Above(Magnitude(cto1), Magnitude(cfromc))) { mul = bignum; done = false; ctoc = cto1; }
                    else { mul = Over(ctoc, cfromc); done = true; }
                }
                for (int j = 0; j < n; j++)
                {
                    int first, last;
                    switch (itype)
                    {
                        case 0: first = 0; last = m; break;
                        case 1: first = j; last = m; break;
                        case 2: first = 0; last = System.Math.Min(j + 1, m); break;
                        case 3: first = 0; last = System.Math.Min(j + 2, m); break;
                        case 4: first = 0; last = System.Math.Min(kl + 1, n - j); break;
                        case 5: first = System.Math.Max(ku - j, 0); last = ku + 1; break;
                        default: first = System.Math.Max(kl + ku - j, kl); last = System.Math.Min(2 * kl + ku + 1, kl + ku + m - j); break;
                    }
                    for (int i = first; i < last; i++) a[i, j] = Times(a[i, j], mul);
                }
            }
            while (!done);
        }

        /// <summary>DLASRT: sorts d increasingly ('I') or decreasingly ('D').</summary>
        public static void O(char id, int n, Array1D<T0> d, out int info)
        {
            info = 0;
            int dir = id == 'D' || id == 'd' ? 0 : id == 'I' || id == 'i' ? 1 : -1;
            if (dir < 0) info = -1;
            else if (n < 0) info = -2;
            if (info != 0)
            {
                Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.Xerbla("DLASRT", -info);
                return;
            }
            T0[] values = new T0[n];
            for (int i = 0; i < n; i++) values[i] = d[i];
            System.Array.Sort(values, (x, y) => dir == 1 ? Operations<T0>.Compare(x, y) : Operations<T0>.Compare(y, x));
            for (int i = 0; i < n; i++) d[i] = values[i];
        }

        /// <summary>
        /// DLASR on a real matrix: applies the rotations (c[k], s[k]) for k below m-1 (side Left) or n-1 (Right), in
        /// planes (k, k+1) ('V'), (0, k+1) ('T') or (k, last) ('B'), forward ('F') or backward ('B').
        /// </summary>
        public static void O(MatrixOperationSide side, char pivot, char direct, int m, int n, Array1D<T0> c, Array1D<T0> s, Array2D<T0> a)
        {
            ApplyRotations(side, pivot, direct, m, n, c, s, a, (cv, x, sv, y) => Plus(Times(cv, x), Times(sv, y)), (cv, x, sv, y) => Minus(Times(cv, x), Times(sv, y)));
        }

        /// <summary>ZLASR: the same real plane rotations applied to a complex matrix.</summary>
        public static void O(MatrixOperationSide side, char pivot, char direct, int m, int n, Array1D<T0> c, Array1D<T0> s, Array2D<Complex<T0>> a)
        {
            ApplyRotations(side, pivot, direct, m, n, c, s, a,
                (cv, x, sv, y) => new Complex<T0>(Plus(Times(cv, x.Re), Times(sv, y.Re)), Plus(Times(cv, x.Im), Times(sv, y.Im))),
                (cv, x, sv, y) => new Complex<T0>(Minus(Times(cv, x.Re), Times(sv, y.Re)), Minus(Times(cv, x.Im), Times(sv, y.Im))));
        }

        // A rotation in plane (p, q) replaces a_p by c·a_p + s·a_q and a_q by c·a_q - s·a_p.
        static void ApplyRotations<E>(MatrixOperationSide side, char pivot, char direct, int m, int n, Array1D<T0> c, Array1D<T0> s, Array2D<E> a,
            System.Func<T0, E, T0, E, E> plus, System.Func<T0, E, T0, E, E> minus)
        {
            bool left = side == MatrixOperationSide.Left;
            int size = left ? m : n, other = left ? n : m;
            if (size < 2 || other < 1) return;
            bool forward = direct == 'F' || direct == 'f';
            char piv = char.ToUpperInvariant(pivot);
            for (int step = 0; step < size - 1; step++)
            {
                int k = forward ? step : size - 2 - step;
                T0 ct = c[k], st = s[k];
                if (Operations<T0>.EqualTo(ct, One0) && IsZero0(st)) continue;
                int p, q;
                if (piv == 'V') { p = k; q = k + 1; }
                else if (piv == 'T') { p = 0; q = k + 1; }
                else { p = k; q = size - 1; }
                for (int o = 0; o < other; o++)
                {
                    E ap = left ? a[p, o] : a[o, p], aq = left ? a[q, o] : a[o, q];
                    // temp = A(q); A(q) = c*temp - s*A(p); A(p) = s*temp + c*A(p), for every pivot kind.
                    E np = plus(ct, ap, st, aq), nq = minus(ct, aq, st, ap);
                    if (left) { a[p, o] = np; a[q, o] = nq; } else { a[o, p] = np; a[o, q] = nq; }
                }
            }
        }

        /// <summary>ZLACGV: conjugates n elements of x.</summary>
        public static void O(int n, ArraySlice<Complex<T0>> x)
        {
            for (int i = 0; i < n; i++) x[i] = x[i].Conjugate();
        }
        public static void O(int n, Array1D<Complex<T0>> x) { O(n, (ArraySlice<Complex<T0>>)x); }

        /// <summary>ZLASET: sets the off-diagonal elements of the chosen triangle (or of all the matrix) to alpha and the diagonal to beta.</summary>
        public static void O(MatrixTriangle triangle, int m, int n, Complex<T0> alpha, Complex<T0> beta, Array2D<Complex<T0>> a)
        {
            for (int j = 0; j < n; j++)
            {
                int start = triangle == MatrixTriangle.Lower ? j + 1 : 0;
                int end = triangle == MatrixTriangle.Upper ? System.Math.Min(j, m) : m;
                for (int i = start; i < end; i++)
                    if (i != j) a[i, j] = alpha;
            }
            for (int i = 0; i < System.Math.Min(m, n); i++) a[i, i] = beta;
        }

        /// <summary>ILADLR: the number of the last row of the m-by-n matrix a that has a nonzero (0 when all are zero).</summary>
        public static int O(int m, int n, Array2D<T0> a) { return LastNonzero(m, n, (i, j) => IsZero0(a[i, j]), true); }
        /// <summary>ILADLC: the number of the last column of the m-by-n matrix a that has a nonzero.</summary>
        public static int V(int m, int n, Array2D<T0> a) { return LastNonzero(m, n, (i, j) => IsZero0(a[i, j]), false); }
        /// <summary>ILAZLR.</summary>
        public static int O(int m, int n, Array2D<Complex<T0>> a) { return LastNonzero(m, n, (i, j) => a[i, j].IsZero, true); }
        /// <summary>ILAZLC.</summary>
        public static int V(int m, int n, Array2D<Complex<T0>> a) { return LastNonzero(m, n, (i, j) => a[i, j].IsZero, false); }

        static int LastNonzero(int m, int n, System.Func<int, int, bool> isZero, bool rows)
        {
            int last = 0;
            for (int j = 0; j < n; j++)
                for (int i = 0; i < m; i++)
                    if (!isZero(i, j))
                        last = System.Math.Max(last, (rows ? i : j) + 1);
            return last;
        }

        /// <summary>DRSCL: x = x / sa, in steps that avoid overflow and underflow.</summary>
        public static void O(int n, T0 sa, ArraySlice<T0> x)
        {
            if (n <= 0) return;
            T0 smlnum = cc('S'), bignum = Over(One0, smlnum);
            T0 cden = sa, cnum = One0;
            bool done;
            do
            {
                T0 cden1 = Times(cden, smlnum), cnum1 = Over(cnum, bignum), mul;
                if (Above(Magnitude(cden1), Magnitude(cnum)) && !IsZero0(cnum)) { mul = smlnum; done = false; cden = cden1; }
                else if (Above(Magnitude(cnum1), Magnitude(cden))) { mul = bignum; done = false; cnum = cnum1; }
                else { mul = Over(cnum, cden); done = true; }
                for (int i = 0; i < n; i++) x[i] = Times(mul, x[i]);
            }
            while (!done);
        }

        /// <summary>DLARFG under the names the ports call it by.</summary>
        public static void O(int n, ref T0 alpha, ArraySlice<T0> x, out T0 tau) { DLARFG(n, ref alpha, x, out tau); }
        public static void O(int n, ref T0 alpha, Array1D<T0> x, out T0 tau) { DLARFG(n, ref alpha, x, out tau); }

        /// <summary>DLACPY under the name the ports call it by.</summary>
        public static void V(MatrixTriangle triangle, int m, int n, Array2D<T0> a, Array2D<T0> b) { DLACPY(triangle, m, n, a, b); }

        /// <summary>ILAENV under the name the ports call it by.</summary>
        public static int Z(int ispec, string name, string opts, int n1, int n2, int n3, int n4)
        {
            return Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.ILAENV(ispec, name, opts, n1, n2, n3, n4);
        }

        /// <summary>DLARF: applies H = I - tau·v·vᵀ to the m-by-n matrix c from the left or right; work holds n (left) or m (right) elements.</summary>
        public static void O(MatrixOperationSide side, int m, int n, ArraySlice<T0> v, T0 tau, Array2D<T0> c, Array1D<T0> work)
        {
            if (IsZero0(tau)) return;
            if (side == MatrixOperationSide.Left)
            {
                for (int j = 0; j < n; j++)
                {
                    T0 sum = Zero0;
                    for (int i = 0; i < m; i++) sum = Plus(sum, Times(c[i, j], v[i]));
                    work[j] = sum;
                }
                for (int j = 0; j < n; j++)
                {
                    T0 f = Times(tau, work[j]);
                    for (int i = 0; i < m; i++) c[i, j] = Minus(c[i, j], Times(f, v[i]));
                }
            }
            else
            {
                for (int i = 0; i < m; i++)
                {
                    T0 sum = Zero0;
                    for (int j = 0; j < n; j++) sum = Plus(sum, Times(c[i, j], v[j]));
                    work[i] = sum;
                }
                for (int j = 0; j < n; j++)
                {
                    T0 f = Times(tau, v[j]);
                    for (int i = 0; i < m; i++) c[i, j] = Minus(c[i, j], Times(f, work[i]));
                }
            }
        }
        public static void O(MatrixOperationSide side, int m, int n, Array1D<T0> v, T0 tau, Array2D<T0> c, Array1D<T0> work) { O(side, m, n, (ArraySlice<T0>)v, tau, c, work); }

        /// <summary>ZLARF: applies H = I - tau·v·vᴴ to the m-by-n complex matrix c from the left or right.</summary>
        public static void O(MatrixOperationSide side, int m, int n, ArraySlice<Complex<T0>> v, Complex<T0> tau, Array2D<Complex<T0>> c, Array1D<Complex<T0>> work)
        {
            if (tau.IsZero) return;
            if (side == MatrixOperationSide.Left)
            {
                // w = Cᴴ·v; C = C - tau·v·wᴴ.
                for (int j = 0; j < n; j++)
                {
                    Complex<T0> sum = Complex<T0>.Zero;
                    for (int i = 0; i < m; i++) sum = sum + Complex<T0>.ConjugateMultiply(c[i, j], v[i]);
                    work[j] = sum;
                }
                for (int j = 0; j < n; j++)
                {
                    Complex<T0> f = tau * work[j].Conjugate();
                    for (int i = 0; i < m; i++) c[i, j] = c[i, j] - f * v[i];
                }
            }
            else
            {
                // w = C·v; C = C - tau·w·vᴴ.
                for (int i = 0; i < m; i++)
                {
                    Complex<T0> sum = Complex<T0>.Zero;
                    for (int j = 0; j < n; j++) sum = sum + c[i, j] * v[j];
                    work[i] = sum;
                }
                for (int j = 0; j < n; j++)
                {
                    Complex<T0> f = tau * v[j].Conjugate();
                    for (int i = 0; i < m; i++) c[i, j] = c[i, j] - work[i] * f;
                }
            }
        }
        public static void O(MatrixOperationSide side, int m, int n, Array1D<Complex<T0>> v, Complex<T0> tau, Array2D<Complex<T0>> c, Array1D<Complex<T0>> work) { O(side, m, n, (ArraySlice<Complex<T0>>)v, tau, c, work); }

        /// <summary>DLAPY3: sqrt(x² + y² + z²) without needless overflow.</summary>
        static T0 Hypot3(T0 x, T0 y, T0 z)
        {
            T0 w = Larger(Larger(Magnitude(x), Magnitude(y)), Magnitude(z));
            if (IsZero0(w)) return Plus(Plus(Magnitude(x), Magnitude(y)), Magnitude(z));
            T0 a = Over(x, w), b = Over(y, w), e = Over(z, w);
            return Times(w, Root(Plus(Plus(Times(a, a), Times(b, b)), Times(e, e))));
        }

        /// <summary>ZLARFG: the elementary reflector H with Hᴴ·(alpha; x) = (beta; 0), beta real; x is overwritten with v.</summary>
        public static void V(int n, ref Complex<T0> alpha, ArraySlice<Complex<T0>> x, out Complex<T0> tau)
        {
            tau = Complex<T0>.Zero;
            if (n <= 0) return;
            T0 xnorm = TwoNorm(n - 1, x);
            T0 alphr = alpha.Re, alphi = alpha.Im;
            if (IsZero0(xnorm) && IsZero0(alphi)) return;
            T0 beta = Negative(WithSign(Hypot3(alphr, alphi, xnorm), alphr));
            T0 safmin = Over(cc('S'), cc('E')), rsafmn = Over(One0, safmin);
            int knt = 0;
            if (Below(Magnitude(beta), safmin))
            {
                do
                {
                    knt++;
                    for (int i = 0; i < n - 1; i++) x[i] = new Complex<T0>(Times(rsafmn, x[i].Re), Times(rsafmn, x[i].Im));
                    beta = Times(beta, rsafmn); alphi = Times(alphi, rsafmn); alphr = Times(alphr, rsafmn);
                }
                while (Below(Magnitude(beta), safmin) && knt < 20);
                xnorm = TwoNorm(n - 1, x);
                beta = Negative(WithSign(Hypot3(alphr, alphi, xnorm), alphr));
            }
            tau = new Complex<T0>(Over(Minus(beta, alphr), beta), Negative(Over(alphi, beta)));
            Complex<T0> scale = Complex<T0>.Divide(Complex<T0>.One, new Complex<T0>(Minus(alphr, beta), alphi));
            for (int i = 0; i < n - 1; i++) x[i] = scale * x[i];
            for (int j = 0; j < knt; j++) beta = Times(beta, safmin);
            alpha = new Complex<T0>(beta);
        }
        public static void V(int n, ref Complex<T0> alpha, Array1D<Complex<T0>> x, out Complex<T0> tau) { V(n, ref alpha, (ArraySlice<Complex<T0>>)x, out tau); }

        static T0 TwoNorm(int n, ArraySlice<Complex<T0>> x)
        {
            var ssq = new MatrixNorms<T0>.SumOfSquares { Scale = Zero0, Sum = One0 };
            for (int i = 0; i < n; i++) { ssq.Add(Magnitude(x[i].Re)); ssq.Add(Magnitude(x[i].Im)); }
            return ssq.Value;
        }

        /// <summary>DLAPMT: permutes the columns of the m-by-n matrix x by the one-based k: forward moves column k[j] to j, backward moves j to k[j].</summary>
        public static void O(bool forward, int m, int n, Array2D<T0> x, Array1D<int> k)
        {
            if (n <= 1) return;
            T0[,] copy = new T0[m, n];
            for (int j = 0; j < n; j++)
                for (int i = 0; i < m; i++) copy[i, j] = x[i, j];
            for (int j = 0; j < n; j++)
            {
                int source = forward ? k[j] - 1 : j, target = forward ? j : k[j] - 1;
                for (int i = 0; i < m; i++) x[i, target] = copy[i, source];
            }
        }
    }
}
