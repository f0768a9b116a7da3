namespace PrilaNia.Engine.Identities
{
    /// <summary>
    /// An identity whose token is sent as the bearer token of each request.
    /// </summary>
    public interface IIdentity
    {
        string Token { get; }
    }
}
