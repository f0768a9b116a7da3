/*
 * Collects filter criteria and paging for a flow node instance query. Each Filter and Via method
 * on the options appends one criterium object to Criteria without checking for duplicates. The
 * extension methods loop over several values and call those single-value methods in order. Later
 * the request groups criteria by class into query parameters, so values of one class end up in one
 * parameter. A new options object starts with no criteria and with Paging set to the shared
 * Unrestricted instance.
 */
using PrilaNia.Engine.FlowNodeInstances.Requests.QueryCriteria;
using System.Collections.Generic;

namespace PrilaNia.Engine.FlowNodeInstances.Requests
{
    public sealed class QueryFlowNodeInstancesOptions
    {
        public QueryFlowNodeInstancesOptions()
        {
            // This is a plain List, so adding the same ID twice keeps both entries, and the value
            // then appears twice in the query string, as in a,a.
            Criteria = new List<QueryFlowNodeInstancesCriterium>();
            Paging = PagingParameters.Unrestricted;
        }

        /// <summary>
        /// Returns the query criteria that are defined via this query option. Criteria of the same type
        /// are combined by a logical OR, criteria of different type are combined by a logical AND.
        /// </summary>
        public ICollection<QueryFlowNodeInstancesCriterium> Criteria { get; }

        /// <summary>
        /// Gets or sets the paging that shall be applied to the query result. If not set, no paging is applied and
        /// the complete list of flow node instances is returned.
        /// </summary>
        public PagingParameters Paging { get; set; }

        /// <summary>
        /// Adds a query criterium for a single process instance ID. If multiple process instance IDs are added,
        /// they are logically combined by a OR condition.
        /// </summary>
        public void FilterByProcessInstanceId(string processInstanceId)
        {
            Criteria.Add(new ViaProcessInstanceIdCriterium(processInstanceId));
        }

        public void FilterByCorrelationId(string correlationId)
        {
            Criteria.Add(new ViaCorrelationIdCriterium(correlationId));
        }

        public void FilterByProcessModelId(string processModelId)
        {
            Criteria.Add(new ViaProcessModelIdCriterium(processModelId));
        }

        public void FilterByState(FlowNodeInstanceState state)
        {
            Criteria.Add(new ViaStateCriterium(state));
        }
        
        /// <summary>
        /// Adds a single type filter. The method carries the name of the criterium class it
        /// creates, and the FilterByTypes extensions call it.
        /// </summary>
        public void ViaTypeCriterium(ProcessDefinitions.FlowNodeType type)
        {
            Criteria.Add(new ViaTypeCriterium(type));
        }

        /// <summary>
        /// Adds one flow node instance ID filter; repeated calls combine into one comma-separated
        /// flowNodeInstanceId parameter.
        /// </summary>
        public void ViaFlowNodeInstanceIdCriterium(string flowNodeInstanceId)
        {
            Criteria.Add(new ViaFlowNodeInstanceIdCriterium(flowNodeInstanceId));
        }
    }

    /// <summary>
    /// Bulk helpers. Each overload pair, one taking a params array and one an IEnumerable, feeds
    /// every element in order to the matching single-value method on the options.
    /// </summary>
    public static class QueryFlowNodeInstancesOptionsExtensions
    {
        /// <summary>
        /// Passing no arguments adds nothing, while an explicit null array throws when foreach
        /// reads it.
        /// </summary>
        public static void FilterByProcessInstanceIds(this QueryFlowNodeInstancesOptions options, params string[] processInstanceIds)
        {
            foreach (var processInstanceId in processInstanceIds)
            {
                options.FilterByProcessInstanceId(processInstanceId);
            }
        }

        /// <summary>
        /// The sequence is enumerated fully, once, at call time, and a null sequence throws.
        /// </summary>
        public static void FilterByProcessInstanceIds(this QueryFlowNodeInstancesOptions options, IEnumerable<string> processInstanceIds)
        {
            foreach (var processInstanceId in processInstanceIds)
            {
                options.FilterByProcessInstanceId(processInstanceId);
            }
        }

        /// <summary>
        /// Values are added as given; empty or repeated IDs are not filtered out here.
        /// </summary>
        public static void FilterByCorrelationIds(this QueryFlowNodeInstancesOptions options, params string[] correlationIds)
        {
            foreach (var correlationId in correlationIds)
            {
                options.FilterByCorrelationId(correlationId);
            }
        }

        public static void FilterByCorrelationIds(this QueryFlowNodeInstancesOptions options, IEnumerable<string> correlationIds)
        {
            foreach (var correlationId in correlationIds)
            {
                options.FilterByCorrelationId(correlationId);
            }
        }

        public static void FilterByProcessModelIds(this QueryFlowNodeInstancesOptions options, params string[] processModelIds)
        {
            foreach (var processModelId in processModelIds)
            {
                options.FilterByProcessModelId(processModelId);
            }
        }

        public static void FilterByProcessModelIds(this QueryFlowNodeInstancesOptions options, IEnumerable<string> processModelIds)
        {
            foreach (var processModelId in processModelIds)
            {
                options.FilterByProcessModelId(processModelId);
            }
        }

        /// <summary>
        /// Each state becomes its own criterium, so passing two states adds two entries that the
        /// request joins into one parameter.
        /// </summary>
        public static void FilterByStates(this QueryFlowNodeInstancesOptions options, params FlowNodeInstanceState[] states)
        {
            foreach (var state in states)
            {
                options.FilterByState(state);
            }
        }

        public static void FilterByStates(this QueryFlowNodeInstancesOptions options, IEnumerable<FlowNodeInstanceState> states)
        {
            foreach (var state in states)
            {
                options.FilterByState(state);
            }
        }

        /// <summary>
        /// Delegates each type to the options' ViaTypeCriterium method.
        /// </summary>
        public static void FilterByTypes(this QueryFlowNodeInstancesOptions options, params ProcessDefinitions.FlowNodeType[] types)
        {
            foreach (var type in types)
            {
                options.ViaTypeCriterium(type);
            }
        }

        public static void FilterByTypes(this QueryFlowNodeInstancesOptions options, IEnumerable<ProcessDefinitions.FlowNodeType> types)
        {
            foreach (var type in types)
            {
                options.ViaTypeCriterium(type);
            }
        }
    }
}
