namespace PrilaNia.Engine.Identities
{
    /// <summary>
    /// The identity of callers that do not sign in. Its user id and its token are the same text,
    /// so what anonymous callers create is owned by the anonymous identity.
    /// </summary>
    public sealed class AnonymousIdentity : IIdentity, IIdentityReference
    {
        private AnonymousIdentity()
        {
        }

        public static AnonymousIdentity Instance { get; } = new AnonymousIdentity();

        public string UserId => "dummy_token";

        public string Token => "dummy_token";
    }
}
