/*
 * Name and version of one extension, as listed in ApplicationInfo.
 */
namespace PrilaNia.Engine.ApplicationInfo
{
    public sealed class LoadedExtensionInfo
    {
        public string Name { get; set; }
        public string Version { get; set; }
    }
}
