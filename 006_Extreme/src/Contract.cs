using System;
using System.Diagnostics;

namespace Extreme
{
    /// <summary>Argument and state checks of the library's methods.</summary>
    internal static partial class Contract
    {
        public static void Ensure<TException>(bool condition, string paramName) where TException : Exception
        {
            if (!condition)
                throw (TException)Activator.CreateInstance(typeof(TException), paramName);
        }

        public static void NotNull(object value, string paramName)
        {
            if (value == null)
                throw new ArgumentNullException(paramName);
        }

        public static void RequiresArgumentNotNull(object value, string paramName) { NotNull(value, paramName); }

        /// <summary>An object that is gone (null) can no longer be used.</summary>
        public static void EnsureNotDisposed(object value, string name = null)
        {
            if (value == null)
                throw new ObjectDisposedException(name);
        }

        internal static void O(object value, string name) { EnsureNotDisposed(value, name); }

        /// <summary>Checked only in builds with contracts enabled, like the framework's contracts.</summary>
        [Conditional("CONTRACTS_FULL")]
        public static void Requires(bool condition)
        {
            if (!condition)
                throw new ArgumentException("Precondition failed.");
        }
    }

    internal static partial class IndexTools
    {
        /// <summary>Finds value among values[start] to values[start + count - 1].</summary>
        public static bool TryFindIndex(int[] values, int start, int count, int value, out int index)
        {
            index = count > 0 ? Array.IndexOf(values, value, start, count) : -1;
            return index >= 0;
        }
    }
}
