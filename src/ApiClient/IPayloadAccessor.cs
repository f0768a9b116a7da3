/*
 * A raw JSON payload that can be deserialized on demand into a type of the caller's choice.
 */
namespace PrilaNia.Engine.ApiClient
{
    public interface IPayloadAccessor
    {
        string RawPayload { get; }

        TPayload GetPayload<TPayload>();
    }
}
