/*
 * Wraps the native runtime's initialize and terminate calls in static methods that return 0 on
 * success, or print any thrown exception to the console and return 1.
 */
using System;
using System.Runtime.CompilerServices;


namespace Extreme.Mathematics.Internal
{
	/// <summary>
	/// Contains methods that initialize and terminate the kernel libraries.
	/// </summary>
	public sealed class ManagedWrapper
	{
		private ManagedWrapper()
		{
		}


		#region Global page

		public static int minitialize()
		{
			int result = 0;
			try
			{
				global::Module.__crt_dll_initialize();
			}
			catch (Exception ex)
			{
                System.Console.WriteLine("{0}", ex);
				// Failure is reported only through this code; the exception is swallowed once
				// printed.
				result = 1;
			}
			return result;
		}

		public static int mterminate()
		{
			int result = 0;
			try
			{
				global::Module.__crt_dll_terminate();
			}
			catch (Exception ex)
			{
                System.Console.WriteLine("{0}", ex);
				result = 1;
			}
			return result;
		}

		#endregion // Global page
	}
}
