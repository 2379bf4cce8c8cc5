using System;
using System.Collections.ObjectModel;

using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Generic.LinearAlgebra
{
/// <summary>
/// Represents the decomposition of a matrix into factors.
/// </summary>
/// 
/// <remarks>
/// <para>
/// This class is the base class for all decompositions. In most situations,
/// the algorithms take an instance of the matrix to be decomposed and overwrite it
/// with one of its factors, hence conserving memory. The destroyed matrix can always
/// be recomputed by multiplying the factors together.
/// </para>
/// </remarks> 
public abstract class Decomposition<T> : LinearOperator<T>
{
    #region Private fields
    Matrix<T> matrix;
    bool overwrite;
    bool done = false;
    bool singular = false;
    #endregion

    #region Abstract members    
    /// <summary>
    /// Gets the factors that compose the decomposed matrix.
    /// </summary>
    /// <returns>The factors of the matrix.</returns>
    public abstract ReadOnlyCollection<Matrix<T>> Factors
    {
        get;
    }

    /// <summary>
    /// Performs the matrix decomposition.
    /// </summary>
    /// 
    /// <remarks>
    /// <para>
    /// This method is called internally whenever any of the computational methods
    /// of the instance is called. It need not be called explicitly, as the framework
    /// checks whether it has already been executed.
    /// </para>
    /// <para>
    /// This method must call the <see cref="Decomposition{T}.SetSingular"/> method
    /// if the matrix is singular, and the <see cref="Decomposition{T}.Done"/> property
    /// must be set to <c>true</c>.
    /// </para>
    /// </remarks>
    public abstract void Decompose();
    #endregion

    #region Constructors and destructor	
    protected Decomposition(Matrix<T> matrix, bool overwrite)
	: base(matrix.RowCount, matrix.ColumnCount)
    {
        this.overwrite = overwrite;
        this.matrix = matrix;
    }
    #endregion

    #region Private and protected methods
    /// <summary>
    /// A negative threshold means none was given. It is then replaced by epsilon * max(rows, cols)
    /// * norm, for example 10 rows, 4 columns and norm 2 give 20 * epsilon.
    /// </summary>
    internal static void SetThreshold(ref T threshold, Matrix<T> matrix, T norm)
    {
        // Determine threshold.
        if (Operations<T>.Sign(threshold) < 0)
        {
            threshold = Operations<T>.Multiply
            (
                Operations<T>.Multiply
                (
                    Operations<T>.Epsilon,
                    Operations<T>.FromInt32
                    (
                        Math.Max
                        (
                            matrix.RowCount,
                            matrix.ColumnCount
                        )
                    )
                ),
                norm
            );
        }
    }

    protected void SetSingular()
    {
        singular = true;
    }

    protected bool Done
    {
        get
        {
            return done;
        }
        set
        {
            done = value;
        }
    }
    #endregion

    #region Public properties
    
    /// <summary>
    /// Gets the matrix from which the instances was created.
    /// </summary>
    public Matrix<T> BaseMatrix
    {
        get
        {
            return matrix;
        }
    }
    #endregion

    #region Internal methods
    /// <summary>
    /// The product is A*x = F0*F1*...*Fn*x, so the last factor is applied first. For the transpose,
    /// the order reverses, and F0 is applied first.
    /// </summary>
    protected override Vector<T> MultiplyAsLeftCore(TransposeOperation transpose,
        Vector<T> right, Vector<T> result)
    {
        if ((transpose & TransposeOperation.Transpose) != 0)
        {
            foreach (Matrix<T> factor in this.Factors)
            {
                result = LinearOperator<T>.MultiplyInto(factor, transpose, right, result);
                // The output of one step becomes the input of the next. result is passed back in
                // so it can be reused as the target.
                right = result;
            }
            return result;
        }
        else
        {
            var factors = this.Factors;
            for (int i = factors.Count - 1; i >= 0; i--)
            {
                result = LinearOperator<T>.MultiplyInto(factors[i], transpose, right, result);
                right = result;
            }
            return result;
        }
    }

    protected override internal Vector<T> MultiplyAndAddAsLeftFactorCore(T leftFactor, Vector<T> left, T productFactor,
        TransposeOperation transpose, Vector<T> rightFactor, Vector<T> result)
    {
        // With a zero left factor the extra term is skipped, and the result is just the scaled product.
        if (Operations<T>.IsZero(leftFactor))
        {
            Vector<T> product = MultiplyAsLeftCore(transpose, rightFactor, result);
            return Vector<T>.MultiplyInto(productFactor, product, product);
        }
        else
        {
            result = Vector<T>.MultiplyInto(leftFactor, left, result);
            // Passing null asks MultiplyAsLeftCore for a new vector, so the step before is not
            // overwritten.
            Vector<T> r2 = MultiplyAsLeftCore(transpose, rightFactor, null);
            return result.AddScaledInPlace(productFactor, r2);
        }
    }

    protected override Matrix<T> MultiplyAsLeftCore(TransposeOperation transpose,
        Matrix<T> right, Matrix<T> result)
    {
        var factors = this.Factors;
        // Factors are applied last-first for the plain product and first-first for the transpose,
        // as in the vector overload.
        if ((transpose & TransposeOperation.Transpose) == 0)
        {
            for (int i = factors.Count - 1; i >= 0; i--)
            {
                result = LinearOperator<T>.MultiplyInto((LinearOperator<T>)factors[i], transpose, right, result);
                right = result;
            }
        }
        else
        {
            for (int i = 0; i < factors.Count; i++)
            {
                result = LinearOperator<T>.MultiplyInto((LinearOperator<T>)factors[i], transpose, right, result);
                right = result;
            }
        }
        return result;
    }

    /// <summary>
    /// Gets or sets a value determining whether to overwrite the supplied matrix
    /// when decomposing.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This value cannot be changed once the decomposition has been computed.
    /// </para>
    /// </remarks>
    public bool Overwrite
    {
        get
        {
            return overwrite;
        }
        set
        {
            // After decomposing, the matrix may already have been overwritten, so the flag can no
            // longer change.
            if (done) SAB.O();
            overwrite = value;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the underlying matrix is singular.
    /// </summary>
    /// <returns><b>true</b> if the matrix is singular; <b>false</b> if not.</returns>
    public override bool IsSingular()
    {
        // Runs the decomposition on demand. Per the contract of Decompose, only that call sets the
        // singular flag.
        Decompose();
        return singular;
    }
    #endregion
}
}
