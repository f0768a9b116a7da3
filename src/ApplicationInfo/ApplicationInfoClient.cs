/*
 * Fetches application info and the authority address by building a request object and sending it
 * through the API client with the current identity.
 */
using System.Threading.Tasks;
using PrilaNia.Engine.ApiClient;
using PrilaNia.Engine.ApplicationInfo.Requests;
using PrilaNia.Engine.Identities;

namespace PrilaNia.Engine.ApplicationInfo
{
    public class ApplicationInfoClient : IApplicationInfoClient
    {
        private readonly IApiClient apiClient;
        private readonly IIdentityAccessor identityAccessor;

        public ApplicationInfoClient(IApiClient apiClient, IIdentityAccessor identityAccessor)
        {
            this.apiClient = apiClient;
            this.identityAccessor = identityAccessor;
        }

        public async Task<ApplicationInfo> GetApplicationInfoAsync()
        {
            var request = new GetApplicationInfoRequest();
            // The identity is read at each call, so a change in the accessor applies to the next
            // request; the response type comes from the request's generic argument.
            return await apiClient.SendAsync(identityAccessor.Identity, request);
        }

        public async Task<string> GetAuthorityAddressAsync()
        {
            var request = new GetAuthorityAddressRequest();
            return await apiClient.SendAsync(identityAccessor.Identity, request);
        }
    }
}
