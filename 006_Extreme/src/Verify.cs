using System;

namespace Extreme
{
    // Argument and property-value checks: Verify.Argument throws ArgumentNullException /
    // ArgumentOutOfRangeException for method arguments, Verify.Value the same for property setters.
    internal static class Verify
    {
        internal static class Argument
        {
            public static void IsNotNull(object value, string name)
            {
                if (value == null) throw new ArgumentNullException(name);
            }

            public static void IsNotLessThan<T>(T value, T minimum, string name) where T : IComparable<T>
            {
                if (value.CompareTo(minimum) < 0) throw new ArgumentOutOfRangeException(name, value, "The value must be at least " + minimum + ".");
            }
        }

        internal static class Value
        {
            public static void IsNotNull(object value, string name) { Argument.IsNotNull(value, name); }

            public static void IsNotLessThan<T>(T value, T minimum, string name) where T : IComparable<T>
            {
                Argument.IsNotLessThan(value, minimum, name);
            }
        }
    }
}
