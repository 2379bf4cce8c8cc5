using System;
using System.Diagnostics;
using System.Reflection;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    /// <summary>
    /// Creates matrix decompositions for a computational type.
    /// </summary>
    /// <typeparam name="A">Computational type.</typeparam>
    [DebuggerDisplay("{Name}")]
    internal class GenericPlatform<A>
    {
        /// <summary>
        /// Holds a singleton for the default <see cref="GenericPlatform{A}"/> instance.
        /// </summary>
        // By declaring this as a field, we make sure that an instance is created in the static constructor and memoized.
        public static readonly GenericPlatform<A> Default = Create();

        /// <summary>
        /// Creates the instance that matches the computational type.
        /// </summary>
        private static GenericPlatform<A> Create()
        {
            // The casts through object are needed because the compiler cannot see that
            // GenericPlatform<double> and GenericPlatform<A> are the same type once A is double.
            if (typeof(A) == typeof(double))
            {
                return (GenericPlatform<A>)(object)new GenericPlatform<double>();
            }
            // Complex element types must get a ComplexPlatform so that the Hermitian and complex
            // overrides are used instead of the generic ones.
            if (typeof(A) == typeof(Complex<double>))
            {
                return (GenericPlatform<A>)(object)new ComplexPlatform<double>();
            }
            if (typeof(A) == typeof(float))
            {
                return (GenericPlatform<A>)(object)new GenericPlatform<float>();
            }
            if (typeof(A) == typeof(Complex<float>))
            {
                return (GenericPlatform<A>)(object)new ComplexPlatform<float>();
            }
            // Complex types with a part type other than double or float are caught here and built
            // by reflection, since the part type is only known at run time.
            if (typeof(A).IsGenericType)
            {
                // Find out if A denotes a Complex struct.
                var gType = typeof(A).GetGenericTypeDefinition();
                if (gType == typeof(Complex<>))
                {
                    // The generic argument of Complex<> becomes the argument of ComplexPlatform<>,
                    // so Complex<decimal> would give ComplexPlatform<decimal>, which derives from
                    // GenericPlatform<Complex<decimal>>.
                    return Activator.CreateInstance(typeof(ComplexPlatform<>).MakeGenericType(typeof(A).GetGenericArguments()))
                        as GenericPlatform<A>;
                }
            }

            // Use a generic instance.
            return new GenericPlatform<A>();
        }

        /// <summary>
        /// Shown by the debugger through the DebuggerDisplay attribute; derived platforms may give
        /// their own name.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return "Matrix decompositions.";
            }
        }

        /// <summary>
        /// MSIL marks this platform as managed code that does not depend on one processor.
        /// </summary>
        public virtual ProcessorArchitecture ProcessorArchitecture
        {
            get
            {
                return ProcessorArchitecture.MSIL;
            }
        }

        #region Matrix computations

        /// <summary>
        /// Gets the generic platform type for the computational type.
        /// </summary>
        public System.Type GenericType
        {
            get
            {
                return typeof(GenericPlatform<A>);
            }
        }

        // Returns the matrix as a SymmetricMatrix, or null if it is neither symmetric nor Hermitian.
        private SymmetricMatrix<A> ToSymmetricMatrix(Matrix<A> m)
        {
            // A symmetric matrix is used as it is, without copying.
            var symM = m as SymmetricMatrix<A>;
            if (symM != null)
            {
                // It's a SymmetricMatrix. Fine.
                return symM;
            }
            else
            {
                var hermM = m as HermitianMatrix<A>;
                if (hermM != null)
                {
                    // The Hermitian matrix is wrapped over the same storage, so the result shares
                    // data with hermM; for real element types Hermitian and symmetric are the
                    // same.
                    return new SymmetricMatrix<A>(hermM.RowCount, hermM.Storage, hermM.SG);
                }

                // Callers treat null as meaning that the matrix has no symmetric structure.
                return null;
            }
        }
        

        #region Constructors

        /// <summary>
        /// Gets an <see cref="LUDecomposition{A}"/> for the specified dense matrix.
        /// </summary>
        public virtual LUDecomposition<A> GetLUDecomposition(Matrix<A> m, bool overwrite)
        {
            return new OLB<A>(m, overwrite);
        }

        /// <summary>
        /// Gets a <see cref="CholeskyDecomposition{A}"/> for the specified dense matrix.
        /// </summary>
        public virtual CholeskyDecomposition<A> GetCholeskyDecomposition(Matrix<A> m, bool overwrite)
        {
            // Cholesky needs a symmetric or Hermitian matrix; any other shape is rejected with an
            // ArgumentException below.
            var symM = this.ToSymmetricMatrix(m);

            if (symM != null)
            {
                return new KLB<A>(symM, overwrite);
            }

            throw new ArgumentException();
        }

        /// <summary>
        /// Gets a <see cref="SymmetricIndefiniteDecomposition{A}"/> for the specified dense matrix.
        /// </summary>
        public virtual SymmetricIndefiniteDecomposition<A> GetSymmetricIndefiniteDecomposition(Matrix<A> m, bool overwrite)
        {
            return new YLB<A>(m, overwrite);
        }

        /// <summary>
        /// Gets a <see cref="SymmetricIndefiniteDecomposition{A}"/> for the specified dense matrix.
        /// </summary>
        public virtual SymmetricIndefiniteDecomposition<A> GetHermitianIndefiniteDecomposition(Matrix<A> m, bool overwrite)
        {
            return new YLB<A>(m, overwrite);
        }

        /// <summary>
        /// Gets a <see cref="QRDecomposition{A}"/> for the specified dense matrix.
        /// </summary>
        public virtual QRDecomposition<A> GetQRDecomposition(Matrix<A> m, bool overwrite)
        {
            return new ULB<A>(m.AsDenseMatrix(), overwrite);
        }

        /// <summary>
        /// Gets a <see cref="RQDecomposition{A}"/> for the specified dense matrix.
        /// </summary>
        public virtual RQDecomposition<A> GetRQDecomposition(Matrix<A> m, bool overwrite)
        {
            return new WLB<A>(m.AsDenseMatrix(), overwrite);
        }

        /// <summary>
        /// Gets a <see cref="QLDecomposition{A}"/> for the specified dense matrix.
        /// </summary>
        public virtual QLDecomposition<A> GetQLDecomposition(Matrix<A> m, bool overwrite)
        {
            return new SLB<A>(m.AsDenseMatrix(), overwrite);
        }

        /// <summary>
        /// Gets an <see cref="LQDecomposition{A}"/> for the specified dense matrix.
        /// </summary>
        public virtual LQDecomposition<A> GetLQDecomposition(Matrix<A> m, bool overwrite)
        {
            return new NLB<A>(m.AsDenseMatrix(), overwrite);
        }

        /// <summary>
        /// Gets an <see cref="EigenvalueDecomposition{A}"/> for the specified dense matrix.
        /// </summary>
        public virtual EigenvalueDecomposition<A> GetEigenvalueDecomposition(Matrix<A> m, bool overwrite)
        {
            // Symmetric matrices get their own decomposition; every other matrix is converted to
            // dense form first.
            if (m is SymmetricMatrix<A> symM)
            {
                return new FMB<A>(symM, overwrite);
            }

            return new PLB<A>(m.AsDenseMatrix(), overwrite);
        }

        /// <summary>
        /// Gets a <see cref="GeneralizedEigenvalueDecomposition{A}"/> for the specified dense matrices.
        /// </summary>
        public virtual GeneralizedEigenvalueDecomposition<A> GetGeneralizedEigenvalueDecomposition(Matrix<A> m, Matrix<A> m2, bool overwrite)
        {
            // Both matrices must be symmetric for the symmetric definite path to be taken.
            var symM = m.AsSymmetricMatrix();
            var symM2 = m2.AsSymmetricMatrix();
            
            // The Cholesky test on m2 checks that it is positive definite; if it fails, the
            // general dense decomposition is used instead.
            if (symM != null && symM2 != null && symM2.GetCholeskyDecomposition().TryDecompose())
            {
                return new GMB<A>(symM, symM2, overwrite);
            }

            // This general path is also taken when either matrix is not symmetric.
            return new QLB<A>(m.AsDenseMatrix(), m2.AsDenseMatrix(), overwrite);
        }

        /// <summary>
        /// Gets a <see cref="SingularValueDecomposition{A}"/> for the specified dense matrix.
        /// </summary>
        public virtual SingularValueDecomposition<A> GetSingularValueDecomposition(Matrix<A> m, SingularValueDecompositionFactors factors, bool overwrite)
        {
            return new XLB<A>(m.AsDenseMatrix(), factors, overwrite);
        }

        /// <summary>
        /// Gets a <see cref="GeneralizedSingularValueDecomposition{A}"/> for the specified dense matrices.
        /// </summary>
        public virtual GeneralizedSingularValueDecomposition<A> GetGeneralizedSingularValueDecomposition(Matrix<A> m, Matrix<A> m2, GeneralizedSingularValueDecompositionFactors factors, bool overwrite)
        {
            return new LLB<A>(m.AsDenseMatrix(), m2.AsDenseMatrix(), factors, overwrite);
        }

        /// <summary>
        /// Gets an <see cref="LUDecomposition{A}"/> for the specified band matrix.
        /// </summary>
        public virtual LUDecomposition<A> GetBandLUDecomposition(BandMatrix<A> m, bool overwrite)
        {
            return new UKB<A>(m, overwrite);
        }

        /// <summary>
        /// Gets a <see cref="CholeskyDecomposition{A}"/> for the specified band matrix.
        /// </summary>
        public virtual CholeskyDecomposition<A> GetBandCholeskyDecomposition(BandMatrix<A> m, bool overwrite)
        {
            return new TKB<A>(m, overwrite);
        }

        /// <summary>
        /// Gets an <see cref="LUDecomposition{A}"/> for the specified sparse matrix.
        /// </summary>
        public virtual LUDecomposition<A> GetSparseLUDecomposition(SparseMatrix<A> m, bool overwrite)
        {
            // The sparse LU takes the sparse matrix as it is, without converting it to dense form.
            var qrd = new CMB<A>(m, overwrite);

            return qrd;
        }

        /// <summary>
        /// Gets a <see cref="CholeskyDecomposition{A}"/> for the specified sparse matrix.
        /// </summary>
        public virtual CholeskyDecomposition<A> GetSparseCholeskyDecomposition(SparseCompressedColumnMatrix<A> m, bool overwrite)
        {
            // Sparse Cholesky needs compressed column storage, which the parameter type enforces.
            var qrd = new AMB<A>(m, overwrite);

            return qrd;
        }

        /// <summary>
        /// Gets a <see cref="TriangularDecomposition{A}"/> for the specified triangular matrix.
        /// </summary>
        public virtual TriangularDecomposition<A> GetTriangularDecomposition(TriangularMatrix<A> a, bool overwrite)
        {
            // The matrix is already triangular, so no factorization is done; the instance only
            // gives access to inversion and condition estimates.
            return new TriangularDecomposition<A>(a, overwrite);
        }

        #endregion


        #endregion
    }
}
