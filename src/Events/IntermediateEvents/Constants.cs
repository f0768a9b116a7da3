/*
 * Holds the relative base path for notification long-polling requests.
 */
namespace PrilaNia.Engine.Events.IntermediateEvents
{
    internal static class Constants
    {
        public static string NotificationsBaseUri { get; } = "atlas_engine/api/v1/notifications/long_polling";
    }
}
