/*
 * Solves a convex quadratic program: it minimizes a constant plus c·x plus ½xᵀHx subject to
 * general linear equalities and inequalities and to variable bounds. It uses a dual active-set
 * method that adds violated constraints one at a time. IG drives the whole solve. It converts the
 * program into column constraints, sizes one shared workspace, calls Solve, and turns the exit
 * codes into a solution report and a multiplier vector. Solve factors H as UᵀU and keeps J = U⁻¹,
 * rotated so its leading columns match the active normals. It also keeps an upper triangular R for
 * those normals. The private helpers add, drop and test constraints against this shared state.
 * Arrays are viewed with From(-1), so indices run from 1.
 */
using Extreme.Collections;
using System;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Mathematics.Algorithms;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics.Optimization;

namespace Extreme
{
    /// <summary>
    /// Derives from ManagedIterativeAlgorithm only to reuse its solution report. A solve is started
    /// by calling IG, which assigns the fields below before Solve reads them.
    /// </summary>
    class AP : ManagedIterativeAlgorithm<Vector<double>>
    {
        #region Private Fields

        /// <summary>
        /// Number m of constraint columns after BuildConstraints. Constraint numbers 1..m are
        /// general columns, m+1..m+n are lower bounds and m+n+1..m+2n are upper bounds.
        /// </summary>
        int _constraintCount;
        /// <summary>
        /// Equality columns come first, so constraint numbers up to this count are equalities.
        /// Their multipliers are not clipped at zero, and they are never dropped or chosen as
        /// blocking.
        /// </summary>
        int _equalityCount;
        /// <summary>
        /// Copy of m, read only to size the workspace in IG.
        /// </summary>
        int _constraintBlockSize;
        int _variableCount;
        int _dimension;
        /// <summary>
        /// m + 2n, one multiplier slot per constraint number.
        /// </summary>
        int _totalMultiplierCount;
        /// <summary>
        /// Same storage as _hessian; IG uses it to raise a zero last diagonal entry.
        /// </summary>
        Array2D<double> _hessianInput;
        Array1D<double> _linearCost;
        Array2D<double> _constraintMatrix;
        Array1D<double> _constraintRhs;
        Array1D<double> _lowerBounds;
        Array1D<double> _upperBounds;
        /// <summary>
        /// The primal point x, a 1-based view over the vector that IG reports as the result.
        /// </summary>
        Array1D<double> _solution;
        /// <summary>
        /// 1-based view of the vector EG returns. Slot k receives the multiplier of constraint
        /// number k, or 0 when that constraint is inactive.
        /// </summary>
        Array1D<double> _multipliers;
        /// <summary>
        /// Final code read by IG: 0 converged, 1 iteration limit, 2 stall, 9 Hessian too far from
        /// positive definite, and 10 + j for an unmet constraint j.
        /// </summary>
        int _status;
        /// <summary>
        /// Single buffer holding the multipliers, J, the packed factor and all the work vectors
        /// that Solve carves out of it.
        /// </summary>
        Array1D<double> _workspace;
        /// <summary>
        /// Holds the active constraint numbers, at most n of them. Its first slot is also used once
        /// in IG as a flag.
        /// </summary>
        Array1D<int> _activeWorkspace;
        double _tolerance;
        /// <summary>
        /// m + n. A constraint number above it is an upper bound on variable number − (m + n).
        /// </summary>
        int _upperBoundOffset;
        /// <summary>
        /// True when H is Cholesky-factorized with a shift; false when its packed upper triangle is
        /// used directly.
        /// </summary>
        bool _factorizeHessian;
        Array1D<double> _gradientConstant;
        /// <summary>
        /// 1-based view of H. While Solve runs with factorization, its diagonal may carry the shift
        /// added by FactorizeHessian.
        /// </summary>
        Array2D<double> _hessian;
        /// <summary>
        /// q, the number of active constraints, between 0 and n.
        /// </summary>
        int _activeCount;
        Array1D<int> _activeSet;
        int _maxIterations;
        double _zeroTolerance;
        /// <summary>
        /// Exit reason set by Solve: 1 at the iteration limit, 2 on a stall, −j when constraint j
        /// cannot be met, and 0 otherwise.
        /// </summary>
        int _lastConstraint;
        /// <summary>
        /// Amount added to H's diagonal to make it factorizable; 0 when none was needed.
        /// </summary>
        double _shift;
        /// <summary>
        /// Multipliers of the active constraints, in active-set order. FactorizeHessian also uses
        /// the start of this buffer as scratch before any constraint is active.
        /// </summary>
        Array1D<double> _activeMultipliers;
        /// <summary>
        /// Packed upper triangle, column after column: column k contributes k entries.
        /// </summary>
        Array1D<double> _factor;
        /// <summary>
        /// Holds, depending on the step, the Lagrangian gradient, the normal of the constraint
        /// being added, or r = R⁻¹d.
        /// </summary>
        Array1D<double> _workVector;
        /// <summary>
        /// Unshifted diagonal of H saved by FactorizeHessian; it is also used as scratch in the
        /// non-factorized paths.
        /// </summary>
        Array1D<double> _diagonalCopy;
        /// <summary>
        /// Baseline x saved for the stall test.
        /// </summary>
        Array1D<double> _previousSolution;
        /// <summary>
        /// Sign marks availability. A positive value (1/‖a‖ for general columns) lets a constraint
        /// be selected. The value is negated while the constraint is active, and it is 0 or −1 when
        /// the constraint can never be selected.
        /// </summary>
        Array1D<double> _scaleFactors;
        /// <summary>
        /// View of one column of R: the active residuals during refinement, or d = Jᵀn for a
        /// constraint being added.
        /// </summary>
        Array1D<double> _column;
        /// <summary>
        /// J. Its first q columns span the directions that change the active constraints; the rest
        /// keep them fixed.
        /// </summary>
        Array2D<double> _inverseFactor;
        /// <summary>
        /// R, n by n+1. The extra last column gives room for the residuals.
        /// </summary>
        Array2D<double> _triangular;
        Array1D<double> _step;
        /// <summary>
        /// Largest progress measure seen since the last restart; CheckProgress compares against it.
        /// </summary>
        double _maxResidual;
        double _residualScale;
        /// <summary>
        /// Multiplier in the rounding test that a violation must pass before it can be selected.
        /// </summary>
        private const double SelectionFactor = 1.5d;
        DenseVector<double> _costVector;
        Matrix<double> _hessianMatrix;
        DenseVector<double> _multiplierVector;
        /// <summary>
        /// Wrapped program that BuildConstraints, IG and GetObjectiveValue read rows, bounds and
        /// costs from.
        /// </summary>
        private QuadraticProgramData _program;
        #endregion

        #region Constructors

