/*
 * Wraps the product endpoints of the API for one Client. Each method follows the same path: build
 * a company-scoped route, send it through the Client's GET or POST, and pass the response to
 * _processResponse to get a Result. Any exception from the send or from processing goes to
 * _processException, so callers get a Result instead of an exception. The response is disposed
 * only after processing completes, because the await sits inside the using.
 */
using Midavo.API.Fact.Client.Calls;
using Midavo.API.Fact.Client.Exceptions;
using Midavo.API.Fact.Client.Entities;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Midavo.API.Fact.Client
{
    public class Products
    {
            
            protected Client _service;

            public Products(Client service)
            {
                _service = service;
            }

            /// <summary>
            /// Posts an empty NodoFind body, so this method sets no filter fields on the request.
            /// </summary>
            public async Task<Result<IList<Entities.Node>>> Nodes(string Company)
            {
                try
                {
                    //Submit the request
                    using (HttpResponseMessage Response = await _service.POST($"/api/Products/{Company}/NodesFind", new NodoFind()))
                        return await _service._processResponse<IList<Entities.Node>>(Response);
                }
                catch (Exception e)
                {
                    return _service._processException<IList<Entities.Node>>(e);
                }
            }

            /// <summary>
            /// The same as GetAll with no date, so ChangedFrom is sent as null.
            /// </summary>
            public Task<Result<IList<Product>>> Get(string Company) => GetAll(Company, null);

            /// <summary>
            /// Shares the Find route with Find, but builds a ProductFind whose only set field is
            /// ChangedFrom.
            /// </summary>
            public async Task<Result<IList<Product>>> GetAll(string Company, DateTime? FromDate)
            {
                try
                {
                    //Submit the request
                    using (HttpResponseMessage Response = await _service.POST($"/api/Products/{Company}/Find", new ProductFind { ChangedFrom = FromDate }))
                        return await _service._processResponse<IList<Product>>(Response);
                }
                catch (Exception e)
                {
                    return _service._processException<IList<Product>>(e);
                }
            }

            /// <summary>
            /// Sends the caller's filter as the body unchanged; use this when more than a change
            /// date is needed.
            /// </summary>
            public async Task<Result<IList<Product>>> Find(string Company, ProductFind Filter)
            {
                try
                {
                    using (HttpResponseMessage Response = await _service.POST($"/api/Products/{Company}/Find", Filter))
                        return await _service._processResponse<IList<Product>>(Response);
                }
                catch (Exception e)
                {
                    return _service._processException<IList<Product>>(e);
                }
            }

            /// <summary>
            /// The product Guid is written into the route in its default hyphenated form, and the
            /// call is a GET with no body.
            /// </summary>
            public async Task<Result<IList<Product>>> Substitutes(string Company, Guid Product)
            {
                try
                {
                    //Submit the request
                    using (HttpResponseMessage Response = await _service.GET($"/api/Products/{Company}/Substitutes/{Product}"))
                        return await _service._processResponse<IList<Product>>(Response);
                }
                catch (Exception e)
                {
                    return _service._processException<IList<Product>>(e);
                }
            }

            /// <summary>
            /// Posts with both Guids in the route and no body. The returned bool comes from
            /// _processResponse.
            /// </summary>
            public async Task<Result<bool>> SubstitutesAdd(string Company, Guid Parent, Guid Product)
            {
                try
                {
                    //Submit the request
                    using (HttpResponseMessage Response = await _service.POST($"/api/Products/{Company}/Substitutes/{Parent}/{Product}"))
                        return await _service._processResponse<bool>(Response);
                }
                catch (Exception e)
                {
                    return _service._processException<bool>(e);
                }
            }

    }
}
