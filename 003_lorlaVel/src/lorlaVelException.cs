/*
 * Base exception for the project, derived from ApplicationException. The params overloads apply
 * string.Format; a plain message with no arguments binds to the non-formatting overloads, so
 * braces in it stay literal.
 */
using System;

namespace lorlaVel
{
    public class lorlaVelException : ApplicationException
    {
        public lorlaVelException(string msg)
            : this(null, msg)
        {
        }

        public lorlaVelException(Exception innerException, string msg)
            : base(msg, innerException)
        {
        }

        public lorlaVelException(string msg, params object[] args)
            : this(string.Format(msg, args))
        {
        }

        public lorlaVelException(Exception innerException, string msg, params object[] args)
            : this(innerException, string.Format(msg, args))
        {
        }
    }
}