        /// <summary>
        /// Wraps the public program in the internal data form.
        /// </summary>
        public AP(QuadraticProgram program)
        {
            _program = new QuadraticProgramData(program);
        }
        /// <summary>
        /// Uses an already wrapped program as is.
        /// </summary>
        internal AP(QuadraticProgramData program)
        {
            _program = program;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Stores 1/‖a_j‖ as the scale factor of each general constraint and marks every variable
        /// with no finite bound with −1. Returns false when a zero column can never hold. In that
        /// case _lastConstraint is −j, which IG turns into status 10 + j, reported as infeasible.
        /// </summary>
        private bool ScaleConstraints()
        {
            // If the matrix has a zero column with a nonzero right-hand side,
            // we may have an error condition.
            LinearAlgebraOperations<double> la = CoreImplementations<double>.FullLinearAlgebra;

            for (int j = 1; j <= _constraintCount; j++)
            {
                Array1D<double> column = _constraintMatrix.ColumnFrom(1, j);
                // Squared Euclidean norm of column j. For a = (3, 4) it is 25, giving a scale
                // factor of 0.2.
                double temp = la.DotProduct(_variableCount, column, column);
                if (temp > 0.0)
                {
                    temp = 1.0 / Math.Sqrt(temp);
                }
                else
                {
                    // A zero column reads 0 ≥ b, or 0 = b for an equality. With b = 0, or b < 0 on
                    // an inequality, it holds for every x. Only an equality with b ≠ 0 or an
                    // inequality with b > 0 stops the solve.
                    if (_constraintRhs[j] != 0.0)
                    {
                        _lastConstraint = -j;

                        // An equality or a violated inequality cannot be satisfied.

                        if (j <= _equalityCount || _constraintRhs[j] > 0.0)
                        {
                            // We have an error condition.
                            return false;
                        }
                    }
                }
                // A zero column keeps factor 0, and selection skips every factor that is not
                // positive.
                _scaleFactors[j] = temp;
            }

            // Variables without any finite bound are never made active.

            JX.O<double>(_variableCount, 1.0, _scaleFactors.From(_constraintCount + 1));

            for (int j = 1; j <= _variableCount; j++)
            {
                // Both bounds infinite: −1 keeps both of the variable's bound constraints out of
                // selection.
                if (Mathematics.Elementary.IsInfinite(_lowerBounds[j]))
                {
                    if (Mathematics.Elementary.IsInfinite(_upperBounds[j]))
                    {
                        _scaleFactors[_constraintCount + j] = -1.0;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Computes the upper Cholesky factor U with H = UᵀU into _factor, adding a diagonal shift
        /// when H is not numerically positive definite. Returns the shift in force when the
        /// factorization succeeds, 0 when none was needed. The unshifted diagonal stays in
        /// _diagonalCopy so Solve can put it back.
        /// </summary>
        private double FactorizeHessian()
        {
            _shift = 0.0;
            double g;
            double pivot = 0.0;
            int j, k, l, diagonalIndex;
            Extreme.Collections.ArraySlice<double> v = _hessian.Diagonal(0);
            LinearAlgebraOperations<double> la = CoreImplementations<double>.FullLinearAlgebra;
            IVectorFunctions<double> u = CoreImplementations<double>.VectorFunctions;

            for (j = 0; j < _variableCount; j++)
            {
                double alpha = v[j + 1];
                _diagonalCopy[j + 1] = alpha;
                // A diagonal entry below the zero tolerance needs at least zeroTolerance − h_jj
                // added.
                _shift = Math.Max(_shift, _zeroTolerance - alpha);

                if (j != _variableCount - 1)
                {
                    Extreme.Collections.ArraySlice<double> h2 = _hessian.Row(j + 1);
                    for (k = j + 2; k <= _variableCount; k++)
                    {
                        // For each 2×2 principal block [[α, β], [β, γ]], delta is at most minus
                        // its smallest eigenvalue, so a shift smaller than delta leaves that block
                        // indefinite. Example: α = γ = 1 and β = 2 give delta = −1 + 4/2 = 1,
                        // while the eigenvalues are 3 and −1.
                        double gamma = v[k], beta = h2[k], delta, sigma;
                        delta = -Math.Min(alpha, gamma);
                        sigma = Math.Abs(alpha - gamma) + Math.Abs(beta);
                        if (sigma > 0.0)
                        {
                            delta += beta * beta / sigma;
                        }
                        _shift = Math.Max(_shift, delta);
                    }
                }

            }

            // Main iterative steps start here.

            while (true)
            {
                // Each retry doubles the accumulated shift and applies it to the diagonal using
                // the saved values in _diagonalCopy.
                if (_shift > 0.0)
                {
                    _shift = 2.0 * _shift;
                    u.Add(_variableCount, _diagonalCopy.From(1), _shift, v.From(1));

                }

                bool flag = true;
                int index = 0;
                // Column-oriented Cholesky. For column k, each off-diagonal entry is U_jk = (h_jk
                // − Σ U_ij U_ik)/U_jj, and the last pivot gives U_kk. With n = 2 the packed order
                // is U11, U12, U22, so U12 = h12/U11 and U22 = √(h22 − U12²).
                for (k = 1; k <= _variableCount; k++)
                {
                    diagonalIndex = 0;
                    l = index + 1;

                    Array1D<double> c1 = _factor.From(l), by = _hessian.ColumnFrom(1, k);
                    for (j = 0; j < k; j++)
                    {
                        pivot = by[j] - la.DotProduct(j, c1, _factor.From(diagonalIndex + 1));

                        // diagonalIndex walks the packed positions of the diagonal entries, 1, 3,
                        // 6, …, because each column is one entry longer than the previous one.
                        diagonalIndex += j;
                        index++;
                        diagonalIndex++;
                        if (j + 1 < k)
                        {
                            _factor[index] = pivot / _factor[diagonalIndex];
                        }
                    }

                    // A pivot below the zero tolerance abandons this attempt; the code below
                    // raises the shift before the next try.
                    if (pivot < _zeroTolerance)
                    {
                        flag = false;
                        break;
                    }

                    _factor[index] = Math.Sqrt(pivot);
                }

                if (flag)
                {
                    // Success: the packed factor is also spread into R's storage.
                    UnpackTriangle(_variableCount, _factor.From(1), _triangular.From(1, 1));
                    return _shift;
                }

                // Back-substitution through the finished part of the factor builds a vector in the
                // scratch space of _activeMultipliers. s collects one plus the squares of its
                // entries.
                _factor[k] = 1.0;
                double s = 1.0;
                l = k;
                do
                {
                    g = 0.0;

                    g -= la.DotProduct(k + 1 - l, _activeMultipliers.From(1), _factor.From(index));

                    index -= l;
                    l--;
                    double ratio = g / _factor[index];
                    _activeMultipliers[l] = ratio;
                    s += ratio * ratio;
                } while (l >= 2);
                // The increase zeroTolerance − pivot/s is always positive, because pivot is below
                // the tolerance and s ≥ 1. Example: pivot = −2 and s = 4 give about 0.5; the loop
                // then doubles the total and retries.
                _shift += _zeroTolerance - pivot / s;
            }
        }

        /// <summary>
        /// Used when H is not factorized. Copies H's upper triangle column by column into _factor
        /// in the packed layout FactorizeHessian writes, so InvertFactor treats it as the
        /// triangular factor.
        /// </summary>
        private void PackHessian()
        {
            double[] mm = _factor.Values;
            int k0 = _factor.Offset + 1;
            for (int j = 1; j <= _variableCount; j++)
            {
                Extreme.Collections.Array1D<double> ts = _hessian.Column(j);
                for (int s = 1; s <= j; s++)
                {
                    mm[k0++] = ts[s];
                }
            }
        }

        /// <summary>
        /// Copies a packed upper triangle into the top of the columns of m. Packed column i holds
        /// i+1 entries and goes to column i+1, which starts n elements after the previous one.
        /// Entries below m's diagonal are not written.
        /// </summary>
        private void UnpackTriangle(int n, Extreme.Collections.Array1D<double> A, Extreme.Collections.Array2D<double> m)
        {
            double[] l = A.Values;
            double[] AI = m.Values;
            int i, v;
            int k0 = A.Offset;
            int Z = m.Offset;
            for (i = 0; i < n; i++)
            {
                v = i + 1;
                System.Array.Copy(l, k0, AI, Z, v);
                k0 = k0 + v;
                Z = Z + n;
            }
        }

        /// <summary>
        /// Makes _inverseFactor the upper triangular inverse of the factor, the starting J. Since H
        /// = UᵀU, J Jᵀ = H⁻¹.
        /// </summary>
        private void InvertFactor()
        {
            UnpackTriangle(_variableCount, _factor.From(1), _inverseFactor.From(1, 1));
            int j = 0;

            Mathematics.CoreImplementations<double>.Decompositions.TriangularInvert(MatrixTriangle.Upper, MatrixDiagonal.NonUnitDiagonal, _variableCount, _inverseFactor.From(1, 1), out j);
        }

        /// <summary>
        /// Sets _workVector to the Lagrangian gradient c + Hx minus the active normals times their
        /// multipliers. Sets _column to the residuals b − aᵀx of the active constraints, in
        /// active-set order. With initial true, the gradient is the linear cost alone and each
        /// residual is the constraint's right-hand side with no x term. Returns 1 in that case and
        /// 2 otherwise; Solve compares the result with its phase.
        /// </summary>
        private int ComputeGradient(bool initial)
        {
            LinearAlgebraOperations<double> la = CoreImplementations<double>.FullLinearAlgebra;
            int j, T, i_, k;
            if (initial)
            {
                JX.O<double>(_variableCount, 0.0, _solution.From(1));

                la.Copy(_variableCount, _gradientConstant.From(1), _workVector.From(1));

                JX.O<double>(_activeCount, 0.0, _activeMultipliers.From(1));
                for (j = 1; j <= _activeCount; j++)
                {
                    int q = _activeSet[j];
                    if (q <= _constraintCount)
                    {
                        // Bounds use unit normals: a lower bound reads x_j ≥ l_j and an upper
                        // bound −x_j ≥ −u_j, hence the negated upper value.
                        _column[j] = _constraintRhs[q];
                    }
                    else if (q > _upperBoundOffset)
                    {
                        _column[j] = -_upperBounds[q - _upperBoundOffset];
                    }
                    else
                    {
                        _column[j] = _lowerBounds[q - _constraintCount];
                    }
                }
                _maxResidual = 0;
                _residualScale = 1;
                return 1;
            }


            // Factorized path: gradient = c + Hx, formed in one matrix-vector product.
            if (_factorizeHessian)
            {
                la.Copy(_variableCount, this._gradientConstant.From(1), this._workVector.From(1));
                la.MultiplyAndAddInPlace(TransposeOperation.None, _variableCount, _variableCount, 1.0, _hessian.From(1, 1), _solution.From(1), 1.0, this._workVector.From(1));
            }
            else
            {
                for (k = 1; k <= _variableCount; k++)
                {
                    this._workVector[k] = this._gradientConstant[k];
                    double l = 0.0;
                    for (i_ = k; i_ <= _variableCount; i_++)
                    {
                        l += _hessian[k, i_] * _solution[i_];
                    }
                    this._diagonalCopy[k] = l;
                    for (T = 1; T <= k; T++)
                    {
                        this._workVector[k] = _hessian[T, k] * this._diagonalCopy[T];
                    }
                }
            }
            for (j = 1; j <= _activeCount; j++)
            {
                int data = _activeSet[j];
                // An upper bound's normal is −e_j, so its multiplier is added to the gradient and
                // its residual is x_j − u_j. A lower bound's normal is e_j, so its multiplier is
                // subtracted.
                if (data > _upperBoundOffset)
                {
                    int ff = data - _upperBoundOffset;
                    _workVector[ff] += _activeMultipliers[j];
                    _column[j] = -_upperBounds[ff] + _solution[ff];
                }

                else if (data > _constraintCount)
                {
                    int fd = data - _constraintCount;
                    _workVector[fd] -= _activeMultipliers[j];
                    _column[j] = _lowerBounds[fd] - _solution[fd];
                }

                else
                {
                    // General constraint: residual b − aᵀx, and λ·a removed from the gradient.
                    Extreme.Collections.Array1D<double> p = _constraintMatrix.ColumnFrom(1, data);
                    _column[j] = _constraintRhs[data] - la.DotProduct(_variableCount, p, _solution.From(1));
                    la.MultiplyAndAddInPlace(_variableCount, -_activeMultipliers[j], p, _workVector.From(1));
                }
            }
            return 2;
        }

        /// <summary>
        /// Computes x and the active multipliers in two alternating stages. A refinement stage
        /// recomputes both exactly for the current active set. A selection stage then takes the
        /// most violated constraint and makes it active with combined primal and dual steps,
        /// dropping any inequality whose multiplier reaches zero on the way. Results stay in
        /// _solution, the active-set fields, _status and _lastConstraint for IG.
        /// </summary>
        private void Solve()
        {
            double measure, stepSize, multiplier, blockingRatio, residual, primalStep, temp, pivot, dot, absDot, norm, bound1, bound2;
            int j, k, iterations, phase, stallCounter, phaseCode, index, blocking, columnCount, constraint;
            LinearAlgebraOperations<double> la = CoreImplementations<double>.FullLinearAlgebra;
            _lastConstraint = 0;
            _shift = double.NaN;
            bound1 = double.NaN;
            blockingRatio = double.NaN;
            blocking = -1;
            residual = double.NaN;
            pivot = double.NaN;
            primalStep = double.NaN;
            multiplier = double.NaN;
            stepSize = double.NaN;
            constraint = -1;
            // R gets one column more than n. Column q+1 receives the transformed normal d = Jᵀn of
            // the constraint being added, which becomes R's new column once that constraint is
            // active.
            _triangular = new Extreme.Collections.Array2D<double>(_dimension, _dimension + 1).From(-1, -1);
            // The inverse factor, packed factor and work vectors share one workspace. Each is a
            // view offset into _activeMultipliers, so the offsets below must stay consistent with
            // the workspace size computed in IG. The inverse factor starts after the _dimension
            // multipliers, at element _dimension + 1.
            _inverseFactor = _activeMultipliers.AsArray2DFrom(_dimension + 1, _dimension).From(-1, -1);
            // Each view begins where the previous one ends. n(n+3)/2 is the n(n+1)/2 packed
            // entries plus n more.
            _factor = _activeMultipliers.From(_dimension + _dimension * _dimension);
            _workVector = _factor.From(_dimension * (_dimension + 3) / 2);
            _diagonalCopy = _workVector.From(_dimension);
            _previousSolution = _diagonalCopy.From(_dimension);
            // _scaleFactors comes last because it needs m + n entries.
            _scaleFactors = _previousSolution.From(_dimension);
            _step = new Extreme.Collections.Array1D<double>(_variableCount);
            _residualScale = 1.0;
            // The first stall test comes after initialStall + 10 selected constraints. The counter
            // starts at −initialStall, the baseline x is saved when it reaches 0, and it is
            // compared when the counter reaches 10. With n = 4 that is 20 selections, then one
            // test every 10.
            int stallCheckInterval = 10;
            int initialStall = Math.Max(10, _variableCount);
            _activeCount = 0;

            if (ScaleConstraints())
            {
                if (_factorizeHessian)
                {
                    _shift = FactorizeHessian();
                    if (_shift != 0.0)
                    {
                        // A shift above 1e-8 times the largest |h_ij| ends the solve with status
                        // 9. With a largest entry of 100, any shift over 1e-6 does so.
                        if (_shift > 1e-8 * la.FullMatrixNorm(MatrixNorm.Maximum, _variableCount, _variableCount, _hessian.From(1, 1)))
                        {
                            _status = 9;
                            return;
                        }
                    }
                }
                else
                {
                    PackHessian();
                }
                InvertFactor();
                iterations = 1;
                phase = 0;
                stallCounter = -initialStall;
                bool restart = true;
                while (true)
                {
                    // Refinement stage: ComputeGradient writes the active residuals into R's last
                    // column.
                    _column = _triangular.Column(_variableCount + 1);
                    phaseCode = ComputeGradient(restart);
                    restart = false;
                    if (_activeCount > 0)
                    {
                        // Solving Rᵀz = residuals and moving x by J₁z makes every active
                        // constraint hold exactly, because the leading q columns of J satisfy NᵀJ₁
                        // = Rᵀ for the active normals N. The gradient then gains H times that same
                        // move.
                        la.TriangularSolveInPlace(MatrixTriangle.Upper, TransposeOperation.Transpose, MatrixDiagonal.NonUnitDiagonal, _activeCount, _triangular.From(1, 1), _column.From(1));
                        if (_factorizeHessian)
                        {
                            la.MultiplyAndAddInPlace(TransposeOperation.None, _variableCount, _activeCount, 1.0, _inverseFactor.From(1, 1), _column.From(1), 0.0, _step);
                            la.MultiplyAndAddInPlace(_variableCount, 1.0, _step, _solution.From(1));
                            la.MultiplyAndAddInPlace(TransposeOperation.Transpose, _variableCount, _variableCount, 1.0, _hessian.From(1, 1), _step, 1.0, _workVector.From(1));
                        }
                        else
                        {
                            for (j = 1; j <= _variableCount; j++)
                            {
                                temp = la.DotProduct(_activeCount, _column.From(1), _inverseFactor.RowFrom(j, 1));
                                _solution[j] = _solution[j] + temp;
                                _diagonalCopy[j] = 0.0;
                                for (k = j; k <= _variableCount; k++)
                                {
                                    _diagonalCopy[j] += _hessian[j, k] * temp;
                                }
                                for (k = 1; k <= j; k++)
                                {
                                    _workVector[j] += _hessian[k, j] * _diagonalCopy[k];
                                }
                            }
                        }
                    }
                    // d = Jᵀg. Its trailing n − q entries are the gradient along the directions
                    // that keep the active constraints fixed.
                    la.MultiplyAndAddInPlace(TransposeOperation.Transpose, _variableCount, _variableCount, 1.0, _inverseFactor.From(1, 1), _workVector.From(1), 0.0, _column.From(1));
                    if (_activeCount != _variableCount)
                    {
                        // Subtracting J₂d₂ is the Newton step within those directions, so x
                        // minimizes f over points that keep the active constraints at their
                        // current values.
                        la.MultiplyAndAddInPlace(TransposeOperation.None, _variableCount, _variableCount - _activeCount, -1.0, _inverseFactor.From(1, _activeCount + 1), _column.From(_activeCount + 1), 1.0, _solution.From(1));
                        _lastConstraint = 0;
                    }
                    if (_activeCount != 0)
                    {
                        // Multipliers gain R⁻¹d₁ so they match the refined gradient.
                        SolveForDirection();
                        la.MultiplyAndAddInPlace(_activeCount, 1.0, _workVector.From(1), _activeMultipliers.From(1));
                    }
                    // Called for its update of _maxResidual, the reference that later restart
                    // checks compare against.
                    CheckProgress();
                    // In phase 1, a pass right after a restart returns phaseCode 1, so it only
                    // refines and the next pass selects.
                    if (phaseCode != phase)
                    {
                        // Drops every active inequality whose refined multiplier is negative. The
                        // index steps back after a drop because DropConstraint moves the later
                        // entries into the same slot.
                        for (blocking = 1; blocking <= _activeCount; blocking++)
                        {
                            if (_activeMultipliers[blocking] < 0.0 && _activeSet[blocking] > _equalityCount)
                            {
                                DropConstraint(ref _activeCount, blocking, _activeCount);
                                blocking--;
                            }
                        }

                        bool noViolation = false;
                        bool limitReached = false;
                        do
                        {
                            constraint = SelectViolatedConstraint(out measure, out residual);
                            _lastConstraint = 0;
                            // NaN, or a scaled violation within the tolerance, means no constraint
                            // counts as violated.
                            if (Mathematics.Elementary.IsNaN(measure) || measure <= _zeroTolerance)
                            {
                                noViolation = true;
                                break;
                            }
                            stallCounter++;
                            if (stallCounter == stallCheckInterval)
                            {
                                if (IsStalled())
                                {
                                    _lastConstraint = 2;
                                    noViolation = true;
                                    break;
                                }
                                stallCounter = 0;
                                _lastConstraint = 0;
                            }
                            if (stallCounter == 0)
                            {
                                la.Copy(_variableCount, _solution.From(1), _previousSolution.From(1));
                            }
                            // Each selected constraint counts as one iteration against
                            // _maxIterations.
                            iterations++;
                            if (iterations > _maxIterations)
                            {
                                _lastConstraint = 1;
                                limitReached = true;
                                break;
                            }
                            // The new constraint's d goes into R's column q+1 and its normal into
                            // _workVector. A lower bound's d is row j of J, and an upper bound's d
                            // is minus that row.
                            _column = _triangular.Column(_activeCount + 1);
                            if (constraint > _constraintCount)
                            {
                                JX.O<double>(_variableCount, 0.0, _workVector.From(1));
                                index = constraint - _constraintCount;
                                if (index > _variableCount)
                                {
                                    index = constraint - _upperBoundOffset;
                                    _workVector[index] = -1.0;
                                    la.Copy(_variableCount, _inverseFactor.RowFrom(index, 1), _column.From(1));
                                    la.MultiplyInPlace(_variableCount, -1.0, _column.From(1));
                                }
                                else
                                {
                                    _workVector[index] = 1.0;
                                    la.Copy(_variableCount, _inverseFactor.RowFrom(index, 1), _column.From(1));
                                }
                            }
                            else
                            {
                                la.Copy(_variableCount, _constraintMatrix.ColumnFrom(1, constraint), _workVector.From(1));
                                la.MultiplyAndAddInPlace(TransposeOperation.Transpose, _variableCount, _variableCount, 1.0, _inverseFactor.From(1, 1), _workVector.From(1), 0.0, _column.From(1));
                            }
                            multiplier = 0.0;
                            bool skipUpdate = false;
                            // With q = n, J has no free columns, so no primal direction exists.
                            // Only r = R⁻¹d is formed, for a pure dual step.
                            if (_activeCount == _variableCount)
                            {
                                SolveForDirection();
                            }
                            else
                            {
                                // Rotations fold d's entries below q+1 into d_{q+1}, so J's column
                                // q+1 alone carries the primal direction.
                                ReduceColumn(_variableCount);
                                if (_activeCount == 0)
                                {
                                    // With nothing active there are no multipliers to trade, so
                                    // the step is purely primal.
                                    skipUpdate = true;
                                }
                                else
                                {
                                    // Measures the new normal along J's column q+1. dot is the
                                    // product, absDot the sum of absolute terms and norm the
                                    // column's squared length.
                                    dot = 0.0;
                                    absDot = 0.0;
                                    norm = 0.0;
                                    Extreme.Collections.Array1D<double> nextColumn = _inverseFactor.Column(_activeCount + 1);
                                    for (j = 1; j <= _variableCount; j++)
                                    {
                                        double wj = _workVector[j];
                                        double cj = nextColumn[j];
                                        dot += wj * cj;
                                        absDot += Math.Abs(wj * cj);
                                        norm += cj * cj;
                                    }
                                    bound1 = absDot + 0.1 * Math.Abs(dot);
                                    bound2 = absDot + 0.2 * Math.Abs(dot);
                                    // x + 0.1|v| ≤ x holds when v vanishes in rounding against x.
                                    // With absDot = 1 and dot = 1e-18, the sum stays 1. Such a
                                    // normal is taken as dependent on the active ones, so r is
                                    // prepared for a pure dual step.
                                    if (bound1 <= absDot || bound2 <= bound1 || !(absDot > _zeroTolerance))
                                    {
                                        SolveForDirection();
                                    }
                                    else
                                    {
                                        // Dividing by the scale factor multiplies by ‖a‖. If dot
                                        // stays visible against that norm, the normal counts as
                                        // independent and the combined step starts directly.
                                        norm = Math.Sqrt(norm);
                                        if (constraint <= _constraintCount)
                                        {
                                            norm /= _scaleFactors[constraint];
                                        }
                                        bound1 = norm + 0.1 * Math.Abs(dot);
                                        bound2 = norm + 0.2 * Math.Abs(dot);
                                        if (bound1 > norm && bound2 > bound1)
                                        {
                                            skipUpdate = true;
                                        }
                                        else
                                        {
                                            SolveForDirection();
                                            // If the normal is not reproduced by the active
                                            // normals, it counts as independent after all.
                                            if (HasSignificantResidual(constraint))
                                            {
                                                skipUpdate = true;
                                            }
                                        }
                                    }
                                }
                            }
                            if (!skipUpdate)
                            {
                                // Pure dual step first: blockingRatio is the smallest λ_j/r_j
                                // among inequalities this step pushes toward zero. Finding none
                                // means no multiplier change can bring the constraint in.
                                // _lastConstraint = −constraint then records it, and selection
                                // ends.
                                blocking = FindBlockingConstraint(residual, ref blockingRatio);
                                _lastConstraint = -constraint;
                                if (blocking == 0)
                                {
                                    noViolation = true;
                                    break;
                                }
                                stepSize = blockingRatio;
                                multiplier = stepSize;
                            }
                            while (true)
                            {
                                if (!skipUpdate)
                                {
                                    // Multipliers move by −t·r. Inequality multipliers are clipped
                                    // at zero, so the blocking one ends at 0 and none turns
                                    // negative.
                                    for (j = 1; j <= _activeCount; j++)
                                    {
                                        _activeMultipliers[j] = _activeMultipliers[j] - stepSize * _workVector[j];
                                        if (_activeSet[j] > _equalityCount)
                                        {
                                            _activeMultipliers[j] = Math.Max(0.0, _activeMultipliers[j]);
                                        }
                                    }
                                    // blocking 0 means the last step was full and the new
                                    // constraint now holds.
                                    if (blocking == 0)
                                    {
                                        break;
                                    }
                                    // columnCount includes the pending column q+1, so
                                    // DropConstraint rotates d together with R. The copy moves d
                                    // one column to the left, since columns are n apart.
                                    // ReduceColumn then folds what the rotations spread below the
                                    // new slot.
                                    columnCount = _activeCount + 1;
                                    DropConstraint(ref _activeCount, blocking, columnCount);
                                    columnCount = Math.Min(_variableCount, columnCount);
                                    la.Copy(columnCount, _column.From(1), _column.From(1 - _variableCount));
                                    _column = _column.From(-_variableCount);
                                    ReduceColumn(columnCount);
                                }
                                skipUpdate = false;
                                // Full step t = −s/pivot², where s = aᵀx − b < 0 and pivot =
                                // d_{q+1}. x moves by t·pivot along J's column q+1, which is
                                // primalStep. Example: s = −4 and pivot = 2 give primalStep 2 and
                                // t = 1.
                                pivot = _column[_activeCount + 1];
                                primalStep = -residual / pivot;
                                stepSize = primalStep / pivot;
                                if (_activeCount > 0)
                                {
                                    SolveForDirection();
                                    // If a multiplier would reach zero first, the step is cut to
                                    // blockingRatio and the violation shrinks in proportion. For
                                    // example, t = 2 and a ratio of 0.5 give a reduction of 0.75,
                                    // so s = −4 becomes −3. A reduction of 0 or less means the
                                    // block lies beyond the full step, which is then taken.
                                    blocking = FindBlockingConstraint(residual, ref blockingRatio);
                                    if (blocking != 0)
                                    {
                                        double reduction = 1.0 - blockingRatio / stepSize;
                                        if (reduction <= 0.0)
                                        {
                                            blocking = 0;
                                        }
                                        else
                                        {
                                            primalStep = blockingRatio * pivot;
                                            stepSize = blockingRatio;
                                            residual = reduction * residual;
                                        }
                                    }
                                }
                                la.MultiplyAndAddInPlace(_variableCount, primalStep, _inverseFactor.ColumnFrom(1, _activeCount + 1), _solution.From(1));
                                // multiplier accumulates the new constraint's multiplier over all
                                // partial steps, starting from any pure dual step taken before
                                // them.
                                multiplier += stepSize;
                                // With nothing active, no constraint can block, so one step
                                // completes the addition.
                                if (_activeCount < 1)
                                {
                                    break;
                                }
                            }
                            // _column is R's column q+1 and already holds the reduced d, so no
                            // further update of R is needed to add the constraint.
                            _activeCount++;
                            _activeMultipliers[_activeCount] = multiplier;
                            _activeSet[_activeCount] = constraint;
                            index = constraint;
                            // An upper bound shares the lower bound's slot m+j. Negating it marks
                            // the variable, so selection skips both of its bounds while either is
                            // active.
                            if (constraint > _upperBoundOffset)
                            {
                                index -= _variableCount;
                            }
                            _scaleFactors[index] = -_scaleFactors[index];
                            // A collapse of the progress measure breaks out to the refinement
                            // stage, which restarts from the current active set.
                            restart = CheckProgress();
                            if (restart)
                            {
                                break;
                            }
                        } while (phase <= 0);

                        if (limitReached)
                        {
                            break;
                        }
                        if (noViolation)
                        {
                            if (iterations == 0)
                            {
                                break;
                            }
                            phase++;
                            stallCounter = -1;
                            // Phase 1 permits one more full pass after restarting. Any later pass
                            // with no violation ends the solve, and so does a constraint that the
                            // dual step cannot bring in (the constraints are inconsistent).
                            if (phase != 1 || _lastConstraint < 0)
                            {
                                break;
                            }
                        }
                    }
                }
                // Puts back the unshifted diagonal saved by FactorizeHessian.
                if (_factorizeHessian)
                {
                    la.Copy(_variableCount, _diagonalCopy.From(1), _hessian.Diagonal(0).From(1));
                }
            }
        }

        /// <summary>
        /// Sum of |x_i y_i| over the first _variableCount entries, the scale against which a dot
        /// product's rounding is judged. y is read at the same relative offset as x.
        /// </summary>
        private double AbsoluteDotProduct(int n, Extreme.Collections.Array1D<double> x, Extreme.Collections.Array1D<double> y)
        {
            double[] xValues = x.Values;
            int shift = y.Offset - x.Offset;
            double[] yValues = y.Values;
            double sum = 0.0;
            double end = x.Offset + _variableCount;
            for (int i = x.Offset; i < end; i++)
            {
                sum += Math.Abs(xValues[i] * yValues[i + shift]);
            }
            return sum;
        }

        /// <summary>
        /// Same sum, with y a strided slice such as a row of column-major storage.
        /// </summary>
        private double AbsoluteDotProduct(int n, Extreme.Collections.Array1D<double> x, Extreme.Collections.ArraySlice<double> y)
        {
            double[] xValues = x.Values;
            double[] yValues = y.Values;
            double sum = 0.0;
            double end = x.Offset + _variableCount;
            int index = y.Offset;
            int stride = y.Stride;
            for (int i = x.Offset; i < end; i++)
            {
                sum += Math.Abs(xValues[i] * yValues[index]);
                index += stride;
            }
            return sum;
        }

        /// <summary>
        /// Compares f at x with f at the saved baseline p. change = Σ g_j(x_j − p_j) with g = 2c +
        /// H(x + p), which equals 2(f(x) − f(p)) for f = cᵀx + ½xᵀHx. scale sums the absolute terms
        /// of the same products.
        /// </summary>
        private bool IsStalled()
        {
            LinearAlgebraOperations<double> la = CoreImplementations<double>.FullLinearAlgebra;
            double change = 0.0;
            double scale = 0.0;
            if (_factorizeHessian)
            {
                // _step becomes p + x, the sum the gradient formula above needs.
                la.Copy(_variableCount, _previousSolution.From(1), _step);
                la.MultiplyAndAddInPlace(_variableCount, 1.0, _solution.From(1), _step);
            }
            for (int j = 1; j <= _variableCount; j++)
            {
                double g = 2.0 * _gradientConstant[j];
                double absG = Math.Abs(g);
                if (_factorizeHessian)
                {
                    Extreme.Collections.ArraySlice<double> row = _hessian.RowFrom(j, 1);
                    g += la.DotProduct(_variableCount, row, _step);
                    absG += AbsoluteDotProduct(_variableCount, _step, row);
                }
                else
                {
                    _diagonalCopy[j] = la.DotProduct(_variableCount - (j - 1), _hessian.RowFrom(j, j), _diagonalCopy.From(1)) - la.DotProduct(_variableCount - (j - 1), _hessian.RowFrom(j, j), _solution.From(1));
                    for (int i = 1; i <= j; i++)
                    {
                        double term = _hessian[i, j] * _diagonalCopy[i];
                        g += term;
                        absG += Math.Abs(term);
                    }
                }
                change += g * (_solution[j] - _previousSolution[j]);
                scale += absG * Math.Abs(_solution[j] - _previousSolution[j]);
            }
            // Stalled when the change is not positive or disappears in rounding against scale.
            // Example: scale = 1 and change = 1e-17 leave 1 + 1e-17 = 1, so the first test holds.
            return scale + change <= scale || scale + 1.5 * change <= scale + change;
        }

        /// <summary>
        /// Accumulates Σ |x_j|·(|c_j| + |h_jj x_j|), times _residualScale, and keeps the largest
        /// value seen in _maxResidual. Returns true when the current sum falls below 1% of that
        /// maximum. Example: a maximum of 50 and a sum of 0.4 return true.
        /// </summary>
        private bool CheckProgress()
        {
            double sum = 0.0;
            for (int j = 1; j <= _variableCount; j++)
            {
                sum += Math.Abs(_solution[j]) * _residualScale * (Math.Abs(_gradientConstant[j]) + Math.Abs(_hessian[j, j] * _solution[j]));
                // In the non-factorized path, the sum, its scale and the maximum are all
                // multiplied by 1e-10 whenever the sum is not below 1e-30, so their ratio is kept.
                if (!_factorizeHessian && !(sum < 1e-30))
                {
                    _residualScale = 1e-10 * _residualScale;
                    sum = 1e-10 * sum;
                    _maxResidual = 1e-10 * _maxResidual;
                }
            }
            _maxResidual = Math.Max(_maxResidual, sum);
            return sum < 0.01 * _maxResidual;
        }

        /// <summary>
        /// r = R⁻¹d for the leading q entries. _workVector then holds the change of each active
        /// multiplier per unit step.
        /// </summary>
        private void SolveForDirection()
        {
            LinearAlgebraOperations<double> la = CoreImplementations<double>.FullLinearAlgebra;
            la.Copy(_activeCount, _column.From(1), _workVector.From(1));
            la.TriangularSolveInPlace(MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, _activeCount, _triangular.From(1, 1), _workVector.From(1));
        }

        /// <summary>
        /// Tests whether the new normal is independent of the active normals. Row by row, it forms
        /// the normal's component minus the active normals weighted by _workVector. It returns true
        /// once a component stays visible against the sum of the absolute terms, using the
        /// tenth-and-fifth rounding test. For a general constraint, only components above the zero
        /// tolerance count.
        /// </summary>
        private bool HasSignificantResidual(int constraint)
        {
            double value, absSum, term, bound;
            if (constraint > _constraintCount)
            {
                int variable = constraint - _constraintCount;
                if (variable > _variableCount)
                {
                    variable -= _variableCount;
                }
                for (int k = 1; k <= _variableCount; k++)
                {
                    if (k == variable)
                    {
                        value = 1.0;
                        if (constraint > _upperBoundOffset)
                        {
                            value = -1.0;
                        }
                    }
                    else
                    {
                        value = 0.0;
                    }
                    absSum = Math.Abs(value);
                    Extreme.Collections.ArraySlice<double> row = _constraintMatrix.Row(k);
                    for (int n = 1; n <= _activeCount; n++)
                    {
                        int p = _activeSet[n];
                        if (p <= _constraintCount)
                        {
                            term = _workVector[n] * row[p];
                        }
                        else
                        {
                            p -= _constraintCount;
                            term = 0.0;
                            if (p == k)
                            {
                                term = _workVector[p];
                            }
                            p -= _variableCount;
                            if (p == k)
                            {
                                term = -_workVector[p];
                            }
                        }
                        value -= term;
                        absSum += Math.Abs(term);
                    }
                    term = absSum + 0.1 * Math.Abs(value);
                    bound = absSum + 0.2 * Math.Abs(value);
                    if (term > absSum && bound > term)
                    {
                        return true;
                    }
                }
            }
            else
            {
                for (int q = 1; q <= _variableCount; q++)
                {
                    Extreme.Collections.ArraySlice<double> row = _constraintMatrix.Row(q);
                    value = row[constraint];
                    absSum = Math.Abs(value);
                    for (int s = 1; s <= _activeCount; s++)
                    {
                        int t = _activeSet[s];
                        if (t <= _constraintCount)
                        {
                            term = _workVector[s] * row[t];
                        }
                        else
                        {
                            t -= _constraintCount;
                            term = 0.0;
                            if (t == q)
                            {
                                term = _workVector[t];
                            }
                            t -= _variableCount;
                            if (t == q)
                            {
                                term = -_workVector[t];
                            }
                        }
                        value -= term;
                        absSum += Math.Abs(term);
                    }
                    if (!(value <= _zeroTolerance))
                    {
                        term = absSum + 0.1 * Math.Abs(value);
                        bound = absSum + 0.2 * Math.Abs(value);
                        if (term > absSum && bound > term)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Among active inequalities whose r_j has the sign opposite to the residual, finds the one
        /// with the smallest |λ_j/r_j|. Returns its position and writes the ratio to ratio, or
        /// returns 0 and leaves ratio as it was. Example: λ = (3, 1), r = (1, 2) and residual −1
        /// give ratios 3 and 0.5, so the result is 2.
        /// </summary>
        private int FindBlockingConstraint(double residual, ref double ratio)
        {
            int blocking = 0;
            for (int j = 1; j <= _activeCount; j++)
            {
                if (_activeSet[j] > _equalityCount)
                {
                    double direction = _workVector[j];
                    if (!(residual * direction >= 0.0))
                    {
                        double candidate = _activeMultipliers[j] / direction;
                        if (blocking != 0)
                        {
                            if (Math.Abs(candidate) >= Math.Abs(ratio))
                            {
                                continue;
                            }
                        }
                        blocking = j;
                        ratio = candidate;
                    }
                }
            }
            return blocking;
        }

        /// <summary>
        /// Turns row bounds cl &lt;= a.x &lt;= cu into the solver's form. Equal bounds become one
        /// equality column and come first. Each finite side of a range becomes a &gt;= column, and
        /// the upper side is negated so both read as column.x &gt;= rhs. Returns the
        /// matrix, right-hand sides and the equality count.
        /// </summary>
        Tuple<DenseMatrix<double>, DenseVector<double>, int> BuildConstraints()
        {
            // First pass only counts: m equality columns and k inequality columns. A row with no
            // finite bound still counts one column, which stays zero with right-hand side 0;
            // ScaleConstraints leaves its factor at 0, so it is never selected. Example: rows [2,
            // 2], [0, 5] and (−∞, 3] give m = 1 and k = 3.
            int m = 0;
            int k = 0;
            for (int i = 0; i < _program.get_V(); i++)
            {
                double cl = _program.afi[i], cu = _program.afj[i];
                if (Elementary.IsFinite(cl))
                {
                    if (Elementary.IsFinite(cu))
                    {
                        if (cl == cu)
                        {
                            m++;
                            continue;
                        }
                        k += 2;
                        continue;
                    }
                }
                k++;
            }
            _program.Z();
            DenseMatrix<double> ab = Matrix.Create<double>(_program.get_Z(), k + m);
            DenseVector<double> cd = Vector.Create<double>(k + m);
            // Second pass: equalities fill columns 0..m−1 and inequalities start at column m. For
            // the example, the columns are a₁ (rhs 2), a₂ (0), −a₂ (−5) and −a₃ (−3).
            k = m;
            m = 0;
            for (int i = 0; i < _program.get_V(); i++)
            {
                double cl = _program.afi[i], cu = _program.afj[i];
                if (Elementary.IsFinite(cl))
                {
                    if (Elementary.IsFinite(cu) && cl == cu)
                    {
                        _program.afm[i].CopyTo(ab.GetColumn(m));
                        cd[m] = cl;
                        m++;
                        continue;
                    }
                }

                if (Elementary.IsFinite(cl))
                {
                    _program.afm[i].CopyTo(ab.GetColumn(k));
                    cd[k] = cl;
                    k++;
                }
                if (Elementary.IsFinite(cu))
                {
                    _program.afm[i].CopyTo(ab.GetColumn(k));
                    ab.GetColumn(k).MultiplyInPlace(-1.0);
                    cd[k] = -cu;
                    k++;
                }

            }
            return new Tuple<DenseMatrix<double>, DenseVector<double>, int>(ab, cd, m);
        }

        /// <summary>
        /// Picks the most violated constraint among those with a positive scale factor. General
        /// constraints use −(aᵀx − b)/‖a‖, taken as an absolute value for equalities; bounds use
        /// the raw distance past the bound. Returns the constraint number, with the violation in X
        /// and the residual in AS. Returns −1 with X = 0 when nothing is violated.
        /// </summary>
        private int SelectViolatedConstraint(out double X, out double AS)
        {
            LinearAlgebraOperations<double> la = CoreImplementations<double>.FullLinearAlgebra;
            int V = -1;
            X = 0.0;
            AS = 0.0;
            for (int j = 1; j <= _constraintCount; j++)
            {
                if (_scaleFactors[j] <= 0.0)
                {
                    continue;
                }

                double y = la.DotProduct(_variableCount, _solution.From(1), _constraintMatrix.ColumnFrom(1, j)) - _constraintRhs[j];
                double z = -y * _scaleFactors[j];
                if (j <= _equalityCount)
                {
                    z = Math.Abs(z);
                }


                if (z <= X)
                {
                    continue;
                }

                // The violation must survive rounding against |b| + Σ|x_i a_i|: adding |y|, and
                // then 1.5|y|, must each change that sum. Example: b = 1, aᵀx = 0.4 and ‖a‖ = 2
                // give y = −0.6 and a violation of 0.3.
                double zj = Math.Abs(_constraintRhs[j]) + AbsoluteDotProduct(_variableCount, _solution.From(1), _constraintMatrix.ColumnFrom(1, j));
                double he = zj + Math.Abs(y);
                if (he <= zj)
                {
                    continue;
                }

                zj = zj + SelectionFactor * Math.Abs(y);
                if (zj <= he)
                {
                    continue;
                }

                X = z;
                AS = y;
                V = j;
            }

            for (int j = 1; j <= _variableCount; j++)
            {
                if (_scaleFactors[_constraintCount + j] <= 0.0)
                {
                    continue;
                }

                bool y = true;
                // l − x is positive only when the lower bound is violated; otherwise the excess x
                // − u is tried. Infinite bounds give −∞ here and never win. Example: l = 0, u = 5
                // and x = 7 give −7, then 2, so the result is constraint m+n+j with residual −2.
                double z = _lowerBounds[j] - _solution[j];
                if (z == 0.0)
                {
                    continue;
                }

                if (z < 0.0)
                {
                    z = _solution[j] - _upperBounds[j];
                    y = false;
                }
                if (!(z > X))
                {
                    continue;
                }
                X = z;
                AS = -z;
                V = j + (y ? _constraintCount : _upperBoundOffset);
            }


            return V;
        }

        /// <summary>
        /// Removes the active constraint at position l from a set of k and restores its
        /// scale-factor sign so it can be selected again. Each later column of R moves one place
        /// left, and a Givens rotation from its two bottom entries zeroes the new subdiagonal. The
        /// same rotation is applied to the rest of those two rows of R, up to column n, and to the
        /// matching columns of J. This keeps NᵀJ₁ = Rᵀ.
        /// </summary>
        private void DropConstraint(ref int k, int l, int n)
        {
            LinearAlgebraOperations<double> la = CoreImplementations<double>.FullLinearAlgebra;

            int j = _activeSet[l];
            if (_activeSet[l] > _upperBoundOffset)
            {
                j -= _variableCount;
            }

            _scaleFactors[j] = -_scaleFactors[j];

            Extreme.Collections.Array1D<double> q = _triangular.Column(l);

            while (l < k)
            {
                Extreme.Collections.Array1D<double> p = _triangular.Column(l + 1);

                double r = p[l], t = p[l + 1];

                double s = Mathematics.Elementary.Hypot(r, t);

                double o = r / s, y = t / s;

                la.Swap(l, p.From(1), q.From(1));
                p[l + 1] = 0.0;
                q[l] = s;
                l++;
                q = p;

                la.Rotate(n + 1 - l, _triangular.RowFrom(l - 1, l), _triangular.RowFrom(l, l), o, y);
                la.Rotate(_variableCount, _inverseFactor.ColumnFrom(1, l - 1), _inverseFactor.ColumnFrom(1, l), o, y);

                // Active numbers and multipliers move left with their columns; k then drops by
                // one.
                _activeSet[l - 1] = _activeSet[l];
                _activeMultipliers[l - 1] = _activeMultipliers[l];
            }

            k--;
        }

        /// <summary>
        /// Folds d's entries from position k up to q+2 into the entry above each one, so only
        /// d_{q+1} matters past the active part. J's columns get the same rotations, which keeps
        /// Jᵀn = d. Zero entries need no rotation.
        /// </summary>
        private void ReduceColumn(int k)
        {
            LinearAlgebraOperations<double> la = CoreImplementations<double>.FullLinearAlgebra;

            // PERFORMED RIGHT TO THE LEFT.
            k--;
            int j;
            for (; k > _activeCount; k--)
            {
                j = k + 1;
                if (_column[j] != 0.0)
                {
                    double num = Mathematics.Elementary.Hypot(_column[j - 1], _column[j]);
                    double num2 = _column[j - 1] / num, num3 = _column[j] / num;
                    _column[j - 1] = num;

                    la.Rotate(_variableCount, _inverseFactor.ColumnFrom(1, k), _inverseFactor.ColumnFrom(1, k + 1), num2, num3);
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds the solver's view of the program, runs Solve, then fills the multiplier vector
        /// and the solution report from the exit codes.
        /// </summary>
        public void IG()
        {
            _variableCount = _program.get_Z();

            _hessianMatrix = _program.QuadraticTerm;

            _dimension = _variableCount;

            // From(-1, -1) gives 1-based row and column indices over the dense storage.
            _hessian = _hessianMatrix.AsDenseMatrix().Storage.From(-1, -1);
            _hessianInput = _hessian;

            _costVector = Vector.Create<double>(_variableCount, _program.afe, true, ArrayMutability.MutableStructure);
            _linearCost = _costVector.Storage.AsArray1D().From(-1);

            // Constraint matrix columns are constraints, with equalities first, as
            // BuildConstraints lays them out.
            var fm = BuildConstraints();
            _equalityCount = fm.Item3;
            _constraintCount = fm.Item1.ColumnCount;
            _constraintBlockSize = _constraintCount;
            _constraintMatrix = fm.Item1.Storage.From(-1, -1);
            _constraintRhs = fm.Item2.Storage.AsArray1D().From(-1);

            // 1-based views over the program's lower and upper bound arrays.
            _lowerBounds = new Extreme.Collections.Array1D<double>(_program.aff, 0).From(-1);
            _upperBounds = new Extreme.Collections.Array1D<double>(_program.afg, 0).From(-1);

            DenseVector<double> jb = Vector.Create<double>(_variableCount);
            _solution = jb.Storage.AsArray1D().From(-1);
            _multiplierVector = Vector.Create<double>(_constraintCount + _variableCount + _variableCount);
            _multipliers = _multiplierVector.Storage.AsArray1D().From(-1);

            // Workspace size covers every view Solve carves out of it. For n = 2 and m = 3 it is 9
            // + 20 + 6 = 35.
            int B = 3 * _dimension * (_dimension + 1) / 2 + 10 * _dimension + 2 * _constraintBlockSize;
            _workspace = new Extreme.Collections.Array1D<double>(B).From(-1);

            int h = _variableCount;
            _activeWorkspace = new Extreme.Collections.Array1D<int>(h).From(-1);

            // The flag stored here is read back below, which sets _factorizeHessian to true. The
            // slot is reused for active constraint numbers once Solve adds one.
            _activeWorkspace[1] = 1;


            _totalMultiplierCount = _constraintCount + _variableCount + _variableCount;

            _activeMultipliers = _workspace;
            _activeSet = _activeWorkspace;

            _tolerance = 1.0E-12;

            if (_hessianInput[_dimension, _dimension] == 0.0)
                _hessianInput[_dimension, _dimension] = _tolerance;


            _factorizeHessian = false;
            if (_activeWorkspace[1] == 1)
                _factorizeHessian = true;

            // Example: m = 4 and n = 3 allow 280 selected constraints.
            _maxIterations = 40 * (_constraintCount + _variableCount);
            double ED = _tolerance;

            _upperBoundOffset = _constraintCount + _variableCount;

            _gradientConstant = _linearCost;

            _zeroTolerance = ED;
            _status = 0;

            Solve();

            // Solve leaves why it stopped in _lastConstraint: 1 at the iteration limit, 2 when the
            // objective stalled, the negated number of a constraint that cannot be met.
            if (_status == 0 && _lastConstraint != 0)
                _status = _lastConstraint > 0 ? _lastConstraint : 10 - _lastConstraint;

            int N;

            // Clears every slot, so inactive constraints report 0.
            for (N = 1; N <= _totalMultiplierCount; N++)
            {
                _multipliers[N] = 0.0;
            }

            int Q;
            // Writes each active multiplier at its constraint number. Entry k−1 of the vector from
            // EG holds constraint k: general columns first, then lower bounds, then upper bounds.
            for (Q = 1; Q <= _activeCount; Q++)
            {
                N = _activeWorkspace[Q];
                _multipliers[N] = _workspace[Q];
            }

            var report = (OptimizationSolutionReport)SolutionReport;
            report.Result = jb;
            // Objective at the final x, whatever the exit status.
            report.OptimalValue = GetObjectiveValue(jb);
            report.Status = AlgorithmStatus.NoResult;
            report.ModelStatus = OptimizationModelStatus.Unknown;
            // Status 2 from a stall reaches the default branch and keeps NoResult and Unknown.
            // Status 10 + j from an unmet constraint j reports infeasible.
            switch (_status)
            {
                case 0:
                    report.Status = AlgorithmStatus.Converged;
                    report.ModelStatus = OptimizationModelStatus.Optimal;
                    return;
                case 1:
                    report.Status = AlgorithmStatus.IterationLimitExceeded;
                    return;
                case 9:
                    report.Status = AlgorithmStatus.BadFunction;
                    report.ModelStatus = OptimizationModelStatus.Invalid;
                    return;
                default:
                    if (_status >= 10)
                    {
                        report.Status = AlgorithmStatus.BadFunction;
                        report.ModelStatus = OptimizationModelStatus.Infeasible;
                    }

                    return;
            }
        }

        /// <summary>
        /// IG casts SolutionReport to OptimizationSolutionReport, which depends on this factory.
        /// </summary>
        protected override SolutionReport<Vector<double>, double> CreateSolutionReport()
        {
            return new OptimizationSolutionReport();
        }

        /// <summary>
        /// Multipliers from the last IG call, indexed by constraint number minus one.
        /// </summary>
        public Vector<double> EG
        {
            get { return _multiplierVector; }
        }

        /// <summary>
        /// Program constant afd plus W·c plus ½WᵀHW.
        /// </summary>
        internal double GetObjectiveValue(Vector<double> W)
        {
            return _program.afd + W.DotProduct(_costVector) + 0.5 * W.DotProduct(_hessianMatrix * W);
        }

        /// <summary>
        /// The whole solve runs inside IG, so stepping through the base class's iterations is
        /// refused.
        /// </summary>
        protected override void Iterate()
        {
            throw new NotSupportedException();
        }
    }
}
