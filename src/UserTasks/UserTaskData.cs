using System.Collections.Generic;

namespace PrilaNia.Engine.UserTasks
{
    /// <summary>
    /// User task configuration from the model. FormFields defaults to empty, never null, when the
    /// field is absent.
    /// </summary>
    public sealed class UserTaskData
    {
        /// <summary>
        /// Configured custom form reference.
        /// </summary>
        public string? CustomForm { get; set; }

        /// <summary>
        /// Human-readable description of what the user task client is suppossed to do.
        /// </summary>
        public string? Description { get; set; }

        /// <summary>
        /// Configured message text which should be displayed after the user task step was finished.
        /// </summary>
        public string? FinishedMessage { get; set; }

        /// <summary>
        /// Configured form field definitions to template the step form in the front end.
        /// </summary>
        public IReadOnlyList<FormField> FormFields { get; set; } = System.Array.Empty<FormField>();
    }
}
