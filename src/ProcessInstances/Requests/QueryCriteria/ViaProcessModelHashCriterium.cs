/*
 * A query criterion for instances of a model with a given hash, sent as processModelHash.
 */
namespace PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria
{
    public sealed class ViaProcessModelHashCriterium : QueryProcessInstancesCriterium
    {
        public ViaProcessModelHashCriterium(string processModelHash)
        {
            ProcessModelHash = processModelHash;
        }

        public string ProcessModelHash { get; }

        public override string GetFilterQueryParameterName()
        {
            return "processModelHash";
        }

        public override string GetFilterQueryParameterValue()
        {
            // Returned raw; escaping and comma-joining with other hashes happen in the request.
            return ProcessModelHash;
        }
    }
}
