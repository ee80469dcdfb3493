/*
 * Exception for an out-of-range id; every constructor leaves the parameter name null, so Message
 * carries only the given text.
 */
using System;

namespace NationalInstruments.WSN.Exceptions
{
    public class InvalidIdException : ArgumentOutOfRangeException
    {
        public InvalidIdException()
            : base()
        { }

        public InvalidIdException(string message)
            : base(null, message)
        { }

        public InvalidIdException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
