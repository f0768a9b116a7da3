/*
 * Turns flow node instance criteria and paging into a GET request with no body. Its relative URI
 * carries one query parameter per criterium class, followed by offset and limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using PrilaNia.Engine.ApiClient;
using PrilaNia.Engine.UserTasks;

namespace PrilaNia.Engine.FlowNodeInstances.Requests
{
    public sealed class QueryFlowNodeInstancesRequest : BaseRequest<QueryFlowNodeInstancesResponse>
    {
        public QueryFlowNodeInstancesRequest(IEnumerable<QueryFlowNodeInstancesCriterium> criteria = null, PagingParameters paging = null)
        {
            // Null arguments fall back to no criteria and Unrestricted paging. A given collection
            // is stored by reference and read only when the URI is built.
            Criteria = criteria ?? new List<QueryFlowNodeInstancesCriterium>();
            Paging = paging ?? PagingParameters.Unrestricted;
        }

        public IEnumerable<QueryFlowNodeInstancesCriterium> Criteria { get; }
        public PagingParameters Paging { get; }

        public override void EnsureIsValid()
        {
        }

        public override (HttpMethod Method, Uri Uri, object Payload) BuildRequestData()
        {
            var route = BuildUri();
            return (HttpMethod.Get, route, NoPayload.Instance);
        }

        private Uri BuildUri()
        {
            var route = new StringBuilder();
            route.Append(Constants.FlowNodeInstancesBaseUri);

            // Paging parameters are always appended, so the query string is never empty. For
            // example, process instance IDs a and b with default paging give
            // ?processInstanceId=a,b&offset=0&limit=0.
            var queryParams = GetFilterQueryParameters().Concat(GetPagingQueryParameters());
            if (queryParams.Any())
            {
                route.Append("?" + string.Join("&", queryParams));
            }

            return new Uri(route.ToString(), UriKind.Relative);
        }

        private IEnumerable<string> GetFilterQueryParameters()
        {
            // Groups criteria by runtime class in order of each class's first appearance, so two
            // ViaCorrelationIdCriterium objects share one parameter.
            var criteriaGroupedByType = from criterium in Criteria
                                        group criterium by criterium.GetType();

            foreach (var criteriumByTypeGroup in criteriaGroupedByType)
            {
                // The name is taken from the group's first element, because every criterium class
                // returns a fixed name.
                var parameterName = criteriumByTypeGroup.First().GetFilterQueryParameterName();
                var parameterValues = from criterium in criteriumByTypeGroup
                                      select Uri.EscapeDataString(criterium.GetFilterQueryParameterValue());
                yield return parameterName + "=" + string.Join(",", parameterValues);
            }
        }

        private IEnumerable<string> GetPagingQueryParameters()
        {
            return new[]
            {
                $"offset={Paging.Offset}",
                $"limit={Paging.Limit}"
            };
        }
    }
}
