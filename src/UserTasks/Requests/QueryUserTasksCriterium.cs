/*
 * Base of the filter criteria, each giving a query parameter name and a raw value. The internal
 * constructor keeps subclasses in this assembly.
 */
namespace PrilaNia.Engine.UserTasks.Requests
{
    public abstract class QueryUserTasksCriterium
    {
        internal QueryUserTasksCriterium()
        {
        }

        public abstract string GetFilterQueryParameterName();

        public abstract string GetFilterQueryParameterValue();
    }
}
