using System;

namespace lorlaVel.Utilities
{
    /// <summary>
    /// Class StringExtensions of extension methods on System.String
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Attempts to convert the value to a nullable int.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>System.Nullable&lt;System.Int32&gt;.</returns>
        public static int? TryParseAsInt32(this String value)
        {
            // int.TryParse uses the current culture and integer style; null, empty,
            // whitespace-padded beyond allowed, decimal or out-of-range text all fail.
            int i;
            // A failed parse yields null rather than zero, so callers can tell "0" from unparsable
            // input.
            if (!int.TryParse(value, out i))
                return null;
            return i;
        }

        /// <summary>
        /// Attempts to convert the value to an int.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="default">The value returned when the conversion fails.</param>
        /// <returns>System.Int32.</returns>
        public static int TryParseAsInt32(this string value, int @default)
        {
            // Delegates to the nullable overload so both share one parsing rule; "abc" with
            // default 5 returns 5.
            var i = TryParseAsInt32(value);
            return i ?? @default;
        }
    }
}
