/*
 * Base for query filters, each of which supplies one query parameter name and value. The internal
 * constructor limits subclasses to this assembly.
 */
namespace PrilaNia.Engine.FlowNodeInstances.Requests
{
    public abstract class QueryFlowNodeInstancesCriterium
    {
        internal QueryFlowNodeInstancesCriterium()
        {
        }

        public abstract string GetFilterQueryParameterName();
        public abstract string GetFilterQueryParameterValue();
    }
}
