/*
 * Success result whose payload is never null: a null payload is replaced by NoPayload.Instance.
 */
using PrilaNia.Engine.ApiClient;

namespace PrilaNia.Engine.ExternalTasks.Requests
{
    public sealed class SuccessResult : ExternalTaskResult
    {
        public SuccessResult(object payload)
        {
            Payload = payload ?? NoPayload.Instance;
        }

        public object Payload { get; }
    }
}
