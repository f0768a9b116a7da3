/*
 * Reply to a start request sent with returnOption 2. It holds the process instance and correlation
 * IDs, an end event ID and a token payload.
 */
using PrilaNia.Engine.ApiClient;


namespace PrilaNia.Engine.ProcessDefinitions.Requests
{
#nullable disable
    public class StartProcessInstanceAndAwaitEndEventResponse
    {
        public string ProcessInstanceId { get; set; }
        public string CorrelationId { get; set; }
        public string EndEventId { get; set; }
        public IPayloadAccessor TokenPayload { get; set; }
    }
#nullable restore
}
