/*
 * Describes the application as returned by the info request.
 */
using System;
using System.Collections.Generic;
using PrilaNia.Engine.ApiClient;

namespace PrilaNia.Engine.ApplicationInfo
{
    public sealed class ApplicationInfo
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string PackageName { get; set; }
        public string Version { get; set; }
        public string AuthorityUrl { get; set; }
        public bool AllowAnonymousRootAccess { get; set; }

        /// <summary>
        /// Read through DataAccessorJsonConverter, so this JSON stays as text until GetData is
        /// called.
        /// </summary>
        public IDataAccessor ExtraInfo { get; set; }

        /// <summary>
        /// Starts empty, so a response without this property yields an empty list rather than null.
        /// </summary>
        public IReadOnlyList<LoadedExtensionInfo> LoadedExtensions { get; set; } = ArraySegment<LoadedExtensionInfo>.Empty;
    }
}
