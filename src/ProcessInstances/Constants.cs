using System;

namespace PrilaNia.Engine.ProcessInstances
{
    /// <summary>
    /// Consts
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Base URI of the process instance API
        /// </summary>
        public static String ProcessInstancesBaseUri { get; } = "atlas_engine/api/v1/process_instances";
    }
}
