/*
 * Gives List<T> an AddItem extension that appends an item and hands that item back, so it can be
 * added and used in one expression.
 */
using System.Collections.Generic;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    static class ListExtension
    {
        /// <summary>
        ///  Somewhat safe way to Add an Item to List
        ///  Added this calledd this method to enable adding item to list and commuting it back
        ///  THIS IS NOT THREAD SAFE!!!!!!!!
        ///  See http://stackoverflow.com/questions/12587502/thread-safe-list-returning-of-newly-added-item
        /// </summary>
        public static T AddItem<T>(this List<T> list, T item)
        {
            list.Add(item);
            // Returns the argument that was passed in rather than reading it back from the list.
            return item;
        }
    }
}
