/*
 * Builds the GET request for querying process instances: the relative path ends in /query, and
 * every filter and the paging go into the query string with no body. Criteria are grouped by
 * runtime type, each group becoming one name=v1,v2 pair with every value escaped. Validation
 * accepts any input.
 */
using PrilaNia.Engine.ApiClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace PrilaNia.Engine.ProcessInstances.Requests
{
    public sealed class QueryProcessInstancesRequest : BaseRequest<QueryProcessInstancesResponse>
    {
        public QueryProcessInstancesRequest(IEnumerable<QueryProcessInstancesCriterium> criteria = null, PagingParameters paging = null)
        {
            // Null criteria or paging fall back to an empty list and Unrestricted, so BuildUri
            // never sees null.
            Criteria = criteria ?? new List<QueryProcessInstancesCriterium>();
            Paging = paging ?? PagingParameters.Unrestricted;
        }

        public IEnumerable<QueryProcessInstancesCriterium> Criteria { get; }

        public PagingParameters Paging { get; }

        public override void EnsureIsValid()
        {
        }

        public override (HttpMethod Method, Uri Uri, object Payload) BuildRequestData()
        {
            var uri = BuildUri();
            return (HttpMethod.Get, uri, NoPayload.Instance);
        }

        private Uri BuildUri()
        {
            var builder = new StringBuilder();
            builder.Append(Constants.ProcessInstancesBaseUri);
            builder.Append("/query");

            var parameters = Enumerable.Concat(GetFilterQueryParameters(), GetPagingQueryParameters());

            // Paging always yields two parameters, so this branch is always taken; with default
            // paging and no criteria the path ends query?offset=0&limit=0.
            if (parameters.Any())
            {
                builder.Append('?' + string.Join('&', parameters));
            }

            return new Uri(builder.ToString(), UriKind.Relative);
        }

        private IEnumerable<string> GetFilterQueryParameters()
        {
            // GroupBy keeps first-appearance order, so parameters follow the order in which each
            // filter kind was first added.
            foreach (var group in Criteria.GroupBy(p => p.GetType()))
            {
                var name = group.First().GetFilterQueryParameterName();
                var values = group.Select(p => Uri.EscapeDataString(p.GetFilterQueryParameterValue()));

                yield return $"{name}={string.Join(',', values)}";
            }
        }

        private IEnumerable<string> GetPagingQueryParameters()
        {
            yield return $"offset={Paging.Offset}";
            yield return $"limit={Paging.Limit}";
        }
    }
}
