/*
 * Base for every query filter: each subclass names its query parameter and renders its value as
 * text.
 */
using PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria;

namespace PrilaNia.Engine.ProcessInstances.Requests
{
    public abstract class QueryProcessInstancesCriterium
    {
        /// <summary>
        /// Internal, so only this assembly can derive directly from this base.
        /// </summary>
        internal QueryProcessInstancesCriterium()
        {
        }

        public abstract string GetFilterQueryParameterName();
        public abstract string GetFilterQueryParameterValue();
    }
}
