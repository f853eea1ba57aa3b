using Midavo.API.Fact.Client.Entities;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Midavo.API.Fact.Client
{
    /// <summary>
    /// Document calls; series are a group of their own.
    /// </summary>
    public class Documents
    {

        public Documents(Client service)
        {
            Series = new DocumentsSeries(service);
        }

        public DocumentsSeries Series { get; }

    }

    /// <summary>
    /// Document series calls.
    /// </summary>
    public class DocumentsSeries
    {

        protected Client _service;

        public DocumentsSeries(Client service)
        {
            _service = service;
        }

        /// <summary>
        /// Type goes in the path by name, for example SaleOrder.
        /// </summary>
        public async Task<Result<IList<DocumentSeries>>> List(string Company, Document.DocumentTypeEnum Type)
        {
            try
            {
                //Submit the request
                using (HttpResponseMessage Response = await _service.GET($"/api/Documents/{Company}/Series/{Type}"))
                    return await _service._processResponse<IList<DocumentSeries>>(Response);
            }
            catch (Exception e)
            {
                return _service._processException<IList<DocumentSeries>>(e);
            }
        }

    }
}
