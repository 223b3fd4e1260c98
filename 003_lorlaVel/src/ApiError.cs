/*
 * Carries one error for an API caller: a context key, a message and a list of error strings. Both
 * constructors start ErrorList as an empty list.
 */
using System.Collections.Generic;

namespace lorlaVel
{
    public class ApiError
    {
        public string ContextKey { get; set; }
        public string Message { get; set; }
        public ICollection<string> ErrorList { get; set; }

        public ApiError()
        {
            ErrorList = new List<string>();
        }

        public ApiError(string contextKey, string message)
        {
            ErrorList = new List<string>();
            ContextKey = contextKey;
            Message = message;
        }
    }
}
