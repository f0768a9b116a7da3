/*
 * Adds plural helpers that append one criterion per supplied value by calling the matching
 * single-value FilterBy method in a loop. Each kind comes as a params-array overload and an
 * IEnumerable overload with the same effect. Values are enumerated immediately, so a lazy sequence
 * runs once now and later changes to its source are not seen. An empty input adds nothing, while a
 * null input throws from the foreach. Because all criteria added by one helper share a type, the
 * request sends them as one comma-separated parameter.
 */
using PrilaNia.Engine.ProcessInstances.Requests.QueryCriteria;
using System;
using System.Collections.Generic;

namespace PrilaNia.Engine.ProcessInstances.Requests
{
    public static class QueryProcessInstancesOptionsExtensions
    {
        /// <summary>
        /// Example: ("a", "b") adds two criteria and ends up as processInstanceId=a,b in the query
        /// string.
        /// </summary>
        public static void FilterByProcessInstanceIds(this QueryProcessInstancesOptions options, params string[] processInstanceIds)
        {
            foreach (var processInstanceId in processInstanceIds)
            {
                options.FilterByProcessInstanceId(processInstanceId);
            }
        }

        /// <summary>
        /// Suits lists and LINQ results; a plain string array binds to the params overload instead.
        /// </summary>
        public static void FilterByProcessInstanceIds(this QueryProcessInstancesOptions options, IEnumerable<string> processInstanceIds)
        {
            foreach (var processInstanceId in processInstanceIds)
            {
                options.FilterByProcessInstanceId(processInstanceId);
            }
        }

        /// <summary>
        /// Each correlation id is escaped on its own, so a comma inside one id cannot split it into
        /// two.
        /// </summary>
        public static void FilterByCorrelationIds(this QueryProcessInstancesOptions options, params string[] correlationIds)
        {
            foreach (var correlationId in correlationIds)
            {
                options.FilterByCorrelationId(correlationId);
            }
        }

        /// <summary>
        /// Sequence order is kept in the resulting comma-separated list.
        /// </summary>
        public static void FilterByCorrelationIds(this QueryProcessInstancesOptions options, IEnumerable<string> correlationIds)
        {
            foreach (var correlationId in correlationIds)
            {
                options.FilterByCorrelationId(correlationId);
            }
        }

        /// <summary>
        /// Called with no arguments, the params array is empty and no criterion is added.
        /// </summary>
        public static void FilterByProcessDefinitionIds(this QueryProcessInstancesOptions options, params string[] processDefinitionIds)
        {
            foreach (var processDefinitionId in processDefinitionIds)
            {
                options.FilterByProcessDefinitionId(processDefinitionId);
            }
        }

        /// <summary>
        /// Mixing this with the params overload still merges into one processDefinitionId
        /// parameter.
        /// </summary>
        public static void FilterByProcessDefinitionIds(this QueryProcessInstancesOptions options, IEnumerable<string> processDefinitionIds)
        {
            foreach (var processDefinitionId in processDefinitionIds)
            {
                options.FilterByProcessDefinitionId(processDefinitionId);
            }
        }

        /// <summary>
        /// Duplicates are not removed: ("m", "m") sends processModelId=m,m.
        /// </summary>
        public static void FilterByProcessModelIds(this QueryProcessInstancesOptions options, params string[] processModelIds)
        {
            foreach (var processModelId in processModelIds)
            {
                options.FilterByProcessModelId(processModelId);
            }
        }

        /// <summary>
        /// A null element is stored as is and makes escaping throw when the URI is built.
        /// </summary>
        public static void FilterByProcessModelIds(this QueryProcessInstancesOptions options, IEnumerable<string> processModelIds)
        {
            foreach (var processModelId in processModelIds)
            {
                options.FilterByProcessModelId(processModelId);
            }
        }

        /// <summary>
        /// Names are escaped per value, so a space in a name is sent as %20.
        /// </summary>
        public static void FilterByProcessModelNames(this QueryProcessInstancesOptions options, params string[] processModelNames)
        {
            foreach (var processModelName in processModelNames)
            {
                options.FilterByProcessModelName(processModelName);
            }
        }

        /// <summary>
        /// Enumerated once, at call time; the request only sees the criteria produced here.
        /// </summary>
        public static void FilterByProcessModelNames(this QueryProcessInstancesOptions options, IEnumerable<string> processModelNames)
        {
            foreach (var processModelName in processModelNames)
            {
                options.FilterByProcessModelName(processModelName);
            }
        }

        /// <summary>
        /// Hashes go into the processModelHash parameter as given, one criterion per element.
        /// </summary>
        public static void FilterByProcessModelHashes(this QueryProcessInstancesOptions options, params string[] processModelHashes)
        {
            foreach (var processModelHash in processModelHashes)
            {
                options.FilterByProcessModelHash(processModelHash);
            }
        }

        /// <summary>
        /// Same effect as the params overload, for any sequence of hashes.
        /// </summary>
        public static void FilterByProcessModelHashes(this QueryProcessInstancesOptions options, IEnumerable<string> processModelHashes)
        {
            foreach (var processModelHash in processModelHashes)
            {
                options.FilterByProcessModelHash(processModelHash);
            }
        }

