/*
 * Signals an expired session with the fixed code 50000 and type Session. Each constructor passes
 * these constants to ApiException and adds only an optional message and inner exception.
 */
using System;

namespace Midavo.API.Fact.Client.Exceptions
{
    public class SessionExpiredException : ApiException {
        private const string _ErrorCode = "50000";
        private const ErrorType _ErrorType = ErrorType.Session;

        public SessionExpiredException() : base(_ErrorCode, _ErrorType)
        {
        }

        public SessionExpiredException(string message) : base(_ErrorCode, _ErrorType, message)
        {
        }

        public SessionExpiredException(string message, Exception inner) : base(_ErrorCode, _ErrorType, message, inner)
        {
        }

    }
}
