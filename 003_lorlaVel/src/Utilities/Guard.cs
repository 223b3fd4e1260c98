/*
 * Argument checks that return quietly when the value passes and otherwise throw, using the
 * caller's message or, when none is given, a default built from the parameter name. Null fails
 * with ArgumentNullException and every other check fails with ArgumentException, whose
 * constructors take the name and the message in opposite orders. The int and decimal overloads
 * mirror each other. The combined checks call the single ones in turn, so one message covers
 * whichever check fails. Each method carries DebuggerStepThrough, so the debugger steps over it
 * rather than into it.
 */
using System;
using System.Diagnostics;

namespace lorlaVel.Utilities
{
    public static class Guard
    {
        [DebuggerStepThrough]
        public static void NotNull(object? value, string parameter, string? message = null)
        {
            // Any non-null object passes, including an empty string or a default struct boxed into
            // object.
            if (value != null)
            {
                return;
            }

            if (message == null)
            {
                message = $"Parameter '{parameter}' cannot be null.";
            }

            throw new ArgumentNullException(parameter, message);
        }

        [DebuggerStepThrough]
        public static void NotNullOrWhitespace(string? value, string parameter, string? message = null)
        {
            // A null value fails here with ArgumentNullException, carrying the custom message if
            // one was given; the null-forgiving operator below relies on this having returned.
            NotNull(value, parameter, message);

            // Trim strips whitespace at both ends, so a string of three spaces has length 0 and
            // fails, while " a " passes.
            if (value!.Trim().Length != 0)
            {
                return;
            }

            if (message == null)
            {
                message = $"Parameter '{parameter}' cannot be empty.";
            }

            throw new ArgumentException(message, parameter);
        }

        [DebuggerStepThrough]
        public static void NotZero(int value, string parameter, string? message = null)
        {
            if (value != 0)
            {
                return;
            }

            if (message == null)
            {
                message = $"Parameter '{parameter}' cannot be zero.";
            }

            throw new ArgumentException(message, parameter);
        }

        [DebuggerStepThrough]
        public static void NotNegative(int value, string parameter, string? message = null)
        {
            // Zero counts as non-negative and passes; only values below 0 throw.
            if (value >= 0)
            {
                return;
            }

            if (message == null)
            {
                message = $"Parameter '{parameter}' cannot be negative.";
            }

            throw new ArgumentException(message, parameter);
        }

        [DebuggerStepThrough]
        public static void NotZeroOrNegative(int value, string parameter, string? message = null)
        {
            // Zero is checked first, so 0 reports the zero message; -3 passes this check and fails
            // the negative one, and 5 passes both.
            NotZero(value, parameter, message);
            NotNegative(value, parameter, message);
        }

        [DebuggerStepThrough]
        public static void LessThan(int value, int comparisonValue, string parameter, string? message = null)
        {
            // The comparison is strict: LessThan(10, 10, ...) throws, while LessThan(9, 10, ...)
            // returns.
            if (value < comparisonValue)
            {
                return;
            }

            if (message == null)
            {
                message = $"Parameter '{parameter}' cannot great than or equal to {comparisonValue}.";
            }

            throw new ArgumentException(message, parameter);
        }

        [DebuggerStepThrough]
        public static void IsZero(int value, string parameter, string? message = null)
        {
            // This is the inverse of NotZero: any nonzero value, positive or negative, throws.
            if (value == 0)
            {
                return;
            }

            if (message == null)
            {
                message = $"Parameter '{parameter}' must be zero.";
            }

            throw new ArgumentException(message, parameter);
        }

        [DebuggerStepThrough]
        public static void NotZero(decimal value, string parameter, string? message = null)
        {
            // Decimal equality ignores scale, so 0.00m equals decimal.Zero and is rejected just
            // like 0m.
            if (value != decimal.Zero)
            {
                return;
            }

            if (message == null)
            {
                message = $"Parameter '{parameter}' cannot be zero.";
            }

            throw new ArgumentException(message, parameter);
        }

        [DebuggerStepThrough]
        public static void NotNegative(decimal value, string parameter, string? message = null)
        {
            if (value >= decimal.Zero)
            {
                return;
            }

            if (message == null)
            {
                message = $"Parameter '{parameter}' cannot be negative.";
            }

            throw new ArgumentException(message, parameter);
        }

        [DebuggerStepThrough]
        public static void NotZeroOrNegative(decimal value, string parameter, string? message = null)
        {
            // The order matches the int overload: zero is checked before negative, with one shared
            // message.
            NotZero(value, parameter, message);
            NotNegative(value, parameter, message);
        }

        [DebuggerStepThrough]
        public static void LessThan(decimal value, decimal comparisonValue, string parameter,
            string? message = null)
        {
            if (value < comparisonValue)
            {
                return;
            }

            if (message == null)
            {
                message = $"Parameter '{parameter}' cannot great than or equal to {comparisonValue}.";
            }

            throw new ArgumentException(message, parameter);
        }

        [DebuggerStepThrough]
        public static void IsZero(decimal value, string parameter, string? message = null)
        {
            if (value == decimal.Zero)
            {
                return;
            }

            if (message == null)
            {
                message = $"Parameter '{parameter}' must be zero.";
            }

            throw new ArgumentException(message, parameter);
        }

        [DebuggerStepThrough]
        public static void NotEmpty(Guid key, string parameter, string? message = null)
        {
            // Whether the key counts as empty is decided by IsEmpty; a true result throws.
            if (!key.IsEmpty())
            {
                return;
            }

            if (message == null)
            {
                message = $"Parameter '{parameter}' cannot be empty.";
            }

            throw new ArgumentException(message, parameter);
        }

        [DebuggerStepThrough]
        public static void IsTrue(bool value, string parameter, string? message = null)
        {
            // Lets callers state any condition as a bool, for example IsTrue(count <= max, ...),
            // and report it against the given parameter name.
            if (value)
            {
                return;
            }

            if (message == null)
            {
                message = $"Parameter '{parameter}' must be true.";
            }

            throw new ArgumentException(message, parameter);
        }
    }
}
