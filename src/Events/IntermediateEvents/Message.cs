/*
 * Concrete event type the converter produces for eventType messageEvent.
 */
namespace PrilaNia.Engine.Events.IntermediateEvents
{
    internal class Message : IntermediateEvent
    {
    }
}
