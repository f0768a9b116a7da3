namespace PrilaNia.Engine.Identities
{
    /// <summary>
    /// Gives the identity that the clients read again for every request.
    /// </summary>
    public interface IIdentityAccessor
    {
        IIdentity Identity { get; }
    }
}
