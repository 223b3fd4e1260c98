/*
 * Argument and state checks that exist only in DEBUG builds. Conditional removes each call, along
 * with the evaluation of its arguments, when DEBUG is not defined, so release behavior must not
 * depend on them. DebuggerStepThrough keeps the debugger from stepping into them.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace lorlaVel.Utilities
{
    public static class DebugGuard
    {
        [DebuggerStepThrough]
        [Conditional("DEBUG")]
        public static void NotNull(object value, string parameter)
        {
            if (value == null)
            {
                throw new ArgumentNullException(parameter, string.Format("Parameter '{0}' cannot be null.", (object)parameter));
            }
        }

        [DebuggerStepThrough]
        [Conditional("DEBUG")]
        public static void NotNullOrWhitespace(string value, string parameter)
        {
            if (value.Trim().Length == 0)
            {
                throw new ArgumentException(string.Format("Parameter '{0}' cannot be null.", (object)parameter), parameter);
            }
        }

        [DebuggerStepThrough]
        [Conditional("DEBUG")]
        public static void Assert(bool value, string message = null, [CallerMemberName] string caller = "", [CallerLineNumber] int lineNumber = 0)
        {
            if(value == false)
            throw new Exception(string.Format("{0} Caller: {1}, Line: {2}", message ?? "Assertion failed", caller, lineNumber));
        }

        [DebuggerStepThrough]
        [Conditional("DEBUG")]
        public static void Fail(string message = null, [CallerMemberName] string caller = "", [CallerLineNumber] int lineNumber = 0)
        {
             throw new Exception(string.Format("{0} Caller: {1}, Line: {2}", message ?? "Failure", caller, lineNumber));
        }
    }
}
