using PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria;
using System;
using System.Collections.Generic;

namespace PrilaNia.Engine.ProcessInstances.Requests
{
    /// <summary>
    /// Starts with no criteria and unrestricted paging; each FilterBy call only appends, so calling
    /// one twice adds two values for that filter rather than replacing the first.
    /// </summary>
    public sealed class QueryProcessInstancesOptions
    {
        public QueryProcessInstancesOptions()
        {
            Criteria = new List<QueryProcessInstancesCriterium>();
            Paging = PagingParameters.Unrestricted;
        }

        /// <summary>
        /// Callers may add criteria directly; anything added here is sent the same way as the
        /// FilterBy helpers' criteria.
        /// </summary>
        public ICollection<QueryProcessInstancesCriterium> Criteria { get; }

        /// <summary>
        /// Settable to any PagingParameters; a null here falls back to unrestricted when the
        /// request is built.
        /// </summary>
        public PagingParameters Paging { get; set; }

        public void FilterByProcessInstanceId(string processInstanceId)
        {
            var criterium = new ViaProcessInstanceIdCriterium(processInstanceId);
            Criteria.Add(criterium);
        }

        public void FilterByCorrelationId(string correlationId)
        {
            var criterium = new ViaCorrelationIdCriterium(correlationId);
            Criteria.Add(criterium);
        }

        public void FilterByProcessDefinitionId(string processDefinitionId)
        {
            var criterium = new ViaProcessDefinitionIdCriterium(processDefinitionId);
            Criteria.Add(criterium);
        }

        public void FilterByProcessModelId(string processModelId)
        {
            var criterium = new ViaProcessModelIdCriterium(processModelId);
            Criteria.Add(criterium);
        }

        public void FilterByProcessModelName(string processModelName)
        {
            var criterium = new ViaProcessModelNameCriterium(processModelName);
            Criteria.Add(criterium);
        }

        public void FilterByProcessModelHash(string processModelHash)
        {
            var criterium = new ViaProcessModelHashCriterium(processModelHash);
            Criteria.Add(criterium);
        }

        /// <summary>
        /// The owner reference is not checked here; a null one fails only when the query string is
        /// built and its UserId is read.
        /// </summary>
        public void FilterByOwnerId(Identities.IIdentityReference ownerId)
        {
            var criterium = new ViaOwnerIdCriterium(ownerId);
            Criteria.Add(criterium);
        }

        /// <summary>
        /// The state is sent as the lower-cased enum member name.
        /// </summary>
        public void FilterByState(ProcessState state)
        {
            var criterium = new ViaStateCriterium(state);
            Criteria.Add(criterium);
        }

        public void FilterByParentProcessInstanceId(string parentProcessInstanceId)
        {
            var criterium = new ViaParentProcessInstanceIdCriterium(parentProcessInstanceId);
            Criteria.Add(criterium);
        }

        /// <summary>
        /// As with the owner filter, a null reference fails only when the query is built.
        /// </summary>
        public void FilterByTerminatedByUserId(Identities.IIdentityReference terminatedByUserId)
        {
            var criterium = new ViaTerminatedByUserIdCriterium(terminatedByUserId);
            Criteria.Add(criterium);
        }

        /// <summary>
        /// The before, at and after filters are separate criterion types, so each becomes its own
        /// query parameter and they can be combined to form a range.
        /// </summary>
        public void FilterByCreatedBefore(DateTimeOffset createdBefore)
        {
            var criterium = new ViaCreatedBeforeCriterium(createdBefore);
            Criteria.Add(criterium);
        }

        public void FilterByCreatedAt(DateTimeOffset createdAt)
        {
            var criterium = new ViaCreatedAtCriterium(createdAt);
            Criteria.Add(criterium);
        }

        public void FilterByCreatedAfter(DateTimeOffset createdAfter)
        {
            var criterium = new ViaCreatedAfterCriterium(createdAfter);
            Criteria.Add(criterium);
        }

        public void FilterByUpdatedBefore(DateTimeOffset updatedBefore)
        {
            var criterium = new ViaUpdatedBeforeCriterium(updatedBefore);
            Criteria.Add(criterium);
        }

        public void FilterByUpdatedAt(DateTimeOffset updatedAt)
        {
            var criterium = new ViaUpdatedAtCriterium(updatedAt);
            Criteria.Add(criterium);
        }

        public void FilterByUpdatedAfter(DateTimeOffset updatedAfter)
        {
            var criterium = new ViaUpdatedAfterCriterium(updatedAfter);
            Criteria.Add(criterium);
        }

        public void FilterByFinishedBefore(DateTimeOffset finishedBefore)
        {
            var criterium = new ViaFinishedBeforeCriterium(finishedBefore);
            Criteria.Add(criterium);
        }

        public void FilterByFinishedAt(DateTimeOffset finishedAt)
        {
            var criterium = new ViaFinishedAtCriterium(finishedAt);
            Criteria.Add(criterium);
        }

        public void FilterByFinishedAfter(DateTimeOffset finishedAfter)
        {
            var criterium = new ViaFinishedAfterCriterium(finishedAfter);
            Criteria.Add(criterium);
        }
    }
}
