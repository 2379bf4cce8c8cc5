/*
 * Provides random-number helpers and a set of matrix decomposition objects. ParallelRandom wraps
 * any System.Random and routes its restarts and its Fill methods through a lock on the wrapped
 * instance; ExtendedRandom, its base, throws from both restart methods unless they are overridden.
 * RandomizedCollection hands out JT enumerators, each of which copies the items and shuffles the
 * copy with Shuffler, so each enumeration gets a fresh order and the source is left alone. KT
 * treats a triangular matrix as already decomposed, and LT sends complex-element matrices to the
 * real-typed core routines. MT<T> keeps one static provider per element type, picked by reflection
 * for complex types, whose methods build the decomposition for each kind of matrix.
 */
namespace Extreme.Mathematics.Random {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    public class ParallelRandom :
     ExtendedRandom {
        /// <summary>
        /// The wrapped generator; it also serves as the lock object, so every lock in this class
        /// serializes access to that one instance.
        /// </summary>
        private System.Random baseRandom;
        private ParallelRandom(System.Random random) {
            baseRandom = random;
        }
        /// <summary>
        /// Returns the argument itself when it is already a ParallelRandom, so repeated calls never
        /// stack one wrapper inside another.
        /// </summary>
        public static ParallelRandom Create(System.Random random) {
            if (random == null) {
                throw new
                 ArgumentNullException("random");
            }
            ParallelRandom parallel = random as ParallelRandom;
            if (parallel != null) {
                return parallel;
            }
            return new ParallelRandom(random);
        }
        /// <summary>
        /// Works only when the wrapped generator is an ExtendedRandom; a plain System.Random gives
        /// NotSupportedException.
        /// </summary>
        public override void
         Restart() {
            ExtendedRandom extended = baseRandom as
             ExtendedRandom;
            if (extended == null) {
                throw new
                 NotSupportedException();
            }
            lock
             (baseRandom) {
                extended.Restart
                 ();
            }
        }
        public override void
         Restart(int seed) {
            ExtendedRandom extended = baseRandom as
             ExtendedRandom;
            if (extended == null) {
                throw new
                 NotSupportedException();
            }
            lock
             (baseRandom) {
                extended.
                 Restart(seed);
            }
        }
        /// <summary>
        /// Overwrites samples[startIndex] through samples[startIndex + length - 1] while holding
        /// the lock, so the whole run comes from the base generator without interleaved calls from
        /// other threads using this wrapper. For example, Count 10, startIndex 8 and length 3 gives
        /// 11 &gt; 10 and throws, while length 2 fills indexes 8 and 9; length 0 writes nothing.
        /// </summary>
        public void Fill(IList<double> samples, int startIndex, int
         length) {
            if (samples == null) {
                throw new
                 ArgumentNullException("samples");
            }
            if
             (startIndex < 0) {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            if (length < 0) {
                throw new ArgumentOutOfRangeException("length");
            }
            if
             (startIndex + length > samples.Count) {
                throw new
                 ArgumentException(Resources.GetString("cpyNoSpace"));
            }
            lock (
             baseRandom) {
                for (int i = 0; i < length; i++) {
                    samples[startIndex + i]
                     = baseRandom.NextDouble();
                }
            }
        }
        /// <summary>
        /// Same checks and locking as the double overload, but each slot gets baseRandom.Next(), a
        /// non-negative int below int.MaxValue.
        /// </summary>
        public void Fill(IList<int> samples,
         int startIndex, int length) {
            if (samples == null) {
                throw new
                 ArgumentNullException("samples");
            }
            if (startIndex < 0) {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            if (length < 0) {
                throw new ArgumentOutOfRangeException("length");
            }
            if
             (startIndex + length > samples.Count) {
                throw new
                 ArgumentException(Resources.GetString("cpyNoSpace"));
            }
            lock (
             baseRandom) {
                for (int i = 0; i < length; i++) {
                    samples[startIndex + i]
                     = baseRandom.Next();
                }
            }
        }
    }
    public class
     ExtendedRandom : System.Random {
        /// <summary>
        /// Every subclass, ParallelRandom included, runs this constructor before its own.
        /// </summary>
        public ExtendedRandom() {
            License.V();
        }
        public virtual void Restart() {
            throw new NotSupportedException();
        }
        public virtual void Restart(int seed) {
            throw new
             NotSupportedException();
        }
    }
    /// <summary>
    /// Enumerates the wrapped items in random order; each GetEnumerator call gives an independent
    /// shuffle drawn from the shared generator.
    /// </summary>
    public class
     RandomizedCollection<T> : IEnumerable<T>, IEnumerable {
        private
         IEnumerable<T> items;
        private Random generator;


        IEnumerator IEnumerable.GetEnumerator
         () {
            return GetEnumerator();
        }


        public RandomizedCollection(IEnumerable<T> list, Random random) {
            if (list == null) {
                throw new
                 ArgumentNullException("list");
            }
            if (random == null) {
                throw new
                 ArgumentNullException("random");
            }
            items = list;
            generator
             = random;
        }


        public RandomizedCollection(IEnumerable<T> list) : this
         (list, new Random()) {
        }
        /// <summary>
        /// A source that is not an IList is materialized with ToArray on every call, so it is
        /// enumerated again each time; JT then copies the list, so the caller's collection is never
        /// reordered.
        /// </summary>
        public IEnumerator<T> GetEnumerator() {
            IList<T>
             list = items as IList<T>;
            if (list == null) {
                list = items.ToArray<T>();
            }
            IList<T> source = list;
            return new JT<T>(source, generator);
        }
    }
}
namespace
 Extreme {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Extreme.Mathematics.Random;
    /// <summary>
    /// Enumerator over a private, shuffled copy of the list; count is fixed when the copy is made.
    /// </summary>
    internal class JT<T> : IEnumerator<T> {
        private Random generator;
        private IList<T> items;
        private int
         position;
        private int count;
        public JT(IList<T> list, Random random) {
            if (list == null) {
                throw new
                 ArgumentNullException("list");
            }
            if (random == null) {
                throw new
                 ArgumentNullException("random");
            }
            items = new List<T>(list);
            count = items.Count;
            generator = random;
            // Shuffles once at construction, so the first MoveNext already sees a random order.
            Reset();
        }
        public JT(IList<T> list) : this(list, new Random()) {
        }
        /// <summary>
        /// Reshuffles the same copy before rewinding, so a reset enumerator yields a new order, not
        /// the previous one.
        /// </summary>
        public
         void Reset() {
            Shuffler.Shuffle<T>(items, generator);
            position = -1;
        }
        public T
         Current {
            // Relies on the list indexer throwing for an index out of range: position -1 means
            // MoveNext has not been called yet, and any other failing position means the
            // enumerator has passed the end.
            get {
                try {
                    return items[position];
                } catch (ArgumentOutOfRangeException) {
                    if (position < 0) {
                        throw GC.V();
                    }
                    throw
                     GC.O();
                }
            }
        }
        object IEnumerator.Current {
            get { return Current; }
        }
        /// <summary>
        /// Advances first and then compares, so for three items the calls return true, true, true,
        /// then false once position reaches 3.
        /// </summary>
        public bool MoveNext() {
            position++;
            return position < count;
        }
        public void Dispose() {
        }
    }
}
namespace Extreme.Mathematics.Random {
    using System;
    using System.Collections.Generic;
    public static class Shuffler {
        /// <summary>
        /// Fisher-Yates shuffle in place: at step i the element at a random index j from i to count
        /// - 1 is swapped into slot i, so slots before i are never touched again. For count 3, step
        /// 0 picks j from 0 to 2, step 1 from 1 to 2, and step 2 can only swap slot 2 with itself.
        /// An empty list is left as it is.
        /// </summary>
        public static void Shuffle<T>(IList<T> list,
         Random random) {
            if (list == null) {
                throw new ArgumentNullException("list");
            }
            if
             (random == null) {
                throw new ArgumentNullException("random");
            }
            { int j; int i;
                int count = list.Count;
                for (i = 0; i < count; i++) {
                    j = random.Next(i, count);
                    T temp = list[j];
                    list[j] = list[i];
                    list[i] = temp;
                }
            }
        }
        public static void Shuffle<T>(IList<T> list) {
            if (list == null) {
                throw new ArgumentNullException("list");
            }
            Shuffle<T>(list, new Random());
        }
    }
}
namespace Extreme {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.Reflection;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra;
    /// <summary>
    /// A triangular matrix needs no factoring, so Decompose does nothing and Factors holds just the
    /// matrix itself.
    /// </summary>
    internal class KT<T> : Extreme.Mathematics.LinearAlgebra.Decomposition<T> {
        public KT(Extreme.Mathematics.LinearAlgebra.TriangularMatrix<T>
         matrix, bool overwrite) : base(matrix, overwrite) {
        }
        /// <summary>
        /// Inverts the matrix's storage in place; a positive info from the core routine is raised
        /// as MatrixSingularException.
        /// </summary>
        protected virtual void
         InvertTriangle(Extreme.Mathematics.LinearAlgebra.TriangularMatrix<T> matrix) {
            int info; CoreImplementations<T>.Decompositions.TriangularInvert(matrix.StoredTriangle,
             matrix.MatrixDiagonal, matrix.RowCount, matrix.Storage, out info);
            if (info > 0) {
                throw new MatrixSingularException();

            }
        }
        /// <summary>
        /// Returns the core routine's estimate of the reciprocal condition number in the one-norm.
        /// </summary>
        protected virtual T EstimateReciprocalCondition(Extreme.Mathematics.LinearAlgebra.TriangularMatrix<T> matrix) {
            int info;
             T rcond; CoreImplementations<T>.Decompositions.TriangularEstimateCondition(MatrixNorm.OneNorm,
             matrix.StoredTriangle, matrix.MatrixDiagonal, matrix.RowCount, matrix.Storage, out rcond, out info);
            return rcond;
        }
        public override void Decompose() {
        }
        public override ReadOnlyCollection
         <Matrix<T>> Factors {
            get {
                return new ReadOnlyCollection<Matrix<T>>(new Matrix<T>[] { BaseMatrix
                 });
            }
        }
        /// <summary>
        /// Starts from a shallow copy and, unless overwrite is true, clones the data first so the
        /// inversion below leaves the original matrix's storage intact.
        /// </summary>
        public override
         Matrix<T> GetInverse(bool overwrite) {
            CC.O((BN)this, null);
            Extreme.Mathematics.LinearAlgebra.TriangularMatrix<T> inverse = (Extreme.Mathematics.LinearAlgebra.TriangularMatrix<T>)BaseMatrix.ShallowCopy();
            if (!overwrite) {
                inverse.CloneData();
            }
            this.InvertTriangle(inverse); return inverse;
        }
        /// <summary>
        /// Inverts the reciprocal estimate, so an rcond of 0.01 gives a condition number of 100.
        /// </summary>
        public override T EstimateConditionNumber() {
            CC.O((BN)this, null);
            T rcond = this.EstimateReciprocalCondition(BaseMatrix as
             Extreme.Mathematics.LinearAlgebra.TriangularMatrix<T>);
            return Operations<T>.Reciprocal.Invoke(rcond);
        }
    }
    /// <summary>
    /// Complex-element version of KT that hands the complex storage to the core routines for the
    /// underlying real type T.
    /// </summary>
    internal class LT<T> : KT<Complex<T>> {
        public LT(Extreme.Mathematics.LinearAlgebra.TriangularMatrix<Complex<T>> matrix, bool overwrite) : base(matrix, overwrite) {

        }
        protected override void InvertTriangle(Extreme.Mathematics.LinearAlgebra.TriangularMatrix<Complex<T>> matrix) {
            int info;
             CoreImplementations<T>.Decompositions.TriangularInvert(matrix.StoredTriangle,
             matrix.MatrixDiagonal, matrix.RowCount, matrix.Storage, out info);
            if (info > 0) {
                throw new MatrixSingularException();
            }
        }
        /// <summary>
        /// The routine reports rcond as a real T, which is converted to Complex&lt;T&gt;; KT then
        /// takes the complex reciprocal, so a real 0.25 becomes 4 with a zero imaginary part.
        /// </summary>
        protected override Complex<T> EstimateReciprocalCondition(Extreme.Mathematics.LinearAlgebra.TriangularMatrix<Complex<T>> matrix) {
            int info; T rcond;
             CoreImplementations<T>.Decompositions.TriangularEstimateCondition(MatrixNorm.OneNorm,
             matrix.StoredTriangle, matrix.MatrixDiagonal, matrix.RowCount, matrix.Storage, out rcond, out info);
            return (Complex<T>)rcond;
        }
    }
    [DebuggerDisplay("{Name}")]
    internal class MT<T> {
        /// <summary>
        /// For T = Complex&lt;X&gt;, builds NT&lt;X&gt; by reflection and casts it to MT&lt;T&gt;,
        /// so that cast must hold for the complex case; any other T gets the base MT&lt;T&gt;.
        /// </summary>
        private static MT<T> LB() {
            if (typeof(T).IsGenericType) {
                if
                 (typeof(T).GetGenericTypeDefinition() == typeof(Complex<>)) {
                    Type complexProviderType = typeof(NT<>).MakeGenericType
                     (typeof(T).GetGenericArguments());
                    return (MT<T>)Activator.CreateInstance(complexProviderType);
                }
            }
            return new MT<T>();
        }
        /// <summary>
        /// Created once per closed type T when the type is first initialized; this single instance
        /// is the one the program shares.
        /// </summary>
        public static readonly MT<T> O = LB();
        #region Properties

        public virtual string Name {
            get { return "Matrix decompositions."; }
        }
        public virtual ProcessorArchitecture Architecture {
            get {
                return
                 ProcessorArchitecture.MSIL;
            }
        }
        /// <summary>
        /// Not virtual, so it reports MT&lt;T&gt; even when O is an NT instance.
        /// </summary>
        public Type Provider {
            get { return
             typeof(MT<T>); }
        }
        #endregion Properties
        public virtual LUDecomposition<T> Z(Matrix<T> matrix, bool overwrite) {
            return new UW<T>(matrix, overwrite);
        }
        /// <summary>
        /// Accepts only a SymmetricMatrix; any other matrix type gives ArgumentException.
        /// </summary>
        public virtual CholeskyDecomposition<T> AB(Matrix<
         T> matrix, bool overwrite) {
            SymmetricMatrix<T> symmetric = matrix as SymmetricMatrix<T>;
            if (symmetric == null) {
                throw new ArgumentException();
            }
            return new TW<T>(symmetric, overwrite);
        }
         public virtual SymmetricIndefiniteDecomposition<T> BB(Matrix<T> matrix, bool overwrite) {
         return new ZW<T>(matrix, overwrite);
        }
        public virtual SymmetricIndefiniteDecomposition
         <T> CB(Matrix<T> matrix, bool overwrite) {
            return new ZW<T>(matrix, overwrite);
        }
        /// <summary>
        /// The input is converted with AsDenseMatrix before it is passed on, as it is for EB and FB
        /// as well.
        /// </summary>
        public virtual QRDecomposition<T> DB(Matrix<T> matrix, bool overwrite) {
            return
             new XW<T>(matrix.AsDenseMatrix(), overwrite);
        }
        /// <summary>
        /// SymmetricMatrix inputs take a separate path; every other matrix is converted to dense
        /// form first.
        /// </summary>
        public virtual EigenvalueDecomposition<T> EB(Matrix<T>
         matrix, bool overwrite) {
            SymmetricMatrix<T> symmetric = matrix as SymmetricMatrix<T>;
            if (symmetric != null) {
                return new DX<
                 T>(symmetric, overwrite);
            }
            return new VW<T>(matrix.AsDenseMatrix(), overwrite);
        }
        public virtual SingularValueDecomposition<
         T> FB(Matrix<T> matrix, SingularValueDecompositionFactors factors, bool overwrite) {
            return new YW<T>(matrix.AsDenseMatrix(),
             factors, overwrite);
        }
        public virtual LUDecomposition<T> GB(Extreme.Mathematics.LinearAlgebra.BandMatrix<T>
         matrix, bool overwrite) {
            return new KW<T>(matrix, overwrite);
        }
        public virtual CholeskyDecomposition<T> HB(Extreme.Mathematics.LinearAlgebra.BandMatrix<T>
         matrix, bool overwrite) {
            return new JW<T>(matrix, overwrite);
        }
        public virtual LUDecomposition<T> IB(Extreme.Mathematics.LinearAlgebra.SparseMatrix
         <T> matrix, bool overwrite) {
            return new CX<T>(matrix, overwrite);
        }
        public virtual CholeskyDecomposition<T> JB(Extreme.Mathematics.LinearAlgebra.SparseCompressedColumnMatrix<T> matrix, bool overwrite) {
            return new AX<T>(matrix, overwrite);
        }
        /// <summary>
        /// Gives back the KT defined above, which relies on the matrix already being triangular.
        /// </summary>
        public virtual KT<T> KB(Extreme.Mathematics.LinearAlgebra.TriangularMatrix<T>
         matrix, bool overwrite) {
            return new KT<T>(matrix, overwrite);
        }
    }
}
