/*
 * A query criterion for child instances of a given parent, sent as the parentProcessInstanceId
 * parameter.
 */
namespace PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria
{
    public sealed class ViaParentProcessInstanceIdCriterium : QueryProcessInstancesCriterium
    {
        public ViaParentProcessInstanceIdCriterium(string parentProcessInstanceId)
        {
            ParentProcessInstanceId = parentProcessInstanceId;
        }

        public string ParentProcessInstanceId { get; }

        public override string GetFilterQueryParameterName()
        {
            return "parentProcessInstanceId";
        }

        public override string GetFilterQueryParameterValue()
        {
            // Returned unescaped; a null id makes escaping throw when the request URI is built.
            return ParentProcessInstanceId;
        }
    }
}
