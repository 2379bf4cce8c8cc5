using System;
using System.Linq;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;

namespace Extreme
{
    internal static partial class WE
    {
        /// <summary>Returns an array of <paramref name="count"/> elements computed by <paramref name="f"/>.</summary>
        internal static T[] O<T>(int count, Func<int, T> f)
        {
            var result = new T[count];
            for (int i = 0; i < count; i++) result[i] = f(i);
            return result;
        }

        /// <summary>Returns the indexes 0, 1, ..., <paramref name="count"/> - 1.</summary>
        internal static int[] O(int count) => O(count, i => i);
    }

    /// <summary>Type tests.</summary>
    internal static class JU
    {
        /// <summary>Returns whether values of the type are numbers.</summary>
        internal static bool AB(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    return true;
            }
            return false;
        }
    }

    /// <summary>Checks on arrays of positions.</summary>
    internal static class ArrayExtensions
    {
        /// <summary>Throws unless every value lies in [<paramref name="lowerBound"/>, <paramref name="upperBound"/>).</summary>
        internal static void CheckInterval(int[] values, int lowerBound, int upperBound)
        {
            foreach (int value in values)
                if (value < lowerBound || value >= upperBound) throw new ArgumentOutOfRangeException("values");
        }
    }

    internal static class ModelTermCollectionExpansions
    {
        /// <summary>Expands the terms to numerical columns: categorical terms become dummy columns, unless
        /// absolute encoding keeps each as one column of level indexes.</summary>
        internal static ModelTerm ExpandToNumerical(this ModelTermCollection terms, bool fullDummyEncoding, bool absoluteEncoding)
        {
            return terms.Expand(!absoluteEncoding, fullDummyEncoding);
        }

        internal static ModelTerm ExpandToCategorical(this ModelTermCollection terms)
        {
            return terms.ExpandToCategoricalTerms();
        }

        /// <summary>The names of the terms (without the constant when <paramref name="excludeConstant"/> is set).</summary>
        internal static Index<string> GetIndex(this ModelTermCollection terms, bool excludeConstant)
        {
            return Index.Create(terms.Where(t => !excludeConstant || t.Kind != ModelTermKind.Constant).Select(t => t.ToString()));
        }

        /// <summary>The columns (variables) the term uses, as a collection.</summary>
        internal static ModelTermCollection ListUsedTerms(this ModelTerm term)
        {
            return new ModelTermCollection(term.Columns, false);
        }
    }
}
