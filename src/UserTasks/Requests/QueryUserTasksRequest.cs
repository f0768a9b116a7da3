/*
 * Builds the GET request for user task queries against the flow node instance endpoint, always
 * restricted to bpmn:UserTask. Criteria are grouped by type into comma-separated parameters,
 * followed by offset and limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using PrilaNia.Engine.ApiClient;

namespace PrilaNia.Engine.UserTasks.Requests
{
    public sealed class QueryUserTasksRequest : BaseRequest<QueryUserTasksResponse>
    {
        public QueryUserTasksRequest(IEnumerable<QueryUserTasksCriterium>? criteria = null, PagingParameters? paging = null)
        {
            // The given sequence is stored as is, not copied, and is enumerated only when
            // BuildRequestData runs.
            Criteria = criteria ?? new List<QueryUserTasksCriterium>();
            Paging = paging ?? PagingParameters.Unrestricted;
        }

        public IEnumerable<QueryUserTasksCriterium> Criteria { get; }

        public PagingParameters Paging { get; }

        public override void EnsureIsValid()
        {
            // Constructor input validation effectively disallows invalid instances
            return;
        }

        public override (HttpMethod Method, Uri Uri, object Payload) BuildRequestData()
        {
            var relativeUri = BuildUri();

            return (HttpMethod.Get, relativeUri, NoPayload.Instance);
        }

        private Uri BuildUri()
        {
            var uriBuilder = new StringBuilder();

            uriBuilder.Append(Constants.FlowNodeInstancesBaseUri);

            // Always query for flowNodeType UserTask
            uriBuilder.Append("?flowNodeType=bpmn:UserTask");

            // With no criteria and default paging, the result is
            // "atlas_engine/api/v1/flow_node_instances?flowNodeType=bpmn:UserTask&offset=0&limit=0".
            var queryParameters = GetFilterQueryParameters().Concat(GetPagingQueryParameters());

            if (queryParameters.Any())
            {
                uriBuilder.Append("&" + string.Join("&", queryParameters));
            }

            return new Uri(uriBuilder.ToString(), UriKind.Relative);
        }

        private IEnumerable<string> GetFilterQueryParameters()
        {
            // Grouping is by runtime type, and LINQ keeps groups in the order each type first
            // appears. Criteria added as process instance "a", then state Suspended, then process
            // instance "b" give "processInstanceId=a,b&state=suspended".
            var filterCriteria = from p in Criteria
                                    group p by p.GetType();

            foreach (IGrouping<Type, QueryUserTasksCriterium> criterionGroup in filterCriteria)
            {
                // Every member of a group has the same type, so the first member's name stands for
                // the whole group.
                var queryParameterName = criterionGroup.First().GetFilterQueryParameterName();

                // Each value is escaped before joining, so commas inside values cannot be mistaken
                // for the separator. A null value makes EscapeDataString throw.
                var queryParameterValues = from p in criterionGroup
                                            select Uri.EscapeDataString(p.GetFilterQueryParameterValue());

                yield return queryParameterName + "=" + string.Join(",", queryParameterValues);
            }
        }

        private IEnumerable<string> GetPagingQueryParameters()
        {
            return new string[]
            {
                    $"offset={Paging.Offset}",
                    $"limit={Paging.Limit}"
            };
        }
    }
}
