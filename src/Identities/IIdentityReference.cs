namespace PrilaNia.Engine.Identities
{
    /// <summary>
    /// Refers to a user by id, as the engine names owners and other users.
    /// </summary>
    public interface IIdentityReference
    {
        string UserId { get; }
    }
}
