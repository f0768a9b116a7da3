/*
 * Marks a request or response that has no body; the private constructor keeps Instance the only
 * object.
 */
namespace PrilaNia.Engine.ApiClient
{
    public sealed class NoPayload
    {
        private NoPayload()
        {
        }

        public static NoPayload Instance { get; } = new NoPayload();
    }
}
