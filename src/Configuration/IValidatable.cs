namespace PrilaNia.Engine.Configuration
{
    /// <summary>
    /// Settings that check their own values; Validate throws an ArgumentException for a bad one.
    /// </summary>
    public interface IValidatable
    {
        void Validate();
    }
}
