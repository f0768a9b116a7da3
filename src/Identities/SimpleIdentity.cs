namespace PrilaNia.Engine.Identities
{
    /// <summary>
    /// A user id with its token.
    /// </summary>
    public sealed class SimpleIdentity : IIdentity, IIdentityReference
    {
        public string UserId { get; set; }

        public string Token { get; set; }
    }
}
