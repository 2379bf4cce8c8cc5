/*
 * Swaps the first element equal to oldItem for oldItem's own Copy, returning a new list and
 * leaving the original unchanged.
 */
using LorsaLix.Dtos;
using System.Collections.Immutable;

namespace CylaTo.Module
{
    public static class ImmutableCollectionsExtensions
    {
        public static ImmutableList<T> ReplaceWithCopy<T>(this ImmutableList<T> collection, T oldItem) where T : AbstractCopy<T>
        {
            return collection.Replace(oldItem, oldItem.Copy());
        }
    }
}
