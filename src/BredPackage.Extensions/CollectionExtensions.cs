/*
 * Adds an item to any collection and returns that same item, so callers can keep using it.
 */
using System.Collections.Generic;

namespace BredPackage.Extensions
{
    public static class CollectionExtensions
    {
        public static T AddItem<T>(this ICollection<T> collection, T item)
        {
            collection.Add(item);

            return item;
        }
    }
}
