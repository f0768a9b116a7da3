/*
 * Immutable offset and limit for a query page; negative values throw ArgumentOutOfRangeException,
 * while zero is accepted for both.
 */
using System;

namespace PrilaNia.Engine.ProcessInstances.Requests
{
    public sealed class PagingParameters
    {
        /// <summary>
        /// Offset 0 and limit 0, the default paging for query options and requests.
        /// </summary>
        public static PagingParameters Unrestricted { get; }
         = new PagingParameters(0, 0);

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
    }
}
