// Stand-in for ServiceStack.Common EnumerableExtensions: Map over sequences.
using System;
using System.Collections.Generic;

namespace ServiceStack
{
    public static class EnumerableExtensions
    {
        public static List<To> Map<To, From>(this IEnumerable<From> items, Func<From, To> converter)
        {
            var list = new List<To>();
            if (items == null) return list;
            foreach (var item in items) list.Add(converter(item));
            return list;
        }
    }
}
