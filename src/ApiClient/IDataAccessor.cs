/*
 * A JSON value kept as text, readable later as any type the caller picks.
 */
namespace PrilaNia.Engine.ApiClient
{
    public interface IDataAccessor
    {
        string StringifiedData { get; }

        TData GetData<TData>();
    }
}
