/*
 * Flattens an exception into an error with a code, message, record and type. Every constructor
 * that takes arguments funnels into the Record plus Exception one.
 */
using Midavo.API.Fact.Client.Exceptions;
using System;

namespace Midavo.API.Fact.Client
{
    public class Error {
        public Error()
        {
        }

        public Error(string Message) : this("", new Exception(Message))
        {
        }

        public Error(string Record, string Message) : this(Record, new Exception(Message))
        {
        }

        public Error(Exception Exception) : this("", Exception)
        {
        }

        public Error(string Record, Exception e)
        {
            this.Record = Record;
            this.Type = ApiException.ErrorType.Generic;
            if (e != null)
            {
                // 99999 is the fallback code for any exception that is not an ApiException. With a
                // null exception, Code and Message stay null and Type stays Generic.
                this.Code = "9".PadLeft(5, '9');
                this.Message = e.Message;
                if (e is ApiException apiException)
                {
                    this.Type = apiException.Type;
                    this.Code = apiException.Code;
                }
            }
        }

        public string Code { get; set; }
        public string Message { get; set; }
        public string Record { get; set; }
        public ApiException.ErrorType Type { get; set; }
    }
}
