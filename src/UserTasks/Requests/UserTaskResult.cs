/*
 * Read-only view over the given form field values, sent as the PUT body that finishes a user task.
 */
using System.Collections.Generic;

namespace PrilaNia.Engine.UserTasks.Requests
{
    public sealed class UserTaskResult : System.Collections.ObjectModel.ReadOnlyDictionary<string, object?>
    {
        public UserTaskResult(IDictionary<string, object?> formFields)
            : base(formFields)
        {
        }
    }
}
