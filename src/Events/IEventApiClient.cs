/*
 * Declares triggers for signals and messages, each taking a name and payload. Overloads add a
 * custom correlation ID, or a process instance ID for messages.
 */
using System.Threading.Tasks;

namespace PrilaNia.Engine.Events;

public interface IEventApiClient
{
    Task TriggerSignalAsync(string signalName, object payload);

    Task TriggerSignalAsync(string signalName, string customCorrelationId, object payload);

    Task TriggerMessageAsync(string messageName, object payload);

    Task TriggerMessageAsync(string messageName, string processInstanceId, object payload);

    Task TriggerMessageAsync(string messageName, string processInstanceId, string customCorrelationId, object payload);
}
