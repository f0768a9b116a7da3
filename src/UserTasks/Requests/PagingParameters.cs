/*
 * Holds the offset and limit that QueryUserTasksRequest sends as query parameters. Negative values
 * throw at construction, and instances cannot change afterwards.
 */
using System;

namespace PrilaNia.Engine.UserTasks.Requests
{
    public sealed class PagingParameters
    {
        public PagingParameters(int offset = 0, int limit = 0)
        {
            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(offset), offset, "Offset must be positive.");
            }

            if (limit < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(limit), limit, "Limit must be positive.");
            }

            Offset = offset;
            Limit = limit;
        }

        public int Offset { get; }

        public int Limit { get; }

        /// <summary>
        /// Offset 0 and limit 0, shared by every query built without explicit paging.
        /// </summary>
        public static PagingParameters Unrestricted { get; } = new PagingParameters();
    }
}
