/*
 * A distinct exception type that callers can catch apart from other exceptions. It adds no members
 * of its own and offers the usual constructors: none, a message, or a message with an inner
 * exception.
 */
using System;
using System.Runtime.Serialization;

namespace ZalmeVan.FocusNet.CustomExceptions
{
    [Serializable]
    public class ConnectionAttemptFailedError : Exception
    {
        public ConnectionAttemptFailedError()
        {
        }

        public ConnectionAttemptFailedError(string message) : base(message)
        {
        }

        public ConnectionAttemptFailedError(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets serialization rebuild the exception from SerializationInfo, which the Serializable
        /// attribute on the class relies on.
        /// </summary>
        protected ConnectionAttemptFailedError(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
