/*
 * Exception for a value that clashes with a unique property, with the field given in FieldCode.
 * The format overloads apply string.Format before chaining, and a call is bound to them only when
 * at least one argument follows the message.
 */
using System;

namespace lorlaVel
{
    public class UniquePropertyException : lorlaVelException
    {
        public string FieldCode { get; set; }

        public UniquePropertyException(string fieldCode, string msg)
                  : base(msg)
        {
            FieldCode = fieldCode;
        }

        public UniquePropertyException(string fieldCode, Exception innerException, string msg)
                  : base(innerException, msg)
        {
            FieldCode = fieldCode;
        }

        public UniquePropertyException(string fieldCode, string msg, params object[] args)
           : this(fieldCode, string.Format(msg, args))
        {
        }

        public UniquePropertyException(string fieldCode, Exception innerException, string msg, params object[] args)
           : this(fieldCode, innerException, string.Format(msg, args))
        {
        }
    }
}
