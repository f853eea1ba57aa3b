/*
 * Signals a missing resource with the fixed code 00001 and type NotFound; the leading zeros
 * survive because the code is a string. Each constructor passes the same code and type.
 */
using System;

namespace Midavo.API.Fact.Client.Exceptions
{
    public class NotFoundException : ApiException {
        private const string _ErrorCode = "00001";
        private const ErrorType _ErrorType = ErrorType.NotFound;

        public NotFoundException() : base(_ErrorCode, _ErrorType)
        {
        }

        public NotFoundException(string message) : base(_ErrorCode, _ErrorType, message)
        {
        }

        public NotFoundException(string message, Exception inner) : base(_ErrorCode, _ErrorType, message, inner)
        {
        }

    }
}
