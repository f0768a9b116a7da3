/*
 * A query criterion selecting instances by their own id, sent as the processInstanceId parameter.
 */
namespace PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria
{
    public sealed class ViaProcessInstanceIdCriterium : QueryProcessInstancesCriterium
    {
        public ViaProcessInstanceIdCriterium(string processInstanceId)
        {
            ProcessInstanceId = processInstanceId;
        }

        public string ProcessInstanceId { get; }

        public override string GetFilterQueryParameterName()
        {
            return "processInstanceId";
        }

        public override string GetFilterQueryParameterValue()
        {
            // Returned as given; the request escapes it, so a comma inside an id becomes %2C.
            return ProcessInstanceId;
        }
    }
}
