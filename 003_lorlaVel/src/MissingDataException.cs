/*
 * Exception that names, through FieldCode, the field whose data is missing; every constructor ends
 * in the three-argument one.
 */
using System;

namespace lorlaVel
{
    public class MissingDataException : lorlaVelException
    {
        public string FieldCode { get; set; }

        public MissingDataException(string fieldCode, Exception innerException, string msg)
                  : base(innerException, msg)
        {
            FieldCode = fieldCode;
        }
        public MissingDataException(string msg
                       )
           : this(null, null, msg)
        {
        }

        /// <summary>
        /// Two string arguments bind here rather than to the params overload, so new
        /// MissingDataException("a", "b") sets FieldCode to "a" and the message to "b", with no
        /// formatting.
        /// </summary>
        public MissingDataException(string fieldCode, string msg)
           : this(fieldCode, null, msg)
        {
        }

        public MissingDataException(string msg, params object[] args)
           : this(null, null, string.Format(msg, args))
        {
        }

        public MissingDataException(string fieldCode, string msg, params object[] args)
           : this(fieldCode, null, string.Format(msg, args))
        {
        }
    }
}
