/*
 * Concrete event type the converter produces for eventType signalEvent.
 */
namespace PrilaNia.Engine.Events.IntermediateEvents
{
    internal class Signal : IntermediateEvent
    {
    }
}
