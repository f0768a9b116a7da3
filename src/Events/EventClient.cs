/*
 * Validating front for triggering signals and messages. Each overload rejects a null name, and
 * some a null identifier, with ArgumentNullException, then hands every argument unchanged to the
 * injected IEventApiClient. Payloads are never checked, so a null payload is forwarded as is. The
 * overloads differ only in which correlation or process-instance identifier travels along with the
 * trigger.
 */
using System;
using System.Threading.Tasks;

namespace PrilaNia.Engine.Events
{
    public class EventClient : IEventClient
    {
        /// <summary>
        /// Held for the lifetime of this client; every trigger method forwards to it once
        /// validation passes.
        /// </summary>
        private readonly IEventApiClient apiClient;

        public EventClient(IEventApiClient apiClient)
        {
            this.apiClient = apiClient;
        }

        /// <inheritdoc />
        public async Task TriggerSignalAsync(string signalName, object payload)
        {
            // Because the method is async, this exception is carried by the returned Task rather
            // than thrown at the call site.
            if (signalName == null)
                throw new ArgumentNullException(nameof(signalName));

            // Await the result to provide meaningful exceptions messages.
            await apiClient.TriggerSignalAsync(signalName, payload);
        }
        
        /// <inheritdoc />
        public async Task TriggerSignalAsync(string signalName, string customCorrelationId, object payload)
        {
            if (signalName == null)
                throw new ArgumentNullException(nameof(signalName));
            // This overload requires the correlation id; use the two-argument overload to trigger
            // without one.
            if (customCorrelationId == null)
                throw new ArgumentNullException(nameof(customCorrelationId));

            // Await the result to provide meaningful exceptions messages.
            await apiClient.TriggerSignalAsync(signalName, customCorrelationId, payload);
        }

        /// <inheritdoc />
        public async Task TriggerMessageAsync(string messageName, object payload)
        {
            if (messageName == null)
                throw new ArgumentNullException(nameof(messageName));

            // Await the result to provide meaningful exceptions messages.
            await apiClient.TriggerMessageAsync(messageName, payload);
        }

        /// <inheritdoc />
        public async Task TriggerMessageAsync(string messageName, string processInstanceId, object payload)
        {
            if (messageName == null)
                throw new ArgumentNullException(nameof(messageName));
            // Both identifiers are required here, and a null one fails before the API client is
            // called.
            if (processInstanceId == null)
                throw new ArgumentNullException(nameof(processInstanceId));

            // Await the result to provide meaningful exceptions messages.
            await apiClient.TriggerMessageAsync(messageName, processInstanceId, payload);
        }

        /// <inheritdoc />
        public async Task TriggerMessageAsync(string messageName, string processInstanceId, string customCorrelationId, object payload)
        {
            // This overload checks the message name and the correlation id before forwarding all
            // four values.
            if (messageName == null)
                throw new ArgumentNullException(nameof(messageName));
            if (customCorrelationId == null)
                throw new ArgumentNullException(nameof(customCorrelationId));

            // Await the result to provide meaningful exceptions messages.
            await apiClient.TriggerMessageAsync(messageName, processInstanceId, customCorrelationId, payload);
        }
    }
}
