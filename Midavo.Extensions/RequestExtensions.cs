/*
 * Returns the server's response even when GetResponse throws a WebException, for example on a 404
 * or 500 reply, so the caller can still read the status and body. Errors that carry no response,
 * such as a failed connection, are rethrown.
 */
using System;
using System.Net;
using System.Net.Cache;

namespace Midavo.Extensions
{
    public static class RequestExtensions
    {
        public static WebResponse GetResponseWithoutException(this WebRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            try
            {
                return request.GetResponse();
            }
            catch (WebException e)
            {
                if (e.Response == null)
                {
                    throw;
                }

                return e.Response;
            }
        }
        /// <summary>
        /// Does the same for HttpWebRequest, but also rethrows when the attached response is not an
        /// HttpWebResponse.
        /// </summary>
        public static HttpWebResponse GetResponseWithoutException(this HttpWebRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                var httpResponse = e.Response as HttpWebResponse;
                if (httpResponse == null)
                {
                    throw;
                }

                return httpResponse;
            }
        }

    }
}
