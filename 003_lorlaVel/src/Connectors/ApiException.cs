using System.Net;

namespace lorlaVel.Connectors
{
    /// <summary>
    /// A failed service call: the error code of the reply envelope, or "HttpError" with the HTTP
    /// status, and the service's message.
    /// </summary>
    public class ApiException : lorlaVelException
    {
        public ApiException(string code, string message)
            : base(message)
        {
            Code = code;
        }

        public ApiException(string code, string message, string context)
            : this(code, message)
        {
        }

        public ApiException(HttpStatusCode statusCode, string code, string message)
            : this(code, message)
        {
        }

        public string Code { get; private set; }
    }
}
