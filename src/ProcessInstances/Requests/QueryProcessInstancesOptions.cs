/*
 * Collects the filters and paging for one process-instance query. Each FilterBy method appends one
 * criterion object to Criteria; nothing is sent here. The query request later groups criteria by
 * type, so repeated calls of the same method become one comma-separated parameter, while different
 * methods become separate parameters joined by &. Paging starts as Unrestricted.
 */
using PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria;
using System;
using System.Collections.Generic;

namespace PrilaNia.Engine.ProcessInstances.Requests
{
    public sealed class QueryProcessInstancesOptions
    {
        public QueryProcessInstancesOptions()
        {
            Criteria = new List<QueryProcessInstancesCriterium>();
            Paging = PagingParameters.Unrestricted;
        }

        /// <summary>
        /// A plain mutable list; callers may add or remove criteria directly, and the client hands
        /// this same instance to the request.
        /// </summary>
        public ICollection<QueryProcessInstancesCriterium> Criteria { get; }

        /// <summary>
        /// Settable; assigning null makes the request fall back to Unrestricted.
        /// </summary>
        public PagingParameters Paging { get; set; }

        public void FilterByProcessInstanceId(string processInstanceId)
        {
            // Duplicates are kept, so calling this twice with "a" sends processInstanceId=a,a.
            Criteria.Add(new ViaProcessInstanceIdCriterium(processInstanceId));
        }

        public void FilterByCorrelationId(string correlationId)
        {
            Criteria.Add(new ViaCorrelationIdCriterium(correlationId));
        }

        public void FilterByProcessDefinitionId(string processDefinitionId)
        {
            Criteria.Add(new ViaProcessDefinitionIdCriterium(processDefinitionId));
        }

        public void FilterByProcessModelId(string processModelId)
        {
            Criteria.Add(new ViaProcessModelIdCriterium(processModelId));
        }

        public void FilterByProcessModelName(string processModelName)
        {
            Criteria.Add(new ViaProcessModelNameCriterium(processModelName));
        }

        public void FilterByProcessModelHash(string processModelHash)
        {
            Criteria.Add(new ViaProcessModelHashCriterium(processModelHash));
        }

        public void FilterByOwnerId(Identities.IIdentityReference ownerId)
        {
            // The identity's UserId is not read here but only when the URI is built.
            Criteria.Add(new ViaOwnerIdCriterium(ownerId));
        }

        public void FilterByState(ProcessState state)
        {
            // Calling this for two states yields one state parameter listing both names.
            Criteria.Add(new ViaStateCriterium(state));
        }

        public void FilterByParentProcessInstanceId(string parentProcessInstanceId)
        {
            Criteria.Add(new ViaParentProcessInstanceIdCriterium(parentProcessInstanceId));
        }

        public void FilterByTerminatedByUserId(Identities.IIdentityReference terminatedByUserId)
        {
            Criteria.Add(new ViaTerminatedByUserIdCriterium(terminatedByUserId));
        }

        public void FilterByCreatedBefore(DateTimeOffset createdBefore)
        {
            // Before, At and After are separate criterion types, so combining them sends separate
            // createdBefore and createdAfter parameters rather than one list.
            Criteria.Add(new ViaCreatedBeforeCriterium(createdBefore));
        }

        public void FilterByCreatedAt(DateTimeOffset createdAt)
        {
            Criteria.Add(new ViaCreatedAtCriterium(createdAt));
        }

        public void FilterByCreatedAfter(DateTimeOffset createdAfter)
        {
            Criteria.Add(new ViaCreatedAfterCriterium(createdAfter));
        }

        public void FilterByUpdatedBefore(DateTimeOffset updatedBefore)
        {
            Criteria.Add(new ViaUpdatedBeforeCriterium(updatedBefore));
        }

        public void FilterByUpdatedAt(DateTimeOffset updatedAt)
        {
            Criteria.Add(new ViaUpdatedAtCriterium(updatedAt));
        }

        public void FilterByUpdatedAfter(DateTimeOffset updatedAfter)
        {
            Criteria.Add(new ViaUpdatedAfterCriterium(updatedAfter));
        }

        public void FilterByFinishedBefore(DateTimeOffset finishedBefore)
        {
            Criteria.Add(new ViaFinishedBeforeCriterium(finishedBefore));
        }

        public void FilterByFinishedAt(DateTimeOffset finishedAt)
        {
            // Each call adds one more finishedAt value to the same parameter group.
            Criteria.Add(new ViaFinishedAtCriterium(finishedAt));
        }

        public void FilterByFinishedAfter(DateTimeOffset finishedAfter)
        {
            Criteria.Add(new ViaFinishedAfterCriterium(finishedAfter));
        }
    }
}
