namespace PrilaNia.Engine.UserTasks
{
    /// <summary>
    /// The value types of a form field; an Enum field lists its values in EnumValues.
    /// </summary>
    public enum FormFieldType
    {
        String,
        Long,
        Number,
        Boolean,
        Date,
        Enum
    }
}
