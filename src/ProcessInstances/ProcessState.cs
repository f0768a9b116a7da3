namespace PrilaNia.Engine.ProcessInstances
{
    /// <summary>
    /// The states of a process instance.
    /// </summary>
    public enum ProcessState
    {
        Running,
        Finished,
        Error,
        Terminated
    }
}
