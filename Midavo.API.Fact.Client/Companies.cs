/*
 * Fetches the company list through the shared Client, which adds the session token and turns each
 * answer, HTTP error or thrown exception into a Result instead of throwing.
 */
using Midavo.API.Fact.Client.Entities;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Midavo.API.Fact.Client
{
    /// <summary>
    /// Companies the session may work in.
    /// </summary>
    public class Companies
    {

        protected Client _service;

        public Companies(Client service)
        {
            _service = service;
        }

        public async Task<Result<IList<Company>>> All()
        {
            try
            {
                //Submit the request
                using (HttpResponseMessage Response = await _service.GET("/api/Companies"))
                    return await _service._processResponse<IList<Company>>(Response);
            }
            catch (Exception e)
            {
                // Refused connections and timeouts end here and come back as a Result with one
                // error and a null list.
                return _service._processException<IList<Company>>(e);
            }
        }

    }
}
