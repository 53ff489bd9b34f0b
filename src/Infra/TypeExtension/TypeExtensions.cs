using System;
using System.Collections.Generic;

namespace Infra.TypeExtension
{
    public static class TypeExtensions
    {
        public static int ToInt(this object value)
        {
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// Parses the value's text, for example "00:10:00" as ten minutes.
        /// </summary>
        public static TimeSpan ToTimeSpan(this object value)
        {
            return TimeSpan.Parse(value.ToString());
        }

        public static string FromList(this List<string> items, string separator)
        {
            return string.Join(separator, items);
        }

        /// <summary>
        /// The text cut to at most maxLength characters; shorter text is returned unchanged.
        /// </summary>
        public static string Truncate(this string value, int maxLength)
        {
            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }

        public static string LimitLength(this string value, int maxLength)
        {
            return value.Truncate(maxLength);
        }

        public static string Formatted(this int? value)
        {
            return value.HasValue ? value.Value.ToString("N0") : string.Empty;
        }

        public static string Formatted(this decimal? value)
        {
            return value.HasValue ? value.Value.ToString("N2") : string.Empty;
        }
    }
}
