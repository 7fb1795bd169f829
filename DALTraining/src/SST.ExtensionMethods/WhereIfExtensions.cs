using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace SST.ExtensionMethods
{
    /// <summary>
    /// Applies a filter only when its condition holds, so optional search fields chain.
    /// </summary>
    public static class WhereIfExtensions
    {
        public static IQueryable<T> WhereIf<T>(this IQueryable<T> source, bool condition, Expression<Func<T, bool>> predicate)
            => condition ? source.Where(predicate) : source;

        public static IEnumerable<T> WhereIf<T>(this IEnumerable<T> source, bool condition, Func<T, bool> predicate)
            => condition ? source.Where(predicate) : source;
    }
}
