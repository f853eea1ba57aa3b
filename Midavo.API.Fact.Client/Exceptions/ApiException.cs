/*
 * Base exception that tags an error with a string code and an ErrorType, and Error copies both
 * when it wraps one. Code and Type are read-only from outside and are set once through the
 * constructor chain, where each shorter constructor passes a null message and a null inner
 * exception.
 */
using System;

namespace Midavo.API.Fact.Client.Exceptions
{
    public abstract class ApiException : Exception {

        public enum ErrorType {
            Generic = 0,
            Timeout = 1,
            Session = 2,
            NotFound = 3,
            Connection = 4,
            Requirement = 5,
            ArgumentNotFound = 6,
            ValidationException = 7,
            DataWarning = 8,
            Logout = 9,
        }

        protected string _Code;
        protected ErrorType _Type;

        public string Code {
            get {
                return _Code;
            }
        }

        public ErrorType Type {
            get {
                return _Type;
            }
        }

        public ApiException(string ErrorCode, ErrorType Type) : this(ErrorCode, Type, null)
        {
        }

        public ApiException(string ErrorCode, ErrorType Type, string message) : this(ErrorCode, Type, message, null)
        {
        }

        /// <summary>
        /// Every shorter overload ends here, but subclasses can still change _Code and _Type
        /// because both are protected.
        /// </summary>
        public ApiException(string ErrorCode, ErrorType Type, string message, Exception inner) : base(message, inner)
        {
            this._Code = ErrorCode;
            this._Type = Type;
        }


    }
}
