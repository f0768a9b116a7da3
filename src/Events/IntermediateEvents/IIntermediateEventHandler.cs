/*
 * Handles one intermediate event, given its payload already deserialized as TInput.
 */
using System.Threading.Tasks;

namespace PrilaNia.Engine.Events.IntermediateEvents
{
    internal interface IIntermediateEventHandler<TInput>
    {
        Task HandleAsync(TInput input, IntermediateEvent intermediateEvent);
    }
}
