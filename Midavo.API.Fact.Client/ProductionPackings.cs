using Midavo.API.Fact.Client.Entities;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Midavo.API.Fact.Client
{
    /// <summary>
    /// Packing of production orders; named in the plural so that the entity ProductionPacking
    /// stays unambiguous where both namespaces are imported.
    /// </summary>
    public class ProductionPackings
    {

        protected Client _service;

        public ProductionPackings(Client service)
        {
            _service = service;
        }

        public async Task<Result<ProductionPacking>> Get(string Company, string BarCode)
        {
            try
            {
                //Submit the request
                using (HttpResponseMessage Response = await _service.GET($"/api/ProductionPacking/{Company}/{BarCode}"))
                    return await _service._processResponse<ProductionPacking>(Response);
            }
            catch (Exception e)
            {
                return _service._processException<ProductionPacking>(e);
            }
        }

        /// <summary>
        /// Callers match the returned rows to theirs by Line.
        /// </summary>
        public async Task<Result<List<ProductionPackingSaveReturn>>> Save(string Company, string Device, List<ProductionPackingSave> Rows)
        {
            try
            {
                //Submit the request
                using (HttpResponseMessage Response = await _service.POST($"/api/ProductionPacking/{Company}/Save/{Device}", Rows))
                    return await _service._processResponse<List<ProductionPackingSaveReturn>>(Response);
            }
            catch (Exception e)
            {
                return _service._processException<List<ProductionPackingSaveReturn>>(e);
            }
        }

        /// <summary>
        /// The image bytes travel in Data, as base64 in the JSON body.
        /// </summary>
        public async Task<Result<ProductionPackingImages>> SaveImage(string Company, string Device, ProductionPackingImagesSave Image)
        {
            try
            {
                //Submit the request
                using (HttpResponseMessage Response = await _service.POST($"/api/ProductionPacking/{Company}/Images/{Device}", Image))
                    return await _service._processResponse<ProductionPackingImages>(Response);
            }
            catch (Exception e)
            {
                return _service._processException<ProductionPackingImages>(e);
            }
        }

    }
}
