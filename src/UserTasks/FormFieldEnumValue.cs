namespace PrilaNia.Engine.UserTasks
{
    /// <summary>
    /// A possible value for form field of type <see cref="FormFieldType.Enum"/>.
    /// </summary>
    public sealed class FormFieldEnumValue
    {
        /// <summary>
        /// Id of the enum value.
        /// </summary>
        public string? Id { get; set; }

        /// <summary>
        /// Name of the enum value.
        /// </summary>
        public string? Name { get; set; }
    }
}
