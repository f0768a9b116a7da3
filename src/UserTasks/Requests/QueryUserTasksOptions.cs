/*
 * Collects filter criteria and paging for a user task query. Each FilterBy call appends one
 * criterion, so repeated calls accumulate, and UserTaskClient.QueryAsync passes both collections
 * into QueryUserTasksRequest.
 */
using System.Collections.Generic;
using PrilaNia.Engine.UserTasks.Requests.QueryCriteria;

namespace PrilaNia.Engine.UserTasks.Requests
{
    public sealed class QueryUserTasksOptions
    {
        public QueryUserTasksOptions()
        {
            Criteria = new List<QueryUserTasksCriterium>();
            // Paging can later be replaced, or even set to null, because QueryUserTasksRequest
            // maps null back to Unrestricted.
            Paging = PagingParameters.Unrestricted;
        }

        public ICollection<QueryUserTasksCriterium> Criteria { get; }

        public PagingParameters Paging { get; set; }

        /// <summary>
        /// Duplicates are kept, so calling this twice with "a" sends "processInstanceId=a,a".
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

        public void FilterByState(UserTaskState state)
        {
            Criteria.Add(new ViaStateCriterium(state));
        }

        public void FilterByFlowNodeId(string flowNodeId)
        {
            Criteria.Add(new ViaFlowNodeIdCriterium(flowNodeId));
        }
    }
}
