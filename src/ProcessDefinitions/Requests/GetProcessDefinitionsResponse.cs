/*
 * Holds the listed definitions and starts with an empty list, so an absent field leaves no null.
 */
using System;
using System.Collections.Generic;

namespace PrilaNia.Engine.ProcessDefinitions.Requests
{
    public sealed class GetProcessDefinitionsResponse
    {
        public IReadOnlyList<ProcessDefinition> ProcessDefinitions { get; set; } = ArraySegment<ProcessDefinition>.Empty;
    }
}
