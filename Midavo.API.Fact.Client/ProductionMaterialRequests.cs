using Midavo.API.Fact.Client.Entities;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Midavo.API.Fact.Client
{
    /// <summary>
    /// Material request calls ("Levantamentos").
    /// </summary>
    public class ProductionMaterialRequests
    {

        protected Client _service;

        public ProductionMaterialRequests(Client service)
        {
            _service = service;
        }

        /// <summary>
        /// The requests come back with their document lines; callers match them by OriginID.
        /// </summary>
        public async Task<Result<IList<MaterialRequest>>> Create(string Company, List<MaterialRequest> Requests)
        {
            try
            {
                //Submit the request
                using (HttpResponseMessage Response = await _service.POST($"/api/ProductionMaterialRequest/{Company}", Requests))
                    return await _service._processResponse<IList<MaterialRequest>>(Response);
            }
            catch (Exception e)
            {
                return _service._processException<IList<MaterialRequest>>(e);
            }
        }

    }
}
