/*
 * Gives each HTTP request its own timeout. The extension methods store the timeout in the
 * request's property bag, and TimeoutHandler reads it back as the request passes through the
 * handler pipeline. The handler links a cancellation source to the caller's token and cancels it
 * after the timeout. It turns that cancellation into the client's TimeoutException, while a
 * cancellation the caller requested passes through unchanged.
 */
using Midavo.API.Fact.Client.Exceptions;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Midavo.API.Fact.Client.HttpClientEx
{
    public static class HttpRequestExtensions
    {
        private const string TimeoutPropertyKey = "RequestTimeout";

        public static void SetTimeout(this HttpRequestMessage request, TimeSpan? timeout)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            request.Properties[TimeoutPropertyKey] = timeout;
        }

        public static TimeSpan? GetTimeout(this HttpRequestMessage request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            // A stored null, or any value that is not a TimeSpan, reads back as null, and the
            // handler then uses DefaultTimeout.
            if (request.Properties.TryGetValue(TimeoutPropertyKey, out var value)
                && value is TimeSpan timeout)
                return timeout;

            return null;
        }
    }
    
    public class TimeoutHandler : DelegatingHandler
    {
        public TimeSpan DefaultTimeout { get; set; } = TimeSpan.FromSeconds(100);

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            using (var cts = GetCancellationTokenSource(request, cancellationToken))
            {
                try
                {
                    return await base.SendAsync(
                        request,
                        cts?.Token ?? cancellationToken);
                }
                catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
                {
                    // The filter passes only cancellations the caller did not request, so these
                    // came from CancelAfter. A request the caller cancelled rethrows the original
                    // OperationCanceledException.
                    throw new Midavo.API.Fact.Client.Exceptions.TimeoutException();
                }
            }
        }

        private CancellationTokenSource GetCancellationTokenSource(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var timeout = request.GetTimeout() ?? DefaultTimeout;
            // InfiniteTimeSpan returns null, so the using block disposes nothing and the caller's
            // token is used directly. Any other value, such as 30 seconds, cancels the linked
            // source 30 seconds later.
            if (timeout == Timeout.InfiniteTimeSpan)
                //No need to create a CTS if there's no timeout 
                return null;
            else
            {
                var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                cts.CancelAfter(timeout);
                return cts;
            }
        }
    }
}
