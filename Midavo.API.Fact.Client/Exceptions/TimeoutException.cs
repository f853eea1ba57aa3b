/*
 * Represents a timeout from the API: each constructor hands ApiException the fixed code 10000 and
 * the Timeout category, which an Error built from it copies.
 */
using System;

namespace Midavo.API.Fact.Client.Exceptions
{
    /// <summary>
    /// Code 10000 marks a timeout.
    /// </summary>
    public class TimeoutException : ApiException {
        private const string _ErrorCode = "10000";
        private const ErrorType _ErrorType = ErrorType.Timeout;

        public TimeoutException() : base(_ErrorCode, _ErrorType)
        {
        }

        public TimeoutException(string message) : base(_ErrorCode, _ErrorType, message)
        {
        }

        /// <summary>
        /// The inner exception carries the underlying cause.
        /// </summary>
        public TimeoutException(string message, Exception inner) : base(_ErrorCode, _ErrorType, message, inner)
        {
        }

    }
}
