/*
 * Fits a linear combination of basis functions to the base fitter's XValues and YValues, with
 * optional weights, by linear least squares, and gives confidence and prediction band half-widths
 * from the result. ComputeFit may first standardize the x values of high-degree polynomials. It
 * then calls the normal-equations, QR or SVD solver chosen by Method and writes the coefficients
 * into the curve. For a standardized fit it finally converts those coefficients back to the
 * original x scale. Each solver fills the shared Residuals vector, returns the coefficients, and
 * passes the standard error and variance-covariance matrix out through ref parameters. A
 * LinearCombination must be assigned to Curve before fitting, and the band methods read the fitted
 * state.
 */
using System;
using System.Collections.Generic;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Curves
{
    /// <summary>
    /// Represents a fitter which computes linear curve fits.
    /// </summary>
    public sealed class LinearCurveFitter : CurveFitter
    {
        /// <summary>
        /// The curve being fitted. It stays null until Curve is set, and ComputeFit, the solvers
        /// and the band methods all read its Basis and Parameters.
        /// </summary>
        LinearCombination fit;
        LinearLeastSquaresMethod method;

        /// <summary>
        /// Initializes a new instance of the <b>LinearCurveFitter</b> class.
        /// </summary>
        public LinearCurveFitter()
            : this(LinearLeastSquaresMethod.QRDecomposition)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <b>LinearCurveFitter</b> class
        /// with the specified least-squares method.
        /// </summary>
        /// <param name="method">
        /// The method with which to compute the least-squares solution.
        /// </param>
        public LinearCurveFitter(LinearLeastSquaresMethod method)
        {
            // The method is only read when ComputeFit runs, so it can be changed through Method
            // between fits.
            this.method = method;
        }

        /// <summary>
        /// Gets or sets the least squares method used to compute the fit.
        /// </summary>
        /// <value>
        /// The method used to compute the least squares fit.
        /// </value>
        public LinearLeastSquaresMethod Method
        {
            get { return method; }
            set { method = value; }
        }

        /// <summary>
        /// Gets or sets the curve that is fitted using the data points.
        /// </summary>
        /// <value>
        /// The curve that is fitted using the data points.
        /// </value>
        public override Curve Curve
        {
            get
            {
                return fit;
            }
            set
            {
                // Only a LinearCombination can be fitted here because every solver needs its Basis
                // to build the design rows; a null value or any other curve type is rejected
                // before the field changes.
                ExceptionHelper.ThrowIfNull(value, "value");
                LinearCombination linearCombination = value as LinearCombination;
                if (linearCombination == null)
                    throw new ArgumentException(
                        ExceptionMessages.FitNoLinearCombination);
                fit = linearCombination;
            }
        }

        /// <summary>
        /// The half-width of the prediction band at x is t * sqrt(s^2 + b^T C b), where b is the
        /// basis values at x and C is the covariance matrix, which already holds s^2. The extra s^2
        /// accounts for the scatter of a new observation.
        /// </summary>
        public override double GetPredictionBandwidth(double x,
            double confidenceLevel)
        {
            // The vector b holds the value of each basis function at x, one entry per fitted
            // parameter.
            DenseVector<double> basisVect = Vector.Create<double>(fit.Basis.Length);
            fit.Basis.FillValues(x, basisVect);
            double predictionFactor = Elementary.Sqrt(
                this.StandardError * this.StandardError + basisVect.DotProduct(this.GetVarianceCovarianceMatrix() *
                basisVect));
            // Two-sided quantile with n − p degrees of freedom: a confidence level of 0.95 asks
            // for the 0.975 quantile, and 20 points with 3 parameters give 17 degrees of freedom.
            double quantile = Special.StudentsTInverseCDF(
                0.5 * (1d + confidenceLevel),
                XValues.Length - fit.Parameters.Count);

            return predictionFactor * quantile;
        }

        /// <summary>
        /// This is the same as the prediction band but without the s^2 inside the root, so it only
        /// covers the uncertainty of the fitted curve itself.
        /// </summary>
        public override double GetConfidenceBandwidth(double x,
            double confidenceLevel)
        {
            DenseVector<double> basisVect = Vector.Create<double>(fit.Basis.Length);
            fit.Basis.FillValues(x, basisVect);
            // Only the covariance term b^T C b is inside the root here, so this band is always
            // narrower than the prediction band at the same x.
            double predictionFactor = Elementary.Sqrt(basisVect.DotProduct(
                this.GetVarianceCovarianceMatrix() * basisVect));
            double quantile = Special.StudentsTInverseCDF(
                0.5 * (1d + confidenceLevel),
                XValues.Length - fit.Parameters.Count);

            return predictionFactor * quantile;
        }

        protected override Curve ComputeFit(
            ref DenseVector<double> solution, 
            ref SymmetricMatrix<double> varianceCovarianceMatrix,
            ref double standardError)
        {
            // Residuals is cleared so that no values from a previous fit remain; each solver
            // writes every entry again.
            solution = null;
            Residuals.SetValue(0);

            //
            // For polynomials of high degree, determine
            // a scaling factor with which the numerical stability
            // can be increased. This only works with regular
            // weights, however (either constant to unity).
            //
            bool scaled =
                fit is Polynomial &&
                fit.Parameters.Count > 5;
            // The original abscissae are kept so they can be put back after the solver has run on
            // the standardized values.
            Vector<double> unscaledX = XValues;
            double mean = 0;
            double scale = 1;
            if (scaled)
            {
                // Standardizing maps each x to (x − mean) / scale, which centres the data on zero
                // so high powers of x stay of comparable size.
                scale = Extreme.DataAnalysis.Aggregators.StandardDeviation.Aggregate<double>(XValues);
                mean = XValues.Sum() / XValues.Length;
                XValues = (XValues - mean) / scale;
            }

            //
            // Compute the solution with the specified method.
            //
            switch (method)
            {
                // Every solver reads the current XValues, which may be standardized, so the
                // coefficients it returns belong to the standardized variable until they are
                // converted below.
                case LinearLeastSquaresMethod.NormalEquations:
                    solution = this.solveWithNormalEquations(
                        ref varianceCovarianceMatrix,
                        ref standardError);
                    break;
                case LinearLeastSquaresMethod.QRDecomposition:
                    solution = this.solveWithQRDecompositionMethod(
                        ref varianceCovarianceMatrix, ref standardError);
                    break;
                case LinearLeastSquaresMethod.SingularValueDecomposition:
                    solution = this.solveWithSVD(
                        ref varianceCovarianceMatrix, ref standardError);
                    break;
            }

            // Update parameter values.
            for( int i = 0; i < fit.Parameters.Count; i++)
            {
                // Parameters are written in basis order; the solution has one entry per basis
                // function.
                fit.SetParameter(i, solution.GetValue(i));
            }

            // When there are too many parameters, the coefficients need to be
            // scaled.
            if (scaled)
            {
                // Unscale the abscissa values.
                XValues = unscaledX;

                // Unscale the coefficients.
                Curve scaleCurve = fit;
                // With u = (x − mean)/scale, coefficient i in x is p⁽ⁱ⁾(−mean/scale) / (scaleⁱ ·
                // i!), so x = 0 matches u = −mean/scale. Example: p(u) = u, mean 10, scale 2 gives
                // p(−5) = −5 and then 1/2 = 0.5, so q(x) = −5 + 0.5x.
                double subFactor = 1;
                var orders = Vector.CreateLogarithmicRange<double>(mean, 0,
                    scaleCurve.Parameters.Count - 1);
                for (int i = 0; i < fit.Parameters.Count; i++ )
                {
                    // compute the sum
                    double sum = scaleCurve.ValueAt(-mean / scale) / subFactor;
                    // The value and the next derivative both come from scaleCurve before fit's
                    // parameter i is replaced.
                    scaleCurve = scaleCurve.GetDerivative();

                    // apply the sub factor to unscale
                    fit.SetParameter(i, sum);

                    // After step i, subFactor equals scaleⁱ⁺¹ · (i+1)!, the divisor that the next
                    // derivative order needs.
                    subFactor *= scale * (i + 1);
                }
            }

            // Returns the fitted curve itself, with the parameters as they were last written
            // above.
            return this.Curve;
        }

        /// <summary>
        /// Accumulates the normal equations AᵀWA·c = AᵀWy one data point at a time, then solves
        /// them with a Cholesky decomposition.
        /// </summary>
        DenseVector<double> solveWithNormalEquations(
            ref SymmetricMatrix<double> varianceCovarianceMatrix,
            ref double standardError)
        {
            FunctionBasis basis = fit.Basis;
            int paramCount = basis.Length;
            SymmetricMatrix<double> normalMatrix =
                Matrix.CreateSymmetric<double>(paramCount);
            DenseVector<double> normalVector =
                Vector.Create<double>(paramCount);
            DenseVector<double> basisVector =
                Vector.Create<double>(paramCount);

            // When this is outside the if statement
            // that also increases the speed of the calculation.
            if (WeightVector == null || WeightVector is ConstantVector<double>)
            {
                // A null or constant weight vector is treated as having no weights, so a constant
                // weight of any size gives the same coefficients as no weights at all.
                for (int i = 0; i < XValues.Length; i++)
                {
                    // Fill the basis vector.
                    basis.FillValues(XValues[i], basisVector);
                    Scale(basisVector);
                    
                    // Update the normal matrix.
                    normalMatrix = normalMatrix.AddOuterProduct(basisVector);

                    // Update the normal vector.
                    normalVector.AddScaledInPlace(YValues[i],
                        basisVector);
                }
            }
            else
            {
                for (int i = 0; i < XValues.Length; i++)
                {
                    // The weight scales both the outer product and the y contribution, which gives
                    // AᵀWA and AᵀWy.
                    double weight = WeightVector[i];

                    // Fill the basis vector.
                    basis.FillValues(XValues[i], basisVector);
                    Scale(basisVector);

                    // Update the normal matrix.
                    normalMatrix = normalMatrix.AddOuterProduct(weight,
                        basisVector);

                    // Update the normal vector.
                    normalVector.AddScaledInPlace(
                        YValues[i] * weight, basisVector);
                }
            }

            // Compute the Cholesky decomposition of the normal matrix.
            CholeskyDecomposition<double> normalMatrixDecomposition =
                normalMatrix.GetCholeskyDecomposition();
            // After the solve, normalVector holds the coefficients, since the residual loop and
            // the return both use it that way.
            try
            {
                // Compute the  parameters.
                normalMatrixDecomposition.Solve(normalVector, true);
                // The inverse of AᵀWA is turned into the covariance matrix by multiplying it by s²
                // further down.
                varianceCovarianceMatrix = (SymmetricMatrix<double>)
                    normalMatrixDecomposition.GetInverse();

                // Compute the residuals.
                for( int i = 0; i < XValues.Length; i++ )
                {
                    basis.FillValues(XValues[i], basisVector);
                    Scale(basisVector);
                    // Residuals use the same scaled basis rows as the solve, so they agree with
                    // the coefficients before Unscale is applied.
                    Residuals[i] = YValues[i] - normalVector.DotProduct(basisVector);
                }
                // In the weighted case the squared residuals are summed with their weights, Σ wᵢ
                // rᵢ².
                double squaredResidualsSum = (WeightVector != null && 
                    !(WeightVector is ConstantVector<double>)) ?
                    WeightVector.DotProduct(
                        Vector.ElementwisePow(Residuals, 2)) :
                    Residuals.NormSquared();
            
                // Compute the estimate of the standard deviation.
                standardError = Math.Sqrt(
                    squaredResidualsSum/(XValues.Length - paramCount));

                // Compute the variance-covariance matrix.
                Matrix<double> varianceCovarianceFactor =
                    varianceCovarianceMatrix.MultiplyInPlace( 
                    standardError*standardError);
            }
            catch(MatrixNotPositiveDefiniteException exc)
            {
                // Both decomposition failures are rethrown as a loss of precision, with the
                // original exception kept as the inner exception.
                throw new TotalLossOfPrecisionException(
                    ExceptionMessages.LeastSquaresRoundOff,
                    exc);
            }
            catch (MatrixSingularException exc)
            {
                throw new TotalLossOfPrecisionException(
                    ExceptionMessages.LeastSquaresRoundOff,
                    exc);
            }

            // unscale
            Unscale(normalVector);

            // Unscale runs after the residuals and covariance are computed, so those use the
            // scaled coefficients.
            return normalVector;
        }

        /// <summary>
        /// Solves the least-squares problem through a QR decomposition of the design matrix, with
        /// each row multiplied by the square root of its weight when the fit is weighted.
        /// </summary>
        DenseVector<double> solveWithQRDecompositionMethod(
            ref SymmetricMatrix<double> varianceCovarianceMatrix,
            ref double standardError)
        {
            FunctionBasis basis = fit.Basis;
            int paramCount = basis.Length;
            Vector<double> weightVector = WeightVector;
            bool weighted = weightVector != null && 
                !(weightVector is ConstantVector<double>);

            // Compute a scaled version of X.
            DenseMatrix<double> scaledX = Matrix.Create<double>(
                XValues.Length, paramCount);
            // A clone is used because b is weighted and then overwritten in place by the
            // orthogonal solve.
            DenseVector<double> b = (DenseVector<double>)YValues.Clone();
            int rowNo = 0;
            if (!weighted)
            {
                foreach (DenseVector<double> row in scaledX.Rows)
                {
                    basis.FillValues(XValues[rowNo], row);
                    Scale(row);
                    rowNo++;
                }
            }
            else
            {
                // Minimizing Σ wᵢ rᵢ² is the same as ordinary least squares on rows and right-hand
                // values multiplied by √wᵢ.
                weightVector = Vector.Sqrt<double>( weightVector );
                foreach (DenseVector<double> row in scaledX.Rows)
                {
                    basis.FillValues(XValues[rowNo], row);
                    Scale(row);
                    row.MultiplyInPlace(weightVector[rowNo]);
                    b[rowNo] *= weightVector[rowNo];
                    rowNo++;
                }
            }

            
            QRDecomposition<double> decomposition =
                scaledX.GetQRDecomposition();
            // Solving with the orthogonal factor turns b into Qᵀb in place; its first paramCount
            // entries form the right-hand side for R.
            decomposition.OrthogonalFactor.Solve(b, true);
            DenseVector<double> coeffs = b.GetSlice(0, paramCount - 1).
                ToDenseVector();
            // Back substitution on R is done in place, and from here on coeffs is the vector used
            // as the coefficients.
            Vector<double> solution = decomposition.
                TrimmedUpperTriangularFactor.Solve(coeffs, true);

            if (weighted)
            {
                // Computes −(√w·A)c, divides it by √w and adds y, which gives residuals y − Ac on
                // the original, unweighted scale.
                Vector<double> norms =
                    Matrix.MultiplyInto<double>(scaledX, coeffs, Residuals).
                    NegateInPlace();
                Vector<double> unweightedNorms =
                    Residuals.ElementwiseDivideInPlace(weightVector);
                Residuals.AddInPlace(YValues);
            }
            else
            {
                Vector<double> unweightedNorms =
                    YValues.CopyTo(Residuals);

                Residuals.SubtractProductInPlace( scaledX, coeffs);
            }
            double squaredNormsSum;
            if (weighted)
            {
                // The squared weighted norm is taken with the original weights, not their square
                // roots.
                squaredNormsSum = Elementary.Pow(Residuals.WeightedNorm(
                    WeightVector), 2);
            }
            else
            {
                squaredNormsSum = Residuals.NormSquared();
            }
            // s² = SSR / (n − p); when the number of points equals the parameter count, the
            // divisor is zero.
            standardError = Math.Sqrt(
                squaredNormsSum/(scaledX.RowCount - paramCount));

            // Compute the variance-covariance matrix.
            TriangularMatrix<double> invTriUpperTriangularFactor =
                (TriangularMatrix<double>)decomposition.
                TrimmedUpperTriangularFactor;
            invTriUpperTriangularFactor = (TriangularMatrix<double>)
                invTriUpperTriangularFactor.GetInverse();
            // The outer product R⁻¹R⁻ᵀ equals (AᵀWA)⁻¹, which is multiplied by s² to give the
            // covariance matrix.
            varianceCovarianceMatrix = SymmetricMatrix<double>.FromOuterProduct(
                invTriUpperTriangularFactor, MatrixOperationSide.Right);
            Matrix<double> varianceCovarianceFactor =
                varianceCovarianceMatrix.MultiplyInPlace(
                standardError*standardError);

            // unscale before returning
            Unscale(coeffs);

            return coeffs;
        }

        /// <summary>
        /// Solves the least-squares problem through a thin singular value decomposition, leaving
        /// out directions whose singular values fall below the rank tolerance.
        /// </summary>
        DenseVector<double> solveWithSVD(
            ref SymmetricMatrix<double> varianceCovarianceMatrix,
            ref double standardError)
        {
             FunctionBasis basis = fit.Basis;
            int paramCount = basis.Length;
            Vector<double> weightVector = WeightVector;
            bool weighted = weightVector != null && 
                !(weightVector is ConstantVector<double>);

            // Compute a scaled version of X.
            DenseMatrix<double> scaledX = Matrix.Create<double>(
                XValues.Length, paramCount);
            DenseVector<double> b = (DenseVector<double>)YValues.Clone();
            int rowNo = 0;
            if (!weighted)
            {
                foreach (DenseVector<double> row in scaledX.Rows)
                {
                    basis.FillValues(XValues[rowNo], row);
                    Scale(row);
                    rowNo++;
                }
            }
            else
            {
                weightVector = Vector.Sqrt<double>( weightVector );

                double maxWeight = weightVector.Max();

                // Square-root weights that are zero, negative or NaN are replaced by a tiny
                // fraction of the largest one. This keeps every row non-zero and avoids division
                // by zero when residuals are divided by these weights below.
                for (int i = 0; i < weightVector.Length; i++)
                    if (!(weightVector[i] > 0))
                        weightVector[i] = maxWeight * 
                            2.220446049250313e-16;

                foreach (DenseVector<double> row in scaledX.Rows)
                {
                    basis.FillValues(XValues[rowNo], row);
                    Scale(row);
                    row.MultiplyInPlace(weightVector[rowNo]);
                    b[rowNo] *= weightVector[rowNo];
                    rowNo++;
                }
            }

            SingularValueDecomposition<double> decomposition =
                scaledX.GetSingularValueDecomposition(
                    SingularValueDecompositionFactors.Thin, false);
            DenseVector<double> solution = Vector.Create<double>(
                scaledX.ColumnCount);

            Matrix<double> leftSingVect = decomposition.LeftSingularVectors;
            Matrix<double> rightSingVect = decomposition.RightSingularVectors;
            Vector<double> singVal      = decomposition.SingularValues;

            // Pseudoinverse solution: c = Σ (uᵢ·b / σᵢ) vᵢ, summed over the singular values that
            // count toward the rank at tolerance 1e-15.
            for( int i = 0; i < decomposition.Rank(1e-15); i++ )
            { 
                solution.AddScaledInPlace(
                    leftSingVect.GetColumn(i).DotProduct(b) / singVal.GetValue(i),
                    rightSingVect.GetColumn(i));
            }

            if (weighted)
            {
                // As in the QR solver, dividing by √w and adding y gives residuals y − Ac on the
                // original scale.
                Vector<double> residualsUnweighted =
                    Matrix.MultiplyInto<double>(scaledX, solution, Residuals).NegateInPlace().ElementwiseDivideInPlace(weightVector)
                    .AddInPlace(YValues);
            }
            else
            {
                Vector<double> residualsFinal = YValues.CopyTo(Residuals);
                Vector<double> residualsUnweighted = Residuals.SubtractProductInPlace( scaledX, solution);
            }
            // The weighted sum of squares uses the original weights, Σ wᵢ rᵢ².
            double squaredNormsSum = weighted ? 
                (WeightVector).DotProduct(
                    Vector.ElementwisePow<double>(Residuals, 2)) :
                Residuals.NormSquared();
            // Dividing each column vᵢ by σᵢ gives VΣ⁻¹.
            DenseMatrix<double> invRightSing =
                rightSingVect.ToDenseMatrix().
                UnscaleColumnsInPlace(singVal);

            standardError = Math.Sqrt(
                squaredNormsSum/(scaledX.RowCount - paramCount));
            // (VΣ⁻¹)(VΣ⁻¹)ᵀ = VΣ⁻²Vᵀ, which equals (AᵀWA)⁻¹; multiplying by s² turns it into the
            // covariance matrix.
            varianceCovarianceMatrix =
                SymmetricMatrix<double>.FromOuterProduct(
                    invRightSing, MatrixOperationSide.Right);
            Matrix<double> varianceCovarianceFactor =
                varianceCovarianceMatrix.MultiplyInPlace(
                    standardError*standardError);

            // unscale before returning
            Unscale(solution);

            // The coefficients are returned after Unscale, while the residuals and covariance stay
            // in the scaled basis.
            return solution;
        }
    }
}
