/*
 * A token list whose TokenType indexer returns the latest-created token of that type, or null if
 * there is none. When CreatedAt values are equal, OrderBy's stable sort lets the later list entry
 * win.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PrilaNia.Engine.FlowNodeInstances
{
    public sealed class Tokens : List<Token>
    {
        [IndexerName("TokenIndex")]
        public Token this[TokenType type]
        {
            get =>
                this.Where(x => x.Type == type)
                    .OrderBy(x => x.CreatedAt)
                    .LastOrDefault();
        }
    }
}
