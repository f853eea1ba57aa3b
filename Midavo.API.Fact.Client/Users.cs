/*
 * Reads one user of a company by code with a GET to the Users route. The response becomes a Result
 * through _processResponse, and any exception becomes a Result through _processException instead
 * of propagating.
 */
using Midavo.API.Fact.Client.Exceptions;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Midavo.API.Fact.Client
{
    public class Users
    {

        protected Client _service;

        public Users(Client service)
        {
            _service = service;
        }

        public async Task<Result<Entities.User>> Get(string Company, string User)
        {
            try
            {
                //Submit the request
                using (HttpResponseMessage Response = await _service.GET($"/api/Users/{Company}/{User}"))
                    return await _service._processResponse<Entities.User>(Response);
            }
            catch (Exception e)
            {
                return _service._processException<Entities.User>(e);
            }
        }

    }
}
