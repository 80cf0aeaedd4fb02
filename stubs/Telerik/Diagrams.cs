// Stand-in for Telerik UI for WPF (not served): the collection extensions ConfigEditView takes from the
// Telerik.Windows.Diagrams.Core namespace.
using System;
using System.Collections.Generic;

namespace Telerik.Windows.Diagrams.Core
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        /// <summary>
        /// Adds nothing when items is null.
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items ?? Array.Empty<T>())
                collection.Add(item);
        }
    }
}
