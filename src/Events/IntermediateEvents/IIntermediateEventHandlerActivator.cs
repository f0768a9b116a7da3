using System;

namespace PrilaNia.Engine.Events.IntermediateEvents
{
    /// <summary>
    /// Creates the handler of the given type for each event.
    /// </summary>
    internal interface IIntermediateEventHandlerActivator
    {
        object Activate(Type handlerType);
    }
}
