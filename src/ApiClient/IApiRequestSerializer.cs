/*
 * Converts request bodies to JSON text and reads typed response bodies from a stream
 * asynchronously.
 */
using System.IO;
using System.Threading.Tasks;

namespace PrilaNia.Engine.ApiClient
{
    public interface IApiRequestSerializer
    {
        string SerializeRequestBody<TRequestBody>(TRequestBody payload);

        Task<TResponseBody> DeserializeResponseBody<TResponseBody>(Stream payloadStream);
    }
}
