using System.Threading.Tasks;

namespace PrilaNia.Engine.Events.IntermediateEvents.CallStrategies
{
    /// <summary>
    /// Calls the handler for an event.
    /// </summary>
    internal interface IWorkerCallStrategy
    {
        Task Call(IntermediateEvent intermediateEvent);
    }
}
