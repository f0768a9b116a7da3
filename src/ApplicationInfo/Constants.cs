/*
 * Holds the relative path that request URIs start with; the request builders append segments that
 * begin with "/".
 */
namespace PrilaNia.Engine.ApplicationInfo
{
    public static class Constants
    {
        public static string BaseUri { get; } = "atlas_engine/api/v1";
    }
}
