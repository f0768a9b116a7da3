/*
 * Sends a typed request on behalf of an identity and returns the response body typed by the
 * request.
 */
using System.Threading.Tasks;
using PrilaNia.Engine.Identities;

namespace PrilaNia.Engine.ApiClient
{
    public interface IApiClient
    {
        Task<TResponsePayload> SendAsync<TResponsePayload>(IIdentity identity, BaseRequest<TResponsePayload> request);
    }
}
