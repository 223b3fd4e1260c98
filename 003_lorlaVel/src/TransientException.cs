/*
 * Exception for a failure that may succeed on retry; ExceptionUtils.IsTransient recognizes it
 * directly or as an inner exception. Constructors chain like the other lorlaVelException types.
 */
using System;

namespace lorlaVel
{
    public class TransientException : lorlaVelException
    {
        public TransientException(Exception innerException, string message)
            : base(innerException, message)
        { }

        public TransientException(Exception innerException, string format, params object[] args)
            : this(innerException, string.Format(format, args))
        { }

        public TransientException(string message)
            : this(null, message)
        { }

        public TransientException(string format, params object[] args)
            : this(null, string.Format(format, args))
        { }
    }
}
