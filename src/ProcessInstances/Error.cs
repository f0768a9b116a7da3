namespace PrilaNia.Engine.ProcessInstances
{
    /// <summary>
    /// Process instance error definition
    /// </summary>
    public sealed class Error
    {
        /// <summary>
        /// Errorcode
        /// </summary>
        public string? Code { get; set; }

        /// <summary>
        /// Error message
        /// </summary>
        public string? Message { get; set; }
    }
}
