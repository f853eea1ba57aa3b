/*
 * Client for a company's product requests: list, create and delete. Each call goes through the
 * shared Client, and any exception is turned into a Result by _processException.
 */
using Midavo.API.Fact.Client.Exceptions;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Midavo.API.Fact.Client
{
    public class ProductsRequests
    {

        protected Client _service;

        public ProductsRequests(Client service)
        {
            _service = service;
        }

        public async Task<Result<System.Collections.Generic.IList<Entities.ProductsRequests>>> Get(string Company, string User, bool Finished,DateTime? FromDate)
        {
            try
            {
                string Str = $@"/api/product/requests/{Company}/{User}";
                // Finished switches to a second route that adds a date. A null FromDate becomes
                // DateTime.MinValue, so the path ends in 0001-01-01. When Finished is false,
                // FromDate is ignored.
                if (Finished) Str = $@"/api/product/requests/Finished/{Company}/{User}/{(FromDate ?? DateTime.MinValue).ToString("yyyy-MM-dd")}";
                //Submit the request
                using (HttpResponseMessage Response = await _service.GET(Str))
                    return await _service._processResponse<System.Collections.Generic.IList<Entities.ProductsRequests>>(Response);
            }
            catch (Exception e)
            {
                return _service._processException<System.Collections.Generic.IList<Entities.ProductsRequests>>(e);
            }
        }

        /// <summary>
        /// The body is an anonymous object with Product, Quantity and Machine, and a Date taken
        /// from the local clock at call time rather than supplied by the caller.
        /// </summary>
        public async Task<Result<Entities.ProductsRequests>> Save(string Company, string Machine, Guid Product, decimal Quantity)
        {
            try
            {
                //Submit the request
                using (HttpResponseMessage Response = await _service.PUT($"/api/product/requests/{Company}", new { Product, Quantity, Date = DateTime.Now, Machine }))
                    return await _service._processResponse<Entities.ProductsRequests>(Response);
            }
            catch (Exception e)
            {
                return _service._processException<Entities.ProductsRequests>(e);
            }
        }

        /// <summary>
        /// Sends a DELETE with the request ID in the route. The bool is whatever _processResponse
        /// reads from the response.
        /// </summary>
        public async Task<Result<bool>> Remove(string Company, Guid ID)
        {
            try
            {
                //Submit the request
                using (HttpResponseMessage Response = await _service.DELETE($"/api/product/requests/{Company}/{ID}"))
                    return await _service._processResponse<bool>(Response);
            }
            catch (Exception e)
            {
                return _service._processException<bool>(e);
            }
        }

    }
}
