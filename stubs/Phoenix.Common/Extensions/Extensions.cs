// Stand-in for Dranetia.Phoenix.Common.Extensions (the maker's shared WPF library).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class StringExtensions
    {
        public static bool HasValue(this string value) => !string.IsNullOrEmpty(value);
    }

    public static class EnumExtensions
    {
        /// <summary>
        ///     The value's [Description], or null when it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttributes(typeof(DescriptionAttribute), false)
                .Cast<DescriptionAttribute>()
                .FirstOrDefault()?.Description;
        }

        /// <summary>
        ///     The key under which a resource manager holds the value's text: type name and value name.
        /// </summary>
        public static string GetResourceManagerKey(this Enum value) => $"{value.GetType().Name}_{value}";
    }

    public static class CollectionAddRangeExtensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }
    }
}

namespace Dranetia.Phoenix.Common.Extensions.CollectionExtensions
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }
    }
}
