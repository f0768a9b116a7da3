/*
 * Adds plural filter helpers that call the matching single-value method once per element, in
 * order. They can be mixed freely with direct FilterBy calls, and all criteria of one kind still
 * end up in one query parameter.
 */
using System.Collections.Generic;

namespace PrilaNia.Engine.UserTasks.Requests
{
    public static class QueryUserTasksOptionsExtensions
    {
        /// <summary>
        /// Both a string[] argument and separately listed strings bind here. An empty array adds
        /// nothing, and a null array throws as soon as the loop starts.
        /// </summary>
        public static void FilterByProcessInstanceIds(this QueryUserTasksOptions options, params string[] processInstanceIds)
        {
            foreach (var processInstanceId in processInstanceIds)
            {
                options.FilterByProcessInstanceId(processInstanceId);
            }
        }

        /// <summary>
        /// Lists and other sequences bind here. The sequence is enumerated once, straight away, so
        /// later changes to it do not reach the query.
        /// </summary>
        public static void FilterByProcessInstanceIds(this QueryUserTasksOptions options, IEnumerable<string> processInstanceIds)
        {
            foreach (var processInstanceId in processInstanceIds)
            {
                options.FilterByProcessInstanceId(processInstanceId);
            }
        }

        /// <summary>
        /// Each correlation id is escaped on its own later, so a comma inside an id arrives as %2C
        /// and stays distinct from the separator.
        /// </summary>
        public static void FilterByCorrelationIds(this QueryUserTasksOptions options, params string[] correlationIds)
        {
            foreach (var correlationId in correlationIds)
            {
                options.FilterByCorrelationId(correlationId);
            }
        }

        public static void FilterByCorrelationIds(this QueryUserTasksOptions options, IEnumerable<string> correlationIds)
        {
            foreach (var correlationId in correlationIds)
            {
                options.FilterByCorrelationId(correlationId);
            }
        }

        public static void FilterByProcessModelIds(this QueryUserTasksOptions options, params string[] processModelIds)
        {
            foreach (var processModelId in processModelIds)
            {
                options.FilterByProcessModelId(processModelId);
            }
        }

        public static void FilterByProcessModelIds(this QueryUserTasksOptions options, IEnumerable<string> processModelIds)
        {
            foreach (var processModelId in processModelIds)
            {
                options.FilterByProcessModelId(processModelId);
            }
        }

        /// <summary>
        /// Two states append two ViaStateCriterium objects, which are sent as one comma-separated
        /// "state" parameter of lowercase names.
        /// </summary>
        public static void FilterByStates(this QueryUserTasksOptions options, params UserTaskState[] states)
        {
            foreach (var state in states)
            {
                options.FilterByState(state);
            }
        }

        public static void FilterByStates(this QueryUserTasksOptions options, IEnumerable<UserTaskState> states)
        {
            foreach (var state in states)
            {
                options.FilterByState(state);
            }
        }
    }
}
