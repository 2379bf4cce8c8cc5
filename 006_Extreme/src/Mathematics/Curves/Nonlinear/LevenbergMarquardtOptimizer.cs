using System;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;

namespace Extreme.Mathematics.Curves.Nonlinear
{
	internal class LevenbergMarquardtOptimizer : MultidimensionalOptimizer
	{
		GeneralVector p;
		SymmetricMatrix G;
		GeneralVector Gdiagonal;
		double nu, mu, tau;

		public LevenbergMarquardtOptimizer()
			: base( true )
		{
		}

		/// <summary>
		/// Gets the approximate Hessian matrix used by the algorithm.
		/// </summary>
		public SymmetricMatrix Hessian
		{
			get
			{
				return G;
			}
		}

		protected override void OnInit()
		{
			// The problem is always treated as having box constraints.
			this.hasBoxConstraints = true;
			base.OnInit();

			// Since we are using this as a sub-algorithm, we disable the value test.
			// The outer algorithm determines the value convergence.

			// Note that if the function is unimodal and the derivative constant, this can lead
			// to the algorithm converging to a minimum without having converged in parameter
			// space; i.e., not having optimized the function sufficiently. Therefore, the value
			// test should be disabled when used as a sub-algorithm, but enabled in the root
			// algorithm.
			this.ValueTest.Active = false;

			p = new GeneralVector( this.InitialGuess.Length );
			nu = 2.0;
			G = new SymmetricMatrix( this.InitialGuess.Length );
			Gdiagonal = (GeneralVector)this.G.GetDiagonal();

			EvaluateGradient( this.InitialGuess, this.GradientVector );

			// Set the initial damping factor relative to the largest diagonal element of the Hessian
			tau = 1e-3;
			// Starting damping is 1e-3 times the largest diagonal entry of G. G is new and not
			// filled in here, so that maximum is whatever the new matrix holds.
			mu = tau * Gdiagonal.Max();
		}

		protected override void Iterate()
		{
			while ( true )
			{
				Extremum.CopyTo( this.p );
				this.GradientVector.CopyTo( this.LastCorrection );

				// The diagonal of the Hessian matrix is modified and solved inline.
				Gdiagonal.Add( new ConstantVector( this.Dimensions, mu ) );
				// The solve runs in place, replacing the gradient copy in LastCorrection with the
				// step.
				G.Solve( this.LastCorrection, true );
				Gdiagonal.Subtract( new ConstantVector( this.Dimensions, mu ) );

				// Check convergence
				if ( SolutionTest.TestConvergence() != AlgorithmStatus.Busy )
				{
					break;
				}

				// LastCorrection contains the solution of the system, which is the
				// descent direction in both cases of the branch below.
				p.Add( (Vector)LastCorrection );

				// Project into an feasible point, i.e. one that is within the function's
				// domain and the parameter space's box constraints.
				Project( p );

				// Determine model decrease ratio.
				double functionValueHere = ValueAtExtremum;
				double trialFunctionValue = Evaluate( p );
				// rho compares the actual decrease with the decrease predicted by the damped
				// model; a positive rho means the function value went down.
				double rho = ( functionValueHere - trialFunctionValue ) /
					( mu * LastCorrection.NormSquared() + LastCorrection.DotProduct( GradientVector ) );

				// Update damping factor and iteration point
				if ( rho > 0.0 )
				{

					// Accept the point.
					p.CopyTo( Extremum );
					SetValueAtExtremum( trialFunctionValue );

					EvaluateGradient( Extremum, GradientVector );
					// Increase trust region.
					mu *= Math.Max( 1.0 / 3.0, 1 - Math.Pow( 2 * rho - 1, 3 ) );

					nu = 2;
					break;
				}
				else
				{
					// Reject point, increase damping factor.
					mu *= nu;
					// After rejections the damping keeps doubling its multiplier but is capped
					// near 1e15 plus the norm of p.
					mu = Math.Min( 1e15 + p.Norm(), mu );
					nu *= 2.0;
				}
			}
		}
	}
}