        /// <summary>
        /// Each identity's UserId is read later, when the request URI is built, not here.
        /// </summary>
        public static void FilterByOwnerIds(this QueryProcessInstancesOptions options, params Identities.IIdentityReference[] ownerIds)
        {
            foreach (var ownerId in ownerIds)
            {
                options.FilterByOwnerId(ownerId);
            }
        }

        /// <summary>
        /// A null identity in the sequence is stored and fails only once the URI is built.
        /// </summary>
        public static void FilterByOwnerIds(this QueryProcessInstancesOptions options, IEnumerable<Identities.IIdentityReference> ownerIds)
        {
            foreach (var ownerId in ownerIds)
            {
                options.FilterByOwnerId(ownerId);
            }
        }

        /// <summary>
        /// Two states yield one state parameter holding both lowercased names, comma-separated.
        /// </summary>
        public static void FilterByStates(this QueryProcessInstancesOptions options, params ProcessState[] states)
        {
            foreach (var state in states)
            {
                options.FilterByState(state);
            }
        }

        /// <summary>
        /// Order of the states in the sequence is kept in the parameter value.
        /// </summary>
        public static void FilterByStates(this QueryProcessInstancesOptions options, IEnumerable<ProcessState> states)
        {
            foreach (var state in states)
            {
                options.FilterByState(state);
            }
        }

        /// <summary>
        /// Example: ("p1", "p2") produces parentProcessInstanceId=p1,p2.
        /// </summary>
        public static void FilterByParentProcessInstanceIds(this QueryProcessInstancesOptions options, params string[] parentProcessInstanceIds)
        {
            foreach (var parentProcessInstanceId in parentProcessInstanceIds)
            {
                options.FilterByParentProcessInstanceId(parentProcessInstanceId);
            }
        }

        /// <summary>
        /// Sequence form of the parent-id helper, enumerated immediately.
        /// </summary>
        public static void FilterByParentProcessInstanceIds(this QueryProcessInstancesOptions options, IEnumerable<string> parentProcessInstanceIds)
        {
            foreach (var parentProcessInstanceId in parentProcessInstanceIds)
            {
                options.FilterByParentProcessInstanceId(parentProcessInstanceId);
            }
        }

        /// <summary>
        /// All identities share one terminatedByUserId parameter, listing their UserId values.
        /// </summary>
        public static void FilterByTerminatedByUserIds(this QueryProcessInstancesOptions options, params Identities.IIdentityReference[] terminatedByUserIds)
        {
            foreach (var terminatedByUserId in terminatedByUserIds)
            {
                options.FilterByTerminatedByUserId(terminatedByUserId);
            }
        }

        /// <summary>
        /// Sequence form; a null element fails only when the URI is built.
        /// </summary>
        public static void FilterByTerminatedByUserIds(this QueryProcessInstancesOptions options, IEnumerable<Identities.IIdentityReference> terminatedByUserIds)
        {
            foreach (var terminatedByUserId in terminatedByUserIds)
            {
                options.FilterByTerminatedByUserId(terminatedByUserId);
            }
        }

        /// <summary>
        /// Exact creation moments, each in round-trip text, joined into one createdAt parameter.
        /// </summary>
        public static void FilterByCreatedAts(this QueryProcessInstancesOptions options, params DateTimeOffset[] createdAts)
        {
            foreach (var createdAt in createdAts)
            {
                options.FilterByCreatedAt(createdAt);
            }
        }

        /// <summary>
        /// Sequence form; there is no plural helper for the before or after bounds.
        /// </summary>
        public static void FilterByCreatedAts(this QueryProcessInstancesOptions options, IEnumerable<DateTimeOffset> createdAts)
        {
            foreach (var createdAt in createdAts)
            {
                options.FilterByCreatedAt(createdAt);
            }
        }

        /// <summary>
        /// Exact update moments, each escaped separately and joined into one updatedAt parameter.
        /// </summary>
        public static void FilterByUpdatedAts(this QueryProcessInstancesOptions options, params DateTimeOffset[] updatedAts)
        {
            foreach (var updatedAt in updatedAts)
            {
                options.FilterByUpdatedAt(updatedAt);
            }
        }

        /// <summary>
        /// Sequence form of the updatedAt helper, enumerated immediately.
        /// </summary>
        public static void FilterByUpdatedAts(this QueryProcessInstancesOptions options, IEnumerable<DateTimeOffset> updatedAts)
        {
            foreach (var updatedAt in updatedAts)
            {
                options.FilterByUpdatedAt(updatedAt);
            }
        }

        /// <summary>
        /// Exact finish moments, each in round-trip text, joined into one finishedAt parameter.
        /// </summary>
        public static void FilterByFinishedAts(this QueryProcessInstancesOptions options, params DateTimeOffset[] finishedAts)
        {
            foreach (var finishedAt in finishedAts)
            {
                options.FilterByFinishedAt(finishedAt);
            }
        }

        /// <summary>
        /// Sequence form of the finishedAt helper; an empty sequence adds nothing.
        /// </summary>
        public static void FilterByFinishedAts(this QueryProcessInstancesOptions options, IEnumerable<DateTimeOffset> finishedAts)
        {
            foreach (var finishedAt in finishedAts)
            {
                options.FilterByFinishedAt(finishedAt);
            }
        }
    }
}
