/*
 * Carries an offset and a limit for paging query results and rejects negative values at
 * construction. Unrestricted is one shared instance with both values at zero.
 */
using System;

namespace PrilaNia.Engine.FlowNodeInstances.Requests
{
    public sealed class PagingParameters
    {
        public static PagingParameters Unrestricted { get; } = new PagingParameters();

        /// <summary>
        /// Zero passes both checks, while -1 for either argument throws
        /// ArgumentOutOfRangeException.
        /// </summary>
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
