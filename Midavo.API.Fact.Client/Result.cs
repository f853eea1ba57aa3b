/*
 * Carries a call's value together with its errors. Status is derived from the error list each time
 * it is read and is never stored.
 */
using Midavo.API.Fact.Client.Exceptions;
using System.Collections.Generic;
using System.Linq;

namespace Midavo.API.Fact.Client
{
    public class Result<T>
    {

            public List<Error> Errors {
                get {
                    return _Errors;
                }
            }
            public T Return { get; set; }

            public StatusEnum Status
            {
                get
                {
                    return Errors?.Any() == true ? StatusEnum.WithErros : StatusEnum.Ok;
                }
            }
            protected List<Error> _Errors = new List<Error>();

            public Result()
            {
            }

            public Result(T Data) : this(Data, null)
            {
            }

            public Result(T Data, List<Error> Errors)
            {
                this.Return = Data;
                // Errors are copied into the list made by the field initializer, so a null or
                // empty argument leaves an empty list and a Status of Ok. Later additions to the
                // caller's list do not appear here.
                if (Errors?.Any() == true)
                    this._Errors.AddRange(Errors);
            }
        
    }
}
