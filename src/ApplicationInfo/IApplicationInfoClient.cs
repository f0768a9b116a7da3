/*
 * Reads application info and the authority address from the API.
 */
using System.Threading.Tasks;

namespace PrilaNia.Engine.ApplicationInfo
{
    public interface IApplicationInfoClient
    {
        Task<ApplicationInfo> GetApplicationInfoAsync();
        Task<string> GetAuthorityAddressAsync();
    }
}
