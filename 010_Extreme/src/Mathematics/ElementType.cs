using System;
using System.Collections;
using System.Collections.Generic;

using Extreme.Mathematics;
using Extreme;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Contains information about the element type of a <see cref="Vector{T}"/>.
    /// </summary>
    /// <typeparam name="T">The element type to store information about.</typeparam>
    public static class ElementType<T>
    {
        /// <summary>
        /// Indicates if the element type has a value to represent a missing value.
        /// </summary>
        public static readonly bool HasMissingValueRepresentation = ElementTypeHasMissingValueRepresentation();

        /// <summary>
        /// Gets the representation of a missing value for the type specified by <typeparamref name="T"/>.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This field is <b>always</b> readonly. Even for value types for which no such representation exists.
        /// </para>
        /// <para>
        /// For floating point types, the is <see cref="Double.NaN"/> or <see cref="Single.NaN"/>,
        /// respectively. For signed integer types, it is <see cref="Int32.MinValue"/> or <see cref="Int64.MinValue"/>,
        /// respectively. For reference types and nullable types, it is the null value.
        /// If no suitable representation can be found, the default value of the type is used.
        /// </para>
        /// </remarks>
        public static readonly T MissingValue = GetMissingValue();

        /// <summary>
        /// Evaluated once per T when the static fields initialize; reflection runs only for Complex
        /// types.
        /// </summary>
        private static T GetMissingValue()
        {
            // Reference types, including string, use null.
            if (!typeof(T).IsValueType)
            {
                return default(T);
            }

            if (typeof(T) == typeof(double))
            {
                return (T)(object)Double.NaN;
            }

            if (typeof(T) == typeof(float))
            {
                return (T)(object)Single.NaN;
            }

            if (typeof(T) == typeof(int))
            {
                return (T)(object)Int32.MinValue;
            }

            if (typeof(T) == typeof(long))
            {
                return (T)(object)Int64.MinValue;
            }

            // Decimal uses MinValue, although the documentation above does not list it.
            if (typeof(T) == typeof(decimal))
            {
                return (T)(object)Decimal.MinValue;
            }

            // Nullable types use null; Complex of U uses a value whose real and imaginary parts
            // are both U's NaN as given by Operations.
            if (typeof(T).IsGenericType)
            {
                var genericTypeDefinition = typeof(T).GetGenericTypeDefinition();
                if (genericTypeDefinition == typeof(Nullable<>))
                {
                    return default(T);
                }

                if (genericTypeDefinition == typeof(Complex<>))
                {
                    var underlyingType = typeof(T).GetGenericArguments()[0];
                    var nanValue = typeof(Operations<>)
                        .MakeGenericType(new Type[] { underlyingType })
                        .GetProperty("NaN")
                        .GetGetMethod()
                        .Invoke(null, null);
                    return (T)Activator.CreateInstance(typeof(T), nanValue, nanValue);
                }
            }
            // Other value types, such as bool, short or byte, fall back to their default, so a
            // zero can stand for missing.
            return default(T);
        }

        /// <summary>
        /// Every type except bool reports a representation, even those that fell back to default
        /// above.
        /// </summary>
        private static bool ElementTypeHasMissingValueRepresentation()
        {
            // Only boolean doesn't have it.
            return (typeof(T) != typeof(Boolean));
        }

        #region Ordering support

        /// <summary>
        /// Indicates if elements of this type are ordered.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if elements of this type are ordered; otherwise,
        /// <see langword="false"/>.
        /// </value>
        /// <remarks>
        /// <para>
        /// If this is <see langword="true"/>, objects of the type <typeparamref name="T"/>
        /// are ordered, which means that the relational operators (&lt;, &lt;=, &gt; and
        /// &gt;=) are defined for these objects. An example is any floating point numeric
        /// type.
        /// </para>
        /// <para>
        /// For those types where this is relation is defined, the <see cref="Comparer"/>
        /// field provides an object that implements <see cref="IComparer{T}"/> to perform
        /// comparison operations.
        /// </para>
        /// <para>
        /// If this is <see langword="false"/>, the relational operators are not defined.
        /// A typical example is the <see cref="Complex{T}"/> type.
        /// </para>
        /// </remarks>
        public static readonly bool IsOrdered = IsOrderedType();

        /// <summary>
        /// True for types implementing either comparison interface; the non-generic one is checked
        /// first.
        /// </summary>
        private static bool IsOrderedType()
        {
            if (typeof(IComparable).IsAssignableFrom(typeof(T)))
            {
                return true;
            }

            if (typeof(IComparable<T>).IsAssignableFrom(typeof(T)))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Gets an object that implements <see cref="IComparer{T}"/> to compare two
        /// objects of the type <typeparamref name="T"/>.
        /// </summary>
        public static readonly System.Collections.Generic.IComparer<T> Comparer = GetComparer();

        /// <summary>
        /// Strings use ordinal comparison so ordering does not depend on the current culture.
        /// </summary>
        private static System.Collections.Generic.IComparer<T> GetComparer()
        {
            // Special case for strings: we use ordinal comparison
            if (typeof(T) == typeof(String))
            {
                return (System.Collections.Generic.IComparer<T>)StringComparer.Ordinal;
            }
            return System.Collections.Generic.Comparer<T>.Default;
        }

        /// <summary>
        /// Gets an object that implements <see cref="IEqualityComparer{T}"/> to compare two
        /// objects of the type <typeparamref name="T"/>.
        /// </summary>
        public static readonly IEqualityComparer<T> EqualityComparer = GetEqualityComparer();
        
        /// <summary>
        /// Matches the ordinal comparer above, so equality and ordering agree for strings.
        /// </summary>
        private static IEqualityComparer<T> GetEqualityComparer()
        {
            // Special case for strings: we use ordinal comparison
            if (typeof(T) == typeof(String))
            {
                return (IEqualityComparer<T>)StringComparer.Ordinal;
            }
            return System.Collections.Generic.EqualityComparer<T>.Default;
        }
        #endregion
    }
}
