using System;

namespace NationalInstruments.WSN.Exceptions
{
    /// <summary>
    /// This one derives from Exception, while the other two below derive from
    /// ArgumentOutOfRangeException. A catch for ArgumentException therefore takes the name and
    /// channel errors but not this one.
    /// </summary>
    public class InvalidSerialNumberException : Exception
    {
        public InvalidSerialNumberException()
            : base()
        { }

        public InvalidSerialNumberException(string message)
            : base(message)
        { }

        public InvalidSerialNumberException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }

    public class InvalidNameException : ArgumentOutOfRangeException
    {
        public InvalidNameException()
            : base()
        { }

        /// <summary>
        /// ArgumentOutOfRangeException treats a single string as the parameter name, so the string
        /// is passed as the message, with no parameter name.
        /// </summary>
        public InvalidNameException(string message)
            : base(null, message)
        { }

        public InvalidNameException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }

    public class ZigbeeChannelOutOfRangeException : ArgumentOutOfRangeException
    {
        public ZigbeeChannelOutOfRangeException()
            : base()
        { }

        /// <summary>
        /// As with InvalidNameException, a single string becomes Message, not ParamName.
        /// </summary>
        public ZigbeeChannelOutOfRangeException(string message)
            : base(null, message)
        { }

        public ZigbeeChannelOutOfRangeException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
