/*
 * Exception type derived from lorlaVelException; every constructor funnels into the
 * (innerException, message) one. The format overloads run string.Format first, so a bad
 * placeholder throws FormatException before the exception exists.
 */
using System;

namespace lorlaVel
{
    public class BatchNotFoundException : lorlaVelException
    {
        public BatchNotFoundException(Exception innerException, string message)
            : base(innerException, message)
        { }

        public BatchNotFoundException(Exception innerException, string format, params object[] args)
            : this(innerException, string.Format(format, args))
        { }

        public BatchNotFoundException(string message)
            : this(null, message)
        { }

        public BatchNotFoundException(string format, params object[] args)
            : this(null, string.Format(format, args))
        { }
    }
}
