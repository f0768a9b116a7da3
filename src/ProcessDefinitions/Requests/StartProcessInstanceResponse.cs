/*
 * Reply to a plain start request, giving the new process instance ID and its correlation ID.
 */
using PrilaNia.Engine.ApiClient;

namespace PrilaNia.Engine.ProcessDefinitions.Requests
{
#nullable disable
    public class StartProcessInstanceResponse
    {
        public string ProcessInstanceId { get; set; }

        public string CorrelationId { get; set; }
    }
#nullable restore
}
