/*
 * Exception for an exceeded quota, which ExceptionUtils.IsTransient counts as transient.
 * Constructors chain to (innerException, message), and the format overloads apply string.Format
 * first.
 */
using System;

namespace lorlaVel
{
    public class QuotaExceededException : lorlaVelException
    {
        public QuotaExceededException(Exception innerException, string message)
            : base(innerException, message)
        { }

        public QuotaExceededException(Exception innerException, string format, params object[] args)
            : this(innerException, string.Format(format, args))
        { }

        public QuotaExceededException(string message)
            : this(null, message)
        { }

        public QuotaExceededException(string format, params object[] args)
            : this(null, string.Format(format, args))
        { }
    }
}
