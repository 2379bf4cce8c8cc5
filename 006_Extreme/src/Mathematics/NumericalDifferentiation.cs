using System;
using Extreme.Mathematics.Calculus;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
	/// <summary>
	/// Provides methods to calculate the numerical derivative of functions.
	/// </summary>
	public static class NumericalDifferentiation
	{
		/// <summary>
		/// Creates an adaptor that uses central differences to calculate the numerical
		/// derivative of a function.
		/// </summary>
		/// <param name="targetFunction">A function.</param>
		/// <returns>
		/// A delegate that represents a function that is the numerical derivative of a real
		/// function of a real variable.
		/// </returns>
		public static RealFunction CreateDelegate( RealFunction targetFunction )
		{
			if ( targetFunction == null )
			{
				ThrowException.ArgumentNull( "targetFunction" );
			}

			// The differentiator keeps the target function so the returned delegate takes x alone.
			NumericalDifferentiator differentiator = new NumericalDifferentiator( targetFunction );

			return new RealFunction( differentiator.EvaluateCentral );
		}

		/// <summary>
		/// Creates an adaptor that uses forward differences to calculate the numerical
		/// derivative of a function.
		/// </summary>
		/// <param name="targetFunction">A function.</param>
		/// <returns>
		/// A delegate that represents a function that is the numerical derivative of a real
		/// function of a real variable.
		/// </returns>
		public static RealFunction CreateForwardDelegate( RealFunction targetFunction )
		{
			if ( targetFunction == null )
			{
				ThrowException.ArgumentNull( "targetFunction" );
			}

			NumericalDifferentiator differentiator = new NumericalDifferentiator( targetFunction );

			return new RealFunction( differentiator.EvaluateForward );
		}

		/// <summary>
		/// Creates an adaptor that uses backward differences to calculate the numerical
		/// derivative of a function.
		/// </summary>
		/// <param name="targetFunction">A function.</param>
		/// <returns>
		/// A delegate that represents a function that is the numerical derivative of a real
		/// function of a real variable.
		/// </returns>
		public static RealFunction CreateBackwardDelegate( RealFunction targetFunction )
		{
			if ( targetFunction == null )
			{
				ThrowException.ArgumentNull( "targetFunction" );
			}

			NumericalDifferentiator differentiator = new NumericalDifferentiator( targetFunction );

			return new RealFunction( differentiator.EvaluateBackward );
		}

		/// <summary>
		/// Differentiates a function using central differences.
		/// </summary>
		/// <param name="targetFunction">A real-valued function of a real variable</param>
		/// <param name="x">The value of the independent variable.</param>
		/// <returns>
		/// The derivative of <paramref name="targetFunction"/> evaluated at <paramref name="x"/>.
		/// </returns>
		public static double Derivative( RealFunction targetFunction, double x )
		{
			if ( targetFunction == null )
			{
				ThrowException.ArgumentNull( "targetFunction" );
			}

			return NumericalDifferentiation.Derivative( targetFunction, x, DifferencesDirection.Central );
		}

		/// <summary>
		/// Differentiates a function using the specified difference directions.
		/// </summary>
		/// <param name="targetFunction">A real-valued function of a real variable</param>
		/// <param name="x">The value of the independent variable.</param>
		/// <param name="direction">The directions of the differences to use.</param>
		/// <returns>
		/// The derivative of <paramref name="targetFunction"/> evaluated at <paramref name="x"/>
		/// assuming differences in <paramref name="direction"/>.
		/// </returns>
		public static double Derivative( RealFunction targetFunction, double x, DifferencesDirection direction )
		{
			if ( targetFunction == null )
			{
				ThrowException.ArgumentNull( "targetFunction" );
			}

			switch ( direction )
			{
				case DifferencesDirection.Backward:
					return NumericalDifferentiation.BackwardDerivative( targetFunction, x );
				case DifferencesDirection.Forward:
					return NumericalDifferentiation.ForwardDerivative( targetFunction, x );
				case DifferencesDirection.Central:
					return NumericalDifferentiation.CentralDerivative( targetFunction, x );
				// Unknown directions throw; the return after the throw is there only to satisfy
				// the compiler.
				default:
					ThrowException.ArgumentOutOfRange( "direction" );
					return Double.NaN;
			}
		}

		/// <summary>
		/// Differentiates a function using the specified difference directions.
		/// </summary>
		/// <param name="targetFunction">A real-valued function of a real variable</param>
		/// <param name="x">The value of the independent variable.</param>
		/// <param name="direction">The directions of the differences to use.</param>
		/// <param name="evaluationsNeeded">On return, the number of function
		/// evaluations needed is stored in <paramref name="evaluationsNeeded"/>.</param>
		/// <returns>
		/// The derivative of <paramref name="targetFunction"/> evaluated at <paramref name="x"/>
		/// assuming differences in <paramref name="direction"/>.
		/// </returns>
		public static double Derivative( RealFunction targetFunction, double x, DifferencesDirection direction,
			out int evaluationsNeeded )
		{
			if ( targetFunction == null )
			{
				ThrowException.ArgumentNull( "targetFunction" );
			}

			double error;

			switch ( direction )
			{
				case DifferencesDirection.Backward:
					return NumericalDifferentiation.BackwardDerivative( targetFunction, x, out error, out evaluationsNeeded );
				case DifferencesDirection.Forward:
					return NumericalDifferentiation.ForwardDerivative( targetFunction, x, out error, out evaluationsNeeded );
				case DifferencesDirection.Central:
					return NumericalDifferentiation.CentralDerivative( targetFunction, x, out error, out evaluationsNeeded );
				default:
					ThrowException.ArgumentOutOfRange( "direction" );
					evaluationsNeeded = 0;
					return Double.NaN;
			}
		}

		/// <summary>
		/// Returns the backward difference derivative of a real function of a real variable.
		/// </summary>
		/// <param name="targetFunction">A real-valued function of a real variable for
		/// which the derivative should be calculated.</param>
		/// <param name="x">The value of the independent variable.</param>
		/// <returns>A value awhich approximates the derivative of 
		/// <paramref name="targetFunction"/> evaluated at <paramref name="x"/>.</returns>
		public static double BackwardDerivative( RealFunction targetFunction, double x )
		{
			if ( targetFunction == null )
			{
				ThrowException.ArgumentNull( "targetFunction" );
			}

			double error;

			return NumericalDifferentiation.BackwardDerivative( targetFunction, x, out error );
		}

		/// <summary>
		/// Returns the backward difference derivative of a real function of a real variable, and
		/// an estimate of the absolute error.
		/// </summary>
		/// <param name="targetFunction">A real-valued function of a real variable for
		/// which the derivative should be calculated.</param>
		/// <param name="x">The value of the independent variable.</param>
		/// <param name="estimatedError">On return, an estimate of the absolute error of the
		/// result is stored in <paramref name="estimatedError"/>.</param>
		/// <returns>A value awhich approximates the derivative of 
		/// <paramref name="targetFunction"/> evaluated at <paramref name="x"/>.</returns>
		public static double BackwardDerivative( RealFunction targetFunction, double x, out double estimatedError )
		{
			int evaluationsNeeded;

			return NumericalDifferentiation.BackwardDerivative( targetFunction, x,
				out estimatedError, out evaluationsNeeded );
		}

		/// <summary>
		/// Returns the backward difference derivative of a real function of a real variable, and
		/// an estimate of the absolute error.
		/// </summary>
		/// <param name="targetFunction">A real-valued function of a real variable for
		/// which the derivative should be calculated.</param>
		/// <param name="x">The value of the independent variable.</param>
		/// <param name="estimatedError">On return, an estimate of the absolute error of the
		/// result is stored in <paramref name="estimatedError"/>.</param>
		/// <param name="evaluationsNeeded">On return, the number of function evaluations needed is
		/// stored in <paramref name="evaluationsNeeded"/>.</param>
		/// <returns>A value awhich approximates the derivative of 
		/// <paramref name="targetFunction"/> evaluated at <paramref name="x"/>.</returns>
		public static double BackwardDerivative( RealFunction targetFunction, double x,
			out double estimatedError, out int evaluationsNeeded )
		{
			evaluationsNeeded = 0;

			if ( targetFunction == null )
			{
				ThrowException.ArgumentNull( "targetFunction" );
			}
			int i, j;
			double h, derivative;
			double[] xx = new double[3], y = new double[3];

			// The first pass uses a fixed step of about 1.49e-8 to sample the function before the
			// real step is chosen.
			h = 1.4901161193847656e-08;

			for ( i = 0; i < 3; i++ )
			{
				// The samples lie at x - 2h, x - h and x, so none is taken to the right of x.
				xx[i] = x + ( i - 2 ) * h;
				y[i] = targetFunction( xx[i] );

				evaluationsNeeded++;
			}

			// y[2] is f(x); it is saved before the divided-difference loop overwrites y.
			derivative = y[2];

			// Divided differences are built in place; later passes have no inner iterations, so y
			// ends up holding first and second differences.
			for ( j = 1; j < 4; j++ )
			{
				for ( i = 0; i < ( 3 - j ); i++ )
				{
					y[i] = ( y[i + 1] - y[i] ) / ( xx[i + j] - xx[i] );
				}
			}

			double sum = 0;

			for ( i = 0; i < 3; i++ )
			{
				sum += y[i];
			}

			// The size of these differences stands in for the curvature. It is bounded below so
			// the next step stays finite; a zero sum would divide by zero.
			sum = Math.Abs( sum );
			if ( sum < 1.4901161193847656e-06 )
			{
				sum = 1.4901161193847656e-06;
			}

			// The step follows the square root of 1.49e-8 / (2 * sum), capped at 1.49e-6. For sum
			// = 1 this gives h of about 8.6e-5, so the cap applies.
			h = Math.Sqrt( 1.4901161193847656e-08 / ( 2 * sum ) );

			if ( h > 1.4901161193847656e-06 )
			{
				h = 1.4901161193847656e-06;
			}

			// Backward difference
			estimatedError = Math.Abs( 10 * sum * h );
			evaluationsNeeded++;

			// One more evaluation at x - h gives the backward quotient; f(x) is reused from the
			// sampling pass.
			return ( derivative - targetFunction( x - h ) ) / h;
		}

		/// <summary>
		/// Returns the forward difference derivative of a real function of a real variable.
		/// </summary>
		/// <param name="targetFunction">A real-valued function of a real variable for
		/// which the derivative should be calculated.</param>
		/// <param name="x">The value of the independent variable.</param>
		/// <returns>A value awhich approximates the derivative of 
		/// <paramref name="targetFunction"/> evaluated at <paramref name="x"/>.</returns>
		public static double ForwardDerivative( RealFunction targetFunction, double x )
		{
			if ( targetFunction == null )
			{
				ThrowException.ArgumentNull( "targetFunction" );
			}

			double error;

			return NumericalDifferentiation.ForwardDerivative( targetFunction, x, out error );
		}

		/// <summary>
		/// Returns the forward difference derivative of a real function of a real variable, and
		/// an estimate of the absolute error.
		/// </summary>
		/// <param name="targetFunction">A real-valued function of a real variable for
		/// which the derivative should be calculated.</param>
		/// <param name="x">The value of the independent variable.</param>
		/// <param name="estimatedError">On return, an estimate of the absolute error of the
		/// result is stored in <paramref name="estimatedError"/>.</param>
		/// <returns>A value awhich approximates the derivative of 
		/// <paramref name="targetFunction"/> evaluated at <paramref name="x"/>.</returns>
		public static double ForwardDerivative( RealFunction targetFunction, double x,
			out double estimatedError )
		{
			int evaluationsNeeded;

			return NumericalDifferentiation.ForwardDerivative( targetFunction, x,
				out estimatedError, out evaluationsNeeded );
		}

		/// <summary>
		/// Returns the forward difference derivative of a real function of a real variable, and
		/// an estimate of the absolute error.
		/// </summary>
		/// <param name="targetFunction">A real-valued function of a real variable for
		/// which the derivative should be calculated.</param>
		/// <param name="x">The value of the independent variable.</param>
		/// <param name="estimatedError">On return, an estimate of the absolute error of the
		/// result is stored in <paramref name="estimatedError"/>.</param>
		/// <param name="evaluationsNeeded">On return, the number of function evaluations needed is
		/// stored in <paramref name="evaluationsNeeded"/>.</param>
		/// <returns>A value awhich approximates the derivative of 
		/// <paramref name="targetFunction"/> evaluated at <paramref name="x"/>.</returns>
		public static double ForwardDerivative( RealFunction targetFunction, double x,
			out double estimatedError, out int evaluationsNeeded )
		{
			evaluationsNeeded = 0;

			if ( targetFunction == null )
			{
				ThrowException.ArgumentNull( "targetFunction" );
			}
			int i, j;
			double h;
			double[] xx = new double[3], y = new double[3];
			double derivative;

			h = 1.4901161193847656e-08;

			// Create three points, including the function at x, at increments
			// of h.
			for ( i = 0; i < 3; i++ )
			{
				// Samples at x, x + h and x + 2h, all at or to the right of x.
				xx[i] = x + i * h;

				y[i] = targetFunction.Invoke( xx[i] );

				evaluationsNeeded++;
			}

			// Yes, this captures the function at x + 0 * h.
			derivative = y[0];

			for ( j = 1; j < 4; j++ )
			{
				for ( i = 0; i < ( 3 - j ); i++ )
				{
					y[i] = ( y[i + 1] - y[i] ) / ( xx[i + j] - xx[i] );
				}
			}

			double sum = 0;

			for ( i = 0; i < 3; i++ )
			{
				sum += y[i];
			}

			sum = Math.Abs( sum );
			if ( sum < 1.4901161193847656e-06 )
			{
				sum = 1.4901161193847656e-06;
			}

			// Same step rule as the backward case: a square-root scale, capped at 1.49e-6.
			h = Math.Sqrt( 1.4901161193847656e-08 / ( 2 * sum ) );

			if ( h > 1.4901161193847656e-06 )
			{
				h = 1.4901161193847656e-06;
			}

			// Forward difference
			estimatedError = Math.Abs( 10 * sum * h );
			evaluationsNeeded++;

			return ( targetFunction.Invoke( x + h ) - derivative ) / h;
		}

		/// <summary>
		/// Returns the central difference derivative of a real function of a real variable.
		/// </summary>
		/// <param name="targetFunction">A real-valued function of a real variable for
		/// which the derivative should be calculated.</param>
		/// <param name="x">The value of the independent variable.</param>
		/// <returns>A value awhich approximates the derivative of 
		/// <paramref name="targetFunction"/> evaluated at <paramref name="x"/>.
		/// </returns>
		public static double CentralDerivative( RealFunction targetFunction, double x )
		{
			if ( targetFunction == null )
			{
				ThrowException.ArgumentNull( "targetFunction" );
			}

			double error;

			return NumericalDifferentiation.CentralDerivative( targetFunction, x, out error );
		}

		/// <summary>
		/// Returns the central difference derivative of a real function of a real variable, and
		/// an estimate of the absolute error.
		/// </summary>
		/// <param name="targetFunction">A real-valued function of a real variable for
		/// which the derivative should be calculated.</param>
		/// <param name="x">The value of the independent variable.</param>
		/// <param name="estimatedError">On return, an estimate of the absolute error of the
		/// result is stored in <paramref name="estimatedError"/>.</param>
		/// <returns>A value awhich approximates the derivative of 
		/// <paramref name="targetFunction"/> evaluated at <paramref name="x"/>.</returns>
		public static double CentralDerivative( RealFunction targetFunction, double x, out double estimatedError )
		{
			int evaluationsNeeded;
			return NumericalDifferentiation.CentralDerivative( targetFunction, x,
				out estimatedError, out evaluationsNeeded );
		}

		/// <summary>
		/// Returns the central difference derivative of a real function of a real variable, and
		/// an estimate of the absolute error.
		/// </summary>
		/// <param name="targetFunction">A real-valued function of a real variable for
		/// which the derivative should be calculated.</param>
		/// <param name="x">The value of the independent variable.</param>
		/// <param name="estimatedError">On return, an estimate of the absolute error of the
		/// result is stored in <paramref name="estimatedError"/>.</param>
		/// <param name="evaluationsNeeded">On return, the number of function evaluations needed is
		/// stored in <paramref name="evaluationsNeeded"/>.</param>
		/// <returns>A value awhich approximates the derivative of 
		/// <paramref name="targetFunction"/> evaluated at <paramref name="x"/>.</returns>
		public static double CentralDerivative( RealFunction targetFunction, double x,
			out double estimatedError, out int evaluationsNeeded )
		{
			evaluationsNeeded = 0;

			if ( targetFunction == null )
			{
				ThrowException.ArgumentNull( "targetFunction" );
			}
			int i, j;
			double h, sum;
			double[] xx = new double[4], y = new double[4];

			h = 1.4901161193847656e-08;
			for ( i = 0; i < 4; i++ )
			{
				// Four samples at x - 2h through x + h, so the higher divided differences reach
				// third order.
				xx[i] = x + ( i - 2 ) * h;
				y[i] = targetFunction.Invoke( xx[i] );

				evaluationsNeeded++;
			}

			for ( j = 1; j < 5; j++ )
				for ( i = 0; i < ( 4 - j ); i++ )
				{
					y[i] = ( y[i + 1] - y[i] ) / ( xx[i + j] - xx[i] );
				}

			sum = 0.0;
			for ( i = 0; i < 4; i++ )
			{
				sum += y[i];
			}

			sum = Math.Abs( sum );
			if ( sum < 1.4901161193847656e-06 )
			{
				sum = 1.4901161193847656e-06;
			}

			// The central step scales with the cube root because its truncation error goes as h
			// squared. The error estimate below uses h squared for the same reason.
			h = Math.Pow( 1.4901161193847656e-08 / ( 2.0 * sum ), 1.0 / 3.0 );
			if ( h > 1.4901161193847656e-06 )
			{
				h = 1.4901161193847656e-06;
			}

			// Central difference
			estimatedError = Math.Abs( 100 * sum * h * h );
			// The central quotient adds two evaluations, x + h and x - h, on top of the four
			// samples.
			evaluationsNeeded += 2;

			return ( targetFunction.Invoke( x + h ) - targetFunction.Invoke( x - h ) ) / ( 2.0 * h );
		}

		/// <summary>
		/// Creates a function that calculates the Jacobian matrix of a vector function.
		/// </summary>
		/// <param name="function">A <see cref="FastMultivariateVectorFunction"/>.</param>
		/// <returns>
		/// A <see cref="FastMultivariateMatrixFunction"/> that calculates the Jacobian matrix of
		/// <paramref name="function"/>.
		/// </returns>
		public static FastMultivariateMatrixFunction CreateJacobianDelegate( FastMultivariateVectorFunction function )
		{
			return NumericalJacobian.Create( function );
		}

		/// <summary>
		/// Creates a <see cref="FastMultivariateMatrixFunction"/> that calculates the Jacobian
		/// matrix of a collection of functions.
		/// </summary>
		/// <param name="functions">
		/// A collection of <see cref="MultivariateRealFunction"/>s.
		/// </param>
		/// <returns>
		/// A <see cref="FastMultivariateMatrixFunction"/> that calculates the Jacobian matrix of
		/// <paramref name="functions"/>.
		/// </returns>
		public static FastMultivariateMatrixFunction CreateJacobianDelegate( MultivariateRealFunction[] functions )
		{
			return NumericalJacobian.Create( FunctionFactory.RealFunctionsToFastVectorFunction( functions ) );
		}
		/// <summary>
		/// Creates a function that calculates the gradient of a multivariate function.
		/// </summary>
		/// <param name="function">
		/// A <see cref="MultivariateRealFunction"/> to calculate the gradient form.
		/// </param>
		/// <returns>
		/// A <see cref="FastMultivariateVectorFunction"/> that calculate the value of the gradient
		/// of <paramref name="function"/>.
		/// </returns>
		public static FastMultivariateVectorFunction CreateGradientDelegate( MultivariateRealFunction function )
		{
			return NumericalGradient.Create( function );
		}

		#region NumericalDifferentiator Utility Class

		sealed class NumericalDifferentiator
		{
			RealFunction f;

			public NumericalDifferentiator( RealFunction targetFunction )
			{
				f = targetFunction;
			}

			public double EvaluateCentral( double x )
			{
				return NumericalDifferentiation.CentralDerivative( f, x );
			}

			public double EvaluateForward( double x )
			{
				return NumericalDifferentiation.ForwardDerivative( f, x );
			}

			public double EvaluateBackward( double x )
			{
				return NumericalDifferentiation.BackwardDerivative( f, x );
			}
		}
		#endregion

		#region NumericalJacobian Utility Class
		/// <summary>
		/// Constructs a function that calculates the numerical Jacobian of a vector function.
		/// </summary>
		sealed class NumericalJacobian
		{
			/// <summary>
			/// Work vectors are allocated on the first call and reused, so one delegate must always
			/// be called with the same dimension and not from two threads at once.
			/// </summary>
			GeneralVector x0;
			GeneralVector f0;
			FastMultivariateVectorFunction function;

			#region Methods

			public static FastMultivariateMatrixFunction Create( FastMultivariateVectorFunction function )
			{
				return (new NumericalJacobian { function = function}).Jacobian;
			}

			Matrix Jacobian( Vector x, Matrix J )
			{
				if ( x0 == null )
				{
					x0 = new GeneralVector( x.Length );
				}
				if ( f0 == null )
				{
					f0 = new GeneralVector( J == null ? x.Length : J.RowCount );
				}
				if ( J == null )
				{
					// When no J is supplied a square matrix is allocated, so the function's output
					// length must equal the input length.
					J = new GeneralMatrix( x.Length, x.Length );
				}

				x.CopyTo( x0 );
				function( x0, f0 );

				int i = 0;

				foreach ( GeneralVector column in J.Columns )
				{
					double value = x[i];
					// The step is relative to |x[i]| but at least about 1.49e-8 in absolute size.
					double delta = 1.4901161193847656e-08 * Math.Max( 1, Math.Abs( value ) );
					if ( delta == 0 )
					{
						delta = 1.4901161193847656e-08;
					}

					x0[i] = value + delta;
					// Using the step that was actually stored, x0[i] - value, removes rounding
					// error in x + delta from the quotient.
					delta = x0[i] - value;
					function( x0, column );
					// x0[i] is put back at once, so each column perturbs just one coordinate.
					x0[i] = value;
					column.Subtract(f0);
					column.Multiply(1/delta);

					i++;
				}

				return J;
			}

			#endregion
		}
		#endregion

		#region NumericalGradient Utility Class
		sealed class NumericalGradient
		{
			// Storage for the vector to calculate
			GeneralVector vector;

			MultivariateRealFunction function;

			#region Methods

			public static FastMultivariateVectorFunction Create( MultivariateRealFunction f )
			{
				return (new NumericalGradient { function = f }).Gradient;
			}

			Vector Gradient( Vector x, Vector g )
			{
				if ( vector == null )
				{
					vector = new GeneralVector( x.Length );
				}
				if ( g == null )
				{
					g = new GeneralVector( x.Length );
				}

				// The unperturbed value is computed once and shared by all n forward differences,
				// so n + 1 evaluations are made in total.
				double value = function( x );
				x.CopyTo( vector );

				for ( int i = 0; i < x.Length; i++ )
				{
					double delta = 1.4901161193847656e-08 * Math.Max( 1, Math.Abs( x[i] ) );
					if ( delta == 0 )
					{
						delta = 1.4901161193847656e-08;
					}

					vector[i] = x[i] + delta;
					g[i] = ( function( vector ) - value ) / delta;
					// The coordinate is put back before the next one is perturbed.
					vector[i] = x[i];
				}

				return g;
			}
			#endregion
		}
		#endregion
	}
}
