/*
 * Client for subject endpoints. Get reads one subject by type and code, and Find posts search
 * terms for a company. Both go through the shared Client and return a Result, with any exception
 * passed to _processException instead of being thrown.
 */
using Midavo.API.Fact.Client.Calls;
using Midavo.API.Fact.Client.Entities;
using Midavo.API.Fact.Client.Exceptions;
using System;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;

namespace Midavo.API.Fact.Client
{
    public class Subjects {
            protected Client _service;

            public Subjects(Client service)
            {
                _service = service;
            }

        /// <summary>
        /// Type is written into the route through enum formatting, so it appears as the member
        /// name, or as a number for an undefined value.
        /// </summary>
        public async Task<Result<Entities.Subject>> Get(string Company, Subject.SubjectsTypeEnum Type, string Code)
        {
            try
            {
                //Submit the request
                using (HttpResponseMessage Response = await _service.GET($"/api/Subjects/{Type}/{Code}"))
                    return await _service._processResponse<Entities.Subject>(Response);
            }
            catch (Exception e)
            {
                return _service._processException<Entities.Subject>(e);
            }
        }

        /// <summary>
        /// Terms is sent as the body to the company's Search route.
        /// </summary>
        public async Task<Result<System.Collections.Generic.IList<Entities.Subject>>> Find(string Company, SubjectFind Terms)
        {
            try
            {
                //Submit the request
                using (HttpResponseMessage Response = await _service.POST($"/api/Subjects/{Company}/Search", Terms))
                    return await _service._processResponse<System.Collections.Generic.IList<Entities.Subject>>(Response);
            }
            catch (Exception e)
            {
                return _service._processException<System.Collections.Generic.IList<Entities.Subject>>(e);
            }
        }

    }
}
