/*
 * Adds a LINQ extension that keeps only the items matching every predicate in a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace System.Linq
{
    public static class Collection
    {
        public static IEnumerable<T> WhereAll<T>(this IEnumerable<T> collection, IEnumerable<Func<T,bool>> func)
        {
            foreach (var f in func) {
                // The chained Where calls are deferred, and an empty list returns collection as
                // is.
                collection = collection.Where(f);
            }
            return collection;
        }
    }
}
