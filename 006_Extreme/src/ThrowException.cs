/*
 * Throws the library's standard argument and state exceptions from one place. Each helper always
 * throws and never returns, but the compiler cannot see that, so callers that return a value still
 * need a statement after the call, as the differentiation switch does with its Double.NaN return.
 */
using System;
using System.Text;
using Extreme.Mathematics;

namespace Extreme
{
	static class ThrowException
	{
		public static void ArgumentOutOfRange( string parameter )
		{
			throw new ArgumentOutOfRangeException( parameter );
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1062" )]
		public static void ArgumentNull( string parameter )
		{
			throw new ArgumentNullException( parameter );
		}
		
		public static void InvalidOperation( string message )
		{
			throw new InvalidOperationException( message );
		}

		public static void InvalidOperation()
		{
			throw new InvalidOperationException();
		}

		public static void LengthMismatch( string paramName )
		{
			// Reports that the named parameter's length does not match the expected length.
			throw new DimensionMismatchException( DimensionType.Length, paramName, DimensionType.Length );
		}

		public static void LengthMismatch( string paramName, string paramName2 )
		{
			throw new DimensionMismatchException( DimensionType.Length, paramName, DimensionType.Length, paramName2 );
		}


		public static void SampleNotSpecified()
		{
			// The message text is looked up in the library's resources rather than written inline.
			throw new InvalidOperationException( Resources.GetString( "testOneNoSample" ) );
		}

	}
}
