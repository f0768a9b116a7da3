namespace PrilaNia.Engine.FlowNodeInstances
{
    /// <summary>
    /// The states of a flow node instance.
    /// </summary>
    public enum FlowNodeInstanceState
    {
        Running,
        Suspended,
        Finished,
        Terminated,
        Error
    }
}
