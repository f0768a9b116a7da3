/*
 * Holds the relative path of the engine's external task endpoints, used when building requests.
 */
namespace PrilaNia.Engine.ExternalTasks
{
    internal static class Constants
    {
        public static string ExternalTasksBaseUri { get; } = "atlas_engine/api/v1/external_tasks";
    }
}
