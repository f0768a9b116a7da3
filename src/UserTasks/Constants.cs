namespace PrilaNia.Engine.UserTasks
{
    /// <summary>
    /// Engine api constants for the user task client.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// URI of the user task api
        /// </summary>
        public static string UserTasksBaseUri { get; } = "atlas_engine/api/v1/user_tasks";

        /// <summary>
        /// URI of the flow node instances api
        /// </summary>
        public static string FlowNodeInstancesBaseUri { get; } = "atlas_engine/api/v1/flow_node_instances";
    }
}
