using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PrilaNia.Engine.UserTasks
{
    /// <summary>
    /// Tokens which was stored on the flow node instance of a processed user task.
    /// </summary>
    public sealed class Tokens : List<Token>
    {
        /// <summary>
        /// Get the token stored at the given token event. If there were repetitions at the token event the latest token is returned.
        /// If no suitable token exists, null is returned.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        [IndexerName("TokenIndex")]
        public Token? this[TokenType type] => this
            .Where(x => x.Type == type)
            .OrderBy(x => x.CreatedAt)
            .LastOrDefault();
    }
}
