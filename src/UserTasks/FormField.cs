using System.Collections.Generic;

namespace PrilaNia.Engine.UserTasks
{
    /// <summary>
    /// Form field configuration for a user task which should be used as a template for the form in the front end.
    /// </summary>
    public sealed class FormField
    {
        /// <summary>
        /// Identifier of the form field.
        /// </summary>
        public string? Id { get; set; }

        /// <summary>
        /// Human-readable label for the form field.
        /// </summary>
        public string? Label { get; set; }

        /// <summary>
        /// The form field type.
        /// </summary>
        public FormFieldType Type { get; set; }

        /// <summary>
        /// Default value for this form field.
        /// </summary>
        public string? DefaultValue { get; set; }

        /// <summary>
        /// Possible values if the <see cref="Type"/> is set to <see cref="UserTasks.FormFieldType.Enum"/>.
        /// </summary>
        public IReadOnlyList<FormFieldEnumValue> EnumValues { get; set; } = System.Array.Empty<FormFieldEnumValue>();
    }
}
