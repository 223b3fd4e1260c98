/*
 * String-to-enum parsing: nullable and default-returning wrappers around Enum.TryParse, plus
 * lenient forms that ignore case and retry with underscores removed.
 */
using System;

namespace lorlaVel.Utilities
{
    public static class EnumExtensions
    {
        public static TEnum? TryParse<TEnum>(this string value) where TEnum : struct
        {
            // Case-sensitive; a null or unknown string gives null. Enum.TryParse also accepts
            // numeric text, so "7" succeeds even when no member has that value.
            if (!Enum.TryParse<TEnum>(value, out var result)) return null;
            return result;
        }

        public static TEnum TryParse<TEnum>(this string value, TEnum @default)
           where TEnum : struct
        {
            var val = TryParse<TEnum>(value);
            return val.GetValueOrDefault(@default);
        }

        public static object ParseLenient(Type enumType, string value)
        {
            try
            {
                return Enum.Parse(enumType, value, ignoreCase: true);
            }
            catch (ArgumentException)
                when(value != null && value.IndexOf('_') >= 0)
            {
                // Reached only when the first parse failed and the text contains an underscore, so
                // "Some_Value" is retried as "SomeValue"; a second failure propagates, as does a
                // failure on null input.
                return Enum.Parse(enumType, value.Replace("_", string.Empty), ignoreCase: true);
            }
        }

        /// <summary>
        /// Follows the same two steps as ParseLenient without throwing; when it returns false,
        /// result holds the enum's default value.
        /// </summary>
        public static bool TryParseLenient<TEnum>(string value, out TEnum result)
        where TEnum : struct
        {
            if (Enum.TryParse<TEnum>(value, ignoreCase: true, out result))
            {
                return true;
            }

            if (value != null && value.IndexOf('_') >= 0)
            {
                return Enum.TryParse<TEnum>(value.Replace("_", string.Empty), ignoreCase: true, out result);
            }

            return false;
        }
    }
}
