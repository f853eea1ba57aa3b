/*
 * Signals a failed connection with the fixed code 11000 and type Connection. Its three
 * constructors differ only in whether a message and an inner exception are passed on.
 */
using System;

namespace Midavo.API.Fact.Client.Exceptions
{
    public class ConnectionException : ApiException {
        private const string _ErrorCode = "11000";
        private const ErrorType _ErrorType = ErrorType.Connection;

        public ConnectionException() : base(_ErrorCode, _ErrorType)
        {
        }

        public ConnectionException(string message) : base(_ErrorCode, _ErrorType, message)
        {
        }

        public ConnectionException(string message, Exception inner) : base(_ErrorCode, _ErrorType, message, inner)
        {
        }

    }
}
