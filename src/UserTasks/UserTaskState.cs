namespace PrilaNia.Engine.UserTasks
{
    /// <summary>
    /// The states of a user task; they are the states of its flow node instance.
    /// </summary>
    public enum UserTaskState
    {
        Running,
        Suspended,
        Finished,
        Terminated,
        Error
    }
}
