namespace PrilaNia.Engine.Identities
{
    /// <summary>
    /// Always gives the anonymous identity.
    /// </summary>
    public sealed class AnonymousIdentityAccessor : IIdentityAccessor
    {
        public static AnonymousIdentityAccessor Default { get; } = new AnonymousIdentityAccessor();

        public IIdentity Identity => AnonymousIdentity.Instance;
    }
}
