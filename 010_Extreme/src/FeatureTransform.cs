#region Using directives

using System;
using Extreme.Mathematics;
using Extreme.Statistics.Multivariate;

#endregion

namespace Extreme
{
    /// <summary>
    /// Provides a normalization of a data matrix.
    /// </summary>
    internal abstract class FeatureTransform
    {
        /// <summary>
        /// Represents the identity transform.
        /// </summary>
        public static readonly FeatureTransform Identity = new IdentityTransform();

        /// <summary>
        /// Performs the transform on a matrix.
        /// </summary>
        /// <param name="X">The matrix to transform.</param>
        /// <returns>A new matrix containing the transformed values.</returns>
        public Matrix<double> Transform(Matrix<double> X)
        {
            // Passing null as the target makes the overload allocate a new result, leaving X
            // untouched.
            return Transform(X, null);
        }

        /// <summary>
        /// Performs transform on a matrix in-place.
        /// </summary>
        /// <param name="X">The matrix to transform.</param>
        /// <returns>The transformed matrix. The original matrix is changed.</returns>
        public Matrix<double> TransformInPlace(Matrix<double> X)
        {
            // Passing X as its own target selects the in-place branch, so X is overwritten and
            // also returned.
            return Transform(X, X);
        }

        /// <summary>
        /// Performs the transform on a vector.
        /// </summary>
        /// <param name="x">The vector to transform.</param>
        /// <returns>A new vector containing the transformed values.</returns>
        public Vector<double> Transform(Vector<double> x)
        {
            return Transform(x, null);
        }

        /// <summary>
        /// Performs the transform a vector in-place.
        /// </summary>
        /// <param name="x">The vector to transform.</param>
        /// <returns>The transformed vector. The original vector is changed.</returns>
        public Vector<double> TransformInPlace(Vector<double> x)
        {
            return Transform(x, x);
        }

        /// <summary>
        /// Performs the inverse transform on a matrix.
        /// </summary>
        /// <param name="X">The matrix to transform.</param>
        /// <returns>A new matrix containing the transformed values.</returns>
        public Matrix<double> InverseTransform(Matrix<double> X)
        {
            return InverseTransform(X, null);
        }

        /// <summary>
        /// Performs the inverse transform on a matrix in-place.
        /// </summary>
        /// <param name="X">The matrix to transform.</param>
        /// <returns>The transformed matrix. The original matrix is changed.</returns>
        public Matrix<double> InverseTransformInPlace(Matrix<double> X)
        {
            return InverseTransform(X, X);
        }

        /// <summary>
        /// Performs the inverse transform on a vector.
        /// </summary>
        /// <param name="x">The vector to transform.</param>
        /// <returns>A new vector containing the transformed values.</returns>
        public Vector<double> InverseTransform(Vector<double> x)
        {
            return InverseTransform(x, null);
        }

        /// <summary>
        /// Performs the inverse transform on a vector in-place.
        /// </summary>
        /// <param name="x">The vector to transform.</param>
        /// <returns>The transformed vector. The original vector is changed.</returns>
        public Vector<double> InverseTransformInPlace(Vector<double> x)
        {
            return InverseTransform(x, x);
        }

        /// <summary>
        /// Performs the transform (but not inverse) on a matrix.
        /// </summary>
        /// <param name="X">The matrix to transform.</param>
        /// <param name="XT">The transformed matrix.
        /// If null, a new matrix is created. It may be the same matrix as <paramref name="X"/>, 
        /// allowing an in-place transformation.</param>
        /// <returns>The transformed matrix.</returns>
        public abstract Matrix<double> Transform(Matrix<double> X, Matrix<double> XT);

        /// <summary>
        /// Performs the transform (but not inverse) a vector.
        /// </summary>
        /// <param name="x">The vector to transform.</param>
        /// <param name="xT">The transformed vector.
        /// If null, a new vector is created. It may be the same vector as <paramref name="x"/>,
        /// allowing an in-place transformation.</param>
        /// <returns>The transformed vector.</returns>
        public abstract Vector<double> Transform(Vector<double> x, Vector<double> xT);

        /// <summary>
        /// Performs the inverse transform on a matrix.
        /// </summary>
        /// <param name="X">The matrix to transform.</param>
        /// <param name="XT">The transformed matrix.
        /// If null, a new matrix is created. It may be the same matrix as <paramref name="X"/>, 
        /// allowing an in-place transformation.</param>
        /// <returns>The transformed matrix.</returns>
        public abstract Matrix<double> InverseTransform(Matrix<double> X, Matrix<double> XT);

        /// <summary>
        /// Performs the inverse transform on a vector.
        /// </summary>
        /// <param name="x">The vector to transform.</param>
        /// <param name="xT">The transformed vector.
        /// If null, a new vector is created. It may be the same vector as <paramref name="x"/>,
        /// allowing an in-place transformation.</param>
        /// <returns>The transformed vector.</returns>
        public abstract Vector<double> InverseTransform(Vector<double> x, Vector<double> xT);

        /// <summary>
        /// Every operation only copies the input into the target, so the inverse is exactly the
        /// forward transform and no factors are stored.
        /// </summary>
        private class IdentityTransform : FeatureTransform
        {
            public override Matrix<double> Transform(Matrix<double> X, Matrix<double> XT)
            {
                // With XT null a new matrix is returned; with XT equal to X the copy is onto
                // itself and the input comes back unchanged.
                return X.CopyTo(XT);
            }

            public override Vector<double> Transform(Vector<double> x, Vector<double> xT)
            {
                return x.CopyTo(xT);
            }

            public override Matrix<double> InverseTransform(Matrix<double> X, Matrix<double> XT)
            {
                return X.CopyTo(XT);
            }

            public override Vector<double> InverseTransform(Vector<double> x, Vector<double> xT)
            {
                return x.CopyTo(xT);
            }
        }

        /// <summary>
        /// Uses the defaults of the one-argument constructor: center each column on its mean and
        /// divide by its standard deviation.
        /// </summary>
        public static LinearFeatureTransform Create(Matrix<double> sourceData)
        {
            return new LinearFeatureTransform(sourceData);
        }

        /// <summary>
        /// The factors are computed once from sourceData; later calls to Transform reuse them on
        /// any data with the same column count.
        /// </summary>
        public static LinearFeatureTransform Create(Matrix<double> sourceData, bool doCenter,
            ScalingMethod scalingMethod, Vector<double> weights = null)
        {
            return new LinearFeatureTransform(sourceData, doCenter, scalingMethod, weights);
        }
    }
}
