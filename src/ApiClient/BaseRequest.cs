/*
 * Base for API requests: a subclass gives the HTTP method, URI and body, and may override
 * EnsureIsValid to check itself.
 */
using System;
using System.Net.Http;
using System.Threading;

namespace PrilaNia.Engine.ApiClient
{
    public abstract class BaseRequest<TResponse>
    {
        public BaseRequest()
        {
            // Stays uncancellable until a caller sets StopToken.
            StopToken = CancellationToken.None;
        }

        public abstract (HttpMethod Method, Uri Uri, object Payload) BuildRequestData();

        public CancellationToken StopToken { get; set; }

        public virtual void EnsureIsValid()
        {
        }
    }
}
