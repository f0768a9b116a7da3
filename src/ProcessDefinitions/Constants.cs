/*
 * Holds the relative base paths for the process-model and process-definition endpoints, with no
 * leading slash.
 */
namespace PrilaNia.Engine.ProcessDefinitions
{
    public static class Constants
    {
        public static string ProcessModelsBaseUri { get; }
         = "atlas_engine/api/v1/process_models";

        public static string ProcessDefinitionsBaseUri { get; }
         = "atlas_engine/api/v1/process_definitions";
    }
}
