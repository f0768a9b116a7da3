namespace PrilaNia.Engine
{
    /// <summary>
    /// The moment at which a flow node instance stored a token: on entering or on leaving it.
    /// </summary>
    public enum TokenType
    {
        OnEnter,
        OnExit
    }
}
