/*
 * Wraps the production-picking endpoints of the API behind typed async calls. Every method follows
 * the same path: it builds a route from the company and its other arguments, sends it through the
 * shared Client with GET, POST or DELETE, and passes the response to _processResponse for the
 * typed Result. Any exception, whether from sending or from processing, is caught and turned into
 * a Result by _processException, so callers get a Result instead of an exception. The response is
 * disposed only after it has been processed.
 */
using Midavo.API.Fact.Client.Entities;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Midavo.API.Fact.Client
{
    /// <summary>
    /// Picking of production orders; named in the plural so that the entity ProductionPicking
    /// stays unambiguous where both namespaces are imported.
    /// </summary>
    public class ProductionPickings
    {

        /// <summary>
        /// The one Client that every call in this class goes through; it is set only by the
        /// constructor.
        /// </summary>
        protected Client _service;

        /// <summary>
        /// Keeps whatever Client it is given; nothing here checks it for null before the first
        /// request uses it.
        /// </summary>
        public ProductionPickings(Client service)
        {
            _service = service;
        }

        /// <summary>
        /// Loads the pickings of a bar code onto the device.
        /// </summary>
        public async Task<Result<IList<ProductionPicking>>> Get(string Company, string Device, string BarCode)
        {
            // The try covers both awaits, so a failure while reading the body is handled the same
            // way as a failure while sending.
            try
            {
                //Submit the request
                using (HttpResponseMessage Response = await _service.GET($"/api/ProductionPicking/{Company}/Load/{Device}/{BarCode}"))
                    return await _service._processResponse<IList<ProductionPicking>>(Response);
            }
            catch (Exception e)
            {
                return _service._processException<IList<ProductionPicking>>(e);
            }
        }

        /// <summary>
        /// Releases a picking held by the device.
        /// </summary>
        public async Task<Result<bool>> ClearSession(string Company, string Device, Guid Picking)
        {
            // The Guid goes into the route in its default hyphenated form, 32 hex digits in
            // 8-4-4-4-12 groups.
            try
            {
                //Submit the request
                using (HttpResponseMessage Response = await _service.DELETE($"/api/ProductionPicking/{Company}/Session/{Device}/{Picking}"))
                    return await _service._processResponse<bool>(Response);
            }
            catch (Exception e)
            {
                return _service._processException<bool>(e);
            }
        }

        /// <summary>
        /// Returns the production history of one line within one picking; both ids are placed in
        /// the route in their default Guid form.
        /// </summary>
        public async Task<Result<IList<ProductionHistory>>> History(string Company, Guid Picking, Guid Line)
        {
            try
            {
                //Submit the request
                using (HttpResponseMessage Response = await _service.GET($"/api/ProductionPicking/{Company}/History/{Picking}/{Line}"))
                    return await _service._processResponse<IList<ProductionHistory>>(Response);
            }
            catch (Exception e)
            {
                return _service._processException<IList<ProductionHistory>>(e);
            }
        }

        /// <summary>
        /// Brings the lines of Source into the picking Destination and returns it.
        /// </summary>
        public async Task<Result<ProductionPicking>> Import(string Company, ProductionImport Request)
        {
            // The request is sent as the POST body, and the picking that comes back is the API's
            // result after the import.
            try
            {
                //Submit the request
                using (HttpResponseMessage Response = await _service.POST($"/api/ProductionPicking/{Company}/Import", Request))
                    return await _service._processResponse<ProductionPicking>(Response);
            }
            catch (Exception e)
            {
                return _service._processException<ProductionPicking>(e);
            }
        }

        /// <summary>
        /// Sends all the given pickings in one POST, so a single bool reports the outcome for the
        /// whole list.
        /// </summary>
        public async Task<Result<bool>> Save(string Company, List<ProductionPicking> Pickings)
        {
            try
            {
                //Submit the request
                using (HttpResponseMessage Response = await _service.POST($"/api/ProductionPicking/{Company}/Save", Pickings))
                    return await _service._processResponse<bool>(Response);
            }
            catch (Exception e)
            {
                return _service._processException<bool>(e);
            }
        }

        /// <summary>
        /// Unlike Get, this route carries no device, so the bar code is looked up without tying it
        /// to a device.
        /// </summary>
        public async Task<Result<IList<ProductionPicking>>> Search(string Company, string BarCode)
        {
            try
            {
                //Submit the request
                using (HttpResponseMessage Response = await _service.GET($"/api/ProductionPicking/{Company}/Search/{BarCode}"))
                    return await _service._processResponse<IList<ProductionPicking>>(Response);
            }
            catch (Exception e)
            {
                return _service._processException<IList<ProductionPicking>>(e);
            }
        }

        /// <summary>
        /// The filter travels in a POST body instead of the route, so it can carry more fields than
        /// the path-based searches.
        /// </summary>
        public async Task<Result<IList<PickingSearchLineReturn>>> SearchLine(string Company, PickingSearchLine Filter)
        {
            try
            {
                //Submit the request
                using (HttpResponseMessage Response = await _service.POST($"/api/ProductionPicking/{Company}/SearchLine", Filter))
                    return await _service._processResponse<IList<PickingSearchLineReturn>>(Response);
            }
            catch (Exception e)
            {
                return _service._processException<IList<PickingSearchLineReturn>>(e);
            }
        }

    }
}
