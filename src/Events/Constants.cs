/*
 * Holds the relative URI prefixes for the engine's message and signal endpoints.
 */
namespace PrilaNia.Engine.Events
{
    public static class Constants
    {
        public static string MessagesBaseUri { get; } = "atlas_engine/api/v1/messages";
        public static string SignalsBaseUri { get; } = "atlas_engine/api/v1/signals";
    }
}
