namespace PrilaNia.Engine.ExternalTasks
{
    /// <summary>
    /// How a worker takes in tasks: TaskQueue refills as slots free up, Batch takes a new batch
    /// only after the whole previous batch is done.
    /// </summary>
    public enum WorkerOperatingMode
    {
        TaskQueue,
        Batch
    }
}
