/*
 * A query criterion for instances of a process model with a given name, sent as processModelName.
 */
namespace PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria
{
    public sealed class ViaProcessModelNameCriterium : QueryProcessInstancesCriterium
    {
        public ViaProcessModelNameCriterium(string processModelName)
        {
            ProcessModelName = processModelName;
        }

        public string ProcessModelName { get; }

        public override string GetFilterQueryParameterName()
        {
            return "processModelName";
        }

        public override string GetFilterQueryParameterValue()
        {
            // Returned raw; the request escapes it, so a space in a name travels as %20.
            return ProcessModelName;
        }
    }
}
